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

    /// <summary>
    /// Puts the spawn sets on the submode and shows only the mode objects it plays with.
    /// </summary>
    public void SetMode(string mode, bool showDangerZones, bool showHill)
    {
        playerSpawns.SetMode(mode);
        itemSpawns.SetMode(mode);
        for (int i = 0; i < dangerZones.Length; i++)
        {
            dangerZones[i].SetActive(showDangerZones);
        }
        hill.SetActive(showHill);
    }
}
