/// <summary>
/// How far an update is: bytes done of the total, and what it is doing.
/// </summary>
public class ProgressInfo
{
    public long TotalSteps;

    public long CurrentSteps;

    public string StatusMessage;

    public long Percentage
    {
        get { return TotalSteps > 0 ? System.Math.Min(CurrentSteps * 100 / TotalSteps, 100) : 0; }
    }

    public string GetStatusText()
    {
        return StatusMessage;
    }

    public string GetStepsText() { return GetStatusText(); }

    public string GetPercentageText() { return GetStatusText(); }

    public string GetSizeText() { return GetStatusText(); }

    public string GetDetailsText() { return GetStatusText(); }

    public string GetSummaryText() { return GetStatusText(); }

    public string GetElapsedText() { return GetStatusText(); }

    public string GetRemainingText() { return GetStatusText(); }

    public string GetSpeedText() { return GetStatusText(); }
}
