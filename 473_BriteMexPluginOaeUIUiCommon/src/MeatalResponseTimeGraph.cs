/*
 * Sets up a time-axis transformer and axis for a MeatalResponseBaseGraph, then fills its initial,
 * end-live and historical series by turning sample indices into milliseconds. Three things are
 * shared across calls: primaryTransformer, the per-curve series, and the correlation array indexed
 * by curveId, so curveId must be valid for all of them. Each draw call ends with Dirty = true, so
 * the graph redraws afterwards. The Y range of primaryTransformer starts at -1 to 1 and only ever
 * widens in SetPoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.WpfGraph;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
  /// <summary>
  /// Time-domain fit-check graph: the meatal response (the ear canal's answer to the probe-fit
  /// click) as initial curve, end-live curve and historical curves over the 256 samples of
  /// MeatalResponse.TimeSpectrum, with the time in ms (TimeResolution is in microseconds). It has
  /// no norm area. The amplitude axis is symmetric around 0 and spans the largest amplitude drawn.
  /// </summary>
  public class MeatalResponseTimeGraph : MeatalResponseBaseGraph
  {
    /// <summary>
    /// Microseconds per sample, used only for the initial X range. Example: 256 samples × 25 / 1000
    /// = 6.4 ms, which holds the 1 to 6 ms ticks.
    /// </summary>
    private const double defaultTimeResolution = 25.0;

    public MeatalResponseTimeGraph()
    {
      NormAreaVisibility = false;
    }

    protected override void InitializeGraph(WpfGraph.WpfGraph graph)
    {
      // SpectrumSize × 25 µs converted to ms gives the right end of the X axis.
      double timeSpan = MeatalResponse.SpectrumSize * defaultTimeResolution / 1000.0;
      primaryTransformer = new WpfXYTransformer(0, timeSpan, -1, 1);
      graph.Transformers.Add(primaryTransformer);

      base.InitializeGraph(graph);

      graph.BackGroundCanvas.SnapsToDevicePixels = true;
      graphUnitX.Text = "ms";

      // Gridlines and labels are at whole milliseconds 1 to 6. The only Y line is a special tick
      // at amplitude 0.
      axisShape = new WpfGraph.WpfXYAxisShape(primaryTransformer, null)
      {
        XTickValues = new List<double> { 1, 2, 3, 4, 5, 6 },
        XAxisPrimValues = new Dictionary<double, object> { { 1, "1" }, { 2, "2" }, { 3, "3" }, { 4, "4" }, { 5, "5" }, { 6, "6" } },
        XTickStroke = lightGrayBrush,
        XTickStrokeThickness = 1,
        YTickValues = new List<double> { 0 },
        YSpecialTickValues = new List<double> { 0 },
        YTickStroke = lightGrayBrush,
        YTickStrokeThickness = 1,
        YSpecialTickStroke = lightGrayBrush,
        YSpecialTickStrokeThickness = 1,
        BorderStroke = axisShapeEarBrush,
        BorderThickness = new Thickness(2)
      };
      // Each side of the plot area is inset by the axis border plus the gradient's margin on that
      // side.
      graph.AxisThickness = new Thickness(
        axisShape.BorderThickness.Left + gradient.Margin.Left,
        axisShape.BorderThickness.Top + gradient.Margin.Top,
        axisShape.BorderThickness.Right + gradient.Margin.Right,
        axisShape.BorderThickness.Bottom + gradient.Margin.Bottom);
      axislayer.Shapes.Add(axisShape);

      Dirty = true;
    }

    /// <summary>
    /// No norm area outline; the constructor has turned the norm area off.
    /// </summary>
    protected override Point[] ConvertNormAreaPointsToWindowsPoints()
    {
      return null;
    }

    /// <summary>
    /// A live call touches only the end-live curve and the end-live correlation. A non-live call
    /// clears the end-live curve, redraws the initial curve and recomputes the correlation when
    /// end-live data exist. A null response clears the matching curve.
    /// </summary>
    public override void DrawCurve(int curveId, MeatalResponse meatalResponse, bool liveCurve, Dictionary<int, SerializableColor> colorCollection = null, double[] timeSpectrum = null)
    {
      if (liveCurve)
      {
        if (meatalResponse != null)
        {
          SetCurveColor(endLiveCurveData[curveId], curveId, colorCollection);
          SetPoints(endLiveCurveData[curveId], meatalResponse.TimeSpectrumEndLive, meatalResponse.TimeResolution);
          // Correlates the two spectra over indices 0 to the shorter length minus 1. Example: two
          // 256-sample spectra give 0..255.
          correlation[curveId] = MathUtil.GetCorrelation(meatalResponse.TimeSpectrum, meatalResponse.TimeSpectrumEndLive, 0,
                                                         Math.Min(meatalResponse.TimeSpectrum.Length, meatalResponse.TimeSpectrumEndLive.Length) - 1);
          UpdatePresentedCorrelation(false);
        }
        else
        {
          endLiveCurveData[curveId].Points.Clear();
        }
      }
      else
      {
        // Cleared first, so a new initial curve never shows beside an end-live curve from an
        // earlier measurement.
        endLiveCurveData[curveId].Points.Clear();
        if (meatalResponse != null)
        {
          SetCurveColor(initialCurveData[curveId], curveId, colorCollection);
          // A time spectrum given by the caller is drawn in place of the response's own.
          SetPoints(initialCurveData[curveId], timeSpectrum ?? meatalResponse.TimeSpectrum, meatalResponse.TimeResolution);
          UpdatePresentedCorrelation(true);
          // A NaN first end-live sample means no end-live data, and the correlation is left as it
          // is. When end-live data exist, the correlation uses the response's own TimeSpectrum
          // even if a timeSpectrum argument was drawn.
          if (!double.IsNaN(meatalResponse.TimeSpectrumEndLive[0]))
          {
            correlation[curveId] = MathUtil.GetCorrelation(meatalResponse.TimeSpectrum, meatalResponse.TimeSpectrumEndLive, 0,
                                                           Math.Min(meatalResponse.TimeSpectrum.Length, meatalResponse.TimeSpectrumEndLive.Length) - 1);
            UpdatePresentedCorrelation(false);
          }
        }
        else
        {
          initialCurveData[curveId].Points.Clear();
          // NaN stands for no correlation once the initial curve is removed.
          correlation[curveId] = Double.NaN;
          UpdatePresentedCorrelation(true);
        }
      }

      Dirty = true;
    }

    public override void DrawHistoricalCurve(int curveId, MeatalResponse meatalResponse, Dictionary<int, SerializableColor> colorCollection = null)
    {
      if (meatalResponse != null)
      {
        // The base call runs before the points are set here.
        base.DrawHistoricalCurve(curveId, meatalResponse, colorCollection);
        SetPoints(historicalCurveData[curveId], meatalResponse.TimeSpectrum, meatalResponse.TimeResolution);
      }
      else
      {
        historicalCurveData[curveId].Points.Clear();
      }

      Dirty = true;
    }

    /// <summary>
    /// Puts the samples (NaN ones left out) on the curve at their time in ms and widens the
    /// amplitude axis to the largest amplitude shown.
    /// </summary>
    private void SetPoints(WpfDataSeries curve, double[] samples, double timeResolution)
    {
      // Cleared first, so null samples leave the curve empty rather than stale.
      curve.Points.Clear();
      if (samples == null)
      {
        return;
      }

      List<Point> graphpoint = new List<Point>();
      for (int i = 0; i < samples.Length; i++)
      {
        if (!double.IsNaN(samples[i]))
        {
          // Example: index 40 at 25 µs gives 40 × 25 / 1000 = 1.0 ms. Skipped NaN samples leave
          // gaps, because later points keep their index-based times.
          graphpoint.Add(new Point(i * timeResolution / 1000.0, samples[i]));
        }
      }

      curve.Points.AddRange(graphpoint);

      if (graphpoint.Count > 0)
      {
        // Example: samples -1.5 and 0.8 give 1.5. That exceeds the initial YMax of 1, so the range
        // becomes -1.5 to 1.5. Smaller data later never narrows it again.
        double maxAmplitude = graphpoint.Max(p => Math.Abs(p.Y));
        if (maxAmplitude > primaryTransformer.YMax)
        {
          primaryTransformer.YMax = maxAmplitude;
          primaryTransformer.YMin = -maxAmplitude;
        }
      }
    }
  }
}
