/*
 * Draws the standard sweep curves of one ear's current test set as coloured lines on a frequency
 * response graph report element. The constructor subscribes to configuration-updated events. Only
 * while UseWyswygSettings is set, these events reread the gain offset and SPL range, rebuild the
 * axes and request updates for both ears. SelectEar registers for data changes of the selected
 * ear's controller and unregisters the other, and each such change rebuilds Series from scratch
 * through UpdateData. Curve colours come from StandardTestCurveColor, keyed by sweep type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraphBase;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface.Events;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraph
{
    [RegisterType(typeof(IFrequencyResponseGraphViewModel))]
    [RegisterResource("ViewModel\\FrequencyResponseGraph\\Resource.xaml")]
    [GenerateLangText("DisplayName", "Standard Frequency Response Graph")]
    public class FrequencyResponseGraphViewModel : FrequencyResponseGraphViewModelBase, IFrequencyResponseGraphViewModel
    {
        /// <summary>
        /// The two controllers supply the current test data per ear; GetCurrentTestSet chooses
        /// between them by EarState.
        /// </summary>
        private readonly ICurrentStandardTestController<StandardTestLId> _leftController;
        private readonly ICurrentStandardTestController<StandardTestRId> _rightController;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        /// <summary>
        /// Built from the same messenger in the constructor; SelectEar and both TriggerUpdate paths
        /// go through it for the left and right identifiers.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// MinWidth and MinHeight are also the fallback the base class sizes against when the
        /// observed size is zero or NaN.
        /// </summary>
        public override double MinWidth => 250;
        public override double MinHeight => 235;
        public override double OriginalWidth => 280;
        public override double OriginalHeight => 265;
        public override string DisplayName => Lang.DisplayName();

        /// <summary>
        /// One colour lookup for all curves of this instance; looking up a sweep type absent from
        /// its mapping throws KeyNotFoundException.
        /// </summary>
        private readonly StandardTestCurveColor _curveColor = new StandardTestCurveColor();

        public FrequencyResponseGraphViewModel(
            IGUIMessenger messenger,
            ICurrentStandardTestController<StandardTestLId> leftController,
            ICurrentStandardTestController<StandardTestRId> rightController,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            _leftController = leftController;
            _rightController = rightController;
            _configurationRepository = configurationRepository;
            _viewModelUpdater = new ViewModelUpdater(messenger);

            // Registered after the fields are assigned, because ConfigurationUpdated uses the
            // repository and the updater.
            messenger.Register<FrequencyResponseConfigurationUpdatedEvent<StandardTestConfigurationId>>(this,
                ConfigurationUpdated);
        } 

        private void ConfigurationUpdated(FrequencyResponseConfigurationUpdatedEvent<StandardTestConfigurationId> ev)
        {
            // Configuration changes are ignored while template settings are in use, so template
            // values are not replaced.
            if (!UseWyswygSettings) return;
            ReadWysiwygConfiguration();
            UpdateGraphAxis();
            // Both ears are triggered regardless of EarState.
            _viewModelUpdater.TriggerUpdate<StandardTestLId>();
            _viewModelUpdater.TriggerUpdate<StandardTestRId>();
        }

        /// <summary>
        /// Empty: nothing needs preparing before the base class parses the first settings.
        /// </summary>
        protected override void InitializeConfiguration()
        {
        }

        protected override void ReadTemplateSettings()
        {
            // double.Parse uses the current culture and throws when the setting is not a number,
            // so a template must carry a valid GainOffset.
            GainOffset = double.Parse(Settings.GetStringSetting("GainOffset"));
            SplLevelRange = Settings.GetComplexXmlSetting<RangeData>("SplLevelRange");
        }

        /// <summary>
        /// The stored configuration is used when it carries an SPL axis. When it is missing or
        /// carries no SPL axis, the template settings are read instead.
        /// </summary>
        protected override void ReadWysiwygConfiguration()
        {
            var configuration =
                _configurationRepository
                    .GetConfiguration(StandardTestConfigurationId.UniqueId)
                    as IStandardTestConfiguration;
            if (configuration == null || configuration.SplAxis == null)
            {
                ReadTemplateSettings();
                return;
            }
            // GainOffset and both SPL bounds come from the stored configuration, replacing any
            // template values read earlier.
            GainOffset = configuration.GainOffset;
            SplLevelRange = new RangeData
                                {
                                    LowerBound =
                                        configuration.SplAxis.LowerBound,
                                    UpperBound =
                                        configuration.SplAxis.UpperBound
                                };
        }

        /// <summary>
        /// Reads EarState rather than the parameter; ParseSettings passes EarState, so both agree.
        /// At most one ear stays registered: Left registers left and unregisters right, Right does
        /// the reverse, any other value unregisters both.
        /// </summary>
        protected override void SelectEar(Ear ear)
        {
            if (EarState == Ear.Left)
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<StandardTestLId>(StandardTestLeftDataChanged,
                    _leftController);
            else
                _viewModelUpdater?.UnregisterForDataModelUpdates<StandardTestLId>();

            if (EarState == Ear.Right)
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<StandardTestRId>(StandardTestRightDataChanged,
                    _rightController);
            else
                _viewModelUpdater?.UnregisterForDataModelUpdates<StandardTestRId>();
        }

        private StandardTestSet GetCurrentTestSet()
        {
            // Any ear other than Left reads the right controller.
            return EarState == Ear.Left
                ? _leftController.CurrentStandardTestData.DataSet
                : _rightController.CurrentStandardTestData.DataSet;
        }

        protected override void TriggerUpdate()
        {
            _viewModelUpdater.TriggerUpdate<StandardTestLId>();
            _viewModelUpdater.TriggerUpdate<StandardTestRId>();
        }

        protected override void UpdateData()
        {
            // Clearing first removes curves of a previous test set even when the new one is null,
            // and the Series change lets the base class recompute HideElement.
            Series.Clear();

            var currentTestSet = GetCurrentTestSet();
            if (currentTestSet == null)
            {
                return;
            }
            AddStandardSweepMeasurement(currentTestSet);
        }

        protected override double GetAspectRatio()
        {
            // Fixed width-to-height ratio passed to the base sizing code.
            return 1.0582;
        }

        private void AddStandardSweepMeasurement(StandardTestSet currentTestSet)
        {
            // A null or empty curve list leaves Series empty.
            if (currentTestSet.MeasurementCurves == null || !currentTestSet.MeasurementCurves.Any())
                return;
            // The loop casts each entry to StandardSweepMeasurement, so any other element type
            // throws InvalidCastException.
            foreach (StandardSweepMeasurement measurement in currentTestSet.MeasurementCurves)
            {
                // Ltass curves are skipped even though StandardTestCurveColor maps a colour for
                // them.
                if (measurement.SweepType == StandardSweepTestType.Ltass) continue;
                
                // GetSymbol plots raw output, or for gain measurements output minus input shifted
                // by GainOffset.
                var symbolPoints = measurement.Curve.Select(x => GetSymbol(x, measurement.IsGainMeasurement));

                var shape = new LineShape();
                var solidColorBrush = new System.Windows.Media.SolidColorBrush(_curveColor[measurement.SweepType]);
                shape.SetFormatting(solidColorBrush, 1, 10);
                shape.SetLine(symbolPoints);
                Series.Add(shape);
            }
        }

        /// <summary>
        /// Both data handlers ignore the event content and rebuild from the selected ear's current
        /// data.
        /// </summary>
        private void StandardTestRightDataChanged(EventBase<StandardTestRId> ev)
        {
            UpdateData();
        }

        private void StandardTestLeftDataChanged(EventBase<StandardTestLId> ev)
        {
            UpdateData();
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Reads the key from this class's embedded resources and throws
            /// InvalidOperationException when it is missing instead of returning null.
            /// </summary>
            public static string DisplayName()
            {
                var x = _rm.GetString("DisplayName");
                if (x == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DisplayName"); 
                }
                return x;
            }

            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraph.FrequencyResponseGraphViewModel", typeof (FrequencyResponseGraphViewModel).Assembly);
        }
    }
}
