using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using TargetRuleType = BriteMex.Plugin.Rem.DataTypes.TargetRuleType;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Diagnostics;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Utility;
using NorsaVel.GenericXmlSerializer;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    // the rule enum, not the rule class of the enclosing BriteMex.Plugin.Rem.Logic (491)
    using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;
    public partial class DataHandler : IRemDataHandler, IDataHandler, IDisposable
    {
        /// <summary>
        /// Save applied REUG for the specified ear(s).
        /// </summary>
        /// <param name="ear"></param>
        /// <param name="appliedReug"></param>
        internal void SaveAppliedReug(EarStates ear, AppliedReurType appliedReug)
        {
            // Both is split into two single-ear saves; any other value other than Left, NoEars
            // included, is saved to the right ear.
            if (ear == EarStates.Both)
            {
                SaveAppliedReug(Ear.Left, appliedReug);
                SaveAppliedReug(Ear.Right, appliedReug);
            }
            else
            {
                SaveAppliedReug((ear == EarStates.Left)? Ear.Left: Ear.Right, appliedReug);
            }
        }

        /// <summary>
        /// Returns which ear should be used in REIG recalculation
        /// </summary>
        /// <param name="ear">The ear currently being performed REM</param>
        /// <returns>The ear which should have it's REIG recalculated</returns>
        internal EarStates EarsForReigRecalculation(EarStates ear)
        {
            // Only the requested ears are checked; an ear counts only when it has at least one
            // aided record, since REIG is derived from aided gain.
            bool recalculateLeft = false, recalculateRight = false;
            if (ear == EarStates.Left || ear == EarStates.Both)
            {
                recalculateLeft = storage[Ear.Left].Record[TestType.Aided].Count > 0;
            }

            if (ear == EarStates.Right || ear == EarStates.Both)
            {
                recalculateRight = storage[Ear.Right].Record[TestType.Aided].Count > 0;
            }

            // Example: ear=Both with aided data only on the right gives Right, not Both.
            if (recalculateLeft && recalculateRight)
            {
                return EarStates.Both;
            }
                
            if (recalculateLeft)
            {
                return EarStates.Left;
            }

            if (recalculateRight)
            {
                return EarStates.Right;
            }

            //If none of the requested ears has any aided measurements, there are no REIG curves to recalculate.
            return EarStates.NoEars; 
        }

        /// <summary>
        /// Gets the target rules service you can use to retrieve prediction curves and estimate UCL 
        /// with the currently selected target rules.
        /// The service is created when needed.
        /// </summary>
        public TargetRules TargetRules
        {
            get
            {
                // Created on first access and bound to Storage at that moment; the configured rule
                // is applied only on creation, so later config changes need SetCurrentTargetRule.
                if (targetRules == null)
                {
                    targetRules = new TargetRules(Storage);
                    // The rule must be set before returning so the first caller already gets
                    // predictions for the configured rule.
                    targetRules.SetCurrentTargetRule(FittingDetailsFromConfig.TargetRule);
                }
                return targetRules;
            }
        }

        /// <summary>
        /// Recalculates the REIG Curves after Applied Reug has been sat.
        /// </summary>
        /// <param name="appliedReurSelection">PreD2 or ModifiedPreD2F</param>
        /// <param name="ear">Left or Right</param>
        private void RecalculateReig(Ear ear, AppliedReurType appliedReurSelection)
        {
            // Each aided record's REIG curve is rewritten in place from the ear's current applied
            // REUG and that record's ASS_GAIN, so the applied REUG must be saved first. With no
            // aided records nothing changes; the selection argument is not read.
            foreach (var e in Storage[ear].Record[TestType.Aided].Values)
            {
                SubtractCurves.CalculateREIG(
                        Storage[ear].Record.AppliedReugCurve,
                        e.Measurement[StorageCurveType.ASS_GAIN],
                        e.Measurement[StorageCurveType.REIG]
                 );
            }
        }

        /// <summary>
        /// Save applied RECD for the specified ear
        /// </summary>
        /// <param name="ear"></param>
        /// <param name="appliedRecdSelection"></param>
        private void SaveAppliedRecd(Ear ear, AppliedRecdType appliedRecdSelection)
        {
            Curve tmpCurve = new Curve(CurveType.CurveTypes.Resolution.R161);

            // Reset empty curve
            var length = emptyRecdCurve.cB.FftPoints.Length;
            for (int i = 0; i < length; i++)
            {
                // emptyRecdCurve is a shared field that may have been handed out by an earlier
                // call's default branch, so it is refilled with -32767 every call; that value
                // marks every point as empty.
                emptyRecdCurve.cB.FftPoints[i] = -32767;
            }
            
            switch (appliedRecdSelection.AppliedRecd)
            {
                case TAppliedRecd.BodyWorn:
                case TAppliedRecd.Ite:
                case TAppliedRecd.ItcOrItc:
                    // Need to convert curve to REIG160 format.
                    CurveHelpers.CastR21CurveToR161Curve(
                        TargetRules.GetPredictedRecd(configuration.RemMeasurementSettings.FittingDetails, RecdPurpose.Rem).cB.FftPoints,
                        // Need to convert curves to REIG160 format.
                        tmpCurve.cB.FftPoints
                    );
                    OdsTrace.Instance.WriteVerbose(string.Format("RECD: SaveAppliedRecd() saves {0} selected PredictedRecd.", ear));
                    break;

                case TAppliedRecd.PredictedRecdH:
                    CurveHelpers.CastR9CurveToR161(
                        TargetRules.GetPredictedRecd(configuration.RemMeasurementSettings.FittingDetails, RecdPurpose.Rem).cB.FftPoints,
                        tmpCurve.cB.FftPoints
                    );
                    OdsTrace.Instance.WriteVerbose(string.Format("RECD: SaveAppliedRecd() saves {0} selected PredictedRecd.", ear));
                    break;
                case TAppliedRecd.PredictedDsl:
                case TAppliedRecd.PredictedDsl4:
                case TAppliedRecd.PredictedNalNl1:
                case TAppliedRecd.PredictedNalNl2:
                case TAppliedRecd.PredictedCustom:
                    // the target rules' predictions (493 offers these), in 9 or 21 points; a rule that predicts none (Manual) leaves the empty curve
                    tmpCurve = InsertAppliedRecdToR161Curve(TargetRules.GetPredictedRecd(configuration.RemMeasurementSettings.FittingDetails, RecdPurpose.Rem)) ?? emptyRecdCurve;
                    OdsTrace.Instance.WriteVerbose(string.Format("RECD: SaveAppliedRecd() saves {0} selected PredictedRecd.", ear));
                    break;
                case TAppliedRecd.Custom:     
                    // Replaces the fresh R161 curve with the configured custom curve instance; the
                    // record and configuration then share one Curve object.
                    tmpCurve = configuration.RemMeasurementSettings.CustomAverageRecd.Curve;
                    OdsTrace.Instance.WriteVerbose(string.Format("RECD: SaveAppliedRecd() saves {0} Custom Average RECD.", ear));
                    break;
                case TAppliedRecd.Recd:
                    // Use R2161 directly
                    if (storage[ear].Record[TestType.RECD].Count > 1)
                    {
                        tmpCurve = CurveHelpers.GetRecdCurve(storage[ear].Record[TestType.RECD]);
                        OdsTrace.Instance.WriteVerbose("RECD: SaveAppliedRecd() saves measured RECD from CurveHelpers.GetRecdCurve(Storage[ear].Record[TestType.RECD]).");
                    }
                    else // No RECD, use Predicted RECD
                    {
                        int[] recd = TargetRules.GetPredictedRecd(configuration.RemMeasurementSettings.FittingDetails, RecdPurpose.Rem).cB.FftPoints;

                        // Predicted RECDs come back as either 9 points (same cast as
                        // PredictedRecdH) or 21 points (same cast as BodyWorn/Ite/ItcOrItc), so
                        // the length picks the cast into the 161-point curve.
                        if (recd.Length == 9)
                        {
                            CurveHelpers.CastR9CurveToR161(
                                recd, tmpCurve.cB.FftPoints);
                        }
                        else
                        {
                            CurveHelpers.CastR21CurveToR161Curve(
                                TargetRules.GetPredictedRecd(configuration.RemMeasurementSettings.FittingDetails, RecdPurpose.Rem).cB.FftPoints,
                                // Need to convert curves to REIG160 format.
                                tmpCurve.cB.FftPoints
                            );
                        }                   

                        OdsTrace.Instance.WriteVerbose(string.Format("RECD: SaveAppliedRecd() saves selected {0} PredictedRecd because there is no measured RECD.", ear));
                    }
                    break;

                default:
                    // Stores the shared emptyRecdCurve instance itself, not a copy, so this record
                    // sees the refill done at the top of the next call.
                    tmpCurve = emptyRecdCurve;
                    OdsTrace.Instance.WriteVerbose(string.Format("RECD: SaveAppliedRecd() saves {0} empty curve.", ear));
                    break;
            }


            Storage[ear].Record.AppliedRecdCurve = tmpCurve;
        }


        private void SaveTubeCalibration(Ear ear, int tubeCalibrationLevel, IntVector161 tubeCalibrationVector, DateTime tubeCalibrationTime)
        {
            var tmpCalCurve = new Curve(CurveType.CurveTypes.Resolution.R161);
            // Iterates over the length of emptyRecdCurve rather than the vector's length; both are
            // expected to be R161, so each of the 161 calibration points maps one to one.
            for (var i = 0; i < emptyRecdCurve.cB.FftPoints.Length; i++)
            {
                tmpCalCurve.cB.FftPoints[i] = tubeCalibrationVector[i]; 
            }
            
            // Curve, date and level are written together so the record never has a curve paired
            // with another calibration's date or level.
            Storage[ear].Record.TubeCalibrationCurve = tmpCalCurve;
            Storage[ear].Record.TubeCalibrationDate = tubeCalibrationTime;
            Storage[ear].Record.TubeCalibrationLevel = tubeCalibrationLevel;
        }

        /// <summary>
        /// Save stimulus correction to correct the position of IMC's OUTPUT probe.
        /// </summary>
        /// <param name="ear"></param>
        internal void SaveStimulusCorrection(EarStates ear)
        {
            // One correction value is read once and assigned to both ears when Both is given;
            // NoEars changes nothing.
            StimulusCorrection theValue = stimulusCorrection.GetStimulusCorrection();
            if (ear == EarStates.Left || ear == EarStates.Both)
            {
                Storage[Ear.Left].Record.StimulusCorrection = theValue;
            }
            if (ear == EarStates.Right || ear == EarStates.Both)
            {
                Storage[Ear.Right].Record.StimulusCorrection = theValue;
            }
        }

        /// <summary>
        /// Save applied REUG for the specified ear
        /// </summary>
        /// <param name="ear"></param>
        /// <param name="appliedReugSelection"></param>        
        private void SaveAppliedReug(Ear ear, AppliedReurType appliedReugSelection)
        {
            Curve tmpCurve = new Curve(CurveType.CurveTypes.Resolution.R40);

            // Reset empty curve
            for (int i = 0; i < emptyOEGCurve.cB.FftPoints.Length; i++)
            {
                // Same reset as for RECD: emptyOEGCurve is shared and is stored by reference in
                // the default branch below, so it is refilled with -32767 on every call.
                emptyOEGCurve.cB.FftPoints[i] = -32767;
            }

            switch (appliedReugSelection.AppliedReur)
            {
                case TAppliedReur.Default:
                case TAppliedReur.NotSelected:
                case TAppliedReur.Predicted:
                case TAppliedReur.PredictedChild:
                case TAppliedReur.PredictedInfant:
                case TAppliedReur.PredictedDsl:
                case TAppliedReur.PredictedDsl4:
                case TAppliedReur.PredictedNalNl1:
                case TAppliedReur.PredictedNalNl2:
                case TAppliedReur.PredictedCustom:
                    // Default and NotSelected are treated like an explicit predicted choice, so
                    // the record never gets the empty curve for them.
                    tmpCurve = TargetRules.GetPredictedReug(configuration.RemMeasurementSettings.FittingDetails);
                    OdsTrace.Instance.WriteVerbose(string.Format("REUG: SaveAppliedReug() saves {0} selected PredictedReug.", ear));
                    break;
                case TAppliedReur.Custom:     
                    tmpCurve = configuration.RemMeasurementSettings.CustomOeg.Curve;
                    OdsTrace.Instance.WriteVerbose(string.Format("REUG: SaveAppliedReug() saves {0} Custom Average REUG.", ear));
                    break;
                case TAppliedReur.Unaided:
                    // Use measured REUG
                    if (storage[ear].Record[TestType.Unaided].Count > 0)
                    {
                        OdsTrace.Instance.WriteVerbose("REUG: SaveAppliedReug() saves measured REUG from Storage[ear].Record[TestType.Unaided][0].Measurement[StorageCurveType.ASS_GAIN].");
                        // Only the first unaided record is used, even when several exist; its
                        // ASS_GAIN curve object is stored directly.
                        tmpCurve = storage[ear].Record[TestType.Unaided][0].Measurement[StorageCurveType.ASS_GAIN];
                    }
                    else // fallback, use predicted
                    {
                        OdsTrace.Instance.WriteVerbose(string.Format("REUG: SaveAppliedReug() saves {0} selected PredictedReug because there is no measured REUG.", ear));
                        tmpCurve = TargetRules.GetPredictedReug(configuration.RemMeasurementSettings.FittingDetails);
                    }
                    break;
                case TAppliedReur.Kemar :
                    // The shared constant is stored by reference, so every ear applying KEMAR
                    // holds the same Curve instance.
                    tmpCurve = BriteMex.Plugin.Rem.Data.Constants.Kemar21;
                    OdsTrace.Instance.WriteVerbose(string.Format("REUG: SaveAppliedReug() saves {0} KEMAR.", ear));
                    break;
                default:
                    // The record and the config field below both end up referencing the shared
                    // emptyOEGCurve.
                    tmpCurve = emptyOEGCurve;
                    OdsTrace.Instance.WriteVerbose(string.Format("REUG: SaveAppliedReug() saves {0} empty curve.", ear));
                    break;
            }

            Storage[ear].Record.AppliedReugCurve = tmpCurve;

            // Update config
            if (ear == Ear.Left)
            {
                // Copies back the curve just stored, so RemViewSettings and the storage record
                // hold the same Curve for this ear.
                configuration.RemViewSettings.UsedReugCurveLeft = storage[Ear.Left].Record.AppliedReugCurve;
            }
            else
            {
                configuration.RemViewSettings.UsedReugCurveRight = storage[Ear.Right].Record.AppliedReugCurve;
            }
        }

        /// <summary>
        /// Get which Target Rules that are available in SW, their properties and compatilibity matrix
        /// </summary>
        /// <returns>Dictionary of each availible Target rule with their respective properties</returns>
        public Dictionary<TargetRuleType, TargetRulesCapability> GetTargetRulesCapabilities()
        {
            Dictionary<TargetRuleType, TargetRulesCapability> targetRulesCapability = new Dictionary<TargetRuleType, TargetRulesCapability>();
            // Enum.GetValues yields every TargetRule member, so each built-in rule is listed
            // whether or not it is available; IsAvailable carries that. Alias names give a value
            // once more, so each value is taken once (Add throws on a duplicate key).
            foreach (TargetRule currentTargetRule in Enum.GetValues(typeof(TargetRule)).Cast<TargetRule>().Distinct())
            {
                TargetRuleType currentTargetRuleType = new TargetRuleType(currentTargetRule);
                // The single External enum value is expanded into one entry per rule from the
                // properties list; if that list is null, no external entries are added.
                if (currentTargetRule.Equals(TargetRule.External))
                {
                    Dictionary<TargetRuleType, RuleProperties> externalTargetRule = TargetRules.GetPropertiesList();
                    if (externalTargetRule != null)
                    {
                        foreach (KeyValuePair<TargetRuleType, RuleProperties> currentExternalTargetRule in externalTargetRule)
                        {
                            // Dictionary.Add throws on a duplicate key, so an external rule type
                            // equal to a built-in one would abort the whole listing.
                            targetRulesCapability.Add(currentExternalTargetRule.Key, GetTargetRuleCapabilities(currentExternalTargetRule.Key));
                        }
                    }                    
                }
                else
                {
                    targetRulesCapability.Add(currentTargetRuleType, GetTargetRuleCapabilities(currentTargetRuleType));
                }                
            }
            return targetRulesCapability;
        }

        /// <summary>
        /// Get the target rule capabilities. Which functions that are available for the given target rule
        /// </summary>
        /// <returns>Which functions that are available to use with a specified Target Rule</returns>
        public TargetRulesCapability GetTargetRuleCapabilities(TargetRuleType rule)
        {
            TargetRulesCapability trc = new TargetRulesCapability();
            trc.IsAvailable = TargetRules.IsAvailable(rule);
            trc.CanPredictReug = TargetRules.CanPredictReug(rule);
            trc.CanPredictRecdh = TargetRules.CanPredictRecdh(rule);
            trc.CanPredictRecdt = TargetRules.CanPredictRecdt(rule);
            trc.CanPredictMle = TargetRules.CanPredictMle(rule);
            trc.SupportsVocalEffort = TargetRules.SupportsVocalEffort(rule);

            return trc;
        }

        /// <summary>
        /// Returns the version number for the specified target rules.
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        public SerializableVersion GetTargetRulesVersionNo(TargetRuleType rule)
        {
            return TargetRules.GetTargetVersionNumber(rule);
        }

        /// <summary>
        /// Returns the name for the specified target rules.
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        public string GetTargetRulesName(TargetRuleType rule)
        {
            return TargetRules.GetTargetRulesName(rule);
        }
		
        ///<summary> Sets current target rule </summary>
        /// <param name="targetRuleType">Target rule type</param>
        public void SetCurrentTargetRule(TargetRuleType targetRuleType)
        {
            TargetRules.SetCurrentTargetRule(targetRuleType);
        }

        /// <summary>
        /// Estimate UCL and save the estimate level in storage record
        /// </summary>
        /// <param name="audiogram">The audiogram</param>
        /// <param name="appliedReugCurves">The applied Reug curves</param>
        /// <param name="appliedRecdCurves">The applied RECD curves</param>
        /// <param name="fittingDetails">The fitting details, eg. the input levels</param>
        /// <param name="measurementEarSelection">The currently selected ear(s)</param>
        public void EstimateUCL(IAudiogramCurveSetPair audiogram, Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, FittingDetailsSettings fittingDetails, EarStates measurementEarSelection)
        {
            // Reads only these arguments; the values passed as null are not supplied from here.
            TargetRules.EstimateUCL(audiogram, null, null, appliedReugCurves, appliedRecdCurves, fittingDetails, measurementEarSelection, null);
        }
    }
}
