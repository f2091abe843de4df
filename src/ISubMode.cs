/// <summary>
/// A variant of deathmatch, picked each round by the master and shared through room key "sm".
/// </summary>
public interface ISubMode
{
    /// <summary>
    /// Runs on the master only, at round start.
    /// </summary>
    void MasterInitialiseMode();

    /// <summary>
    /// Runs on every device at round start.
    /// </summary>
    void PlayerInitialiseMode();

    void ModeUpdate();

    /// <summary>
    /// The local player's bonus score for the round that is ending.
    /// </summary>
    int CalculateBonus();

    void PlayerDeath(int deadPlayerID, string deadPlayerState, int attackerID);
}
