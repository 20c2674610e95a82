/// <summary>
/// The current game session, held by GameState.
/// </summary>
public class GameSession
{
}
