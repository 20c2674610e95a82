/// <summary>
/// Base of the file-system facade.
/// </summary>
public abstract class FileSystemBase
{
}
