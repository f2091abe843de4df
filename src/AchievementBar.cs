/*
 * Fills one achievement row from a LocalAchievement, reading saved progress and unlock state from
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementBar : MonoBehaviour
{
    public Image icon;
    public Text achievementName;
    public Text achievementXP;
    public Text achievementInfo;

    public void SetupAchievement(LocalAchievement achievement)
    {
        icon.sprite = achievement.icon;
        // Progress is clamped, so a stored 7 with updatesBeforeTrigger 5 shows "(5/5)".
        achievementName.text = achievement.title + (achievement.displayProgress ? " (" + Mathf.Clamp(PlayerPrefs.GetInt(achievement.updateName), 0, achievement.updatesBeforeTrigger) + "/" + achievement.updatesBeforeTrigger + ")" : string.Empty);
        achievementXP.text = achievement.xpForAchievement + " XP";
        achievementInfo.text = achievement.description;
        // Locked means the trigger key is missing or below 1, and only then is the icon blacked
        // out.
        if (!PlayerPrefs.HasKey(achievement.triggerName) || PlayerPrefs.GetInt(achievement.triggerName) < 1)
            icon.color = Color.black;
    }
}
