/*
 * Code-behind of the graph view: once the markup is loaded, it gives the FrequencyResponseGraph
 * element exactly one external layer, an OutBoundExtendedLayer.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using NorsaVel.GraphLibrary;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraphBase
{
    /// <summary>
    /// Interaction logic for FrequencyResponseGraphView.xaml
    /// </summary>
    public partial class FrequencyResponseGraphView : UserControl
    {
        public FrequencyResponseGraphView()
        {
            // Must come first, since the named FrequencyResponseGraph element exists only after
            // the markup is loaded.
            InitializeComponent();

            var outBoundExtededLayer = new OutBoundExtendedLayer();
            FrequencyResponseGraph.ExternalLayersCollection = new List<IExternalLayer>()
                                                                  {
                                                                      outBoundExtededLayer
                                                                  };
        }
    }
}
