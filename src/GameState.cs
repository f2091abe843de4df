/// <summary>
/// One value per screen under "Interface"; MainMenu shows the object whose name matches.
/// </summary>
public enum GameState
{
    TitleScreen,
    InitialNameScreen,
    NameScreen,
    RoomScreen,
    LoadingScreen,
    InGameScreen,
    DeathmatchResultsScreen,
    StatsScreen,
    ShopScreen
}
