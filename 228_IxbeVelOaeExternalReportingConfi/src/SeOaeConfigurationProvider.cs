/*
 * Turns two kinds of external view options into SE configuration commands sent through the
 * messenger. The constructor registers the instance as a configuration consumer, and Initialize
 * raises RequestConfigurationUpdate for the two consumed type names. UpdateConfigurations calls
 * are ignored until one marked as initial arrives. Each delivered options object is cast by its
 * key, hooked to NotificationHandler through EnsureUpdates, and translated into color, overlay,
 * visibility and SOAE-criteria commands; each initial update then ends with an
 * initialization-completed command. Later property changes on the hooked objects reach
 * NotificationHandler, which sends only the affected commands.
 */
namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    using System;
    using System.Collections.Generic;

    using IxbeVel.Oae.Interface;
    using IxbeVel.Oae.SeConfigurationModel.Interface;
    using IxbeVel.Oae.SeConfigurationModel.Interface.Commands;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using BriteMex.DiDependentTypes;
    using BriteMex.Plugin;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;

    using Jalvetro.Framework.DI.Interface.Register;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    using BriteMex.Utility;

    [RegisterType(typeof(IConfigurationProvider))]
    public class SeOaeConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider
    {
        /// <summary>
        /// Configuration keys are compared with ordinal string equality against these two names,
        /// and an entry matching neither is skipped.
        /// </summary>
        private static readonly string GeneralViewOptionsType = "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter";
        private static readonly string SeViewOptionsType = "BriteMex.Plugin.Oae.UI.KernelAdapter.TestModalityAdapterSe";
        private readonly IMessenger _messenger;
        /// <summary>
        /// Backing field for the explicit event accessors, kept so Initialize can raise the event
        /// directly.
        /// </summary>
        private EventHandler<EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;
        private OaeViewOptions _generalViewOptions;
        private SeViewOptions _seViewOptions;
        /// <summary>
        /// Set by the first initial update and never cleared; until then every update is dropped
        /// and Initialized reports false.
        /// </summary>
        private bool _initialized;

        public SeOaeConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            _messenger = messenger;
            // Registration happens during construction, so the consumers know this instance before
            // any other member runs.
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        public IEnumerable<string> ConsumedConfigurationTypes => new List<string>
        {
             GeneralViewOptionsType,
             SeViewOptionsType
        };

        public event EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate
        {
            add { _requestConfigurationUpdate += value; }
            remove { _requestConfigurationUpdate -= value; }
        }

        void IExternalConfigurationConsumer.UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            // The flag is set before the check and the loop so that the initial batch itself gets
            // processed.
            if (initialUpdate)
            {
                _initialized = true;
            }

            if (!_initialized)
            {
                return;
            }

            foreach (var configuration in configurations)
            {
                if (configuration.Key == GeneralViewOptionsType)
                {
                    // A direct cast: a value of another type under this key throws
                    // InvalidCastException and stops the remaining entries.
                    var generalViewOptions = (OaeViewOptions)configuration.Value;
                    EnsureUpdates(generalViewOptions);
                    // _generalViewOptions already refers to the options just received, because
                    // EnsureUpdates assigned it.
                    UpdateColorConfiguration(_generalViewOptions.CurveColors);
                }
                else if (configuration.Key == SeViewOptionsType)
                {
                    var seViewOptions = (SeViewOptions)configuration.Value;
                    EnsureUpdates(seViewOptions);
                    UpdateOverlays(_seViewOptions.SeOverlaySelection);
                    // Throws ArgumentException from ParseCurveVisibility when either array doesn't
                    // hold exactly six entries.
                    UpdateCurveVisibility(_seViewOptions.CurveVisibilityLeft, _seViewOptions.CurveVisibilityRight);
                    UpdateSoaeSelectCriteria(_seViewOptions.SoaeSelectCriteria);
                }
            }

            if (initialUpdate)
            {
                // Sent after the commands for the initial batch; like every command here, it
                // carries its own new TransactionId.
                var initializationCompletedCommand = new InitializationCompletedCommand<SeConfigurationId>(SeConfigurationId.UniqueId, new TransactionId());
                _messenger.Send(initializationCompletedCommand);
            }
        }

        /// <summary>
        /// Registers the handler to listen on changes to Configurations in generalViewOptions, replacing the registration on previous options.
        /// </summary>
        private void EnsureUpdates(OaeViewOptions value)
        {
            // A repeated delivery of the same object leaves the registration untouched, avoiding a
            // second subscription. A different object first loses the handler on the old one, so
            // stale options stop raising changes here.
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

        /// <summary>
        /// Same replacement rule as the general options overload, applied to the SE view options
        /// field.
        /// </summary>
        private void EnsureUpdates(SeViewOptions value)
        {
            if (_seViewOptions != value)
            {
                if (_seViewOptions != null)
                {
                    _seViewOptions.RemoveParentNotificationHandler(NotificationHandler);
                }

                _seViewOptions = value;
                _seViewOptions.AddParentNotificationHandler(NotificationHandler);
            }
        }

        /// <summary>
        /// Collects color and overlay changes over the whole list and sends at most one command of
        /// each afterwards. Each visibility or SOAE-criteria entry sends its command immediately,
        /// so a list holding both visibility identifiers sends two visibility commands. Identifiers
        /// not named in the switch are ignored.
        /// </summary>
        private void NotificationHandler(List<ConfigPropertyInfo> configPropertyInfoList)
        {
            var generalConfigUpdated = false;
            var seConfigUpdated = false;
            foreach (var configPropertyInfo in configPropertyInfoList)
            {
                var type = configPropertyInfo.ConfigurationId;
                switch (type)
                {
                    // Any of these color identifiers triggers a rebuild of all six colors from the
                    // general options.
                    case ConfigurationId.SeOaeCurveColor:
                    case ConfigurationId.SeCurveColor:
                    case ConfigurationId.SeCurveColorStimulus:
                    case ConfigurationId.SeCurveColorControl1:
                    case ConfigurationId.SeCurveColorControl2:
                    case ConfigurationId.SeCurveColorBeta:
                        generalConfigUpdated = true;
                        break;
                    case ConfigurationId.SeCurveVisibility:
                    case ConfigurationId.SeCurveVisibilityStimulus:
                        UpdateCurveVisibility(_seViewOptions.CurveVisibilityLeft, _seViewOptions.CurveVisibilityRight);
                        break;
                    case ConfigurationId.SeShadedSpectralResponseCurve:
                        seConfigUpdated = true;
                        break;
                    case ConfigurationId.SoaeSelectCriteria:
                        UpdateSoaeSelectCriteria(_seViewOptions.SoaeSelectCriteria);
                        break;
                }
            }

            if (generalConfigUpdated)
            {
                UpdateColorConfiguration(_generalViewOptions.CurveColors);
            }

            if (seConfigUpdated)
            {
                UpdateOverlays(_seViewOptions.SeOverlaySelection);
            }
        }

        /// <summary>
        /// Maps Curve1Color to Curve6Color onto SeCurve.Curve1 to Curve6 in a fresh dictionary each
        /// time, so the command always carries all six entries.
        /// </summary>
        private void UpdateColorConfiguration(ColorCollection colorCollection)
        {
            var curveColors = new SeCurveColors();
            curveColors.Add(SeCurve.Curve1, ParseColor(colorCollection.Curve1Color));
            curveColors.Add(SeCurve.Curve2, ParseColor(colorCollection.Curve2Color));
            curveColors.Add(SeCurve.Curve3, ParseColor(colorCollection.Curve3Color));
            curveColors.Add(SeCurve.Curve4, ParseColor(colorCollection.Curve4Color));
            curveColors.Add(SeCurve.Curve5, ParseColor(colorCollection.Curve5Color));
            curveColors.Add(SeCurve.Curve6, ParseColor(colorCollection.Curve6Color));

            var command = new SeCurveColorCommand(SeConfigurationId.UniqueId, new TransactionId(), curveColors);
            _messenger.Send(command);
        }

        /// <summary>
        /// Only the shaded spectral response flag is forwarded, copied into a new private
        /// ISeOverlay object rather than passing the options object itself.
        /// </summary>
        private void UpdateOverlays(SeOverlaySelection overlays)
        {
            var seOverlay = new SeOverlayConfiguration();
            seOverlay.ShadedSpectralResponseCurves = overlays.ShadedSpectralResponseCurves;
            var command = new SeOverlayCommand(SeConfigurationId.UniqueId, new TransactionId(), seOverlay);
            _messenger.Send(command);
        }

        /// <summary>
        /// Left and right arrays are converted separately into six-entry maps and sent together in
        /// one command.
        /// </summary>
        private void UpdateCurveVisibility(bool[] curveVisibilityLeft, bool[] curveVisibilityRight)
        {
            var command = new SeCurveVisibilityCommand(
                SeConfigurationId.UniqueId,
                new TransactionId(),
                ParseCurveVisibility(curveVisibilityLeft),
                ParseCurveVisibility(curveVisibilityRight));
            _messenger.Send(command);
        }

        private void UpdateSoaeSelectCriteria(double selectionCriteria)
        {
            var command = new SeOaeCriteriaCommand(SeConfigurationId.UniqueId, new TransactionId(), selectionCriteria);
            _messenger.Send(command);
        }

        private SeCurveVisibility ParseCurveVisibility(bool[] curveVisibilities)
        {
            var visibility = new SeCurveVisibility();
            // Index 0 maps to Curve1 through index 5 to Curve6. An array of five or seven throws
            // instead of being padded or cut, and a null array throws NullReferenceException at
            // the length check.
            if (curveVisibilities.Length == 6)
            {
                visibility.Add(SeCurve.Curve1, curveVisibilities[0]);
                visibility.Add(SeCurve.Curve2, curveVisibilities[1]);
                visibility.Add(SeCurve.Curve3, curveVisibilities[2]);
                visibility.Add(SeCurve.Curve4, curveVisibilities[3]);
                visibility.Add(SeCurve.Curve5, curveVisibilities[4]);
                visibility.Add(SeCurve.Curve6, curveVisibilities[5]);
                return visibility;
            }

            throw new ArgumentException("Se CurveVisibility array has incorrect length");
        }

        private static System.Windows.Media.Color ParseColor(SerializableColor color)
        {
            // Builds an ARGB color from the four components, alpha first, each narrowed by an
            // explicit byte cast.
            return System.Windows.Media.Color.FromArgb((byte)color.A, (byte)color.R, (byte)color.G, (byte)color.B);
        }

        void IConfigurationProvider.Initialize()
        {
            // Asks the configuration source for both consumed types; with no subscribers the call
            // does nothing.
            _requestConfigurationUpdate?.Invoke(this, new EventArgs<IEnumerable<string>>(this.ConsumedConfigurationTypes));
        }

        /// <summary>
        /// Becomes true only through an initial update in UpdateConfigurations.
        /// </summary>
        bool IConfigurationProvider.Initialized => _initialized;

        ConfigurationModelId IConfigurationProvider.TargetConfiguration => SeConfigurationId.UniqueId;

        /// <summary>
        /// Minimal ISeOverlay value, whose Clone copies its single flag into a new instance.
        /// </summary>
        private class SeOverlayConfiguration : ISeOverlay
        {
            public bool ShadedSpectralResponseCurves
            {
                get;
                set;
            }

            public object Clone()
            {
                return new SeOverlayConfiguration() { ShadedSpectralResponseCurves = ShadedSpectralResponseCurves };
            }
        }

        /// <summary>
        /// Clone copies each key and value pair into a new dictionary, so the copy is independent
        /// of later changes to the original.
        /// </summary>
        private class SeCurveVisibility : Dictionary<SeCurve, bool>, ISeCurveVisibility
        {
            public object Clone()
            {
                var clone = new SeCurveVisibility();
                foreach (var kvp in this)
                {
                    clone.Add(kvp.Key, kvp.Value);
                }

                return clone;
            }
        }

        /// <summary>
        /// Uses the same entry-by-entry Clone as the visibility map, holding one color per SE
        /// curve.
        /// </summary>
        private class SeCurveColors : Dictionary<SeCurve, System.Windows.Media.Color>, ISeCurveColors
        {
            public object Clone()
            {
                var clone = new SeCurveColors();
                foreach (var kvp in this)
                {
                    clone.Add(kvp.Key, kvp.Value);
                }

                return clone;
            }
        }
    }
}
