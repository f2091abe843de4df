/*
 * At round start each device selects the "vdm" spawn sets on the current level and hands its local
 * player the default guns.
 */
using UnityEngine;

/// <summary>
/// Plain deathmatch ("vdm"): default weapons, no mode objects, no bonus.
/// </summary>
public class VanillaSubMode : MonoBehaviour, ISubMode
{
    public DeathmatchManager dmManager;

    /// <summary>
    /// Nothing for the master to set up in this mode.
    /// </summary>
    public void MasterInitialiseMode()
    {
    }

    public void PlayerInitialiseMode()
    {
        dmManager.currentLevelSettings.SetMode("vdm", false, false);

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
