/// <summary>
/// The game's manager, held by GameState.
/// </summary>
public class GameManager
{
}
