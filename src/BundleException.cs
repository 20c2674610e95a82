using System;

/// <summary>
/// A delta file whose header is not one this program reads.
/// </summary>
public class BundleException : Exception
{
    public BundleException(string message) : base(message)
    {
    }
}
