/*
 * Connects a UI-side configuration client to the configuration server over a local named pipe,
 * sending property reads and writes to the server and turning server callbacks into .NET events.
 * Each outgoing call passes the matching Server method to Synchronizer.ExecuteOutgoingFunc. Each
 * incoming callback is wrapped in event arguments and handed to Synchronizer.ExecuteIncomingAction
 * before the event handlers run. The base class takes its connection settings from the overridden
 * Binding and EndpointAddress properties.
 */
using System;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.Configuration;
using BriteMex.Plugin.Oae.WcfUtility;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
  /// <summary>
  /// Callbacks are not marshalled to the caller's synchronization context and may run concurrently
  /// on WCF threads, so any thread hand-off is left to the Synchronizer calls below.
  /// </summary>
  [CallbackBehavior(UseSynchronizationContext = false,
                    ConcurrencyMode = ConcurrencyMode.Multiple,
                    IncludeExceptionDetailInFaults = true)]
  public class ConfigurationClient : WcfUtility.ClientBase<IConfigurationServer>, IConfiguration, IConfigurationCallBack, IServerSurveilance
  {
    #region Constructors
    /// <param name="owner"></param>
    public ConfigurationClient(Type owner)
      : base(owner)
    {
    }
    #endregion

    #region IClientSurveillance<Binding> Members

    /// <summary>
    /// A new binding object is returned on each read, named for the pipe endpoint.
    /// </summary>
    protected override Binding Binding
    {
      get
      {
        return new DefaultClientBinding("NetNamedPipeBinding_IConfigurationServer");
      }
    }

    /// <summary>
    /// The net.pipe scheme limits the connection to this machine, and the path must match the
    /// address the server listens on.
    /// </summary>
    protected override EndpointAddress EndpointAddress
    {
      get
      {
        return new EndpointAddress("net.pipe://localhost/Oae.Configuration/BriteMex.Plugin.Oae.Logic.Configuration.IConfigurationServer");
      }
    }

    #endregion

    #region IWcfClient Members

    protected override void OnUnhandledExceptionOccurred(Action<object, EventArgs<Exception>> evenHandlerDelegate,
                                                         object thisValue, EventArgs<Exception> eventArgs)
    {
      Synchronizer.ExecuteIncomingAction(evenHandlerDelegate, thisValue, eventArgs, false);
    }

    #endregion

    #region IConfigurationBase Members
    public ConfigPropertyInfo GetProperty(ConfigurationId configurationId, int index)
    {
      return Synchronizer.ExecuteOutgoingFunc(Server.GetProperty, configurationId, index);
    }

    public Status SetProperty(ConfigPropertyInfo changedProperty)
    {
      return Synchronizer.ExecuteOutgoingFunc(Server.SetProperty, changedProperty);
    }

    public List<ConfigPropertyInfo> SetPropertyList(List<ConfigPropertyInfo> changedProperties)
    {
      return Synchronizer.ExecuteOutgoingFunc(Server.SetPropertyList, changedProperties);
    }
    #endregion

    #region IConfiguration Members

    public event EventHandler<EventArgs<ConfigPropertyInfo>> ConfigurationPropertyChanged;

    void IConfigurationCallBack.ConfigurationPropertyChanged(ConfigPropertyInfo e)
    {
      
      // Handlers run only when at least one is attached, with this client as sender and the
      // received property as the payload.
      if (ConfigurationPropertyChanged != null)
        Synchronizer.ExecuteIncomingAction((ConfigurationClient x, EventArgs<ConfigPropertyInfo> y) => ConfigurationPropertyChanged(x, y), this, new EventArgs<ConfigPropertyInfo>(e), false);
    }



    public void SendConfigurationPropertyChanged(ConfigPropertyInfo configProperyInfo)
    {
    }
    #endregion

    #region IConfigurationMulti Members

    public event EventHandler<EventArgs<List<ConfigPropertyInfo>>> ConfigurationPropertyListChanged;

    public void SendConfigurationPropertyListChanged(List<ConfigPropertyInfo> configPropertyInfoList)
    {
    }

    void IConfigurationCallBack.ConfigurationPropertyListChanged(List<ConfigPropertyInfo> e)
    {
      // Same pattern as the single-property callback, passing the whole list as one event payload.
      if (ConfigurationPropertyListChanged != null)
        Synchronizer.ExecuteIncomingAction((ConfigurationClient x, EventArgs<List<ConfigPropertyInfo>> y) => ConfigurationPropertyListChanged(x, y), this, new EventArgs<List<ConfigPropertyInfo>>(e), false);
    }

    #endregion


    #region IServerSurveilance Members

    /// <summary>
    /// Explicit implementation that forwards reads and writes to the inherited Initialized member.
    /// </summary>
    bool IServerSurveilance.Initialized
    {
      get { return Initialized; }
      set { Initialized = value; }
    }

    #endregion
  }
}
