/// <summary>
/// Pairs an ID string with a LocalAchievement, serializable for the Inspector.
/// </summary>
[System.Serializable]
public struct LocalAchievementListStruct
{
    public string ID;
    public LocalAchievement achievement;
}
