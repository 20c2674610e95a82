/// <summary>
/// A statistic with a rate per second and the text it shows.
/// </summary>
public abstract class StatEntry
{
	public double ProductionRate;

	public abstract string DisplayText { get; }
}
