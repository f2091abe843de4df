/// <summary>
/// Two hooks a game mode implements, both about player deaths.
/// </summary>
public interface IGameMode
{
    void PlayerDied();
    void OnPlayerDeath(int deadPlayerID, string deadPlayerState, int attackerID);
}
