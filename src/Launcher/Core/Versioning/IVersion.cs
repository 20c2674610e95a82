using System;

namespace Launcher.Core.Versioning
{
    /// <summary>
    /// A build version that can be compared with and tested for equality against another.
    /// </summary>
    public interface IVersion : IComparable<IVersion>, IEquatable<IVersion>
    {
    }
}
