namespace Launcher.Core
{
    /// <summary>
    /// One step of an update, run by the context's runner.
    /// </summary>
    public interface IUpdater
    {
        bool IsUpdateAvailable();

        void Update();
    }
}
