/// <summary>
/// The workers a production statistic counts.
/// </summary>
public class WorkerPool
{
	public int WorkerCount;
}
