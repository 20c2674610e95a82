using System;

/// <summary>
/// A downloaded patch archive whose hash is not the one its definition gives, after every
/// attempt.
/// </summary>
public class PatchArchiveValidationException : Exception
{
    public PatchArchiveValidationException() : base("The patch archive does not match its hash.")
    {
    }
}
