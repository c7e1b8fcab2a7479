/*
 * Graph shape initialized with a WpfXYTransformer, exposing a settable tag, data-series layers and
 * index-based SetForeground.
 */
using System;
using System.Collections.Generic;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public interface IWpfOaeShape
    {
        void Initialize(WpfXYTransformer transformer);
        Object Tag { get; set; }
        List<WpfDataSeriesLayer> Series { get; set; }
        void SetForeground(int index);
    }
}
