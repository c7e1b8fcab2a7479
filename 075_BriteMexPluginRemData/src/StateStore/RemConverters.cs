/*
 * Converts REM sessions between the Noah action format and the plugin's in-memory Record, in both
 * directions. FromNoah reads an action's public data. Any 200.x session is first upgraded to the
 * 200.8 layout, and a Creator is chosen from the session type or module id; that Creator later
 * decides how points are summed and which signal types survive. It then fills the Record's Reur,
 * Reor, Rear, coupler, noise-reduction and freestyle sections. Noah curves arrive as sparse
 * frequency points, and the helpers bin them into R21 or R161 bands by summing in the power
 * domain. ToNoah writes each record entry into a fresh 200.8 session, adds an XML copy, and stamps
 * format 200.8 and module 9651.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NorsaVel.BinarySerializer;
using NorsaVel.GenericXmlSerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MediaConfiguration;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_2;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.Rem200_5;
using BriteMex.Data.RemHit.Rem200_6;
using SignalType=IxbeVel.MediaConfiguration.SignalType;
using RemHit = BriteMex.Data.RemHit;
using Aurical_Rem200_4 = BriteMex.Data.RemHit.Rem200_4;
 
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using static BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
    public static class RemConverters
    {
        /// <summary>
        /// ToNoah stamps this value and CurrentFormatExtension onto every action it builds.
        /// FromNoah parses the XML payload only when it sees this same 200/8 pair together with
        /// module 9651.
        /// </summary>
        public const short CurrentFormat = 200;                                 // NB: Don't forget to have 200_x conversion code below
        public const short CurrentFormatExtension = 8;                          // NB: Don't forget to have 200_x conversion code below

        // the third-octave points of this version's grids (R21: 100 Hz to 10 kHz) among the R161 points
        private static readonly ReadOnlyCollection<R161> AudiometricFrequencies = new ReadOnlyCollection<R161>(new[]
            {
             R161.f_125_Hz,
             R161.f_160_Hz,
             R161.f_200_Hz,
             R161.f_250_Hz,
             R161.f_315_Hz,
             R161.f_400_Hz,
             R161.f_500_Hz,
             R161.f_630_Hz,
             R161.f_800_Hz,
             R161.f1000_Hz,
             R161.f1250_Hz,
             R161.f1600_Hz,
             R161.f2000_Hz,
             R161.f2500_Hz,
             R161.f3150_Hz,
             R161.f4000_Hz,
             R161.f5000_Hz,
             R161.f6300_Hz,
             R161.f8000_Hz,
             R161.f10000_Hz
           });

        /// <summary>
        /// The full 21-point third-octave grid, from 100 Hz to 10 kHz. GetReferenceFrequencies
        /// returns it when a curve carries every one of these points.
        /// </summary>
        private static readonly ReadOnlyCollection<R161> FullR21 = new ReadOnlyCollection<R161>(new[]
            {
             R161.f_100_Hz,
             R161.f_125_Hz,
             R161.f_160_Hz,
             R161.f_200_Hz,
             R161.f_250_Hz,
             R161.f_315_Hz,
             R161.f_400_Hz,
             R161.f_500_Hz,
             R161.f_630_Hz,
             R161.f_800_Hz,
             R161.f1000_Hz,
             R161.f1250_Hz,
             R161.f1600_Hz,
             R161.f2000_Hz,
             R161.f2500_Hz,
             R161.f3150_Hz,
             R161.f4000_Hz,
             R161.f5000_Hz,
             R161.f6300_Hz,
             R161.f8000_Hz,
             R161.f10000_Hz
           });

        /// <summary>
        /// Holds the same 21 points as FullR21, so a curve passes this test exactly when it passes
        /// the FullR21 test.
        /// </summary>
        private static readonly ReadOnlyCollection<R161> MinimumR21 = new ReadOnlyCollection<R161>(new[]
            {
             R161.f_100_Hz,
             R161.f_125_Hz,
             R161.f_160_Hz,
             R161.f_200_Hz,
             R161.f_250_Hz,
             R161.f_315_Hz,
             R161.f_400_Hz,
             R161.f_500_Hz,
             R161.f_630_Hz,
             R161.f_800_Hz,
             R161.f1000_Hz,
             R161.f1250_Hz,
             R161.f1600_Hz,
             R161.f2000_Hz,
             R161.f2500_Hz,
             R161.f3150_Hz,
             R161.f4000_Hz,
             R161.f5000_Hz,
             R161.f6300_Hz,
             R161.f8000_Hz,
             R161.f10000_Hz
           });

        // Band edges of this version's R21 and R161 grids (314 CurveTypes): the first band starts at 0, the
        // last one is open-ended, the others meet at the grid's cross frequencies
        internal static int[] R21_CrossFrequencies = CrossFrequencies(Enum.GetValues(typeof(R21Cross)).Cast<R21Cross>().Select(R21Cross2Frequency));

        /// <summary>
        /// Band edges for the 161-point grid, built the same way as the R21 list. The curve
        /// converter uses them when the curve it fills has 161-point resolution.
        /// </summary>
        private static int[] R161_CrossFrequencies = CrossFrequencies(Enum.GetValues(typeof(R161Cross)).Cast<R161Cross>().Select(R161Cross2Frequency));

        /// <summary>
        /// Keeps the interior edges and replaces the first and last by 0 and int.MaxValue, so the
        /// length does not change. For example, edges a, b, c, d become 0, b, c, MaxValue. Every
        /// frequency below b then falls into the first band, and every frequency at or above c
        /// falls into the last band.
        /// </summary>
        private static int[] CrossFrequencies(IEnumerable<int> edges)
        {
            var inner = edges.ToArray();
            return new[] { 0 }.Concat(inner.Skip(1).Take(inner.Length - 2)).Concat(new[] { int.MaxValue }).ToArray();
        }

        #region Conversions from Noah (360) to Rem

        /// <summary>
        /// Builds an Action whose Record holds every valid curve of the session. It returns null
        /// when the public data is not one of the recognized session types. Entries are keyed by
        /// their index in the session's arrays, and later steps look them up by that key to attach
        /// REIR curves, targets and fitting blobs. The order of the steps therefore matters: REAR
        /// entries must exist before REIR, targets and fitting details are processed.
        /// </summary>
        public static IAction FromNoah(NoahAction noahAction)
        {
            Record record = new Record(null);
            Creator creator = Creator.Other;

            // For module 9651 at format 200.8, the public data is XML text. It is deserialized
            // into the XML session type and then cast to a 200.7 session. That session replaces
            // PublicData, so the type tests below handle it like any stored 200.7 session.
            if (noahAction.ActionData.ModuleId == 9651 && noahAction.ActionData.Format == 200 && noahAction.ActionData.FormatExt == 8)
            {
                RemHit.Rem200_7XML.RemSession remSession7XML = GenericXmlSerializer.XmlStringToObject<RemHit.Rem200_7XML.RemSession>(((XmlMeasurementData)noahAction.PublicData).XmlData);

                OdsTrace.Instance.WriteVerbose(string.Format("RemConverters.FromNoah XML Data version {0} received", remSession7XML.XmlDataVersion));
                noahAction.PublicData = (RemHit.Rem200_7.RemSession)remSession7XML;
            }

            // Will hold the upgraded 200.8 session; it stays null when the public data matches
            // none of the types tested below.
            RemHit.Rem200_8.RemSession remSession = null;

            // These 200.x types are all cast to the 200 base session, so the final branch would
            // also match them. Testing them first is what tags them ZalriVio instead of deriving
            // the creator from the module id.
            if (noahAction.PublicData is RemHit.Rem200_8.RemSession ||
                noahAction.PublicData is RemHit.Rem200_7.RemSession ||
                noahAction.PublicData is RemHit.Rem200_6.RemSession ||
                noahAction.PublicData is RemHit.Rem200_5.RemSession ||
                noahAction.PublicData is RemHit.Rem200_4.RemSession ||
                noahAction.PublicData is RemHit.Rem200_3.RemSession ||
                noahAction.PublicData is RemHit.Rem200_2.RemSession ||
                noahAction.PublicData is RemHit.Rem200_1.RemSession)
            {
                // Every accepted session is upgraded to the 200.8 layout, and its fitting details
                // are then upgraded in place on that session.
                remSession = RemHit.Rem200_8.RemSession.FromFormat200_X((RemHit.Rem200.RemSession) noahAction.PublicData);
                creator = Creator.ZalriVio;
                Converter.UpgradeFittingDetailsFromFormat200_X(remSession);
            }
            else if (noahAction.PublicData is Aurical_Rem200_4.RemSession)
            {
                // The other program's 200.4 layout is not in the tree: its alias names the standard
                // 200.4 session, which is upgraded as it is.
                remSession = RemHit.Rem200_8.RemSession.FromFormat200_X((Aurical_Rem200_4.RemSession) noahAction.PublicData);
                creator = Creator.AuricalREM;
            }
            else if (noahAction.PublicData is RemHit.Rem200.RemSession)
            {
                // A plain 200 session comes from another program, which is identified from
                // ModuleId.
                remSession = RemHit.Rem200_8.RemSession.FromFormat200_X((RemHit.Rem200.RemSession) noahAction.PublicData);

                // The high 16 bits hold the family and the low 16 bits the module. When the
                // module's hundreds equal the family, only its last two digits are kept. For
                // example, ModuleId = (22 << 16) | 2223 gives family 22 and module 2223; 2223 /
                // 100 = 22, so the module becomes 23 and the creator is Affinity.
                int modulefamilyid = (noahAction.ActionData.ModuleId & unchecked((int)0xFFFF0000)) >> 16;
                int moduleid = noahAction.ActionData.ModuleId & 0X0000FFFF;
                if (moduleid/100 == modulefamilyid)
                    moduleid %= 100;

                if (modulefamilyid == 22 && moduleid == 23)
                    creator = Creator.Affinity;
                else if (modulefamilyid == 6 && moduleid == 1)
                    creator = Creator.Unity;
                else
                    creator = Creator.Other;
            }

            // No recognized session type was found, so there is nothing to convert.
            if (remSession == null)
            {
                return null;
            }

            // Only one REUR and one REOR are kept, each under key 0. ReigFromNoah later reads the
            // Reur entry back from key 0.
            if (remSession.REUR.IsValid())
            {
                record[TestType.Reur].Add(0, FromNoah(remSession.REUR, remSession.ReurExtension, creator));
            }

            if (remSession.REOR.IsValid())
            {
                record[TestType.Reor].Add(0, FromNoah(remSession.REOR, remSession.ReorExtension, creator));
            }

            // Stays true unless some valid target, at any index up to the largest of the three
            // target counts, uses a coupler type other than E5Other or E5Max. For example, one
            // valid target with E3A makes it false. REAR curves measured on the RE coupler are
            // then dropped, and E5Max targets are ignored.
            bool useCount4 = true;

            int rearCount = remSession.AllTargets.Count;
            if (remSession.SplTargets.Count > rearCount) rearCount = remSession.SplTargets.Count;
            if (remSession.AidedGainTargets.Count > rearCount) rearCount = remSession.AidedGainTargets.Count;
            for (int i = 0; i < rearCount; i++)
            {
                if (remSession.AllTargets[i].IsValid() &&
                    (remSession.AllTargets[i].CouplerType != TCouplerType.E5Other) &&
                    (remSession.AllTargets[i].CouplerType != TCouplerType.E5Max))
                {
                    useCount4 = false;
                }
            }

            // "normal" rears (REAR)
            for (int i = 0; i < remSession.REAR.Count; i++)
            {
                // A REAR is imported if it was measured in the ear, or if it was measured on the
                // coupler while every target uses E5Other or E5Max.
                if (remSession.REAR[i].IsValid() && (remSession.REAR[i].MeasCond.UseRECoupler == TNoahBool.False || useCount4))
                {
                    // The entry goes under key i, but its ID comes from the extension's Id. ToNoah
                    // writes it back at the slot given by that ID.
                    RecordEntry entry = FromNoah(remSession.REAR[i], remSession.RearExtension[i], creator, remSession.RearRefMicDynamicCurves[i]);
                    record[TestType.Rear].Add(i, entry);
                }
            }

            // reig groups
            int reigCount = remSession.REIR.Count;
            // Each valid REIR either becomes its own Rear entry or is merged into an existing Rear
            // entry as its Reig curve.
            for (int i = 0; i < reigCount; i++)
            {
                if (remSession.REIR[i].IsValid())
                {
                    // Only non-ZalriVio sessions with no REAR at all and a hole-free REIR get a
                    // separate entry. That entry holds only the Reig curve, under the REIR's
                    // index, so it cannot collide with a REAR key.
                    if (ShouldWeCreateReirEntry(creator, remSession.REIR[i], remSession.REAR))
                    {
                        RecordEntry recordREAR = FromNoah(remSession.REIR[i], i, creator);
                        record[TestType.Rear].Add(i, recordREAR);
                    }
                    else
                    {
                        // The first Reur entry is passed along, or null if none was imported. It
                        // lets REIR data that is not tagged as Reig be corrected against it.
                        ReigFromNoah(remSession.REIR[i],
                                     record[TestType.Rear],
                                     record[TestType.Reur].Count > 0 ? record[TestType.Reur][0] : null,
                                     remSession.REAR, i, creator);
                    }
                }
            }

            // couplers
            if (remSession.RECoupler.IsValid())
            {
                // The coupler measurement is split into two entries, the coupler curve and the
                // real-ear curve. Each comes back null when it holds no values.
                RecordEntry couplerRecord = null;
                RecordEntry realEarRecord = null;
                FromNoah(remSession.RECoupler, remSession.RECouplerExtension,out couplerRecord, out realEarRecord);

                if (couplerRecord != null)
                {
                    // Stored coupler values are in E5Max terms. They are converted to the
                    // session's RECD coupler type before being kept under key 1, and ToNoah
                    // converts key 1 back to E5Max. Convert writes into the entry it is given.
                    couplerRecord = Convert(couplerRecord, TCouplerType.E5Max, remSession.RecdCouplerType);
                    record[TestType.RecordedCoupler].Add(1, couplerRecord);
                }

                if (realEarRecord != null)
                {
                    // The real-ear part of the coupler measurement is kept under key 0, next to
                    // the coupler curve under key 1.
                    record[TestType.RecordedCoupler].Add(0, realEarRecord);
                }

                record.ManualEnteredRecd = remSession.ManualEnteredRecd;
                record.CouplerCurveCouplerType = remSession.RecdCouplerType;
                
                record.CouplerCurveCouplerAdapter = remSession.RecdCouplerAdapter;
                record.Earpiece = remSession.RecdEarpiece;

                record.CouplerCurveMeasurementDate = remSession.RecdCouplerMeasurementTime.DateAndTime;
                
                record.RecdSoundPresenter = remSession.RecdSoundPresenter;
                record.RecdSoundPresenterId = remSession.RecdSoundPresenterId;
            }

            // Recd
            record.AppliedRecd = remSession.AppliedRecd != TAppliedRecd.None
                                    ? new AppliedRecdType(remSession.AppliedRecd, remSession.AppliedRecdName)
                                    : new AppliedRecdType(TAppliedRecd.RecordedEarImpedance);

            if (remSession.AppliedRECDCurve.IsValid() && remSession.AppliedRECDCurve != null)
            {
                // The applied RECD points are binned onto a 161-point curve as output levels,
                // averaged rather than power-summed, with no gain curve.
                record.AppliedRecdCurve = new Curve(Resolution.Type161);
                FromNoah(remSession.AppliedRECDCurve, record.AppliedRecdCurve, null, false);
            }

            if (remSession.TubeCalibration != null &&  remSession.TubeCalibration.TubeCalibrationCurve != null)
            {
                // Tube calibration points are binned the same way, as averaged levels on a
                // 161-point curve. Its date and level are copied only when the curve exists.
                record.TubeCalibrationCurve = new Curve(Resolution.Type161);
                FromNoah(remSession.TubeCalibration.TubeCalibrationCurve, record.TubeCalibrationCurve, null, false);
                record.TubeCalibrationDate = remSession.TubeCalibration.TubeCalibrationTime.DateAndTime;
                record.TubeCalibrationLevel = remSession.TubeCalibration.TubeCalibrationLevel;
            }

            // Recomputes the same largest target count used for the useCount4 scan.
            rearCount = remSession.AllTargets.Count;
            if (remSession.SplTargets.Count > rearCount) rearCount = remSession.SplTargets.Count;
            if (remSession.AidedGainTargets.Count > rearCount) rearCount = remSession.AidedGainTargets.Count;

            for (int i = 0; i < rearCount; i++)
            {
                // A target index is imported if its target is valid and uses E5Other, or uses
                // E5Max while useCount4 holds, or if its SPL or aided-gain target is valid.
                if ((remSession.AllTargets[i].IsValid() &&
                        ((remSession.AllTargets[i].CouplerType == TCouplerType.E5Other) ||
                         (useCount4 && (remSession.AllTargets[i].CouplerType == TCouplerType.E5Max))))
                            ||
                         remSession.SplTargets[i].IsValid() || remSession.AidedGainTargets[i].IsValid())
                {
                    int matchingRearID = -1;

                    // ZalriVio sessions keep targets aligned by index with their REAR. For other
                    // creators, a target goes to the first REAR with the same signal level. A
                    // target with no match (-1) or no imported Rear entry is dropped.
                    if (creator == Creator.ZalriVio)
                    {
                        matchingRearID = i;
                    }
                    else
                    {
                        matchingRearID = FindMatchForTarget(remSession.AllTargets[i], remSession.REAR);
                    }

                    RecordEntry rear;
                    if (record[TestType.Rear].TryGetValue(matchingRearID, out rear))
                    {
                        FromNoah(rear, remSession.AllTargets[i], remSession.SplTargets[i], remSession.AidedGainTargets[i],Resolution.Type21, creator);
                    }

                }
            }

            // noise reduction curve
            for (int i = 0; i < remSession.NoiseReduction.Count; i++)
            {
                // Each valid noise-reduction curve becomes an entry under its own index.
                if (remSession.NoiseReduction[i].IsValid())
                {
                    record[TestType.NoiseReduction].Add(i, FromNoah(remSession.NoiseReduction[i], creator));
                }
            }

            // freely styled curves
            for (int i = 0; i < remSession.FreeStyle.Count; i++)
            {
                if (remSession.FreeStyle[i].IsValid())
                {
                    // The freestyle item serves both as the dynamic-curve extension and, through
                    // FreqMeas, as the measurement.
                    record[TestType.FreelyStyled].Add(i, FromNoah(remSession.FreeStyle[i].FreqMeas, remSession.FreeStyle[i], creator, remSession.FreestyleRefMicDynamicCurves[i]));
                }
            }

            // reur
            AppliedReurType appliedReurType = new AppliedReurType(remSession.AppliedReur, remSession.AppliedReurName);
            // A session with no applied REUR records it as Optional.
            record.AppliedReur = remSession.AppliedReur == TAppliedReur.None ? new AppliedReurType(TAppliedReur.Optional) : appliedReurType;

            // A valid fitting blob is attached to the REAR entry with the same key, and is skipped
            // when there is no such entry.
            int fittingDetailsCount = remSession.FittingRuleSettings.Count;
            for (int i = 0; i < fittingDetailsCount; i++)
            {
                // The blob's Object is cast to ICloneable, so a stored object of any other type
                // makes this cast throw.
                TBlob200 fitting = remSession.FittingRuleSettings[i];
                RecordEntry fittingRear;
                if (fitting.IsValid() && record[TestType.Rear].TryGetValue(i, out fittingRear))
                {
                    fittingRear.FittingDetails = (ICloneable)fitting.Object;
                }
            }

            if (remSession.AppliedREUGCurve.IsValid() && remSession.AppliedREUGCurve != null)
            {
                // The applied REUG curve is binned onto a 21-point curve as averaged levels.
                record.AppliedReugCurve = new Curve(Resolution.Type21);
                FromNoah(remSession.AppliedREUGCurve, record.AppliedReugCurve, null, false);
            }

            record.StimulusCorrection = FromNoah(remSession.StimulusCorrection);
            record.RefMicCalibrationDate = remSession.ReferenceMicCalibrationDate;
            record.MachineName = remSession.MachineName;

            // The original ActionData is kept unchanged; only the payload is replaced by the
            // Record.
            return new Action(noahAction.ActionData, record);
        }

        /// <summary>
        /// Splits the coupler measurement into a coupler curve, taken from each point's Input, and
        /// a real-ear curve, taken from its Output. Both are 161-point curves, but values are
        /// written only at the chosen reference frequencies. A curve left empty makes its out
        /// parameter null, and the caller then skips storing it.
        /// </summary>
        private static void FromNoah(TRECMeas noahCurve, RemCurveExtension noahExtension, out RecordEntry couplerRecord, out RecordEntry realEarRecord)
        {
            // IDs 1 and 0 match the keys under which the caller stores the coupler and real-ear
            // entries.
            couplerRecord = new RecordEntry(1, Resolution.Type161, Resolution.Type21, noahExtension.Timestamp.DateAndTime, FittingMode.None);
            realEarRecord = new RecordEntry(0, Resolution.Type161, Resolution.Type21, noahExtension.Timestamp.DateAndTime, FittingMode.None);

            CBCurve coupler = couplerRecord.Measurement[StorageCurveType.Coupler161].cB;
            CBCurve ecurve = realEarRecord.Measurement[StorageCurveType.Recd161].cB;

            ReadOnlyCollection<R161> referenceFrequencies = GetReferenceFrequencies(noahCurve.RECDCrv);

            int count = noahCurve.RECDCrv.Count;
            for (int i = 0; i < referenceFrequencies.Count; i++)
            {
                R161 key = referenceFrequencies[i];

                // A band reaches from the geometric mean with the previous reference frequency to
                // the geometric mean with the next. For example, neighbors at 1000 and 1250 give
                // an edge of (int)sqrt(1250000) = 1118. The first band starts at 0 and the last is
                // open-ended, so points outside the grid are folded into the end bands.
                int lowFrequency = i < 1 ? 0 : (int)Math.Sqrt(r161Values[referenceFrequencies[i - 1]] * r161Values[key]);
                int highFrequency = i + 1 >= referenceFrequencies.Count ? int.MaxValue : (int)Math.Sqrt(r161Values[key] * r161Values[referenceFrequencies[i + 1]]);

                int couplerValue;
                int realEarValue;

                // The whole RECD curve is scanned once per band, so the cost grows with bands
                // times points.
                ValueOfRange(lowFrequency, highFrequency, noahCurve, out couplerValue, out realEarValue, count);

                coupler[key] = couplerValue;
                ecurve[key] = realEarValue;
            }

            if (coupler.IsEmpty)
            {
                couplerRecord = null;
            }
            else
            {
                FromNoah(noahExtension, couplerRecord);
            }

            if (ecurve.IsEmpty)
            {
                realEarRecord = null;
            }
            else
            {
                FromNoah(noahExtension, realEarRecord);
            }
        }

        /// <summary>
        /// Picks the 21-point grid when the curve carries every one of its frequencies. Otherwise
        /// it picks the 20 points from 125 Hz, and any 100 Hz data then falls into the 125 Hz band
        /// because the first band starts at 0.
        /// </summary>
        private static ReadOnlyCollection<R161> GetReferenceFrequencies<T>(IArray<T> noahCurve)
        {
            if (CurveContainsFrequencies(noahCurve, FullR21))
            {
                return FullR21;
            }

            if (CurveContainsFrequencies(noahCurve, MinimumR21))
            {
                return FullR21;
            }

            return AudiometricFrequencies;
        }

        /// <summary>
        /// A curve with fewer points than the grid is rejected at once. Otherwise every grid
        /// frequency must match some point's frequency exactly, as an integer.
        /// </summary>
        private static bool CurveContainsFrequencies<T>(IArray<T> noahCurve, ReadOnlyCollection<R161> refCurve)
        {
            if (noahCurve.Count < refCurve.Count)
            {
                return false;
            }

            foreach (var key in refCurve)
            {
                if (!CurveContainsFrequency(noahCurve, r161Values[key]))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool CurveContainsFrequency<T>(IArray<T> noahCurve, int refFreq)
        {
            int length = noahCurve.Count;

            for (int j = 0; j < length; j++)
            {
                if (Getfrequency(noahCurve[j]) == refFreq)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The element is boxed to object so it can be cast to the concrete point type. Any type
        /// other than the two point types throws ArgumentException.
        /// </summary>
        private static int Getfrequency<T>(T element)
        {
            object obj = element;
            if (element is RemHit.Rem200.TTargetPoint)
            {
                return ((RemHit.Rem200.TTargetPoint) obj).TargetFreq;
            }
            if (element is TFreqMeasPoint)
            {
                return ((TFreqMeasPoint) obj).Freq;
            }
            throw new ArgumentException("Only TTargetPoint and TFreqMeasPoint supported");
        }

        /// <summary>
        /// Sums the power of all non-null points whose frequency lies in [low, high) and converts
        /// the sum back to cB, separately for Input (coupler) and Output (real ear). For example,
        /// two points at 600 cB give 2·10^6, which is 630 cB. A band with no valid points gets the
        /// null value.
        /// </summary>
        private static void ValueOfRange(int frequencyLow, int frequencyHigh, TRECMeas noahCurve, out int couplerValue, out int realEarValue, int count)
        {
            double couplerEnergy = 0;
            double realEarEnergy = 0;

            for (int i = 0; i < count; i++)
            {
                TFreqMeasPoint point = noahCurve.RECDCrv[i];

                if (frequencyLow <= point.Freq && point.Freq < frequencyHigh)
                {
                    if (point.Input != TFreqMeasPoint.NullValue)
                    {
                        couplerEnergy += From_cB(point.Input);
                    }

                    if (point.Output != TFreqMeasPoint.NullValue)
                    {
                        realEarEnergy += From_cB(point.Output);
                    }
                }
            }

            couplerValue = couplerEnergy > 0 ? To_cB(couplerEnergy) : TFreqMeasPoint.NullValue;
            realEarValue = realEarEnergy > 0 ? To_cB(realEarEnergy) : TFreqMeasPoint.NullValue;
        }

        /// <summary>
        /// Sums target gains in [low, high) in the power domain, like the RECD version. A band with
        /// no valid gain is written as TFreqMeasPoint.NullValue.
        /// </summary>
        private static void ValueOfRange(int frequencyLow, int frequencyHigh, TTargetPoint24 noahCurve, out int value)
        {
            double energy = 0;

            foreach (TTargetPoint point in noahCurve)
            {
                if (frequencyLow <= point.TargetFreq && point.TargetFreq < frequencyHigh)
                {
                    if (point.TargetGain != TTargetPoint.NullValue)
                    {
                        energy += From_cB(point.TargetGain);
                    }
                }
            }

            value = energy > 0 ? To_cB(energy) : TFreqMeasPoint.NullValue;
        }

        private static int To_cB(double power)
        {
            // Converts power to cB: 100 per decade, rounded half away from zero. For example,
            // power 2 gives 30.10, which becomes 30.
            return (int)Math.Round(100 * Math.Log10(power), MidpointRounding.AwayFromZero);
        }

        private static double From_cB(int level)
        {
            // The inverse of To_cB: 600 cB gives 10^6.
            return Math.Pow(10, level / 100.0);
        }

        /// <summary>
        /// Returns the list position of the first entry with the given ID, not the ID itself, or -1
        /// when no entry matches.
        /// </summary>
        private static int FindRearId(int rearID, List<RecordEntry> rear)
        {
            for (int i = 0; i < rear.Count; i++)
            {
                if (rear[i].ID == rearID)
                {
                    return i;
                }
            }
            return -1;
        }

        private static bool ShouldWeCreateReirEntry(Creator creator, TFreqMeas reirMeasurement, BriteMex.Data.RemHit.Rem200.TFreqMeas5 rearMeasurements)
        {
            // True only for non-ZalriVio sessions that have no REAR, and whose REIR curve has
            // points and does not allow holes.
            return creator != Creator.ZalriVio
                && rearMeasurements.Count == 0
                    && reirMeasurement.FreqCrv.Count > 0
                        && !reirMeasurement.FreqCrv.AllowHoles;
        }

        /// <summary>
        /// Merges a REIR curve into a Rear entry's Reig curve as gain values. ZalriVio sessions use
        /// the same index; this goes through the Dictionary indexer, which throws
        /// KeyNotFoundException when no Rear entry was imported at that key. Other creators find
        /// the REAR by its measurement conditions.
        /// </summary>
        private static void ReigFromNoah(TFreqMeas reirMeasurement, Dictionary<int, RecordEntry> aidedEntries, RecordEntry reur, BriteMex.Data.RemHit.Rem200.TFreqMeas5 noahRears, int index, Creator creator)
        {
            int reirIndex;

            if (creator == Creator.ZalriVio)
            {
                reirIndex = index;
                FromNoah(aidedEntries[reirIndex].Measurement[StorageCurveType.Reig161], reirMeasurement, creator);// Noah reig curve has the same resolution as Rem's aided curve
            }
            else
            {
                reirIndex = ReigFromNoah_Helper(reirMeasurement, aidedEntries, reur, noahRears, index, creator);
            }
        }

        /// <summary>
        /// Finds the REAR whose measurement conditions match the REIR and writes the REIR into that
        /// Rear entry's Reig curve. The match is a REAR index, which is also the Rear entry's key,
        /// so the indexer needs that entry to exist. A result of -1 leaves every entry untouched.
        /// </summary>
        private static int ReigFromNoah_Helper(TFreqMeas reirMeasurement, Dictionary<int, RecordEntry> recordEntries, RecordEntry reur, BriteMex.Data.RemHit.Rem200.TFreqMeas5 noahRears, int index, Creator creator)
        {
            int match = FindMatch(noahRears, reirMeasurement.MeasCond, index);

            if (match >= 0)
            {
                // Noah reig curve has the same resolution as Rem's aided curve
                FromNoahWithCorrection(recordEntries[match].Measurement[StorageCurveType.Reig161], reirMeasurement, creator, reur);
            }
            
            return match;
        }


        /// <summary>
        /// Prefers the REAR at the REIR's own index when its conditions match. Otherwise it takes
        /// the first matching REAR from the start, and returns -1 when none matches.
        /// </summary>
        private static int FindMatch(BriteMex.Data.RemHit.Rem200.TFreqMeas5 noahRears, TRHMeasCond reirMeasCond, int reirIndex)
        {
            int reirCount = noahRears.Count;
            if (reirIndex < reirCount && CompareRemMeasurementConditions(noahRears[reirIndex].MeasCond, reirMeasCond))
            {
                return reirIndex;
            }

            for (int i = 0; i < reirCount; i++)
            {
                if (CompareRemMeasurementConditions(noahRears[i].MeasCond, reirMeasCond))
                {
                    return i;
                }
            }
            return -1;
        }
        

        private static bool CompareRemMeasurementConditions(TRHMeasCond measCond1, TRHMeasCond measCond2)
        {
            // Conditions match when mode, signal type, level, frequency and output are all equal.
            // The measurement kind and the coupler flag are not compared.
            if (measCond1.MeasMode == measCond2.MeasMode &&
                measCond1.SignalType == measCond2.SignalType &&
                measCond1.SignalLevel == measCond2.SignalLevel &&
                measCond1.SignalFreq == measCond2.SignalFreq &&
                measCond1.SignalOutput == measCond2.SignalOutput)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches only on signal level and returns the lowest REAR index with that level. Several
        /// REARs at the same level all attract their targets to the first one.
        /// </summary>
        private static int FindMatchForTarget(TTargetCurve target, BriteMex.Data.RemHit.Rem200.TFreqMeas5 noahRears)
        {
            int reirCount = noahRears.Count;
            for (int i = 0; i < reirCount; i++)
            {
                if (target.SignalLevel == noahRears[i].MeasCond.SignalLevel)
                {
                    return i;
                }
            }
            return -1;

        }

        /// <summary>
        /// Fills the Reig curve from the REIR points first. If the REIR is not tagged as a Reig
        /// measurement and a Reur entry exists, CalculateREIG is then given the Reur curve and this
        /// curve, with this curve also as the output, so its result replaces the curve in place.
        /// </summary>
        private static void FromNoahWithCorrection(Curve reigCurve, TFreqMeas tFreqMeas, Creator creator, RecordEntry reur)
        {
            FromNoah(reigCurve, tFreqMeas, creator);

            if (tFreqMeas.MeasCond.Measurement != TMeasurement.Reig && reur != null)
            {
                SubtractCurves.CalculateREIG(reur.Measurement[StorageCurveType.Reur161], reigCurve, reigCurve);
            }
        }

        private static void FromNoah(Curve curve, TFreqMeas tFreqMeas, Creator creator)
        {
            // Only Affinity data is averaged within a band; the other creators' points are
            // power-summed. The REIR points are written to the gain side.
            bool levelIsOutLevel = true;
            if (creator == Creator.Affinity)
            {
                levelIsOutLevel = false;
            }

            FromNoah(tFreqMeas.FreqCrv, null, curve, levelIsOutLevel);
        }

        /// <summary>
        /// Copies the target curves of one index into a Rear entry and initializes its public
        /// fitting details from the insertion-gain target.
        /// </summary>
        private static void FromNoah(RecordEntry record, TTargetCurve igTargetCurve, TTargetPoint24 splTargetCurve, TTargetPoint24 agTargetCurve, Resolution curveResolution, Creator creator)
        {
            bool levelIsOutLevel = true;
            if (creator == Creator.Affinity )
            {
                levelIsOutLevel = false;
            }

            record.FittingDetailsPublic.InitializeFrom(igTargetCurve);
            // Code 2002 is remapped to SpeechTherapyAid before the rule check below.
            if (record.FittingDetailsPublic.ManufCode == (TManufCode)2002) // Known bad value
            {
                record.FittingDetailsPublic.ManufCode = TManufCode.SpeechTherapyAid;
            }

            // Manufacturer-specific fitting rules are cleared to NullCode, except for the
            // ChambersWireless code with device type 4. That pair is the one ToNoah writes into
            // measurement conditions.
            if (record.FittingDetailsPublic.FittingRule >= TFittingRule.ManufacturerFirst)
                if (!(record.FittingDetailsPublic.ManufCode == TManufCode.ChambersWireless &&
                      record.FittingDetailsPublic.DevTypeCode == 4))
                    record.FittingDetailsPublic.FittingRule = (TFittingRule) TRHBase.NullCode;
            
            record.PresentedLevel = igTargetCurve.SignalLevel;

            record.FittingDetailsPublic.CouplerType = igTargetCurve.CouplerType;

            // The three target kinds are stored as separate curves at the reference frequencies,
            // each band being the power sum of its target points.
            TargetFromNoah(igTargetCurve.Target, record.Measurement[StorageCurveType.ITarget161], curveResolution, levelIsOutLevel);
            TargetFromNoah(splTargetCurve, record.Measurement[StorageCurveType.SPLTarget161], curveResolution, levelIsOutLevel);
            TargetFromNoah(agTargetCurve, record.Measurement[StorageCurveType.AGTarget161], curveResolution, levelIsOutLevel);
        }

        /// <summary>
        /// Uses the same banding as the RECD conversion. Reference frequencies are chosen from the
        /// target's own points, band edges are geometric means between neighbors, and values are
        /// power-summed.
        /// </summary>
        private static void TargetFromNoah(TTargetPoint24 source, Curve targetGainCurve, Resolution curveResolution, bool preserveEnergy)
        {
            ReadOnlyCollection<R161> referenceFrequencies = GetReferenceFrequencies(source);

            for (int i = 0; i < referenceFrequencies.Count; i++)
            {
                R161 key = referenceFrequencies[i];
                int lowFrequency = i < 1 ? 0 : (int)Math.Sqrt(r161Values[referenceFrequencies[i - 1]] * r161Values[key]);
                int highFrequency = i + 1 >= referenceFrequencies.Count ? int.MaxValue : (int)Math.Sqrt(r161Values[key] * r161Values[referenceFrequencies[i + 1]]);

                int value;
                ValueOfRange(lowFrequency, highFrequency, source, out value);
                targetGainCurve.cB[key] = value;
            }
        }

        /// <summary>
        /// Builds a measurement entry. Output levels go to the Recd161 slot and gains to the
        /// Rear161 slot, which ToNoah reads back as the output and gain curves. Averaging replaces
        /// power summing for Affinity, and for AuricalREM and ZalriVio speech-mode data. ToNoah
        /// writes speech mode for white noise, pink noise and speech signals.
        /// </summary>
        private static RecordEntry FromNoah(TFreqMeas tFreqMeas, BriteMex.Data.RemHit.Rem200_1.TDynamicCurve remCurveExtension, Creator creator, TRefMicDynamicCurve refMicDynamicCurve = null)
        {
            bool levelIsOutLevel = true;
            if (creator == Creator.Affinity )
            {
                levelIsOutLevel = false;
            }
            else if (creator == Creator.AuricalREM)
            {
                if (((TRHBase) tFreqMeas).MeasCond.MeasMode == TMeasMode.Speech)
                {
                    levelIsOutLevel = false;
                }
            }

            if (creator == Creator.ZalriVio && ((TRHBase)tFreqMeas).MeasCond.MeasMode == TMeasMode.Speech)
            {
                levelIsOutLevel = false;
            }

            Resolution resolution = Resolution.Type21;
            // The resolution follows the dynamic extension: 161 points there means a 161-point
            // entry, and anything else means 21 points.
            if (remCurveExtension.R161Curve.Count == 161)
            {
                resolution = Resolution.Type161;
            }

            RecordEntry record = new RecordEntry(remCurveExtension.Id, resolution, Resolution.Type161, remCurveExtension.Timestamp.DateAndTime, FittingMode.None);
            Curve recd = record.Measurement[StorageCurveType.Recd161];
            Curve rear = record.Measurement[StorageCurveType.Rear161];
            // For Affinity no gain curve is filled, so only output levels are imported.
            if (creator == Creator.Affinity)
            {
                rear = null;
            }
            FromNoah(tFreqMeas.FreqCrv, recd, rear, levelIsOutLevel);
            SetRecordProperties(((TRHBase)tFreqMeas).MeasCond, creator, record);
            FromNoah(remCurveExtension, record);

            // The dynamic curve must hold at least as many points as the entry's grid has keys,
            // since one point is read per key.
            IList dynamicCurve = resolution != Resolution.Type21 ? remCurveExtension.R161Curve : remCurveExtension.R21Curve;
            if (dynamicCurve != null)
            {
                FromNoah(dynamicCurve, record.Measurement[StorageCurveType.DynaPeak], record.Measurement[StorageCurveType.DynaMax], record.Measurement[StorageCurveType.DynaMin]);
            }

            if (refMicDynamicCurve != null)
            {
                dynamicCurve = resolution != Resolution.Type21 ? refMicDynamicCurve.RefMicDynamicR161Curve : refMicDynamicCurve.RefMicDynamicR21Curve;
                if (dynamicCurve != null)
                {
                    // Reference-mic dynamics have no peak. Their Low values go to RefMicDynaPeak
                    // and their High values to RefMicDynaMin, which is the same mapping ToNoah
                    // writes back.
                    FromNoah(dynamicCurve, null, record.Measurement[StorageCurveType.RefMicDynaPeak], record.Measurement[StorageCurveType.RefMicDynaMin]);
                }
            }
            return record;
        }

        /// <summary>
        /// Builds a Rear entry that holds only an averaged Reig gain curve. It is used for a REIR
        /// with no REAR to attach to, so its timestamp is the import time.
        /// </summary>
        private static RecordEntry FromNoah(TFreqMeas tFreqMeas, int id, Creator creator)
        {
            RecordEntry record = new RecordEntry(id, Resolution.Type21, Resolution.Type161, DateTime.Now);

            Curve curveReig = record.Measurement[StorageCurveType.Reig161];
            FromNoah(tFreqMeas.FreqCrv, null, curveReig, false);
            SetRecordProperties(((TRHBase)tFreqMeas).MeasCond, creator, record);
            return record;
        }

        private static void SetRecordProperties(TRHMeasCond MeasCon, Creator creator, RecordEntry record)
        {
            record.PresentedLevel = MeasCon.SignalLevel;
            record.SignalType = FromNoah(MeasCon.SignalType, creator);
            record.FittingMode = MeasCon.UseRECoupler == TNoahBool.True ? FittingMode.Coupler : FittingMode.None;
            // Only Automatic_Speech_ENV maps to the Automatic spectrum type; every other
            // measurement maps to Peak.
            record.ASS_Type = MeasCon.Measurement == TMeasurement.Automatic_Speech_ENV ? SpectrumType.Automatic : SpectrumType.Peak;
        }

        private static void FromNoah(BriteMex.Data.RemHit.Rem200_1.RemCurveExtension remCurveExtension, RecordEntry record)
        {
            record.File = remCurveExtension.StimulusFile;
            record.MeasuredLevel = remCurveExtension.MeasuredLevel;
            record.SnapShot = FromNoah(remCurveExtension.SnapShot);
            record.UserComment = remCurveExtension.CurveUserComment;

            // Noah stores SII multiplied by 1000, so 456 becomes 0.456. The null code maps to
            // NullCodeDouble.
            if (remCurveExtension.SII != TRHBase.NullCode)
            {
                record.SII = remCurveExtension.SII/1000.0;
            }
            else
            {
                record.SII = TRHBase.NullCodeDouble;
            }
        }

        private static bool FromNoah(TBool noahBool)
        {
            // Only TBool.True maps to true; every other value maps to false.
            if (noahBool == TBool.True)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Imports a noise-reduction curve. Output levels go to the NoiseReduction curve and gains
        /// to NRRef, averaged for Affinity and power-summed otherwise.
        /// </summary>
        private static RecordEntry FromNoah(CurveWithExtension curveWithExtension, Creator creator)
        {
            bool levelIsOutLevel = true;
            if (creator == Creator.Affinity)
            {
                levelIsOutLevel = false;
            }

            RecordEntry record = new RecordEntry(curveWithExtension.Id, Resolution.Type21, Resolution.Type161, curveWithExtension.Timestamp.DateAndTime, FittingMode.None);

            FromNoah(curveWithExtension.FreqMeas.FreqCrv, record.Measurement[StorageCurveType.NoiseReduction], record.Measurement[StorageCurveType.NRRef], levelIsOutLevel);
            SetRecordProperties(((TRHBase)curveWithExtension.FreqMeas).MeasCond, creator, record);
            FromNoah(curveWithExtension, record);
            return record;
        }

        /// <summary>
        /// Walks the grid keys of percentile1's resolution in order, one dynamic point per key.
        /// Peak goes to peakCurve when given, Low to percentile70 and High to percentile1.
        /// </summary>
        private static void FromNoah(IList dynamicCurve, Curve peakCurve, Curve percentile70, Curve percentile1)
        {
            int i = 0;
            foreach (Enum key in Enum.GetValues(CurveTypes.R2Type(percentile1.Resolution)))
            {
                TDynamicCurvePoint point = (TDynamicCurvePoint) dynamicCurve[i++];
                if (peakCurve != null)
                {
                    peakCurve.cB[key] = point.Peak;
                }
                percentile70.cB[key] = point.Low;
                percentile1.cB[key] = point.High;
            }
        }

        /// <summary>
        /// Replaced with a new instance on every call of the curve converter below, so it reflects
        /// only the most recent conversion.
        /// </summary>
        internal static IndexUpdater MyIndexUpdater { get; private set; }

        /// <summary>
        /// Bins sparse Noah points into band values. Output levels are written into splCurve and
        /// gains into gainCurve; either may be null. With preserveEnergy, points in a band are
        /// power-summed, otherwise their power is averaged. Nothing is written when both curves are
        /// null or their lengths differ. Bands with no point keep their previous values.
        /// </summary>
        internal static void FromNoah(IArray<TFreqMeasPoint> noahCurve, Curve splCurve, Curve gainCurve, bool preserveEnergy)
        {
            if (splCurve == null && gainCurve == null)
            {
                return;
            }

            if (splCurve != null && gainCurve != null && splCurve.cB.Length != gainCurve.cB.Length)
            {
                return;
            }

            // need to find center frequencies between R21/R161 and interpolate in dBspl domain
            Resolution curveResolution = splCurve != null ? splCurve.Resolution : Resolution.Type21;

            int frequencyPoints = noahCurve.Count;
            int pointIndex = 0;
            // Input values collect in realEar and Output values in coupler. They are passed to
            // SetGaiAndLevel as input and output sums.
            int[] realEar = new int[frequencyPoints];
            int[] coupler = new int[frequencyPoints];

            MyIndexUpdater = new IndexUpdater(curveResolution == Resolution.Type21 ? R21_CrossFrequencies : R161_CrossFrequencies);
            
            // The start band is derived from the first point's frequency and clamped at 0.
            int index = MyIndexUpdater.FindIndex(noahCurve[0].Freq, 0) - 1;

            int crossPoint = index < 0 ? 0 : index;

            int curveLength = splCurve != null ? splCurve.cB.Length : gainCurve.cB.Length;

            // The loop stops when the points run out, when the band index turns negative, or when
            // it passes the end of the curve.
            while (pointIndex < frequencyPoints && crossPoint >= 0 && crossPoint < curveLength)
            {
                int pointCount = 0;
                int noahFrequency = noahCurve[pointIndex].Freq;

                // Gathers consecutive points while FindIndex keeps returning the current band. The
                // inner check re-tests the count because the last point's frequency is not
                // refreshed.
                while (crossPoint == (MyIndexUpdater.FindIndex(noahFrequency, crossPoint)) && pointIndex < frequencyPoints)
                {
                    TFreqMeasPoint tfm = noahCurve[pointIndex];
                    MyIndexUpdater.Log(tfm.Freq, crossPoint);
                    coupler[pointCount] = tfm.Output;
                    realEar[pointCount] = tfm.Input;
                    pointIndex++;

                    if (pointIndex < frequencyPoints)
                    {
                        noahFrequency = noahCurve[pointIndex].Freq;
                    }
                    pointCount++;
                }

                int nextPointIndex = MyIndexUpdater.FindIndex(noahFrequency, crossPoint);
                // A negative index from FindIndex ends the outer loop through its crossPoint >= 0
                // condition.
                if (nextPointIndex < 0)
                {
                    crossPoint = nextPointIndex;
                    continue;
                }
                // The next point lies in the adjacent band, or the data has ended. Either way the
                // gathered points are combined into this single band.
                if (nextPointIndex - crossPoint == 1 || pointIndex == frequencyPoints)
                {
                    // one-to-one match or end of file reached with trailing curve points to be averaged
                    int outLevel;
                    int refLevel;

                    // The gathered count can be zero, for example after the start band was
                    // clamped. Then no value is written and only the band advances.
                    if (pointCount > 0)
                    {
                        int realEarSum = cBSummation(realEar, pointCount, preserveEnergy);
                        int couplerSum = cBSummation(coupler, pointCount, preserveEnergy);

                        SetGaiAndLevel(realEarSum, couplerSum, out outLevel, out refLevel);

                        UpdateCurves(splCurve, gainCurve, outLevel, refLevel, crossPoint);
                    }

                    crossPoint = nextPointIndex;

                    continue;
                }

                // The next point lies several bands ahead, so the first gathered value is spread
                // across the skipped bands (a level splits its energy among them, a gain keeps its value). Only index 0 is extended, so any other points
                // gathered in this band are dropped.
                int[] couplerExtended = cbExtend(coupler[0], nextPointIndex - crossPoint, preserveEnergy);
                int[] realEarExtended = cbExtend(realEar[0], nextPointIndex - crossPoint, preserveEnergy);

                int ii = 0;
                
                // ii and crossPoint advance together, so each extended value is written to its own
                // band. crossPoint is then reassigned after the loop.
                while (crossPoint < nextPointIndex && ii < couplerExtended.Length && crossPoint < curveLength)
                {
                    int outLevel;
                    int refLevel;

                    SetGaiAndLevel(realEarExtended[ii], couplerExtended[ii], out outLevel, out refLevel);

                    UpdateCurves(splCurve, gainCurve, outLevel, refLevel, crossPoint);

                    ii++;
                    crossPoint++;
                }

                // Skips to the band of the next point, whether or not every skipped band was
                // written.
                crossPoint = nextPointIndex;
            }
        }

        private static void UpdateCurves(Curve splCurve, Curve gainCurve, int outLevel, int gainLevel, int index)
        {
            if (splCurve != null)
            {
                splCurve.cB[index] = outLevel;
            }

            if (gainCurve != null)
            {
                gainCurve.cB[index] = gainLevel;
            }
        }

        /// <summary>
        /// An input sum of 0 means no input: the output is taken as a gain and no level is written.
        /// ReigToNoah writes Input 0, so a one-point REIR band reads back as gain only. A null
        /// input keeps the output as a level with no gain. Otherwise gain = output − input; for
        /// example, input 600 and output 900 give level 900 and gain 300.
        /// </summary>
        private static void SetGaiAndLevel(int inputSum, int outputSum, out int outLevel, out int gainLevel)
        {
            if (inputSum == 0)
            {
                outLevel = TFreqMeasPoint.NullValue;
                gainLevel = outputSum;
            }
            
            else if (inputSum == TFreqMeasPoint.NullValue || inputSum == 0)
            {
                outLevel = outputSum;
                gainLevel = TFreqMeasPoint.NullValue;
            }
            else
            {
                outLevel = outputSum;
                gainLevel = outputSum - inputSum;
            }
        }


        /// <summary>
        /// Returns count copies of one value. With preserveEnergy the power is divided evenly among
        /// them, otherwise the value is repeated.
        /// </summary>
        private static int[] cbExtend(int srcLevel, int count, bool preserveEnergy)
        {
            // Check arguments
            if (count < 0)
            {
                // A negative count throws; a count of zero gives an empty array.
                throw new ArgumentOutOfRangeException(string.Format("Count must be positive or zero. Is is {0}", count));
            }

            int[] result = new int[count];

            // Handle unset value
            if (srcLevel == TFreqMeasPoint.NullValue || srcLevel == 0)
            {
                for (int i = 0; i < count; i++)
                {
                    result[i] = srcLevel;
                }

                return result;
            }

            // This is 10^(level/100) as power, and the value below is 100·log10(power), truncated
            // toward zero. For example, 700 over 2 bands gives 10^7/2, which is 669.9 and becomes
            // 669.
            double power = Math.Pow(Math.Pow(10, srcLevel / 10.0 / 20.0), 2);
            if (preserveEnergy)
                power /= count;

            int value = (int)(10 * Math.Log10(Math.Sqrt(power)) * 20);

            for (int i = 0; i < count; i++)
            {
                result[i] = value;
            }

            return result;
        }

        /// <summary>
        /// Combines one band's points in the power domain. A single point is returned unchanged,
        /// with no rounding, even when it is the null value. No points give 0.
        /// </summary>
        private static int cBSummation(int[] input, int count, bool preserveEnergy)
        {
            // Check arguments
            if (count <= 0)
            {
                return 0;
            }

            if (count == 1)
            {
                return input[0];
            }

            double sum = 0;

            bool finite = false;

            for (int i = 0; i < count; i++)
            {
                if (input[i] != TFreqMeasPoint.NullValue)
                {
                    // Each non-null level becomes power 10^(level/100). Null entries add nothing.
                    sum += Math.Pow(Math.Pow(10, input[i] / 10.0 / 20.0), 2);
                    finite = true;
                }
            }

            // If every point was null, the band stays null.
            if (!finite)
            {
                return TFreqMeasPoint.NullValue;
            }

            // Averaging divides by the full count, including null entries. For example, 700 and
            // null average to 10^7/2, which is 669.
            if (!preserveEnergy)
            {
                sum /= count;
            }

            // For example, two points at 700 cB give 730 when summed (power 2·10^7) and 700 when
            // averaged. The result is truncated toward zero.
            return (int)(10 * Math.Log10(Math.Sqrt(sum)) * 20);

        }

        /// <summary>
        /// Maps Noah signal types one to one. The two national types survive only for ZalriVio
        /// sessions and become None for the others; unlisted values also become None.
        /// </summary>
        private static SignalType FromNoah(TSignalType signalType, Creator creator)
        {
            switch (signalType)
            {
                case TSignalType.Undefined:
                    {
                        return SignalType.None;
                    }

                case TSignalType.WhiteNoise:
                    {
                        return SignalType.WhiteNoise;
                    }

                case TSignalType.PinkNoise:
                    {
                        return SignalType.PinkNoise;
                    }

                case TSignalType.SpeechWeighted:
                    {
                        return SignalType.Speech;
                    }

                case TSignalType.CarrotMoose:
                    {
                        return SignalType.Carrot;
                    }

                case TSignalType.Unknown: 
                    {
                        return SignalType.Other;
                    }

                case TSignalType.ISO1996:
                    {
                        return SignalType.ISO1996;
                    }

                case TSignalType.ISTSPeak:
                    { 
                        return SignalType.ISTSPeak;
                    }

                case TSignalType.ISTSAverage:
                    {
                        return SignalType.ISTSAverage;
                    }

                case TSignalType.NationalIS:
                    {
                        if (creator != Creator.ZalriVio)
                        {
                            return SignalType.None;
                        }
                        return SignalType.NationalIS;
                    }

                case TSignalType.NationalISIPD:
                    {
                        if (creator != Creator.ZalriVio)
                        {
                            return SignalType.None;
                        }
                        return SignalType.NationalISIPD;
                    }
            }

            return SignalType.None;
        }

        /// <summary>
        /// Undefined and any unlisted value map to Unknown.
        /// </summary>
        private static StimulusCorrection FromNoah(TStimulusCorrection stimulusCorrection)
        {
            switch (stimulusCorrection)
            {
                case TStimulusCorrection.EarLevel:
                    return StimulusCorrection.EarLevel;
                case TStimulusCorrection.FreeField:
                    return StimulusCorrection.FreeField;
                case TStimulusCorrection.Undefined:
                default:
                    return StimulusCorrection.Unknown;
            }
        }

        #endregion

        #region Conversions from REM To Noah (304)

        /// <summary>
        /// Writes each record section into a fresh 200.8 session. Rear entries go to the slot given
        /// by their ID rather than their dictionary key, and each Rear entry fills the REAR, REIR
        /// and target slots at that ID. An XML copy of the session is then stored in XmlData. The
        /// returned action keeps the source's ids, group, device type, date, description and
        /// references, but takes module 9651 and the current format.
        /// </summary>
        public static NoahAction ToNoah(IAction action)
        {
            RemHit.Rem200_8.RemSession remSession = new RemHit.Rem200_8.RemSession();

            Record record = Record.FromPluginMeasurementData(action.MeasurementData);

            foreach (KeyValuePair<int, RecordEntry> keyValuePair in record[TestType.Reur])
            {
                ToNoah(keyValuePair.Value, remSession.REUR, remSession.ReurExtension, Resolution.Type21, TMeasurement.Real_Insertion_Gain_Recd);
            }

            foreach (KeyValuePair<int, RecordEntry> keyValuePair in record[TestType.Reor])
            {
                ToNoah(keyValuePair.Value, remSession.REOR, remSession.ReorExtension, Resolution.Type21, TMeasurement.Real_Insertion_Gain_Reor);
            }

            foreach (KeyValuePair<int, RecordEntry> keyValuePair in record[TestType.Rear])
            {
                int keyValue = keyValuePair.Value.ID;

                // Automatic spectrum entries are written as Automatic_Speech_ENV measurements and
                // all others as RealEarAided. Measurement rows are written at 21-point resolution.
                ToNoah(keyValuePair.Value, remSession.REAR[keyValue],
                       remSession.RearExtension[keyValue], Resolution.Type21,
                       keyValuePair.Value.ASS_Type == SpectrumType.Automatic ? TMeasurement.Automatic_Speech_ENV : TMeasurement.RealEarAided, remSession.RearRefMicDynamicCurves[keyValue]);

                // The entry's Reig curve becomes the REIR at the same ID, tagged as a Reig
                // measurement.
                ToNoah(keyValuePair.Value, remSession.REIR[keyValue], Resolution.Type21, TMeasurement.Reig);

                // Targets are written with the entry's public fitting details.
                ToNoah(keyValuePair.Value, remSession.AllTargets[keyValue], remSession.SplTargets[keyValue], remSession.AidedGainTargets[keyValue], Resolution.Type161);
            } 
            
            remSession.AppliedRecd = record.AppliedRecd.AppliedRecd;
            remSession.AppliedRecdName = record.AppliedRecd.Name;
            remSession.ManualEnteredRecd = record.ManualEnteredRecd;
            // A null curve converts to null, which leaves the session's default applied RECD curve
            // in place.
            if (ToNoah(record.AppliedRecdCurve, Resolution.Type161) != null)
            {
                remSession.AppliedRECDCurve = ToNoah(record.AppliedRecdCurve, Resolution.Type161);
            }
            // Key 1 holds the coupler curve in the record's coupler type and is converted back to
            // E5Max before writing. Key 0 holds the real-ear curve. Either may be absent.
            ToNoah(Convert(record[TestType.RecordedCoupler].GetValueOrNull(1), record.CouplerCurveCouplerType, TCouplerType.E5Max), record[TestType.RecordedCoupler].GetValueOrNull(0), remSession.RECoupler, remSession.RECouplerExtension);
            remSession.RecdCouplerType = record.CouplerCurveCouplerType;
            remSession.RecdCouplerAdapter = record.CouplerCurveCouplerAdapter;
            remSession.RecdEarpiece = record.Earpiece;
            remSession.RecdCouplerMeasurementTime.DateAndTime = record.CouplerCurveMeasurementDate;
            
            remSession.RecdSoundPresenter = record.RecdSoundPresenter;
            remSession.RecdSoundPresenterId = record.RecdSoundPresenterId;


            foreach (KeyValuePair<int, RecordEntry> keyValuePair in record[TestType.NoiseReduction])
            {
                int keyValue = keyValuePair.Value.ID;
                // Noise-reduction entries are written at 21-point resolution, also at the slot
                // given by their ID.
                ToNoah(keyValuePair.Value, remSession.NoiseReduction[keyValue], Resolution.Type21, TMeasurement.Undefined);
            }

            foreach (KeyValuePair<int, RecordEntry> keyValuePair in record[TestType.FreelyStyled])
            {
                int keyValue = keyValuePair.Value.ID;
                // Freestyle entries keep the resolution of their own Recd161 curve.
                Resolution measResolution = keyValuePair.Value.Measurement[StorageCurveType.Recd161].Resolution;

                ToNoah(keyValuePair.Value, remSession.FreeStyle[keyValue].FreqMeas, remSession.FreeStyle[keyValue],                            
                       measResolution, TMeasurement.Undefined, remSession.FreestyleRefMicDynamicCurves[keyValue]);
            }

            remSession.AppliedReur = record.AppliedReur.AppliedReur;
            remSession.AppliedReurName = record.AppliedReur.Name;

            if (ToNoah(record.AppliedReugCurve, Resolution.Type21) != null)
            {
                remSession.AppliedREUGCurve = ToNoah(record.AppliedReugCurve, Resolution.Type21);
            }

            remSession.StimulusCorrection = ToNoah(record.StimulusCorrection);

            foreach (KeyValuePair<int, RecordEntry> keyValuePair in record[TestType.Rear])
            {
                object fittingRuleDetails = keyValuePair.Value.FittingDetails;
                int keyValue = keyValuePair.Value.ID;
                // An entry without fitting details leaves its blob slot as it is.
                ToNoah(fittingRuleDetails, remSession.FittingRuleSettings[keyValue]);
            }

            // Tube calibration is written only when a curve exists; its level is narrowed to
            // short.
            if (ToNoah(record.TubeCalibrationCurve, Resolution.Type161) != null)
            {
                remSession.TubeCalibration = new TTubeCalibration();
                remSession.TubeCalibration.TubeCalibrationCurve = ToNoah(record.TubeCalibrationCurve, Resolution.Type161);
                remSession.TubeCalibration.TubeCalibrationTime.DateAndTime = record.TubeCalibrationDate;
                remSession.TubeCalibration.TubeCalibrationLevel = (short)record.TubeCalibrationLevel;
            }

            remSession.ReferenceMicCalibrationDate = record.RefMicCalibrationDate;
            remSession.MachineName = record.MachineName;

            // The session is converted to the XML layout and serialized into XmlData. FromNoah
            // parses such XML back when the action is tagged 9651, 200 and 8.
            RemHit.Rem200_7XML.RemSession remSession7XML = (RemHit.Rem200_7XML.RemSession)((IFriendlyConverter)remSession).Convert();
            remSession.XmlData = GenericXmlSerializer.ObjectToXmlString(remSession7XML);

            return new NoahAction(new ActionData(action.ActionData.ActionId,
                                    action.ActionData.ActionGroup,
                                    CurrentFormat, CurrentFormatExtension,
                                    9651,
                                    action.ActionData.DeviceType,
                                    action.ActionData.LastModifiedDate,
                                    action.ActionData.Description,
                                        action.ActionData.ReferencedActions),
                                    remSession);
        }

        /// <summary>
        /// Converts a coupler curve between E5Max and E3A. Null input, a None type on either side,
        /// or equal types return the entry as it is. Any other pair logs a warning and returns the
        /// values unconverted. The conversion assigns the new values into the given entry, not a
        /// copy.
        /// </summary>
        private static RecordEntry Convert(RecordEntry couplerCurve, TCouplerType fromType, TCouplerType toType)
        {
            if (couplerCurve == null)
            {
                return couplerCurve;
            }

            if (fromType == TCouplerType.None)
            {
                return couplerCurve;                
            }

            if (toType == TCouplerType.None)
            {
                return couplerCurve;
            }

            if (fromType == toType)
            {
                return couplerCurve;
            }

            RecordEntry converted = couplerCurve;

            if (fromType == TCouplerType.E5Max && toType == TCouplerType.E3A)
            {
                converted.Measurement[StorageCurveType.Coupler161].cB = TccEarSimulatorConversion.ConvertBetweenCouplerTypes(couplerCurve.Measurement[StorageCurveType.Coupler161].cB, fromType, toType);
                return converted;
            }

            if (fromType == TCouplerType.E3A && toType == TCouplerType.E5Max)
            {
                converted.Measurement[StorageCurveType.Coupler161].cB = TccEarSimulatorConversion.ConvertBetweenCouplerTypes(couplerCurve.Measurement[StorageCurveType.Coupler161].cB, fromType, toType);
                return converted;
            }

            OdsTrace.Instance.WriteWarning(string.Format("No conversion exists for this combination of coupler types. fromType = {0}, toType = {1}", fromType, toType));
            return converted;
        }

        /// <summary>
        /// Reverses the coupler split: coupler values go to Input and real-ear values to Output,
        /// one point per reference frequency where either curve has a value. The points are packed
        /// from index 0. The extension and conditions come from the real-ear entry if it has any
        /// value, otherwise from the coupler entry.
        /// </summary>
        private static void ToNoah(RecordEntry couplerRecord, RecordEntry realEarRecord, TRECMeas noahCurve, RemCurveExtension noahExtension)
        {
            int noahCount = 0;

            bool validCoupler = false;
            bool validRealEar = false;

            CBCurve coupler = couplerRecord != null ? couplerRecord.Measurement[StorageCurveType.Coupler161].cB : null;
            CBCurve ecurve = realEarRecord != null ? realEarRecord.Measurement[StorageCurveType.Recd161].cB : null;

            if (coupler == null && ecurve == null)
            {
                return;
            }

            // The grid is chosen from the coupler curve when it exists, otherwise from the
            // real-ear curve.
            ReadOnlyCollection<R161> referenceFrequencies = GetReferenceFrequencies(coupler != null ? coupler : ecurve);

            for (int i = 0; i < referenceFrequencies.Count; i++)
            {
                R161 key = referenceFrequencies[i];

                bool validPoint = (coupler != null && !(coupler[key] == CBCurve.NullCurveValue));
                validPoint |= (ecurve != null && !(ecurve[key] == CBCurve.NullCurveValue));
                
                if (validPoint)
                {
                    validRealEar |= (ecurve != null && !(ecurve[key] == CBCurve.NullCurveValue));
                    validCoupler |= (coupler != null && !(coupler[key] == CBCurve.NullCurveValue));

                    // The frequency is narrowed to short, so the grid's frequency values must fit
                    // in 16 bits.
                    noahCurve.RECDCrv[noahCount].Freq = (short)r161Values[key];
                    noahCurve.RECDCrv[noahCount].Input = coupler != null && !(coupler[key] == CBCurve.NullCurveValue) ? (short)coupler[key] : TFreqMeasPoint.NullValue;
                    noahCurve.RECDCrv[noahCount].Output = ecurve != null && !(ecurve[key] == CBCurve.NullCurveValue) ? (short)ecurve[key] : TFreqMeasPoint.NullValue;
                    noahCount++;
                }
            }
            
            if (validRealEar)
            {
                ToNoah(realEarRecord, noahExtension);
                ToNoah(realEarRecord, noahCurve.MeasCond, TMeasurement.Real_Insertion_Gain_Reur);
            }
            else if (validCoupler)
            {
                ToNoah(couplerRecord, noahExtension);
                ToNoah(couplerRecord, noahCurve.MeasCond, TMeasurement.Real_Insertion_Gain_Reur);
            }
        }

        /// <summary>
        /// The 21-point grid is chosen only when every one of its frequencies has a value.
        /// Otherwise the 20 points from 125 Hz are used, and a 100 Hz value is not written.
        /// </summary>
        private static ReadOnlyCollection<R161> GetReferenceFrequencies(CBCurve cBCurve)
        {
            if (CurveContainsFrequencies(cBCurve, FullR21))
            {
                return FullR21;
            }

            if (CurveContainsFrequencies(cBCurve, MinimumR21))
            {
                return FullR21;
            }

            return AudiometricFrequencies;
        }

        /// <summary>
        /// Unlike the Noah-side check, this needs a value at each grid key, not a matching
        /// frequency.
        /// </summary>
        private static bool CurveContainsFrequencies(CBCurve cBCurve, ReadOnlyCollection<R161> refCurve)
        {
            foreach (var key in refCurve)
            {
                if (cBCurve[key] == CBCurve.NullCurveValue)
                {
                    return false;
                }
            }

            return true;
        }

        private static void ToNoah(object fittingRuleDetails, TBlob200 fittingsRuleSettings)
        {
            // With null details, the blob keeps whatever it held.
            if (fittingRuleDetails != null)
                fittingsRuleSettings.Object = fittingRuleDetails;
        }

        private static void DumpCurve(string operation, TestType test, int index, Resolution resolution)
        {
            // Writes only a header line naming the operation, test, index and resolution; no curve
            // values.
            OdsTrace.Instance.WriteVerbose("Dump Of Curves for " + operation + " - " + test.ToString() + ", Index = " + index.ToString() + ", Resolution = " + resolution.ToString());
        }

        /// <summary>
        /// Writes one measurement entry. The Recd161 slot supplies output levels and Rear161
        /// supplies gains. Dynamic curves are written back with DynaMax as Low and DynaMin as High,
        /// mirroring the import.
        /// </summary>
        private static void ToNoah(RecordEntry record, TFreqMeas tfreqMeas, BriteMex.Data.RemHit.Rem200_1.TDynamicCurve remCurveExtension, Resolution curveResolution, TMeasurement measurementType, TRefMicDynamicCurve refMicDynamicCurve = null)
        {
            ToNoah(record, (RemCurveExtension)remCurveExtension);
            ToNoah(record, tfreqMeas.MeasCond, measurementType);

            tfreqMeas.FreqCrv = 
                ToNoah(record.Measurement[StorageCurveType.Recd161], record.Measurement[StorageCurveType.Rear161], curveResolution);


            Curve peakCurve = record.Measurement[StorageCurveType.DynaPeak];
            Curve maxCurve = record.Measurement[StorageCurveType.DynaMax];
            Curve minCurve = record.Measurement[StorageCurveType.DynaMin];


            // The R161 or R21 dynamic array is chosen by the resolution argument, while the points
            // are walked over the keys of the DynaMax curve's own resolution.
            IList dynamicCurve = curveResolution != Resolution.Type21 ? remCurveExtension.R161Curve : remCurveExtension.R21Curve;

            ToNoah(peakCurve, maxCurve, minCurve, dynamicCurve);

            if (refMicDynamicCurve != null)
            {
                Curve refMicPeakCurve = record.Measurement[StorageCurveType.RefMicDynaPeak];
                Curve refMicMinCurve = record.Measurement[StorageCurveType.RefMicDynaMin];

                dynamicCurve = curveResolution != Resolution.Type21
                                   ? refMicDynamicCurve.RefMicDynamicR161Curve
                                   : refMicDynamicCurve.RefMicDynamicR21Curve;

                // Reference-mic dynamics have no peak, so Peak is written as the null value.
                // RefMicDynaPeak goes to Low and RefMicDynaMin to High.
                ToNoah(null, refMicPeakCurve, refMicMinCurve, dynamicCurve);
            }
        }

        private static void ToNoah(RecordEntry record, RemCurveExtension remCurveExtension)
        {
            remCurveExtension.Id = (short)record.ID;
            remCurveExtension.StimulusFile = record.File;
            remCurveExtension.CurveUserComment = record.UserComment;
            remCurveExtension.MeasuredLevel = (short)record.MeasuredLevel;
            if (record.SII != PluginMeasurementData.NullValue)
            {
                // SII is scaled by 1000 and rounded half away from zero. For example, 0.4565 gives
                // 456.5 + 0.5 = 457.0, which becomes 457, and the import turns it back into 0.457.
                remCurveExtension.SII = (short)(record.SII * 1000.0 + ((record.SII > 0.0) ? 0.5 : -0.5));
            }
            else
            {
                remCurveExtension.SII = TFreqMeasPoint.NullValue;
            }
            remCurveExtension.SnapShot = ToNoah(record.SnapShot);
            remCurveExtension.Timestamp.DateAndTime = record.Timestamp;
        }

        private static TBool ToNoah(bool value)
        {
            // false maps to TBool.False and true to TBool.True.
            if (!value)
            {
                return TBool.False;
            }

            return TBool.True;
        }

        private static void ToNoah(RecordEntry record, CurveWithExtension curveWithExtension, Resolution curveResolution, TMeasurement measurementType)
        {
            // Noise reduction reverses the import: NoiseReduction supplies the levels and NRRef
            // the gains.
            ToNoah(record, curveWithExtension);
            ToNoah(record, curveWithExtension.FreqMeas.MeasCond, measurementType);

            curveWithExtension.FreqMeas.FreqCrv =
                ToNoah(record.Measurement[StorageCurveType.NoiseReduction], record.Measurement[StorageCurveType.NRRef], curveResolution);
        }

        private static void ToNoah(RecordEntry record, TFreqMeas tfreqMeas, Resolution curveResolution, TMeasurement measurementType)
        {
            ToNoah(record, tfreqMeas.MeasCond, measurementType);
            // This overrides whatever measurement type was passed, so REIR slots are always tagged
            // Reig.
            tfreqMeas.MeasCond.Measurement = TMeasurement.Reig;

            tfreqMeas.FreqCrv =
                ReigToNoah(record.Measurement[StorageCurveType.Reig161], curveResolution); 
        }

        private static void ToNoah(RecordEntry record, TTargetCurve igTargetCurve, TTargetPoint24 splTargetCurve, TTargetPoint24 agTargetCurve, Resolution curveResolution)
        {
            // CouplerType becomes E5Other unless the entry was fitted on the coupler. On import,
            // E5Other targets are always accepted, while E5Max targets need useCount4.
            igTargetCurve.InitializeFrom(record.FittingDetailsPublic);

            igTargetCurve.SignalLevel = (short)record.PresentedLevel;
            igTargetCurve.RuleName = record.FittingDetailsPublic.RuleName;
            igTargetCurve.ResGain = record.FittingDetailsPublic.ResGain;
            igTargetCurve.CouplerType = record.FittingMode == FittingMode.Coupler ? record.FittingDetailsPublic.CouplerType : TCouplerType.E5Other;

            TargetToNoah(igTargetCurve.Target, record.Measurement[StorageCurveType.ITarget161], curveResolution);
            TargetToNoah(splTargetCurve, record.Measurement[StorageCurveType.SPLTarget161], curveResolution);
            TargetToNoah(agTargetCurve, record.Measurement[StorageCurveType.AGTarget161], curveResolution);
        }

        private static string TargetRuleString(TFittingRule fittingRule)
        {
            // Returns the rule's string form through EnumTypeConverter.
            return EnumTypeConverter.ConvertToString(fittingRule);
        }

        /// <summary>
        /// Walks the grid keys of percentile70's resolution, one dynamic point per key, and writes
        /// the key's frequency with the peak, Low and High values. A null peak curve writes the
        /// null value.
        /// </summary>
        private static void ToNoah(Curve peakCurve, Curve percentile70Curve, Curve percentile1Curve, IList dynamicCurve)
        {
            int i = 0;
            foreach (Enum key in Enum.GetValues(CurveTypes.R2Type(percentile70Curve.Resolution)))
            {
                TDynamicCurvePoint point = (TDynamicCurvePoint) dynamicCurve[i++];
                point.Freq = (short) CurveTypes.Rx2Frequency(key);
                point.Peak = peakCurve != null ? (short) peakCurve.cB[key] : TFreqMeasPoint.NullValue;
                point.Low = (short) percentile70Curve.cB[key];
                point.High = (short) percentile1Curve.cB[key];
            }
        }

        /// <summary>
        /// Packs points from index 0, only where the output level is set and capacity remains.
        /// Input is rebuilt as output − gain, which inverts SetGaiAndLevel: level 900 with gain 300
        /// gives Input 600. A null gain makes Input null.
        /// </summary>
        private static TFreqMeasPoint169 ToNoah(Curve outCurve, Curve gainCurve, Resolution curveResolution)
        {
            TFreqMeasPoint169 result = new TFreqMeasPoint169();

            int count = 0;
            int capacity = result.Capacity;

            foreach (Enum key in Enum.GetValues(CurveTypes.R2Type(curveResolution)))
            {
                if (outCurve.cB[key] != Curve.NullCurveValue && count < capacity)
                {
                    result[count].Freq = (short)CurveTypes.Rx2Frequency(key);
                    result[count].Output =  (short)outCurve.cB[key];
                    result[count].Input = (gainCurve.cB[key] == Curve.NullCurveValue) ? (short)Curve.NullCurveValue : (short)(outCurve.cB[key] - gainCurve.cB[key]);

                    count++;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes a single curve as output values with a null Input, skipping unset keys. A null
        /// curve returns null, which callers use to skip the whole section.
        /// </summary>
        private static TFreqMeasPoint169 ToNoah(Curve gainCurve, Resolution curveResolution)
        {
            if (gainCurve == null)
            {
                return null;
            }

            TFreqMeasPoint169 result = new TFreqMeasPoint169();

            int count = 0;
            int capacity = result.Capacity;

            foreach (Enum key in Enum.GetValues(CurveTypes.R2Type(curveResolution)))
            {
                if (gainCurve.cB[key] != Curve.NullCurveValue && count < capacity)
                {
                    result[count].Freq = (short)CurveTypes.Rx2Frequency(key);
                    result[count].Output = (short)gainCurve.cB[key];
                    result[count].Input = Curve.NullCurveValue;

                    count++;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes Reig gains as Output with Input 0. The import treats an input sum of 0 as
        /// carrying no input, so a one-point band reads back as gain only.
        /// </summary>
        private static TFreqMeasPoint169 ReigToNoah(Curve reigCurve, Resolution curveResolution)
        {
            TFreqMeasPoint169 result = new TFreqMeasPoint169();

            int count = 0;
            int capacity = result.Capacity;

            foreach (Enum key in Enum.GetValues(CurveTypes.R2Type(curveResolution)))
            {
                if (reigCurve.cB[key] != Curve.NullCurveValue && count < capacity)
                {
                    result[count].Freq = (short)CurveTypes.Rx2Frequency(key);
                    result[count].Output = (short)reigCurve.cB[key];
                    result[count].Input = (short)0;

                    count++;
                }
            }

            return result;
        }

        /// <summary>
        /// Fills target slots from index 0, using the grid chosen from the curve itself. Keys
        /// without a value are skipped, and slots past the last written one are not touched.
        /// </summary>
        private static void TargetToNoah(TTargetPoint24 result, Curve curve, Resolution curveResolution)
        {
            int capacity = result.Capacity;

            ReadOnlyCollection<R161> noahFrequencies = GetReferenceFrequencies(curve.cB);

            int counter = 0;
            foreach (R161 curveFrequency in noahFrequencies)
            {
                Enum key = curveFrequency;

                if (curve.cB[key] != Curve.NullCurveValue && counter < capacity)
                {
                    result[counter].TargetFreq = (short)CurveTypes.Rx2Frequency(key);
                    result[counter].TargetGain = (short)curve.cB[key];
                    counter++;
                    
                }
            }
        }

        /// <summary>
        /// Fills the measurement conditions from the entry. White noise, pink noise and speech are
        /// tagged Speech mode, which on import switches ZalriVio data to averaging. All other
        /// signals are tagged NormalByPass.
        /// </summary>
        private static void ToNoah(RecordEntry record, TRHMeasCond measCond, TMeasurement measurementType)
        {
            measCond.SignalLevel = (short)record.PresentedLevel;
            measCond.SignalType = ToNoah(record.SignalType);
            measCond.SignalOutput = TSignalOutput.Output3;
            if (record.SignalType == SignalType.WhiteNoise ||
                record.SignalType == SignalType.PinkNoise ||
                record.SignalType == SignalType.Speech)
            {
                measCond.MeasMode = TMeasMode.Speech;
            }
            else
            {
                measCond.MeasMode = TMeasMode.NormalByPass;
            }
            measCond.ManufCode = TManufCode.ChambersWireless; // REM's Noah code
            measCond.UseRECoupler = TNoahBool.False;
            measCond.DevTypeCode = 4; // REM's code
            measCond.Measurement = measurementType;

            // The coupler flag set above is overwritten here from the fitting mode; this final
            // value is what gets written.
            measCond.UseRECoupler = (record.FittingMode == FittingMode.Coupler) ? TNoahBool.True : TNoahBool.False;
        }

        /// <summary>
        /// The inverse of the import mapping. The national types are written as they are, even
        /// though only ZalriVio sessions keep them on import.
        /// </summary>
        private static TSignalType ToNoah(SignalType signalType)
        {
            switch (signalType)
            {
                case SignalType.None:
                    {
                        return TSignalType.Undefined;
                    }

                case SignalType.WhiteNoise:
                    {
                        return TSignalType.WhiteNoise;
                    }

                case SignalType.PinkNoise:
                    {
                        return TSignalType.PinkNoise;
                    }

                case SignalType.Speech:
                    {
                        return TSignalType.SpeechWeighted;
                    }

                case SignalType.Carrot:
                    {
                        return TSignalType.CarrotMoose;
                    }

                case SignalType.Other:
                    {
                        return TSignalType.Unknown;
                    }

                case SignalType.ISO1996:
                    {
                        return TSignalType.ISO1996;
                    }

                case SignalType.ISTSPeak:
                    {
                        return TSignalType.ISTSPeak;
                    }

                case SignalType.ISTSAverage:
                    {
                        return TSignalType.ISTSAverage;
                    }

                case SignalType.NationalIS:
                    {
                        return TSignalType.NationalIS;
                    }

                case SignalType.NationalISIPD:
                    {
                        return TSignalType.NationalISIPD;
                    }
            }

            return TSignalType.Undefined;
        }

        private static TMeasurement ToNoah(TestType testType)
        {
            // Rear maps to RealEarAided, Reur to Real_Insertion_Gain_Recd and Reor to
            // Real_Insertion_Gain_Reor; any other test maps to Undefined.
            switch (testType)
            {
                case TestType.Rear:
                    {
                        return TMeasurement.RealEarAided;
                    }

                case TestType.Reur:
                    {
                        return TMeasurement.Real_Insertion_Gain_Recd;
                    }

                case TestType.Reor:
                    {
                        return TMeasurement.Real_Insertion_Gain_Reor;
                    }
            }

            return TMeasurement.Undefined;
        }

        private static TStimulusCorrection ToNoah(StimulusCorrection stimulusCorrection)
        {
            // Unknown and any unlisted value map to Undefined.
            switch (stimulusCorrection)
            {
                case StimulusCorrection.EarLevel:
                    return TStimulusCorrection.EarLevel;
                case StimulusCorrection.FreeField:
                    return TStimulusCorrection.FreeField;
                case StimulusCorrection.Unknown:
                default:
                    return TStimulusCorrection.Undefined;
            }
        }

        private static void DumpCurve(StorageCurveType ct, Curve curve)
        {
            OdsTrace.Instance.WriteVerbose("StorageCurveType = " + ct);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("dB10 Values = ");
            int val = 0;
            // Appends all values but the last two with a line break after every 20. The last two
            // values are then appended after the loop.
            while (val < curve.cB.Length - 2)
            {
                sb.Append(curve.cB[val++]);
                sb.Append(", ");
                if (val%20 == 0)
                {
                    sb.Append('\n');
                }
            }
            sb.Append(curve.cB[val++]);
            sb.Append(", ");
            sb.Append(curve.cB[val++]);
            OdsTrace.Instance.WriteVerbose(sb.ToString());
        }
        #endregion

        /// <summary>
        /// Identifies the source program. Every 200.x session, including the ones ToNoah writes, is
        /// ZalriVio; a plain 200 session is classified by module id. The creator decides band
        /// averaging, whether Affinity gain curves are dropped, how targets and REIRs are matched,
        /// and whether the national signal types are kept.
        /// </summary>
        private enum Creator
        {
            ZalriVio,
            AuricalREM,
            Affinity,
            Unity,
            Other
        } 
    }
}
