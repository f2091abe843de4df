/*
 * Tracks local achievements in PlayerPrefs, with a counter key (updateName) and a flag key
 * (triggerName) per achievement. Start copies the popup UI references into static fields and fills
 * a static ID-to-achievement dictionary, so the static methods can be called from anywhere.
 * UpdateAchievement counts progress. The first time the counter reaches its threshold, it awards
 * XP, saves player stats, plays a sound and shows the popup. An unknown ID throws
 * KeyNotFoundException in every static lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LocalAchievements : MonoBehaviour
{
    [SerializeField]
    public LocalAchievementListStruct[] achievementList;
    public Image popupTrophy;
    public Text popupTitle;
    public Text popupXP;
    public Animator popupAnimator;

    public static Image PopupTrophy;
    public static Text PopupTitle;
    public static Text PopupXP;
    public static Animator PopupAnimator;

    public static Dictionary<string, LocalAchievement> AchievementList = new Dictionary<string, LocalAchievement>();

    void Start()
    {
        PopupTrophy = popupTrophy;
        PopupTitle = popupTitle;
        PopupXP = popupXP;
        PopupAnimator = popupAnimator;

        for (int i = 0; i < achievementList.Length; i++)
        {
            // The dictionary is static and outlives this component, so when an ID is already
            // present Start returns here, adding no further entries and skipping
            // InitialiseAchievements.
            if (AchievementList.ContainsKey(achievementList[i].ID))
                return;

            AchievementList.Add(achievementList[i].ID, achievementList[i].achievement);
        }

        InitialiseAchievements();
    }

    public static void UpdateAchievement(string id)
    {
        PlayerPrefs.SetInt(AchievementList[id].updateName, PlayerPrefs.GetInt(AchievementList[id].updateName) + 1);

        // With updatesBeforeTrigger 3, the third call unlocks; the flag then stays 1, so later
        // calls only keep raising the counter.
        if (PlayerPrefs.GetInt(AchievementList[id].updateName) >= AchievementList[id].updatesBeforeTrigger)
        {
            if (PlayerPrefs.GetInt(AchievementList[id].triggerName) == 0)
            {
                GameObject.Find("MultiplayerManager").GetComponent<MultiplayerManager>().GlobalPlayerStats.Experience += AchievementList[id].xpForAchievement;
                SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "AchievementUnlocked");
                GameObject.Find("MultiplayerManager").GetComponent<MultiplayerManager>().GlobalPlayerStats.SavePlayerStats();
                PlayerPrefs.SetInt(AchievementList[id].triggerName, 1);
                PopupTrophy.sprite = AchievementList[id].icon;
                PopupTitle.text = AchievementList[id].title;
                PopupXP.text = AchievementList[id].xpForAchievement + " XP";
                PopupAnimator.SetTrigger("TriggerAchievement");
            }
        }
    }

    public static bool AchievementHasBeenTriggered(string id)
    {

        // True only when the flag key exists and holds 1.
        if (PlayerPrefs.HasKey(AchievementList[id].triggerName))
        {
            if (PlayerPrefs.GetInt(AchievementList[id].triggerName) == 1)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public void InitialiseAchievements()
    {

        foreach (KeyValuePair<string, LocalAchievement> achievement in AchievementList)
        {
            // Seeds both keys only when the flag key is missing, so stored progress survives
            // restarts.
            if (!PlayerPrefs.HasKey(achievement.Value.triggerName))
            {
                PlayerPrefs.SetInt(achievement.Value.triggerName, 0);
                PlayerPrefs.SetInt(achievement.Value.updateName, 0);
            }
        }
    }

    public void ResetAchievements()
    {
        foreach (KeyValuePair<string, LocalAchievement> achievement in AchievementList)
        {
            // Clears both keys for every achievement, so each can unlock and award XP again.
            PlayerPrefs.SetInt(achievement.Value.triggerName, 0);
            PlayerPrefs.SetInt(achievement.Value.updateName, 0);
        }
    }

    // Use this to reset a particular achievement progress if a checking system is disabled
    public static void ResetAchievementProgress(string id)
    {
        PlayerPrefs.SetInt(AchievementList[id].updateName, 0);
    }

    public static int GetProgress(string id)
    {
        return PlayerPrefs.GetInt(AchievementList[id].updateName);
    }

}
