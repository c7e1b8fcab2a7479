/*
 * Turns two serialized view-option objects, identified by string keys, into configuration commands
 * sent through the messenger, all aimed at the FreeStyle configuration id. The instance registers
 * itself as an external consumer when constructed. Initialize asks the host for the consumed keys,
 * and the host then delivers values through UpdateConfigurations. Each recognized value is cast,
 * its OptionsChangedId event is subscribed, and one command is sent per setting. Later edits on
 * those same objects arrive through the event handlers, which resend only the changed setting. Two
 * nested adapters expose a color collection and one side's visibility flags as per-curve lookups.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;
using Convenience = IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Commands;
using Range = BriteMex.Plugin.Rem.Data.Configuration.Range;
using CompressionRatioResolution = BriteMex.Plugin.Rem.Data.Configuration.CompressionRatioResolution;
using CurveStyle = BriteMex.Plugin.Rem.Data.Configuration.CurveStyle;
using Visibility = BriteMex.Plugin.Rem.Data.Configuration.Visibility;
using ICurveColors = IxbeVel.Pmm.PmmConfigurationModel.Interface.ICurveColors;

namespace IxbeVel.Pmm.ExternalReportingConfigurationProvider
{
    /// <summary>
    /// Holds the two view-option objects it is subscribed to and an initialization flag, so one
    /// instance both answers bulk updates and forwards later change events for the same objects.
    /// </summary>
    [RegisterType(typeof(IConfigurationProvider))]
    public class FreeStyleConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider
    {
        private readonly IMessenger _messenger;
        private readonly IDebug _debug;
        /// <summary>
        /// Compared by string equality with configuration keys in UpdateConfigurations; a value
        /// under any other key is skipped.
        /// </summary>
        private static readonly string _freeStyleViewOptionsId = "BriteMex.Plugin.Rem.FreeStyle";
        private static readonly string _pluginViewOptionsId =
            "BriteMex.Plugin.Rem.RemPlugin";
        /// <summary>
        /// Last FreeStyleView received; the instance stays subscribed to its OptionsChangedId until
        /// a different object replaces it.
        /// </summary>
        private FreeStyleView _freeStyleViewOptions;
        private RemView _pluginViewOptions;
        /// <summary>
        /// Becomes true on the first UpdateConfigurations call with initialUpdate set, and no shown
        /// code sets it back to false.
        /// </summary>
        private bool _initialized;

        public FreeStyleConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers,
            IDebug debug)
        {
            _messenger = messenger;
            _debug = debug;
            // Registration happens during construction, so the consumer collection holds this
            // instance before Initialize is ever called.
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        public IEnumerable<string> ConsumedConfigurationTypes
        {

            get
            {
                // A new list is built on each read, in the order FreeStyle id then plugin id;
                // Initialize passes it as the set of keys to request.
                return new List<string> {_freeStyleViewOptionsId, _pluginViewOptionsId};
            }
        }

        /// <summary>
        /// Raised only from Initialize, and only when something has subscribed.
        /// </summary>
        public event EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate;

        /// <summary>
        /// Calls made before any initial update send nothing. For example, a call with
        /// initialUpdate false before any call with true returns at the gate, and its values are
        /// dropped. Values are cast by key, so a value of the wrong type under a known key throws
        /// InvalidCastException partway through the loop. Any commands sent for earlier elements
        /// stay sent.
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
            foreach (KeyValuePair<string, object> configurationElement in configurations)
            {
                //If we have updated FreeStyle, push the updates to the PMM instance
                if (configurationElement.Key == _freeStyleViewOptionsId)
                {
                    FreeStyleView serializedConfiguration = (FreeStyleView)configurationElement.Value;
                    // Subscribing before sending means later single-setting changes on this object
                    // also reach the messenger. Every call resends all seven FreeStyle settings,
                    // whether or not they changed.
                    EnsureUpdates(serializedConfiguration);
                    UpdateScaling(serializedConfiguration.ViewModeScale);
                    UpdateOverlaySelection(serializedConfiguration.FreeStyleOverlaySelection);
                    UpdateRangeSelection(serializedConfiguration.Range);
                    UpdateCompressionRatioSelection(serializedConfiguration.CompressionRatioResolution);
                    UpdateVisibility(serializedConfiguration.CurveVisibility);
                    UpdateF2BViewMode(serializedConfiguration.DeltaView);
                    UpdateFrequencyWeighting(serializedConfiguration.FrequencyWeighting);
                }

                if (configurationElement.Key == _pluginViewOptionsId)
                {
                    RemView serializedConfiguration = (RemView)configurationElement.Value;
                    // The RemView branch sends its three settings in a fixed order: fitting mode,
                    // then curve colors, then curve style.
                    EnsureUpdates(serializedConfiguration);
                    UpdateFittingMode(serializedConfiguration.FittingMode);
                    UpdateCurveColors(serializedConfiguration.CurveColors);
                    UpdateCurveStyle(serializedConfiguration.CurveStyle);
                }
            }
            // Sent after all elements are processed, and again on every call with initialUpdate
            // true, not only the first.
            if (initialUpdate)
            {
                var command = new InitializationCompletedCommand<FreeStyleConfigurationId>(FreeStyleConfigurationId.UniqueId, new TransactionId());
                _messenger.Send(command);
            }
        }

        /// <summary>
        /// Each Update method creates a fresh TransactionId, so every setting goes out as its own
        /// transaction, even within one bulk update.
        /// </summary>
        private void UpdateScaling(BriteMex.Plugin.Shared.Vsm.Types.GraphType viewModeScale)
        {
            var command = new ScaleConfigurationCommand<FreeStyleConfigurationId>(
                new TransactionId(), FreeStyleConfigurationId.UniqueId, CommonParsers.ParseScale(viewModeScale, _debug));
            _messenger.Send(command);
        }

        private void UpdateOverlaySelection(FreeStyleOverlaySelection freeStyleOverlaySelection)
        {
            var command =
                new OverlaySelectionCommand<FreeStyleConfigurationId>(new TransactionId(), FreeStyleConfigurationId.UniqueId,
                    ParseOverlaySelection(freeStyleOverlaySelection));
            _messenger.Send(command);
        }

        /// <summary>
        /// Builds the overlay list in a fixed order of checks and adds only the flags that are
        /// true. For example, if only CompressionRatio and Tinnitus are set, the result is
        /// [CompressionRatio, Tinnitus]. If every flag is false, the definition holds an empty
        /// list.
        /// </summary>
        private OverlayDefinition ParseOverlaySelection(FreeStyleOverlaySelection freeStyleOverlaySelection)
        {
            List<OverlayType> overlaySelected = new List<OverlayType>();
            if (freeStyleOverlaySelection.CompressionRatio)
            {
                overlaySelected.Add(OverlayType.CompressionRatio);
            }

            if (freeStyleOverlaySelection.PersonalSpeechBanana)
            {
                overlaySelected.Add(OverlayType.PersonalSpeechBanana);
            }

            if (freeStyleOverlaySelection.PeakCurve)
            {
                overlaySelected.Add(OverlayType.PeakCurve);
            }

            if (freeStyleOverlaySelection.ReferenceCurve)
            {
                overlaySelected.Add(OverlayType.ReferenceCurve);
            }

            if (freeStyleOverlaySelection.Percentile)
            {
                overlaySelected.Add(OverlayType.Percentile);
            }

            if (freeStyleOverlaySelection.Pictures)
            {
                overlaySelected.Add(OverlayType.Pictures);
            }

            if (freeStyleOverlaySelection.ReferencedAudiogram)
            {
                overlaySelected.Add(OverlayType.ReferencedAudiogram);
            }

            if (freeStyleOverlaySelection.Severity)
            {
                overlaySelected.Add(OverlayType.Severity);
            }

            if (freeStyleOverlaySelection.SpeechBanana)
            {
                overlaySelected.Add(OverlayType.SpeechBanana);
            }

            if (freeStyleOverlaySelection.SpeechLetters)
            {
                overlaySelected.Add(OverlayType.SpeechLetters);
            }

            if (freeStyleOverlaySelection.Tinnitus)
            {
                overlaySelected.Add(OverlayType.Tinnitus);
            }

            if (freeStyleOverlaySelection.UnheardArea)
            {
                overlaySelected.Add(OverlayType.UnheardArea);
            }

            return new OverlayDefinition(overlaySelected);
        }

        private void UpdateRangeSelection(Range range)
        {
            var command =
                new RangeConfigurationCommand<FreeStyleConfigurationId>(new TransactionId(), FreeStyleConfigurationId.UniqueId,
                    CommonParsers.ParseRangeDefinition(range, _debug));
            _messenger.Send(command);
        }

        private void UpdateCompressionRatioSelection(CompressionRatioResolution compressionRatioResolution)
        {
            var command =
                new CompressionRatioCommand<FreeStyleConfigurationId>(new TransactionId(), FreeStyleConfigurationId.UniqueId,
                    CommonParsers.ParseCompressionRatioResolution(compressionRatioResolution, _debug));
            _messenger.Send(command);
        }

        /// <summary>
        /// The visibility value is indexed by Ear. Each side is wrapped in its own
        /// VisibilityParser, so the command gets a left lookup and a right lookup.
        /// </summary>
        private void UpdateVisibility(BriteMex.Plugin.Rem.Data.Configuration.Visibility curveVisibility)
        {
            var command =
                new CurveVisibilityCommand<FreeStyleConfigurationId>(new TransactionId(),
                    FreeStyleConfigurationId.UniqueId, new VisibilityParser(curveVisibility[Ear.Left])
                    , new VisibilityParser(curveVisibility[Ear.Right]));
            _messenger.Send(command);
        }

        private void UpdateF2BViewMode(bool deltaView)
        {
            // Unlike the other commands here, this one is the non-generic type from the
            // Convenience namespace and takes the configuration id before the flag.
            var command = new Convenience.F2BCommand(new TransactionId(), FreeStyleConfigurationId.UniqueId, deltaView);
            _messenger.Send(command);
        }

        private void UpdateFrequencyWeighting(BriteMex.Plugin.Rem.Types.FrequencyWeighting frequencyWeighting)
        {
            var command = new Convenience.FrequencyWeightingUpdatedCommand(new TransactionId(), FreeStyleConfigurationId.UniqueId,
                ParseFrequencyWeighting(frequencyWeighting));
            _messenger.Send(command);
        }

        /// <summary>
        /// Maps the plugin enum onto the model enum member by member. An unmapped value is reported
        /// through _debug.Fail, and Linear is returned afterward so a command can still be built.
        /// </summary>
        private FreeStyleConfigurationModel.Interface.FrequencyWeighting ParseFrequencyWeighting(BriteMex.Plugin.Rem.Types.FrequencyWeighting frequencyWeighting)
        {
            switch (frequencyWeighting)
            {
                case BriteMex.Plugin.Rem.Types.FrequencyWeighting.Linear:
                    return FreeStyleConfigurationModel.Interface.FrequencyWeighting.Linear;
                case BriteMex.Plugin.Rem.Types.FrequencyWeighting.Octave:
                    return FreeStyleConfigurationModel.Interface.FrequencyWeighting.Octave;
                default:
                    _debug.Fail("Unexpected value for frequencyWeighting: " + frequencyWeighting);
                    return FreeStyleConfigurationModel.Interface.FrequencyWeighting.Linear;
            }
        }

        private void UpdateCurveColors(BriteMex.Plugin.Rem.Data.Configuration.ColorCollection curveColors)
        {
            var command =
                new CurveColorCommand<FreeStyleConfigurationId>(new TransactionId(), FreeStyleConfigurationId.UniqueId,
                    new CurveColorParser(curveColors)
                );
            _messenger.Send(command);
        }

        private void UpdateFittingMode(BriteMex.Plugin.Rem.Types.FittingMode fittingMode)
        {
            var command =
                new FittingModeCommand<FreeStyleConfigurationId>(new TransactionId(), FreeStyleConfigurationId.UniqueId,
                    CommonParsers.ParseFittingMode(fittingMode, _debug));
            _messenger.Send(command);
        }

        private void UpdateCurveStyle(CurveStyle curveStyle)
        {
            var command =
                new CurveStyleCommand<FreeStyleConfigurationId>(new TransactionId(), FreeStyleConfigurationId.UniqueId,
                    CommonParsers.ParseCurveStyle(curveStyle, _debug));
            _messenger.Send(command);
        }

        /// <summary>
        /// The stored object is replaced only when the != comparison says it differs. The old
        /// object is unsubscribed first, so a replaced object no longer triggers sends and the
        /// handler is not attached twice to the same source. The new object is always subscribed.
        /// </summary>
        private void EnsureUpdates(FreeStyleView value)
        {
            if (_freeStyleViewOptions != value)
            {
                if (_freeStyleViewOptions != null)
                {
                    _freeStyleViewOptions.OptionsChangedId -= _freeStyleViewOptions_OptionsChangedId;
                }

                _freeStyleViewOptions = value;
                _freeStyleViewOptions.OptionsChangedId += _freeStyleViewOptions_OptionsChangedId;
            }
        }

        /// <summary>
        /// Casts ValueObject according to the notification id. Ids not listed here are ignored,
        /// including the plugin-side ones such as CurveColors. This path does not check
        /// _initialized, so it sends whenever a subscribed object raises the event.
        /// </summary>
        private void _freeStyleViewOptions_OptionsChangedId(object sender, BriteMex.Plugin.EventArgsId<ViewOptionsNotificationID> e)
        {
            switch (e.Id)
            {
                case ViewOptionsNotificationID.FreeStyleOverlaySelection:

                    UpdateOverlaySelection((FreeStyleOverlaySelection)e.ValueObject);
                    break;

                case ViewOptionsNotificationID.Range:
                    UpdateRangeSelection((Range)e.ValueObject);
                    break;

                case ViewOptionsNotificationID.ViewModeScale:
                    UpdateScaling((BriteMex.Plugin.Shared.Vsm.Types.GraphType)e.ValueObject);
                    break;

                case ViewOptionsNotificationID.CurveVisibility:
                    UpdateVisibility((BriteMex.Plugin.Rem.Data.Configuration.Visibility)e.ValueObject);
                    break;

                case ViewOptionsNotificationID.F2BViewMode_01:
                    UpdateF2BViewMode((bool)e.ValueObject);
                    break;

                case ViewOptionsNotificationID.CompressionRatioResolution:
                    UpdateCompressionRatioSelection((CompressionRatioResolution)e.ValueObject);
                    break;

                case ViewOptionsNotificationID.FrequencyWeighting:
                    UpdateFrequencyWeighting((BriteMex.Plugin.Rem.Types.FrequencyWeighting)e.ValueObject);
                    break;
            }
        }

        /// <summary>
        /// Same replace-and-resubscribe rule as the FreeStyleView overload, applied to the plugin
        /// view object and its own handler.
        /// </summary>
        private void EnsureUpdates(RemView value)
        {
            if (_pluginViewOptions != value)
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
        /// Handles only curve colors, fitting mode and curve style; any other id on the plugin
        /// object is ignored.
        /// </summary>
        private void _pluginViewOptions_OptionsChangedId(object sender, BriteMex.Plugin.EventArgsId<ViewOptionsNotificationID> e)
        {
            switch (e.Id)
            {
                case ViewOptionsNotificationID.CurveColors:

                    UpdateCurveColors((BriteMex.Plugin.Rem.Data.Configuration.ColorCollection)e.ValueObject);
                    break;

                case ViewOptionsNotificationID.FittingMode:
                    UpdateFittingMode((BriteMex.Plugin.Rem.Types.FittingMode)e.ValueObject);
                    break;

                case ViewOptionsNotificationID.CurveStyle:
                    UpdateCurveStyle((CurveStyle)e.ValueObject);
                    break;
            }
        }

        /// <summary>
        /// Only raises the request and does not set _initialized. That happens when the host
        /// answers with an UpdateConfigurations call flagged as initial. With no subscriber,
        /// nothing happens.
        /// </summary>
        void IConfigurationProvider.Initialize()
        {
            if (RequestConfigurationUpdate != null)
            {
                RequestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
            }
        }

        /// <summary>
        /// Reports true once the first initial update has been received.
        /// </summary>
        bool IConfigurationProvider.Initialized
        {
            get { return _initialized; }
        }

        ConfigurationModelId IConfigurationProvider.TargetConfiguration
        {
            get { return FreeStyleConfigurationId.UniqueId; }
        }

        /// <summary>
        /// Adapts a ColorCollection to ICurveColors. The three left curves map to Curve1Color
        /// through Curve3Color, and the three right curves map to Curve4Color through Curve6Color.
        /// Colors are converted on each lookup rather than cached.
        /// </summary>
        private class CurveColorParser : ICurveColors
        {
            private ColorCollection _curveColors;

            public CurveColorParser(ColorCollection curveColors)
            {
                _curveColors = curveColors;
            }

            /// <summary>
            /// Delegates to TryGetValue and turns a false result, for Unknown or any unmapped
            /// curve, into KeyNotFoundException.
            /// </summary>
            public System.Windows.Media.Color this[Curves curveId]
            {
                get
                {
                    System.Windows.Media.Color result;
                    if (!TryGetValue(curveId, out result))
                    {
                        throw new KeyNotFoundException("Unexpected value of curveColors");
                    }

                    return result;
                }
            }

            public bool TryGetValue(Curves curveId, out System.Windows.Media.Color color)
            {
                // Transparent is the out value whenever the lookup returns false.
                color = System.Windows.Media.Colors.Transparent;
                switch (curveId)
                {
                    case Curves.UnconditionalLeft:
                        color = convert(_curveColors.Curve1Color);
                        return true;
                    case Curves.ChessExcludedLeft:
                        color = convert(_curveColors.Curve2Color);
                        return true;
                    case Curves.ChessIncludedLeft:
                        color = convert(_curveColors.Curve3Color);
                        return true;
                    case Curves.UnconditionalRight:
                        color = convert(_curveColors.Curve4Color);
                        return true;
                    case Curves.ChessExcludedRight:
                        color = convert(_curveColors.Curve5Color);
                        return true;
                    case Curves.ChessIncludedRight:
                        color = convert(_curveColors.Curve6Color);
                        return true;
                    // Unknown falls through to default on purpose, so it is treated like any
                    // unmapped value and yields false.
                    case Curves.Unknown: //Intentional
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Copies the four 8-bit channels one by one into a WPF Color. The struct starts with
            /// every channel zero, and each channel is then overwritten.
            /// </summary>
            private System.Windows.Media.Color convert(SerializableColor serColor)
            {
                System.Windows.Media.Color color = new System.Windows.Media.Color();
                color.A = serColor.A;
                color.B = serColor.B;
                color.G = serColor.G;
                color.R = serColor.R;
                return color;
            }
        }

        /// <summary>
        /// Presents one ear's visibility flags as a per-curve lookup. The same six-position layout
        /// is used for both the left and right wrappers that UpdateVisibility creates.
        /// </summary>
        private class VisibilityParser : ICurveVisibility
        {
            private VisibilityOneSide _visibilityOneSide;

            public VisibilityParser(VisibilityOneSide visibilityOneSide)
            {
                _visibilityOneSide = visibilityOneSide;
            }

            /// <summary>
            /// Maps each known curve to a fixed position in the one-side flags. For example,
            /// ChessIncludedRight reads position 5 and UnconditionalLeft reads position 0. Unknown
            /// or any other curve throws KeyNotFoundException, with no false fallback.
            /// </summary>
            public bool this[Curves curveId]
            {
                get
                {
                    switch (curveId)
                    {
                        case Curves.UnconditionalLeft:

                            return _visibilityOneSide[0];
                        case Curves.ChessExcludedLeft:
                            return _visibilityOneSide[1];
                        case Curves.ChessIncludedLeft:

                            return _visibilityOneSide[2];
                        case Curves.UnconditionalRight:
                            return _visibilityOneSide[3];
                        case Curves.ChessExcludedRight:

                            return _visibilityOneSide[4];
                        case Curves.ChessIncludedRight:
                            return _visibilityOneSide[5];
                        case Curves.Unknown: //Intentional
                        default:
                            throw new KeyNotFoundException("Unexpected value of curveId");
                    }
                }
            }
        }
    }
}
