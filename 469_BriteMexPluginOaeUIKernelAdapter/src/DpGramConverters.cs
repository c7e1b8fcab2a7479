/*
 * Translates DPOAE gram curves in both directions between the kernel's CurveContainer<DpCurve> and
 * the Noah DpGramSession record. Export (ToNoah) walks the container by index and writes each
 * non-null curve's points, setup and result into the matching DpGram/DpGramEx slot, then stamps
 * the session calibration date. Import (FromNoah) converts any accepted session format into the
 * 200_2 shape, works out which software produced it, and rebuilds one curve per slot. Points are
 * spread over a 9-element and a 39-element Noah array that share one 48-element extension array,
 * and both directions keep that index layout. Common point and setup fields are delegated to
 * DpCommonConverters; on import, unmapped enum values fall back to Unknown, while the sweep and
 * octave mappers throw on export.
 */
namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using BriteMex.Data;
    using BriteMex.Data.Common;
    using BriteMex.Data.Oae.DpCommon200_1;
    using BriteMex.Data.Oae.DpGram200;
    using BriteMex.Data.Oae.DpGram200_1;
    using BriteMex.Data.Oae.DpGram200_2;
    using BriteMex.Plugin.Oae.Common.Types;
    using MeasurementResult = BriteMex.Plugin.Oae.Common.Types.MeasurementResult;
    using DpGramSession = BriteMex.Data.Oae.DpGram200_2.DpGramSession;
    using DpGramResult = BriteMex.Data.Oae.DpGram200_1.DpGramResult;
    using PointsPerOctave = BriteMex.Data.Oae.DpGram200_1.PointsPerOctave;
    using SweepDirection = BriteMex.Data.Oae.DpGram200_1.SweepDirection;
    using BriteMex.Plugin.Oae.UI.KernelAdapter.Resources;

    /// <summary>
    /// Functions for converting between Kernel types and Noah types for
    /// DPOAE measurements.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
    public static class DpGramConverters
    {
        /// <summary>
        /// Converts DpGram Kernel Action object into a Noah action object.
        /// </summary>
        /// <param name="action">Kernel action to convert.</param>
        /// <returns>A Noah action.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        internal static DpGramSession ToNoah(IAction action)
        {
            // A fresh session supplies the DpGram and DpGramEx slots; the slot for a null curve is
            // left as constructed.
            var data = new DpGramSession();
            // This is a direct cast, so any other MeasurementData type throws InvalidCastException
            // here.
            var container = (CurveContainer<DpCurve>)action.MeasurementData;
            // The container index is also the Noah slot index, so the session must hold at least
            // container.Count slots in both arrays.
            for (var i = 0; i < container.Count; i++)
            {
                // This is called for null curves as well; ToNoahDpGram returns at once for them.
                ToNoahDpGram(container[i], data.DpGram[i], data.DpGramEx[i]);
                // Each non-null curve overwrites the single session calibration date, so the last
                // non-null curve's date wins; for example, curves at 0 and 2 leave the date of
                // curve 2.
                if (container[i] != null)
                    data.CalibrationDate.DateAndTime = container[i].MeasurementSetup.CalibrationDate.Date;
            }

            return data;
        }

        /// <summary>
        /// Converts a Kernel DpGram where the types are <c>uint</c>
        /// instead of <c>Int16</c> type.
        /// </summary>
        /// <param name="dpGram">Kernel DpGram.</param>
        /// <param name="noahDpGram">Noah DpGram data.</param>
        /// <param name="noahDpGramEx">Noah DpGramEx data.</param>
        private static void ToNoahDpGram(DpCurve dpGram, TDpGram noahDpGram, TDpGramEx noahDpGramEx)
        {
            // A null curve writes nothing, leaving both Noah slots untouched.
            if (dpGram == null)
                return;

            noahDpGram.Norm.Text = dpGram.NormName;

            // Points are written to three Noah arrays at once; the setup cast assumes a DpGram
            // setup and throws InvalidCastException for any other setup type.
            ToNoahDpGramPoints(dpGram.DpPoints, noahDpGram.Point, noahDpGramEx.DpGramPoint, noahDpGramEx.DpGramPointEx, (DpGramMeasurementSetup)dpGram.MeasurementSetup);

            noahDpGramEx.Timestamp.DateAndTime = dpGram.Timestamp;
            noahDpGramEx.CurveComment = dpGram.Comment;
            ToNoahDpGramMeasurementSetup((DpGramMeasurementSetup)dpGram.MeasurementSetup, noahDpGramEx.DpGramMeasurementSetup);
            noahDpGramEx.DpGramResult = ToNoahDpGramResult(dpGram.DpResult);
        }

        /// <summary>
        /// Converts DPOAE result.
        /// </summary>
        /// <param name="dpGramResult">Kernel DP result object.</param>
        /// <returns>DP result value in Noah unit.</returns>
        private static DpGramResult ToNoahDpGramResult(MeasurementResult dpGramResult)
        {
            switch (dpGramResult)
            {
                case MeasurementResult.Unknown:
                    return DpGramResult.Unknown;

                case MeasurementResult.Pass:
                    return DpGramResult.Pass;

                case MeasurementResult.Refer:
                    return DpGramResult.Refer;

                case MeasurementResult.ProbeFitBad:
                    return DpGramResult.ProbeFitBad;

                // Any unlisted kernel result is exported as Unknown, not rejected.
                default:
                    return DpGramResult.Unknown;
            }
        }

        /// <summary>
        /// Fills the shared DPOAE fields through DpCommonConverters first, then the DP-gram-only
        /// fields; FromNoahDpGramMeasurementSetup reads the same fields back.
        /// </summary>
        private static void ToNoahDpGramMeasurementSetup(DpGramMeasurementSetup setup, TDpGramMeasurementSetup noahSetup)
        {
            DpCommonConverters.ToNoahDpCommonMeasurementSetup(setup, noahSetup);

            // The double frequency is cast to short, so any fraction is dropped; for example,
            // 1999.9 becomes 1999.
            noahSetup.LowerFrequency = (short)setup.LowerFrequency;
            noahSetup.UpperFrequency = (short)setup.UpperFrequency;
            noahSetup.L1 = NoahConvert.ToDb10(setup.L1);
            noahSetup.L2 = NoahConvert.ToDb10(setup.L2);
            noahSetup.PointsPerOctave = ToNoahPointsPerOctave(setup.PointsPerOctave);
            noahSetup.UseAdvandedFrequencySelection = NoahConvert.ToTBool(setup.UseAdvandedFrequencySelection);
            // Exactly 48 entries are copied, one per possible point slot (9 base plus 39 extra),
            // so both arrays must hold at least 48.
            for (var i = 0; i < 48; i++)
            {
                noahSetup.AdvancedFrequencySelection[i] = NoahConvert.FromDouble(setup.AdvancedFrequencySelection[i]);
            }

            // Percentages are encoded with ToPct100; import decodes them with FromPct100 and
            // rounds to a whole number.
            noahSetup.PercentagePassedAllFrequencies = NoahConvert.ToPct100(setup.PercentPassedAllFrequencies);
            noahSetup.PercentagePassedEachOctave = NoahConvert.ToPct100(setup.PercentPassedEachOctave);
            noahSetup.StopWhenNoChanceToPass = NoahConvert.ToTBool(setup.StopWhenNoChanceToPass);
            noahSetup.StopWhenPassed = NoahConvert.ToTBool(setup.StopWhenPassed);

            noahSetup.SweepDirection = ToNoahSweepDirection(setup.SweepDirection);
        }

        private static SweepDirection ToNoahSweepDirection(Common.Types.SweepDirection sweepDirection)
        {
            switch (sweepDirection)
            {
                case Common.Types.SweepDirection.LowToHigh:
                    return SweepDirection.LowToHigh;

                case Common.Types.SweepDirection.HighToLow:
                    return SweepDirection.HighToLow;
            }
            // Any value other than the two directions throws here, including the Unknown that
            // import produces for an unrecognised Noah direction.
            throw new ArgumentOutOfRangeException();
        }

        private static PointsPerOctave ToNoahPointsPerOctave(Common.Types.PointsPerOctave pointsPerOctave)
        {
            switch (pointsPerOctave)
            {
                case Common.Types.PointsPerOctave.Fr_1:
                    return PointsPerOctave.Fr_1;

                case Common.Types.PointsPerOctave.Fr_AudiometricFrequencies:
                    return PointsPerOctave.Fr_AudiometricFrequencies;

                case Common.Types.PointsPerOctave.Fr_3:
                    return PointsPerOctave.Fr_3;

                case Common.Types.PointsPerOctave.Fr_4:
                    return PointsPerOctave.Fr_4;

                case Common.Types.PointsPerOctave.Fr_6:
                    return PointsPerOctave.Fr_6;

                case Common.Types.PointsPerOctave.Fr_10:
                    return PointsPerOctave.Fr_10;
            }

            // Unknown, the import fallback, is not mapped here and throws (as Oct24 and Two, which Noah has not).
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Converts DPOAE points.
        /// </summary>
        /// <param name="dpPoints">Kernel dp points.</param>
        /// <param name="noahPoints">Noah dp points.</param>
        /// <param name="noahExtraPoints">Noah extra dp points.</param>
        /// <param name="noahPointExtensions">Noah point extensions.</param>
        /// <param name="measurementSetup">The measurement setup of the test,
        /// used for marking points as invalid in case of filtered results.</param>
        private static void ToNoahDpGramPoints(List<DpPoint> dpPoints, TDpGramPoint9 noahPoints, TDpGramPoint39 noahExtraPoints, TDpGramPointExt48 noahPointExtensions, DpGramMeasurementSetup measurementSetup)
        {
            // Only accepted points are counted, so skipped points leave no gaps in the Noah
            // arrays.
            var i = 0;
            foreach (var p in dpPoints)
            {
                // A point is exported only when both F1 and F2 are positive; for example, a point
                // with F1 of 0 is dropped.
                if (!(p.F1 > 0 && p.F2 > 0))
                    continue;

                // Slots 0 to 8 go to the 9-element array and slots 9 to 47 go to the 39-element
                // array at offset i - 9; for example, the tenth accepted point (i = 9) lands in
                // extra slot 0.
                if (i < 9)
                {
                    DpCommonConverters.ToNoahDpPoint(p, noahPoints[i], measurementSetup);
                }
                else if (i < 48)
                {
                    DpCommonConverters.ToNoahDpPoint(p, noahExtraPoints[i - 9], measurementSetup);
                }
                else
                {
                    // A 49th accepted point throws, and the points already written stay in the
                    // Noah arrays.
                    throw new IndexOutOfRangeException();
                }
                // The extension array is indexed by the overall position i, which spans both point
                // arrays.
                DpCommonConverters.ToNoahDpPointExtension(p, noahPointExtensions[i]);
                ++i;
            }
        }

        /// <summary>
        /// Convert Noah uData to Kernel domain.
        /// </summary>
        /// <param name="noahAction">Raw data (Noah format).</param>
        /// <returns>A DpGram Kernel Action object.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        internal static CurveContainer<DpCurve> FromNoah(NoahAction noahAction)
        {
            // Curves are stored by Noah slot index, so a slot rejected in FromNoahDpGram stays
            // null in the container.
            var container = new CurveContainer<DpCurve>();

            var creator = Creator.Other;

            DpGramSession dpGramSession = null;
            // The 200_1 and 200_2 sessions are tested first and marked as ZalriVio data; only if
            // neither matches is the 200 format checked.
            if (noahAction.PublicData is BriteMex.Data.Oae.DpGram200_1.DpGramSession || noahAction.PublicData is DpGramSession)
            {
                // Each accepted format is converted into the 200_2 shape, so the rest of the
                // method handles one type.
                dpGramSession = DpGramSession.FromFormat200_X((BriteMex.Data.Oae.DpGram200.DpGramSession)noahAction.PublicData);
                creator = Creator.ZalriVio;
            }
            else if (noahAction.PublicData is BriteMex.Data.Oae.DpGram200.DpGramSession)
            {
                dpGramSession = DpGramSession.FromFormat200_X((BriteMex.Data.Oae.DpGram200.DpGramSession)noahAction.PublicData);

                // The module id carries a main id in its upper 16 bits and a sub id in its lower
                // 16 bits.
                var mainId = (noahAction.ActionData.ModuleId & ~0xFFFF) >> 16;
                var subId = noahAction.ActionData.ModuleId & 0xFFFF;
                // A sub id of the form main id times 100 plus n is reduced to n; for example,
                // ModuleId (20 << 16) | 2008 gives main 20 and sub 2008, and since 2008 / 100 = 20
                // the sub becomes 8.
                if (subId / 100 == mainId)
                {
                    subId = subId % 100;
                }
                // Main 20 with sub 8, given directly or reached by the reduction above, is taken
                // as Capella data; any other module id is Other.
                if (mainId == 20 && subId == 8)
                {
                    creator = Creator.Capella;
                }
                else
                {
                    creator = Creator.Other;
                }
            }

            // PublicData of any other type gives null rather than an empty container.
            if (dpGramSession == null)
                return null;

            // One curve is built per DpGram slot, paired with the DpGramEx at the same index.
            var nbrOfElements = (dpGramSession).DpGram.Count;
            for (var i = 0; i < nbrOfElements; i++)
            {
                container[i] = FromNoahDpGram((dpGramSession).DpGram[i], (dpGramSession).DpGramEx[i], creator);
                // The session-wide calibration date is copied into each curve that was accepted.
                if (container[i] != null)
                    container[i].MeasurementSetup.CalibrationDate = (dpGramSession).CalibrationDate.DateAndTime;
            }

            return container;
        }

        /// <summary>
        /// Converts from Noah type <c>TDpGram</c> to Kernel type <c>DpGram</c>.
        /// </summary>
        /// <param name="noahDpGram">Noah type to convert.</param>
        /// <param name="noahDpGramEx">Noah type to convert.</param>
        /// <param name="creator">What software created this data.
        /// Will act differently for ZalriVio and other software.</param>
        /// <returns>A <c>DpGram</c> object.</returns>
        private static DpCurve FromNoahDpGram(TDpGram noahDpGram, TDpGramEx noahDpGramEx, Creator creator)
        {
            // Decides whether the slot holds a curve; both branches drop it by returning null,
            // which leaves a null entry in the container.
            if (creator == Creator.Capella)
            {
                //The Capella DPOAE data blocks are 9-element arrays as expected,
                //but the first element index 0 may contain invalid zero data.
                //If in this case, do not import this DpGram object:
                if (noahDpGram.Point[0].F1 == 0)
                {
                    return null;
                }
            }
            else
            {
                // The Noah dpgram really should be 1-element array, but we don't
                // know how to determine this in Noah... so we just use the
                // normal ways of determining the index value.
                if (!((IBaseElement)noahDpGram).IsValid())
                    return null;
            }

            var dpGram = new DpCurve
                {
                    Timestamp = noahDpGramEx.Timestamp.DateAndTime,
                    Comment = noahDpGramEx.CurveComment,
                    NormName = noahDpGram.Norm.Text,
                    DpResult = FromNoahDpGramResult(noahDpGramEx.DpGramResult)
                };

            // Imported points are appended to the new curve's list, whereas export places them by
            // index.
            FromNoahDpGramPoints(dpGram.DpPoints, noahDpGram.Point, noahDpGramEx.DpGramPoint, noahDpGramEx.DpGramPointEx);

            // The setup is replaced as a whole by one rebuilt from the Noah setup.
            dpGram.MeasurementSetup = FromNoahDpGramMeasurementSetup(noahDpGramEx.DpGramMeasurementSetup);
            // ZalriVio data keeps its setup exactly as stored; Capella and other data get a
            // display title and an F2/F1 ratio.
            if (creator != Creator.ZalriVio)
            {
                //We need to set some settings to display correctly in the GUI:
                if (creator == Creator.Capella)
                {
                    dpGram.MeasurementSetup.Title = Resources.Resources.strImportedData;
                }
                else
                {
                    dpGram.MeasurementSetup.Title = Resources.Resources.strImportedThirdPartyData;
                }
                if (dpGram.DpPoints.Count > 0)
                {
                    // The ratio is taken from the first point alone, whatever the other points
                    // hold.
                    dpGram.MeasurementSetup.F2F1Ratio = dpGram.DpPoints[0].F2 / dpGram.DpPoints[0].F1;
                }
            }

            return dpGram;
        }

        /// <summary>
        /// Converts DP result to Kernel unit.
        /// </summary>
        /// <param name="dpGramResult">Noah unit.</param>
        /// <returns>DP result expressed in Kernel unit.</returns>
        private static MeasurementResult FromNoahDpGramResult(DpGramResult dpGramResult)
        {
            // Mirrors ToNoahDpGramResult; unlisted Noah values become Unknown.
            switch (dpGramResult)
            {
                case DpGramResult.Unknown:
                    return MeasurementResult.Unknown;

                case DpGramResult.Pass:
                    return MeasurementResult.Pass;

                case DpGramResult.Refer:
                    return MeasurementResult.Refer;

                case DpGramResult.ProbeFitBad:
                    return MeasurementResult.ProbeFitBad;

                default:
                    return MeasurementResult.Unknown;
            }
        }

        /// <summary>
        /// Converts Noah DPOAE points to Kernel type.
        /// </summary>
        /// <param name="dpPoints">Kernel points.</param>
        /// <param name="noahDpPoints">Normal Noah dpgram points.</param>
        /// <param name="noahExtraPoints">Extra Noah dpgram points.</param>
        /// <param name="noahDpGramPointsEx">Noah point extensions.</param>
        private static void FromNoahDpGramPoints(List<DpPoint> dpPoints, TDpGramPoint9 noahDpPoints, TDpGramPoint39 noahExtraPoints, TDpGramPointExt48 noahDpGramPointsEx)
        {
            // Every slot of both arrays is read, including empty ones, so a curve gets Count9 +
            // Count39 points; export, by contrast, skips points without positive F1 and F2.
            var nbrOfPoints = noahDpPoints.Count;
            var nbrOfExtraPoints = noahExtraPoints.Count;
            var nbrOfElements = nbrOfPoints + nbrOfExtraPoints;
            for (var i = 0; i < nbrOfElements; i++)
            {
                DpPoint dpPoint;
                // Indices below nbrOfPoints read the base array and higher ones read the extra
                // array at i - nbrOfPoints, while the extension array uses i throughout; for
                // example, with 9 base points, i = 9 reads extra slot 0 and extension 9.
                if (i < nbrOfPoints)
                {
                    dpPoint = DpCommonConverters.FromNoahDpPoint(noahDpPoints[i], noahDpGramPointsEx[i]);
                }
                else
                {
                    dpPoint = DpCommonConverters.FromNoahDpPoint(noahExtraPoints[i - nbrOfPoints], noahDpGramPointsEx[i]);
                }

                dpPoints.Add(dpPoint);
            }
        }

        private static DpGramMeasurementSetup FromNoahDpGramMeasurementSetup(TDpGramMeasurementSetup noahDpGramMeasurementSetup)
        {
            var setup = new DpGramMeasurementSetup();

            // Common fields are filled first, then the DP-gram-specific ones.
            DpCommonConverters.FromNoahDpCommonMeasurementSetup(setup, noahDpGramMeasurementSetup);

            setup.LowerFrequency = NoahConvert.ToDouble(noahDpGramMeasurementSetup.LowerFrequency);
            setup.UpperFrequency = NoahConvert.ToDouble(noahDpGramMeasurementSetup.UpperFrequency);
            setup.L1 = NoahConvert.FromDb10(noahDpGramMeasurementSetup.L1);
            setup.L2 = NoahConvert.FromDb10(noahDpGramMeasurementSetup.L2);
            setup.PointsPerOctave = FromNoahPointsPerOctave(noahDpGramMeasurementSetup.PointsPerOctave);
            setup.UseAdvandedFrequencySelection = NoahConvert.FromTBool(noahDpGramMeasurementSetup.UseAdvandedFrequencySelection);
            // All 48 advanced frequency entries are read back, matching the 48 written on export.
            for (var i = 0; i < 48; i++)
            {
                setup.AdvancedFrequencySelection[i] = NoahConvert.ToDouble(noahDpGramMeasurementSetup.AdvancedFrequencySelection[i]);
            }

            // Decoded percentages are rounded with Math.Round's default midpoint rule, which
            // rounds halves to the even neighbour.
            setup.PercentPassedAllFrequencies = (int)Math.Round(NoahConvert.FromPct100(noahDpGramMeasurementSetup.PercentagePassedAllFrequencies));
            setup.PercentPassedEachOctave = (int)Math.Round(NoahConvert.FromPct100(noahDpGramMeasurementSetup.PercentagePassedEachOctave));
            setup.StopWhenNoChanceToPass = NoahConvert.FromTBool(noahDpGramMeasurementSetup.StopWhenNoChanceToPass);
            setup.StopWhenPassed = NoahConvert.FromTBool(noahDpGramMeasurementSetup.StopWhenPassed);

            // Noah directions other than the two known ones are kept as Unknown rather than
            // rejected.
            setup.SweepDirection = FromNoahSweepDirection(noahDpGramMeasurementSetup.SweepDirection);

            return setup;
        }

        private static Common.Types.PointsPerOctave FromNoahPointsPerOctave(BriteMex.Data.Oae.DpGram200_1.PointsPerOctave pointsPerOctave)
        {
            switch (pointsPerOctave)
            {
                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_1:
                    return Common.Types.PointsPerOctave.Fr_1;

                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_AudiometricFrequencies:
                    return Common.Types.PointsPerOctave.Fr_AudiometricFrequencies;

                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_3:
                    return Common.Types.PointsPerOctave.Fr_3;

                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_4:
                    return Common.Types.PointsPerOctave.Fr_4;

                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_6:
                    return Common.Types.PointsPerOctave.Fr_6;

                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_10:
                    return Common.Types.PointsPerOctave.Fr_10;

                // An unknown value falls back to Unknown, which has no export mapping.
                default:
                    return Common.Types.PointsPerOctave.Unknown;

            }
        }

        private static Common.Types.SweepDirection FromNoahSweepDirection(BriteMex.Data.Oae.DpGram200_1.SweepDirection sweepDirection)
        {
            switch (sweepDirection)
            {
                case BriteMex.Data.Oae.DpGram200_1.SweepDirection.LowToHigh:
                    return Common.Types.SweepDirection.LowToHigh;

                case BriteMex.Data.Oae.DpGram200_1.SweepDirection.HighToLow:
                    return Common.Types.SweepDirection.HighToLow;

                default:
                    return Common.Types.SweepDirection.Unknown;
            }
        }
    }
}
