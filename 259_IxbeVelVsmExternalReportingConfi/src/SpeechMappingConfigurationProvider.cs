/*
 * Turns two external view-configuration objects into speech-mapping configuration commands sent
 * through the messenger. The external source supplies the objects through UpdateConfigurations.
 * Until a call flagged as initial arrives, every update is ignored. That initial call ends with an
 * InitializationCompletedCommand. For each object received, the provider subscribes to its Changed
 * event, so later edits resend the commands without another UpdateConfigurations call. Each
 * UpdateAll overload maps the view's enum values onto model enums, falling back to a default for
 * unknown values, and sends one command per setting under one shared transaction id.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Commands;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Vsm.Data.Configuration;

namespace IxbeVel.Vsm.ExternalReportingConfigurationProvider
{

    [RegisterType(typeof(IConfigurationProvider))]
    public class SpeechMappingConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider, ICompositionDependency
    {

        /// <summary>
        /// These ids are matched against the keys in UpdateConfigurations and are also the types
        /// returned by ConsumedConfigurationTypes.
        /// </summary>
        private static readonly string _speechMappingViewOptionsId =
            "BriteMex.Plugin.Vsm.SpeechMapping";
        private static readonly string _pluginViewOptionsId = "BriteMex.Plugin.Vsm.VsmPlugin";

        private readonly IMessenger _messenger;
        private readonly IDebug _debug;

        /// <summary>
        /// Holds the last object received for each key, so its Changed handler can be detached when
        /// a different instance arrives and the handlers can reread it.
        /// </summary>
        private SpeechMappingView _speechMappingViewOptions;
        private VsmView _pluginViewOptions;

        /// <summary>
        /// Set by the first initial update and never cleared afterwards; it is also what
        /// IConfigurationProvider.Initialized reports.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Gets the consumed configuration types.
        /// </summary>
        /// <value>The consumed configuration types.</value>
        public IEnumerable<string> ConsumedConfigurationTypes
        {
            get
            {
                // A new list is built on each read, so a caller that modifies it does not affect
                // later reads.
                return new List<string>
                {
                    _speechMappingViewOptionsId,
                    _pluginViewOptionsId
                };
            }
        }

        public SpeechMappingConfigurationProvider(IMessenger messenger, 
            IExternalConfigurationConsumers externalConfigurationConsumers,
            IDebug debug)
        {
            _messenger = messenger;
            _debug = debug;

            // Registration comes after the fields are assigned, so a callback made during
            // registration already finds the messenger set.
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        public event System.EventHandler<BriteMex.Plugin.EventArgs<IEnumerable<string>>> RequestConfigurationUpdate;

        /// <summary>
        /// Updates the configurations.
        /// </summary>
        /// <param name="configurations">Configurations.</param>
        public void UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            if (initialUpdate)
            {
                _initialized = true;
            }

            // Non-initial updates that arrive before any initial update are dropped, not queued
            // for later.
            if (!_initialized)
                return;

            // Keys other than the two ids are skipped. A matching key whose value has another type
            // makes the cast throw InvalidCastException.
            foreach (var value in configurations)
            {
                if (value.Key == _speechMappingViewOptionsId)
                {
                    var typedValue = (SpeechMappingView)value.Value;
                    // The Changed subscription is made first, then the current values are pushed
                    // at once. Later edits arrive through the handler instead.
                    EnsureUpdates(typedValue);
                    UpdateAll(typedValue);
                }
                if (value.Key == _pluginViewOptionsId)
                {
                    var typedValue = (VsmView)value.Value;
                    EnsureUpdates(typedValue);
                    UpdateAll(typedValue);
                }
            }

            // The completion command is sent after every command from the initial batch, so it
            // follows the initial values.
            if (initialUpdate)
            {
                var initializedCommand = new InitializationCompletedCommand<SpeechMappingConfigurationId>(SpeechMappingConfigurationId.UniqueId, new TransactionId());
                _messenger.Send(initializedCommand);
            }
        }

        /// <summary>
        /// When a different instance arrives, the handler is moved from the old object to the new
        /// one. When the same instance arrives again, nothing changes, so the handler is never
        /// attached twice.
        /// </summary>
        private void EnsureUpdates(SpeechMappingView value)
        {
            if (!ReferenceEquals(_speechMappingViewOptions, value))
            {
                if (_speechMappingViewOptions != null)
                    _speechMappingViewOptions.Changed -= _speechMappingViewOptions_Changed;
                _speechMappingViewOptions = value;
                _speechMappingViewOptions.Changed += _speechMappingViewOptions_Changed;
            }
        }

        /// <summary>
        /// Any change resends every setting of the speech-mapping view, not just the one that
        /// changed.
        /// </summary>
        private void _speechMappingViewOptions_Changed(object sender, System.EventArgs e)
        {
            UpdateAll(_speechMappingViewOptions);
        }

        private void EnsureUpdates(VsmView value)
        {
            if (!ReferenceEquals(_speechMappingViewOptions, value))
            {
                if (_pluginViewOptions != null)
                    _pluginViewOptions.Changed -= _pluginViewOptions_Changed;
                // From here on, _pluginViewOptions_Changed reads this new object.
                _pluginViewOptions = value;
                _pluginViewOptions.Changed += _pluginViewOptions_Changed;
            }
        }

        private void _pluginViewOptions_Changed(object sender, System.EventArgs e)
        {
            UpdateAll(_pluginViewOptions);
        }

        /// <summary>
        /// All three commands carry the same TransactionId, and each call creates a new one. For
        /// example, one Changed event yields a resolution, a curve-type and a broadband command
        /// sharing one id.
        /// </summary>
        private void UpdateAll(BriteMex.Plugin.Vsm.Data.Configuration.VsmView options)
        {
            var transActionId = new TransactionId();
            UpdateCurveResolution(options.FftResolutionCurves, transActionId);
            UpdateCurveType(options.CurveType, transActionId);
            UpdateBroadbandCorrection(options.BroadbandCorrection, transActionId);
        }

        private void UpdateBroadbandCorrection(bool broadbandCorrection, TransactionId transActionId)
        {
            var command = new BroadbandCorrectionCommand(transActionId, SpeechMappingConfigurationId.UniqueId, broadbandCorrection);
            _messenger.Send(command);
        }

        private void UpdateCurveType(BriteMex.Plugin.Shared.Vsm.Types.FftPresentationMode curveType, TransactionId transActionId)
        {
            var command = new CurveTypeCommand(transActionId, SpeechMappingConfigurationId.UniqueId, ParseCurveStyle(curveType));
            _messenger.Send(command);
        }

        /// <summary>
        /// Ratio maps to Ratio. RawData and any other value map to RawData.
        /// </summary>
        private IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.CurveType ParseCurveStyle(BriteMex.Plugin.Shared.Vsm.Types.FftPresentationMode curveType)
        {
            switch (curveType)
            {
                case BriteMex.Plugin.Shared.Vsm.Types.FftPresentationMode.Ratio:
                    return IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.CurveType.Ratio;
                case BriteMex.Plugin.Shared.Vsm.Types.FftPresentationMode.RawData:
                    return IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.CurveType.RawData;
                default:
                    return IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.CurveType.RawData;
            }
        }

        private void UpdateCurveResolution(BriteMex.Plugin.Shared.Vsm.Types.FftResolution fftResolutionCurves, TransactionId transActionId)
        {
            var command = new CurveResolutionCommand(transActionId, SpeechMappingConfigurationId.UniqueId, ParseResolution(fftResolutionCurves));
            _messenger
                .Send(command);
        }

        /// <summary>
        /// Coarse becomes _1Third. Fine, and any value not listed, becomes _1Twelfth.
        /// </summary>
        private IxbeVel.Pmm.PmmConfigurationModel.Interface.CompressionRatioResolution ParseResolution(BriteMex.Plugin.Shared.Vsm.Types.FftResolution fftResolutionCurves)
        {
            switch (fftResolutionCurves)
            {
                case BriteMex.Plugin.Shared.Vsm.Types.FftResolution.Coarse:
                    return IxbeVel.Pmm.PmmConfigurationModel.Interface.CompressionRatioResolution._1Third;
                case BriteMex.Plugin.Shared.Vsm.Types.FftResolution.Fine:
                    return IxbeVel.Pmm.PmmConfigurationModel.Interface.CompressionRatioResolution._1Twelfth;
                default:
                    return IxbeVel.Pmm.PmmConfigurationModel.Interface.CompressionRatioResolution._1Twelfth;
            }
        }

        /// <summary>
        /// Sends the measurement-type command and then the scale command, both under one fresh
        /// transaction id.
        /// </summary>
        private void UpdateAll(BriteMex.Plugin.Vsm.Data.Configuration.SpeechMappingView options)
        {
            var transActionId = new TransactionId();
            UpdateMeasurementType(options.MeasurementType, transActionId);
            UpdateScale(options.GraphType, transActionId);
        }

        private void UpdateScale(BriteMex.Plugin.Shared.Vsm.Types.GraphType graphType, TransactionId transActionId)
        {
            var command = new ScaleConfigurationCommand(transActionId, SpeechMappingConfigurationId.UniqueId, ParseScale(graphType));
            _messenger.Send(command);
        }

        /// <summary>
        /// Linear stays Linear. Logarithmic and any unlisted value become Logarithmic.
        /// </summary>
        private IxbeVel.Pmm.PmmConfigurationModel.Interface.Scale ParseScale(BriteMex.Plugin.Shared.Vsm.Types.GraphType graphType)
        {
            switch (graphType)
            {
                case BriteMex.Plugin.Shared.Vsm.Types.GraphType.Linear:
                    return IxbeVel.Pmm.PmmConfigurationModel.Interface.Scale.Linear;
                case BriteMex.Plugin.Shared.Vsm.Types.GraphType.Logarithmic:
                    return IxbeVel.Pmm.PmmConfigurationModel.Interface.Scale.Logarithmic;
                default:
                    return IxbeVel.Pmm.PmmConfigurationModel.Interface.Scale.Logarithmic; ;
            }
        }

        private void UpdateMeasurementType(BriteMex.Plugin.Shared.Vsm.Types.MeasurementSubType measurementType, TransactionId transActionId)
        {
            var command = new MeasurementTypeCommand(transActionId, SpeechMappingConfigurationId.UniqueId, ParseMeasurementType(measurementType));
            _messenger.Send(command);
        }

        /// <summary>
        /// RatioResult maps to Band and AbsoluteLevels maps to Octave. Any other subtype also falls
        /// back to Band.
        /// </summary>
        private MeasurementType ParseMeasurementType(BriteMex.Plugin.Shared.Vsm.Types.MeasurementSubType measurementType)
        {
            switch (measurementType)
            {
                case BriteMex.Plugin.Shared.Vsm.Types.MeasurementSubType.RatioResult:
                    return MeasurementType.Band;
                case BriteMex.Plugin.Shared.Vsm.Types.MeasurementSubType.AbsoluteLevels:
                    return MeasurementType.Octave;
                default:
                    return MeasurementType.Band;
            }
        }

		/// <summary>
		/// Asks the configuration source to push current values for both consumed ids. With no
		/// subscriber nothing happens, and the provider stays uninitialized until an initial update
		/// arrives.
		/// </summary>
		void IConfigurationProvider.Initialize()
            {
                if (RequestConfigurationUpdate != null)
                    RequestConfigurationUpdate(this, new BriteMex.Plugin.EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
            }
            /// <summary>
            /// Becomes true only once UpdateConfigurations has been called with initialUpdate set.
            /// </summary>
            bool IConfigurationProvider.Initialized
            {
                get
                {
                    return _initialized;
                }
            }
            /// <summary>
            /// Every command this class sends uses this same id as its target.
            /// </summary>
            ConfigurationModelId IConfigurationProvider.TargetConfiguration
            {
                get
                {
                    return SpeechMappingConfigurationId.UniqueId;
                }
            }
	}
}
