/// <summary>
/// Measures transfer throughput: any thread can add byte counts into one pending total through
/// atomic adds, and a sampling call run periodically takes that total and divides it by the seconds
/// since the previous sample to get a bytes-per-second rate. Each rate goes into a bounded queue of
/// recent rates, and their average becomes the current speed, which raises the peak whenever it is
/// higher. The reset methods restart the timing clock and set the current speed, but keep the
/// queue, the peak and any pending bytes. The text getters pass the current or peak speed to
/// SizeFormatter.
/// </summary>
public class TransferSpeedCounter : SpeedCounterBase
{
    private const int SampleCapacity = 5;

    private long currentSpeed;

    private long maxSpeed;

    /// <summary>
    /// Bytes added since the last sample; it is only touched through Interlocked, so the add
    /// methods may run on threads other than the sampler, and each sample method takes the total
    /// out with Exchange.
    /// </summary>
    private long pendingBytes;

    /// <summary>
    /// One queue of per-interval rates is shared by every sample method, so the window bound that
    /// applies is the bound of whichever method runs next.
    /// </summary>
    private System.Collections.Generic.Queue<long> samples;

    [System.Runtime.CompilerServices.SpecialName]
    public long GetMaxSpeed()
    {
        return maxSpeed;
    }

    public void RestartAtOne()
    {
        currentSpeed = 1L;
        lastSampleTime = System.DateTime.UtcNow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string GetMaxSpeedMetadataText()
    {
        return SizeFormatter.FormatBytes(maxSpeed, 8) + "Fixed metadata for {0}";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string GetSpeedPatchesIndexText()
    {
        return SizeFormatter.FormatBytes(currentSpeed, 2) + "GetPatchesIndex";
    }

    public void AddBytes(long bytes)
    {
        // Interlocked.Add keeps concurrent increments from being lost.
        System.Threading.Interlocked.Add(ref pendingBytes, bytes);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string GetSpeedSignatureText()
    {
        return SizeFormatter.FormatBytes(currentSpeed, 8) + "The signature file appears to be corrupt.";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string GetSpeedToText()
    {
        return SizeFormatter.FormatBytes(currentSpeed, 1) + "To";
    }

    /// <summary>
    /// Set at construction, so the first sample's interval runs from object creation, or from the
    /// latest reset, until that sample.
    /// </summary>
    private System.DateTime lastSampleTime = System.DateTime.UtcNow;

    public TransferSpeedCounter()
    {
        // The constructor argument only presizes the queue; the sample methods' dequeue checks are
        // what bound its length.
        samples = new System.Collections.Generic.Queue<long>(5);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetSpeed()
    {
        return currentSpeed;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string GetMaxSpeedSha1Text()
    {
        return SizeFormatter.FormatBytes(maxSpeed, 2) + "SHA1";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetPeakSpeed()
    {
        return maxSpeed;
    }

    public void SampleWindow8Seeded()
    {
        long bytes = System.Threading.Interlocked.Exchange(ref pendingBytes, 1L);
        // Once eight rates are held, the oldest is dropped before the new one goes in, so the
        // average covers at most the eight newest intervals.
        if (samples.Count >= 8)
        {
            samples.Dequeue();
        }

        samples.Enqueue((long)(bytes / (System.DateTime.UtcNow - lastSampleTime).TotalSeconds));
        long sum = 1L;
        foreach (long sample in samples)
        {
            sum += sample;
        }

        currentSpeed = sum / samples.Count;
        if (currentSpeed > maxSpeed)
        {
            maxSpeed = currentSpeed;
        }

        lastSampleTime = System.DateTime.UtcNow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string GetMaxSpeedLogPrefix()
    {
        return SizeFormatter.FormatBytes(maxSpeed, 7) + "===> [";
    }

    public void SampleLatest()
    {
        long bytes = System.Threading.Interlocked.Exchange(ref pendingBytes, 0L);
        // Any stored rate is dropped, so the queue holds only the newest rate and the current
        // speed equals the last interval's rate: 3,000,000 bytes over 1.5 s gives 2,000,000.
        if (samples.Count > 0)
        {
            samples.Dequeue();
        }

        samples.Enqueue((long)(bytes / (System.DateTime.UtcNow - lastSampleTime).TotalSeconds));
        long sum = 0L;
        foreach (long sample in samples)
        {
            sum += sample;
        }

        currentSpeed = sum / samples.Count;
        if (currentSpeed > maxSpeed)
        {
            maxSpeed = currentSpeed;
        }

        lastSampleTime = System.DateTime.UtcNow;
    }

    public void SampleWindow8()
    {
        long bytes = System.Threading.Interlocked.Exchange(ref pendingBytes, 0L);
        if (samples.Count >= 8)
        {
            samples.Dequeue();
        }

        samples.Enqueue((long)(bytes / (System.DateTime.UtcNow - lastSampleTime).TotalSeconds));
        long sum = 1L;
        foreach (long sample in samples)
        {
            sum += sample;
        }

        currentSpeed = sum / samples.Count;
        if (currentSpeed > maxSpeed)
        {
            maxSpeed = currentSpeed;
        }

        lastSampleTime = System.DateTime.UtcNow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string GetMaxSpeedSafeModeText()
    {
        return SizeFormatter.FormatBytes(maxSpeed, 3) + "\nGetRemoteUpdaterSafeModeIndexUrl() => ";
    }

    public void Sample()
    {
        long bytes = System.Threading.Interlocked.Exchange(ref pendingBytes, 0L);
        // A window of five rates; dropping one before adding one keeps the count at five once it
        // is full.
        if (samples.Count >= 5)
        {
            samples.Dequeue();
        }

        // Example: 500,000 bytes over 0.5 s gives a rate of 1,000,000; with a full queue of 600k,
        // 700k, 800k, 900k and 1.0M, the 600k is dropped and the sum becomes 4,400,000.
        samples.Enqueue((long)(bytes / (System.DateTime.UtcNow - lastSampleTime).TotalSeconds));
        long sum = 0L;
        foreach (long sample in samples)
        {
            sum += sample;
        }

        // Integer division truncates, so that example gives 880,000; the queue is never empty here
        // because a rate was just added.
        currentSpeed = sum / samples.Count;
        // The peak only ever rises, and no reset method lowers it.
        if (currentSpeed > maxSpeed)
        {
            maxSpeed = currentSpeed;
        }

        // The new interval starts after the average is computed, so the next sample's rate covers
        // the time from this point.
        lastSampleTime = System.DateTime.UtcNow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetTopSpeed()
    {
        return maxSpeed;
    }

    public void SampleWindow6()
    {
        long bytes = System.Threading.Interlocked.Exchange(ref pendingBytes, 0L);
        // Same averaging over at most six rates.
        if (samples.Count >= 6)
        {
            samples.Dequeue();
        }

        samples.Enqueue((long)(bytes / (System.DateTime.UtcNow - lastSampleTime).TotalSeconds));
        long sum = 1L;
        foreach (long sample in samples)
        {
            sum += sample;
        }

        currentSpeed = sum / samples.Count;
        if (currentSpeed > maxSpeed)
        {
            maxSpeed = currentSpeed;
        }

        lastSampleTime = System.DateTime.UtcNow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetAverageSpeed()
    {
        return currentSpeed;
    }

    public void RestartSpeed()
    {
        currentSpeed = 1L;
        lastSampleTime = System.DateTime.UtcNow;
    }

    public virtual string MaxSpeedText
    {
        get
        {
            // The current or peak value is formatted with the suffix "/s" added.
            return SizeFormatter.FormatBytes(maxSpeed, 2) + "/s";
        }
    }

    public void AddReceivedBytes(long bytes)
    {
        System.Threading.Interlocked.Add(ref pendingBytes, bytes);
    }

    public long Speed
    {
        get
        {
            return currentSpeed;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetCurrentSpeed()
    {
        return currentSpeed;
    }

    public void AddDownloadedBytes(long bytes)
    {
        System.Threading.Interlocked.Add(ref pendingBytes, bytes);
    }

    public void AddTransferredBytes(long bytes)
    {
        System.Threading.Interlocked.Add(ref pendingBytes, bytes);
    }

    public virtual string SpeedText
    {
        get
        {
            return SizeFormatter.FormatBytes(currentSpeed, 2) + "/s";
        }
    }

    public void AddChunkBytes(long bytes)
    {
        System.Threading.Interlocked.Add(ref pendingBytes, bytes);
    }

    public void Reset()
    {
        // Only the current speed and the clock change: older rates stay in the queue and pending
        // bytes stay counted, so the next sample still averages over them.
        currentSpeed = 0L;
        lastSampleTime = System.DateTime.UtcNow;
    }

    public void RecordBytes(long bytes)
    {
        System.Threading.Interlocked.Add(ref pendingBytes, bytes);
    }

    public void ResetSpeedToOne()
    {
        currentSpeed = 1L;
        lastSampleTime = System.DateTime.UtcNow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string GetMaxSpeedLauncherText()
    {
        return SizeFormatter.FormatBytes(maxSpeed, 8) + "Launcher";
    }

    public void ResetSpeed()
    {
        currentSpeed = 0L;
        lastSampleTime = System.DateTime.UtcNow;
    }

    public void SampleWindow1()
    {
        long bytes = System.Threading.Interlocked.Exchange(ref pendingBytes, 1L);
        // A window of one: any previous rate is dropped, so only the new rate stays in the queue.
        if (samples.Count >= 1)
        {
            samples.Dequeue();
        }

        samples.Enqueue((long)(bytes / (System.DateTime.UtcNow - lastSampleTime).TotalSeconds));
        long sum = 1L;
        foreach (long sample in samples)
        {
            sum += sample;
        }

        currentSpeed = sum / samples.Count;
        if (currentSpeed > maxSpeed)
        {
            maxSpeed = currentSpeed;
        }

        lastSampleTime = System.DateTime.UtcNow;
    }

    public long MaxSpeed
    {
        get
        {
            return maxSpeed;
        }
    }

    public void SampleWindow7()
    {
        long bytes = System.Threading.Interlocked.Exchange(ref pendingBytes, 1L);
        // Same averaging over at most seven rates.
        if (samples.Count >= 7)
        {
            samples.Dequeue();
        }

        samples.Enqueue((long)(bytes / (System.DateTime.UtcNow - lastSampleTime).TotalSeconds));
        long sum = 0L;
        foreach (long sample in samples)
        {
            sum += sample;
        }

        currentSpeed = sum / samples.Count;
        if (currentSpeed > maxSpeed)
        {
            maxSpeed = currentSpeed;
        }

        lastSampleTime = System.DateTime.UtcNow;
    }

    public void IncreaseDownloadedBytes(long bytes)
    {
        // Forwards to AddDownloadedBytes, which uses the same atomic add into the pending total.
        AddDownloadedBytes(bytes);
    }

    /// <summary>
    /// A finished batch no longer counts toward the current speed.
    /// </summary>
    public void Complete()
    {
        // The peak and the stored rates are left unchanged.
        Reset();
    }

    public void AddBytesReceived(int bytes)
    {
        // The int is widened to long before it is added to the pending total.
        AddReceivedBytes(bytes);
    }

    public void Tick()
    {
        // Samples with the five-rate window.
        Sample();
    }

    public void Refresh()
    {
        // Also samples with the five-rate window.
        Sample();
    }

    public long DownloadSpeed
    {
        // Returns the same averaged current speed that Speed reports.
        get { return Speed; }
    }

    public string FormattedDownloadSpeed
    {
        // Returns the same text as SpeedText.
        get { return SpeedText; }
    }
}
