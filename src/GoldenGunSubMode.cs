using UnityEngine;

/// <summary>
/// Golden gun ("gg"): pistols only; one player holds the gun (playerMod "gg") and deals triple
/// damage, and whoever kills the holder takes it.
/// </summary>
public class GoldenGunSubMode : MonoBehaviour, ISubMode
{
    public DeathmatchManager dmManager;

    int goldenGunKills;

    /// <summary>
    /// The master takes the gun when nobody holds it.
    /// </summary>
    public void MasterInitialiseMode()
    {
        dmManager.StartCoroutine("CheckForGoldenGun");
    }

    public void PlayerInitialiseMode()
    {
        goldenGunKills = 0;

        dmManager.currentLevelSettings.SetMode("gg", false, false);

        dmManager.mpManager.localPlayer.GetComponent<WeaponManager>().SetupGoldenGunMode();
    }

    public void ModeUpdate()
    {
    }

    /// <summary>
    /// 100 per kill the local player made while holding the gun.
    /// </summary>
    public int CalculateBonus()
    {
        return goldenGunKills * 100;
    }

    public void PlayerDeath(int deadPlayerID, string deadPlayerState, int attackerID)
    {
        GameObject localPlayer = dmManager.mpManager.localPlayer;
        if (attackerID == localPlayer.GetComponent<PhotonView>().viewID)
        {
            // Counted before the handover, so the kill that wins the gun does not count.
            if (localPlayer.GetComponent<Player>().playerMod == "gg")
            {
                goldenGunKills++;
            }
            if (deadPlayerState == "gg")
            {
                Debug.Log("Took the golden gun");
                localPlayer.GetComponent<Player>().playerMod = "gg";
            }
        }
    }
}
