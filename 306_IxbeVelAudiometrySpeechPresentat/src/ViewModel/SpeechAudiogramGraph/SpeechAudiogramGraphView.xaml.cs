/*
 * Hosts the speech graph and, once its XAML is loaded, attaches the outbound and extended outbound
 * layers as the graph's external layers.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;
    using NorsaVel.GraphLibrary;

    [ExcludeFromCodeCoverage]
    public partial class SpeechAudiogramGraphView : UserControl
    {
        public SpeechAudiogramGraphView()
        {
            InitializeComponent();

            var outbounds = new OutBoundLayer();
            var outboundsExtended = new OutBoundExtendedLayer();

            // This must follow InitializeComponent, since speechGraph exists only after the XAML
            // loads. The assignment replaces any collection set in XAML.
            speechGraph.ExternalLayersCollection = new List<IExternalLayer>() { outbounds, outboundsExtended };
        }
    }
}
