/*
 * Print control that draws the freestyle frequency-response chart for the selected ear. It builds
 * a WPF frequency graph with fixed arguments rather than configured ones, sizes it to the paint
 * clip rectangle, and adds the visible freestyle curves of five gain/output test types. It then
 * rasterizes the graph and paints the image onto the WinForms surface. The ear comes from the
 * attributes that GraphBase parses, so they must be set before painting.
 */
using System.Linq;
using System.Windows.Forms;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Hit.HitFreeStyle;
using BriteMex.Plugin.Hit.HitTm;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Data;
using HiTestType = BriteMex.Plugin.Hit.Common.HiTestTypes;
using Color = System.Drawing.Color;

namespace BriteMex.Plugin.Hit.Reporting
{
    public class FreestyleFrequencyGraphPrint : GraphBase
    {
        public override string OptionsType
        {
            get { return string.Empty; }
        }

        protected override void DrawGraph(PaintEventArgs e)
        {
            // Fixed arguments, unlike FrequencyGraphPrint, which reads its range and offset from
            // Config.
            FreqGraphFixedRatio freqGraph = FreqGraphHelper.CreateFrequencyGraph(0, 140, 60);
            freqGraph.Width = e.ClipRectangle.Width;
            freqGraph.Height = e.ClipRectangle.Height;
            freqGraph.Background = System.Windows.Media.Brushes.White;

            // Keeps only gain, maximum gain, OSPL90, MPO and OES maximum-gain measurements whose
            // curve is marked visible; ToList runs the query once, before display.
            var data = DataHandler.Instance.QueryFreeStyleMeasurements(SelectedEar, f => (f.Setup.HiTestType == HiTestType.HFSL_TYPE_GAIN_LIN || 
                                                                                          f.Setup.HiTestType == HiTestType.HFSL_TYPE_GAIN_MAX ||
                                                                                          f.Setup.HiTestType == HiTestType.HFSL_TYPE_OSPL90 ||
                                                                                          f.Setup.HiTestType == HiTestType.HFSL_TYPE_MPO  ||
                                                                                          f.Setup.HiTestType == HiTestType.HFSL_TYPE_OES_GAIN_MAX) 
                                                                                         && f.Setup.CurveVisible).ToList();
            
            FreqGraphHelper.DisplayGraphExt(freqGraph, data);
            // The WPF graph is turned into a bitmap and stretched into the clip rectangle, so the
            // graph's size must be set above first.
            e.Graphics.DrawImage(freqGraph.GetImage(), e.ClipRectangle);
        }
    }
}
