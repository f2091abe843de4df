using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Figures for one round (each player's own copy) or for the whole career (MultiplayerManager's
/// GlobalPlayerStats, kept in PlayerPrefs).
/// </summary>
public class PlayerStats
{
    public string equippedDrone = string.Empty;
    public StoreItemManager storeManager;

    int kills;
    int death;
    int currentKillStreak;
    int highestKillStreak;

    /// <summary>
    /// A rise in kills extends the current streak, and the best streak with it.
    /// </summary>
    public int Kills
    {
        get
        {
            return kills;
        }
        set
        {
            if (value > kills)
            {
                currentKillStreak += value - kills;
                if (currentKillStreak > highestKillStreak)
                {
                    highestKillStreak = currentKillStreak;
                }
            }
            kills = value;
        }
    }

    /// <summary>
    /// A rise in deaths ends the current streak.
    /// </summary>
    public int Death
    {
        get
        {
            return death;
        }
        set
        {
            if (value > death)
            {
                currentKillStreak = 0;
            }
            death = value;
        }
    }

    public int CurrentKillStreak
    {
        get
        {
            return currentKillStreak;
        }
    }

    public int HighestKillStreak
    {
        get
        {
            return highestKillStreak;
        }
    }

    public int ShotsFired { get; set; }
    public int ShotsHit { get; set; }

    /// <summary>
    /// Whole percent of shots that hit; 0 before any shot.
    /// </summary>
    public int Accuracy
    {
        get
        {
            if (ShotsFired == 0)
            {
                return 0;
            }
            return ShotsHit * 100 / ShotsFired;
        }
    }

    public int EarnedCash { get; set; }
    public int Experience { get; set; }
    public int PlayerID { get; set; }
    public string PlayerName { get; private set; }
    public int PlayerTimeInSeconds { get; set; }

    /// <summary>
    /// Reads the career figures, the name, the equipped drone and every shop item's flags.
    /// </summary>
    public void LoadPlayerStats()
    {
        kills = PlayerPrefs.GetInt("TotalKills");
        death = PlayerPrefs.GetInt("TotalDeaths");
        highestKillStreak = PlayerPrefs.GetInt("BestKillStreak");
        ShotsFired = PlayerPrefs.GetInt("ShotsFired");
        ShotsHit = PlayerPrefs.GetInt("ShotsHit");
        EarnedCash = PlayerPrefs.GetInt("Credits");
        Experience = PlayerPrefs.GetInt("Experience");
        PlayerTimeInSeconds = PlayerPrefs.GetInt("TimePlayed");
        PlayerName = PlayerPrefs.GetString("PlayerName", string.Empty);
        equippedDrone = PlayerPrefs.GetString("EquippedDrone", string.Empty);

        // The keys are copied first, because the dictionary cannot change while it is enumerated.
        List<string> itemNames = new List<string>(storeManager.shopItems.Keys);
        foreach (string itemName in itemNames)
        {
            storeManager.shopItems[itemName] = new ShopItem(itemName, PlayerPrefs.GetInt(itemName + " Owned") == 1, PlayerPrefs.GetInt(itemName + " Equipped") == 1);
        }
    }

    /// <summary>
    /// The name is not written here; the name screens and the lobby own the "PlayerName" key.
    /// </summary>
    public void SavePlayerStats()
    {
        PlayerPrefs.SetInt("TotalKills", kills);
        PlayerPrefs.SetInt("TotalDeaths", death);
        PlayerPrefs.SetInt("BestKillStreak", highestKillStreak);
        PlayerPrefs.SetInt("ShotsFired", ShotsFired);
        PlayerPrefs.SetInt("ShotsHit", ShotsHit);
        PlayerPrefs.SetInt("Credits", EarnedCash);
        PlayerPrefs.SetInt("Experience", Experience);
        PlayerPrefs.SetInt("TimePlayed", PlayerTimeInSeconds);
        PlayerPrefs.SetString("EquippedDrone", equippedDrone);

        foreach (KeyValuePair<string, ShopItem> item in storeManager.shopItems)
        {
            PlayerPrefs.SetInt(item.Key + " Owned", item.Value.itemBought ? 1 : 0);
            PlayerPrefs.SetInt(item.Key + " Equipped", item.Value.itemEquipped ? 1 : 0);
        }
    }

    /// <summary>
    /// Adds a finished round into these career figures and saves them. Kills go straight to the
    /// field, so the career's streak is not raised by them.
    /// </summary>
    public void AddNewStats(PlayerStats roundStats)
    {
        kills += roundStats.Kills;
        death += roundStats.Death;
        ShotsFired += roundStats.ShotsFired;
        ShotsHit += roundStats.ShotsHit;
        EarnedCash += roundStats.EarnedCash;
        Experience += roundStats.Experience;
        if (roundStats.HighestKillStreak > highestKillStreak)
        {
            highestKillStreak = roundStats.HighestKillStreak;
        }

        SavePlayerStats();
    }

    public void ResetStats()
    {
        kills = 0;
        death = 0;
        currentKillStreak = 0;
        highestKillStreak = 0;
        ShotsFired = 0;
        ShotsHit = 0;
        EarnedCash = 0;
        Experience = 0;
    }
}
