/*
 * Print control for the standard input/output chart. It builds an XY graph whose output range
 * comes from configuration and loads every I/O measurement for the selected ear. It passes that
 * data to the helper for plotting and then for a frequency update, and paints the resulting image.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Hit.HitTm;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;

namespace BriteMex.Plugin.Hit.Reporting
{
    public class IoGraphPrint : GraphBase
    {
        public override string OptionsType
        {
            get { return string.Empty; }
        }

        protected override void DrawGraph(PaintEventArgs e)
        {
            XyGraphFixedRatio ioGraph = IOGraphHelper.CreateIOGraph(Config.Instance.StdTmViewOptions.IoOutSplRange);
            ioGraph.Width = e.ClipRectangle.Width;
            ioGraph.Height = e.ClipRectangle.Height;
            ioGraph.Background = System.Windows.Media.Brushes.White;

            // Filters only by ear; ToList evaluates once so both helper calls below get the same
            // list.
            var data = DataHandler.Instance.QueryInputOutputMeasurements(f => f.Side == SelectedEar).ToList();
            IOGraphHelper.DisplayGraph(ioGraph, data);
            // Runs after DisplayGraph on the same graph and data.
            IOGraphHelper.UpdateFrequency(ioGraph, data);
            e.Graphics.DrawImage(ioGraph.GetImage(),e.ClipRectangle);
        }
    }
}
