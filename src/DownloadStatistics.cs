/// <summary>
/// The bytes the background downloads received, for their speed.
/// </summary>
public static class DownloadStatistics
{
    public static readonly TransferSpeedCounter Counter = new TransferSpeedCounter();

    public static void AddBytes(long bytes)
    {
        Counter.AddBytes(bytes);
    }
}
