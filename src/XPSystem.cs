/*
 * Builds 100 cumulative XP thresholds, converts an XP total into a level with them, and maps the
 * last computed level to a rank title.
 */
using UnityEngine;

public class XPSystem : MonoBehaviour
{

    public static int[] levelXPValues = new int[100];
    public static int currentLevel;
    void Start()
    {
        SetupLevelThresholds();
    }



    public void SetupLevelThresholds()
    {
        levelXPValues = new int[100];
        // Each step adds 200 more than the last: 800, then 800 + 1000 = 1800, then 1800 + 1200 =
        // 3000.
        int currentXP = 800;
        levelXPValues[0] = 800;
        for (int i = 1; i < levelXPValues.Length; i++)
        {
            currentXP += 200;
            levelXPValues[i] = levelXPValues[i - 1] + currentXP;
        }
    }

    public static int CalculateLevel(int XP)
    {
        Debug.Log("XP: " + XP);

        int levelToReturn = 0;
        // Thresholds rise, so the last exceeded index wins: XP 900 passes index 0 and gives level
        // 2, and XP at or below 800 gives 0. Until SetupLevelThresholds runs, every entry is 0 and
        // any positive XP gives 101.
        for (int i = 0; i < levelXPValues.Length; i++)
        {
            if (XP > levelXPValues[i])
            {
                levelToReturn = (i + 2);
            }
        }
        currentLevel = levelToReturn;
        return levelToReturn;
    }

    public static string GetCurrentRank()
    {
        // Uses currentLevel from the last CalculateLevel call; levels 100 and above fall to the
        // default.
        switch (currentLevel / 10)
        {
            case 0: { return "2nd Class Legionnaire"; }
            case 1: { return "1st Class Legionnaire"; }
            case 2: { return "Corporal"; }
            case 3: { return "Senior Corporal"; }
            case 4: { return "Sergent"; }
            case 5: { return "Staff Sergeant"; }
            case 6: { return "Master Sergeant"; }
            case 7: { return "Sergeant Major"; }
            case 8: { return "Command Sergeant Major"; }
            case 9: { return "Command Major General"; }
            default: return "Mystery Agent";
        }
    }
}
