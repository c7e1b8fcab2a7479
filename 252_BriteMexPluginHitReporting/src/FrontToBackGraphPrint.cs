/*
 * Print control for the front-to-back ratio chart of the selected ear. It takes one ratio curve
 * from the data handler, wraps it in a list for the shared display helper, and adds a caption. It
 * forces a layout pass before rasterizing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Hit.HitTm;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Data;

namespace BriteMex.Plugin.Hit.Reporting
{
    public class FrontToBackGraphPrint : GraphBase
    {
        public override string OptionsType
        {
            get { return string.Empty; }
        }

        protected override void DrawGraph(PaintEventArgs e)
        {
            FreqGraphFixedRatio freqGraph = FreqGraphHelper.GetFrontBackFreqGraph();
            freqGraph.Width = e.ClipRectangle.Width;
            freqGraph.Height = e.ClipRectangle.Height;
            freqGraph.Background = System.Windows.Media.Brushes.White;
            freqGraph.Caption = WpfControls.StringResource.FrontBackRatio;
            
			// Always a single-element list; the curve comes straight from the handler without
			// filtering.
			var data = new List<FrequencyMeasurement>() { DataHandler.Instance.GetFrontBackRatioCurve(SelectedEar) };
			FreqGraphHelper.DisplayGraph(freqGraph, data, false);

            // A WPF layout pass applies the size and caption set above before GetImage captures
            // the graph.
            freqGraph.UpdateLayout();
            e.Graphics.DrawImage(freqGraph.GetImage(), e.ClipRectangle);
        }
    }
}
