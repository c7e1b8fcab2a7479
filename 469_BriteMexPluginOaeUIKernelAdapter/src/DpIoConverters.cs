/*
 * Converts distortion product input/output curves between the kernel's CurveContainer<DpCurve> and
 * Noah DpIo session objects, in both directions. ToNoah fills one DpIo/DpIoEx slot pair per curve,
 * including its points and measurement setup. FromNoah lifts any 200-family session to the 200_2
 * shape, picks a Creator from the session type and module id, then rebuilds curves, setups and
 * points. Noah stores levels and steps as shorts through ToDb10/FromDb10, and the sign of each
 * increment carries the sweep direction. The calibration date exists once per session: export
 * takes it from the last non-null curve, and import copies it onto every curve.
 */
using System;
using System.Collections.Generic;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpIo200;
using BriteMex.Data.Oae.DpIo200_1;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.KernelAdapter.Resources;
using DpIoSession = BriteMex.Data.Oae.DpIo200.DpIoSession;
using DpIoSession_1 = BriteMex.Data.Oae.DpIo200_1.DpIoSession;
using DpIoSession_2 = BriteMex.Data.Oae.DpIo200_2.DpIoSession;
using Math = System.Math;

namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
  /// <summary>Converters between kernel data types and Noah data types</summary>
  public static class DpIoConverters
  {
    #region Methods
    /// <summary>
    /// The cast throws if MeasurementData is not a CurveContainer&lt;DpCurve&gt;. The new session
    /// must already hold a DpIo and DpIoEx entry for every container index.
    /// </summary>
    internal static DpIoSession_2 ToNoah(IAction action)
    {
      var noahSession = new DpIoSession_2();

      var curveContainer = (CurveContainer<DpCurve>)action.MeasurementData;

      for (var i = 0; i < curveContainer.Count; i++)
      {
        // Null curves are still passed in; ToNoahDpIo returns at once and leaves that slot as the
        // new session created it.
        ToNoahDpIo(curveContainer[i], noahSession.DpIo[i], noahSession.DpIoEx[i]);

        // The session has a single calibration date, so each non-null curve overwrites it and the
        // last one wins.
        if (curveContainer[i] != null)
          noahSession.CalibrationDate.DateAndTime = curveContainer[i].MeasurementSetup.CalibrationDate.Date;
      }

      return noahSession;
    }

    /// <summary>
    /// Both setup casts throw InvalidCastException if the curve's setup is not a
    /// DpIoMeasurementSetup.
    /// </summary>
    private static void ToNoahDpIo(DpCurve dpIo, TDpIo noahDpIo, TDpIoEx noahDpIoEx)
    {
      if (dpIo == null)
        return;

      noahDpIo.Norm.Text = dpIo.NormName;
      noahDpIoEx.Timestamp.DateAndTime = dpIo.Timestamp;
      noahDpIoEx.CurveComment = dpIo.Comment;

      ToNoahDpIoPoints(dpIo.DpPoints, noahDpIo.Point, noahDpIoEx.DpIoPoint, noahDpIoEx.DpIoPointEx,
                       (DpIoMeasurementSetup)dpIo.MeasurementSetup);
      ToNoahDpIoMeasurementSetup((DpIoMeasurementSetup)dpIo.MeasurementSetup, noahDpIoEx.DpIoMeasurementSetup, noahDpIo);
    }

    private static void ToNoahDpIoMeasurementSetup(DpIoMeasurementSetup setup,
                                                   TDpIoMeasurementSetup noahSetup, TDpIo noahDpIo)
    {
      DpCommonConverters.ToNoahDpCommonMeasurementSetup(setup, noahSetup);
      // The sign of the increment, not a separate field, tells the reader the sweep direction.
      // Example: L1Step 2 and Descending give a negative F1Inc, so the start level is L1Maximum
      // and the end level is L1Minimum. A zero step gives 0, which is not > 0, so it is also
      // stored maximum-first.
      noahDpIo.F1Inc = ToNoahIncrement(setup.L1Step, setup.SweepDirection);
      noahDpIo.F1Startlevel = (noahDpIo.F1Inc > 0 ? setup.L1Minimum : setup.L1Maximum).ToDb10();
      noahSetup.L1EndLevel = (noahDpIo.F1Inc > 0 ? setup.L1Maximum : setup.L1Minimum).ToDb10();

      noahDpIo.F2Inc = ToNoahIncrement(setup.L2Step, setup.SweepDirection);
      noahDpIo.F2Startlevel = (noahDpIo.F2Inc > 0 ? setup.L2Minimum : setup.L2Maximum).ToDb10();
      noahSetup.L2EndLevel = (noahDpIo.F2Inc > 0 ? setup.L2Maximum : setup.L2Minimum).ToDb10();

      noahDpIo.Frequency = setup.TestFrequency.FromDouble();
    }

    private static short ToNoahIncrement(double increment, SweepDirection sweepDirection)
    {
      // Descending is encoded by negating the step before conversion; Ascending keeps it positive.
      return (increment * (sweepDirection == SweepDirection.Descending ? -1 : 1)).ToDb10();
    }

    private static void ToNoahDpIoPoints(List<DpPoint> dpPoints, BriteMex.Data.Oae.DpIo200.TDpIoPoint10 noahPoints,
                                         BriteMex.Data.Oae.DpIo200_1.TDpIoPoint10 noahExtraPoints, TDpIoPointExt20 noahPointExtensions,
                                         DpIoMeasurementSetup measurementSetup)
    {
      // i counts only the exported points, so skipped points leave no gaps in the Noah arrays.
      var i = 0;
      foreach (var dpPoint in dpPoints)
      {
        // Points with a zero or negative F1 or F2 are dropped from the export.
        if (dpPoint.F1 > 0 && dpPoint.F2 > 0)
        {
          // Exported points 0 to 9 go to the base array and 10 to 19 go to the extra array at i -
          // 10. A 21st valid point throws.
          if (i < 10)
            DpCommonConverters.ToNoahDpPoint(dpPoint, noahPoints[i], measurementSetup);
          else if (i < 20)
            DpCommonConverters.ToNoahDpPoint(dpPoint, noahExtraPoints[i - 10], measurementSetup);
          else
            throw new IndexOutOfRangeException();

          // Extensions are indexed by i across all 20 positions, matching the combined
          // base-plus-extra numbering.
          DpCommonConverters.ToNoahDpPointExtension(dpPoint, noahPointExtensions[i]);
          i++;
        }
      }
    }

    internal static CurveContainer<DpCurve> FromNoah(NoahAction noahAction)
    {
      var dpIoData = new CurveContainer<DpCurve>();
      var creator = Creator.Other;
      DpIoSession_2 noahSession = null;
      // Format 200_1 and 200_2 sessions are tested first, so they are always attributed to
      // ZalriVio without looking at the module id.
      if (noahAction.PublicData is DpIoSession_1 || noahAction.PublicData is DpIoSession_2)
      {
        // Returns a DpIoSession_2 whatever the input version, so the code below only deals with
        // one layout.
        noahSession = DpIoSession_2.FromFormat200_X((DpIoSession)noahAction.PublicData);
        creator = Creator.ZalriVio;
      }
      else if (noahAction.PublicData is DpIoSession)
      {
        noahSession = DpIoSession_2.FromFormat200_X((DpIoSession)noahAction.PublicData);
        // The high 16 bits of ModuleId give modid and the low 16 bits give ndid.
        var modid = (noahAction.ActionData.ModuleId & unchecked((int)0xFFFF0000)) >> 16;
        var ndid = noahAction.ActionData.ModuleId & 0xFFFF;
        // A device id written as modid*100 plus a suffix is reduced to that suffix. Example:
        // ModuleId (20 << 16) | 2008 gives modid 20 and ndid 2008; 2008 / 100 is 20, so ndid
        // becomes 8 and the creator is Capella.
        if (ndid / 100 == modid)
          ndid = ndid % 100;
        if (modid == 20 && ndid == 8)
          creator = Creator.Capella;
        else
          creator = Creator.Other;
      }

      // Any PublicData that is not one of the three session types ends here with null.
      if (noahSession == null)
        return null;

      int count;
      for (var i = 0; i < (count = noahSession.DpIo.Count); i++)
      {
        // Slots that fail validation become null entries in the container, keeping curve indices
        // aligned with Noah slot indices.
        dpIoData[i] = FromNoahDpIo(noahSession.DpIo[i], noahSession.DpIoEx[i], creator);

        if (dpIoData[i] != null)
            dpIoData[i].MeasurementSetup.CalibrationDate = noahSession.CalibrationDate.DateAndTime;
      }

      return dpIoData;
    }

    private static DpCurve FromNoahDpIo(TDpIo noahDpIo, TDpIoEx noahDpIoEx, Creator creator)
    {
      // Capella data is accepted unless its first point's F1 is zero; all other creators go
      // through IsValid instead.
      if (creator == Creator.Capella)
      {
        if (noahDpIo.Point[0].F1 == 0)
          return null;
      }
      else if (!((IBaseElement)noahDpIo).IsValid())
      {
        return null;
      }

      var dpIo = new DpCurve();
      dpIo.Comment = noahDpIoEx.CurveComment;
      dpIo.NormName = noahDpIo.Norm.Text;
      dpIo.Timestamp = noahDpIoEx.Timestamp.DateAndTime;
      dpIo.MeasurementSetup = FromNoahDpIoMeasurementSetup(noahDpIoEx.DpIoMeasurementSetup, noahDpIo);
      FromNoahDpIoPoints(dpIo.DpPoints, noahDpIo.Point, noahDpIoEx.DpIoPoint, noahDpIoEx.DpIoPointEx);

      // ZalriVio curves keep the title produced by the setup conversion; the other creators get a
      // resource string marking them as imported.
      switch (creator)
      {
        case Creator.ZalriVio:
      break;
        case Creator.Capella:
          dpIo.MeasurementSetup.Title = Resources.Resources.strImportedData;
          break;
        default:
          dpIo.MeasurementSetup.Title = Resources.Resources.strImportedThirdPartyData;
          break;
      }

      if (creator != Creator.ZalriVio)
      {
        // For non-ZalriVio data the ratio is derived from the first point only. An empty point
        // list leaves F2F1Ratio as the setup conversion set it.
        if (dpIo.DpPoints.Count > 0)
          dpIo.MeasurementSetup.F2F1Ratio = dpIo.DpPoints[0].F2 / dpIo.DpPoints[0].F1;
      }

      return dpIo;
    }

    /// <summary>
    /// Unlike export, every slot of both arrays is converted and added, with no F1/F2 filter. The
    /// extension index runs on from the base array into the extra array, mirroring
    /// ToNoahDpIoPoints.
    /// </summary>
    private static void FromNoahDpIoPoints(List<DpPoint> dpPoints,
                                           BriteMex.Data.Oae.DpIo200.TDpIoPoint10 noahDpPoints, BriteMex.Data.Oae.DpIo200_1.TDpIoPoint10 noahExtraPoints,
                                           TDpIoPointExt20 noahDpIoPointsEx)
    {
      var nPoints = noahDpPoints.Count;
      var nExtraPoints = noahExtraPoints.Count;

      for (var i = 0; i < (nPoints + nExtraPoints); i++)
      {
        DpPoint kernelPoint;
        if (i < nPoints)
          kernelPoint = DpCommonConverters.FromNoahDpPoint(noahDpPoints[i], noahDpIoPointsEx[i]);
        else
          kernelPoint = DpCommonConverters.FromNoahDpPoint(noahExtraPoints[i - nPoints], noahDpIoPointsEx[i]);

        dpPoints.Add(kernelPoint);
      }
    }

    /// <summary>
    /// This inverts ToNoahDpIoMeasurementSetup. Steps are stored as absolute values, the sweep
    /// direction comes from F1Inc alone, and each increment's sign decides whether the start or end
    /// level is the minimum.
    /// </summary>
    private static DpIoMeasurementSetup FromNoahDpIoMeasurementSetup(TDpIoMeasurementSetup noahDpIoMeasurementSetup, TDpIo noahDpIo)
    {
      var dpIoMeasurementSetup = new DpIoMeasurementSetup();
      DpCommonConverters.FromNoahDpCommonMeasurementSetup(dpIoMeasurementSetup, noahDpIoMeasurementSetup);
      dpIoMeasurementSetup.SweepDirection = FromNoahDpIoSweepDirection(noahDpIo.F1Inc);
      dpIoMeasurementSetup.L1Step = Math.Abs(noahDpIo.F1Inc.FromDb10());
      dpIoMeasurementSetup.L2Step = Math.Abs(noahDpIo.F2Inc.FromDb10());
      dpIoMeasurementSetup.L1Maximum = (noahDpIo.F1Inc > 0 ? noahDpIoMeasurementSetup.L1EndLevel : noahDpIo.F1Startlevel).FromDb10();
      dpIoMeasurementSetup.L1Minimum = (noahDpIo.F1Inc > 0 ? noahDpIo.F1Startlevel : noahDpIoMeasurementSetup.L1EndLevel).FromDb10();
      dpIoMeasurementSetup.L2Maximum = (noahDpIo.F2Inc > 0 ? noahDpIoMeasurementSetup.L2EndLevel : noahDpIo.F2Startlevel).FromDb10();
      dpIoMeasurementSetup.L2Minimum = (noahDpIo.F2Inc > 0 ? noahDpIo.F2Startlevel : noahDpIoMeasurementSetup.L2EndLevel).FromDb10();
      dpIoMeasurementSetup.TestFrequency = noahDpIo.Frequency;
      return dpIoMeasurementSetup;
    }

    private static SweepDirection FromNoahDpIoSweepDirection(short increment)
    {
      // A zero increment reads as Ascending. Its levels still come back the right way round,
      // because the level choice above also treats zero as not > 0.
      return increment < 0 ? SweepDirection.Descending : SweepDirection.Ascending;
    }

    private static PointsPerOctave FromNoahPointsPerOctave(BriteMex.Data.Oae.DpGram200_1.PointsPerOctave pointsPerOctave)
    {
      // Maps the DpGram200_1 resolution values one-to-one onto the kernel enum. Any other value
      // throws ArgumentOutOfRangeException.
      switch (pointsPerOctave)
      {
        case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_1:
          return PointsPerOctave.Fr_1;
        case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_AudiometricFrequencies:
          return PointsPerOctave.Fr_AudiometricFrequencies;
        case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_3:
          return PointsPerOctave.Fr_3;
        case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_4:
          return PointsPerOctave.Fr_4;
        case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_6:
          return PointsPerOctave.Fr_6;
        case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_10:
          return PointsPerOctave.Fr_10;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private static SweepDirection FromNoahSweepDirection(BriteMex.Data.Oae.DpGram200_1.SweepDirection sweepDirection)
    {
      // LowToHigh maps to Ascending and HighToLow to Descending. Any other value throws
      // ArgumentOutOfRangeException.
      switch (sweepDirection)
      {
        case BriteMex.Data.Oae.DpGram200_1.SweepDirection.LowToHigh:
          return SweepDirection.Ascending;
        case BriteMex.Data.Oae.DpGram200_1.SweepDirection.HighToLow:
          return SweepDirection.Descending;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }
    #endregion Methods
  }
}
