/*
 * Hosts a front/back graph with fixed axis limits, captioned with the front-back ratio text.
 */
using System.Windows;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Hit.Logic.Configuration;

namespace BriteMex.Plugin.Hit.HitTm
{
    /// <summary>
    /// Interaction logic for FrontBackGraph.xaml
    /// </summary>
    public partial class FrontBackGraph : MeasureControl.MeasureControl
    {
        public FrontBackGraph()
        {
            InitializeComponent();
        }

        public UIElement GraphElement
        {
            // Every read creates a fresh graph and replaces the field that FrontBackGrph returns;
            // before the first read that property is null.
            get
            {
                frontBackGraph = FreqGraphHelper.GetFrontBackFreqGraph();
                frontBackGraph.HorizontalAlignment = HorizontalAlignment.Stretch;
                frontBackGraph.VerticalAlignment = VerticalAlignment.Stretch;
                // Replaces the FrequencyResponse caption set by the helper.
                frontBackGraph.Caption = StringResource.FrontBackRatio;
                return frontBackGraph;
            }
        }
        
        public FreqGraphFixedRatio FrontBackGrph
        {
            get
            {
                return frontBackGraph;
            }
        }

        private FreqGraphFixedRatio frontBackGraph;
    }
}
