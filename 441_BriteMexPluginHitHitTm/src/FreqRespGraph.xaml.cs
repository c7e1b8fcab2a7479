/*
 * Hosts a frequency-response graph whose limits come from the configured StdTm SPL range and gain
 * offset.
 */
using System.Windows;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Hit.Logic.Configuration;

namespace BriteMex.Plugin.Hit.HitTm
{
    /// <summary>
    /// Interaction logic for FreqRespGraph.xaml
    /// </summary>
    public partial class FreqRespGraph : MeasureControl.MeasureControl
    {
        public FreqRespGraph()
        {
            InitializeComponent();
        }
        
        public UIElement GraphElement
        {
            // Each read builds a new graph and overwrites the field, so FreqRespGrph returns the
            // one from the latest read, or null before the first read.
            get 
            {
                freqRespGraph = FreqGraphHelper.CreateFrequencyGraph(Config.Instance.StdTmViewOptions.FreqRespSplRange,
                    Config.Instance.StdTmViewOptions.FreqRespGainOffset);
                // Stretch lets the graph fill the container it is placed in.
                freqRespGraph.HorizontalAlignment = HorizontalAlignment.Stretch;
                freqRespGraph.VerticalAlignment = VerticalAlignment.Stretch;
                return freqRespGraph;
            }
        }

        public FreqGraphFixedRatio FreqRespGrph
        {
            get
            {
                return freqRespGraph;
            }
        }

        private FreqGraphFixedRatio freqRespGraph;
    }
}
