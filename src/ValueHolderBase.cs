/// <summary>
/// Base of the value holders.
/// </summary>
public abstract class ValueHolderBase
{
}
