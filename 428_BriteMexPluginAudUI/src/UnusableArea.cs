/*
 * Builds filled polygons between an audiogram curve and a graph edge, and merges two audiograms
 * into one lower-envelope curve. The constructor keeps only valid points, extends the first and
 * last valid levels flat to the frequency limits and closes the shape along graphEdge. Combine
 * filters both inputs into UnusableAreaCurve copies and gives them a shared frequency grid through
 * Extend and InterpolateLevel. It then keeps the lower level at each frequency and inserts a
 * CrossPoint wherever the curves swap.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using BriteMex.BaseGraph;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI
{
  class UnusableArea : FillPolygonShape
  {
    /// <summary>
    /// Level used in place of a no-response point's intensity, both when drawing and when merging
    /// curves.
    /// </summary>
    private const short NoResponseThr = 1200;

    /// <summary>
    /// Rejects unreachable, unmeasured, flagged and equipment-malfunction points, and any point
    /// whose Intensity1 equals -32767.
    /// </summary>
    private static bool IsValid(ITonePoint point)
    {
      if (point.Status == TPointStatus.UnreachablePoint)
        return false;
      if (point.Status == TPointStatus.UnmeasuredPoint)
        return false;
      if (point.Status == TPointStatus.FlaggedPoint)
        return false;
      if (point.Status == TPointStatus.EquipmentMalfunctionPoint)
        return false;
      if (point.Intensity1 == -32767)
        return false;
      return true;
    }

    internal UnusableArea(IToneAudiogram audiogram, Color color, float graphEdge, float freqMin, float freqMax)
      : base(color, null)
    {
      // A null audiogram leaves the polygon with no points and no brush.
      if (audiogram == null)
        return;

      int startPoint = 0;
      int endPoint = audiogram.Curve.Count - 1;
      // Trims invalid points from both ends. If none are valid, startPoint reaches Count while
      // endPoint stays at Count - 1, so the check below returns. An empty curve returns the same
      // way, with endPoint at -1.
      while (startPoint < audiogram.Curve.Count)
      {
        if (IsValid(audiogram.Curve[startPoint]))
          break;
        startPoint++;
      }

      while (endPoint > startPoint)
      {
        if (IsValid(audiogram.Curve[endPoint]))
          break;
        endPoint--;
      }
      if (startPoint > endPoint)
        return;

      // Example with freqMin 125, freqMax 8000, graphEdge -10 and valid points (250,20),
      // (1000,30), (4000,40). The outline is (125,-10), (125,20), (250,20), (1000,30), (4000,40),
      // (8000,40), (8000,-10).
      Points.Add(new PointF(freqMin, graphEdge));
      ITonePoint p;
      p = audiogram.Curve[startPoint];
      if (p.Freq1 > freqMin)
          Points.Add(new PointF(freqMin, p.Status == TPointStatus.NoResponsePoint ? NoResponseThr : p.Intensity1));

      for (int i = startPoint; i <= endPoint; i++)
      {
        p = audiogram.Curve[i];
        // Invalid points inside the trimmed range are skipped, so the outline joins their valid
        // neighbours.
        if (IsValid(p))
          Points.Add(new PointF(p.Freq1, p.Status == TPointStatus.NoResponsePoint ? NoResponseThr : p.Intensity1));
      }
      // p still holds the point at endPoint here, which the trimming proved valid, so the
      // right-hand extension uses the last valid level.
      if (p.Freq1 < freqMax)
          Points.Add(new PointF(freqMax, p.Status == TPointStatus.NoResponsePoint ? NoResponseThr : p.Intensity1));

      Points.Add(new PointF(freqMax, graphEdge));
      Brush = new SolidBrush(color);
    }

    /// <summary>
    /// If one input is null or empty, the other is returned as it is, unfiltered. If one filtered
    /// copy comes out empty, the other filtered copy is returned.
    /// </summary>
    internal static IToneAudiogram Combine(IToneAudiogram srcCurve1, IToneAudiogram srcCurve2)
    {
      if (srcCurve1 == null || srcCurve1.Curve.Count == 0)
        return srcCurve2;
      if (srcCurve2 == null || srcCurve2.Curve.Count == 0)
        return srcCurve1;
      // The copies drop invalid points and replace no-response levels with NoResponseThr. Extend
      // inserts only into these copies, so the source curves' lists stay as they were.
      IToneAudiogram curve1 = new UnusableAreaCurve(srcCurve1);
      IToneAudiogram curve2 = new UnusableAreaCurve(srcCurve2); 

      if (curve1.Curve.Count == 0)
        return curve2;
      if (curve2.Curve.Count == 0)
        return curve1;      
      Extend(curve1, curve2);
      IToneAudiogram combinedCurve = new UnusableAreaCurve();
      // After Extend both copies have the same count and the same frequency at each index, which
      // this index walk and CrossPoint both rely on.
      int curveCount = curve1.Curve.Count;
      // 0 means a tie or the start, 1 means curve1 was lower and 2 means curve2 was lower. A cross
      // point is added only when the lower curve switches directly from one to the other, never
      // right after a tie.
      int upperCurveFlag = 0;

      for (int i = 0; i < curveCount; i++)
      {
        ITonePoint point1 = curve1.Curve[i];
        ITonePoint point2 = curve2.Curve[i];
        if (point1.Intensity1 < point2.Intensity1)
        {
          if (upperCurveFlag == 2)
            combinedCurve.Curve.Add(CrossPoint(curve1.Curve[i - 1], curve2.Curve[i - 1], point1, point2));
          combinedCurve.Curve.Add(point1);
          upperCurveFlag = 1;
        }
        else if (point2.Intensity1 < point1.Intensity1)
        {
          if (upperCurveFlag == 1)
            combinedCurve.Curve.Add(CrossPoint(curve1.Curve[i - 1], curve2.Curve[i - 1], point1, point2));
          combinedCurve.Curve.Add(point2);
          upperCurveFlag = 2;
        }
        else
        {
          // On a tie, curve1's point is kept.
          combinedCurve.Curve.Add(point1);
          upperCurveFlag = 0;
        }
      }

      return combinedCurve;
    }

    /// <summary>
    /// Adds end points at 50 and 21000 that carry the first and last levels, so both curves share
    /// their end frequencies.
    /// </summary>
    private static void Extend(IToneAudiogram curve)
    {
      if (curve.Curve.Count == 0)
        return;
      UnusableAreaPoint left = new UnusableAreaPoint(50, curve.Curve[0].Intensity1);
      curve.Curve.Insert(0, left);
      UnusableAreaPoint right = new UnusableAreaPoint(21000, curve.Curve[curve.Curve.Count - 1].Intensity1);
      curve.Curve.Add(right);
    }

    /// <summary>
    /// Assumes ascending frequencies. Wherever index i holds two different frequencies, the curve
    /// with the higher one gets a point at the lower frequency, interpolated between its own points
    /// at i-1 and i. Example: frequencies 50,500,1000,21000 and 50,1000,21000 give the second curve
    /// a point at 500. Index 0 never differs, because both curves start at 50.
    /// </summary>
    private static void Extend(IToneAudiogram curve1, IToneAudiogram curve2)
    {
      Extend(curve1);
      Extend(curve2);

      for (int i = 0; i < curve1.Curve.Count && i < curve2.Curve.Count; i++)
      {
        ITonePoint point1 = curve1.Curve[i];
        ITonePoint point2 = curve2.Curve[i];
        if (point1.Freq1 < point2.Freq1)
          curve2.Curve.Insert(i, new UnusableAreaPoint(point1.Freq1, InterpolateLevel(point1.Freq1, curve2.Curve[i - 1], point2)));
        else if (point2.Freq1 < point1.Freq1)
          curve1.Curve.Insert(i, new UnusableAreaPoint(point2.Freq1, InterpolateLevel(point2.Freq1, curve1.Curve[i - 1], point1)));
      }
    }

    /// <summary>
    /// Interpolates linearly in log10 of frequency: A (1000,20), B (4000,40) and frequency 2000
    /// give 20 + 20 × log10(2)/log10(4) = 30. The two points may come in either frequency order,
    /// but a frequency outside them throws.
    /// </summary>
    private static short InterpolateLevel(int frequency, ITonePoint pointA, ITonePoint pointB)
    {
      // Prepare for inverted graph
      if (pointB.Freq1 > pointA.Freq1)
      {
        if (frequency > pointB.Freq1 || frequency < pointA.Freq1)
          throw new ArgumentOutOfRangeException("Frequency Out Of Range");
      }
      else
        if (frequency < pointB.Freq1 || frequency > pointA.Freq1)
          throw new ArgumentOutOfRangeException("Frequency Out Of Range");
      if (pointA.Freq1 == pointB.Freq1) //Vertical line; no interpolation needed
        return (short)((pointA.Intensity1 + pointB.Intensity1) / 2);
      // Note that it is not suitable to avarage the two intensities 
      // since the graph is distorted by the logarithmic frequency scale :-(
      // The stimulus has been measured at a certain intensity and thus the interpolation
      // is done on attenuation values. But we are into UCL and should not be to picky :-)
      return (short)Math.Round(
        (((pointB.Intensity1 - pointA.Intensity1) * (Math.Log10(frequency/(double) pointA.Freq1))) /
         (Math.Log10(pointB.Freq1/(double) pointA.Freq1))) + pointA.Intensity1);
    }

    /// <summary>
    /// The pairs are (previous curve1, previous curve2) and (current curve1, current curve2), each
    /// pair at one frequency. fraction is the gap at the left end divided by how much the gap
    /// changes, and it is applied on a log frequency scale. Example: at 1000 curve1 is 30 and
    /// curve2 is 20, at 2000 curve1 is 30 and curve2 is 40. The denominator is 20 and fraction is
    /// 0.5, so the frequency is 1000 × 2^0.5 truncated to 1414, and the level from curve1's segment
    /// is 30.
    /// </summary>
    private static ITonePoint CrossPoint(ITonePoint point1A, ITonePoint point1B, ITonePoint point2A,ITonePoint point2B)
    {
      if (point1A.Freq1 != point1B.Freq1)
        throw new ArgumentException("Crosspoint only suppports points that has pairwise identical frequency");
      if (point2A.Freq1 != point2B.Freq1)
        throw new ArgumentException("Crosspoint only suppports points that has pairwise identical frequency");
      int deltaIntensity1, deltaIntensity2, denominator;
      deltaIntensity1 = (point2A.Intensity1 - point1A.Intensity1);
      deltaIntensity2 = (point2B.Intensity1 - point1B.Intensity1);
      denominator = deltaIntensity2 - deltaIntensity1;
      // With parallel segments, equal left-hand levels mean the curves coincide, so the left point
      // serves as the crossing; otherwise there is none.
      if (denominator == 0) //The lines are parallell and either having no common point or being identical
      {
        if (point1A.Intensity1 == point1B.Intensity1)
          return point1A;
        throw new ArgumentException("Parallel lines has no cross point");
      }
      double fraction = (point1A.Intensity1 - point1B.Intensity1)/ (double)denominator;
      // fraction falls outside 0..1 when the crossing lies beyond this segment.
      if (fraction < 0 || fraction > 1)
        throw new ArgumentException("Lines do not cross between point1 and point2");
      short frequency = (short)(point1A.Freq1 * Math.Pow(point2A.Freq1/(double)point1A.Freq1,fraction));
      return new UnusableAreaPoint(frequency, InterpolateLevel(frequency, point1A, point2A));
    }
    /// <summary>
    /// Returns the point with the lower level, with NoResponseThr standing in for no-response
    /// levels. An unreachable point yields the other one, and a tie yields point2.
    /// </summary>
    private static ITonePoint Combine(ITonePoint point1, ITonePoint point2)
    {
      if (point1.Status == TPointStatus.UnreachablePoint)
        return point2;
      if (point2.Status == TPointStatus.UnreachablePoint)
        return point1;
      int level1 = point1.Status == TPointStatus.NoResponsePoint ? NoResponseThr : point1.Intensity1;
      int level2 = point2.Status == TPointStatus.NoResponsePoint ? NoResponseThr : point2.Intensity1;
      if (level1 >= level2)
        return point2;
      return point1;
    }

    /// <summary>
    /// In-memory curve used by Combine; it owns its list, so insertions made by Extend change only
    /// this copy.
    /// </summary>
    private class UnusableAreaCurve : IToneAudiogram
    {
      private readonly Collection<ITonePoint> _curve = new Collection<ITonePoint>();

      internal UnusableAreaCurve()
      {
      }

      internal UnusableAreaCurve(IToneAudiogram srcAudiogram)
      {
        foreach (ITonePoint p in srcAudiogram.Curve)
        {
          if (p.Status == TPointStatus.UnreachablePoint)
            continue;
          if (p.Status == TPointStatus.UnmeasuredPoint)
            continue;
          if (p.Status == TPointStatus.FlaggedPoint)
            continue;
          if (p.Status == TPointStatus.EquipmentMalfunctionPoint)
            continue;
          if (p.Intensity1 == -32767)
            continue;
          // No-response points become plain points at NoResponseThr, and IsValid later accepts
          // them because their status reads UndefinedPoint.
          Add(p.Status == TPointStatus.NoResponsePoint ? new UnusableAreaPoint(p.Freq1, NoResponseThr) : p);
        }
      }

      private void Add(ITonePoint point)
      {
        _curve.Add(point);
      }

      #region Implementation of IToneAudiogram
      IList<ITonePoint> IToneAudiogram.Curve
      {
        get { return _curve; }
      }

      IMeasCond IToneAudiogram.MeasCond
      {
        get { throw new Exception("The method or operation is not implemented."); }
      }

      IDictionary<int, ITonePoint> IToneAudiogram.CurvePoints
      {
        get { throw new Exception("The method or operation is not implemented."); }
      }
      #endregion
    }
  }
}
