namespace Launcher.Core
{
    /// <summary>
    /// Checks that stop a chunk download when what it got is not what it expected.
    /// </summary>
    public static class Debug
    {
        public static void Log(object value, string message)
        {
            CalviTor.Patch.Core.Utilities.DebugUtility.AssertNotNull(value, message);
        }

        public static void Assert(bool condition, string message)
        {
            CalviTor.Patch.Core.Utilities.DebugUtility.Assert(condition, message);
        }
    }
}
