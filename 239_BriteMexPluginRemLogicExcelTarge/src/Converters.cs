/*
 * Translates enumeration values used by this Excel target rule. Convert maps each listed CurveId
 * to the RuleElement of the same name, and GetSheetDescription gives the display text for a Sheet.
 * Both methods build a fresh lookup table on every call and keep no shared state. Each throws
 * ArgumentOutOfRangeException for a value missing from its table, and they can be called at any
 * time and in any order.
 */
using System;
using System.Collections.Generic;

using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;

namespace BriteMex.Plugin.Rem.Logic.ExcelTargetRule
{
    /// <summary>
    /// Extension methods only. Being internal and static, they can be called as curveId.Convert()
    /// or sheet.GetSheetDescription() from inside this assembly.
    /// </summary>
    internal static class Converters
    {
        /// <summary>
        /// Pairs members by name, not by numeric value. The loudness entries are listed here in
        /// ascending order while RuleElement declares them descending, and that difference does not
        /// matter. For example, CurveId.LoudnessScaling_5 yields RuleElement.LoudnessScaling_5.
        /// </summary>
        internal static RuleElement Convert(this CurveId curveId)
        {
            // Rebuilt on each call. Any CurveId without an entry here makes Convert throw.
            // RuleElement members with no CurveId counterpart, such as the target rule properties
            // and fitting details, can never be produced by this method.
            var map = new Dictionary<CurveId, RuleElement>
            {
                { CurveId.AudiogramHtl, RuleElement.AudiogramHtl },
                { CurveId.AudiogramHtlStatus, RuleElement.AudiogramHtlStatus },
                { CurveId.AudiogramUcl, RuleElement.AudiogramUcl },
                { CurveId.AudiogramUclStatus, RuleElement.AudiogramUclStatus },
                { CurveId.AudiogramBc, RuleElement.AudiogramBc },
                { CurveId.AudiogramBcStatus, RuleElement.AudiogramBcStatus },
                { CurveId.AudiogramHtlOpposite, RuleElement.AudiogramHtlOpposite },
                { CurveId.AudiogramHtlOppositeStatus, RuleElement.AudiogramHtlOppositeStatus },
                { CurveId.AudiogramUclOpposite, RuleElement.AudiogramUclOpposite },
                { CurveId.AudiogramUclOppositeStatus, RuleElement.AudiogramUclOppositeStatus },
                { CurveId.AudiogramBcOpposite, RuleElement.AudiogramBcOpposite },
                { CurveId.AudiogramBcOppositeStatus, RuleElement.AudiogramBcOppositeStatus },
                { CurveId.SignalSpectrum, RuleElement.SignalSpectrum },
                { CurveId.AppliedReug, RuleElement.AppliedReug },
                { CurveId.AppliedRecd, RuleElement.AppliedRecd },
                { CurveId.TargetCurveReig, RuleElement.TargetCurveReig },
                { CurveId.TargetCurveReag, RuleElement.TargetCurveReag },
                { CurveId.TargetCurveRear, RuleElement.TargetCurveRear },
                { CurveId.PredictedReug, RuleElement.PredictedReug },
                { CurveId.PredictedRecd, RuleElement.PredictedRecd },

                { CurveId.LoudnessScaling_0, RuleElement.LoudnessScaling_0 },
                { CurveId.LoudnessScaling_5, RuleElement.LoudnessScaling_5 },
                { CurveId.LoudnessScaling_10, RuleElement.LoudnessScaling_10 },
                { CurveId.LoudnessScaling_15, RuleElement.LoudnessScaling_15 },
                { CurveId.LoudnessScaling_20, RuleElement.LoudnessScaling_20 },
                { CurveId.LoudnessScaling_25, RuleElement.LoudnessScaling_25 },
                { CurveId.LoudnessScaling_30, RuleElement.LoudnessScaling_30 },
                { CurveId.LoudnessScaling_35, RuleElement.LoudnessScaling_35 },
                { CurveId.LoudnessScaling_40, RuleElement.LoudnessScaling_40 },
                { CurveId.LoudnessScaling_45, RuleElement.LoudnessScaling_45 },
                { CurveId.LoudnessScaling_50, RuleElement.LoudnessScaling_50 },

                { CurveId.LoudnessScalingOpposite_0, RuleElement.LoudnessScalingOpposite_0 },
                { CurveId.LoudnessScalingOpposite_5, RuleElement.LoudnessScalingOpposite_5 },
                { CurveId.LoudnessScalingOpposite_10, RuleElement.LoudnessScalingOpposite_10 },
                { CurveId.LoudnessScalingOpposite_15, RuleElement.LoudnessScalingOpposite_15 },
                { CurveId.LoudnessScalingOpposite_20, RuleElement.LoudnessScalingOpposite_20 },
                { CurveId.LoudnessScalingOpposite_25, RuleElement.LoudnessScalingOpposite_25 },
                { CurveId.LoudnessScalingOpposite_30, RuleElement.LoudnessScalingOpposite_30 },
                { CurveId.LoudnessScalingOpposite_35, RuleElement.LoudnessScalingOpposite_35 },
                { CurveId.LoudnessScalingOpposite_40, RuleElement.LoudnessScalingOpposite_40 },
                { CurveId.LoudnessScalingOpposite_45, RuleElement.LoudnessScalingOpposite_45 },
                { CurveId.LoudnessScalingOpposite_50, RuleElement.LoudnessScalingOpposite_50 },

                { CurveId.LoudnessScalingStatus, RuleElement.LoudnessScalingStatus }
            };

            // Checked before indexing so that an unmapped value raises ArgumentOutOfRangeException
            // instead of the KeyNotFoundException the dictionary indexer would throw.
            if (!map.ContainsKey(curveId))
            {
                throw new ArgumentOutOfRangeException("Unexpected value");
            }

            return map[curveId];
        }

        internal static string GetSheetDescription(this Sheet sheet)
        {
            // Holds one entry for each of the seven Sheet members, so the throw below is reached
            // only by a Sheet value cast from an undefined integer.
            var sheetDescriptions = new Dictionary<Sheet, string>
            {
                { Sheet.TargetRuleProperties, "Target Rule Properties" },
                { Sheet.TargetCurve, "Target Curve" },
                { Sheet.PredictedValues, "Predicted Values" },
                { Sheet.FittingDetails, "Fitting Details" },
                { Sheet.Audiogram, "Audiogram" },
                { Sheet.AppliedValues, "Applied Values" },
                { Sheet.LoudnessScaling, "Loudness scaling" }
            };

            if (!sheetDescriptions.ContainsKey(sheet))
            {
                throw new ArgumentOutOfRangeException("Unexpected value");
            }

            return sheetDescriptions[sheet];
        }
    }
}
