/*
 * At round start each device selects the "km" spawn sets, hides the danger zones and hill, and
 * arms its local player for knife mode.
 */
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
        dmManager.currentLevelSettings.SetMode("km", false, false);

        dmManager.mpManager.localPlayer.GetComponent<WeaponManager>().SetupKnifeMode();
    }

    public void ModeUpdate()
    {
    }

    /// <summary>
    /// Knife rounds add no bonus score.
    /// </summary>
    public int CalculateBonus()
    {
        return 0;
    }

    public void PlayerDeath(int deadPlayerID, string deadPlayerState, int attackerID)
    {
    }
}
