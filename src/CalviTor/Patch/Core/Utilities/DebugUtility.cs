using System;

namespace CalviTor.Patch.Core.Utilities
{
    /// <summary>
    /// Checks that stop a download step when what it got is not what it expected.
    /// </summary>
    public static class DebugUtility
    {
        public static void AssertNotNull(object value, string message)
        {
            if (value == null)
            {
                // Both checks throw InvalidOperationException with the caller's message, so
                // callers need to catch only one type.
                throw new InvalidOperationException(message);
            }
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// This and the methods below only forward to AssertNotNull or Assert.
        /// </summary>
        public static void NotNull(object value, string message)
        {
            AssertNotNull(value, message);
        }

        public static void IsTrue(bool condition, string message)
        {
            Assert(condition, message);
        }
    
        public static void IsNotNull(object value, string message)
        {
            AssertNotNull(value, message);
        }

        public static void WWVWVVVVVVWWVVVVWVWWVWWVVWWWVWWVWWVVVWWWWVWVWVW(bool condition, string message)
        {
            Assert(condition, message);
        }
}
}
