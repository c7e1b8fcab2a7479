/*
 * Turns two externally supplied view-option objects into commands for the rear configuration
 * model. When configurations are delivered, each recognized entry is cast by its key, every
 * setting it holds is sent as its own command through the messenger, and the object's change event
 * is subscribed so later single-setting changes send only the matching command. Deliveries are
 * ignored until an initial update has arrived. After the initial update's settings are sent, an
 * initialization-completed command follows. The overlay selection and the target-symbol flag are
 * cached because one command carries both, while each change notification supplies only one of
 * them.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.RearConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using System.Collections.Generic;
using System.Windows.Media;
using Range = BriteMex.Plugin.Rem.Data.Configuration.Range;
using CompressionRatioResolution = BriteMex.Plugin.Rem.Data.Configuration.CompressionRatioResolution;
using CurveStyle = BriteMex.Plugin.Rem.Data.Configuration.CurveStyle;
using Visibility = BriteMex.Plugin.Rem.Data.Configuration.Visibility;
using ICurveColors = IxbeVel.Pmm.PmmConfigurationModel.Interface.ICurveColors;

namespace IxbeVel.Pmm.ExternalReportingConfigurationProvider
{
    /// <summary>
    /// The constructor registers the instance with the consumer collection, so creating it through
    /// DI is enough to start receiving configurations.
    /// </summary>
    [RegisterType(typeof(IConfigurationProvider))]
    public class RearConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider, ICompositionDependency
    {
        /// <summary>
        /// Key matched against incoming pairs in UpdateConfigurations, where its value is cast to
        /// RearView; it is also requested from the host by Initialize through
        /// ConsumedConfigurationTypes.
        /// </summary>
        private static readonly string _rearViewOptionsId = "BriteMex.Plugin.Rem.Rear";
        /// <summary>
        /// Key whose configuration value is cast to RemView and supplies fitting mode, curve colors
        /// and curve style.
        /// </summary>
        private static readonly string _pluginViewOptionsId = "BriteMex.Plugin.Rem.RemPlugin";

        private readonly IMessenger _messenger;
        private readonly IDebug _debug;
        /// <summary>
        /// The RearView instance whose OptionsChangedId event is currently subscribed;
        /// EnsureUpdates replaces it and moves the subscription when a different instance arrives.
        /// </summary>
        private RearView _rearViewOptions;
        private RemView _pluginViewOptions;
        /// <summary>
        /// Set only by an initial update and never cleared here; it gates every later
        /// UpdateConfigurations call and is reported through IConfigurationProvider.Initialized.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Cached half of the overlay state; a ShowSymbolOnTargetCurve notification carries only
        /// the flag, so the selection is taken from here to rebuild the full overlay definition.
        /// </summary>
        private RearOverlaySelection _rearOverlaySelection;
        /// <summary>
        /// Cached flag, reused when a RearOverlaySelection notification carries only the selection.
        /// </summary>
        private bool _showTargetSymbols;

        public RearConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers, IDebug debug)
        {
            _messenger = messenger;
            _debug = debug;
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        /// <summary>
        /// Builds a new list on every read, holding both consumed keys.
        /// </summary>
        public IEnumerable<string> ConsumedConfigurationTypes => new List<string>
        {
            _rearViewOptionsId, _pluginViewOptionsId
        };

        public event System.EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate;

        /// <summary>
        /// The flag is set before the gate, so the initial update itself passes. For example, a
        /// non-initial call made before any initial call returns without sending anything. Unknown
        /// keys are skipped, and a recognized key whose value has a different type throws
        /// InvalidCastException at the cast.
        /// </summary>
        public void UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            if (initialUpdate)
            {
                _initialized = true;
            }

            if (!_initialized)
            {
                return;
            }

            foreach (var pair in configurations)
            {
                if (pair.Key == _rearViewOptionsId)
                {
                    var rearView = (RearView)pair.Value;
                    // Subscribes before pushing the settings, so changes raised later on this same
                    // instance reach the handler and send single commands.
                    EnsureUpdates(rearView);

                    // Sends five commands, one each for scale, overlays, range, compression-ratio
                    // resolution and visibility, each with its own newly constructed
                    // TransactionId.
                    UpdateScaling(rearView.ViewModeScale);
                    UpdateOverlaySelection(rearView.RearOverlaySelection, rearView.ShowSymbolOnTargetCurve);
                    UpdateRangeSelection(rearView.Range);
                    UpdateCompressionRatioSelection(rearView.CompressionRatioResolution);
                    UpdateVisibility(rearView.CurveVisibility);
                }

                if (pair.Key == _pluginViewOptionsId)
                {
                    // Despite its name, this variable holds the plugin-wide RemView, not a
                    // RearView.
                    var rearView = (RemView)pair.Value;
                    EnsureUpdates(rearView);

                    UpdateFittingMode(rearView.FittingMode);
                    UpdateCurveColors(rearView.CurveColors);
                    UpdateCurveStyle(rearView.CurveStyle);
                }
            }

            if (initialUpdate)
            {
                // Sent only after the loop has sent every settings command of the initial
                // delivery, so it follows them on the messenger.
                var command = new InitializationCompletedCommand<RearConfigurationId>(RearConfigurationId.UniqueId, new TransactionId());
                _messenger.Send(command);
            }
        }

        private void UpdateScaling(GraphType viewModeScale)
        {
            // The scale enum is converted by CommonParsers, which also receives the debug service.
            var command = new ScaleConfigurationCommand<RearConfigurationId>(new TransactionId(), RearConfigurationId.UniqueId, CommonParsers.ParseScale(viewModeScale, _debug));
            _messenger.Send(command);
        }

        /// <summary>
        /// Entry point for ShowSymbolOnTargetCurve notifications; combines the new flag with the
        /// cached selection.
        /// </summary>
        private void UpdateOverlaySelection(bool showTargetSymbols)
        {
            UpdateOverlaySelection(_rearOverlaySelection, showTargetSymbols);
        }

        /// <summary>
        /// Entry point for RearOverlaySelection notifications; combines the new selection with the
        /// cached flag.
        /// </summary>
        private void UpdateOverlaySelection(RearOverlaySelection rearOverlaySelection)
        {
            UpdateOverlaySelection(rearOverlaySelection, _showTargetSymbols);
        }

        /// <summary>
        /// Both values are cached before the command is built, so the next single-value
        /// notification is combined with these rather than with older state.
        /// </summary>
        private void UpdateOverlaySelection(RearOverlaySelection rearOverlaySelection, bool showTargetSymbols)
        {
            _rearOverlaySelection = rearOverlaySelection;
            _showTargetSymbols = showTargetSymbols;
            var command = new OverlaySelectionCommand<RearConfigurationId>(new TransactionId(), RearConfigurationId.UniqueId, ParseOverlaySelection(rearOverlaySelection, showTargetSymbols));
            _messenger.Send(command);
        }

        /// <summary>
        /// Adds overlay types in a fixed order for each true flag. For example, if CompressionRatio
        /// and Tinnitus are true and showTargetSymbols is true, the result holds CompressionRatio,
        /// Tinnitus and TargetSymbols, in that order. A null selection contributes nothing, so the
        /// list can be empty.
        /// </summary>
        private OverlayDefinition ParseOverlaySelection(RearOverlaySelection rearOverlaySelection, bool showTargetSymbols)
        {
            var overlaySelection = new List<OverlayType>();
            if (rearOverlaySelection != null)
            {
                if (rearOverlaySelection.CompressionRatio)
                {
                    overlaySelection.Add(OverlayType.CompressionRatio);
                }
                if (rearOverlaySelection.PersonalSpeechBanana)
                {
                    overlaySelection.Add(OverlayType.PersonalSpeechBanana);
                }
                if (rearOverlaySelection.MeasuredReorReog)
                {
                    overlaySelection.Add(OverlayType.MeasuredReorReog);
                }
                if (rearOverlaySelection.MeasuredReurReug)
                {
                    overlaySelection.Add(OverlayType.MeasuredReurReug);
                }
                if (rearOverlaySelection.PeakCurve)
                {
                    overlaySelection.Add(OverlayType.PeakCurve);
                }
                if (rearOverlaySelection.Percentile)
                {
                    overlaySelection.Add(OverlayType.Percentile);
                }
                if (rearOverlaySelection.Pictures)
                {
                    overlaySelection.Add(OverlayType.Pictures);
                }
                if (rearOverlaySelection.ReferencedAudiogram)
                {
                    overlaySelection.Add(OverlayType.ReferencedAudiogram);
                }
                if (rearOverlaySelection.Severity)
                {
                    overlaySelection.Add(OverlayType.Severity);
                }
                if (rearOverlaySelection.SpeechBanana)
                {
                    overlaySelection.Add(OverlayType.SpeechBanana);
                }
                if (rearOverlaySelection.SpeechLetters)
                {
                    overlaySelection.Add(OverlayType.SpeechLetters);
                }
                if (rearOverlaySelection.TargetCurve)
                {
                    overlaySelection.Add(OverlayType.TargetCurve);
                }
                if (rearOverlaySelection.Tinnitus)
                {
                    overlaySelection.Add(OverlayType.Tinnitus);
                }
                if (rearOverlaySelection.UnheardArea)
                {
                    overlaySelection.Add(OverlayType.UnheardArea);
                }
                if (rearOverlaySelection.UsedReug)
                {
                    overlaySelection.Add(OverlayType.UsedReug);
                }
            }

            // Checked outside the null test, so target symbols can be shown even when no selection
            // object is present.
            if (showTargetSymbols)
            {
                overlaySelection.Add(OverlayType.TargetSymbols);
            }

            return new OverlayDefinition(overlaySelection);
        }

        private void UpdateRangeSelection(Range range)
        {
            // The range conversion is delegated to CommonParsers, like the other single-value
            // settings.
            var command = new RangeConfigurationCommand<RearConfigurationId>(new TransactionId(), RearConfigurationId.UniqueId, CommonParsers.ParseRangeDefinition(range, _debug));
            _messenger.Send(command);
        }

        private void UpdateCompressionRatioSelection(CompressionRatioResolution compressionRatioResolution)
        {
            var command = new CompressionRatioCommand<RearConfigurationId>(new TransactionId(), RearConfigurationId.UniqueId, CommonParsers.ParseCompressionRatioResolution(compressionRatioResolution, _debug));
            _messenger.Send(command);
        }

        private void UpdateVisibility(Visibility curveVisibility)
        {
            // Splits visibility into one adapter per ear, looked up with Ear.Left and Ear.Right.
            var command = new CurveVisibilityCommand<RearConfigurationId>(new TransactionId(), RearConfigurationId.UniqueId, new VisibilityParser(curveVisibility[Ear.Left]), new VisibilityParser(curveVisibility[Ear.Right]));
            _messenger.Send(command);
        }

        private void UpdateCurveColors(ColorCollection curveColors)
        {
            // The adapter keeps the collection reference and converts a color on each lookup
            // rather than copying all five up front.
            var command = new CurveColorCommand<RearConfigurationId>(new TransactionId(), RearConfigurationId.UniqueId, new CurveColorParser(curveColors));
            _messenger.Send(command);
        }

        private void UpdateFittingMode(FittingMode fittingMode)
        {
            var command = new FittingModeCommand<RearConfigurationId>(new TransactionId(), RearConfigurationId.UniqueId, CommonParsers.ParseFittingMode(fittingMode, _debug));
            _messenger.Send(command);
        }

        private void UpdateCurveStyle(CurveStyle curveStyle)
        {
            var command = new CurveStyleCommand<RearConfigurationId>(new TransactionId(), RearConfigurationId.UniqueId, CommonParsers.ParseCurveStyle(curveStyle, _debug));
            _messenger.Send(command);
        }

        /// <summary>
        /// Replaces the subscription only when a different instance arrives; passing the same
        /// instance again does nothing, which avoids a second handler that would send every command
        /// twice.
        /// </summary>
        private void EnsureUpdates(RearView value)
        {
            if (!ReferenceEquals(_rearViewOptions, value))
            {
                if (_rearViewOptions != null)
                {
                    // Detaches from the previous instance so that its later changes no longer
                    // produce commands.
                    _rearViewOptions.OptionsChangedId -= _rearViewOptions_OptionsChangedId;
                }

                _rearViewOptions = value;
                _rearViewOptions.OptionsChangedId += _rearViewOptions_OptionsChangedId;
            }
        }

        /// <summary>
        /// Maps a notification id to one update and casts ValueObject to the type that id implies.
        /// Ids not listed here, including the three plugin-level ones, are ignored.
        /// </summary>
        private void _rearViewOptions_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            switch (e.Id)
            {
                case ViewOptionsNotificationID.RearOverlaySelection:
                    UpdateOverlaySelection((RearOverlaySelection)e.ValueObject);
                    break;
                case ViewOptionsNotificationID.Range:
                    UpdateRangeSelection((Range)e.ValueObject);
                    break;
                case ViewOptionsNotificationID.ViewModeScale:
                    UpdateScaling((GraphType)e.ValueObject);
                    break;
                case ViewOptionsNotificationID.CurveVisibility:
                    UpdateVisibility((Visibility)e.ValueObject);
                    break;
                case ViewOptionsNotificationID.CompressionRatioResolution:
                    UpdateCompressionRatioSelection((CompressionRatioResolution)e.ValueObject);
                    break;
                case ViewOptionsNotificationID.ShowSymbolOnTargetCurve:
                    // Only the flag changes here; the cached overlay selection is kept.
                    UpdateOverlaySelection((bool)e.ValueObject);
                    break;
            }
        }

        /// <summary>
        /// Same swap-on-new-instance rule as the RearView overload, applied to the plugin view
        /// options and their own handler.
        /// </summary>
        private void EnsureUpdates(RemView value)
        {
            if (!ReferenceEquals(_pluginViewOptions, value))
            {
                if (_pluginViewOptions != null)
                {
                    _pluginViewOptions.OptionsChangedId -= _pluginViewOptions_OptionsChangedId;
                }

                _pluginViewOptions = value;
                _pluginViewOptions.OptionsChangedId += _pluginViewOptions_OptionsChangedId;
            }
        }

        /// <summary>
        /// Handles only color, fitting-mode and curve-style ids; all others are ignored.
        /// </summary>
        private void _pluginViewOptions_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            switch (e.Id)
            {
                case ViewOptionsNotificationID.CurveColors:
                    UpdateCurveColors((ColorCollection)e.ValueObject);
                    break;
                case ViewOptionsNotificationID.FittingMode:
                    UpdateFittingMode((FittingMode)e.ValueObject);
                    break;
                case ViewOptionsNotificationID.CurveStyle:
                    UpdateCurveStyle((CurveStyle)e.ValueObject);
                    break;
            }
        }

        /// <summary>
        /// Raises the request with both consumed keys, asking the host to deliver the
        /// configurations. If there is no subscriber, nothing happens, and no initial update
        /// follows from this call.
        /// </summary>
        void IConfigurationProvider.Initialize()
        {
            if (RequestConfigurationUpdate != null)
            {
                RequestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
            }
        }

        bool IConfigurationProvider.Initialized => _initialized;

        /// <summary>
        /// Every command sent by this class targets this same model id.
        /// </summary>
        ConfigurationModelId IConfigurationProvider.TargetConfiguration => RearConfigurationId.UniqueId;

        /// <summary>
        /// Adapts a ColorCollection to the model's per-curve color interface.
        /// </summary>
        private class CurveColorParser : ICurveColors
        {
            private ColorCollection _curveColors;

            public CurveColorParser(ColorCollection curveColors)
            {
                _curveColors = curveColors;
            }

            /// <summary>
            /// Throws KeyNotFoundException for any id outside Curve1 to Curve5, where TryGetValue
            /// instead returns false.
            /// </summary>
            public Color this[Curves curveId]
            {
                get
                {
                    if (!TryGetValue(curveId, out Color value))
                    {
                        throw new KeyNotFoundException("Unexpected value of curveColors");
                    }

                    return value;
                }
            }

            public bool TryGetValue(Curves curveId, out Color color)
            {
                // A failed lookup reports false and leaves the color as Transparent.
                color = Colors.Transparent;

                switch (curveId)
                {
                    case Curves.Curve1:
                        color = convert(_curveColors.Curve1Color);
                        return true;
                    case Curves.Curve2:
                        color = convert(_curveColors.Curve2Color);
                        return true;
                    case Curves.Curve3:
                        color = convert(_curveColors.Curve3Color);
                        return true;
                    case Curves.Curve4:
                        color = convert(_curveColors.Curve4Color);
                        return true;
                    case Curves.Curve5:
                        color = convert(_curveColors.Curve5Color);
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Copies the four channels into a WPF Color through byte casts.
            /// </summary>
            private Color convert(BriteMex.Utility.SerializableColor serColor)
            {
                return new Color()
                {
                    A = (byte)serColor.A,
                    B = (byte)serColor.B,
                    G = (byte)serColor.G,
                    R = (byte)serColor.R,
                };
            }
        }

        /// <summary>
        /// Adapts one ear's visibility to the model's per-curve boolean interface.
        /// </summary>
        private class VisibilityParser : ICurveVisibility
        {
            private VisibilityOneSide _visibilityOneSide;

            public VisibilityParser(VisibilityOneSide visibilityOneSide)
            {
                _visibilityOneSide = visibilityOneSide;
            }

            /// <summary>
            /// Curve1 to Curve5 map to positions 0 to 4; for example, Curve3 reads position 2. Any
            /// other id throws KeyNotFoundException.
            /// </summary>
            public bool this[Curves curveId]
            {
                get
                {
                    switch (curveId)
                    {
                        case Curves.Curve1:
                            return _visibilityOneSide[0];
                        case Curves.Curve2:
                            return _visibilityOneSide[1];
                        case Curves.Curve3:
                            return _visibilityOneSide[2];
                        case Curves.Curve4:
                            return _visibilityOneSide[3];
                        case Curves.Curve5:
                            return _visibilityOneSide[4];
                        default:
                            throw new KeyNotFoundException("Unexpected value of curveId");

                    }
                }
            }
        }
    }
}
