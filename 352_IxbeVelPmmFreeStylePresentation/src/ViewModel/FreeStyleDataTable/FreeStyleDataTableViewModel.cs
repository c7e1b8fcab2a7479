/*
 * Supplies a data table of free-style measurements for one ear, built on DataTableViewModelBase.
 * The constructor keeps the left and right current-free-style controllers and subscribes to
 * messenger events for test changes, scale, fitting mode, frequency weighting and curve colors.
 * ParseWysiwygSettings takes scale, fitting mode and weighting from the free-style configuration
 * when UseWyswygSettings is set and that value exists, and otherwise from the element's Settings.
 * GetCurrentEarMeasurements reads the controller that matches EarState, and GetResponse and
 * GetRmsValue apply A-weighting when it is active. Each event handler re-parses its setting and
 * then calls UpdateData to refresh the table.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.SeveritySettingsEditor.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.FreeStylePresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleDataTable
{
    [RegisterType(typeof(IFreeStyleDataTableViewModel))]
    [RegisterResource(@"ViewModel\FreeStyleDataTable\Resource.xaml")]
    [GenerateLangText("Name", "FreeStyle Data Table")]
    public class FreeStyleDataTableViewModel : DataTableViewModelBase, IFreeStyleDataTableViewModel
    {
                public override string DisplayName
        {
            get
            {
                // Lang.Name throws InvalidOperationException rather than returning null when the
                // resource key is absent.
                return Lang.Name();
            }
        }

                /// <summary>
                /// The base constructor runs before these registrations. The free-style
                /// configuration is not loaded here but by InitializeConfiguration. Each of the six
                /// registrations routes one event type to a private handler further down.
                /// </summary>
                public FreeStyleDataTableViewModel(IGUIMessenger messenger, ICurrentFreeStyleController<FreeStyleLId> currentFreeStyleControllerLeft, ICurrentFreeStyleController<FreeStyleRId> currentFreeStyleControllerRight, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger, IReferencedAudiogramSupplier audiogramSupplier, IHlSplConversionProvider splConversionProvider) : 
                base(messenger, configurationRepository, logger, audiogramSupplier, splConversionProvider)
        {
            this._currentFreeStyleControllerLeft = currentFreeStyleControllerLeft;
            this._currentFreeStyleControllerRight = currentFreeStyleControllerRight;
            messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleLId>>(this, new Action<CurrentFreeStyleChangedEvent<FreeStyleLId>>(this.CurrentLeftFreeStyleChanged));
            messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleRId>>(this, new Action<CurrentFreeStyleChangedEvent<FreeStyleRId>>(this.CurrentRightFreeStyleChanged));
            messenger.Register<ScaleConfigurationUpdatedEvent<FreeStyleConfigurationId>>(this, new Action<ScaleConfigurationUpdatedEvent<FreeStyleConfigurationId>>(this.FreeStyleScaleModeChanged));
            messenger.Register<FittingModeUpdatedEvent<FreeStyleConfigurationId>>(this, new Action<FittingModeUpdatedEvent<FreeStyleConfigurationId>>(this.FreeStyleFittingModeChanged));
            messenger.Register<IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Event.FrequencyWeightingUpdatedEvent>(this, new Action<IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Event.FrequencyWeightingUpdatedEvent>(this.FrequencyWeightingChanged));
            messenger.Register<CurveColorChangedEvent<FreeStyleConfigurationId>>(this, new Action<CurveColorChangedEvent<FreeStyleConfigurationId>>(this.CurveColorsUpdated));
        }

                /// <summary>
                /// The element is hidden only when printing with ShowIfContent set and no data
                /// available. On screen an empty table stays visible.
                /// </summary>
                protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = !IsDataAvailable;
            }
            else
            {
                HideElement = false;
            }
        }

                /// <summary>
                /// When no configuration is loaded, each argument is null, so every setting falls
                /// back to Settings. Colors are parsed last, through their own override.
                /// </summary>
                protected override void ParseWysiwygSettings()
        {
            ParseScale(this._freeStyleConfiguration?.Scale);
            ParseFittingMode(this._freeStyleConfiguration?.FittingMode);
            ParseFrequencyWeighting(this._freeStyleConfiguration?.FrequencyWeighting);
            this.ParseCurveColorSettings();
        }

                /// <summary>
                /// The configuration loads once per instance. If the repository returns null or a
                /// non-IFreeStyleConfiguration object, an error is logged and the field stays null,
                /// so a later call tries again. Callers use ?. on it and fall back to Settings.
                /// </summary>
                protected sealed override void InitializeConfiguration()
        {
            if (_freeStyleConfiguration == null)
            {
                _freeStyleConfiguration = ConfigurationRepository.GetConfiguration(FreeStyleConfigurationId.UniqueId) as IFreeStyleConfiguration;
                if (_freeStyleConfiguration == null)
                {
                    Logger.WriteError("FreeStyle configuration model is null.");
                }
            }
        }

                /// <summary>
                /// Returns null when EarState is neither Left nor Right, when there is no current
                /// test, when Measurements is null, or when it is empty and no audiogram is
                /// referenced. An empty list with ReferencedAudiogramDataId set is still returned,
                /// so the referenced audiogram can be shown.
                /// </summary>
                protected override IEnumerable<Measurement> GetCurrentEarMeasurements()
        {
            FreeStyleTest v = null;
            if (EarState == Ear.Left)
            {
                v = _currentFreeStyleControllerLeft.CurrentFreeStyleData;
            }
            else if (EarState == Ear.Right)
            {
                v = _currentFreeStyleControllerRight.CurrentFreeStyleData;
            }
            if (((v == null) || (v.Measurements == null)) || (!v.Measurements.Any<FreeStyleMeasurement>() && !v.ReferencedAudiogramDataId.HasValue))
            {
                return null;
            }
            // Set only on the non-null path, so a null return leaves the previous value in place.
            this.ReferencedAudiogramDataId = v.ReferencedAudiogramDataId;
            return v.Measurements;
        }

                /// <summary>
                /// A null point yields NaN instead of throwing. Under A-weighting the frequency's
                /// correction is added to Output. For example, Output 80 with a correction of −3
                /// gives 77. Any other weighting returns Output unchanged.
                /// </summary>
                protected override double GetResponse(MeasurementPoint point)
        {
            if (point == null)
            {
                return double.NaN;
            }
            if (CurrentFrequencyWeighting == FrequencyWeighting.A)
            {
                return (point.Output + PmmUtility.AWeightingCorrection(point.Frequency));
            }
            return point.Output;
        }

                /// <summary>
                /// Builds the default palette from six color settings, one per curve. The
                /// configured colors, these defaults and UseWyswygSettings then go to
                /// PmmConfiguration.GetPreferredValue, whose result becomes CurveColors.
                /// </summary>
                protected override void ParseCurveColorSettings()
        {
            CurveColors c = new CurveColors();
            c.Add(Curves.Curve1, ColorConverterUtility.GetColorFromHexValue(Settings.GetColorSetting("FreeStyleCurve1Color"), true));
            c.Add(Curves.Curve2, ColorConverterUtility.GetColorFromHexValue(Settings.GetColorSetting("FreeStyleCurve2Color"), true));
            c.Add(Curves.Curve3, ColorConverterUtility.GetColorFromHexValue(Settings.GetColorSetting("FreeStyleCurve3Color"), true));
            c.Add(Curves.Curve4, ColorConverterUtility.GetColorFromHexValue(Settings.GetColorSetting("FreeStyleCurve4Color"), true));
            c.Add(Curves.Curve5, ColorConverterUtility.GetColorFromHexValue(Settings.GetColorSetting("FreeStyleCurve5Color"), true));
            c.Add(Curves.Curve6, ColorConverterUtility.GetColorFromHexValue(Settings.GetColorSetting("FreeStyleCurve6Color"), true));
            IxbeVel.Pmm.PmmConfigurationModel.Interface.ICurveColors d = c;
            CurveColors = PmmConfiguration.GetPreferredValue<IxbeVel.Pmm.PmmConfigurationModel.Interface.ICurveColors>(_freeStyleConfiguration?.CurveColors, d, UseWyswygSettings);
        }

                /// <summary>
                /// The configured value wins only when UseWyswygSettings is true and the value is
                /// present. Otherwise the "FrequencyWeighting" entry in Settings is parsed.
                /// </summary>
                private void ParseFrequencyWeighting(FrequencyWeighting? frequencyWeighting)
        {
            CurrentFrequencyWeighting = (UseWyswygSettings && frequencyWeighting.HasValue) ? frequencyWeighting.Value : PmmExtensions.ParseEnumSetting<FrequencyWeighting>("FrequencyWeighting", Settings);
        }

                /// <summary>
                /// Same rule as the weighting: a null fitting mode, or UseWyswygSettings being
                /// false, reads "FittingMode" from Settings.
                /// </summary>
                private void ParseFittingMode(FittingMode? fittingMode)
        {
            CurrentFittingMode = (UseWyswygSettings && fittingMode.HasValue) ? fittingMode.Value : PmmExtensions.ParseEnumSetting<FittingMode>("FittingMode", Settings);
        }

                /// <summary>
                /// For example, with UseWyswygSettings true and a null scale, the "Scale" entry in
                /// Settings decides.
                /// </summary>
                private void ParseScale(Scale? scale)
        {
            CurrentScale = (UseWyswygSettings && scale.HasValue) ? scale.Value : PmmExtensions.ParseEnumSetting<Scale>("Scale", Settings);
        }

        /// <summary>
        /// Under A-weighting the curve is copied into CurvePoints. The weighted RMS is divided by
        /// 10 and rounded away from zero, so 425 gives 42.5, which becomes 43. Other weightings use
        /// the base calculation.
        /// </summary>
        protected override double GetRmsValue(Measurement measurement)
        {
            if (CurrentFrequencyWeighting == FrequencyWeighting.A)
            {
                return Math.Round((FreeStyleUtility.GetWeigthtedRms(ConvertToCurvePoints(measurement.Curve)) / 10), MidpointRounding.AwayFromZero);
            }
            return base.GetRmsValue(measurement);
        }

                /// <summary>
                /// Copies only frequency and output into a new list. The input sequence is read in
                /// full once.
                /// </summary>
                private IEnumerable<CurvePoint> ConvertToCurvePoints(IEnumerable<MeasurementPoint> measPoints)
        {
            List<CurvePoint> curvePoints = new List<CurvePoint>();
            foreach (MeasurementPoint point in measPoints)
            {
                curvePoints.Add(new CurvePoint(point.Frequency, point.Output));
            }
            return curvePoints;
        }

                /// <summary>
                /// Ignored unless UseWyswygSettings is set. The event's contents are not read, and
                /// all six colors are re-parsed from scratch.
                /// </summary>
                private void CurveColorsUpdated(CurveColorChangedEvent<FreeStyleConfigurationId> ev)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            ParseCurveColorSettings();
            UpdateData();
        }

                /// <summary>
                /// Skips the refresh when the received weighting equals the current one, which
                /// avoids a redundant UpdateData. Because UseWyswygSettings is true here,
                /// ParseFrequencyWeighting adopts the received value, or the Settings entry if it
                /// has none.
                /// </summary>
                private void FrequencyWeightingChanged(IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Event.FrequencyWeightingUpdatedEvent obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            var current = CurrentFrequencyWeighting;
            var recieved = obj.FrequencyWeighting;
            var result = current != recieved;
            if (result)
            {
                ParseFrequencyWeighting(obj.FrequencyWeighting);
                UpdateData();
            }
        }

                /// <summary>
                /// Same pattern as the weighting handler: it is ignored outside WYSIWYG mode and
                /// only a changed fitting mode triggers a refresh.
                /// </summary>
                private void FreeStyleFittingModeChanged(FittingModeUpdatedEvent<FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            var current = CurrentFittingMode;
            var recieved = obj.FittingMode;
            var result = current != recieved;
            if (result)
            {
                ParseFittingMode(obj.FittingMode);
                UpdateData();
            }
        }

                /// <summary>
                /// Same pattern for scale: only a value that differs from CurrentScale is parsed
                /// and redrawn.
                /// </summary>
                private void FreeStyleScaleModeChanged(ScaleConfigurationUpdatedEvent<FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            var current = CurrentScale;
            var recieved = obj.Scale;
            var result = current != recieved;
            if (result)
            {
                ParseScale(obj.Scale);
                UpdateData();
            }
        }

        /// <summary>
        /// Refreshes only when this table shows the right ear and the event comes from the same
        /// controller instance. Events from other right-ear controllers are ignored.
        /// </summary>
        private void CurrentRightFreeStyleChanged(CurrentFreeStyleChangedEvent<FreeStyleRId> obj)
        {
            if (EarState == Ear.Right && _currentFreeStyleControllerRight.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

                /// <summary>
                /// Mirror of the right-ear handler, keyed on EarState Left and the left
                /// controller's ControllerId.
                /// </summary>
                private void CurrentLeftFreeStyleChanged(CurrentFreeStyleChangedEvent<FreeStyleLId> obj)
        {
            if (EarState == Ear.Left && _currentFreeStyleControllerLeft.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Assigned once in the constructor and read by GetCurrentEarMeasurements and the
        /// ear-change handlers.
        /// </summary>
        private ICurrentFreeStyleController<FreeStyleLId> _currentFreeStyleControllerLeft;
        private ICurrentFreeStyleController<FreeStyleRId> _currentFreeStyleControllerRight;
        /// <summary>
        /// Null until InitializeConfiguration succeeds. It stays null if the repository has no
        /// matching configuration.
        /// </summary>
        private IFreeStyleConfiguration _freeStyleConfiguration;

        /// <summary>
        /// Localized text lookups for this view model, read through a single shared
        /// ResourceManager.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Name()
            {
                // GetString with only a key uses the current UI culture.
                var message = _rm.GetString("Name");
                if (message == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                }
                return message;
            }
            /// <summary>
            /// The resource base name is this class's full name, resolved from the assembly that
            /// contains it.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleDataTable.FreeStyleDataTableViewModel", typeof(FreeStyleDataTableViewModel).Assembly);
        }
    }
}
