/// <summary>
/// Base of the transfer speed counters.
/// </summary>
public abstract class SpeedCounterBase
{
}
