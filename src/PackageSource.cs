/// <summary>
/// The package whose files a package file set writes.
/// </summary>
public class PackageSource
{
}
