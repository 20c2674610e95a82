namespace TP_VirtualLauncher.Launcher.Core
{
    /// <summary>
    /// Base of the game patchers.
    /// </summary>
    public abstract class PatcherBase
    {
    }
}
