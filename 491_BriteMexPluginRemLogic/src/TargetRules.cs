/*
 * Resolves each target-rule call to a rule object cached per rule kind, which Get creates on first
 * use. Only the manual rule can be created; every other kind resolves to null. Each public method
 * turns that null into a neutral answer: a null string or curve, the audiogram unchanged, or
 * default capabilities. The current rule is only stored and resolved on request, while
 * calculations take the rule from the fitting details they are given. Apply keeps the last
 * predicted UCL curves, and Dispose disposes and forgets every cached rule.
 */
using System;
using System.Collections.Generic;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// The target-rule service the REM data handler (489), the IMC command handlers (486/487) and the
    /// print graphs (498) call, written from those callers: it keeps one instance of each rule, the
    /// current one, and hands each calculation to the rule the fitting details name.
    /// </summary>
    public class TargetRules : IDisposable
    {
        /// <summary>
        /// Handed to every rule this class creates.
        /// </summary>
        readonly Storage storage;
        /// <summary>
        /// Keyed by the rule enum rather than the TargetRuleType object. Two TargetRuleType
        /// instances that name the same rule therefore share one cached rule.
        /// </summary>
        readonly Dictionary<DataTypes.TargetRule, TargetRule> rules = new Dictionary<DataTypes.TargetRule, TargetRule>();
        /// <summary>
        /// Only GetCurrentTargetRule reads it. Until SetCurrentTargetRule is called it is null, and
        /// that method returns null.
        /// </summary>
        TargetRuleType current;

        public TargetRules(Storage storage)
        {
            this.storage = storage;
        }

        TargetRule Get(TargetRuleType ruleType)
        {
            TargetRule rule;
            // Checked before ruleType.Rule is read, so a null type gives null instead of an
            // exception.
            if (ruleType == null)
                return null;
            if (!rules.TryGetValue(ruleType.Rule, out rule))
            {
                // the NAL-NL1/2 and DSL v4/v5 rules are not in the build yet (491 csproj says why)
                switch (ruleType.Rule)
                {
                    case DataTypes.TargetRule.Manual: rule = new ManualTargetRule(storage); break;
                    // Unsupported kinds are not cached. Every call for them runs this switch again
                    // and returns null again.
                    default: return null;
                }
                // Cached so that later calls reuse the same object and Dispose reaches it.
                rules[ruleType.Rule] = rule;
            }
            return rule;
        }

        /// <summary>A copy of the input parameters of the rule the fitting details name, as a record keeps them.</summary>
        public static Data.FittingDetails_200_2.FittingDetailsBase GetFittingDetails(FittingDetailsSettings fittingDetails)
        {
            Data.FittingDetails_200_2.FittingDetailsBase inputParams;
            // fittingDetails and its TargetRule must be set. Each rule kind maps to its own
            // parameter set here, including kinds that Get cannot create.
            switch (fittingDetails.TargetRule.Rule)
            {
                case DataTypes.TargetRule.DSL5: inputParams = fittingDetails.DslInputParams; break;
                case DataTypes.TargetRule.NAL1: inputParams = fittingDetails.NalNl1InputParams; break;
                case DataTypes.TargetRule.NAL2: inputParams = fittingDetails.NalNl2InputParams; break;
                case DataTypes.TargetRule.DSL4: inputParams = fittingDetails.Dsl4InputParams; break;
                case DataTypes.TargetRule.Manual: inputParams = fittingDetails.ManualInputParams; break;
                case DataTypes.TargetRule.Custom: inputParams = fittingDetails.CustomInputParams; break;
                default: return null;
            }
            // The result is a clone, so the caller can change it without touching the settings.
            // For example, a NAL2 rule whose NalNl2InputParams is null gives null, and so does any
            // kind not listed.
            return inputParams == null ? null : (Data.FittingDetails_200_2.FittingDetailsBase)inputParams.Clone();
        }

        public void SetCurrentTargetRule(TargetRuleType targetRuleType)
        {
            current = targetRuleType;
        }

        public TargetRule GetCurrentTargetRule()
        {
            return Get(current);
        }

        /// <summary>Computes the targets of the curve curveId into the records with the rule the fitting details name.</summary>
        public string Calculate(Types.TestModality testModality, IAudiogramCurveSetPair audiogram, RecordEntry leftRecord, RecordEntry rightRecord,
            Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, int curveId, FittingDetailsSettings fittingDetails,
            EarStates measurementEar, Dictionary<Ear, int> level_dB_, Dictionary<Ear, Curve> signalSpectrums, ILoudnessScalingDataSetPair loudnessScaling)
        {
            // Calculate is the only calculation that passes a real curve id. MPO passes 0, and UCL
            // passes 0 with no levels or spectra.
            return Apply(TargetRule.CalculationType.Targets, level_dB_, audiogram, leftRecord, rightRecord, appliedReugCurves, appliedRecdCurves, curveId, fittingDetails, measurementEar, signalSpectrums, loudnessScaling);
        }

        public string EstimateMPO(Dictionary<Ear, int> level_dB_, IAudiogramCurveSetPair audiogram, RecordEntry leftRecord, RecordEntry rightRecord,
            Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, FittingDetailsSettings fittingDetails,
            EarStates measurementEar, Dictionary<Ear, Curve> signalSpectrums, ILoudnessScalingDataSetPair loudnessScaling)
        {
            return Apply(TargetRule.CalculationType.MPO, level_dB_, audiogram, leftRecord, rightRecord, appliedReugCurves, appliedRecdCurves, 0, fittingDetails, measurementEar, signalSpectrums, loudnessScaling);
        }

        public string EstimateUCL(IAudiogramCurveSetPair audiogram, RecordEntry leftRecord, RecordEntry rightRecord, Dictionary<Ear, Curve> appliedReugCurves,
            Dictionary<Ear, Curve> appliedRecdCurves, FittingDetailsSettings fittingDetails, EarStates measurementEar, ILoudnessScalingDataSetPair loudnessScaling)
        {
            return Apply(TargetRule.CalculationType.PredictedUCL, null, audiogram, leftRecord, rightRecord, appliedReugCurves, appliedRecdCurves, 0, fittingDetails, measurementEar, null, loudnessScaling);
        }

        string Apply(TargetRule.CalculationType calculationType, Dictionary<Ear, int> level_dB_, IAudiogramCurveSetPair audiogram, RecordEntry leftRecord, RecordEntry rightRecord,
            Dictionary<Ear, Curve> appliedReugCurves, Dictionary<Ear, Curve> appliedRecdCurves, int curveId, FittingDetailsSettings fittingDetails,
            EarStates measurementEar, Dictionary<Ear, Curve> signalSpectrums, ILoudnessScalingDataSetPair loudnessScaling)
        {
            // The rule comes from the fitting details, not from SetCurrentTargetRule. If there is
            // no rule, Apply returns null before touching the UCL curves, so they keep the values
            // from the last calculation that had a rule.
            TargetRule rule = Get(fittingDetails.TargetRule);
            if (rule == null)
                return null;
            // Seeded with the last curves, so a rule that leaves the references untouched keeps
            // them.
            ToneAudiogramCurve predictedUclLeft = PredictedUclLeft, predictedUclRight = PredictedUclRight;
            string result = rule.Apply(level_dB_, audiogram, leftRecord, rightRecord, appliedReugCurves, appliedRecdCurves, calculationType,
                ref predictedUclLeft, ref predictedUclRight, curveId, fittingDetails, signalSpectrums, measurementEar, loudnessScaling);
            // A null handed back is replaced by an empty curve, so the properties are never null.
            // For example, if a rule sets the left curve to null, PredictedUclLeft becomes a new
            // empty ToneAudiogramCurve.
            PredictedUclLeft = predictedUclLeft ?? new ToneAudiogramCurve();
            PredictedUclRight = predictedUclRight ?? new ToneAudiogramCurve();
            return result;
        }

        /// <summary>The predicted UCL curves of the last calculation (the print graphs read them after EstimateUCL).</summary>
        public ToneAudiogramCurve PredictedUclLeft { get; private set; } = new ToneAudiogramCurve();
        public ToneAudiogramCurve PredictedUclRight { get; private set; } = new ToneAudiogramCurve();

        public Curve GetMle(FittingDetailsSettings fittingDetails)
        {
            TargetRule rule = Get(fittingDetails.TargetRule);
            // Null when the rule kind cannot be created; the two methods below behave the same
            // way.
            return rule == null ? null : rule.GetMle(fittingDetails);
        }

        public Curve GetPredictedReug(FittingDetailsSettings fittingDetails)
        {
            TargetRule rule = Get(fittingDetails.TargetRule);
            return rule == null ? null : rule.GetPredictedReug(fittingDetails);
        }

        public Curve GetPredictedRecd(FittingDetailsSettings fittingDetails, RecdPurpose recdPurpose)
        {
            TargetRule rule = Get(fittingDetails.TargetRule);
            return rule == null ? null : rule.GetPredictedRecd(fittingDetails, recdPurpose);
        }

        public int[] GetAdultEquivalentAudiogram(int[] audiogram, FittingDetailsSettings fittingDetails, Curve reug, Curve recd)
        {
            TargetRule rule = Get(fittingDetails.TargetRule);
            // Without a rule, the same array comes back unchanged rather than a copy, so writing
            // to the result writes to the input.
            return rule == null ? audiogram : rule.GetAdultEquivalentAudiogram(audiogram, fittingDetails, reug, recd);
        }

        TargetRulesCapability Capabilities(TargetRuleType rule)
        {
            TargetRule targetRule = Get(rule);
            // Each capability query below resolves the rule again. A kind without a rule yields
            // default(TargetRulesCapability).
            return targetRule == null ? default(TargetRulesCapability) : targetRule.GetCapabilities();
        }

        public bool IsAvailable(TargetRuleType rule) { return Capabilities(rule).IsAvailable; }
        public bool CanPredictReug(TargetRuleType rule) { return Capabilities(rule).CanPredictReug; }
        public bool CanPredictRecdh(TargetRuleType rule) { return Capabilities(rule).CanPredictRecdh; }
        public bool CanPredictRecdt(TargetRuleType rule) { return Capabilities(rule).CanPredictRecdt; }
        public bool CanPredictMle(TargetRuleType rule) { return Capabilities(rule).CanPredictMle; }
        public bool SupportsVocalEffort(TargetRuleType rule) { return Capabilities(rule).SupportsVocalEffort; }
        public NorsaVel.GenericXmlSerializer.SerializableVersion GetTargetVersionNumber(TargetRuleType rule) { return Capabilities(rule).TargetVersion; }

        /// <summary>The custom rules available, by type: none while the custom (Excel) rule is out of the build (csproj says why).</summary>
        public Dictionary<TargetRuleType, TargetRule> GetCustomTargetRules()
        {
            // A new empty dictionary on every call, so a caller may fill it without affecting
            // later calls.
            return new Dictionary<TargetRuleType, TargetRule>();
        }

        /// <summary>The properties of the external rules available, by type: null while the custom (Excel) rule, the only external one, is out of the build.</summary>
        public Dictionary<TargetRuleType, ExternalTargetRule.RuleProperties> GetPropertiesList()
        {
            // Null rather than an empty dictionary, unlike GetCustomTargetRules, so callers must
            // test for null.
            return null;
        }

        public string GetTargetRulesName(TargetRuleType rule)
        {
            TargetRule targetRule = Get(rule);
            return targetRule == null ? null : targetRule.GetName();
        }

        public void DebugSaveState(TargetRuleType rule)
        {
            TargetRule targetRule = Get(rule);
            // Does nothing when the rule kind cannot be created.
            if (targetRule != null)
                targetRule.DebugSaveState();
        }

        /// <summary>
        /// Afterwards the cache is empty, so a later Get creates fresh rules. The stored predicted
        /// UCL curves are not reset.
        /// </summary>
        public void Dispose()
        {
            foreach (TargetRule rule in rules.Values)
                rule.Dispose();
            // Cleared after the loop, because removing entries while enumerating Values would
            // throw.
            rules.Clear();
        }
    }
}
