/*
 * Exchanges two entries of a list in place. It does nothing for equal indices, a null list or an
 * index outside the list.
 */
using System.Collections;

namespace NorsaVel.BinarySerializer
{
	public static class StringCollectionUtil
	{
		public static void Swap(IList list, int index1, int index2)
		{
			if (index1 == index2) return;
			if (list == null) return;

			var min = index1 < index2 ? index1 : index2;
			var max = index2 < index1 ? index1 : index2;

			if (min < 0) return;
			if (max >= list.Count) return;

			var a = list[min];
			var b = list[max];

			// The higher index is removed first so the lower one still points at its item. For
			// [a,b,c,d], swapping 1 and 3 gives [a,c], then [a,d,c], then [a,d,c,b].
			list.RemoveAt(max);
			list.RemoveAt(min);

			//swap
			list.Insert(min, b);
			list.Insert(max, a);
		}
	}
}
