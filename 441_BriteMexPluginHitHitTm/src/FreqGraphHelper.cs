/*
 * Creates FreqGraphFixedRatio graphs over a fixed 100–10000 Hz x-range and fills them with curves
 * from measurements. Axis limits and the secondary gain offset come from a LevelRange90 and
 * LeveldB pair or from plain integers, and ReInitialize applies the same values to an existing
 * graph. DisplayGraph and DisplayGraphExt turn each measurement's curve into SymbolPoints for
 * ShowCurve, shifting gain values by the graph's YSecondaryOffset so they plot on the primary
 * scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Drivers.AuricalHit;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Hit.HitTm
{
    public static class FreqGraphHelper
    {
        /// <summary>
        /// Shared x-limits in Hz, used at creation, in ReInitialize and as the reference line's
        /// endpoints.
        /// </summary>
        private const double XMin = 100.0;
        private const double XMax = 10000.0;

        /// <summary>
        /// Unpacks the range and offset into ints and delegates, so both overloads build identical
        /// graphs.
        /// </summary>
        public static FreqGraphFixedRatio CreateFrequencyGraph(LevelRange90 levelRange90, LeveldB gainOffset)
        {
            var lMin = levelRange90.MinOfRange();
            var lMax = levelRange90.MaxOfRange();
            var gainOff = gainOffset.Value();
            return CreateFrequencyGraph(lMin, lMax, gainOff);
        }

        public static FreqGraphFixedRatio CreateFrequencyGraph(int ymin, int ymax, int gainOff)
        {
            return new FreqGraphFixedRatio(XMin, XMax, ymin, ymax, gainOff, true)
            {
                Caption = StringResource.FrequencyResponse,
                XUnit = "Hz",
                YUnit = StringResource.dBSpl,
                Y2Unit = StringResource.dBGain
            };
        }

        public static FreqGraphFixedRatio GetFrontBackFreqGraph()
        {
            // Fixed 800–5000 Hz and -10 to 20 limits, independent of configuration, with no
            // secondary unit set.
            return new FreqGraphFixedRatio(800.0, 5000.0, -10.0, 20.0,  false)
            {
                Caption = StringResource.FrequencyResponse,
                XUnit = "Hz",
                YUnit = StringResource.dBSpl
            };
        }

        /// <summary>
        /// Mirrors CreateFrequencyGraph, so an existing graph gets the limits a fresh one would.
        /// </summary>
        public static void ReInitialize(FreqGraphFixedRatio graph, LevelRange90 levelRange90, LeveldB gainOffset)
        {
            var lMin = levelRange90.MinOfRange();
            var lMax = levelRange90.MaxOfRange();
            var gainOff = gainOffset.Value();
            graph.ReInitialize(XMin, XMax, lMin, lMax, gainOff);
        }

        public static void DisplayGraph(FreqGraphFixedRatio graph, IEnumerable<FrequencyMeasurement> freqMeasList,
            bool suspendRefresh = false, bool isGain = false, bool showReference = false)
        {
            // Gain curves are plotted by adding this offset, so a missing offset is rejected
            // before any curve is drawn.
            var ySecondaryOffset = graph.YSecondaryOffset;
            if (isGain && !ySecondaryOffset.HasValue)
            {
                throw new ArgumentException("Can not present gain curve when offset is unknown");
            }
            foreach (FrequencyMeasurement m in freqMeasList)
            {
                if (m != null)
                {
                    var symId = (int)m.HitDataType;
                    if (!showReference)
                    {
                        SymbolPoint[] pts;
                        // Example: with offset 60, a point with gain 20 plots at y 80; in output
                        // mode Output is plotted unchanged.
                        if (!isGain)
                            pts = m.Curve.Cast<FrequencyPoint>().Select(fp => new SymbolPoint(fp.Freq, fp.Output)).ToArray();
                        else
                            pts = m.Curve.Cast<FrequencyPoint>().Select(fp => new SymbolPoint(fp.Freq, fp.Gain + ySecondaryOffset.Value)).ToArray();
                        graph.ShowCurve(pts, 1.0, symId, m.HitDataType.HitDataTypesToColour());
                    }
                    else
                    {
                        // Reference mode ignores isGain: it draws a flat line at 92 across the
                        // whole x-range under id symId+1, then the Input curve under symId, both
                        // with 2.0 rather than 1.0 as the second argument.
                        graph.ShowCurve(new[]
                            {
                                new SymbolPoint(XMin, 92.0),
                                new SymbolPoint(XMax, 92.0)
                            }, 2.0, symId + 1, System.Windows.Media.Brushes.Green);
                        SymbolPoint[] pts;
                        pts = m.Curve.Cast<FrequencyPoint>().Select(fp => new SymbolPoint(fp.Freq, fp.Input)).ToArray();
                        graph.ShowCurve(pts, 2.0, symId, m.HitDataType.HitDataTypesToColour());
                    }
                }
            }

            // Lets a caller add curves over several calls before one Refresh.
            if (!suspendRefresh) graph.Refresh();
        }

        public static void DisplayGraphExt(FreqGraphFixedRatio graph, IEnumerable<FreeStyleMeasurement> freqMeasList)
        {
            foreach (var m in freqMeasList)
            {
                if (m != null)
                {
                    SymbolPoint[] pts;
                    if (!m.Setup.ViewAsGain)
                        pts = m.FrequencyCurve.Cast<FrequencyPoint>().Select(fp => new SymbolPoint(fp.Freq, fp.Output)).ToArray();
                    else
                    {
                        // Read only in gain view; Nullable.Value throws InvalidOperationException
                        // when the graph has no offset.
                        var ySecondaryOffset = graph.YSecondaryOffset.Value;
                        pts = m.FrequencyCurve.Cast<FrequencyPoint>().Select(fp => new SymbolPoint(fp.Freq, fp.Gain + ySecondaryOffset)).ToArray();
                    }
                    // Id and brush come from the measurement's setup, not its data type; no
                    // Refresh is issued here.
                    var symId = m.Setup.GetUniqueId();
                    graph.ShowCurve(pts, 1.0, symId, m.Setup.CurveBrush());
                }
            }
        }
    }
}
