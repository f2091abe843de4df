using UnityEngine;

/// <summary>
/// Sits on each level prefab's root and holds what the submodes need of that level.
/// </summary>
public class LevelSettings : MonoBehaviour
{
    public PlayerSpawnHandler playerSpawns;
    public ItemSpawnHandler itemSpawns;
    public GameObject[] dangerZones;
    public GameObject hill;
}
