/*
 * Recalculates targets for the stored real-ear-aided records after the applied REUR/RECD selection
 * changes, and provides static helpers that classify transducers, pick a rule's signal spectrum
 * and convert frequency points to curves. RecalculateTargets first asks TargtRecalculationRequired
 * and then CheckEditFft whether any ear still needs work. It then tries each record index of the
 * RealEarAided test for the affected ears. For each record it copies the caller's applied settings
 * onto the record's own fitting details, derives a level with GetLevelForTargetCalculation and a
 * base spectrum with GetCurrentSignalSpectrum, and passes them to TargetRules. The work uses the
 * partial DataHandler's shared Storage, AudiogramData and LoudnessScaling.
 */
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using BriteMex.Diagnostics;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using TestModality = BriteMex.Plugin.Rem.Types.TestModality;
using FittingDetailsDsl = BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsDsl;
using FittingDetailsNalNl1 = BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl1;
using FittingDetailsNalNl2 = BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2;
using FittingDetailsDsl4 = BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsDsl4;
using FittingDetailsCustom = BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsCustom;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    // the rule enum, not the rule class of the enclosing BriteMex.Plugin.Rem.Logic (491)
    using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;
    public partial class DataHandler : IRemDataHandler
    {
        /// <summary>
        /// Recalculate targets after REUR/RECD selected
        /// </summary>
        /// <param name="fittingDetails">FittingDetails with updated Applied REUR/RECD</param>
        internal void RecalculateTargets(EarStates affectedEars,
            Dictionary<Ear, Curve> appliedReugCurves,
            Dictionary<Ear, Curve> appliedRecdCurves, FittingDetailsSettings fittingDetails, EarStates measurementEar,
            PlayStateInfo playStateInfo = null)
        {
            // Reassigned on every loop pass; null means that ear is not processed for the current
            // index.
            RecordEntry leftRecordEntry, rightRecordEntry;
            FittingDetailsSettings modifiedFittingDetails;
            // Both flags start false and are set only from the final value of affectedEars.
            bool leftEarAffected = false;
            bool rightEarAffected = false;

            //Check if target recalculation is required for the affected ear
            if (!TargtRecalculationRequired(affectedEars))
            {
                return;
            }

            // The returned selection replaces the caller's value, and a result of None ends the
            // recalculation before any record is touched.
            affectedEars = CheckEditFft(affectedEars);

            if (affectedEars == EarStates.None)
            {
                return;
            }

            // The ear selection left by the checks above decides which ears are processed below.

            int maxFftForCurrentTest = Record.MaxEntries(BriteMex.Plugin.Rem.Data.StateStore.TestType.RealEarAided);

            // Only the three exact values BinauralEars, LeftEarCurrentTestBinFlag and
            // RightEarCurrentTestBinFlag set a flag. With any other value both flags stay false,
            // and the loop below runs without processing anything.
            if (affectedEars == EarStates.BinauralEars)
            {
                leftEarAffected = true;
                rightEarAffected = true;
            }
            else if (affectedEars == EarStates.LeftEarCurrentTestBinFlag)
            {
                leftEarAffected = true;
            }
            else if (affectedEars == EarStates.RightEarCurrentTestBinFlag)
            {
                rightEarAffected = true;
            }

            // Indices run from 0 to the RealEarAided maximum, and missing indices are skipped per
            // ear. Example: with a maximum of 4 and left entries stored at 0 and 2, the left ear
            // is recalculated twice.
            for (int i = 0; i < maxFftForCurrentTest; i++)
            {
                // Because of short-circuit evaluation, storage is only queried for an affected
                // ear. A failed TryGetValue also leaves the entry null.
                if (leftEarAffected == false ||
                    !Storage[Ear.Left].Record[BriteMex.Plugin.Rem.Data.StateStore.TestType.RealEarAided].TryGetValue(i, out leftRecordEntry))
                {
                    leftRecordEntry = null;
                }

                if (rightEarAffected == false ||
                    !Storage[Ear.Right].Record[BriteMex.Plugin.Rem.Data.StateStore.TestType.RealEarAided].TryGetValue(i, out rightRecordEntry))
                {
                    rightRecordEntry = null;
                }

                // A new dictionary is made for each index. When both ears are processed, the left
                // spectrum stored here is still present when the right ear's calculation receives
                // the same dictionary.
                Dictionary<Ear, Curve> baseCurve = new Dictionary<Ear, Curve>();

                if (leftRecordEntry != null)
                {
                    // If no fitting details can be built for the left entry, continue skips the
                    // whole index, including the right ear's entry at that index.
                    modifiedFittingDetails = GetFittingDetailsFromRecordEntry(leftRecordEntry);

                    if (modifiedFittingDetails == null)
                    {
                        continue;
                    }

                    // The caller's applied REUR and RECD overwrite the values saved with the
                    // record, so the new targets reflect the current selection rather than the one
                    // in use when the record was stored.
                    modifiedFittingDetails.AppliedReur = fittingDetails.AppliedReur;
                    modifiedFittingDetails.AppliedRecd = fittingDetails.AppliedRecd;

                    // The rule-specific RECD and coupler or earpiece settings are copied only when
                    // the applied RECD type is tRecd. Otherwise the record keeps its own stored
                    // values.
                    if (modifiedFittingDetails.AppliedRecd.AppliedRecd == TAppliedRecd.tRecd)
                    {
                        modifiedFittingDetails.DslRecdType = fittingDetails.DslRecdType;
                        modifiedFittingDetails.NalNl1RECDType = fittingDetails.NalNl1RECDType;
                        modifiedFittingDetails.NalNl2Earpiece = fittingDetails.NalNl2Earpiece;
                        modifiedFittingDetails.NalNl2Coupler = fittingDetails.NalNl2Coupler;
                        modifiedFittingDetails.Dsl4RecdType = fittingDetails.Dsl4RecdType;
                        modifiedFittingDetails.CustomCouplerAdapter = fittingDetails.CustomCouplerAdapter;
                        modifiedFittingDetails.CustomEarpiece = fittingDetails.CustomEarpiece;

                    }

                    // The same level is placed under both ear keys in the level dictionary, and
                    // the ear flag passed with it decides which ear is calculated.
                    int level = GetLevelForTargetCalculation(leftRecordEntry);

                    OdsTrace.Instance.WriteVerbose(string.Format("RecalculateTargets: Recalculating Left curve ID: {0} with Applied REUG = {1} and AppliedRecd = {2}", i, fittingDetails.AppliedReur, fittingDetails.AppliedRecd));

                    //Get the current signal spectrum type based on target rule.
                    baseCurve[Ear.Left] = GetCurrentSignalSpectrum(modifiedFittingDetails);

                    // Records whose ASS_Type is EffectiveSpectrum go through EstimateMPO, and all
                    // other records go through Calculate. In both calls the left entry fills the
                    // left slot and null fills the right slot.
                    if (leftRecordEntry.ASS_Type == SpectrumType.EffectiveSpectrum)
                    {
                        TargetRules.EstimateMPO(new Dictionary<Ear, int>() { { Ear.Left, level }, { Ear.Right, level } },
                                            AudiogramData[TestModality.BoneConduction],
                                            leftRecordEntry,
                                            null,
                                            appliedReugCurves,
                                            appliedRecdCurves,
                                            modifiedFittingDetails,
                                            EarStates.LeftEarCurrentTestBinFlag,
                                            baseCurve,
                                            LoudnessScaling);
                    }
                    else
                    {
                        TargetRules.Calculate(BriteMex.Plugin.Rem.Types.TestModality.ConnectChooseObb,
                                            AudiogramData[TestModality.BoneConduction],
                                            leftRecordEntry,
                                            null,
                                            appliedReugCurves,
                                            appliedRecdCurves,
                                            -32767,
                                            modifiedFittingDetails,
                                            EarStates.LeftEarCurrentTestBinFlag,
                                            new Dictionary<Ear, int>() { { Ear.Left, level }, { Ear.Right, level } },
                                            baseCurve,
                                            LoudnessScaling);
                    }

                    // Curve dumps happen only when the caller supplies playStateInfo, whose Index
                    // labels them. The signal spectrum is dumped first, then the record's
                    // recalculated segHP_SPECTRUM measurement.
                    if (leftRecordEntry != null && playStateInfo != null)
                    {
                        CurveHelpers.DumpCurve("RecalculateTargets - SignalSpectrum",
                                               playStateInfo.Index,
                                               Ear.Left,
                                               StorageCurveType.segHP_SPECTRUM,
                                               baseCurve[Ear.Left]);

                        CurveHelpers.DumpCurve("RecalculateTargets",
                                               playStateInfo.Index,
                                               Ear.Left,
                                               StorageCurveType.segHP_SPECTRUM,
                                               leftRecordEntry.Measurement[StorageCurveType.segHP_SPECTRUM]);

                    }
                }
                // The right ear mirrors the left-ear path. Here, though, missing fitting details
                // skip only this block rather than the whole index.
                if (rightRecordEntry != null)
                {
                    modifiedFittingDetails = GetFittingDetailsFromRecordEntry(rightRecordEntry);
                    if (modifiedFittingDetails != null)
                    {
                        modifiedFittingDetails.AppliedReur = fittingDetails.AppliedReur;
                        modifiedFittingDetails.AppliedRecd = fittingDetails.AppliedRecd;

                        if (modifiedFittingDetails.AppliedRecd.AppliedRecd == TAppliedRecd.tRecd)
                        {
                            modifiedFittingDetails.DslRecdType = fittingDetails.DslRecdType;
                            modifiedFittingDetails.NalNl1RECDType = fittingDetails.NalNl1RECDType;
                            modifiedFittingDetails.NalNl2Earpiece = fittingDetails.NalNl2Earpiece;
                            modifiedFittingDetails.NalNl2Coupler = fittingDetails.NalNl2Coupler;
                            modifiedFittingDetails.Dsl4RecdType = fittingDetails.Dsl4RecdType;
                            modifiedFittingDetails.CustomCouplerAdapter = fittingDetails.CustomCouplerAdapter;
                            modifiedFittingDetails.CustomEarpiece = fittingDetails.CustomEarpiece;
                        }

                        int level = GetLevelForTargetCalculation(rightRecordEntry);

                        OdsTrace.Instance.WriteVerbose(string.Format("RecalculateTargets: Recalculating Right curve ID: {0} with Applied REUG = {1} and AppliedRecd = {2}", i, fittingDetails.AppliedReur, fittingDetails.AppliedRecd));

                        //Get the current signal spectrum type based on target rule.
                        baseCurve[Ear.Right] = GetCurrentSignalSpectrum(modifiedFittingDetails);

                        // Same choice as for the left ear, with the entry moved to the right slot
                        // and RightEarCurrentTestBinFlag selecting the ear.
                        if (rightRecordEntry.ASS_Type == SpectrumType.EffectiveSpectrum)
                        {
                            TargetRules.EstimateMPO(new Dictionary<Ear, int>() { { Ear.Left, level }, { Ear.Right, level } },
                                                AudiogramData[TestModality.BoneConduction],
                                                null,
                                                rightRecordEntry,
                                                appliedReugCurves,
                                                appliedRecdCurves,
                                                modifiedFittingDetails,
                                                EarStates.RightEarCurrentTestBinFlag,
                                                baseCurve,
                                                LoudnessScaling);
                        }
                        else
                        {
                            TargetRules.Calculate(BriteMex.Plugin.Rem.Types.TestModality.ConnectChooseObb,
                                                AudiogramData[TestModality.BoneConduction],
                                                null,
                                                rightRecordEntry,
                                                appliedReugCurves,
                                                appliedRecdCurves,
                                                -32767,
                                                modifiedFittingDetails,
                                                EarStates.RightEarCurrentTestBinFlag,
                                                new Dictionary<Ear, int>() { { Ear.Left, level }, { Ear.Right, level } },
                                                baseCurve,
                                                LoudnessScaling);
                        }

                        if (rightRecordEntry != null && playStateInfo != null)
                        {
                            CurveHelpers.DumpCurve("RecalculateTargets - SignalSpectrum",
                                                   playStateInfo.Index,
                                                   Ear.Right,
                                                   StorageCurveType.segHP_SPECTRUM,
                                                   baseCurve[Ear.Right]);

                            CurveHelpers.DumpCurve("RecalculateTargets",
                                                   playStateInfo.Index,
                                                   Ear.Right,
                                                   StorageCurveType.segHP_SPECTRUM,
                                                   rightRecordEntry.Measurement[StorageCurveType.segHP_SPECTRUM]);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false as soon as a stored RealEarAided record of the ear uses the Custom rule
        /// and that rule is either unavailable or older than the version saved with the record.
        /// Non-custom records never affect the result, and an ear with no records gives true.
        /// Example: installed version 2.1 against file version 2.0 gives CompareTo ≥ 0, so checking
        /// continues, whereas installed 1.9 gives false.
        /// </summary>
        private bool IsTargetRuleAvailableAndDoesVersionMatch(Ear ear)
        {
            foreach (var entry in Storage[ear].Record[BriteMex.Plugin.Rem.Data.StateStore.TestType.RealEarAided].Values)
            {
                TargetRuleType targetRule = new TargetRuleType(
                    TargetRuleConverter.NoahFittingRuleToTargetRule(entry.FittingDetailsPublic.FittingRule).Rule,
                    entry.FittingDetailsPublic.RuleName);

                if (targetRule.Rule.Equals(DataTypes.TargetRule.Custom))
                {
                    if (GetTargetRuleCapabilities(targetRule).IsAvailable)
                    {
                        // The cast throws InvalidCastException if a record marked Custom holds
                        // fitting details of another type.
                        Version fileVersion = (Version)((FittingDetailsCustom)entry.FittingDetails).CustomVersionNumber;

                        Version targetRuleVersion = (Version)GetTargetRulesVersionNo(targetRule);
                        if (targetRuleVersion.CompareTo(fileVersion) >= 0)
                        {
                            continue;
                        }

                        return false;
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Prefers the PresentedLevelRms of DSL, NAL-NL1, NAL-NL2 or Custom fitting details,
        /// treating -32767 as "not set". Otherwise, and for any other details type, it uses the
        /// record's PresentedLevel. Example: NalNl2 details with PresentedLevelRms 65 give 65. With
        /// -32767 they give PresentedLevel, such as 70.
        /// </summary>
        private int GetLevelForTargetCalculation(RecordEntry record)
        {
            int level = -32767;

            if (record.FittingDetails is FittingDetailsDsl dsl)
            {
                if (dsl.PresentedLevelRms != -32767)
                {
                    level = dsl.PresentedLevelRms;
                }
            }
            else if (record.FittingDetails is FittingDetailsNalNl1 nalnl1)
            {
                if (nalnl1.PresentedLevelRms != -32767)
                {
                    level = nalnl1.PresentedLevelRms;
                }
            }
            else if (record.FittingDetails is FittingDetailsNalNl2 nalnl2)
            {
                if (nalnl2.PresentedLevelRms != -32767)
                {
                    level = nalnl2.PresentedLevelRms;
                }
            }
            else if (record.FittingDetails is FittingDetailsCustom custom)
            {
                if (custom.PresentedLevelRms != -32767)
                {
                    level = custom.PresentedLevelRms;
                }
            }

            // Reached with the initial value either when the details type matched none of the
            // branches or when its RMS level was unset.
            if (level == -32767)
            {
                level = record.PresentedLevel;
            }

            return level;
        }

        /// <summary>
        /// Classifies by the concrete details type: DSL INSR, HFCP, LFCP and INTE; NAL-NL1 HFCP and
        /// INSR; and NAL-NL2 HFC and INS count as insert. Every other transducer or details type,
        /// including null, which fails each type pattern, returns false.
        /// </summary>
        public static bool TransducerIsInsertType(FittingDetailsBase fittingDetails)
        {
            if (fittingDetails is FittingDetailsDsl dsl)
            {
                if (dsl.DslTransducer == DslTransducer.INSR)
                {
                    return true;
                }

                if (dsl.DslTransducer == DslTransducer.HFCP)
                {
                    return true;
                }

                if (dsl.DslTransducer == DslTransducer.LFCP)
                {
                    return true;
                }

                if (dsl.DslTransducer == DslTransducer.INTE)
                {
                    return true;
                }
            }

            if (fittingDetails is FittingDetailsNalNl1 nalnl1)
            {
                if (nalnl1.NalNl1Transducer == NalNl1Transducer.HFCP)
                {
                    return true;
                }

                if (nalnl1.NalNl1Transducer == NalNl1Transducer.INSR)
                {
                    return true;
                }
            }

            if (fittingDetails is FittingDetailsNalNl2 nalnl2)
            {
                if (nalnl2.NalNl2Transducer == NalNl2Transducer.HFC)
                {
                    return true;
                }

                if (nalnl2.NalNl2Transducer == NalNl2Transducer.INS)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// TargetRules.GetFittingDetails supplies the rule-specific details, and the switch casts
        /// them to the type that matches the rule in order to read SignalSpectrum. A rule absent
        /// from the switch returns null, while details of a type other than the one the rule
        /// expects make the cast throw.
        /// </summary>
        internal static Curve GetCurrentSignalSpectrum(FittingDetailsSettings modifiedFittingDetails)
        {
            Curve signalSpectrum = null;

            FittingDetailsBase fittingDetails = BriteMex.Plugin.Rem.Logic.TargetRules.GetFittingDetails(modifiedFittingDetails);

            switch (modifiedFittingDetails.TargetRule.Rule)
            {
                case TargetRule.Dsl:
                    {
                        signalSpectrum = ((FittingDetailsDsl)fittingDetails).SignalSpectrum.GetCurve();
                        break;
                    }
                case TargetRule.NalNl1:
                    {
                        signalSpectrum = ((FittingDetailsNalNl1)fittingDetails).SignalSpectrum.GetCurve();
                        break;
                    }
                case TargetRule.NalNl2:
                    {
                        signalSpectrum = ((FittingDetailsNalNl2)fittingDetails).SignalSpectrum.GetCurve();
                        break;
                    }
                case TargetRule.DSLv4:
                    {
                        signalSpectrum = ((FittingDetailsDsl4)fittingDetails).SignalSpectrum.GetCurve();
                        break;
                    }
                case TargetRule.Custom:
                    {
                        signalSpectrum = ((FittingDetailsCustom)fittingDetails).SignalSpectrum.GetCurve();
                        break;
                    }
            }

            return signalSpectrum;
        }

        /// <summary>
        /// Each point whose Freq is not -32767 writes its Output into the r161 bin that
        /// FrequencytoR161 maps its frequency to. Skipped points leave that bin at the new curve's
        /// initial value. If two points map to the same bin, the later point wins.
        /// </summary>
        internal static Curve TFreqMeasPoint169ToR161Curve(TFreqMeasPoint169 freqMeasPoint)
        {
            Curve curve = new Curve(CurveType.CurveTypes.Resolution.r161);

            for (int i = 0; i < freqMeasPoint.Count; i++)
            {
                if (freqMeasPoint[i].Freq != -32767)
                {
                    curve.cB[CurveType.CurveTypes.FrequencytoR161(freqMeasPoint[i].Freq)] = freqMeasPoint[i].Output;
                }
            }

            return curve;
        }

        /// <summary>
        /// The rule chooses which transducer field of the settings is read, and Custom shares the
        /// DSL field. For DSLv4 only ERIS counts as insert, and TDH39 returns false just as the
        /// fall-through does. Rules not listed also give false.
        /// </summary>
        public static bool TransducerIsInsertType(FittingDetailsSettings fittingDetails, TargetRule targetRule)
        {
            switch (targetRule)
            {
                case TargetRule.DSLv4:
                    if (fittingDetails.Dsl4Transducer == Dsl4Transducer.ERIS)
                    {
                        return true;
                    }

                    if (fittingDetails.Dsl4Transducer == Dsl4Transducer.TDH39)
                    {
                        return false;
                    }

                    break;
                case TargetRule.Dsl:
                case TargetRule.Custom:
                    if (fittingDetails.DslTransducer == DslTransducer.INSR)
                    {
                        return true;
                    }

                    if (fittingDetails.DslTransducer == DslTransducer.HFCP)
                    {
                        return true;
                    }

                    if (fittingDetails.DslTransducer == DslTransducer.LFCP)
                    {
                        return true;
                    }

                    if (fittingDetails.DslTransducer == DslTransducer.INTE)
                    {
                        return true;
                    }

                    break;
                case TargetRule.NalNl1:
                    if (fittingDetails.NalNl1Transducer == NalNl1Transducer.INSR)
                    {
                        return true;
                    }

                    if (fittingDetails.NalNl1Transducer == NalNl1Transducer.HFCP)
                    {
                        return true;
                    }

                    break;
                case TargetRule.NalNl2:
                    if (fittingDetails.NalNl2Transducer == NalNl2Transducer.INS)
                    {
                        return true;
                    }

                    if (fittingDetails.NalNl2Transducer == NalNl2Transducer.HFC)
                    {
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Sound field here means DSL LFSUB, HFSUB or AMP, NAL-NL1 SUB or NAL-NL2 SUB. This
        /// base-type overload has no DSLv4 case, so such details give false.
        /// </summary>
        public static bool TransducerIsSoundFieldType(FittingDetailsBase fittingDetails)
        {
            if (fittingDetails is FittingDetailsDsl dsl)
            {
                if (dsl.DslTransducer == DslTransducer.LFSUB)
                {
                    return true;
                }

                if (dsl.DslTransducer == DslTransducer.HFSUB)
                {
                    return true;
                }

                if (dsl.DslTransducer == DslTransducer.AMP)
                {
                    return true;
                }
            }

            if (fittingDetails is FittingDetailsNalNl1 nalnl1)
            {
                if (nalnl1.NalNl1Transducer == NalNl1Transducer.SUB)
                {
                    return true;
                }
            }

            if (fittingDetails is FittingDetailsNalNl2 nalnl2)
            {
                if (nalnl2.NalNl2Transducer == NalNl2Transducer.SUB)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Settings overload of the check above: the rule picks the field, and DSLv4 adds HFSUB,
        /// LFSUB and AMP of its own transducer. Custom again reads the DSL field, and unlisted
        /// rules give false.
        /// </summary>
        public static bool TransducerIsSoundFieldType(FittingDetailsSettings fittingDetails, TargetRule targetRule)
        {
            switch (targetRule)
            {
                case TargetRule.DSLv4:
                    if (fittingDetails.Dsl4Transducer == Dsl4Transducer.HFSUB)
                    {
                        return true;
                    }

                    if (fittingDetails.Dsl4Transducer == Dsl4Transducer.LFSUB)
                    {
                        return true;
                    }

                    if (fittingDetails.Dsl4Transducer == Dsl4Transducer.AMP)
                    {
                        return true;
                    }

                    break;
                case TargetRule.Dsl:
                case TargetRule.Custom:
                    if (fittingDetails.DslTransducer == DslTransducer.LFSUB)
                    {
                        return true;
                    }

                    if (fittingDetails.DslTransducer == DslTransducer.HFSUB)
                    {
                        return true;
                    }

                    if (fittingDetails.DslTransducer == DslTransducer.AMP)
                    {
                        return true;
                    }

                    break;
                case TargetRule.NalNl1:
                    if (fittingDetails.NalNl1Transducer == NalNl1Transducer.SUB)
                    {
                        return true;
                    }

                    break;
                case TargetRule.NalNl2:
                    if (fittingDetails.NalNl2Transducer == NalNl2Transducer.SUB)
                    {
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Binaural selections need a recalculation for at least one ear. Any selection other than
        /// the three handled values returns false, which makes RecalculateTargets return before
        /// doing any work.
        /// </summary>
        private bool TargtRecalculationRequired(EarStates affectedEars)
        {
            if (affectedEars == EarStates.BinauralEars)
            {
                return TargetRecalculationRequired(Ear.Left) || TargetRecalculationRequired(Ear.Right);
            }

            if (affectedEars == EarStates.LeftEarCurrentTestBinFlag)
            {
                return TargetRecalculationRequired(Ear.Left);
            }

            if (affectedEars == EarStates.RightEarCurrentTestBinFlag)
            {
                return TargetRecalculationRequired(Ear.Right);
            }

            return false;
        }

        /// <summary>
        /// Returns true for every ear, so TargtRecalculationRequired depends only on which of its
        /// three handled selections was passed.
        /// </summary>
        private bool TargetRecalculationRequired(Ear affectedEar)
        {
            return true;
        }
    }
}
