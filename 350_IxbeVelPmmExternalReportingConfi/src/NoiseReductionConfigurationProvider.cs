/*
 * Turns two external view-option objects, looked up by string key, into messenger commands for the
 * noise reduction configuration model. The constructor registers the instance as an external
 * configuration consumer, and Initialize raises RequestConfigurationUpdate asking for both keys.
 * UpdateConfigurations acts on nothing until a call arrives with initialUpdate true. For each
 * recognised key it casts the value, subscribes to that object's OptionsChangedId event and sends
 * one command per setting. After that, change events resend only the setting that changed, and the
 * initial pass ends with an InitializationCompletedCommand.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System;
using System.Collections.Generic;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface;
using BriteMex.Plugin.Shared.Vsm.Types;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using static BriteMex.Plugin.Rem.Types;
using System.Windows.Media;
using BriteMex.Plugin.Rem.DataTypes;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using Range = BriteMex.Plugin.Rem.Data.Configuration.Range;
using CurveStyle = BriteMex.Plugin.Rem.Data.Configuration.CurveStyle;
using Visibility = BriteMex.Plugin.Rem.Data.Configuration.Visibility;
using ICurveColors = IxbeVel.Pmm.PmmConfigurationModel.Interface.ICurveColors;

namespace IxbeVel.Pmm.ExternalReportingConfigurationProvider
{
    [RegisterType(typeof(IConfigurationProvider))]
    public class NoiseReductionConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider, ICompositionDependency
    {
        /// <summary>
        /// Every setting leaves this class as a command sent through this messenger, each with a
        /// new TransactionId.
        /// </summary>
        private readonly IMessenger _messenger;
        /// <summary>
        /// Only passed on to the CommonParsers helpers for scale, range, fitting mode and curve
        /// style.
        /// </summary>
        private readonly IDebug _debug;

        public NoiseReductionConfigurationProvider(IMessenger messenger, 
            IExternalConfigurationConsumers externalConfigurationConsumers,
            IDebug debug)
        {
            _messenger = messenger;
            _debug = debug;
            // Registration happens inside the constructor, so the consumers registry holds this
            // instance from construction on; field initializers have already run by this point.
            externalConfigurationConsumers.RegisterConsumer(this);
        }
        /// <summary>
        /// These keys must equal the Key strings handed to UpdateConfigurations; an entry with any
        /// other key is skipped without error.
        /// </summary>
        private static readonly string _noiseReductionViewOptionsId = "BriteMex.Plugin.Rem.NoiseReduction";
        private static readonly string _pluginViewOptionsId = "BriteMex.Plugin.Rem.RemPlugin";
        /// <summary>
        /// The most recently received view-option objects, kept so the OptionsChangedId
        /// subscription can be moved off an old instance when a different one arrives.
        /// </summary>
        private NoiseReductionView _noiseReductionViewOptions;
        private RemView _pluginViewOptions;

        public IEnumerable<string> ConsumedConfigurationTypes
        {
            get
            {
                // A new list on every read, noise reduction key first; Initialize passes it in
                // RequestConfigurationUpdate.
                return new List<string>() { _noiseReductionViewOptionsId, _pluginViewOptionsId };
            }
        }

        /// <summary>
        /// Raised only from IConfigurationProvider.Initialize within this class.
        /// </summary>
        public event EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate;

        /// <summary>
        /// Set once by the first call with initialUpdate true and never cleared; also exposed as
        /// IConfigurationProvider.Initialized.
        /// </summary>
        private bool _initialized;
        public void UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            // An initial update both sets the flag and is processed, while any non-initial call
            // before it is dropped whole, without subscribing to events.
            if(initialUpdate)
            {
                _initialized = true;
            }
            if(!_initialized)
            {
                return;
            }
            // Both key checks run for every entry, but the two keys differ, so at most one branch
            // handles an entry; a value of the wrong type makes the cast throw.
            foreach (var config in configurations)
            {
                if(config.Key == _noiseReductionViewOptionsId)
                {
                    var newConfiguration = (NoiseReductionView)config.Value;
                    // Subscribing before sending means later changes on this same object are
                    // forwarded; all four commands are sent even if the values equal earlier ones.
                    EnsureUpdates(newConfiguration);

                    // Sent in this order: scale, overlay selection, range, curve visibility.
                    UpdateScaling(newConfiguration.ViewModeScale);
                    UpdateOverlaySelection(newConfiguration.NoiseReductionOverlaySelection);
                    UpdateRangeSelection(newConfiguration.Range);
                    UpdateVisibility(newConfiguration.CurveVisibility);
                }

                if(config.Key == _pluginViewOptionsId)
                {
                    var newConfiguration = (RemView)config.Value;
                    // Same pattern for the plugin view object: subscribe, then send fitting mode,
                    // curve colors and curve style.
                    EnsureUpdates(newConfiguration);

                    UpdateFittingMode(newConfiguration.FittingMode);
                    UpdateCurveColors(newConfiguration.CurveColors);
                    UpdateCurveStyle(newConfiguration.CurveStyle);
                }
            }
            // Sent only after the commands for every entry above have been sent.
            if (initialUpdate)
            {
                _messenger.Send(new InitializationCompletedCommand<NoiseReductionConfigurationId>(NoiseReductionConfigurationId.UniqueId, new TransactionId()));
            }
        }

        private void UpdateScaling(GraphType viewModeScale)
        {
            _messenger.Send(new ScaleConfigurationCommand<NoiseReductionConfigurationId>(
                new TransactionId(),
                NoiseReductionConfigurationId.UniqueId,
                CommonParsers.ParseScale(viewModeScale, _debug)));
        }
        private void UpdateOverlaySelection(NoiseReductionOverlaySelection noiseReductionOverlaySelection)
        {
            _messenger.Send(new OverlaySelectionCommand<NoiseReductionConfigurationId>(
                new TransactionId(),
                NoiseReductionConfigurationId.UniqueId,
                ParseOverlaySelection(noiseReductionOverlaySelection)));
        }
        /// <summary>
        /// Each true flag adds its OverlayType in the fixed order below; for example Severity and
        /// Tinnitus true and the rest false give the list [Severity, Tinnitus], and all false gives
        /// an empty list.
        /// </summary>
        private OverlayDefinition ParseOverlaySelection(NoiseReductionOverlaySelection noiseReductionOverlaySelection)
        {
            List<OverlayType> listOverlayTypes = new List<OverlayType>();
            if (noiseReductionOverlaySelection.PersonalSpeechBanana)
            {
                listOverlayTypes.Add(OverlayType.PersonalSpeechBanana);
            }
            if (noiseReductionOverlaySelection.Pictures)
            {
                listOverlayTypes.Add(OverlayType.Pictures);
            }
            if (noiseReductionOverlaySelection.ReferencedAudiogram)
            {
                listOverlayTypes.Add(OverlayType.ReferencedAudiogram);
            }
            if (noiseReductionOverlaySelection.Severity)
            {
                listOverlayTypes.Add(OverlayType.Severity);
            }
            if (noiseReductionOverlaySelection.SpeechBanana)
            {
                listOverlayTypes.Add(OverlayType.SpeechBanana);
            }
            if (noiseReductionOverlaySelection.SpeechLetters)
            {
                listOverlayTypes.Add(OverlayType.SpeechLetters);
            }
            if (noiseReductionOverlaySelection.Tinnitus)
            {
                listOverlayTypes.Add(OverlayType.Tinnitus);
            }
            if (noiseReductionOverlaySelection.UnheardArea)
            {
                listOverlayTypes.Add(OverlayType.UnheardArea);
            }
            OverlayDefinition overlayDefinition = new OverlayDefinition(listOverlayTypes);

            return overlayDefinition;
        }

        private void UpdateRangeSelection(Range range)
        {
            _messenger.Send(new RangeConfigurationCommand<NoiseReductionConfigurationId>(
                new TransactionId(),
                NoiseReductionConfigurationId.UniqueId,
                CommonParsers.ParseRangeDefinition(range, _debug)));
        }
        /// <summary>
        /// Visibility is indexed by Ear; each side is wrapped in its own VisibilityParser, so
        /// per-curve lookups happen when the command's reader uses the indexer, not here.
        /// </summary>
        private void UpdateVisibility(Visibility curveVisibility)
        {
            _messenger.Send(new CurveVisibilityCommand<NoiseReductionConfigurationId>(
                new TransactionId(),
                NoiseReductionConfigurationId.UniqueId,
                new VisibilityParser(curveVisibility[Ear.Left]),
                new VisibilityParser(curveVisibility[Ear.Right])));
        }

        /// <summary>
        /// The collection is wrapped, not converted; each color is converted from the stored
        /// channels on each read.
        /// </summary>
        private void UpdateCurveColors(ColorCollection curveColors)
        {
            _messenger.Send(new CurveColorCommand<NoiseReductionConfigurationId>(
                new TransactionId(),
                NoiseReductionConfigurationId.UniqueId,
                new CurveColorParser(curveColors)));
        }

        private void UpdateFittingMode(FittingMode fittingMode)
        {
            _messenger.Send(new FittingModeCommand<NoiseReductionConfigurationId>(
                new TransactionId(),
                NoiseReductionConfigurationId.UniqueId,
                CommonParsers.ParseFittingMode(fittingMode, _debug)));
        }

        private void UpdateCurveStyle(CurveStyle curveStyle)
        {
            _messenger.Send(new CurveStyleCommand<NoiseReductionConfigurationId>(
                new TransactionId(),
                NoiseReductionConfigurationId.UniqueId,
                CommonParsers.ParseCurveStyle(curveStyle, _debug)));
        }

        /// <summary>
        /// The subscription is rewired only when the value differs from the stored one by !=;
        /// receiving the same object again does not add a second handler. Removing the handler from
        /// the old object stops it from still triggering sends.
        /// </summary>
        private void EnsureUpdates(NoiseReductionView value)
        {
            if (_noiseReductionViewOptions != value)
            {
                if (_noiseReductionViewOptions != null)
                {
                    _noiseReductionViewOptions.OptionsChangedId -= _noiseReductionViewOptions_OptionsChangedId;
                }
                _noiseReductionViewOptions = value;
                _noiseReductionViewOptions.OptionsChangedId += _noiseReductionViewOptions_OptionsChangedId;
            }

        }
        /// <summary>
        /// Handles only the four settings carried by the noise reduction view; curve colors,
        /// fitting mode and curve style fall through to default because the plugin view handler
        /// sends them. ValueObject is cast to the type matching the ID.
        /// </summary>
        private void _noiseReductionViewOptions_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            switch (e.Id)
            {
                case ViewOptionsNotificationID.NoiseReductionOverlaySelection:
                    UpdateOverlaySelection((NoiseReductionOverlaySelection)e.ValueObject);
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
                case ViewOptionsNotificationID.CurveColors:
                case ViewOptionsNotificationID.FittingMode:
                case ViewOptionsNotificationID.CurveStyle:
                default:
                    break;
            }
        }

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
        /// Mirror of the noise reduction handler: only the three plugin-view settings send
        /// commands, and the noise reduction IDs are ignored here.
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
                case ViewOptionsNotificationID.NoiseReductionOverlaySelection:
                case ViewOptionsNotificationID.Range:
                case ViewOptionsNotificationID.ViewModeScale:
                default:
                    break;
            }
        }

        /// <summary>
        /// With no subscriber nothing happens, and Initialized stays false until
        /// UpdateConfigurations is called with initialUpdate true.
        /// </summary>
        void IConfigurationProvider.Initialize()
        {
            if (RequestConfigurationUpdate != null)
            {
                RequestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
            }
        }

        bool IConfigurationProvider.Initialized
        {
            get
            {
                return _initialized;
            }
        }

        /// <summary>
        /// The same id every command in this class is addressed to.
        /// </summary>
        ConfigurationModelId IConfigurationProvider.TargetConfiguration => NoiseReductionConfigurationId.UniqueId;


        /// <summary>
        /// Adapts a ColorCollection to ICurveColors for curves Curve1 to Curve6.
        /// </summary>
        private class CurveColorParser : IxbeVel.Pmm.PmmConfigurationModel.Interface.ICurveColors
        {
            public CurveColorParser(ColorCollection curveColors)
            {
                _curveColors = curveColors;
            }
            private ColorCollection _curveColors;
            /// <summary>
            /// Explicit interface members can only be called through the interface, hence the cast
            /// of this. Any curve id outside Curve1 to Curve6 makes TryGetValue return false and
            /// this getter throw KeyNotFoundException.
            /// </summary>
            Color ICurveColors.this[Curves curveId] {
                get
                {
                    Color color;
                    if (!((ICurveColors)this).TryGetValue(curveId, out color))
                    {
                        throw new KeyNotFoundException("Unexpected value of curveColors");
                    }
                    return color;
                }
            }
            bool ICurveColors.TryGetValue(Curves curveId, out Color color)
            {
                // The out parameter must be assigned on every path, so Transparent is the value
                // left when false is returned.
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
                    case Curves.Curve6:
                        color = convert(_curveColors.Curve6Color);
                        return true;
                    default:
                        return false;
                }
            }
            /// <summary>
            /// Copies the four byte channels one to one; for example A=255, R=0, G=128, B=255 comes
            /// out with the same four values.
            /// </summary>
            private Color convert(BriteMex.Utility.SerializableColor serColor)
            {
                return new Color() { A = serColor.A, B = serColor.B, G = serColor.G, R = serColor.R };
            }
        }
        /// <summary>
        /// Maps Curves onto positional indices of one ear's visibility, from Curve1 at index 0 to
        /// Curve6 at index 5.
        /// </summary>
        private class VisibilityParser : IxbeVel.Pmm.PmmConfigurationModel.Interface.ICurveVisibility
        {
            public VisibilityParser(VisibilityOneSide visibilityOneSide)
            {
                _visibilityOneSide = visibilityOneSide;
            }

            private VisibilityOneSide _visibilityOneSide;
            bool ICurveVisibility.this[Curves curveId]
            {
                get
                {
                    // For example Curves.Curve3 reads index 2; any other id throws
                    // KeyNotFoundException instead of returning a default.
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
                        case Curves.Curve6:
                            return _visibilityOneSide[5];
                        default:
                            throw new KeyNotFoundException("Unexpected value of curveId");
                    }
                }
            }
        }

    }
}
