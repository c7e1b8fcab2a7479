/*
 * Builds translucent severity bands and their headline labels for an audiogram graph. Each
 * severity point's lower boundary becomes a flat curve across the frequency axis. In Spl it is a
 * two-point line converted from Hl, and in Hl it has one point per audiometric frequency; either
 * form can be frequency-weighted. A final curve at level 160 closes the top band. Each pair of
 * neighbouring curves is joined into a filled polygon, and a text layer places each headline at
 * its curve's first level. Curves, colors and headlines are matched by index, so their order must
 * agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    public class SeverityOverlay:AudiogramOverlay
    {
        /// <summary>
        /// These bounds are the end frequencies of the Spl boundary lines and of the closing line
        /// at 160.
        /// </summary>
        private readonly int XAxisMin = 125;
        private readonly int XAxisMax = 10000;

        public List<IGraphLayer> GetOverlay(IHlSplConversionProvider splConversionProvider, Ear ear, FittingMode fittingMode, ISeverityPoints hlPoints, Scale scale, double yAxisMin)
        {
            return GetOverlay(splConversionProvider, ear, fittingMode, hlPoints, scale,yAxisMin, FrequencyWeighting.Off);
        }

        public List<IGraphLayer> GetOverlay(IHlSplConversionProvider splConversionProvider, Ear ear, FittingMode fittingMode, ISeverityPoints hlPoints, Scale scale, double yAxisMin, FrequencyWeighting frequencyWeighting)
        {
            // A null input gives a null result, not an empty list.
            if (hlPoints == null)
            {
                return null;
            }

            var series = new List<IGraphLayer>();
            var curvEnumerable = new List<IEnumerable<CurvePoint>>();
            IEnumerable<CurvePoint> graphLayer = new List<CurvePoint>();

            if (scale == Scale.Spl)
            {
                foreach (var p in hlPoints)
                {
                    // Each boundary is converted for the given ear and fitting mode, and a failed
                    // conversion throws.
                    graphLayer = splConversionProvider.Hl2Spl(CreateSeverityCurve(p), ear, fittingMode, IntermediatePoints.On);

                    if (graphLayer == null)
                    {
                        throw new HlSplConversionException(Scale.Hl);
                    }
                    if (frequencyWeighting == FrequencyWeighting.On)
                    {
                        graphLayer = PmmUtility.ConvertToFrequencyWeightingScale(graphLayer);
                    }
                    curvEnumerable.Add(graphLayer);
                }
            }
            else if (scale == Scale.Hl)
            {
                foreach (var p in hlPoints)
                {
                    graphLayer = CreateHLSeverityCurve(p);

                    if (graphLayer == null)
                    {
                        // Unlike the Spl branch, a null Hl curve makes the whole overlay null
                        // instead of throwing.
                        return null;
                    }
                    if (frequencyWeighting == FrequencyWeighting.On)
                    {
                        graphLayer = PmmUtility.ConvertToFrequencyWeightingScale(graphLayer);
                    }
                    curvEnumerable.Add(graphLayer);
                }
            }
            // The closing line gives the last band an upper edge, so n severity points yield n+1
            // curves and n polygons. For example, 3 points give 4 curves and 3 bands. This line is
            // not converted or weighted.
            curvEnumerable.Add(new List<CurvePoint>() {new CurvePoint(XAxisMin, 160), new CurvePoint(XAxisMax, 160)});
            FillGradientSeverityPolygon(curvEnumerable, hlPoints, series);
            GetConvertedTextLayer(curvEnumerable, hlPoints, series, yAxisMin);

            return series;
        }

        private void GetConvertedTextLayer(List<IEnumerable<CurvePoint>> curvEnumerable, ISeverityPoints hlPoints, List<IGraphLayer> series, double yAxisMin)
        {
            var symbols = new List<ISymbol>();
            var CombinedHlText = new TextShape();
            // Only the first Count curves get labels, so the closing line at 160 gets none.
            for (int i = 0; i < hlPoints.Count; i++)
            {
                // The x value 5 is read through the percentage converter set below. The label
                // level is clamped up to yAxisMin; for example, a curve starting at -10 with
                // yAxisMin 0 is labelled at 0.
                ISymbol iSymbol = new PmmSymbol(5, curvEnumerable[i].First().Level < yAxisMin
                    ? yAxisMin
                    : curvEnumerable[i].First().Level, hlPoints[i].Headline);
                symbols.Add(iSymbol);
            }
            CombinedHlText.XAxisUsePercentageConverter = true;
            CombinedHlText.SetSymbols(symbols);
            series.Add(CombinedHlText);
        }

        private void FillGradientSeverityPolygon(List<IEnumerable<CurvePoint>> curvEnumerable, ISeverityPoints hlPoints, List<IGraphLayer> series)
        {
            var clr = new List<Color>();
            foreach (var p in hlPoints)
            {
                clr.Add(p.Color);
            }
            // Polygon i is curve i from left to right followed by curve i+1 reversed, which traces
            // a closed outline around the band.
            for (int i = 0; i < curvEnumerable.Count - 1; i++)
            {
                var graph = new LineShape();
                var curve = new List<ISymbol>();
                var clk = new List<ISymbol>();
                foreach (var curvePoint in curvEnumerable[i])
                {
                    curve.Add(new PmmSymbol(curvePoint.Frequency, curvePoint.Level));
                }
                foreach (var curvePoint in curvEnumerable[i + 1])
                {
                    clk.Add(new PmmSymbol(curvePoint.Frequency, curvePoint.Level));
                }
                clk.Reverse();
                curve.AddRange(clk);
                graph.SetLine(curve);
                // The outline is transparent with zero width, and the fill uses severity i's color
                // at half opacity.
                graph.SetFormatting(Brushes.Transparent, 0, 0, new SolidColorBrush(clr[i]){Opacity = 0.5});
                series.Add(graph);
            }
        }

        private IEnumerable<CurvePoint> CreateSeverityCurve(SeverityPoint hlPoints)
        {
            // Only the two endpoints at the axis bounds are created, both at the lower boundary
            // level.
            return new List<CurvePoint>() { new CurvePoint(XAxisMin, hlPoints.LowerBoundry), new CurvePoint(XAxisMax, hlPoints.LowerBoundry) };
        }

        private IEnumerable<CurvePoint> CreateHLSeverityCurve(SeverityPoint hlpoints)
        {
            List<CurvePoint> hlCurvepoints = new List<CurvePoint>();
            // One point per audiometric frequency makes the Hl boundary share the grid used for
            // audiogram points.
            foreach (int frequency in FrequencySeries.Audiometric)
            {
                hlCurvepoints.Add(new CurvePoint(frequency, hlpoints.LowerBoundry));
            }
            return hlCurvepoints;
        }
    }
}
