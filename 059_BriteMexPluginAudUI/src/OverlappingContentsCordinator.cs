using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Keeps count of the symbols registered at each place of a graph, so that a symbol drawn at a
    /// place that is also taken by another one can be moved aside. A view registers every point it
    /// is about to draw (after ClearRegisteredPoints), then asks GetContents while it draws.
    /// A place is the side, the frequency (or the x value) and the intensity (or the y value),
    /// within one audiogram index.
    /// </summary>
    public class OverlappingContentsCordinator
    {
        private struct Place
        {
            public int AudIdx;
            public float X;
            public float Y;
        }

        private readonly Dictionary<Place, Dictionary<EarStates, int>> _registered = new Dictionary<Place, Dictionary<EarStates, int>>();

        /// <summary>
        /// Forgets all registered points.
        /// </summary>
        public void ClearRegisteredPoints()
        {
            _registered.Clear();
        }

        /// <summary>
        /// Registers a symbol of the given measurement condition at x (frequency) and y (intensity).
        /// The side is taken from the measurement condition as the tone shapes take it: left, right,
        /// else both.
        /// </summary>
        public void RegisterPoint(IMeasCond measCond, float x, float y, int audIdx, bool? isOffset)
        {
            EarStates side = MeasCondHelper.IsLeft(measCond) ? EarStates.Left : MeasCondHelper.IsRight(measCond) ? EarStates.Right : EarStates.Both;
            var place = new Place { AudIdx = audIdx, X = x, Y = y };
            Dictionary<EarStates, int> sides;
            if (!_registered.TryGetValue(place, out sides))
            {
                sides = new Dictionary<EarStates, int>();
                _registered.Add(place, sides);
            }
            int count;
            sides.TryGetValue(side, out count);
            sides[side] = count + 1;
        }

        /// <summary>
        /// Counts the symbols registered at a place: otherCount those of the other sides, sameCount
        /// those of the given side (the asking symbol itself included).
        /// </summary>
        public void GetContents(EarStates side, float x, float y, int audIdx, out int otherCount, out int sameCount)
        {
            otherCount = 0;
            sameCount = 0;
            Dictionary<EarStates, int> sides;
            if (!_registered.TryGetValue(new Place { AudIdx = audIdx, X = x, Y = y }, out sides))
            {
                return;
            }
            foreach (KeyValuePair<EarStates, int> entry in sides)
            {
                if (entry.Key == side)
                {
                    sameCount += entry.Value;
                }
                else
                {
                    otherCount += entry.Value;
                }
            }
        }
    }
}
