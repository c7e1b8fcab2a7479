using System.Collections.Generic;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    /// <summary>
    /// The data series one OAE shape draws together as one layer (a curve, or the noise floor
    /// with its one and two standard deviation bands); IWpfOaeShape.Series holds one per curve.
    /// </summary>
    public class WpfDataSeriesLayer : List<WpfDataSeries>
    {
    }
}
