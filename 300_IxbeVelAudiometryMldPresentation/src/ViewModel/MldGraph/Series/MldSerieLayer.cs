using System.Collections.Generic;
using System.Linq;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;

namespace IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph.Series
{
    /// <summary>
    /// The line of one MLD frequency group: the measured conditions' symbols joined, anchored at
    /// the group's centre tick.
    /// </summary>
    public class MldSerieLayer : LineShape
    {
        /// <summary>
        /// X value of the group's centre tick (where its frequency label stands).
        /// </summary>
        public double AnchorX { get; private set; }

        /// <summary>
        /// Sets the symbols of the group; conditions not measured come as null and are left out.
        /// </summary>
        public void SetLine(IEnumerable<ISymbol> symbols, double anchorX)
        {
            AnchorX = anchorX;
            SetLine(symbols.Where(x => x != null).ToList());
        }
    }
}
