/*
 * Bridges view options from an external configuration source into commands for the TE
 * configuration model, sent through the messenger. The constructor registers this object as a
 * consumer, and Initialize raises RequestConfigurationUpdate to ask for the two consumed keys. The
 * first update flagged as initial enables processing, stores the option objects, subscribes to
 * their change notifications and pushes colors, overlays and curve visibility. It ends with an
 * initialization-completed command. Later changes reach NotificationHandler, which re-reads the
 * stored objects and sends only the affected commands.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.TeConfigurationModel.Interface;
using IxbeVel.Oae.TeConfigurationModel.Interface.Commands;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    [RegisterType(typeof(IConfigurationProvider))]
    public class TeOaeConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider
    {
        /// <summary>
        /// Keys matched in UpdateConfigurations and advertised through ConsumedConfigurationTypes.
        /// </summary>
        private static readonly string GeneralViewOptionsType = "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter";
        private static readonly string TeViewOptionsType = "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterTe";

        private readonly IMessenger _messenger;

        /// <summary>
        /// Current option objects, each with NotificationHandler attached while held here; null
        /// until an update delivers that key.
        /// </summary>
        private OaeViewOptions _generalViewOptions;
        private TeViewOptions _teViewOptions;

        /// <summary>
        /// Set only by an initial update and never cleared, so it stays true afterwards.
        /// </summary>
        private bool _initialized;

        public TeOaeConfigurationProvider(
            IMessenger messenger,
            IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            _messenger = messenger;
            // Registering during construction makes this consumer known before Initialize requests
            // any configuration.
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        /// <summary>
        /// Builds a new list on every read.
        /// </summary>
        public IEnumerable<string> ConsumedConfigurationTypes => new List<string>
        {
            GeneralViewOptionsType,
            TeViewOptionsType
        };

        public event EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate;

        void IExternalConfigurationConsumer.UpdateConfigurations(
            IEnumerable<KeyValuePair<string, object>> configurations,
            bool initialUpdate)
        {
            // Updates that arrive before the first initial update are dropped by the check below.
            if (initialUpdate)
            {
                _initialized = true;
            }
            if (!_initialized)
            {
                return;
            }

            foreach (KeyValuePair<string, object> keyValuePair in configurations)
            {
                if (keyValuePair.Key == GeneralViewOptionsType)
                {
                    // The value is cast to the type matching the key, so a mismatched value throws
                    // InvalidCastException.
                    OaeViewOptions value = (OaeViewOptions) keyValuePair.Value;
                    EnsureUpdates(value);
                    // The field is read after EnsureUpdates, so it holds the value just received.
                    UpdateColorConfiguration(_generalViewOptions.CurveColors);
                }
                else if (keyValuePair.Key == TeViewOptionsType)
                {
                    TeViewOptions value = (TeViewOptions) keyValuePair.Value;
                    EnsureUpdates(value);
                    UpdateOverlays(_teViewOptions.TeOverlaySelection);
                    // Visibility is sent on every TE update, even when the arrays are unchanged.
                    UpdateCurveVisibility(_teViewOptions.CurveVisibilityLeft, _teViewOptions.CurveVisibilityRight);
                }
            }

            // Sent after all pairs are processed, so the configuration commands go out before the
            // completion command.
            if (initialUpdate)
            {
                InitializationCompletedCommand<TeConfigurationId> cmd =
                    new InitializationCompletedCommand<TeConfigurationId>(TeConfigurationId.UniqueId,
                        new TransactionId());
                _messenger.Send(cmd);
            }
        }

        /// <summary>
        /// Detaches the handler from the previous object before attaching it to the new one, so a
        /// replaced object no longer drives commands. Receiving the same object again subscribes
        /// nothing twice.
        /// </summary>
        private void EnsureUpdates(OaeViewOptions value)
        {
            if (_generalViewOptions != value)
            {
                if (_generalViewOptions != null)
                {
                    _generalViewOptions.RemoveParentNotificationHandler(NotificationHandler);
                }

                _generalViewOptions = value;
                _generalViewOptions.AddParentNotificationHandler(NotificationHandler);
            }
        }

        private void EnsureUpdates(TeViewOptions value)
        {
            if (_teViewOptions != value)
            {
                if (_teViewOptions != null)
                {
                    _teViewOptions.RemoveParentNotificationHandler(NotificationHandler);
                }

                _teViewOptions = value;
                _teViewOptions.AddParentNotificationHandler(NotificationHandler);
            }
        }

        /// <summary>
        /// Color and overlay changes are collected and sent once after the loop, but visibility is
        /// sent inside the loop for each matching entry. For example, a list with Curve1Color,
        /// Curve3Color and CurveVisibilityLeft sends one visibility command during the loop and
        /// then one color command. IDs not listed in the switch are ignored.
        /// </summary>
        private void NotificationHandler(List<ConfigPropertyInfo> configPropertyInfoList)
        {
            bool colorUpdate = false;
            bool overlayUpdate = false;
            foreach (ConfigPropertyInfo configPropertyInfo in configPropertyInfoList)
            {
                ConfigurationId propertyID = configPropertyInfo.ConfigurationId;
                switch (propertyID)
                {
                    case ConfigurationId.Curve1Color:
                    case ConfigurationId.Curve2Color:
                    case ConfigurationId.Curve3Color:
                    case ConfigurationId.Curve4Color:
                    case ConfigurationId.Curve5Color:
                    case ConfigurationId.Curve6Color:
                        colorUpdate = true;
                        break;
                    case ConfigurationId.EnabledOverlays:
                        overlayUpdate = true;
                        break;
                    case ConfigurationId.CurveVisibilityLeft:
                    case ConfigurationId.CurveVisibilityRight:
                        // Both sides are always re-sent together, whichever side changed.
                        UpdateCurveVisibility(_teViewOptions.CurveVisibilityLeft,
                            _teViewOptions.CurveVisibilityRight);
                        break;
                }
            }

            if (colorUpdate)
            {
                // Colors are read from the stored object, not from the notification entries, so
                // the command carries all six current colors.
                UpdateColorConfiguration(_generalViewOptions.CurveColors);
            }

            if (overlayUpdate)
            {
                UpdateOverlays(_teViewOptions.TeOverlaySelection);
            }
        }

        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            // Any command routed to this provider fails with NotSupportedException.
            throw new NotSupportedException();
        }

        private void UpdateColorConfiguration(ColorCollection colorCollection)
        {
            // Each of the six serializable colors is converted to a media Color under its matching
            // curve key.
            TeCurveColors curveColors =
                new TeCurveColors
                {
                    {TeCurve.Curve1, ParseColor(colorCollection.Curve1Color)},
                    {TeCurve.Curve2, ParseColor(colorCollection.Curve2Color)},
                    {TeCurve.Curve3, ParseColor(colorCollection.Curve3Color)},
                    {TeCurve.Curve4, ParseColor(colorCollection.Curve4Color)},
                    {TeCurve.Curve5, ParseColor(colorCollection.Curve5Color)},
                    {TeCurve.Curve6, ParseColor(colorCollection.Curve6Color)}
                };

            TeCurveColorCommand cmd =
                new TeCurveColorCommand(TeConfigurationId.UniqueId, new TransactionId(), curveColors);
            _messenger.Send(cmd);
        }

        private void UpdateOverlays(TeOverlaySelection overlays)
        {
            // Only the shaded spectral response curves setting is carried into the overlay
            // command.
            var tmp = new TeOverlay(overlays.ShadedSpectralResponseCurves);

            TeOverlayCommand cmd =
                new TeOverlayCommand(TeConfigurationId.UniqueId, new TransactionId(), tmp);
            _messenger.Send(cmd);
        }

        private void UpdateCurveVisibility(bool[] curveVisibilityLeft, bool[] curveVisibilityRight)
        {
            // Both arrays go through ParseCurveVisibility, so each must have exactly six entries
            // or the command is not sent.
            TeCurveVisibilityCommand cmd = new TeCurveVisibilityCommand(TeConfigurationId.UniqueId, new TransactionId(),
                ParseCurveVisibility(curveVisibilityLeft), ParseCurveVisibility(curveVisibilityRight));

            _messenger.Send(cmd);
        }

        private TeCurveVisibility ParseCurveVisibility(bool[] curveVisibilities)
        {
            TeCurveVisibility tmp = new TeCurveVisibility();

            // Index i maps to curve i+1, so {true, false, true, true, false, true} hides curves 2
            // and 5. Any other length throws ArgumentException.
            if (curveVisibilities.Length == 6)
            {
                tmp.Add(TeCurve.Curve1, curveVisibilities[0]);
                tmp.Add(TeCurve.Curve2, curveVisibilities[1]);
                tmp.Add(TeCurve.Curve3, curveVisibilities[2]);
                tmp.Add(TeCurve.Curve4, curveVisibilities[3]);
                tmp.Add(TeCurve.Curve5, curveVisibilities[4]);
                tmp.Add(TeCurve.Curve6, curveVisibilities[5]);

                return tmp;
            }

            throw new ArgumentException("Te CurveVisibility array has incorrect length");
        }

        private static Color ParseColor(SerializableColor color)
        {
            // Copies the alpha, red, green and blue channels unchanged.
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        void IConfigurationProvider.Initialize()
        {
            // With no subscriber, no configuration is requested, so no initial update arrives
            // through this request.
            if (RequestConfigurationUpdate != null)
            {
                // ReSharper disable once PossibleNullReferenceException
                RequestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
            }
        }

        /// <summary>
        /// Reports true only after an initial update has been received.
        /// </summary>
        bool IConfigurationProvider.Initialized => _initialized;

        ConfigurationModelId IConfigurationProvider.TargetConfiguration => TeConfigurationId.UniqueId;
    }
}
