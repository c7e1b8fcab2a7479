using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI.Graph
{
    /// <summary>
    /// One curve as an audiogram graph updater drew it: its measurement condition and, for each
    /// point, the symbol placed on the graph with the point it stands for. The pediatric view looks
    /// up the symbols near a click through it.
    /// </summary>
    internal class AudiogramSymbolCurve
    {
        /// <param name="measCond">The measurement condition of the curve.</param>
        /// <param name="isPrimary">The curve's symbols are drawn in the graph's primary shape.</param>
        internal AudiogramSymbolCurve(IMeasCond measCond, bool isPrimary)
        {
            MeasCond = measCond;
            IsPrimary = isPrimary;
            TonePoints = new List<Tuple<WpfSymbolPoint, ITonePoint>>();
        }

        internal IMeasCond MeasCond { get; private set; }

        internal bool IsPrimary { get; private set; }

        internal List<Tuple<WpfSymbolPoint, ITonePoint>> TonePoints { get; private set; }
    }
}
