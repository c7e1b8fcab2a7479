/*
 * Checks an audiogram's tone and speech measurements against the active required-measurements
 * configuration and reports the outcome per ear. The configuration is chosen by name from the
 * installation's sets, the entry for the Aud plugin is deserialized from XML into
 * AudDataRequirements, and the plugin's CommonPluginConfiguration is cached as a side effect of
 * that lookup. Callers first supply the audiogram and PTA details through the setters, then call
 * UpdateDashboard or EvaluateMeasurements. Tone or speech evaluation runs a validator for each
 * ear, merges the per-ear results into overall flags, violation text and a progress indicator, and
 * UpdateDashboard raises EvaluationResultUpdatedEvent with the result. A separate overload
 * evaluates tone data against requirements passed in as arguments and leaves the cached state
 * alone.
 */
using IxbeVel.RequiredMeasurements.Interface;
using IxbeVel.RequiredMeasurements.Interface.Aud;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Logic.RequiredMeasurements
{
    public class RequiredMeasurementsEvaluationService
    {
        /// <summary>
        /// Gives access to the general view options (the available configuration sets and the
        /// selected set's name) and to the plugin's masking levels, which both validators are built
        /// from.
        /// </summary>
        public IConfiguration Configuration { get; set; }
        /// <summary>
        /// Requirements currently in use. UpdateDashboard replaces them on every call, the tone and
        /// speech evaluators read them, and they are null when no set or plugin entry matches.
        /// </summary>
        private IxbeVel.RequiredMeasurements.Interface.Aud.AudDataRequirements _audDataRequirements;
        /// <summary>
        /// Set only by GetAudDataRequirements after a plugin entry is found. It supplies the
        /// FailureDescription and IsCommentRequired copied into each result, and every evaluation
        /// entry point needs it to be non-null.
        /// </summary>
        private CommonPluginConfiguration _commonRequirements;
        /// <summary>
        /// EvaluateMeasurements(TM) checks this before it reloads requirements.
        /// </summary>
        private bool _audDataRequirementsInitalized = false;
        private IAudTestModality _activeTestModality;
        /// <summary>
        /// Measurement whose tone audiograms, trail and speech measurements are validated. Tone
        /// evaluation skips the per-ear validation when it is null, but speech evaluation reads it
        /// directly.
        /// </summary>
        private AudioMeasurement Audiogram;
        /// <summary>
        /// The speech validator reads CalculatedPta from these details and also receives the
        /// details object itself.
        /// </summary>
        private IPtaDetails _ptaDetails;
        /// <summary>
        /// Public flag set by the first call to GetAudDataRequirements, whatever that call returns.
        /// GetCommonEvaluationPluginConfiguration reads it to decide whether a load has already
        /// been tried.
        /// </summary>
        public bool audDataRequirementsInitialized = false;
        /// <summary>
        /// Raised by UpdateDashboard with the evaluation result and the caller's toggleConfig
        /// value.
        /// </summary>
        public event EventHandler<EvaluationResultEventArgs> EvaluationResultUpdatedEvent;

        /// <summary>
        /// The configuration must not be null, because GetAudDataRequirements reads
        /// GeneralViewOptions from it without a check.
        /// </summary>
        public RequiredMeasurementsEvaluationService(IConfiguration config)
        {
            Configuration = config;
        }

        /// <summary>
        /// Evaluations read this field when they run, so the audiogram must be set before
        /// UpdateDashboard or the parameterless evaluators are called.
        /// </summary>
        public void SetAudiogram(AudioMeasurement audiogram) 
        {
            Audiogram = audiogram;
        }

        /// <summary>
        /// Must be set before a speech evaluation, which reads CalculatedPta from it.
        /// </summary>
        public void SetPtaDetails(IPtaDetails details)
        {
            _ptaDetails = details;    
        }

        /// <summary>
        /// Finds the active requirements in stages: load the available sets if there are none yet,
        /// pick the set whose key matches the selected name, pick that set's entry for the Aud
        /// plugin, then deserialize its XML. It returns null as soon as any stage finds nothing,
        /// and each call deserializes the XML again into a new object.
        /// </summary>
        public IxbeVel.RequiredMeasurements.Interface.Aud.AudDataRequirements GetAudDataRequirements()
        {
            // The flag is raised before any lookup, so it records that a load was tried even when
            // the lookup returns null or the loader fails.
            audDataRequirementsInitialized = true;

            // The installation's configurations, which the active one is picked from, come from the
            // DI loader the first time they are needed.
            if (Configuration.GeneralViewOptions.AvailableRequiredMeasurementConfigs.Count == 0)
            {
                try
                {
                    // TryResolve yields null when no loader is registered. The set list then stays
                    // empty and the method returns null.
                    var loader = DiContainerClass.Instance.TryResolve<IRequiredMeasurementsLoader>();
                    if (loader != null)
                        Configuration.GeneralViewOptions.AvailableRequiredMeasurementConfigs = loader.GetRequiredMeasurements();
                }
                catch (IOException ex)
                {
                    // Only IOException is caught here. Execution continues with the empty list, so
                    // this call returns null; any other exception from the loader reaches the
                    // caller.
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteWarning("RequiredMeasurementsEvaluationService: no required-measurement configurations: " + ex.Message);
                }
            }

            // clone the needed requirements
            AudDataRequirements retVal = null;
            // The match ignores case because both sides are lowered, so a stored key "Standard"
            // matches a selected name "STANDARD". The selected name must not be null, since
            // ToLower is called on it.
            var requirementsInfo = Configuration.GeneralViewOptions.AvailableRequiredMeasurementConfigs.FirstOrDefault(x => x.Key.ToLower() == Configuration.GeneralViewOptions.RequiredMeasurementOptions.RequiredMeasurementsConfig.ToLower()).Value;
            if (requirementsInfo != null)
            {
                // The null-conditional gives null when the set has no Requirements list. Of
                // several entries for this plugin name, the first one wins.
                var requirements = requirementsInfo.Requirements?.FirstOrDefault(x => x.Plugin.ToLower() == "BriteMex.Plugin.Aud.AudPlugin".ToLower());
                if (requirements != null)
                {
                    // Round-trips the entry's XML element through XmlSerializer, using its
                    // OuterXml as the text.
                    var serializer = new XmlSerializer(typeof(AudDataRequirements));
                    var xmlText = requirements.RequirementInfo.OuterXml;
                    // The as cast yields null when the deserialized object is not an
                    // AudDataRequirements.
                    retVal = serializer.Deserialize(new StringReader(xmlText)) as AudDataRequirements;
                    // The common configuration comes from the same plugin entry as the
                    // requirements and is cached here for later results.
                    _commonRequirements = requirements.Configuration;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the cached common configuration only when both the requirements and the common
        /// configuration are present. It loads requirements only if GetAudDataRequirements has
        /// never run on this instance, and otherwise returns null.
        /// </summary>
        public CommonPluginConfiguration GetCommonEvaluationPluginConfiguration()
        {
            // use the evaluated version if it exists
			if (_audDataRequirements == null || _commonRequirements == null)
			{
                if (!audDataRequirementsInitialized)
                {
                    // A successful load also fills _commonRequirements, so the check below can
                    // pass straight after it.
                    _audDataRequirements = GetAudDataRequirements();
                }
            }

            if (_audDataRequirements != null && _commonRequirements != null)
            {
                return _commonRequirements;
            }
            return null;
        }

        /// <summary>
        /// Reloads the requirements on every call, so a change to the selected set takes effect
        /// here. It evaluates and raises the event only when both the requirements and the modality
        /// are non-null; otherwise it returns null and raises no event.
        /// </summary>
        public EvaluationResult UpdateDashboard(IAudTestModality activeTestModality, bool toggleConfig)
        {
            // update the requirements incase they have changed ex this feature has been called when the user is moving
            // between talkers
            _audDataRequirements = GetAudDataRequirements();

            EvaluationResult retVal = null;
            if (_audDataRequirements != null && activeTestModality != null)
            {
                // The result can be null, for example when _commonRequirements is null or the
                // modality is neither Tone nor Speech. The event below is still raised in that
                // case, carrying the null result.
                retVal = EvaluateMeasurements(activeTestModality.TestModality);

                this.EvaluationResultUpdatedEvent?.Invoke(this, new EvaluationResultEventArgs(retVal, toggleConfig));
            }

            return retVal;
        }

        /// <summary>
        /// Loads requirements when either cached value is missing. It then sends TM.Tone and
        /// TM.Speech to their evaluators and returns null for any other modality or when
        /// requirements are still unavailable.
        /// </summary>
        public EvaluationResult EvaluateMeasurements(TM tm)
        {
            // use the evaluated version if it exists
			if (_audDataRequirements == null || _commonRequirements == null)
			{
                if (!_audDataRequirementsInitalized)
                {
                    _audDataRequirements = GetAudDataRequirements();
                }
            }

            if (_audDataRequirements != null && _commonRequirements != null)
            {
                // Each branch returns the evaluator's result directly, so nothing after the switch
                // runs for a handled modality.
                switch (tm)
                {
                    case TM.Tone:
                        {
                            return EvaluateToneMeasurements();
                        }
                    case TM.Speech:
                        {
                            return EvaluateSpeechMeasurements();
                        }
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Validates tone data for both ears, reconciles contralateral bone conduction between the
        /// ears, applies the manual-entry and CNT/DNT/NR limits across both ears together, and then
        /// sets the overall flags, text and progress. The steps must run in that order because each
        /// one reads the values the one before it wrote.
        /// </summary>
        public EvaluationResult EvaluateToneMeasurements()
        {
            // Each ear receives its own object returned by Clone, and the limit checks further
            // down read their percentages from the Right entry.
            Dictionary<RightLeft, AudDataRequirements> requirements = new Dictionary<RightLeft, AudDataRequirements> 
            { 
                { RightLeft.Right, (AudDataRequirements)_audDataRequirements?.Clone() },
                { RightLeft.Left, (AudDataRequirements)_audDataRequirements?.Clone() }
            };
            // The result starts with default values. When no tone frequency is selected, only the
            // header text and the comment flag are filled in below.
            EvaluationResult retVal = new EvaluationResult();

            if(_audDataRequirements != null)
            {
                // Tone checks run only when at least one frequency in AC, BC, MCL or UCL is both
                // Supported and Selected.
                if (_audDataRequirements.ToneDataConfiguration.AcConfig.Frequencies.Any(x => x.Supported && x.Selected) ||
                    _audDataRequirements.ToneDataConfiguration.BcConfig.Frequencies.Any(x => x.Supported && x.Selected) ||
                    _audDataRequirements.ToneDataConfiguration.MclConfig.Frequencies.Any(x => x.Supported && x.Selected) ||
                    _audDataRequirements.ToneDataConfiguration.UclConfig.Frequencies.Any(x => x.Supported && x.Selected))
                {
                    Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, BriteMex.Plugin.Aud.RequiredMeasurements.Interface.IToneDataRequirementsResult> toneResult = new Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, IToneDataRequirementsResult>();
                   
                        // One validator instance serves both ears. Its
                        // ToneValidationContraBcStatus and its status helpers are read after both
                        // ears have been validated.
                        ToneValidator toneValidator = new ToneValidator(this.Configuration.PluginConfiguration.MaskingAssistantLevels);
                        // Validate tone for each ear
                        foreach (RightLeft earVal in Enum.GetValues(typeof(RightLeft)))
                        {
                            // When no audiogram is set, no entry is added for that ear.
                            var audiogram = Audiogram;
                            if (audiogram != null)
                            {
                                var ear = GetEar(earVal);
                                // Each call receives all the audiograms and the trail together
                                // with the current ear's own tone configuration copy.
                                var result = toneValidator.Validate(audiogram.Tone.Audiograms, audiogram.Trail, requirements[earVal].ToneDataConfiguration, earVal);
                                toneResult.Add(ear, result);
                            }

                        }

                    // bc and the opposite bc must be in sync when it comes to Inserted vs Measured
                    // since SNR cannot be tested for both ear combine the results
                    foreach (var item in toneValidator.ToneValidationContraBcStatus)
                    {
                        // Each item pairs a frequency (Key) with an ear (Value). The BC point at
                        // that frequency takes the HWStatus of the same frequency on the opposite
                        // ear and is marked IsMeasuredDueToSmallABGap, so both ears report one
                        // shared status.
                        var bcFreq = toneResult[GetEar(item.Value)].RequiredBcFrequencies.FirstOrDefault(x => x.Frequency == item.Key);
                        var opositeEar = GetEar(item.Value) == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear.Left ? BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear.Right : BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear.Left;
                        var opositeFreq = toneResult[opositeEar].RequiredBcFrequencies.FirstOrDefault(x => x.Frequency == item.Key);

                        bcFreq.HWStatus = opositeFreq.HWStatus;
                        bcFreq.IsMeasuredDueToSmallABGap = true;
                    }

                    // The pooled manual-entry and CNT/DNT/NR flags are written into both ears
                    // before the totals below read them.
                    SetManualEntryAndCntDntNrUsageExceeded(requirements, toneResult, toneValidator);

                    foreach (RightLeft earVal in Enum.GetValues(typeof(RightLeft)))
                    {
                        // BC status is worked out again here because the HWStatus copies made
                        // above can change whether the BC points count as accepted.
                        toneResult[GetEar(earVal)].BcRequirementsStatus = toneValidator.GetThresholdRequirementStatus(toneResult[GetEar(earVal)].RequiredBcFrequencies);
                    }

                    // Requires every ear to be Accepted in all four categories with no exceeded
                    // limit. A Missing status therefore also fails this check.
                    retVal.AllRequirementsMet = toneResult.All(x 
                        => x.Value.AcRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted && 
                        x.Value.AcManualEntryUsageExceeded == false && 
                        x.Value.AcCntDntNrUsageExceeded == false &&
                        x.Value.BcRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted &&
                        x.Value.BcManualEntryUsageExceeded == false &&
                        x.Value.BcCntDntNrUsageExceeded == false &&
                        x.Value.MclRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted &&
                        x.Value.MclManualEntryUsageExceeded == false &&
                        x.Value.MclCntDntNrUsageExceeded == false &&
                        x.Value.UclRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted &&
                        x.Value.UclManualEntryUsageExceeded == false &&
                        x.Value.UclCntDntNrUsageExceeded == false);
                    // Counts only NotAccepted statuses and exceeded limits as violations. For
                    // example, an ear with AC Missing and everything else Accepted makes
                    // AllRequirementsMet false but leaves IsCriteriaViolated false.
                    retVal.IsCriteriaViolated = toneResult.Any(x 
                        => x.Value.AcRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.NotAccepted ||
                        x.Value.AcManualEntryUsageExceeded == true ||
                        x.Value.AcCntDntNrUsageExceeded == true ||
                        x.Value.BcRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.NotAccepted ||
                        x.Value.BcManualEntryUsageExceeded == true ||
                        x.Value.BcCntDntNrUsageExceeded == true ||
                        x.Value.MclRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.NotAccepted ||
                        x.Value.MclManualEntryUsageExceeded == true ||
                        x.Value.MclCntDntNrUsageExceeded == true ||
                        x.Value.UclRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.NotAccepted ||
                        x.Value.UclManualEntryUsageExceeded == true ||
                        x.Value.UclCntDntNrUsageExceeded == true
                        );
                    retVal.ViolatedCriteriaText = GetViolateCriteriaText(toneResult);
                    retVal.EvaluationData = toneResult;
                    // Must run after IsCriteriaViolated and ViolatedCriteriaText are set, because
                    // the progress indicator copies both.
                    retVal.ProgressIndicator = EvaluateProgressIndication(toneResult, retVal);
                    
                }

                // Header and comment flag are set whenever requirements exist, even when no tone
                // frequency was selected.
                retVal.HeaderText = _commonRequirements.FailureDescription;
                retVal.IsCommentRequired = _commonRequirements.IsCommentRequired;
            }
            else
            {
                // No requirements: the result reports not met and carries an empty per-ear
                // dictionary rather than null.
                retVal.AllRequirementsMet = false;
                retVal.EvaluationData = new Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, IToneDataRequirementsResult>();
            }

            return retVal;
        }

        /// <summary>
        /// Converts the RightLeft value to the Ear key used by the result dictionaries. Any value
        /// not handled by the two cases throws ArgumentException.
        /// </summary>
        private static BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear GetEar(RightLeft ear)
        {
            switch(ear)
            {
                case RightLeft.Left:
                    return BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear.Right;
                case RightLeft.Right:
                    return BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear.Left;
                default:
                    throw new ArgumentException($"Invalid ear type: {ear}");
            }
        }

        /// <summary>
        /// For each of AC, BC, MCL and UCL, pools the required frequencies of both ears and, when
        /// that category's configured maximum percentage is above zero, computes one exceeded flag
        /// and writes it to both ears. When a category's config is null or its maximum is zero or
        /// less, its flags keep whatever the validator set.
        /// </summary>
        private void SetManualEntryAndCntDntNrUsageExceeded(Dictionary<RightLeft, AudDataRequirements> requirements, Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, IToneDataRequirementsResult> toneResult, ToneValidator toneValidator)
        {
            var right = toneResult[GetEar(RightLeft.Left)];

            var left = toneResult[GetEar(RightLeft.Right)];
            // ToList makes a new list, so adding the other ear's points does not change the
            // collection held in the result.
            var allAcFrequencies = right.RequiredAcFrequencies.ToList();
            allAcFrequencies.AddRange(left.RequiredAcFrequencies);
            if (requirements[RightLeft.Right].ToneDataConfiguration.AcConfig != null)
            {
                if (requirements[RightLeft.Right].ToneDataConfiguration.AcConfig.MaxManualEntryPercentage > 0)
                {
                    // The chained assignment gives both ears the same value, because the limit
                    // applies to the combined points of both ears and not to each ear alone.
                    right.AcManualEntryUsageExceeded = left.AcManualEntryUsageExceeded = toneValidator.GetManualEntryStatus(requirements[RightLeft.Right].ToneDataConfiguration.AcConfig.MaxManualEntryPercentage, allAcFrequencies);
                }
                if (requirements[RightLeft.Right].ToneDataConfiguration.AcConfig.MaxCntDntNrPercentage > 0)
                {
                    right.AcCntDntNrUsageExceeded = left.AcCntDntNrUsageExceeded = toneValidator.GetCntDntNrStatus(requirements[RightLeft.Right].ToneDataConfiguration.AcConfig.MaxCntDntNrPercentage, allAcFrequencies);
                }
            }
            // BC pooling follows the same pattern as AC, using the BC maximum percentages from the
            // Right configuration copy.
            var allBcFrequencies = right.RequiredBcFrequencies.ToList();
            allBcFrequencies.AddRange(left.RequiredBcFrequencies);
            if (requirements[RightLeft.Right].ToneDataConfiguration.BcConfig != null)
            {
                if (requirements[RightLeft.Right].ToneDataConfiguration.BcConfig.MaxManualEntryPercentage > 0)
                {
                    right.BcManualEntryUsageExceeded = left.BcManualEntryUsageExceeded = toneValidator.GetManualEntryStatus(requirements[RightLeft.Right].ToneDataConfiguration.BcConfig.MaxManualEntryPercentage, allBcFrequencies);
                }
                if (requirements[RightLeft.Right].ToneDataConfiguration.BcConfig.MaxCntDntNrPercentage > 0)
                {
                    right.BcCntDntNrUsageExceeded = left.BcCntDntNrUsageExceeded = toneValidator.GetCntDntNrStatus(requirements[RightLeft.Right].ToneDataConfiguration.BcConfig.MaxCntDntNrPercentage, allBcFrequencies);
                }
            }
            // MCL pooling follows the same pattern with the MCL limits.
            var allMclFrequencies = right.RequiredMclFrequencies.ToList();
            allMclFrequencies.AddRange(left.RequiredMclFrequencies);
            if (requirements[RightLeft.Right].ToneDataConfiguration.MclConfig != null)
            {
                if (requirements[RightLeft.Right].ToneDataConfiguration.MclConfig.MaxManualEntryPercentage > 0)
                {
                    right.MclManualEntryUsageExceeded = left.MclManualEntryUsageExceeded = toneValidator.GetManualEntryStatus(requirements[RightLeft.Right].ToneDataConfiguration.MclConfig.MaxManualEntryPercentage, allMclFrequencies);
                }
                if (requirements[RightLeft.Right].ToneDataConfiguration.MclConfig.MaxCntDntNrPercentage > 0)
                {
                    right.MclCntDntNrUsageExceeded = left.MclCntDntNrUsageExceeded = toneValidator.GetCntDntNrStatus(requirements[RightLeft.Right].ToneDataConfiguration.MclConfig.MaxCntDntNrPercentage, allMclFrequencies);
                }
            }
            // UCL pooling follows the same pattern with the UCL limits.
            var allUclFrequencies = right.RequiredUclFrequencies.ToList();
            allUclFrequencies.AddRange(left.RequiredUclFrequencies);
            if (requirements[RightLeft.Right].ToneDataConfiguration.UclConfig != null)
            {
                if (requirements[RightLeft.Right].ToneDataConfiguration.UclConfig.MaxManualEntryPercentage > 0)
                {
                    right.UclManualEntryUsageExceeded = left.UclManualEntryUsageExceeded = toneValidator.GetManualEntryStatus(requirements[RightLeft.Right].ToneDataConfiguration.UclConfig.MaxManualEntryPercentage, allUclFrequencies);
                }
                if (requirements[RightLeft.Right].ToneDataConfiguration.UclConfig.MaxCntDntNrPercentage > 0)
                {
                    right.UclCntDntNrUsageExceeded = left.UclCntDntNrUsageExceeded = toneValidator.GetCntDntNrStatus(requirements[RightLeft.Right].ToneDataConfiguration.UclConfig.MaxCntDntNrPercentage, allUclFrequencies);
                }
            }
        }

        /// <summary>
        /// Builds at most one line per category: a "missing" line when every ear is Missing,
        /// otherwise an "incomplete" or "not fulfilled" line when any ear is not Accepted or
        /// exceeds a limit. A category that is fully accepted adds nothing, and TrimEnd removes the
        /// trailing newline.
        /// </summary>
        private string GetViolateCriteriaText(Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, IToneDataRequirementsResult> toneResult)
        {
            // Example: AC Missing on both ears and BC Accepted with the left ear over its
            // manual-entry limit gives the AC-missing line followed by the BC-not-fulfilled line.
            // With an empty dictionary, All is true, so every "missing" line is added.
            string result = string.Empty;
            // If Both results are missing show missing ac
            if (toneResult.All(x => x.Value.AcRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Missing))
            {
                result += (StringResource.AcMissing + Environment.NewLine);
            }
            else if (toneResult.Any(x => x.Value.AcRequirementsStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted || x.Value.AcManualEntryUsageExceeded || x.Value.AcCntDntNrUsageExceeded))
            {
                result += (StringResource.AcIncomplete + Environment.NewLine);
            }

            // If Both results are missing show missing bc
            if (toneResult.All(x => x.Value.BcRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Missing))
            {
                result += (StringResource.BcMissing + Environment.NewLine);
            }
            else if (toneResult.Any(x => x.Value.BcRequirementsStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted || x.Value.BcManualEntryUsageExceeded || x.Value.BcCntDntNrUsageExceeded))
            {
                result += (StringResource.BcRequirementsNotFulfilled + Environment.NewLine);
            }

            // MCL and UCL use the same missing-versus-not-fulfilled choice as AC and BC.
            if (toneResult.All(x => x.Value.MclRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Missing))
            {
                result += (StringResource.MclMissing + Environment.NewLine);
            }
            else if (toneResult.Any(x => x.Value.MclRequirementsStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted || x.Value.MclManualEntryUsageExceeded || x.Value.MclCntDntNrUsageExceeded))
            {
                result += (StringResource.MclRequirementsNotFulfilled + Environment.NewLine);
            }

            if (toneResult.All(x => x.Value.UclRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Missing))
            {
                result += (StringResource.UclMissing + Environment.NewLine);
            }
            else if (toneResult.Any(x => x.Value.UclRequirementsStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted || x.Value.UclManualEntryUsageExceeded || x.Value.UclCntDntNrUsageExceeded))
            {
                result += (StringResource.UclRequirementsNotFulfilled + Environment.NewLine);
            }

            return result.TrimEnd();
        }

        /// <summary>
        /// The maximum counts the required points of every category on both ears whose status is
        /// not OutOfReach. Current progress counts Measured points, and for UCL and MCL also
        /// Inserted points. The violation total adds up several per-category counts, so a point
        /// that fails more than one category is counted more than once.
        /// </summary>
        private ProgressIndicator EvaluateProgressIndication(Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, IToneDataRequirementsResult> toneResult,EvaluationResult evaluationResult)
        {
            // Example: two ears each needing 6 AC points, one of them out of reach, add 11 to the
            // maximum; if 8 of those are Measured, 8 is added to the current progress.
            return new ProgressIndicator()
            {
                MaximumValue = new List<int>()
                {
                    toneResult.Sum(x => x.Value.RequiredAcFrequencies.Count(y => y.MeasuredStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdMeasuredStatus.OutOfReach)),
                    toneResult.Sum(x => x.Value.RequiredBcFrequencies.Count(y => y.MeasuredStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdMeasuredStatus.OutOfReach)),
                    toneResult.Sum(x => x.Value.RequiredUclFrequencies.Count(y => y.MeasuredStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.UclMeasuredStatus.OutOfReach)),
                    toneResult.Sum(x => x.Value.RequiredMclFrequencies.Count(y => y.MeasuredStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.MclMeasuredStatus.OutOfReach))
                }.Sum(),
                CurrentProgress = new List<int>()
                {
                        toneResult.Sum(x => x.Value.RequiredAcFrequencies.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured)),
                        toneResult.Sum(x => x.Value.RequiredBcFrequencies.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured)),
                        toneResult.Sum(x => x.Value.RequiredUclFrequencies.Count(y => y.MeasuredStatus == UclMeasuredStatus.Measured || y.MeasuredStatus == UclMeasuredStatus.Inserted)),
                        toneResult.Sum(x => x.Value.RequiredMclFrequencies.Count(y => y.MeasuredStatus == MclMeasuredStatus.Measured || y.MeasuredStatus == MclMeasuredStatus.Inserted))
                    }.Sum(),
                IsCriteriaViolated = evaluationResult.IsCriteriaViolated,
                NumberOfViolations = new List<int>()
                {

                    toneResult.Sum(x => x.Value.RequiredAcFrequencies.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.MaskingStatus != ThresholdMaskingStatus.Accepted && y.MaskingStatus != ThresholdMaskingStatus.Missing)),
                    toneResult.Sum(x => x.Value.RequiredAcFrequencies.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.HWStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdHwlStatus.Accepted && y.HWStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdHwlStatus.Missing)),
                    toneResult.Sum(x => x.Value.RequiredAcFrequencies.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && (y.IsEntryManual && x.Value.AcManualEntryUsageExceeded || y.IsCntDntNrPoint && x.Value.AcCntDntNrUsageExceeded || y.TransducerStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdTransducerStatus.Occlusion_Ucl_Exceeded || y.TransducerStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdTransducerStatus.Not_Accepted))),
                    toneResult.Sum(x => x.Value.RequiredBcFrequencies.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.MaskingStatus != ThresholdMaskingStatus.Accepted && y.MaskingStatus != ThresholdMaskingStatus.Missing)),
                    toneResult.Sum(x => x.Value.RequiredBcFrequencies.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.IsEntryManual && x.Value.BcManualEntryUsageExceeded || y.IsCntDntNrPoint && x.Value.BcCntDntNrUsageExceeded)),
                    toneResult.Sum(x => x.Value.RequiredBcFrequencies.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.HWStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdHwlStatus.Accepted && y.HWStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdHwlStatus.Missing)),
                    toneResult.Sum(x => x.Value.RequiredUclFrequencies.Count(y => y.MeasuredStatus == UclMeasuredStatus.Inserted || y.IsEntryManual && x.Value.UclManualEntryUsageExceeded || y.IsCntDntNrPoint && x.Value.UclCntDntNrUsageExceeded)),
                    toneResult.Sum(x => x.Value.RequiredUclFrequencies.Count(y => (y.MeasuredStatus == UclMeasuredStatus.Measured || y.MeasuredStatus == UclMeasuredStatus.Inserted) && y.AssesmentStatus == PureToneAssesmentStatus.NotAccepted)),
                    toneResult.Sum(x => x.Value.RequiredMclFrequencies.Count(y => y.MeasuredStatus == MclMeasuredStatus.Inserted || y.IsEntryManual && x.Value.MclManualEntryUsageExceeded || y.IsCntDntNrPoint && x.Value.MclCntDntNrUsageExceeded))
                }.Sum(),
                ToolTipText = evaluationResult.ViolatedCriteriaText
            };
        }
        /// <summary>
        /// Speech counterpart of the tone evaluator. It validates each ear against its speech
        /// configuration, pools the AC and sound-field limits across both ears, and sets the same
        /// overall flags, text and progress indicator.
        /// </summary>
        public EvaluationResult EvaluateSpeechMeasurements()
        {
            Dictionary<RightLeft, AudDataRequirements> requirements = new Dictionary<RightLeft, AudDataRequirements>
            {
                { RightLeft.Right, (AudDataRequirements)_audDataRequirements?.Clone() },
                { RightLeft.Left, (AudDataRequirements)_audDataRequirements?.Clone() }
            };

            EvaluationResult retVal = new EvaluationResult();

            if (_audDataRequirements != null)
            {
                // Reads the speech measurements from the stored audiogram, so SetAudiogram must
                // have been called first.
                List<SpeechMeasurement> speechMeasurementData = Audiogram.Speech.SpeechMeasurements.ToList();
               
                // Speech checks run only when at least one AC or sound-field test is both
                // Supported and Selected.
                if (_audDataRequirements.SpeechDataConfiguration.Ac.SpeechTest.Any(x => x.Supported && x.Selected) ||
                    _audDataRequirements.SpeechDataConfiguration.Sf.SpeechTest.Any(x => x.Supported && x.Selected))
                {
                    Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, ISpeechDataRequirementsResult> speechResults = new Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, ISpeechDataRequirementsResult>();

                        // Built from the same plugin masking levels as the tone validator, and
                        // shared by both ears.
                        SpeechValidator speechValidator = new SpeechValidator(this.Configuration.PluginConfiguration.MaskingAssistantLevels);
                        foreach (RightLeft earVal in Enum.GetValues(typeof(RightLeft)))
                        {
                           
                            // The air-bone-dependent setting comes from the tone BC configuration
                            // and stays false when the tone or BC configuration is absent.
                            bool airBoneDependantSelected = false;
                            if (requirements[earVal].ToneDataConfiguration?.BcConfig != null)
                            {
                            airBoneDependantSelected = requirements[earVal].ToneDataConfiguration.BcConfig.AirBoneDependentSelected;
                            }

                        // An ear gets a result only when its speech configuration has an AC
                        // section.
                        if (requirements[earVal].SpeechDataConfiguration.Ac != null)
                        {
                            // The validator receives all speech measurements, the tone audiograms,
                            // this ear's speech configuration, the calculated PTA, the trail, the
                            // PTA details and the air-bone flag.
                            speechResults.Add(GetEar(earVal), speechValidator.Validate(speechMeasurementData, Audiogram.Tone.Audiograms, requirements[earVal].SpeechDataConfiguration, earVal, this._ptaDetails.CalculatedPta, Audiogram.Trail, this._ptaDetails, airBoneDependantSelected));
                        }
                        }
                        // Pools both ears' test types so that one manual-entry flag and one
                        // CNT/DNT/NR flag apply to both ears.
                        SetManualEntryAndCntDntNrUsageExceeded(requirements, speechResults, speechValidator);

                        // As with tone, a Missing AC or sound-field status fails
                        // AllRequirementsMet.
                        retVal.AllRequirementsMet = speechResults.All(x 
                           => x.Value.AcRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted && 
                           x.Value.AcManualEntryUsageExceeded == false && 
                           x.Value.AcCntDntNrUsageExceeded == false &&
                           x.Value.SfRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted &&
                           x.Value.SfManualEntryUsageExceeded == false &&
                           x.Value.SfCntDntNrUsageExceeded == false);
                        // Only NotAccepted statuses and exceeded limits count as violations, so a
                        // status that is merely Missing does not set this flag.
                        retVal.IsCriteriaViolated = speechResults.Any(x 
                           => x.Value.AcRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.NotAccepted ||
                           x.Value.AcManualEntryUsageExceeded == true ||
                           x.Value.AcCntDntNrUsageExceeded == true ||
                           x.Value.SfRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.NotAccepted ||
                           x.Value.SfManualEntryUsageExceeded == true ||
                           x.Value.SfCntDntNrUsageExceeded == true);
                        retVal.ViolatedCriteriaText = GetViolateCriteriaText(speechResults);
                        retVal.EvaluationData = speechResults;
                        // Reads the IsCriteriaViolated and ViolatedCriteriaText values set just
                        // above, so it must stay after them.
                        retVal.ProgressIndicator = EvaluateProgressIndication(speechResults, retVal);
                    
                }
                // Like the tone path, the header text and comment flag are set whenever
                // requirements exist.
                retVal.HeaderText = _commonRequirements.FailureDescription;
                retVal.IsCommentRequired = _commonRequirements.IsCommentRequired;
            }
            else
            {
                retVal.AllRequirementsMet = false;
                retVal.EvaluationData = new Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, ISpeechDataRequirementsResult>();
            }

            return retVal;
        }

        /// <summary>
        /// Unlike the tone version, these flags are computed every time without a percentage
        /// threshold check. The validator receives the AC or sound-field configuration from the
        /// Right copy and applies the limits itself.
        /// </summary>
        private void SetManualEntryAndCntDntNrUsageExceeded(
            Dictionary<RightLeft, AudDataRequirements> requirements, 
            Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, ISpeechDataRequirementsResult> speechResult,
            SpeechValidator speechValidator)
        {
            var right = speechResult[GetEar(RightLeft.Left)];
            var left = speechResult[GetEar(RightLeft.Right)];
            // ToList gives a new list for pooling, and the same pattern is repeated below for the
            // sound-field test types.
            var allAcSpeechTestTypes = right.RequiredAcTestTypes.ToList();
            allAcSpeechTestTypes.AddRange(left.RequiredAcTestTypes);
            right.AcManualEntryUsageExceeded = left.AcManualEntryUsageExceeded = speechValidator.GetManualEntryExceeded(allAcSpeechTestTypes, requirements[RightLeft.Right].SpeechDataConfiguration.Ac);
            right.AcCntDntNrUsageExceeded = left.AcCntDntNrUsageExceeded = speechValidator.GetCntDntNrUsageExceeded(allAcSpeechTestTypes, requirements[RightLeft.Right].SpeechDataConfiguration.Ac);
            var allSfSpeechTestTypes = right.RequiredSfTestTypes.ToList();
            allSfSpeechTestTypes.AddRange(left.RequiredSfTestTypes);
            right.SfManualEntryUsageExceeded = left.SfManualEntryUsageExceeded = speechValidator.GetManualEntryExceeded(allSfSpeechTestTypes, requirements[RightLeft.Right].SpeechDataConfiguration.Sf);
            right.SfCntDntNrUsageExceeded = left.SfCntDntNrUsageExceeded = speechValidator.GetCntDntNrUsageExceeded(allSfSpeechTestTypes, requirements[RightLeft.Right].SpeechDataConfiguration.Sf);
        }

        /// <summary>
        /// The maximum counts AC and sound-field test types that are not OutOfReach, and current
        /// progress counts those that are Measured. The violation total adds eight counts over
        /// masking, level, word-list type and entry/transducer problems, so one test type can add
        /// more than one.
        /// </summary>
        private ProgressIndicator EvaluateProgressIndication(Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, ISpeechDataRequirementsResult> speechResult, EvaluationResult evaluationResult)
        {
            return new ProgressIndicator()
            {
                MaximumValue = new List<int>()
                {
                    speechResult.Sum(x => x.Value.RequiredAcTestTypes.Count(y => y.MeasuredStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdMeasuredStatus.OutOfReach)),
                    speechResult.Sum(x => x.Value.RequiredSfTestTypes.Count(y => y.MeasuredStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdMeasuredStatus.OutOfReach)),
                }.Sum(),
                CurrentProgress = new List<int>()
                {
                        speechResult.Sum(x => x.Value.RequiredAcTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured)),
                        speechResult.Sum(x => x.Value.RequiredSfTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured)),
                    }.Sum(),

                IsCriteriaViolated = evaluationResult.IsCriteriaViolated,
                NumberOfViolations = new List<int>()
                {
                    speechResult.Sum(x => x.Value.RequiredAcTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.MaskingStatus != ThresholdMaskingStatus.Accepted && y.MaskingStatus != ThresholdMaskingStatus.Missing)),
                    speechResult.Sum(x => x.Value.RequiredAcTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.LevelStatus == SpeechLevelStatus.NotAccepted)),
                    speechResult.Sum(x => x.Value.RequiredAcTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.WordlistTypeStatus == SpeechWordlistTypeStatus.NotAccepted)),
                    speechResult.Sum(x => x.Value.RequiredAcTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && (y.IsEntryManual && x.Value.AcManualEntryUsageExceeded || y.IsCntDntNrPoint && x.Value.AcCntDntNrUsageExceeded || y.TransducerStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdTransducerStatus.Occlusion_Ucl_Exceeded || y.TransducerStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.ThresholdTransducerStatus.Not_Accepted))),
                    speechResult.Sum(x => x.Value.RequiredSfTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.MaskingStatus != ThresholdMaskingStatus.Accepted && y.MaskingStatus != ThresholdMaskingStatus.Missing)),
                    speechResult.Sum(x => x.Value.RequiredSfTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.LevelStatus == SpeechLevelStatus.NotAccepted)),
                    speechResult.Sum(x => x.Value.RequiredSfTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && y.WordlistTypeStatus == SpeechWordlistTypeStatus.NotAccepted)),
                    speechResult.Sum(x => x.Value.RequiredSfTestTypes.Count(y => y.MeasuredStatus == ThresholdMeasuredStatus.Measured && ( y.IsEntryManual && x.Value.SfManualEntryUsageExceeded || y.IsCntDntNrPoint && x.Value.SfCntDntNrUsageExceeded))),
                }.Sum(),
                ToolTipText = evaluationResult.ViolatedCriteriaText
            };
        }

        /// <summary>
        /// Same rule as the tone text: a "missing" line when every ear is Missing, otherwise an
        /// "incomplete" line when any ear is not Accepted or exceeds a limit, for AC and then
        /// sound-field.
        /// </summary>
        private string GetViolateCriteriaText(Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, ISpeechDataRequirementsResult> speechResult)
        {
            string result = string.Empty;
            // If Both results are missing show missing Ac
            if (speechResult.All(x => x.Value.AcRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Missing))
            {
                result += (StringResource.AcMissing + Environment.NewLine);
            }
            else if (speechResult.Any(x => x.Value.AcRequirementsStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted || x.Value.AcManualEntryUsageExceeded || x.Value.AcCntDntNrUsageExceeded))
            {
                result += (StringResource.AcIncomplete + Environment.NewLine);
            }

            // If Both results are missing show missing Sf
            if (speechResult.All(x => x.Value.SfRequirementsStatus == BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Missing))
            {
                result += (StringResource.SfMissing + Environment.NewLine);
            }
            else if (speechResult.Any(x => x.Value.SfRequirementsStatus != BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted || x.Value.SfManualEntryUsageExceeded || x.Value.SfCntDntNrUsageExceeded))
            {
                result += (StringResource.SfIncomplete + Environment.NewLine);
            }
            return result.TrimEnd();
        }

        /// <summary>
        /// Tone-only evaluation against requirements, audiogram, common configuration and masking
        /// levels passed as arguments. It neither reads nor writes the cached fields and raises no
        /// event, and it wraps the per-ear tone results in an AudDataRequirementsResult.
        /// </summary>
        public EvaluationResult EvaluateMeasurements(AudDataRequirements audDataRequirements, AudioMeasurement audiogram, CommonPluginConfiguration commonRequirements, MaskingAssistantLevels maskingAssistantLevels)
        {
            // As in the other evaluators, each ear receives its own object returned by Clone.
            var requirements = new Dictionary<RightLeft, AudDataRequirements>
             {
                { RightLeft.Right, (AudDataRequirements)audDataRequirements?.Clone() },
                { RightLeft.Left, (AudDataRequirements)audDataRequirements?.Clone() }
             };

            var retVal = new EvaluationResult();

            if (audDataRequirements != null)
            {
                ToneAudiogramSortedList.ToList(audiogram.Tone.Audiograms);
                IList<SpeechMeasurement> csv = audiogram.Speech.SpeechMeasurements;

                bool toneAcEnabled = false;
                bool toneBcEnabled = false;
                bool toneMclEnabled = false;
                bool toneUclEnabled = false;

                bool toneEnabled = false;
                // Each loop stops at the first frequency that is both Supported and Selected and
                // records that its category is enabled.
                foreach (FrequencyPointConfiguration fp in audDataRequirements.ToneDataConfiguration.AcConfig.Frequencies)
                {
                    if (fp.Supported && fp.Selected)
                    {
                        toneAcEnabled = true;
                        break;
                    }
                }
                if (!toneEnabled)
                {
                    foreach (FrequencyPointConfiguration fp in audDataRequirements.ToneDataConfiguration.BcConfig.Frequencies)
                    {
                        if (fp.Supported && fp.Selected)
                        {
                            toneBcEnabled = true;
                            break;
                        }
                    }
                }

                if (!toneEnabled)
                {
                    foreach (FrequencyPointConfiguration fp in audDataRequirements.ToneDataConfiguration.MclConfig.Frequencies)
                    {
                        if (fp.Supported && fp.Selected)
                        {
                            toneMclEnabled = true;
                            break;
                        }
                    }
                }

                if (!toneEnabled)
                {
                    foreach (FrequencyPointConfiguration fp in audDataRequirements.ToneDataConfiguration.UclConfig.Frequencies)
                    {
                        if (fp.Supported && fp.Selected)
                        {
                            toneUclEnabled = true;
                            break;
                        }
                    }
                }

                toneEnabled = (toneAcEnabled || toneBcEnabled || toneMclEnabled || toneUclEnabled);

                // Masking levels come from the argument rather than from Configuration.
                ToneValidator toneValidator = new ToneValidator(maskingAssistantLevels);
                Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, IToneDataRequirementsResult> toneResult = new Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, IToneDataRequirementsResult>();
                // Validate tone for each ear
                foreach (RightLeft earVal in Enum.GetValues(typeof(RightLeft)))
                {
                    // An ear is validated only when its tone configuration has an AC section.
                    if (requirements[earVal].ToneDataConfiguration.AcConfig != null)
                        {
                            toneResult.Add(GetEar(earVal), toneValidator.Validate(audiogram.Tone.Audiograms, audiogram.Trail, requirements[earVal].ToneDataConfiguration, earVal));
                        }
                }

                var evaluationData = new AudDataRequirementsResult(toneResult);
                retVal.EvaluationData = evaluationData;
                // When requirements are supplied, commonRequirements must not be null, because its
                // values are read here.
                retVal.HeaderText = commonRequirements.FailureDescription;
                retVal.IsCommentRequired = commonRequirements.IsCommentRequired;
            }
            else
            {
                retVal.AllRequirementsMet = false;
                // Without requirements, the result reports not met and wraps an empty per-ear
                // dictionary.
                retVal.EvaluationData = new AudDataRequirementsResult(new Dictionary<BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear, IToneDataRequirementsResult>());
            }
            return retVal;
        }
    }
}
