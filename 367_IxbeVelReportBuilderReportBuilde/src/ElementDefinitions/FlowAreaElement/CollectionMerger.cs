/*
 * Rearranges target in place until it holds the source items in source order: items already
 * present are moved to their position, missing ones are inserted there, and the rest are dropped.
 * The collection therefore raises Move, Add and Remove notifications instead of being cleared and
 * refilled.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    public static class CollectionMerger
    {
        public static void Merge<T>(IEnumerable<T> source, ObservableCollection<T> target)
        {
            var sourceList = source.ToList();
            for (int i = 0; i < sourceList.Count; i++)
            {
                var sourceItem = sourceList[i];
                var targetIndex = target.IndexOf(sourceItem);
                if (targetIndex > -1 && targetIndex != i)
                {
                    target.Move(targetIndex, i);
                }
                else if (targetIndex != i)
                {
                    target.Insert(i, sourceItem);
                }
            }

            // Positions below sourceList.Count now match the source, so anything beyond them is
            // stale; removing from the end keeps the remaining indexes valid.
            for (var remainingIndex = target.Count - 1; remainingIndex >= sourceList.Count; remainingIndex--)
            {
                target.RemoveAt(remainingIndex);
            }
        }
    }
}
