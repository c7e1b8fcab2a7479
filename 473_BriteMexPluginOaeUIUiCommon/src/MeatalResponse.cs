/*
 * Draws a frequency-domain meatal response graph: measured spectra as initial, end-live and
 * historical curves against frequency up to 4000 Hz, plus a normative area built from fixed
 * per-frequency averages and standard deviations. InitializeGraph must run first, since it creates
 * the transformer and axis and attaches the curve data series that the Draw methods later fill.
 * DrawCurve dispatches to the initial or live path. Each path rebuilds the points for one curve
 * index, updates correlation[curveId] between the initial and end-live spectra, and sets Dirty.
 * ProbeFitNormArea turns an average and a standard deviation into lower and upper bounds three
 * deviations apart from the average, divided by ten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.WpfGraph;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
  public class MeatalResponseFrequencyGraph : MeatalResponseBaseGraph
  {


    /// <summary>
    /// Top of the Y range in dB; the graph spans -70 up to this value.
    /// </summary>
    private const double defaultStimLevel = 70;
    /// <summary>
    /// Fixed normative data as frequency in Hz, standard deviation and average; each entry's Level
    /// is derived in the ProbeFitNormArea constructor.
    /// </summary>
    private List<ProbeFitNormArea> defaultProbeFitNormArea = new List<ProbeFitNormArea>() {
      new ProbeFitNormArea(898, 20.7, 341),
      new ProbeFitNormArea(1523, 27.2, 347),
      new ProbeFitNormArea(1914, 31.9, 338),
      new ProbeFitNormArea(2617, 33.7, 301),
      new ProbeFitNormArea(3477, 38.1, 342)
    };

    private List<ProbeFitNormArea> probeFitNormArea = new List<ProbeFitNormArea>();


    public MeatalResponseFrequencyGraph()
    {


      // The normative area starts hidden.
      NormAreaVisibility = false;


    }

    protected override void InitializeGraph(WpfGraph.WpfGraph graph)
    {
      // Maps 0 to 4000 Hz on X and -70 to 70 dB on Y; it is added to the graph before
      // base.InitializeGraph runs.
      primaryTransformer = new WpfXYTransformer(
        0,
        4000,
        -70,
        defaultStimLevel);

      graph.Transformers.Add(primaryTransformer);


      base.InitializeGraph(graph);

      graph.BackGroundCanvas.SnapsToDevicePixels = true;


      graphUnitY.Text = StringResources.strDbSpl;
      graphUnitY.Margin = new Thickness(10, 0, 0, 0);
      graphUnitX.Text = StringResources.strHz;

      axisShape = new WpfGraph.WpfXYAxisShape(primaryTransformer, null)
      {
        // X axis
        XAxisPrimValues = new Dictionary<double, object> { { 1000, "1000" }, { 2000, "2000" }, { 3000, "3000" }, { 4000, "" } },
        XTickValues = new List<double> { 1000, 2000, 3000, 4000 },
        XTickStroke = lightGrayBrush,
        XTickStrokeThickness = 1,

        XMinorTickStroke = lightGrayBrush,
        XMinorTickStrokeThickness = 1,
        XMinorTickStrokeDashArray = new DoubleCollection { 3, 2 },
        // Y axis
        YAxisPrimValues = new Dictionary<double, object> { { 0, "0" } },
        YTickValues = new List<double> { 0 },
        YSpecialTickValues = new List<double> { 0 },
        YTickStroke = lightGrayBrush,
        YTickStrokeThickness = 1,
        YSpecialTickStroke = lightGrayBrush,
        YSpecialTickStrokeThickness = 1,

        // border
        BorderStroke = axisShapeEarBrush,
        BorderThickness = new Thickness(2)
      };
      // The plot inset on each side is the axis border plus the gradient margin, so curves sit
      // inside the 2-pixel border.
      graph.AxisThickness = new Thickness(
        axisShape.BorderThickness.Left + gradient.Margin.Left,
        axisShape.BorderThickness.Top + gradient.Margin.Top,
        axisShape.BorderThickness.Right + gradient.Margin.Right,
        axisShape.BorderThickness.Bottom + gradient.Margin.Bottom);
      axislayer.Shapes.Add(axisShape);
      // Each curve index below NrOfCurves gets its own series in both the initial and end-live
      // shapes, so the Draw methods can index these arrays by curveId.
      for (int i = 0; i < (int)Curves.NrOfCurves; i++)
      {
        initialCurveShape.GraphDataSeries.Add(initialCurveData[i]);
        endLiveCurveShape.GraphDataSeries.Add(endLiveCurveData[i]);
      }



      Dirty = true;
    }

    /// <summary>
    /// Builds a closed polygon: the first n points follow the upper bounds (Level[1,1]) in
    /// frequency order, and the next n run back through the lower bounds (Level[0,1]) from the
    /// highest frequency. With the defaults, point 0 is (898, 40.3) and point 5 is (3477, 22.8).
    /// </summary>
    protected override Point[] ConvertNormAreaPointsToWindowsPoints()
    {

      double delta = 0;

      Point[] point = new Point[defaultProbeFitNormArea.Count * 2];

      for (int i = defaultProbeFitNormArea.Count - 1; i >= 0; i--)
      {
        point[i].X = defaultProbeFitNormArea[i].Freq;
        if (delta > 10)
        {
          point[i].Y = defaultProbeFitNormArea[i].Level[1, 1] - Convert.ToInt16(defaultStimLevel - delta);

        }
        else
        {
          point[i].Y = defaultProbeFitNormArea[i].Level[1, 1];
        }
      }

      int count = 0;
      for (int i = defaultProbeFitNormArea.Count - 1; i >= 0; i--)
      {

        point[defaultProbeFitNormArea.Count + count].X = defaultProbeFitNormArea[i].Freq;
        if (delta > 10)
        {
          point[defaultProbeFitNormArea.Count + count].Y = defaultProbeFitNormArea[i].Level[0, 1] - Convert.ToInt16(defaultStimLevel - delta);

        }
        else
        {
          point[defaultProbeFitNormArea.Count + count].Y = defaultProbeFitNormArea[i].Level[0, 1];
        }

        count++;
      }
      return point;
    }
    /// <summary>
    /// Routes the call to the live or the initial path; timeSpectrum is passed only to the initial
    /// path.
    /// </summary>
    public override void DrawCurve(int curveId, MeatalResponse meatalResponse, bool liveCurve, Dictionary<int, SerializableColor> colorCollection = null, double[] timeSpectrum = null)
    {
      if (liveCurve)
      {
        DrawLiveCurve(curveId, meatalResponse, colorCollection);
      }
      else
      {
        DrawCurve(curveId, meatalResponse, colorCollection, timeSpectrum);
      }

    }
    private void DrawCurve(int curveId, MeatalResponse meatalResponse, Dictionary<int, SerializableColor> colorCollection = null, double[] timeSpectrum = null)
    {

      // The end-live curve is cleared on every call, whether or not a response is given.
      endLiveCurveData[curveId].Points.Clear();
      if(meatalResponse != null)
      {
        int count = 0;
        SetCurveColor(initialCurveData[curveId], curveId, colorCollection);
        List<Point> graphpoint = new List<Point>();
        int length = meatalResponse.FrequencySpectrum.Length;
        for (int i = 0; i < length; i++)
        {
          double x = i * meatalResponse.FrequencyResolution;

          // Spectrum levels are shifted by the stimulus offset from 85 dB; at a stimulus of 80,
          // each value is raised by 5.
          double y = meatalResponse.FrequencySpectrum[i] - (meatalResponse.Stimuluslevel - 85);
          Point point = new Point(x, y);
          // Bins at 125 Hz and below are left out of the plotted curve.
          if (x > 125)
          {
            graphpoint.Add(point);
          }
          // Counts zero bins across the whole spectrum; if every bin is zero, the old points are
          // cleared but nothing new is added.
          if (meatalResponse.FrequencySpectrum[i] == 0)
          {
            count++;
          }

        }

        if (graphpoint.Count > 0)
        {
          if (initialCurveData[curveId].Points.Count > 0)
          {
            initialCurveData[curveId].Points.Clear();
          }
        
        UpdatePresentedCorrelation(true);
        if(count != meatalResponse.FrequencySpectrum.Length)
          {
            initialCurveData[curveId].Points.AddRange(graphpoint);
            // Correlation over bins 0 to 255 is recomputed only when the end-live spectrum has a
            // real first value; otherwise the previous value stays.
            if (!double.IsNaN(meatalResponse.FrequencySpectrumEndLive[0]))
            {
              correlation[curveId] = MathUtil.GetCorrelation(meatalResponse.FrequencySpectrum,
              meatalResponse.FrequencySpectrumEndLive, 0, 255);
              UpdatePresentedCorrelation(false);
            }
          }
          Dirty = true;
        }

      }
      else
      {
        // Without a response, the initial curve is removed and its correlation is set to NaN.
        initialCurveData[curveId].Points.Clear();
        correlation[curveId] = Double.NaN;
        UpdatePresentedCorrelation(true);
        Dirty = true;

      }

    }

    private void DrawLiveCurve(int curveId, MeatalResponse meatalResponse, Dictionary<int, SerializableColor> colorCollection = null)
    {
      if (meatalResponse != null)
      {
        SetCurveColor(endLiveCurveData[curveId], curveId, colorCollection);
        List<Point> graphpoint = new List<Point>();
        int length = meatalResponse.FrequencySpectrumEndLive.Length;
        for (int i = 0; i < length; i++)
        {
          double x = i * meatalResponse.FrequencyResolution;

          // Uses the same stimulus offset as the initial curve, but with no 125 Hz cutoff.
          double y = meatalResponse.FrequencySpectrumEndLive[i] - (meatalResponse.Stimuluslevel - 85);
          Point point = new Point(x, y);
          graphpoint.Add(point);

        }

        if (graphpoint.Count > 0)
        {
          if (endLiveCurveData[curveId].Points.Count > 0)
          {
            endLiveCurveData[curveId].Points.Clear();
          }
          endLiveCurveData[curveId].Points.AddRange(graphpoint);
          Dirty = true;
        }
        // Correlation runs over the index range the two spectra share, ending at the last index of
        // the shorter one.
        correlation[curveId] = MathUtil.GetCorrelation(meatalResponse.FrequencySpectrum,
                                        meatalResponse.FrequencySpectrumEndLive, 0, Math.Min(meatalResponse.FrequencySpectrum.Length, meatalResponse.FrequencySpectrumEndLive.Length)-1);
        UpdatePresentedCorrelation(false);
      }
      else
      {
        // Without a response, only the live points are removed and the stored correlation is left
        // unchanged.
        endLiveCurveData[curveId].Points.Clear();
        Dirty = true;
      }
    }

    /// <summary>
    /// Historical curves plot raw spectrum values with no stimulus offset and no frequency cutoff;
    /// the base call runs first.
    /// </summary>
    public override void DrawHistoricalCurve(int curveId, MeatalResponse meatalResponse, Dictionary<int, SerializableColor> colorCollection = null)
    {
      if (meatalResponse != null)
      {
        base.DrawHistoricalCurve(curveId, meatalResponse, colorCollection);
        List<Point> graphpoint = new List<Point>();
        int length = meatalResponse.FrequencySpectrum.Length;
        for (int i = 0; i < length; i++)
        {
          double x = i * meatalResponse.FrequencyResolution;

          double y = meatalResponse.FrequencySpectrum[i];
          Point point = new Point(x, y);
          graphpoint.Add(point);

        }

        if (graphpoint.Count > 0)
        {
          if (historicalCurveData[curveId].Points.Count > 0)
          {
            historicalCurveData[curveId].Points.Clear();
          }
          historicalCurveData[curveId].Points.AddRange(graphpoint);
          Dirty = true;
        }
      }
      else
      {
        historicalCurveData[curveId].Points.Clear();
        Dirty = true;
      }
    }

    /// <summary>
    /// Normative area points are cleared here before base.ClearGraph runs.
    /// </summary>
    public override void ClearGraph()
    {
      normativeAreaData.Points.Clear();
      base.ClearGraph();
    }

  }

  /// <summary>
  /// Holds one normative point. With range 3, the entry (898, 20.7, 341) gives bounds (341 − 62.1)
  /// / 10 = 27.9 and (341 + 62.1) / 10 = 40.3.
  /// </summary>
  public class ProbeFitNormArea
  {
    private const int range = 3;
    public ProbeFitNormArea() { }

    public ProbeFitNormArea(int freq, double stdev, int avg)
    {
      Freq = freq;
      STDEV = stdev;
      AVG = avg;
      // Row 0 holds the lower bound and row 1 the upper, each as {frequency, level}; only this
      // constructor fills Level, so the parameterless one leaves it null.
      Level = new double[,] { { Freq, Math.Round((AVG - STDEV * range) / 10.0, 1) }, { Freq, Math.Round((AVG + STDEV * range) / 10.0, 1) } };
    }
    public double[,] Level { get; set; }
    public int Freq { get; set; }
    public double STDEV { get; set; }
    public int AVG { get; set; }
  }
}
