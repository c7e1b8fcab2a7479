/*
 * Print control that draws the standard frequency-response chart for the selected ear from
 * configured view options. It layers two sets of curves on one graph, output curves first and
 * input-reference curves second, then paints the image onto the print surface.
 */
using System.Linq;
using System.Windows.Forms;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.HitTm;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using Color = System.Drawing.Color;

namespace BriteMex.Plugin.Hit.Reporting
{
    public class FrequencyGraphPrint : GraphBase
    {
        public override string OptionsType
        {
            get { return string.Empty; }
        }

        protected override void DrawGraph(PaintEventArgs e)
        {
            // Range and gain offset come from the shared configuration, so printed charts follow
            // the same settings as the on-screen options.
            FreqGraphFixedRatio freqGraph = FreqGraphHelper.CreateFrequencyGraph(Config.Instance.StdTmViewOptions.FreqRespSplRange, Config.Instance.StdTmViewOptions.FreqRespGainOffset);
            freqGraph.Width = e.ClipRectangle.Width;
            freqGraph.Height = e.ClipRectangle.Height;
            freqGraph.Background = System.Windows.Media.Brushes.White;

            // First set: acoustic output from either the main or front microphone, filtered by
            // ear.
            var data = DataHandler.Instance.QueryFrequencyMeasurements(f => f.Side == SelectedEar && (f.HitDataType == HitDataTypes.AcousticOutput || f.HitDataType == HitDataTypes.FrontMicAcousticOutput)).
				ToList();

			FreqGraphHelper.DisplayGraph(freqGraph, data);

			// Second set is drawn onto the same graph after the first, with both extra flags
			// enabled; the two calls add curves rather than replace them.
			var data1 = DataHandler.Instance.QueryFrequencyMeasurements(f => f.Side == SelectedEar && (f.HitDataType == HitDataTypes.FrontMicInputReference || f.HitDataType == HitDataTypes.InputReference)).ToList();
            FreqGraphHelper.DisplayGraph(freqGraph, data1, true, true);
            e.Graphics.DrawImage(freqGraph.GetImage(), e.ClipRectangle);
        }
    }
}
