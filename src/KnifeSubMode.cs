using UnityEngine;

/// <summary>
/// Knife mode ("km"): everyone starts with the knife alone.
/// </summary>
public class KnifeSubMode : MonoBehaviour, ISubMode
{
    public DeathmatchManager dmManager;

    public void MasterInitialiseMode()
    {
    }

    public void PlayerInitialiseMode()
    {
        LevelSettings level = dmManager.currentLevelSettings;
        level.playerSpawns.SetMode("km");
        level.itemSpawns.SetMode("km");
        for (int i = 0; i < level.dangerZones.Length; i++)
        {
            level.dangerZones[i].SetActive(false);
        }
        level.hill.SetActive(false);

        dmManager.mpManager.localPlayer.GetComponent<WeaponManager>().SetupKnifeMode();
    }

    public void ModeUpdate()
    {
    }

    public int CalculateBonus()
    {
        return 0;
    }

    public void PlayerDeath(int deadPlayerID, string deadPlayerState, int attackerID)
    {
    }
}
