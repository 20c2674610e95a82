using System.Text;

/// <summary>
/// The marks around a delta file's header: the signature it starts with, and the footer after its
/// metadata.
/// </summary>
public static class BundleConstants
{
    /// <summary>
    /// Every start-of-header name below returns this same array, not a copy, so writing into it
    /// changes them all.
    /// </summary>
    public static readonly byte[] Signature = Encoding.ASCII.GetBytes("PATCH");

    /// <summary>
    /// Every end-of-header name below returns this same array, not a copy.
    /// </summary>
    public static readonly byte[] Footer = Encoding.ASCII.GetBytes(">>>");

    public static byte[] Magic { get { return Signature; } }

    public static byte[] Header { get { return Signature; } }

    public static byte[] HeaderHash { get { return Signature; } }

    public static byte[] Start { get { return Signature; } }

    public static byte[] BlockStart { get { return Signature; } }

    public static byte[] KEYWORD_SET_URL_LFD { get { return Signature; } }

    public static byte[] VWVWVVVVVVVVVWVVVWVWVWVVVWWVWWWWVVVWWVWWWWWWWWW { get { return Signature; } }

    public static byte[] PublicKey { get { return Footer; } }

    public static byte[] EmptyHash { get { return Footer; } }

    public static byte[] End { get { return Footer; } }

    public static byte[] BlockEnd { get { return Footer; } }

    public static byte[] KEYWORD_SIGNATURE_LFD { get { return Footer; } }

    public static byte[] WWWVVWVVWWVWVWWWVWWWWWWVVWWWWVWWWVWWVVWWVWWVVVV { get { return Footer; } }
}
