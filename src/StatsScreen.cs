/*
 * Fills the stats page from a PlayerStats and builds a vertical list with one achievement bar for
 * each entry in LocalAchievements. The animator bool switches between the stats view and the
 * achievements view. Quit adds the session time, saves and reloads scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StatsScreen : MonoBehaviour
{

    public MultiplayerManager mpManager;
    public Animator animator;
    public Text name, aim, killStreak, kills, deaths, credits, xp;
    public GameObject achievementBarRef;
    public Transform contentContainer;


    public void LoadResults(PlayerStats playerStats)
    {
        Debug.Log("Adding player name: " + playerStats.PlayerName);
        name.text = playerStats.PlayerName + "'s Stats";
        aim.text = playerStats.Accuracy.ToString() + "%";
        killStreak.text = playerStats.HighestKillStreak.ToString();
        kills.text = playerStats.Kills.ToString();
        deaths.text = playerStats.Death.ToString();
        credits.text = "$" + playerStats.EarnedCash.ToString();
        // Adding 1 to the CalculateLevel result gives the shown level. Example: 0 shows "Lvl 1".
        xp.text = playerStats.Experience.ToString() +  " XP (Lvl " + (XPSystem.CalculateLevel(playerStats.Experience) + 1).ToString() + " " + XPSystem.GetCurrentRank()+")";

        Vector2 positionReset = new Vector2(0, -93.10001f);


        foreach (KeyValuePair<string, LocalAchievement> entry in LocalAchievements.AchievementList)
        {
            AchievementBar achievementBar = ((GameObject)Instantiate(achievementBarRef, Vector3.zero, Quaternion.identity)).GetComponent<AchievementBar>();
            // Assigning transform.parent keeps world-space values, so the anchored position and
            // local scale are set again afterwards.
            achievementBar.transform.parent = contentContainer;
            achievementBar.SetupAchievement(entry.Value);
            achievementBar.gameObject.GetComponent<RectTransform>().anchoredPosition = positionReset;
            // Bars are spaced 150 units apart: the first at y -93.1, the second at -243.1, the
            // third at -393.1.
            positionReset.y -= 150f;
            achievementBar.gameObject.SetActive(true);
            achievementBar.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }

        Vector2 contentSize = contentContainer.transform.GetComponent<RectTransform>().sizeDelta;
        // The content height becomes the distance to the slot after the last bar. Example: with 3
        // bars, y ends at -543.1, so the height is 543.1.
        contentSize.y = Mathf.Abs(positionReset.y);
        contentContainer.transform.GetComponent<RectTransform>().sizeDelta = contentSize;
        contentContainer.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -10000f);
    }

    public void Quit()
    {
        PhotonNetwork.Disconnect();
        mpManager.GetMainMenu.SwitchMode(GameState.TitleScreen);

        mpManager.GlobalPlayerStats.PlayerTimeInSeconds += (int)(System.DateTime.Now - mpManager.startTime).TotalSeconds;
        mpManager.GlobalPlayerStats.SavePlayerStats();
        Application.LoadLevel(0);
    }

    public void ToAchievements()
    {
        animator.SetBool("OnAchievements", true);
    }

    public void ToStats()
    {
        animator.SetBool("OnAchievements", false);
    }
}
