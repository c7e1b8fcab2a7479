using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.InputDataModel;
using BriteMex.Modules.ExternalReportingDataProvider.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
  /// <summary>
  /// Lets CurveParser filter factory output: a point reporting false here is dropped instead of
  /// stored.
  /// </summary>
  public interface IBasePoint
  {
    bool IsValid { get; }
  }
  
  internal class CurveParser<TPoint> where TPoint : IBasePoint
  {
    public CurveParser(BriteMex.Modules.FftCurve.Interface.Curve low, BriteMex.Modules.FftCurve.Interface.Curve high,
      BriteMex.Modules.FftCurve.Interface.Curve peak, Func<int, int, int, int, TPoint> createPoint)
    {
      Points = ParsePoints(low, high, peak, createPoint);
    }

    public CurveParser(BriteMex.Modules.FftCurve.Interface.Curve low, BriteMex.Modules.FftCurve.Interface.Curve high,
      Func<int, int, int, TPoint> createPoint)
    {
      Points = ParsePoints(low, high, createPoint);
    }

    public CurveParser(BriteMex.Modules.FftCurve.Interface.Curve targetCurve, Func<int, int, TPoint> createPoint)
    {
      Points = ParsePoints(targetCurve, createPoint);
    }

    private List<TPoint> ParsePoints(BriteMex.Modules.FftCurve.Interface.Curve low,
      BriteMex.Modules.FftCurve.Interface.Curve high, BriteMex.Modules.FftCurve.Interface.Curve peak,
      Func<int, int, int, int, TPoint> createPoint)
    {
      var points = new List<TPoint>();
      // Counts must match exactly, because entries are paired by position; a low curve of 20
      // points with a peak curve of 19 gives an empty list, not a partial one.
      if (low.Points.Count != high.Points.Count || low.Points.Count != peak.Points.Count)
        return points;

      for (var i = 0; i < low.Points.Count; i++)
      {
        var pointIn = low.Points[i];
        var pointOut = high.Points[i];
        var pointPeak = peak.Points[i];
        // Entries are matched by index, not by searching for a frequency, so one misaligned entry
        // is skipped while later aligned entries are still used.
        if (pointIn.Freq != pointOut.Freq || pointIn.Freq != pointPeak.Freq)
          continue;
        // The low percentile comes from the low curve, the high percentile from the high curve and
        // the peak from the peak curve, all at the shared frequency.
        var point = createPoint(pointIn.Freq, pointIn.PercentileLow, pointOut.PercentileHigh, pointPeak.Peak);
        if (point.IsValid)
          points.Add(point);
      }

      return points;
    }

    private List<TPoint> ParsePoints(BriteMex.Modules.FftCurve.Interface.Curve low,
      BriteMex.Modules.FftCurve.Interface.Curve high, Func<int, int, int, TPoint> createPoint)
    {
      var points = new List<TPoint>();
      if (low.Points.Count != high.Points.Count)
        return points;

      for (var i = 0; i < low.Points.Count; i++)
      {
        var pointIn = low.Points[i];
        var pointOut = high.Points[i];
        if (pointIn.Freq != pointOut.Freq)
          continue;
        var point = createPoint(pointIn.Freq, pointIn.PercentileLow, pointOut.PercentileHigh);
        if (point.IsValid)
          points.Add(point);
      }

      return points;
    }

    private List<TPoint> ParsePoints(BriteMex.Modules.FftCurve.Interface.Curve targetCurve,
      Func<int, int, TPoint> createPoint)
    {
      var points = new List<TPoint>();

      // A single curve has nothing to align with, so there is no count or frequency check here.
      foreach (var point in targetCurve.Points)
      {
        var targetPoint = createPoint(point.Freq, point.Gain);
        if (targetPoint.IsValid)
          points.Add(targetPoint);
      }

      return points;
    }


    public CurveParser(CurveData curveData, Func<int, int, TPoint> createPoint)
    {
      Points = ParsePoints(curveData, createPoint);
    }

    private List<TPoint> ParsePoints(CurveData curveData, Func<int, int, TPoint> createPoint)
    {
      var points = new List<TPoint>();

      foreach (var point in curveData.CurvePoints)
      {
        var targetPoint = createPoint(point.Freq, point.Level);
        if (targetPoint.IsValid)
          points.Add(targetPoint);
      }

      return points;
    }

    /// <summary>
    /// Set once by whichever constructor ran; it is never null but may be empty.
    /// </summary>
    public IReadOnlyList<TPoint> Points { get; }
  }
  
  internal static class CommonParsers
  {
    public static double ToDouble(int? value)
    {
      // Example: 125 gives 12.5, -30 gives -3.0 and null gives NaN; the cast comes before the
      // division so the fraction is kept.
      return value.HasValue ? (double) value / 10 : double.NaN;
    }
  }
}
