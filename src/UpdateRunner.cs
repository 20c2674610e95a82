using System;
using System.Collections.Generic;
using Launcher.Core;

/// <summary>
/// Runs the registered update steps in order.
/// </summary>
public class UpdateRunner
{
    private readonly UpdatingContext context;

    private readonly List<IUpdater> steps = new List<IUpdater>();

    /// <summary>
    /// Raised after each step that ran, with that step.
    /// </summary>
    public event EventHandler<IUpdater> PerformedStep;

    public UpdateRunner(UpdatingContext context)
    {
        this.context = context;
    }

    public void Register(IUpdater step)
    {
        steps.Add(step);
    }

    /// <summary>
    /// Runs each step that has an update; a step that leaves the context dirty ends the run, since
    /// the launcher must restart first. Returns whether any step ran.
    /// </summary>
    public bool Run()
    {
        bool performed = false;
        foreach (IUpdater step in steps)
        {
            if (!step.IsUpdateAvailable())
            {
                continue;
            }

            step.Update();
            performed = true;
            PerformedStep?.Invoke(this, step);
            List<string> replacedFiles;
            List<object> dirtyData;
            if (context.IsDirty(out replacedFiles, out dirtyData))
            {
                break;
            }
        }

        return performed;
    }
}
