/*
 * Turns manual target curves into stored REM target measurements for each ear, rescaling them and
 * stamping the record's fitting details. A target comes either from the fitting settings' manual
 * curve list or from per-ear curves pushed in through the Set*Target methods. Apply picks the
 * source for each selected ear and passes the points to StoreManualCurves. StoreManualCurves
 * widens 11-point curves to 161 points, converts dB to cB and can apply a coupler conversion. It
 * then updates the record's fitting metadata. The Set*Target calls must come before Apply, because
 * they fill the per-ear curves and the imcTarget flag that Apply and StoreManualCurves read.
 */
using System;
using System.Collections.Generic;
using NorsaVel.GenericXmlSerializer;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// Target rule named "Manual", whose targets are entered directly rather than computed from an
    /// audiogram.
    /// </summary>
    public class ManualTargetRule : TargetRule
    {
        /// <summary>
        /// Per-ear insertion-gain target received through SetInsertionGainTarget; an empty Target
        /// list means no such target for that ear.
        /// </summary>
        Dictionary<Ear, TTargetCurve> insertionGainTarget;
        /// <summary>
        /// Per-ear aided-gain target, filled by SetAidedGainTarget and stored as AidedGain.
        /// </summary>
        Dictionary<Ear, TTargetCurve> aidedGainTarget;
        /// <summary>
        /// Per-ear SPL target, filled by SetSPLTarget and stored under DesiredSL.
        /// </summary>
        Dictionary<Ear, TTargetCurve> splTarget;
        private const uint ManualCurveLength11 = 11;
        private const uint ManualCurveLength161 = 161;
        /// <summary>
        /// Sentinel meaning "no value": it marks empty curve points, a skipped curveId, and unknown
        /// enum values once cast.
        /// </summary>
        private const int MinVal = -32767;
        /// <summary>
        /// Scratch 161-point target in dB, reset to MinVal on every StoreManualCurves call before
        /// use.
        /// </summary>
        private int[] target161_dB;
        private int[] target11_dB;
        private int curveId;
        /// <summary>
        /// Set by SetTarget and never cleared here, so once any pushed target arrives, every later
        /// store on this instance takes its hearing-aid type and rule name from the pushed targets.
        /// </summary>
        private bool imcTarget = false;
        private DoubleDictionary<ManualHearingAidType, CurveType.CurveTypes.R21, double> mle = new DoubleDictionary<ManualHearingAidType, CurveType.CurveTypes.R21, double>();

        /// <summary>
        /// Both ears are pre-populated in each dictionary so that later lookups by Ear.Left or
        /// Ear.Right always find an entry.
        /// </summary>
        public ManualTargetRule(Storage storage)
            : base("Manual", null, storage)
        {
            insertionGainTarget = new Dictionary<Ear, TTargetCurve> { { Ear.Left, new TTargetCurve() }, { Ear.Right, new TTargetCurve() } };
            aidedGainTarget = new Dictionary<Ear, TTargetCurve> { { Ear.Left, new TTargetCurve() }, { Ear.Right, new TTargetCurve() } };
            splTarget = new Dictionary<Ear, TTargetCurve> { { Ear.Left, new TTargetCurve() }, { Ear.Right, new TTargetCurve() } };
            target161_dB = new int[ManualCurveLength161];
        }

        /// <summary>
        /// For each ear selected by measurementEar that has a record with a non-negative ID, this
        /// stores the target and always returns null. Manual curves in fittingDetails take
        /// precedence; the pushed per-ear targets are used only when that ear's manual list is
        /// empty.
        /// </summary>
        public override string Apply(Dictionary<Ear, int> level_dB_, IAudiogramCurveSetPair audiogramData, RecordEntry leftRecord, RecordEntry rightRecord, Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, TargetRule.CalculationType calculationType, ref ToneAudiogramCurve predictedUclLeft, ref ToneAudiogramCurve predictedUclRight, int curveId, FittingDetailsSettings fittingDetails, Dictionary<Ear, Curve> signalSpectrums, EarStates measurementEar,ILoudnessScalingDataSetPair loudnessScalingData)
        {
            RecordEntry record = null;
            this.curveId = curveId;
            // A curveId equal to MinVal skips every ear, so no targets are written.
            if (this.curveId != MinVal)
            {
                foreach (Ear ear in Types.EarValues)
                {
                    // With LeftAndRight both ears are processed; otherwise only the ear matching
                    // measurementEar is.
                    if (Types.ToEarStates(ear) == measurementEar || measurementEar == EarStates.LeftAndRight)
                    {
                        record = ear == Ear.Left ? leftRecord : rightRecord;

                        if (record != null && record.ID >= 0)
                        {
                            if (fittingDetails.ManualInputParams.ManualTargets[ear].Count > 0)
                            {
                                ClearTargets(record);

                                // The manual list is indexed at curveId + 1, so curveId 0 reads
                                // the second entry.
                                target11_dB = fittingDetails.ManualInputParams.ManualTargets[ear][ this.curveId + 1].FftPoints;
                                // A gain-type manual curve is stored as insertion gain; any other
                                // manual curve type goes to DesiredSL.
                                if (fittingDetails.ManualInputParams.ManualTargetCurveType == TargetCurveType.TargetGain)
                                {
                                    StoreManualCurves(StorageCurveType.InsertionGain, target11_dB, ear, record, fittingDetails);
                                }
                                else
                                {
                                    StoreManualCurves(StorageCurveType.DesiredSL, target11_dB, ear, record, fittingDetails);
                                }
                            }
                            else
                            {
                                // Each non-empty pushed target kind is stored independently, so
                                // one ear can receive insertion, aided and SPL targets in the same
                                // call.
                                if (insertionGainTarget[ear].Target.Count > 0)
                                {
                                    StoreManualCurves(StorageCurveType.InsertionGain, GetImcManualTarget(insertionGainTarget, ear), ear, record, fittingDetails);
                                }

                                if (aidedGainTarget[ear].Target.Count > 0)
                                {
                                    StoreManualCurves(StorageCurveType.AidedGain, GetImcManualTarget(aidedGainTarget, ear), ear, record, fittingDetails);
                                }

                                if (splTarget[ear].Target.Count > 0)
                                {
                                    StoreManualCurves(StorageCurveType.DesiredSL, GetImcManualTarget(splTarget, ear), ear, record, fittingDetails);
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a 161-bin curve by matching each bin's frequency against the target points; bins
        /// with no matching point stay at MinVal, and the first matching point wins.
        /// </summary>
        private int[] GetImcManualTarget(Dictionary<Ear, TTargetCurve> targetCurve, Ear ear)
        {
            int targetCount = targetCurve[ear].Target.Count > 0 ? targetCurve[ear].Target.Count : 0;
            Curve curve = new Curve(CurveType.CurveTypes.Resolution.CB_161_1_1);
            curve.Clear(MinVal);

            for (int i = 0; i < curve.cB.Length; i++)
            {
                for (int count = 0; count < targetCount; count++)
                {
                    if (targetCurve[ear].Target.Count > 0 && targetCurve[ear].Target[count].TargetFreq == CurveType.CurveTypes.R161toFrequency((CurveType.CurveTypes.R161)i))
                    {
                        // The cast applies before the division, so the tenths-of-dB gain becomes
                        // whole dB by truncation: 235 becomes 23 and -235 becomes -23.
                        // StoreManualCurves later multiplies that back to 230.
                        curve.cB[i] = (int)targetCurve[ear].Target[count].TargetGain/10;
                        break;
                    }
                }
            }

            return curve.cB.FftPoints;
        }

        /// <summary>
        /// Writes one target curve into record.Measurement for the given curve type. Record
        /// metadata changes only if at least one point differs from MinVal.
        /// </summary>
        private void StoreManualCurves(StorageCurveType storageCurveType, int[] target_dB, Ear ear, RecordEntry record, FittingDetailsSettings fittingDetails)
        {
            bool validTargetAvailable = false;

            // Clears both the stored curve and the scratch buffer to MinVal, so points missing
            // from this target cannot keep values from an earlier store.
            for (int i = 0; i < record.Measurement[storageCurveType].cB.Length; i++)
            {
                record.Measurement[storageCurveType].cB.FftPoints[i] = target161_dB[i] = MinVal;
            }

            // An 11-point curve is widened to 161 points. A 161-point curve is used as is. Any
            // other length leaves the buffer all MinVal, so no valid target is found.
            if (target_dB.Length == ManualCurveLength11)
            {
                CurveHelpers.CastR11CurveToR161(target_dB, target161_dB);
            }
            else if (target_dB.Length == ManualCurveLength161)
            {
                target161_dB = target_dB;
            }

            for (int i = 0; i < ManualCurveLength161; i++)
            {
                if (target161_dB[i] != MinVal)
                {
                    // Converts dB to cB by multiplying by 10, for example 23 dB becomes 230;
                    // MinVal entries are left untouched.
                    record.Measurement[storageCurveType].cB.FftPoints[i] = 10 * target161_dB[i];
                    validTargetAvailable = true;
                }
            }
            //Perform the coupler conversion if fitting mode is measurement to target
            if (fittingDetails.FittingMode == Types.FittingMode.MeasurementToTarget)
            {
                // Converts the whole stored curve from the _IHC_CC coupler to the fitting's
                // configured coupler type and copies the result back point by point.
                int[] cB_earSimulator_dB = TccEarSimulatorConversion.ConvertBetweenCouplerTypes(record.Measurement[storageCurveType].cB.FftPoints, TCouplerType._IHC_CC, fittingDetails.CouplerType);
                for (int i = 0; i < record.Measurement[storageCurveType].cB.Length; i++)
                {
                    record.Measurement[storageCurveType].cB.FftPoints[i] = cB_earSimulator_dB[i];
                }
            }

            if (validTargetAvailable)
            {
                record.FittingDetailsPublic.ManufCode = TManufCode.GalroLia;
                record.FittingDetailsPublic.DevTypeCode = (short)TDevTypeCode.DevTypeManual;
                record.FittingDetailsPublic.CouplerType = fittingDetails.CouplerType;
                //Override the target follower as forcefully update Hi type as manual, but IMC should keep track of their own target during REM session (patient switch,HL change)
                if (imcTarget)
                {
                    record.FittingDetailsPublic.HIType = GetHiTypeFromImcTargets(ear);
                    fittingDetails.ManualHearingAidType = ConvertToManualHIType(GetHiTypeFromImcTargets(ear));
                }
                if (fittingDetails.TargetRule.Rule == DataTypes.TargetRule.Manual)
                {
                    // The fitting rule is set to the MinVal sentinel. The rule name carries the
                    // identity instead: the pushed target's own name, or "Manual".
                    record.FittingDetailsPublic.FittingRule = (TFittingRule)MinVal;

                    if (imcTarget)
                    {
                        record.FittingDetailsPublic.RuleName = GetTargetName(ear);
                    }
                    else
                    {
                        record.FittingDetailsPublic.RuleName = DataTypes.TargetRule.Manual.ToString();
                    }
                }

                ICloneable fittingDetailsPublic;
                if (fittingDetails != null)
                {
                    fittingDetailsPublic = TargetRules.GetFittingDetails(fittingDetails);

                    if (fittingDetailsPublic != null)
                    {
                        record.FittingDetails = fittingDetailsPublic;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the hearing-aid type from the first non-empty pushed target, checked in the order
        /// insertion gain, aided gain, SPL. Returns MinVal cast to THIType when all are empty.
        /// </summary>
        private THIType GetHiTypeFromImcTargets(Ear ear)
        {
            THIType hiType = (THIType)MinVal;

            if (insertionGainTarget[ear].Target.Count > 0)
            {
                hiType = insertionGainTarget[ear].HIType;
            }
            else if (aidedGainTarget[ear].Target.Count > 0)
            {
                hiType = aidedGainTarget[ear].HIType;
            }
            else if (splTarget[ear].Target.Count > 0)
            {
                hiType = splTarget[ear].HIType;
            }
            return hiType;
        }

        /// <summary>
        /// Uses the same insertion, aided, SPL priority as GetHiTypeFromImcTargets, returning an
        /// empty string when no pushed target exists for the ear.
        /// </summary>
        private string GetTargetName(Ear ear)
        {
            string targetName = string.Empty;

            if (insertionGainTarget[ear].Target.Count > 0)
            {
                targetName = insertionGainTarget[ear].RuleName;
            }
            else if (aidedGainTarget[ear].Target.Count > 0)
            {
                targetName = aidedGainTarget[ear].RuleName;
            }
            else if (splTarget[ear].Target.Count > 0)
            {
                targetName = splTarget[ear].RuleName;
            }
            return targetName;
        }

        public void SetInsertionGainTarget(Ear ear, ImcTargetCurve targetCurve, FittingDetailsSettings fittingDetails)
        {
            SetTarget(ear, insertionGainTarget, targetCurve, fittingDetails);
        }

        public void SetAidedGainTarget(Ear ear, ImcTargetCurve targetCurve, FittingDetailsSettings fittingDetails)
        {
            SetTarget(ear, aidedGainTarget, targetCurve, fittingDetails);
        }

        public void SetSPLTarget(Ear ear, ImcTargetCurve targetCurve, FittingDetailsSettings fittingDetails)
        {
            SetTarget(ear, splTarget, targetCurve, fittingDetails);
        }

        /// <summary>
        /// Maps BTE, CIC, ITC and ITE one to one; every other value, including the MinVal sentinel,
        /// falls back to ITC.
        /// </summary>
        private ManualHearingAidType ConvertToManualHIType(THIType tHiType)
        {
            switch (tHiType)
            {
                case THIType.BTE:
                    return ManualHearingAidType.BTE;
                case THIType.CIC:
                    return ManualHearingAidType.CIC;
                case THIType.ITC:
                    return ManualHearingAidType.ITC;
                case THIType.ITE:
                    return ManualHearingAidType.ITE;
            }
            return ManualHearingAidType.ITC;
        }

        /// <summary>
        /// Copies a pushed target into the chosen per-ear curve. As a side effect it overwrites the
        /// fitting's coupler type and switches its target rule to Manual.
        /// </summary>
        private void SetTarget(Ear ear, Dictionary<Ear, TTargetCurve> target, ImcTargetCurve imcTargetCurve, FittingDetailsSettings fittingDetails)
        {
            fittingDetails.CouplerType = ConvertToRemHitCouplerType(imcTargetCurve.CouplerType);
            fittingDetails.TargetRule = new TargetRuleType(DataTypes.TargetRule.Manual);
            target[ear].VentDiam = (short)imcTargetCurve.VentDiameter;
            target[ear].VentLen = (short)imcTargetCurve.VentLength;
            target[ear].ResGain = (short)imcTargetCurve.ResidualGain;
            target[ear].DevTypeCode = (short)imcTargetCurve.DevTypeCode;
            target[ear].HIType = (THIType)imcTargetCurve.HiType;
            target[ear].RuleName = imcTargetCurve.RuleName;

            // Points are assigned into existing entries by index, so the Target collection must
            // already hold at least TargetPoints.Length entries. Entries beyond that count keep
            // their earlier values.
            for (int targetCount = 0; targetCount < imcTargetCurve.TargetPoints.Length; targetCount++)
            {
                target[ear].Target[targetCount].TargetFreq = imcTargetCurve.TargetPoints[targetCount].Freq;
                target[ear].Target[targetCount].TargetGain = imcTargetCurve.TargetPoints[targetCount].Db10;
            }
            imcTarget = true;

            OdsTrace.Instance.WriteVerbose("IMC: Received target details: " + imcTargetCurve.FittingDetailsToString());
            OdsTrace.Instance.WriteVerbose("IMC: Received target curve: " + imcTargetCurve.TargetCurveToString());
        }

        /// <summary>
        /// Codes from CouplerIec through MPF1_assuming_HD10 map by adding one to the underlying
        /// value, so a code whose value is 3 becomes coupler type 4. Anything outside that range
        /// becomes MinVal.
        /// </summary>
        private TCouplerType ConvertToRemHitCouplerType(TIGCouplerCode tigCouplerCode)
        {
            TCouplerType tCouplerType = (TCouplerType)MinVal;
            if (tigCouplerCode >= TIGCouplerCode.CouplerIec && tigCouplerCode <= TIGCouplerCode.MPF1_assuming_HD10)
            {
                tCouplerType = (TCouplerType)((int)tigCouplerCode + 1);
            }
            else
            {
                tCouplerType = (TCouplerType)MinVal;
            }
            return tCouplerType;
        }

        /// <summary>
        /// Returns the same constant curve whatever the fitting details are.
        /// </summary>
        public override Curve GetPredictedReug(FittingDetailsSettings fittingDetails)
        {
            return Data.Constants.Kemar21;
        }

        public override Curve GetPredictedRecd(FittingDetailsSettings fittingDetails, RecdPurpose recdPurpose)
        {
            return null;
        }

        private int[] GetPredictedRecd9(FittingDetailsSettings fittingDetails)
        {
            return null;
        }

        /// <summary>
        /// Fills the cB positions in R21 declaration order, converting each dB value looked up by
        /// the fitting's manual hearing-aid type and frequency.
        /// </summary>
        public override Curve GetMle(FittingDetailsSettings fittingDetails)
        {
            Curve mleCurve = new Curve(CurveType.CurveTypes.Resolution.CB);
            int count = 0;

            foreach (CurveType.CurveTypes.R21 freq in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
            {
                mleCurve.cB[count] = RemMath.dB2cB(mle[fittingDetails.ManualHearingAidType, freq]);
                count++;
            }
            return mleCurve;
        }

        public static bool? CanPredictReug
        {
            get { return true; }
        }

        public static bool? CanPredictRecdh
        {
            get { return false; }
        }

        public static bool? CanPredictRecdt
        {
            get { return false; }
        }

        public static bool? CanPredictMle
        {
            get { return true; }
        }

        public static bool? SupportsVocalEffort
        {
            get { return false; }
        }

        public static bool? IsAvailable
        {
            get { return true; }
        }

        public static SerializableVersion GetTargetVersionNumber
        {
            // Builds a major.minor.0.0 version from libraryVersion, dropping build and revision.
            get { return (SerializableVersion)new Version((int)libraryVersion.major, (int)libraryVersion.minor, 0, 0); }
        }

        public override string GetName()
        {
            return Name;
        }

        /// <summary>
        /// Unwraps the static nullable capability flags with .Value; each getter returns a fixed
        /// non-null value, so the unwrap cannot fail.
        /// </summary>
        public override TargetRulesCapability GetCapabilities()
        {
            return new TargetRulesCapability
            {
                IsAvailable = IsAvailable.Value,
                CanPredictReug = CanPredictReug.Value,
                CanPredictRecdh = CanPredictRecdh.Value,
                CanPredictRecdt = CanPredictRecdt.Value,
                CanPredictMle = CanPredictMle.Value,
                SupportsVocalEffort = SupportsVocalEffort.Value,
                TargetVersion = GetTargetVersionNumber,
                TargetName = GetName()
            };
        }
    }
}
