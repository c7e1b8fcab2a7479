/*
 * Turns two external view-option objects into commands on the Recd configuration model and sends
 * them through the messenger. The constructor registers the class as a consumer.
 * IConfigurationProvider.Initialize raises RequestConfigurationUpdate with both consumed ids. The
 * following UpdateConfigurations call with initialUpdate true marks the provider initialized,
 * forwards overlay, curve colour and curve style settings, then sends an initialization-completed
 * command. The class also subscribes to OptionsChangedId on the latest view objects, so later
 * single-option changes are forwarded without a full update.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.RecdConfigurationModel.Interface;
using IxbeVel.Pmm.RecdConfigurationModel.Interface.Commands;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Utility;
using BriteMex.DiDependentTypes;
using CurveStyle = BriteMex.Plugin.Rem.Data.Configuration.CurveStyle;
using ICurveColors = IxbeVel.Pmm.PmmConfigurationModel.Interface.ICurveColors;

namespace IxbeVel.Pmm.ExternalReportingConfigurationProvider
{
    [RegisterType(typeof(IConfigurationProvider))]
    public class RecdConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider
    {
       


        /// <summary>
        /// Raised only from Initialize, carrying the ids from ConsumedConfigurationTypes.
        /// </summary>
        public event System.EventHandler<EventArgs<IEnumerable<string >>> RequestConfigurationUpdate;
        /// <summary>
        /// Matched against configuration keys in UpdateConfigurations; the value under this key is
        /// cast to RecdView, and the value under the next key to RemView.
        /// </summary>
        private static readonly string _recdViewOptionsId = "BriteMex.Plugin.Rem.Recd";
        private static readonly string _pluginViewOptionsId = "BriteMex.Plugin.Rem.RemPlugin";
        private readonly IMessenger _messenger;
        private readonly IDebug _debug;

        /// <summary>
        /// Last RecdView received, kept so its handler can be detached when a different instance
        /// arrives.
        /// </summary>
        private RecdView _recdViewOptions;
        private RemView _pluginViewOptions;

        /// <summary>
        /// Set only by an initial update and never cleared; it gates every later update and backs
        /// Initialized.
        /// </summary>
        private bool _initialized = false;

        public RecdConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers, IDebug debug)
        {
            _messenger = messenger;
            _debug = debug;
            // Registering in the constructor makes the consumer known before Initialize can
            // request an update.
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        public IEnumerable<string> ConsumedConfigurationTypes
        {
            // Builds a new list on each read.
            get { return new List<string> { _recdViewOptionsId, _pluginViewOptionsId }; }
        }

        public void UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            if (initialUpdate)
            {
                _initialized = true;
            }

            // Non-initial updates that arrive before the first initial one are dropped entirely,
            // so no commands are sent and no subscriptions are made.
            if (!_initialized)
                return;

            // One batch may hold both keys; any other key is skipped. A value of the wrong type
            // makes the cast throw InvalidCastException.
            foreach (var option in configurations)
            {
                if (option.Key == _recdViewOptionsId)
                {
                    var viewOptions = (RecdView)option.Value;
                    // Subscribes before sending, so changes to this same instance are also
                    // forwarded later.
                    EnsureUpdates(viewOptions);
                    UpdateOverlaySelection(viewOptions.RecdOverlaySelection);
                }
                if (option.Key == _pluginViewOptionsId)
                {
                    var viewOptions = (RemView)option.Value;
                    EnsureUpdates(viewOptions);
                    UpdateCurveColors(viewOptions.CurveColors);
                    UpdateCurveStyle(viewOptions.CurveStyle);
                }
            }

            // The completed command is sent only after every option in the initial batch has been
            // forwarded, so receivers get the settings first.
            if (initialUpdate)
            {
                var message = new InitializationCompletedCommand<RecdConfigurationId>(RecdConfigurationId.UniqueId, new TransactionId());

                _messenger.Send(message);
            }
        }

        private void UpdateOverlaySelection(RecdOverlaySelection recdOverlaySelection)
        {
            var message = new RecdOverlaySelectionCommand(new TransactionId(), RecdConfigurationId.UniqueId, ParseOverlaySelection(recdOverlaySelection));
            _messenger.Send(message);
        }

        /// <summary>
        /// Ignores its argument and always builds the configuration with true.
        /// </summary>
        private RecdOverlayConfiguration ParseOverlaySelection(RecdOverlaySelection recdOverlaySelection)
        {
            return new RecdOverlayConfiguration(true);
        }

        private void UpdateCurveColors(ColorCollection curveColors)
        {
            // The parser wraps the collection rather than copying it, so colours are read when a
            // receiver queries them.
            var message = new CurveColorCommand<RecdConfigurationId>(new TransactionId(), RecdConfigurationId.UniqueId, new CurveColorParser(curveColors));
            _messenger.Send(message);
        }

        private void UpdateCurveStyle(CurveStyle curveStyle)
        {
            var message = new CurveStyleCommand<RecdConfigurationId>(new TransactionId(), RecdConfigurationId.UniqueId, CommonParsers.ParseCurveStyle(curveStyle, _debug));
            _messenger.Send(message);
        }

        private void EnsureUpdates(RecdView value)
        {
            // Passing the same instance again changes nothing, which avoids a second subscription
            // that would send each change twice.
            if (!ReferenceEquals(_recdViewOptions, value))
            {
                if (_recdViewOptions != null)
                    _recdViewOptions.OptionsChangedId -= _recdViewOptions_OptionsChangedId;

                _recdViewOptions = value;
                _recdViewOptions.OptionsChangedId += _recdViewOptions_OptionsChangedId;
            }
        }

        /// <summary>
        /// Exposes only the Recd curve colour from the collection.
        /// </summary>
        private class CurveColorParser : ICurveColors
        {
            private ColorCollection _curveColors;

            public CurveColorParser(ColorCollection curveColors)
            {
                _curveColors = curveColors;
            }

            /// <summary>
            /// For any curve other than Recd, the lookup fails and the getter throws
            /// KeyNotFoundException.
            /// </summary>
            public System.Windows.Media.Color this[Curves curveId]
            {
                get
                {
                    System.Windows.Media.Color color;
                    if (!TryGetValue(curveId, out color))
                    {
                        throw new KeyNotFoundException("Unexpected value of curveColors");
                    }
                    return color;
                }
            }

            public bool TryGetValue(Curves curveId, out System.Windows.Media.Color color)
            {
                // Transparent is the out value whenever the lookup fails.
                color = System.Windows.Media.Colors.Transparent;
                if (curveId == Curves.Recd)
                {
                    color = convert(_curveColors.RecdColor);
                    return true;
                }
                return false;
            }

            private System.Windows.Media.Color convert(SerializableColor serColor)
            {
                // Each channel is cast to byte. In the default unchecked context, values outside
                // 0–255 wrap; for example, 300 becomes 44.
                return new System.Windows.Media.Color()
                {
                    A = (byte)serColor.A,
                    B = (byte)serColor.B,
                    G = (byte)serColor.G,
                    R = (byte)serColor.R
                };
            }
        }

        private void _recdViewOptions_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            // Only overlay selection notifications are handled. Other ids are ignored, and
            // ValueObject must be a RecdOverlaySelection.
            switch (e.Id)
            {
                case ViewOptionsNotificationID.RecdOverlaySelection:
                    UpdateOverlaySelection((RecdOverlaySelection)(e.ValueObject));
                    break;
            }
        }

        private void EnsureUpdates(RemView value)
        {
            // Uses the same replace-and-resubscribe rule as the RecdView overload, applied to the
            // plugin view.
            if (!ReferenceEquals(_pluginViewOptions, value))
            {
                if (_pluginViewOptions != null)
                    _pluginViewOptions.OptionsChangedId -= _pluginViewOptions_OptionsChangedId;

                _pluginViewOptions = value;
                _pluginViewOptions.OptionsChangedId += _pluginViewOptions_OptionsChangedId;
            }
        }

        private void _pluginViewOptions_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            // Only curve style and curve colour notifications are forwarded; any other id is
            // ignored.
            switch (e.Id)
            {
                case ViewOptionsNotificationID.CurveStyle:
                    UpdateCurveStyle((CurveStyle)(e.ValueObject));
                    break;
                case ViewOptionsNotificationID.CurveColors:
                    UpdateCurveColors((ColorCollection)(e.ValueObject));
                    break;
            }
        }


        #region IConfigurationProvider Members

        void IConfigurationProvider.Initialize()
        {
            // With no subscriber, nothing is requested, so Initialized stays false until an
            // initial update arrives some other way.
            if (RequestConfigurationUpdate != null)
                RequestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
        }

        bool IConfigurationProvider.Initialized
        {
            get { return _initialized; }
        }

        ConfigurationModelId IConfigurationProvider.TargetConfiguration
        {
            // Every command this class sends targets this same id.
            get { return RecdConfigurationId.UniqueId; }
        }

        #endregion
    }
}
