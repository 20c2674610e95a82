using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Extracts a patch archive, a zip file.
/// </summary>
public static class Compressor
{
    /// <summary>
    /// Extracts the files that match the filter, or all files when it is null, under the target
    /// folder.
    /// </summary>
    public static void Decompress(string targetDirectory, string archivePath, string fileFilter)
    {
        new FastZip().ExtractZip(archivePath, targetDirectory, fileFilter);
    }

    public static void VVVVWWWVWWVVWVVWVWVWVWVWWVWVWWVVVWVVVVWWVVWWVWV(string targetDirectory, string archivePath, string fileFilter)
    {
        Decompress(targetDirectory, archivePath, fileFilter);
    }
}
