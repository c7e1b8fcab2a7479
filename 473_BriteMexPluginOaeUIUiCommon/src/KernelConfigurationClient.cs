using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.OaeConfiguration.ConfigItems;
using BriteMex.Plugin.Oae.Logic.Configuration;
using BriteMex.Plugin.Oae.WcfUtility;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    /// <summary>
    /// Callbacks run on WCF threads, may overlap, and do not marshal to the UI thread, so handlers
    /// must dispatch UI work themselves.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        IncludeExceptionDetailInFaults = true)]
    public class KernelConfigurationClient :
        WcfUtility.ClientBase<IKernelConfigurationServer>, IKernelConfiguration, IKernelConfigurationCallBack, IServerSurveilance
    {
        public KernelConfigurationClient(System.Type owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Gets the binding, created from the wcf service configuraion entry
        /// which is declared in the declaring client assembly's
        /// app.config file.
        /// </summary>
        protected override Binding Binding
        {
            get
            {
                // The name picks the binding settings from the client's configuration file, so it
                // must match the entry there.
                return new DefaultClientBinding("NetNamedPipeBinding_IKernelConfigurationServer");
            }
        }

        /// <summary>
        /// Gets the endpoint address.
        /// </summary>
        protected override EndpointAddress EndpointAddress
        {
            get
            {
                // Must match the address the configuration server listens on; the pipe only
                // reaches local processes.
                return new EndpointAddress("net.pipe://localhost/Oae.Configuration/BriteMex.Plugin.Oae.Logic.Configuration.IKernelConfigurationServer");
            }
        }

        /// <summary>
        /// This will delegate exceptions to the declaring clients
        /// exception handling.
        /// </summary>
        /// <param name="evenHandlerDelegate">The even handler delegate.</param>
        /// <param name="thisValue">The this value.</param>
        /// <param name="eventArgs">The event data.</param>
        protected override void OnUnhandledExceptionOccurred(System.Action<object, EventArgs<System.Exception>> evenHandlerDelegate, object thisValue, EventArgs<System.Exception> eventArgs)
        {
            // Exceptions are passed to the owner's handler through the synchronizer rather than
            // thrown on the WCF thread.
            Synchronizer.ExecuteIncomingAction<object, EventArgs<System.Exception>>(
                evenHandlerDelegate,
                thisValue,
                eventArgs,
                false);
        }

        #region IConfigurationBase Members

        public ConfigPropertyInfo GetProperty(ConfigurationId configurationId, int index)
        {
            // Calls go through the synchronizer so that server access follows its outgoing rules.
            return Synchronizer.ExecuteOutgoingFunc<ConfigurationId, int, ConfigPropertyInfo>(Server.GetProperty, configurationId, index);
        }

        public Status SetProperty(ConfigPropertyInfo changedProperty)
        {
            return Synchronizer.ExecuteOutgoingFunc<ConfigPropertyInfo, Status>(Server.SetProperty, changedProperty);
        }

        public List<ConfigPropertyInfo> SetPropertyList(List<ConfigPropertyInfo> changedProperties)
        {
            return Synchronizer.ExecuteOutgoingFunc<List<ConfigPropertyInfo>, List<ConfigPropertyInfo>>(Server.SetPropertyList, changedProperties);
        }

        public event System.EventHandler<EventArgs<List<ConfigPropertyInfo>>> ConfigurationPropertyListChanged;

        public void Reset()
        {
            Synchronizer.ExecuteOutgoingAction(Server.Reset);
        }
        #endregion

        #region IkernelConfigurationCallBack Members
        public event System.EventHandler<EventArgs<ConfigPropertyInfo>> ConfigurationPropertyChanged;

        /// <summary>
        /// List change notifications from the server are received here but not forwarded to
        /// ConfigurationPropertyListChanged.
        /// </summary>
        public void SendConfigurationPropertyListChanged(List<ConfigPropertyInfo> configPropertyInfoList)
        {
           
        }
        #endregion

        #region IKernelConfigurationCallBack Members

        //this is a workaround for not getting client base to trigger properly. Because of the one way nature IKernelConfigurationCallback band IKernelConfiguration callback 
        //doesent have to be implemented for ClientBase which will throw exception.
        void Logic.Configuration.IKernelConfigurationCallBack.PlaceHolder()
        {
            
        }

        #endregion

        #region IServerSurveilance Members

        /// <summary>
        /// Explicit implementation passes straight through to the base class state.
        /// </summary>
        bool IServerSurveilance.Initialized
        {
            get
            {
                return this.Initialized;
            }
            set
            {
                this.Initialized = value;
            }
        }

        #endregion
    }
}
