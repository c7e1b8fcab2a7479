/*
 * Print control for the freestyle input/output chart. It creates a fixed-range XY graph, sizes it
 * to the clip rectangle, and plots the selected ear's visible main/aux SPL measurements. It then
 * paints the rendered image onto the WinForms surface.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Hit.HitFreeStyle;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Data;
using HiTestType = BriteMex.Plugin.Hit.Common.HiTestTypes;
using Color = System.Drawing.Color;

namespace BriteMex.Plugin.Hit.Reporting
{
    public class FreestyleIOGraphPrint : GraphBase
    {
        public override string OptionsType
        {
            get { return string.Empty; }
        }

        protected override void DrawGraph(PaintEventArgs e)
        {
            // Four fixed axis arguments passed straight to the helper; nothing here reads them
            // from configuration.
            XyGraphFixedRatio ioGraph = FreeStyleIOGraphHelper.CreateIOGraph(50, 90, 50, 140);
            ioGraph.Width = e.ClipRectangle.Width;
            ioGraph.Height = e.ClipRectangle.Height;
            ioGraph.Background = System.Windows.Media.Brushes.White;

            // Only one test type qualifies, and hidden curves are dropped before the helper sees
            // them.
            var data = DataHandler.Instance.QueryFreeStyleMeasurements(SelectedEar, f => f.Setup.HiTestType == HiTestType.HFSL_TYPE_SPL_MAIN_AUX  && f.Setup.CurveVisible).ToList();

            FreeStyleIOGraphHelper.DisplayGraph(ioGraph, data);
            e.Graphics.DrawImage(ioGraph.GetImage(), e.ClipRectangle);
        }
    }
}
