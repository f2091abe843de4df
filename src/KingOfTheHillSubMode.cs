using UnityEngine;

/// <summary>
/// King of the hill ("kh"): the level's hill is shown and time spent on it earns the bonus.
/// </summary>
public class KingOfTheHillSubMode : MonoBehaviour, ISubMode
{
    public DeathmatchManager dmManager;

    public void MasterInitialiseMode()
    {
    }

    public void PlayerInitialiseMode()
    {
        dmManager.currentLevelSettings.SetMode("kh", false, true);

        dmManager.mpManager.localPlayer.GetComponent<Player>().timeInHill = 0;
        dmManager.mpManager.localPlayer.GetComponent<WeaponManager>().SetupDefaultGunMode();
    }

    public void ModeUpdate()
    {
    }

    /// <summary>
    /// 10 per whole second the local player spent on the hill this round.
    /// </summary>
    public int CalculateBonus()
    {
        return (int)dmManager.mpManager.localPlayer.GetComponent<Player>().timeInHill * 10;
    }

    public void PlayerDeath(int deadPlayerID, string deadPlayerState, int attackerID)
    {
    }
}
