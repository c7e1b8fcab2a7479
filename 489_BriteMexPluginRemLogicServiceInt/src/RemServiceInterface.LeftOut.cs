// Members of the REM service interface with no counterpart in this version: the evaluation of the
// measurements against the required-measurements (PMM) configuration, and the refresh of the test
// modality (the kernel's request names a test modality type this interface does not know). Left out
// of the build (csproj says why).
using TestType = BriteMex.Plugin.Rem.Data.StateStore.TestType;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
using TestTypeConfiguration = BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface.TestType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxbeVel.MediaConfiguration;
using IxbeVel.RequiredMeasurements.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using static BriteMex.Plugin.Rem.Types;
using Storage = BriteMex.Plugin.Rem.Data.Storage;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    public partial class RemServiceInterface
    {
        public void RefreshTestModality()
        {
            if (PostNotification != null)
                PostNotification(this, new NotificationEventArgs(new RequestTestmodalityChangeNotification()));
        }

        #region PMM
        public bool IsTestPresentInRequirements(TestTypeConfiguration testType)
        {
            var retVal = false;

            // Requirements are loaded at most once. After a load that yields null, the flag stops
            // any further attempts.
            if (_pmmDataRequirements == null && !_pmmDataRequirementsInitialized)
            {
                _pmmDataRequirements = GetPmmDataRequirements();
            }

            if (_pmmDataRequirements != null)
            {
                // Only tests that are both supported and selected count. If no requirements could
                // be loaded, this returns false.
                retVal = _pmmDataRequirements.PmmDataConfiguration.RequiredTests.Any(x => (x.TestType == testType) && x.Supported && x.Selected);
            }

            return retVal;
        }

        /// <summary>
        /// Evaluate measurements
        /// </summary>
        public EvaluationResult EvaluateMeasurements()
        {
            // When requirements exist but the common configuration is missing, no reload happens
            // once initialised, so the method keeps returning null.
            if (_pmmDataRequirements == null || _commonRequirements == null)
            {
                if (!_pmmDataRequirementsInitialized)
                {
                    _pmmDataRequirements = GetPmmDataRequirements();
                }
            }

            if (_pmmDataRequirements != null && _commonRequirements != null)
            {
                return EvaluatePmmMeasurements(_pmmDataRequirements, this.DataHandler.Storage, this.MediaConfigurations, _commonRequirements);
            }

            return null;
        }

        private PmmDataRequirements GetPmmDataRequirements()
        {
            // The flag is set first, so a deserialize exception still counts as initialised and is
            // not retried.
            _pmmDataRequirementsInitialized = true;
            PmmDataRequirements pmmRequireMents = null;

            var reqMeasurementConfig = Configuration.RemViewSettings.AvailableRequiredMeasurementConfigs.FirstOrDefault(x => x.Key == Configuration.RemViewSettings.RequiredMeasurementsOptions.RequiredMeasurementsConfig);

            if (reqMeasurementConfig.Value != null)
            {
                // Only the requirement entry for this plugin is used. If it is absent, the result
                // is null and _commonRequirements is left unchanged.
                var requireMeasurementInfo = reqMeasurementConfig.Value.Requirements?.FirstOrDefault(x => x.Plugin == "BriteMex.Plugin.Rem.RemPlugin");

                if (requireMeasurementInfo != null)
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(PmmDataRequirements));
                    var xmlContent = requireMeasurementInfo.RequirementInfo.OuterXml;
                    pmmRequireMents = serializer.Deserialize(new System.IO.StringReader(xmlContent)) as PmmDataRequirements;

                    // The common configuration is only replaced when a plugin entry is found.
                    _commonRequirements = requireMeasurementInfo.Configuration;
                }
            }

            return pmmRequireMents;
        }

        public static EvaluationResult EvaluatePmmMeasurements(
            PmmDataRequirements pmmDataRequirements,
            Storage storage,
            MediaConfigurationCache mediaConfigurations,
            CommonPluginConfiguration commonRequirements)
        {
            // Each side gets its own clone, so validation of one side cannot alter the other's
            // requirements.
            var configs = new Dictionary<RightLeft, PmmDataRequirements>
            {
                {RightLeft.Right, (PmmDataRequirements) pmmDataRequirements?.Clone()},
                {RightLeft.Left,  (PmmDataRequirements) pmmDataRequirements?.Clone()}
            };
            var evaluationResult = new EvaluationResult();
            if (pmmDataRequirements != null)
            {
                var pmmRequirementsForEval = pmmDataRequirements.PmmDataConfiguration.RequiredTests.Any(x => x.Supported && x.Selected);

                var result1 = new Dictionary<Ear, IPmmDataRequirementsResult>();

                // If no test is both supported and selected, result1 stays empty. All() on it is
                // then true, so AllRequirementsMet becomes true with no data.
                if (pmmRequirementsForEval)
                {
                    var pmmProvider = new PmmValidator();

                    foreach (var item in Enum.GetValues(typeof(RightLeft)))
                    {
                        if (configs[(RightLeft)item].PmmDataConfiguration.RequiredTests != null)
                        {
                            result1.Add(GetEar((RightLeft)item), pmmProvider.Validate(storage, configs[(RightLeft)item].PmmDataConfiguration, (RightLeft)item, mediaConfigurations));
                        }
                    }
                }

                evaluationResult.AllRequirementsMet = result1.All(x => x.Value.PmmRequirementsMet);
                evaluationResult.IsCriteriaViolated = result1.Any(x => x.Value.RequiredTests.Any(y => y.MeasuredStatus == PmmMeasuredStatus.CriteriaViolated));
                evaluationResult.EvaluationData = result1;
                // commonRequirements is dereferenced without a check, so callers must pass it
                // whenever the requirements are non-null.
                evaluationResult.HeaderText = commonRequirements.FailureDescription;
                evaluationResult.IsCommentRequired = commonRequirements.IsCommentRequired;
                // The progress indicator is evaluated last because it may read the flags already
                // set on evaluationResult.
                evaluationResult.ProgressIndicator = EvaluateProgressIndication(result1, evaluationResult);
            }
            else
            {
                // No requirements means not met and empty data. The header, comment flag and
                // progress are left at their defaults.
                evaluationResult.AllRequirementsMet = false;
                evaluationResult.EvaluationData = new Dictionary<Ear, IPmmDataRequirementsResult>();
            }

            return evaluationResult;
        }
        #endregion
    }
}
