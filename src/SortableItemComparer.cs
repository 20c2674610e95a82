/*
 * Orders SortableItem instances by their SortKey, using SortKey's own CompareTo for ascending
 * order.
 */
using System.Collections.Generic;

internal sealed class SortableItemComparer : IComparer<SortableItem>
{
	public int Compare(SortableItem x, SortableItem y)
	{
		return x.SortKey.CompareTo(y.SortKey);
	}
}
