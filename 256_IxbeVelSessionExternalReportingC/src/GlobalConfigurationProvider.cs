/*
 * Receives configuration entries as an external configuration consumer and turns them into
 * commands sent through the messenger. The constructor registers the instance with the consumer
 * registry. Initialize then raises RequestConfigurationUpdate with the consumed type names, and
 * the UpdateConfigurations calls that follow do the work. A "ZalriVio" entry produces a global
 * configuration command carrying a hide-comments flag. A "SharedKernelConfiguration" entry is
 * converted into a severity overlay command and also kept, so its later ConfigurationChanged
 * events resend the overlay. Each command gets a fresh transaction id and targets
 * GlobalConfigurationId.UniqueId.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface.Commands;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Plugin;

namespace IxbeVel.Session.ExternalReportingConfigurationProvider
{
    [RegisterType(typeof(IConfigurationProvider))]
    public class GlobalConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider
    {
        /// <summary>
        /// Set only by an initial update and never cleared; until then UpdateConfigurations ignores
        /// every entry.
        /// </summary>
        private bool _initialized;
        #region Member variables
        private readonly IMessenger _messenger;
        #endregion

        public GlobalConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            _messenger = messenger;

            // The instance is registered as soon as it is built, before Initialize can be called
            // on it.
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        #region Implementation of IExternalConfigurationConsumer
        public IEnumerable<string> ConsumedConfigurationTypes
        {
            // A new list is built on each read, so callers cannot alter the set this class
            // reports.
            get { return new List<string> {"ZalriVio", "SharedKernelConfiguration" }; }
        }

        public bool Initialized
        {
            get { return _initialized; }
        }

        public ConfigurationModelId TargetConfiguration
        {
            get { return GlobalConfigurationId.UniqueId; }
        }

        private EventHandler<EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;

        public event EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate
        {
            add { _requestConfigurationUpdate += value; }
            remove { _requestConfigurationUpdate -= value; }
        }

        public void Initialize()
        {
            // With no subscriber, no request is raised and nothing else happens.
            if (_requestConfigurationUpdate != null)
            {
                _requestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
            }
        }

        public void UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            if (initialUpdate)
            {
                _initialized = true;
            }

            // A non-initial update that arrives before any initial one is dropped entirely, not
            // queued for later.
            if (!_initialized)
            {
                return;
            }

            foreach (var cfg in configurations)
            {
                if (cfg.Key == "ZalriVio")
                {
                    // The entry's own value is not read here; the flag is the inverse of the
                    // session-notes view option, so enabling notes in reports means comments are
                    // not hidden.
                    bool hideAllComments = !ViewOptions.Instance.UseSessionNotesInReports;
                    SetGlobalConfiguration(hideAllComments);
                    // Moving to the next entry here lets any entries after "ZalriVio" in the
                    // same call, including "SharedKernelConfiguration", still be processed in this
                    // call.
                    continue;
                }

                if (cfg.Key == "SharedKernelConfiguration")
                {
                    // A value of any other type throws InvalidCastException at this cast.
                    var sharedKernelConfiguration = (ISharedKernelConfiguration)cfg.Value;

                    // Subscribing before the overlay is sent lets later changes on this same
                    // instance refresh the overlay without another update call.
                    EnsureUpdates(sharedKernelConfiguration);

                    UpdateSeverityOverlay(sharedKernelConfiguration.SeverityOverlay);
                }
            }
        }

        private void SetGlobalConfiguration(bool hideAllComments)
        {
            var updateGlobalConfigurationDataCommand = new UpdateGlobalConfigurationDataCommand(new TransactionId(Guid.NewGuid()),
                GlobalConfigurationId.UniqueId, hideAllComments);

            _messenger.Send(updateGlobalConfigurationDataCommand);
        }


        #endregion IExternalConfigurationConsumer implementation of IExternalConfigurationConsumer

        #region Implementation of IConfigurationProvider

        #region Shared Kernel - Configurations

        private ISharedKernelConfiguration _sharedKernelConfiguration;

        private void EnsureUpdates(ISharedKernelConfiguration value)
        {
            // With the same reference nothing changes, so repeated updates with one instance never
            // add a second handler; a new instance first removes the handler from the old one, so
            // the old instance stops triggering overlay commands.
            if (!ReferenceEquals(_sharedKernelConfiguration, value))
            {
                if (_sharedKernelConfiguration != null)
                {
                    _sharedKernelConfiguration.ConfigurationChanged -= _sharedKernelConfiguration_ConfigurationChanged;
                }
                _sharedKernelConfiguration = value;
                _sharedKernelConfiguration.ConfigurationChanged += _sharedKernelConfiguration_ConfigurationChanged;
            }
        }

        void _sharedKernelConfiguration_ConfigurationChanged(object sender, EventArgs<SharedKernelConfigurationId> e)
        {
            // Reads the stored field rather than the sender, so it uses whichever configuration
            // EnsureUpdates kept last.
            var severityOverlay = _sharedKernelConfiguration.SeverityOverlay;

            UpdateSeverityOverlay(severityOverlay);
        }


        private void UpdateSeverityOverlay(ISeverityOverlay severityOverlay)
        {
            var severityPointsHelper = new SeverityPointsHelper();

            // Each band becomes one point in the same order, keeping its headline and converting
            // both boundaries from tenths.
            for (int i = 0; i < severityOverlay.Count; i++)
            {
                var severityBand = severityOverlay[i];

                severityPointsHelper.Add(new SeverityPoint(severityBand.Headline,
                    ParseDb10(severityBand.LowerBoundary), ParseDb10(severityBand.UpperBoundary),
                    ConvertColor(severityBand.Color)));
            }

            // An empty overlay still sends a command, carrying an empty point list.
            SeverityOverlayConfigurationCommand updateSeverityOverlayConfigurationCommand = new SeverityOverlayConfigurationCommand(
                new TransactionId(Guid.NewGuid()),
                GlobalConfigurationId.UniqueId,
                severityPointsHelper);

            _messenger.Send(updateSeverityOverlayConfigurationCommand);
        }

        private System.Windows.Media.Color ConvertColor(Color color)
        {
            // Copies all four ARGB channels unchanged from the System.Drawing color into the WPF
            // color.
            var value = new System.Windows.Media.Color {A = color.A, B = color.B, G = color.G, R = color.R};

            return value;
        }

        internal static double ParseDb10(short db10)
        {
            // -32767 becomes NaN; any other value is divided by ten, so 125 gives 12.5 and -30
            // gives -3.
            if (db10 == -32767)
            {
                return double.NaN;
            }

            return ((double)db10) / 10.0;
        }

        internal static double ParseDb10(int db10)
        {
            // Narrows to short first, so -32767 passed as an int also yields NaN.
            return ParseDb10((short)db10);
        }

        #endregion

        #endregion IConfigurationProvider implementation of IConfigurationProvider
    }
}
