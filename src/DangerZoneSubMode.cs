using UnityEngine;

/// <summary>
/// Danger zone ("dz"): the level's zones are shown; Player's trigger code does their damage.
/// </summary>
public class DangerZoneSubMode : MonoBehaviour, ISubMode
{
    public DeathmatchManager dmManager;

    public void MasterInitialiseMode()
    {
    }

    public void PlayerInitialiseMode()
    {
        dmManager.currentLevelSettings.SetMode("dz", true, false);

        dmManager.mpManager.localPlayer.GetComponent<WeaponManager>().SetupDefaultGunMode();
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
