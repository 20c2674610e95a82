using System;

/// <summary>
/// What a parallel download reports: a file started, bytes received, a file completed.
/// </summary>
public class UpdateCallbacks
{
    public readonly Action<UpdatingEntry, int> OnStartUpdate;

    public readonly Action<UpdatingEntry, int> OnUpdateCompleted;

    public readonly Action<long> OnUpdateProgress;

    public UpdateCallbacks(Action<UpdatingEntry, int> onStartUpdate, Action<UpdatingEntry, int> onUpdateCompleted, Action<long> onUpdateProgress)
    {
        OnStartUpdate = onStartUpdate;
        OnUpdateCompleted = onUpdateCompleted;
        OnUpdateProgress = onUpdateProgress;
    }
}
