/// <summary>
/// An item ordered by its key.
/// </summary>
public class SortableItem
{
	public int SortKey;
}
