/// <summary>
/// Tracks a count toward a maximum and reports progress as a whole-number percentage.
/// </summary>
public class ProgressTracker {
    private long max;
    private long current;
    private string label;
    public string Label {
        get {
            return label;
        }
        set {
            label = value;
        }
    }
    public void Add(long amount) {
        // Adds atomically with no cap at Max, unlike the Current setter, so current may pass Max.
        System.Threading.Interlocked.Add(ref current, amount);
    }
    public long Percent {
        get {
            if (Max <= 0L) {
                return 0L;
            }
            // Integer division truncates: Current 250 of Max 1000 gives 25, and 1500 of 1000 gives
            // 150, which is clamped below to 100.
            long e = Current * 100L / Max;
            if (e > 100L) {
                e = 100L;
            }
            if (e < 0L) {
                e = 0L;
            }
            return e;
        }
    }
    public ProgressTracker() {
    }
    public long Max {
        get {
            return max;
        }
        set {
            max = value;
        }
    }
    public long Current {
        get {
            return current;
        }
        set {
            // Caps only from above, so negative values pass through.
            if (value > Max) {
                value = Max;
            }
            current = value;
        }
    }
}
