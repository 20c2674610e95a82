/// <summary>
/// A request for the stream of one output file.
/// </summary>
public class FileRequest
{
    public FileKey Key;
}
