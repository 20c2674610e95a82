/// <summary>
/// Builds display text pairing the production rate per second with the pool's current worker count.
/// </summary>
public class WorkerProductionStat : StatEntry
{
	private readonly WorkerPool workerPool;

	public WorkerProductionStat(WorkerPool pool)
    {
        workerPool = pool;
    }

    public override string DisplayText
    {
        get
        {
            // Reads the worker count on every get, so the text follows pool changes.
            return NumberFormatter.Format(ProductionRate, 2) + string.Format("/s on {0} workers", workerPool.WorkerCount);
        }
    }
}
