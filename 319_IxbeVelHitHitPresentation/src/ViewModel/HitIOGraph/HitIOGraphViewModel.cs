/*
 * Shows one ear's input/output SPL curve in a report graph, using the measurement from a lazily
 * resolved current-test controller for the left or the right ear. The base class calls
 * ParseSettings on initialization, on settings changes and on print-condition changes.
 * ParseSettings picks the Y range, resolves and registers the controller for the chosen ear, and
 * then triggers updates for both ears. Callbacks registered with the ViewModelUpdater call
 * UpdateData, which rebuilds Series and the caption. With WYSIWYG settings the Y range comes from
 * the stored test configuration and follows configuration-updated events; otherwise it comes from
 * the template setting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Hit.HitPresentation.Interface;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraph;
using IxbeVel.Hit.HitPresentation.ViewModel.IOGraph;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface.Events;
using IxbeVel.Hit.StandardTestModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.HitIOGraph
{
    [RegisterResource("ViewModel\\HitIOGraph\\Resources.xaml")]
    [RegisterType(typeof(IHitIOGraphViewModel))]
    [GenerateLangText("DisplayName", "HIT IO Graph")]
    public class HitIOGraphViewModel : IOGraphViewModel, IHitIOGraphViewModel
    {
        /// <summary>
        /// Each controller is resolved the first time ResolveController finds its ear selected, and
        /// is kept afterwards; it stays null until then.
        /// </summary>
        private ICurrentStandardTestController<StandardTestLId> _currentLeftController;
        private ICurrentStandardTestController<StandardTestRId> _currentRightController;

        private readonly ILogger _logger;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        /// <summary>
        /// Y range in SPL level, replaced by settings parsing or by configuration events;
        /// UpdateGraphAxis turns it into axis limits.
        /// </summary>
        internal RangeData SplLevelRange;
        /// <summary>
        /// Translated text from the HeaderText setting, placed at the start of every caption.
        /// </summary>
        private string _headerText;
        
        /// <summary>
        /// Subscribes and unsubscribes data-model updates per ear, and triggers them from
        /// ParseSettings.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdater;

        public override string DisplayName
        {
            get { return Lang.DisplayName(); }
        }
        public override double AspectRatio
        {
            // Width-to-height ratio that the base class keeps when it fits the graph into the
            // observed size.
            get { return 0.757; }
        }

        public HitIOGraphViewModel(IGUIMessenger messenger, ILazyResolve lazyResolver,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
            : base(messenger, lazyResolver)
        {
            _configurationRepository = configurationRepository;
            _logger = logger;
            // The subscription lasts for the object's lifetime, so changes to the stored output
            // range can move the Y axis while WYSIWYG settings are active.
            Messenger.Register<InputOutputConfigurationUpdatedEvent<StandardTestConfigurationId>>(this,
                InputOutputScaleChanged);

            _viewModelUpdater = new ViewModelUpdater(messenger);
        }

        private void InputOutputScaleChanged(InputOutputConfigurationUpdatedEvent<StandardTestConfigurationId> obj)
        {
            // With template-defined settings the template's range stays in force, so configuration
            // changes are ignored.
            if (!UseWyswygSettings) return;
            SplLevelRange = new RangeData
            {
                LowerBound = obj.SplOutRange.LowerBound,
                UpperBound = obj.SplOutRange.UpperBound
            };
            UpdateGraphAxis();
        }

        /// <summary>
        /// Both ear callbacks ignore the event payload, because UpdateData reads the current ear's
        /// data from its controller itself.
        /// </summary>
        private void CurrentRightDataChanged(EventBase<StandardTestRId> obj)
        {
            UpdateData();
        }

        private void CurrentLeftDataChanged(EventBase<StandardTestLId> obj)
        {
            UpdateData();
        }

        #region WysiwygSettings

        private void ReadWysiwygSetting()
        {
            // Without a repository the range is left as it was, and only an error is logged.
            if (_configurationRepository == null)
            {
                _logger.WriteError("Configuration model is not available");
                return;
            }
            var configuration = _configurationRepository.GetConfiguration(StandardTestConfigurationId.UniqueId)
                as IStandardTestConfiguration;
            // A configuration that is missing, of another type or without an SPL output range
            // falls back to the template setting, the same value used when WYSIWYG is off.
            if (configuration?.SplOutput == null)
            {
                SplLevelRange = Settings.GetComplexXmlSetting<RangeData>("SplLevelRange");
            }
            else
            {
                SplLevelRange = new RangeData
                {
                    LowerBound = configuration.SplOutput.LowerBound,
                    UpperBound = configuration.SplOutput.UpperBound
                };
            }
        }

        #endregion

        /// <summary>
        /// Resolves the controller for the current ear once, registers updates for that ear and
        /// unregisters the other one. An ear state that is neither Left nor Right unregisters both.
        /// This runs on every settings parse, so a change of ear moves the subscription.
        /// </summary>
        public void ResolveController()
        {
            if (EarState == Ear.Left && _currentLeftController == null)
            {
                _currentLeftController = LazyResolver.Resolve<ICurrentStandardTestController<StandardTestLId>>();
            }
            if (EarState == Ear.Right && _currentRightController == null)
            {
                _currentRightController = LazyResolver.Resolve<ICurrentStandardTestController<StandardTestRId>>();
            }

            if (EarState == Ear.Left)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel(CurrentLeftDataChanged, _currentLeftController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<StandardTestLId>();
            }

            if (EarState == Ear.Right)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel(CurrentRightDataChanged, _currentRightController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<StandardTestRId>();
            }
        }
        
        #region UpdateData
        internal void UpdateData()
        {
            // Series is cleared first, so a missing measurement leaves an empty graph. The base
            // class then hides the element in print mode when ShowOnlyIfContent is set.
            Series.Clear();
            var currentMeasurement = GetCurrentIOMeasurement();
            if (currentMeasurement == null)
            {
                // Without data the caption has no frequency: only the header and the ear name.
                GraphCaption = string.Format("{0} - {1}", _headerText, _earEnumResourceProvider.GetString(EarState));
                return;
            }

            UpdateGraphCaption(currentMeasurement.SignalFrequency);
            OverrideGraphSize();

            AddIOCurveToSeries(currentMeasurement.Curve);
        }

        /// <summary>
        /// Turns each point into a symbol with input on X and output on Y, then adds one line layer
        /// styled with the SplOut curve color. An empty sequence still adds a line with no points.
        /// </summary>
        private void AddIOCurveToSeries(IEnumerable<MeasurementPoint> currentMeasurement)
        {
            var curveColor = new StandardTestCurveColor();
            var pointList = new List<ISymbol>();
            foreach (var measurementPoint in currentMeasurement)
            {
                pointList.Add(new HitTestSymbol(measurementPoint.Input, measurementPoint.Output, null));
            }

            var currentCurve = new LineShape();
            currentCurve.SetFormatting(new SolidColorBrush(curveColor[StandardSweepTestType.SplOut]), 1, 10, null);
            currentCurve.SetLine(pointList);
            Series.Add(currentCurve);
        }

        /// <summary>
        /// A NaN frequency leaves the caption as it was. For example, header "IO", 1000 Hz and the
        /// left ear give "IO at 1000 Hz - " followed by the ear's resource text.
        /// </summary>
        public void UpdateGraphCaption(double signalFrequency)
        {
            if (!double.IsNaN(signalFrequency))
                GraphCaption = string.Format("{0} at {1} Hz - {2}",
                    _headerText, signalFrequency, _earEnumResourceProvider.GetString(EarState));
        }

        /// <summary>
        /// Takes the first SplOut curve from the current ear's controller. Any null link in the
        /// chain, or an ear state other than Left or Right, yields null.
        /// </summary>
        public StandardSweepMeasurement GetCurrentIOMeasurement()
        {
            return EarState == Ear.Left
                ? _currentLeftController?.CurrentStandardTestData.DataSet?.MeasurementCurves
                    ?.FirstOrDefault(x => x.SweepType == StandardSweepTestType.SplOut)
                : EarState == Ear.Right
                    ? _currentRightController?.CurrentStandardTestData.DataSet?.MeasurementCurves
                        ?.FirstOrDefault(x => x.SweepType == StandardSweepTestType.SplOut)
                    : null;
        }
        
        #endregion

        #region Abstracts
        /// <summary>
        /// The range must be set before UpdateGraphAxis runs. ResolveController runs before the two
        /// TriggerUpdate calls, so the current ear is registered when they fire.
        /// </summary>
        internal override void ParseSettings()
        {
            EarState = IxbeVel.Hit.Interface.Extensions.ParseEnumSetting<Ear>("Ear", Settings);
            _headerText = Settings.GetTranslatableSetting("HeaderText");
            ShowIfContent = IxbeVel.Hit.Interface.Extensions.GetBoolSettingValue("ShowOnlyIfContent", Settings);
            if (UseWyswygSettings)
            {
                ReadWysiwygSetting();
            }
            else
            {
                SplLevelRange = Settings.GetComplexXmlSetting<RangeData>("SplLevelRange");
            }
            UpdateGraphAxis();
            ResolveController();
            _viewModelUpdater.TriggerUpdate<StandardTestLId>();
            _viewModelUpdater.TriggerUpdate<StandardTestRId>();
        }

        #endregion
        #region UpdateGraphAxis

        /// <summary>
        /// Pads the range by 3 on each side: a range of 50 to 100 gives a Y axis of 47 to 103.
        /// </summary>
        private void UpdateGraphAxis()
        {
            YAxisMin = SplLevelRange.LowerBound - 3;
            YAxisMax = SplLevelRange.UpperBound + 3;
        }

        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Looks up strings in the resources named after this class, in this class's own
            /// assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Hit.HitPresentation.ViewModel.HitIOGraph.HitIOGraphViewModel", typeof(HitIOGraphViewModel).Assembly);

            public static string DisplayName()
            {
                // A missing key throws instead of returning a null display name.
                var text = _rm.GetString("DisplayName");
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DisplayName");
                }
                return text;
            }
        }
    }
}
