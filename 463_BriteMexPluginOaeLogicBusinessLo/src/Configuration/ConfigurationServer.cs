using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.Configuration
{
    /// <summary>
    /// The service behind both endpoints of the "Oae.Configuration" host (see Creator): one
    /// OaeConfiguration for all clients, held as the server (its options keep their own values and
    /// check them), its properties found by ConfigurationId and index. The screens'
    /// ConfigurationClient and the kernel adapter's KernelConfigurationClient (473) read and set
    /// them; every change goes to the screens through IConfigurationCallBack.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = DefaultServiceBehavior.InstanceContextMode_,
        ConcurrencyMode = DefaultServiceBehavior.ConcurrencyMode_,
        IncludeExceptionDetailInFaults = DefaultServiceBehavior.IncludeExceptionDetailInFaults,
        UseSynchronizationContext = DefaultServiceBehavior.UseSynchronizationContext,
        MaxItemsInObjectGraph = DefaultServiceBehavior.MaxItemsInObjectGraph)]
    public class ConfigurationServer : ServerBase, IConfigurationServer, IKernelConfigurationServer
    {
        private readonly OaeConfiguration configuration;
        private readonly PropertyContainer<ConfigurationId> properties;
        private IEventHelper lastEventHelper;

        public ConfigurationServer()
        {
            // Made server before it gets its configuration, so that no option asks the server for
            // a value while it is being built.
            configuration = new OaeConfiguration(null, SendConfigurationPropertyListChanged, null);
            configuration.SetClientType(ClientType.Server);
            configuration.SetConfiguration(this);
            properties = new PropertyContainer<ConfigurationId>(configuration);
        }

        protected override IEventHelper EventHelper
        {
            get { return lastEventHelper; }
        }

        #region IWcfServer

        /// <summary>
        /// Connects the calling client's callback: a screen (IConfigurationServer) gets the
        /// configuration changes, the kernel adapter (IKernelConfigurationServer) the heartbeat only.
        /// </summary>
        public void EnableEvents()
        {
            string sessionId = CurrentSessionId;
            DisableEvents();
            if (Helpers.CalledViaEndPoint(typeof(IKernelConfigurationServer)))
            {
                lastEventHelper = new KernelConfigurationEventHelper(sessionId, this, OperationContext.Current.GetCallbackChannel<IKernelConfigurationCallBack>(), this);
            }
            else
            {
                lastEventHelper = new ConfigurationEventHelper(sessionId, this, OperationContext.Current.GetCallbackChannel<IConfigurationCallBack>(), this);
            }
            AddSessionHelper(lastEventHelper);
        }

        public void DisableEvents()
        {
            if (RemoveSessionHelper() == lastEventHelper)
            {
                lastEventHelper = null;
            }
        }

        public void HeartBeat()
        {
        }

        #endregion

        #region IConfigurationBase

        public ConfigPropertyInfo GetProperty(ConfigurationId configurationId, int index)
        {
            return SafeCallFunc(ReadProperty, configurationId, index);
        }

        private ConfigPropertyInfo ReadProperty(ConfigurationId configurationId, int index)
        {
            PropertyIdentifier property = properties[configurationId, index];
            return new ConfigPropertyInfo(configurationId, property.Pi.GetValue(property.Obj, null), "", index);
        }

        /// <summary>
        /// The option's own setter takes the value (range, length and point checks); a refused value
        /// comes back as the Status the client's SetRemoteProperty turns into its exception.
        /// </summary>
        public Status SetProperty(ConfigPropertyInfo changedProperty)
        {
            try
            {
                PropertyIdentifier property = properties[changedProperty.ConfigurationId, changedProperty.Index];
                property.Pi.SetValue(property.Obj, changedProperty.NewValue, null);
                return new Status();
            }
            catch (TargetInvocationException e)
            {
                return GetStatus(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                return GetStatus(e);
            }
        }

        /// <summary>
        /// Sets each property in turn; returns those that were refused.
        /// </summary>
        public List<ConfigPropertyInfo> SetPropertyList(List<ConfigPropertyInfo> changedProperties)
        {
            List<ConfigPropertyInfo> refused = new List<ConfigPropertyInfo>();
            foreach (ConfigPropertyInfo changedProperty in changedProperties)
            {
                if (!SetProperty(changedProperty).Suceeded)
                {
                    refused.Add(changedProperty);
                }
            }

            return refused;
        }

        private static Status GetStatus(Exception e)
        {
            if (e is StringLengthOutOfRangeException)
            {
                return new Status(ErrorCategory.StringLengthOutOfRangeError, null, ((StringLengthOutOfRangeException)e).MaxStringLength, e.Message, e.StackTrace);
            }
            if (e is ArgumentOutOfRangeExceptionEx)
            {
                return new Status(ErrorCategory.RangeError, ((ArgumentOutOfRangeExceptionEx)e).MinValue, ((ArgumentOutOfRangeExceptionEx)e).MaxValue, e.Message, e.StackTrace);
            }
            if (e is ArgumentOutOfRangeException)
            {
                return new Status(ErrorCategory.RangeError, e.Message, e.StackTrace);
            }
            if (e is IndexOutOfRangeException)
            {
                return new Status(ErrorCategory.IndexOutOfRangeError, ((IndexOutOfRangeException)e).MinIndex(), ((IndexOutOfRangeException)e).MaxIndex(), e.Message, e.StackTrace);
            }
            if (e is ArgumentException)
            {
                return new Status(ErrorCategory.ArgumentError, e.Message, e.StackTrace);
            }
            if (e is NullReferenceException)
            {
                return new Status(ErrorCategory.NullReferenceError, e.Message, e.StackTrace);
            }
            if (e is InvalidOperationException)
            {
                return new Status(ErrorCategory.InvalidOperationError, e.Message, e.StackTrace);
            }

            // The message may be a key of the client's StringResource (e.g. MaxPointExceeded_20).
            return new Status(ErrorCategory.UnknownError, e.Message, e.StackTrace);
        }

        public event EventHandler<EventArgs<List<ConfigPropertyInfo>>> ConfigurationPropertyListChanged;

        /// <summary>
        /// The configuration's changes, as its options report them, go to every connected screen.
        /// </summary>
        public void SendConfigurationPropertyListChanged(List<ConfigPropertyInfo> configPropertyInfoList)
        {
            EventHandler<EventArgs<List<ConfigPropertyInfo>>> handler = ConfigurationPropertyListChanged;
            if (handler != null)
            {
                handler(this, new EventArgs<List<ConfigPropertyInfo>>(configPropertyInfoList));
            }
        }

        #endregion

        #region IConfiguration

        public event EventHandler<EventArgs<ConfigPropertyInfo>> ConfigurationPropertyChanged;

        public void SendConfigurationPropertyChanged(ConfigPropertyInfo configProperyInfo)
        {
            EventHandler<EventArgs<ConfigPropertyInfo>> handler = ConfigurationPropertyChanged;
            if (handler != null)
            {
                handler(this, new EventArgs<ConfigPropertyInfo>(configProperyInfo));
            }
        }

        #endregion

        #region IKernelConfiguration

        /// <summary>
        /// Puts every option group back to its defaults (OaeConfiguration's Reset); the screens
        /// learn the changes as from any other set.
        /// </summary>
        public void Reset()
        {
            SafeCall(((IResetable)configuration).Reset);
        }

        #endregion

        public void Dispose()
        {
            DisposeSessionHelpers();
        }
    }

    /// <summary>
    /// Passes the configuration's changes on to one screen's IConfigurationCallBack.
    /// </summary>
    class ConfigurationEventHelper : EventHelperBase<ConfigurationServer, IConfigurationCallBack>
    {
        public ConfigurationEventHelper(string sessionId, ConfigurationServer eventSource, IConfigurationCallBack callback, IWcfServer server)
            : base(sessionId, eventSource, callback, server)
        {
            eventSource.ConfigurationPropertyChanged += OnConfigurationPropertyChanged;
            eventSource.ConfigurationPropertyListChanged += OnConfigurationPropertyListChanged;
        }

        private void OnConfigurationPropertyChanged(object sender, EventArgs<ConfigPropertyInfo> e)
        {
            var target = callback;
            if (target != null)
            {
                SafeCallBack(target.ConfigurationPropertyChanged, e.Value);
            }
        }

        private void OnConfigurationPropertyListChanged(object sender, EventArgs<List<ConfigPropertyInfo>> e)
        {
            var target = callback;
            if (target != null)
            {
                SafeCallBack(target.ConfigurationPropertyListChanged, e.Value);
            }
        }

        public override void Dispose()
        {
            if (eventSource != null)
            {
                eventSource.ConfigurationPropertyChanged -= OnConfigurationPropertyChanged;
                eventSource.ConfigurationPropertyListChanged -= OnConfigurationPropertyListChanged;
            }

            base.Dispose();
        }
    }

    /// <summary>
    /// The kernel adapter's connection: its callback carries the heartbeat and exceptions only.
    /// </summary>
    class KernelConfigurationEventHelper : EventHelperBase<ConfigurationServer, IKernelConfigurationCallBack>
    {
        public KernelConfigurationEventHelper(string sessionId, ConfigurationServer eventSource, IKernelConfigurationCallBack callback, IWcfServer server)
            : base(sessionId, eventSource, callback, server)
        {
        }
    }
}
