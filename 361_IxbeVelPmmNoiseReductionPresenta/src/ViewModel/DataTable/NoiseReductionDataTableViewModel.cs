/*
 * Supplies a data table with the noise reduction measurements of the ear shown, read from the left
 * or right current controller depending on EarState. The constructor subscribes to controller,
 * scale, fitting mode and curve colour events on the messenger, and each handler calls UpdateData
 * when it applies. InitializeConfiguration looads the shared noise reduction configuration once.
 * When UseWyswygSettings is set, colours, fitting mode and scale come from that configuration;
 * otherwise they come from the element's own Settings. ParseWysiwygSettings does nothing until the
 * configuration has been loaded.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using INoiseReductionConfiguration = IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface.INoiseReductionConfiguration;
using NoiseReductionConfigurationId = IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface.NoiseReductionConfigurationId;

#endregion


namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.DataTable
{
    /// <summary>
    /// This is view model for data table. In the last two revisions of Report LPC existed separate view model and separate XAML for noise reduction.
    /// New report requests data table control for noise reduction, with separate format.
    /// </summary>
    [RegisterType(typeof(INoiseReductionDataTableViewModel))]
    [RegisterResource(@"ViewModel\DataTable\Resources.xaml")]
    [GenerateLangText("DisplayName", "Noise Reduction Data Table")]
    public class NoiseReductionDataTableViewModel : DataTableViewModelBase, INoiseReductionDataTableViewModel
    {
        private readonly ICurrentNoiseReductionController<NoiseReductionRId> _currentNoiseReductionControllerRight;
        private readonly ICurrentNoiseReductionController<NoiseReductionLId> _currentNoiseReductionControllerLeft;
        /// <summary>
        /// Stays null until InitializeConfiguration finds a configuration of this type, so every
        /// reader guards against null.
        /// </summary>
        private INoiseReductionConfiguration _noiseReductionConfiguration;

        /// <summary>
        /// This is view model for data table. In the last two revisions of Report LPC existed separate view model and separate XAML for noise reduction.
        /// New report requests data table control for noise reduction, with separate format.
        /// </summary>
        
        public NoiseReductionDataTableViewModel(IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger,
            IGUIMessenger messenger, IReferencedAudiogramSupplier audiogramSupplier, IHlSplConversionProvider splConversionProvider,
            ICurrentNoiseReductionController<NoiseReductionLId> currentNoiseReductionControllerLeft, ICurrentNoiseReductionController<NoiseReductionRId> currentNoiseReductionControllerRight)
            : base(messenger, configurationRepository, logger, audiogramSupplier, splConversionProvider)
        {
            _currentNoiseReductionControllerLeft = currentNoiseReductionControllerLeft;
            _currentNoiseReductionControllerRight = currentNoiseReductionControllerRight;
            // Each event type goes to its own handler; the messenger registration is tied to this
            // instance as recipient.
            messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionLId>>(this, NoiseReductionLeftDataChanged);
            messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionRId>>(this, NoiseReductionRightDataChanged);
            messenger.Register<ScaleConfigurationUpdatedEvent<NoiseReductionConfigurationId>>(this, FreeStyleScaleModeChanged);
            messenger.Register<FittingModeUpdatedEvent<NoiseReductionConfigurationId>>(this, FreeStyleFittingModeChanged);
            messenger.Register<CurveColorChangedEvent<NoiseReductionConfigurationId>>(this, CurveColorsUpdated);
        }

        /// <inheritdoc />
        public override string DisplayName => Lang.DisplayName();

        /// <inheritdoc />
        protected override void EnsureElementConditionalVisibility()
        {
            // The element is hidden only when printing with ShowIfContent set and no data; for
            // example, with ShowIfContent true but IsPrintMode false it stays visible.
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = !IsDataAvailable;
            }
            else
            {
                HideElement = false;
            }
        }

        /// <inheritdoc />
        protected override sealed void InitializeConfiguration()
        {
            if (_noiseReductionConfiguration is null)
            {
                // The as cast gives null when the repository returns another type; the field then
                // stays null, so the next call tries the lookup again.
                _noiseReductionConfiguration = ConfigurationRepository.GetConfiguration(NoiseReductionConfigurationId.UniqueId) as INoiseReductionConfiguration;
                if (_noiseReductionConfiguration is null)
                {
                    Logger.WriteError("Noise reduction configuration model is null.");
                }
            }
        }
        /// <inheritdoc />
        protected override void ParseCurveColorSettings()
        {
            // Defaults are read from six fixed setting keys, one per curve, and turned from hex
            // strings into colours.
            CurveColors defaultCurveColors = new CurveColors
                                             {
                                                 {Curves.Curve1, Settings.GetColorSetting("Curve1Color").GetColorFromHexValue()},
                                                 {Curves.Curve2, Settings.GetColorSetting("Curve2Color").GetColorFromHexValue()},
                                                 {Curves.Curve3, Settings.GetColorSetting("Curve3Color").GetColorFromHexValue()},
                                                 {Curves.Curve4, Settings.GetColorSetting("Curve4Color").GetColorFromHexValue()},
                                                 {Curves.Curve5, Settings.GetColorSetting("Curve5Color").GetColorFromHexValue()},
                                                 {Curves.Curve6, Settings.GetColorSetting("Curve6Color").GetColorFromHexValue()}
                                             };
            // When no configuration is loaded, null is passed as the configured colours;
            // GetPreferredValue picks between them and the defaults using UseWyswygSettings.
            CurveColors = PmmConfiguration.GetPreferredValue(_noiseReductionConfiguration?.CurveColors, defaultCurveColors, UseWyswygSettings);
        }

        private void CurveColorsUpdated(CurveColorChangedEvent<NoiseReductionConfigurationId> ev)
        {
            // Outside WYSIWYG mode the colours come from the element settings, so configuration
            // colour changes are ignored.
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseCurveColorSettings();
            UpdateData();
        }

        /// <inheritdoc />
        protected override void ParseWysiwygSettings()
        {
            if (_noiseReductionConfiguration is null)
            {
                return;
            }

            ParseCurveColorSettings();
            // The nullable value lets ParseFittingMode fall back to the element setting when the
            // configuration has none.
            ParseFittingMode(_noiseReductionConfiguration?.FittingMode);
            ParseGraphScale(_noiseReductionConfiguration?.Scale);
        }

        /// <inheritdoc />
        protected override IEnumerable<Measurement> GetCurrentEarMeasurements()
        {
            NoiseReductionTest noiseReductionTest = null;
            // Any EarState other than Left reads the right controller.
            if (EarState == Ear.Left)
            {
                noiseReductionTest = _currentNoiseReductionControllerLeft.CurrentNoiseReductionData;
            }
            else
            {
                noiseReductionTest = _currentNoiseReductionControllerRight.CurrentNoiseReductionData;
            }

            // Returns null when there is no test, or when it has neither measurements nor a
            // referenced audiogram; a test with no measurements but an audiogram id goes on, so
            // Measurements may still be empty or null.
            if (noiseReductionTest is null || (noiseReductionTest.Measurements?.Any() != true && noiseReductionTest.ReferencedAudiogramDataId is null))
            {
                return null;
            }

            // The audiogram id is stored on the base view model as a side effect before the
            // measurements are returned.
            ReferencedAudiogramDataId = noiseReductionTest.ReferencedAudiogramDataId;
            return noiseReductionTest.Measurements;
        }

        private void FreeStyleFittingModeChanged(FittingModeUpdatedEvent<NoiseReductionConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            // Redraws only when the mode really differs from the one in use, so repeated events
            // cost nothing.
            if (CurrentFittingMode != obj.FittingMode)
            {
                ParseFittingMode(obj.FittingMode);
                UpdateData();
            }
        }

        private void ParseFittingMode(FittingMode? fittingMode)
        {
            // Example: in WYSIWYG mode with a null value from the event or configuration, the mode
            // is parsed from the "FittingMode" setting instead.
            CurrentFittingMode = UseWyswygSettings && fittingMode.HasValue ? fittingMode.Value : PmmExtensions.ParseEnumSetting<FittingMode>("FittingMode", Settings);
        }

        private void FreeStyleScaleModeChanged(ScaleConfigurationUpdatedEvent<NoiseReductionConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            // Unlike the fitting mode handler, this one re-renders even when the scale is
            // unchanged.
            ParseGraphScale(obj.Scale);
            UpdateData();
        }

        private void ParseGraphScale(Scale? scale)
        {
            // Same fallback rule as ParseFittingMode: a null scale or non-WYSIWYG mode reads the
            // "Scale" setting.
            CurrentScale = UseWyswygSettings && scale.HasValue ? scale.Value : PmmExtensions.ParseEnumSetting<Scale>("Scale", Settings);
        }

        private void NoiseReductionRightDataChanged(CurrentNoiseReductionChangedEvent<NoiseReductionRId> obj)
        {
            // Reacts only to events from this view model's own right controller, and only while
            // the right ear is shown.
            if (_currentNoiseReductionControllerRight.ControllerId == obj.ControllerId && EarState == Ear.Right)
            {
                UpdateData();
            }
        }

        private void NoiseReductionLeftDataChanged(CurrentNoiseReductionChangedEvent<NoiseReductionLId> obj)
        {
            // The left-ear mirror of the handler above.
            if (_currentNoiseReductionControllerLeft.ControllerId == obj.ControllerId && EarState == Ear.Left)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Resolves the localized display name from resources tied to this view model type.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static class Lang
        {
            public static string DisplayName()
            {
                // A missing key throws instead of showing an empty name.
                return _rm.GetString("DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: DisplayName");
            }

            /// <summary>
            /// A single shared ResourceManager is created for the type and reused by every lookup.
            /// </summary>
            static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(NoiseReductionDataTableViewModel));
        }
    }
}
