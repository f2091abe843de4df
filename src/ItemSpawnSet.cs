/// <summary>
/// Pairs a submode string with the pickup spawners used under it.
/// </summary>
[System.Serializable]
public class ItemSpawnSet
{
    public string mode;
    public PickupSpawner[] spawners;
}
