using UnityEngine;

/// <summary>
/// Progress is kept in PlayerPrefs under updateName, and the unlock flag under triggerName.
/// </summary>
[System.Serializable]
public class LocalAchievement
{
    public string title;
    public string description;
    public Sprite icon;
    public int xpForAchievement;
    public string updateName;
    public string triggerName;
    public int updatesBeforeTrigger;
    public bool displayProgress;
}
