namespace BriteMex.Kernel.RemoteKernel
{
    #region Using Statement

    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using System.Runtime.InteropServices; // To enable COM interop
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Lifetime;
    using System.Runtime.Remoting.Messaging;

    using BriteMex.Diagnostics;
    using BriteMex.Kernel.Logic.Service;
    using BriteMex.Kernel.Data.Types;
    using BriteMex.Plugin;
    using BriteMex.Kernel.UI.Forms;
    using BriteMex.Kernel.UI.Process;
    using BriteMex.Kernel.RemoteKernelTypes;

    using NoahBinAction = BriteMex.Kernel.Data.Noah.NoahBinaryAction; // Alias for NOAH action
    using IxbeVel.MeasurementMetaData.Interface;
    using BriteMex.Kernel.Logic.ActionSerializer;
    using BriteMex.Kernel.Logic.ActionHandler;
    #endregion Using Statement

    #region ZalriVioRemoteObject
    // <summary>
    // Inherits from MarshalByRefObject.
    // Create an Instance of this class and call Marshal with OBJREF_URT_CROSSAPPDOMAIN and "ZalriVioController.rem" to export the class.
    // Exportet events:
    // Name: OptionsNameEventHandler. Triggered when the options.Name changes. The triggering object sends to, the optionsName. If this is an empty string the shared default or factory default config file are loaded.
    // </summary>
    public class RemoteKernel : MarshalByRefObject
    {
        /// <summary>
        /// This pairs the delegate that was started with the client proxy it targets.
        /// AsyncCallbackHandler needs the delegate to call EndInvoke and the proxy's URI to remove
        /// a failed client.
        /// </summary>
        [ComVisible(false)]
        private class AsyncCallBackData
        {
            public object clientEventDelegate;
            public MarshalByRefObject MbrBeingCalled;
        }
        private ISynchronizeInvoke syncObject;
        private const string _version = "1.00.02.00";
        /// <summary>
        /// The dictionary is static, so every RemoteKernel instance shares the same set of clients.
        /// It is keyed by remoting object URI, so attaching the same client twice replaces the
        /// entry instead of adding a duplicate. Every access except IsCallbackAttached takes a lock
        /// on it.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, IRemoteKernelCallback> remCallbackClients = new System.Collections.Generic.Dictionary<string, IRemoteKernelCallback>();
        private ServiceInterface service;

        #region Exportet Events

        #region Options Changed

        // Definition of the OptionsNameEventHandler delegate used for async communication
        private delegate void OptionsNameEventDelegate(string optionsName);

        private void FireOptionsNameEvent(String optionsName)
        {
            // Calls to clients are only started here and never awaited. The lock is therefore held
            // only while BeginInvoke is issued, not while clients run their handlers.
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("OptionsName message will be sent to all clients.");

                foreach (IRemoteKernelCallback mbr in remCallbackClients.Values)
                {
                    OptionsNameEventDelegate clientEventDelegate = new OptionsNameEventDelegate(mbr.OptionsNameChanged);
                    AsyncCallBackData stAsyncCallBackData = new AsyncCallBackData();
                    stAsyncCallBackData.clientEventDelegate = clientEventDelegate;
                    stAsyncCallBackData.MbrBeingCalled = (MarshalByRefObject)mbr;

                    //This variation of BeginInvoke takes following parameters
                    //1. Parameters that the delegate accepts and
                    //2. asyncCallback, using which the server can intimate the client the status of the call
                    //3. AsynState: Used by .net internally!
                    //
                    clientEventDelegate.BeginInvoke(optionsName, new AsyncCallback(AsyncCallbackHandler), stAsyncCallBackData);
                }
            }
        }
        #endregion

        #region Tray Event

        // Definition of the TrayRequestEventHandler delegate used for async communication
        private delegate void TrayEventDelegate(bool trayMode);

        private void FireTrayRequestEvent(bool trayMode)
        {
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("TrayRequest message will be sent to all clients.");

                foreach (IRemoteKernelCallback mbr in remCallbackClients.Values)
                {
                    TrayEventDelegate clientEventDelegate = new TrayEventDelegate(mbr.TraymodeRequest);
                    AsyncCallBackData stAsyncCallBackData = new AsyncCallBackData();
                    stAsyncCallBackData.clientEventDelegate = clientEventDelegate;
                    stAsyncCallBackData.MbrBeingCalled = (MarshalByRefObject)mbr;

                    //This variation of BeginInvoke takes following parameters
                    //1. Parameters that the delegate accepts and
                    //2. asyncCallback, using which the server can intimate the client the status of the call
                    //3. AsynState: Used by .net internally!
                    //
                    clientEventDelegate.BeginInvoke(trayMode, new AsyncCallback(AsyncCallbackHandler), stAsyncCallBackData);
                }
            }
        }

        #endregion
        #region Tray mode changed Event

        private void FireTrayModeChangedEvent(bool trayMode)
        {
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("TrayModeChanged message will be sent to all clients.");

                foreach (IRemoteKernelCallback mbr in remCallbackClients.Values)
                {
                    TrayEventDelegate clientEventDelegate = new TrayEventDelegate(mbr.TraymodeChanged);
                    AsyncCallBackData stAsyncCallBackData = new AsyncCallBackData();
                    stAsyncCallBackData.clientEventDelegate = clientEventDelegate;
                    stAsyncCallBackData.MbrBeingCalled = (MarshalByRefObject)mbr;

                    //This variation of BeginInvoke takes following parameters
                    //1. Parameters that the delegate accepts and
                    //2. asyncCallback, using which the server can intimate the client the status of the call
                    //3. AsynState: Used by .net internally!
                    //
                    clientEventDelegate.BeginInvoke(trayMode, new AsyncCallback(AsyncCallbackHandler), stAsyncCallBackData);
                }
            }
        }

        #endregion
        #region Save Data Event

        // Definition of the SaveDataEventHandler delegate used for async communication
        private delegate void SaveDataEventDelegate();

        private void FireSaveDataEvent()
        {
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("SaveData message will be sent to all clients.");

                foreach (IRemoteKernelCallback mbr in remCallbackClients.Values)
                {
                    SaveDataEventDelegate clientEventDelegate = new SaveDataEventDelegate(mbr.SaveData);
                    AsyncCallBackData stAsyncCallBackData = new AsyncCallBackData();
                    stAsyncCallBackData.clientEventDelegate = clientEventDelegate;
                    stAsyncCallBackData.MbrBeingCalled = (MarshalByRefObject)mbr;

                    //This variation of BeginInvoke takes following parameters
                    //1. Parameters that the delegate accepts and
                    //2. asyncCallback, using which the server can intimate the client the status of the call
                    //3. AsynState: Used by .net internally!
                    //
                    clientEventDelegate.BeginInvoke(new AsyncCallback(AsyncCallbackHandler), stAsyncCallBackData);
                }

            }
        }

        #endregion
        #region ZalriVio Warning Event

        // Definition of the ZalriVioWarningReceivedEventHandler delegate used for async communication
        private delegate void ZalriVioWarningReceivedDelegate(string text);

        private void FireZalriVioWarningReceivedEvent(string warning)
        {
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("ZalriVioWarningReceived message will be sent to all clients.");

                foreach (IRemoteKernelCallback mbr in remCallbackClients.Values)
                {
                    ZalriVioWarningReceivedDelegate clientEventDelegate =
                        new ZalriVioWarningReceivedDelegate(mbr.ZalriVioWarningReceived);
                    AsyncCallBackData stAsyncCallBackData = new AsyncCallBackData();
                    stAsyncCallBackData.clientEventDelegate = clientEventDelegate;
                    stAsyncCallBackData.MbrBeingCalled = (MarshalByRefObject)mbr;

                    //This variation of BeginInvoke takes following parameters
                    //1. Parameters that the delegate accepts and
                    //2. asyncCallback, using which the server can intimate the client the status of the call
                    //3. AsynState: Used by .net internally!
                    //
                    clientEventDelegate.BeginInvoke(warning, new AsyncCallback(AsyncCallbackHandler), stAsyncCallBackData);
                }
            }
        }
        #endregion

        #region ZalriVio Exception Event

        // Definition of the ZalriVioExceptionReceivedEventHandler delegate used for async communication
        private delegate void ZalriVioExceptionReceivedDelegate(Exception ex);

        private void FireZalriVioExceptionReceivedEvent(Exception ex)
        {
            lock (remCallbackClients)
            {
                OdsTrace.Instance.WriteVerbose("ZalriVioExceptionReceived message will be sent to all clients.");

                foreach (IRemoteKernelCallback mbr in remCallbackClients.Values)
                {
                    ZalriVioExceptionReceivedDelegate clientEventDelegate =
                        new ZalriVioExceptionReceivedDelegate(mbr.ZalriVioExceptionReceived);
                    AsyncCallBackData stAsyncCallBackData = new AsyncCallBackData();
                    stAsyncCallBackData.clientEventDelegate = clientEventDelegate;
                    stAsyncCallBackData.MbrBeingCalled = (MarshalByRefObject)mbr;

                    //This variation of BeginInvoke takes following parameters
                    //1. Parameters that the delegate accepts and
                    //2. asyncCallback, using which the server can intimate the client the status of the call
                    //3. AsynState: Used by .net internally!
                    //
                    RemotingException remotingException = new RemotingException( ex.Message, ex );
                    clientEventDelegate.BeginInvoke( remotingException, new AsyncCallback(AsyncCallbackHandler), 
                      stAsyncCallBackData);
                }
            }
        }
        #endregion

        /// <summary>
        /// The name of this method might be misleading since it also handles unexpected exceptions bubbling up from the delegate
        /// </summary>
        /// <param name="ar"></param>
        public static void AsyncCallbackHandler(IAsyncResult ar)
        {
            // This runs on a thread-pool thread when each client call finishes. The lock below is
            // needed because the Fire* methods may be iterating the same dictionary at that
            // moment.
            AsyncCallBackData data = (AsyncCallBackData)ar.AsyncState;
            try
            {
                // There are 3 classes of events
                // (1) "Point to point preset notifications" (perfom an action if the ProcessManager doesent beat you to it - its a race) comparable to the Options and Tray requesting events, but service based
                // (2) Asynchronous notifications perhaps awaiting a response or simply notifying immediatley (ZalriVio exeptions or test results are examples)
                // (3) Synchronous notifications where you notify the calling proces that you want to respond (comparable to deciding if a dll or something should be installed)
                if (data.clientEventDelegate is OptionsNameEventDelegate)
                {
                    OptionsNameEventDelegate temp = (OptionsNameEventDelegate)data.clientEventDelegate;
                    temp.EndInvoke(ar);
                }
                else if (data.clientEventDelegate is TrayEventDelegate)
                {
                    TrayEventDelegate temp = (TrayEventDelegate)data.clientEventDelegate;
                    temp.EndInvoke(ar);
                }
                else if (data.clientEventDelegate is SaveDataEventDelegate)
                {
                    SaveDataEventDelegate temp = (SaveDataEventDelegate)data.clientEventDelegate;
                    temp.EndInvoke(ar);
                }
                else if (data.clientEventDelegate is ZalriVioWarningReceivedDelegate)
                {
                    ZalriVioWarningReceivedDelegate temp = (ZalriVioWarningReceivedDelegate)data.clientEventDelegate;
                    temp.EndInvoke(ar);
                }
                else if (data.clientEventDelegate is ZalriVioExceptionReceivedDelegate)
                {
                    ZalriVioExceptionReceivedDelegate temp = (ZalriVioExceptionReceivedDelegate)data.clientEventDelegate;
                    temp.EndInvoke(ar);
                }
                else
                {
                    // This is reached only if a new Fire* delegate type is added without a
                    // matching branch here. The catch below then treats that client as failed and
                    // detaches it.
                    throw new Exception("Unknown event completed async");
                }
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteVerbose("Client call failed: " + e.Message);
                lock (remCallbackClients)
                {
                    //client has been disconnected with some exception, we need to remove it from the list
                    remCallbackClients.Remove(RemotingServices.GetObjectUri(data.MbrBeingCalled));
                    // If removing itself as listener, then also restore default dialog handelng
                    ExceptionHandler.DispatchDialogs = false;
                }
            }

        }

        /// <summary>
        /// ***passthrough methods to convert the class Remoting things to interfaces**
        /// </summary>
        /// <param name="ircb"></param>
        public void AttachRemCallback(IRemoteKernelCallback ircb)
        {
            lock (remCallbackClients)
            {
                // This cast requires the callback to be a MarshalByRefObject. Any other
                // implementation fails here with an InvalidCastException.
                remCallbackClients[RemotingServices.GetObjectUri((MarshalByRefObject)ircb)] = ircb;
            }
        }
        public void EnsureRemCallbackAttached(IRemoteKernelCallback ircb)
        {
            // The check and the attach are two separate steps, and the check does not take the
            // lock. Because AttachRemCallback overwrites by URI, a race between them still cannot
            // produce a duplicate.
            if (!this.IsCallbackAttached((MarshalByRefObject)ircb))
            {
                this.AttachRemCallback(ircb);
            }
        }
        public void DetachRemCallback(MarshalByRefObject ircb)
        {
            lock (remCallbackClients)
            {
                //need to compare only ObjRefs
                remCallbackClients.Remove(RemotingServices.GetObjectUri(ircb));
            }

        }

        public bool IsCallbackAttached(MarshalByRefObject rcb)
        {
            // This reads the dictionary without taking the lock on remCallbackClients.
            return remCallbackClients.ContainsKey(RemotingServices.GetObjectUri(rcb));
        }

        /// <summary>
        /// Initializes a new instance of RemoteKernel.
        /// </summary>
        public RemoteKernel()
        {
            try
            {
                // Show tha the feature have been activated
                TrackingAnalyst.Instance.TrackFeature("Interface.RemoteKernel");

                OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " Version Is : " + _version);

                // Every exported call relies on service and syncObject. If either is missing,
                // construction fails with a RemotingException instead of leaving a half-built
                // object.
                this.service = ServiceInterface.Instance;

                if (this.service == null)
                    throw new Exception("RemoteKernel says: Unable to connect to ZalriVio's ServiceInterface");

                syncObject = this.service.SyncObject;

                // Subscribe to internal events to trigger external "events":
                this.service.Options.OptionsNameChanged += new EventHandler(this.optionsNameChanged);

                TrayControlSingleton.Instance.TrayRequest += new TrayDelegate(Instance_TrayRequest);
                TrayControlSingleton.Instance.TrayModeChanged += new TrayDelegate(this.Instance_TrayModeChanged);

                SaveControlSingleton.Instance.SaveDataRequest += new EventHandler(Instance_SaveDataRequest);

                ExceptionHandler.ExceptionReceived += new ExceptionEventHandler(this.FireZalriVioExceptionReceivedEvent);
                ExceptionHandler.WarningReceived += new WarningEventHandler_Diagnostics(this.FireZalriVioWarningReceivedEvent);
            }

            catch (Exception ex)
            {
                OdsTrace.Instance.TraceException(ex);
                throw new RemotingException(ex.Message, ex);
            }
        }
        /// <summary>
        /// This method is used to assure that the constructur is not called twice from a client.
        /// Whithout this a remote object is called twice from the singleton constructor
        /// </summary>
        /// <returns></returns>
        public override Object InitializeLifetimeService()
        {
            // RemotingService values are:
            // LeaseTime = 30 mins
            // RenewOnCallTime = 2 mins
            // SponsorShipTimeOut = 2 mins

            ILease lease = (ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == LeaseState.Initial)
            {
                // An InitialLeaseTime of TimeSpan.Zero gives the lease an infinite lifetime, so
                // the remoting lifetime service never collects this object. The setting may only
                // be changed while the lease is still in the Initial state.
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }

        #endregion Exportet Events

        #region Exportet Calls

        public string InterfaceVersion
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// Is the application completly loaded and ready for interaction?
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return ((KernelForm)Process.Instance.Form).Initialized;
            }
        }

        /// <summary>
        /// If ZalriVio has not yet been initiaized this will return true if a shared or factory default configuration exists, otherwise false
        /// </summary>
        public bool DoesZalriVioHaveConfigurationFile
        {
            get
            {
                return this.service.DoesDefaultFileExist;
            }
        }

        /// <summary>
        /// Clear the ZalriVio dirty flag
        /// </summary>
        public void ClearDirty()
        {
            MethodDelegate ClearDirtyDelegate = delegate()
            {
                this.service.ClearUndoStack();
            };
            // Work that touches the UI is marshalled onto the service's synchronization object
            // when the caller is on another thread; otherwise it runs inline. The methods below
            // follow the same pattern.
            if (syncObject.InvokeRequired)
            {
                syncObject.Invoke(ClearDirtyDelegate, null);
            }
            else
            {
                ClearDirtyDelegate();
            }
        }

        /// <summary>
        /// Set taskpane content of ZalriVio. 0=default. 1=PluginCommands (Device menu)
        /// </summary>
        public int TaskPaneMode
        {
            get
            {
                KernelForm krnfrm = ((KernelForm)Process.Instance.Form);
                return (int)krnfrm.TaskPaneContent;
            }
            set
            {
                KernelForm krnfrm = ((KernelForm)Process.Instance.Form);
                if (syncObject.InvokeRequired)
                {
                    setTaskPane x = delegate(int val)
                    {
                        krnfrm.TaskPaneContent = (TaskPaneContent)val;
                    };
                    syncObject.Invoke(x, new object[] { value });
                }
                else
                {
                    krnfrm.TaskPaneContent = (TaskPaneContent)value;
                }
            }
        }

        private delegate void setTaskPane(int value);

        /// <summary>
        /// Disconnect the device. Final safety measure before terminating a process while still connected.
        /// </summary>
        public void DisConnect()
        {
            // Find device plugin
            foreach (Plugin plugin in service.Plugins)
            {
                try
                {
                    if (plugin.TypeName != "BriteMex.Plugin.Aud.AudPlugin")
                        continue;

                    IDeviceInfoEx iDeviceInfo = plugin.Instance as IDeviceInfoEx;
                    if (iDeviceInfo == null)
                        continue;

                    callIDeviceInfoEx x = delegate(IDeviceInfoEx iInfo)
                    {
                        iInfo.DisConnect();
                    };
                    if (syncObject.InvokeRequired)
                    {
                        syncObject.Invoke(x, new object[] { iDeviceInfo });
                    }
                    else
                    {
                        x(iDeviceInfo);
                    }
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.TraceException(e);
                }
            }
        }
        private delegate void callIDeviceInfoEx(IDeviceInfoEx iInfo);

        /// <summary>
        /// Find out if there is a plugin which is able to provide device information for the RemoteKernel.
        /// If it exists, return the name and serial number of the connected device.
        /// An empty array if returned if no device plugin exist. In this case the DeviceInfoEx
        /// contains empty strings when Length is 1.
        /// An array with four value is returned if the device plugin is present.
        /// Then the DeviceInfoEx contains 4 strings of valid data: Name, SerialNo, AcuTools version and TTS version.
        /// </summary>
        /// <returns> string array - the first value is the name, the second is the SerialNo, the third is the AcuTool version, and the four is the TTS version. </returns>
        public string GetDeviceInfo(out DeviceInfoEx[] deviceInfos)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            List<DeviceInfoEx> devices = new List<DeviceInfoEx>();
            // deviceInfos is set to an empty array before the try. The out parameter is therefore
            // never null, even on the early error return.
            deviceInfos = devices.ToArray();
            try
            {
                #region Find device plugin
                foreach (Plugin plugin in service.Plugins)
                {
                    try
                    {
                        // Only the plugin with this exact type name is asked for device details.
                        // Other plugins are skipped even if they implement IDeviceInfoEx.
                        if (plugin.TypeName != "BriteMex.Plugin.Aud.AudPlugin")
                            continue;

                        IDeviceInfoEx iDeviceInfo = plugin.Instance as IDeviceInfoEx;
                        if (iDeviceInfo == null)
                            continue;

                        getDeviceCapabilities x = delegate(IDeviceInfoEx iInfo)
                        {
                            return iInfo.EnabledCapabilities;
                        };
                        string[] enabledDeviceCapabilities;
                        if (syncObject.InvokeRequired)
                        {
                            enabledDeviceCapabilities = (string[])syncObject.Invoke(x, new object[] { iDeviceInfo });
                        }
                        else
                        {
                            enabledDeviceCapabilities = x(iDeviceInfo);
                        }

                        // Get info about connected device
                        DeviceConfigInfo deviceInfo = iDeviceInfo.SelectedDevice;
                        devices.Add(new DeviceInfoEx(deviceInfo.Name, deviceInfo.SerialNo,
                            enabledDeviceCapabilities,
                            plugin.Instance.ConnectionState == ConnectionStates.Connected, plugin.Instance.GetType().FullName));
                    }
                    catch (Exception e)
                    {
                        OdsTrace.Instance.TraceException(e);
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                OdsTrace.Instance.TraceException(e);
                // Failures are reported through the return value: the message on error, and null
                // on success.
                return e.Message;
            }
            deviceInfos = devices.ToArray();
            using (OdsTrace.Instance.GetIndent())
            {
                OdsTrace.Instance.WriteVerbose(deviceInfos.ToString());
            }
            return null;
        }

        private delegate string[] getDeviceCapabilities(IDeviceInfoEx iInfo);

        /// <summary>
        /// Get the Current Data xml serie of NOAH actions
        /// </summary>
        /// <param name="xml">The action list xml string</param>
        public void GetCurrentData(out string xml)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            try
            {
                stringReturnDelegate getCD = delegate()
                {
                    Actors actors;
                    DateTime sessionDate;
                    NoahAction[] noahActions;

                    service.ActionData.GetActionData(out actors,
                        out sessionDate,
                        out noahActions);

                    string actorXml;

                    using (MemoryStream ms = new MemoryStream())
                    {
                        ActionListSerializer.Serialize(noahActions, actors, sessionDate, ms);
                        // The stream is rewound after serialization, because the writer leaves the
                        // position at the end and ReadToEnd would otherwise return an empty
                        // string.
                        ms.Seek(0, SeekOrigin.Begin);

                        StreamReader sr = new StreamReader(ms);
                        actorXml = sr.ReadToEnd();
                        sr.Close();
                    }
                    return actorXml;
                };

                if (syncObject.InvokeRequired)
                {
                    xml = (string)syncObject.Invoke(getCD, new object[0]);
                }
                else
                {
                    xml = getCD();
                }
            }

            catch (Exception ex)
            {
                OdsTrace.Instance.TraceException(ex);
                throw new RemotingException("BriteMex.Kernel.RemoteKernel.RemoteKernel.GetCurrentData says: I got an exception! " + ex.Message, ex);
            }
        }

        static void LoadXMLUsingNewSession(string xml)
        {
            // This version is based on the idea that a new session is a copy of the MetaData
            // (The MetaData is a static value). Only the Actors are cleared for a new session.
            NewSessionCommand newSession =
                new NewSessionCommand()
                {
                    LoadXML = xml
                };
            Process.Instance.ExecuteCommand(newSession);
        }

        /// <summary>
        /// Open a data set
        /// </summary>
        /// <param name="xml">String with xml serie of NOAH actions. Must comply with the ActionList.xsd </param>
        public void Open(string xml)
        {
            try
            {
                if (syncObject.InvokeRequired)
                {
                    MethodInvoker x = delegate()
                    {
                        LoadXMLUsingNewSession(xml);
                    };
                    syncObject.Invoke(x, new object[0]);
                }
                else
                {
                    LoadXMLUsingNewSession(xml);
                }
            }

            catch (Exception ex)
            {
                OdsTrace.Instance.TraceException(ex);
                throw new RemotingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Create a new session without user input
        /// </summary>
        public bool NewSession()
        {
            OdsTrace.Instance.WriteVerbose("NewSession() (Blank)");
            // For the blank session the gender is 0, cast to Gender, and all the text fields are
            // empty strings.
            return this.NewSession(String.Empty, String.Empty, String.Empty, String.Empty,
                                    String.Empty, 0, String.Empty);
        }

        /// <summary>
        /// Create a new session without user input (uses DateTime instead of string for date)
        /// </summary>
        public bool NewSession(string userInitials, string clientId, string clientLastName,
                              string clientFirstName, DateTime clientBirthDate, int clientGender,
                              string clientComment)
        {
            OdsTrace.Instance.WriteVerbose("NewSession() - With Datetime");

            string clientDob = String.Empty;

            // The date is written as local time in XML format before it is passed to the string
            // overload.
            clientDob = XmlConvert.ToString(clientBirthDate,XmlDateTimeSerializationMode.Local);

            return this.NewSession(userInitials, clientId, clientLastName, clientFirstName,
                                    clientDob, clientGender, clientComment);
        }

        /// <summary>
        /// Send a command to the process
        /// </summary>
        private void ServiceSendCommandEventArgs(CommandEventArgs cmdArgs)
        {
            OdsTrace.Instance.WriteVerbose("ServiceSendCommandEventArgs(" + cmdArgs.Command + ")");
            service.SendProcessCommand(cmdArgs);
        }

        /// <summary>
        /// Create a new session without user input
        /// </summary>
        private bool NewSession(string userInitials, string clientId, string clientLastName,
                              string clientFirstName, string clientBirthDate, int clientGender,
                              string clientComment)
        {
            Client client = new Client(clientId, clientLastName, clientFirstName, clientBirthDate, (Gender)clientGender);
            client.Comment = clientComment;

            Actors actors = new Actors(userInitials, client);
            OdsTrace.Instance.WriteVerbose("NewSession(" + actors.ToString() + ")");
            // Cancellation is read from newActors after the command has run. This relies on the
            // command handler setting Canceled on this same args object.
            NewSessionArgs newActors = NewSessionArgs.Empty;

            try
            {
                newActors.NewActors = actors;
                CommandEventArgsEx ex = new CommandEventArgsEx(MenuCommand.NewSession, newActors);

                // syncObject.Invoke requires to be called with the "Control.Invoke - method name)" Execptionto match the proces thread
                if (syncObject.InvokeRequired)
                {
                    syncObject.Invoke(new CmdArgsDelegate(ServiceSendCommandEventArgs), new object[] { ex });
                }
                // If this process is called with incorrect thread it will invoke an exeception to protect the calling processes thread
                else
                {
                    ServiceSendCommandEventArgs(ex);
                }
            }

            catch (Exception ex)
            {
                OdsTrace.Instance.TraceException(ex);
                throw new RemotingException(ex.Message, ex);
            }

            OdsTrace.Instance.WriteVerbose("NewSession - Succeded: " + !newActors.Canceled);
            return !newActors.Canceled;
        }

        private delegate void CmdArgsDelegate(CommandEventArgs cmdArgsObj);

        /// <summary>
        /// Closes all active windows
        /// </summary>
        private void closeZalriVioMethod()
        {
            // The undo stack is cleared first, so the close that follows finds nothing unsaved and
            // does not prompt.
            ClearDirty(); // UI has another routine with rudimentary check of current state:
            // This also means that RemoteKernel.CloseZalriVio()
            // must be called to close ZalriVio without a dirty flag check.
            TrayControlSingleton.Instance.CloseMainForm();
        }

        /// <summary>
        /// Closes all active windows without a dirty flag check.
        /// </summary>
        public void CloseZalriVio()
        {
            if (syncObject.InvokeRequired)
            {
                syncObject.Invoke(new closeZalriVioDelegate(closeZalriVioMethod), new object[] { });
            }
            else
            {
                closeZalriVioMethod();
            }
        }
        private delegate void closeZalriVioDelegate(); 

        /// <summary>
        /// [get-set] - Dispatch popup dialogs in ZalriVio , when an exception was received in Rem interface?
        /// </summary>
        public bool DispatchZalriVioDialogs
        {
            get
            {
                return ExceptionHandler.DispatchDialogs;
            }
            set
            {
                ExceptionHandler.DispatchDialogs = value;
            }
        }

        /// <summary>
        /// Write message to OTODIAG with an arbitrary prefix
        /// </summary>
        /// <param name="message">String that is printed to OTODIAG</param>
        public void WriteDebug(string message)
        {
            OdsTrace.Instance.WriteDebug( message );
        }

        /// <summary>
        /// Write message to OTODIAG with an arbitrary prefix
        /// </summary>
        /// <param name="message">String that is printed to OTODIAG</param>
        public void WriteError(string message)
        {
            OdsTrace.Instance.WriteError(message);
        }

        /// <summary>
        /// Write message to OTODIAG with an arbitrary prefix
        /// </summary>
        /// <param name="message">String that is printed to OTODIAG</param>
        public void WriteInfo(string message)
        {
            OdsTrace.Instance.WriteInfo(message);
        }

        /// <summary>
        /// Write message to OTODIAG with an arbitrary prefix
        /// </summary>
        /// <param name="message">String that is printed to OTODIAG</param>
        public void WriteVerbose(string message)
        {
            OdsTrace.Instance.WriteVerbose(message );
        }

        /// <summary>
        /// Not implemented, intended vor usage by the Trace listenere; which does not exist anymore
        /// </summary>
        /// <param name="message"></param>
        public void WriteHyperVerbose(string message)
        {
            
        }

        /// <summary>
        /// Write message to OTODIAG with an arbitrary prefix
        /// </summary>
        /// <param name="message">String that is printed to OTODIAG</param>
        public void WriteWarning(string message)
        {
            OdsTrace.Instance.WriteWarning(message);
        }

        /// <summary>
        /// Load program startup settings
        /// </summary>
        public void LoadStartupSettings()
        {
            MethodDelegate loadSettingsDelefate = delegate()
            {
                service.LoadSettings();
            };

            if (syncObject.InvokeRequired)
            {
                syncObject.Invoke(loadSettingsDelefate, null);
            }

            else
            {
                loadSettingsDelefate();
            }
        }

        /// <summary>
        /// Extract the pluginTypeNames, pluginFriendlyNames and activeNumber from ServiceInterface.Instance.Plugins (List<Plugin>)
        /// </summary>
        /// <param name="pluginTypeNames"> Output: the Plugin.TypeNames </param>
        /// <param name="pluginFriendlyNames"> Output: the Plugin.FriendlyNames </param>
        /// <param name="activeNumber"> Output: index of the active plugin </param>
        public void GetPluginInformation(out string[] pluginTypeNames, out string[] pluginFriendlyNames, out int activeNumber)
        {
            pluginTypeNames = null;
            pluginFriendlyNames = null;
            activeNumber = 0;
            TestSelectHelper.GetPluginInformation(out pluginTypeNames, out pluginFriendlyNames, out activeNumber);
        }

        /// <summary>
        /// Get the user test files for the plugin type. The parameter pluginTypeName of the methode must match one of the Plugin.TypeName from ServiceInterface.Instance.Plugins (List<Plugin>)
        /// </summary>
        /// <param name="userSpecifiedTestsOut"> Output: Array of all the user specified tests</param>
        /// <param name="factoryDefaultTestsOut"> Output: Array of all the factory default testes</param>
        /// <param name="pluginTypeName"> Input: One of the ServiceInterface.Instance.Plugins' TypeName. </param>
        public void GetUserTestFiles(out string[] userSpecifiedTestsOut, out string[] factoryDefaultTestsOut,
                string pluginTypeName)
        {
            userSpecifiedTestsOut = null;
            factoryDefaultTestsOut = null;
            TestSelectHelper.GetUserTestFiles(out userSpecifiedTestsOut, out factoryDefaultTestsOut, pluginTypeName);
        }

        /// <summary>
        /// Load a user test [any *.OTOset file]
        /// </summary>
        /// <param name="filePath"> The full file path of the User Test configuration (*.OTOset file) which is loaded </param>
        public void LoadUserTest(string filePath)
        {
            try
            {
                if (String.IsNullOrEmpty(filePath))
                {
                    throw new RemotingException("The filepath is null or empty.");
                }

                // Both checks throw a RemotingException, and the catch below rethrows it without
                // adding a second wrapper.
                if (!File.Exists(filePath))
                {
                    throw new RemotingException(String.Format("The user test was not found: {0}", filePath));
                }

                DelegateWithStringArg loadOptions = delegate(string fn)
                {
                    try
                    {
                        LoadOptionRequestNotification loadOptionRequest = new LoadOptionRequestNotification(fn);
                        service.SendNotification(loadOptionRequest);
                    }
                    catch (Exception e)
                    {
                        OdsTrace.Instance.TraceException(e);
                        throw;
                    }
                };
                if (syncObject.InvokeRequired)
                {
                    syncObject.Invoke(loadOptions, new object[] { filePath });
                }
                else
                {
                    loadOptions(filePath);
                }
            }
            catch (RemotingException e)
            {
                // "throw e" resets the stack trace of the RemotingException.
                throw e;
            }
            catch (Exception e)
            {
                OdsTrace.Instance.TraceException(e);
                throw new RemotingException(e.Message, e);
            }
        }

        /// <summary>
        /// Load a user test from where.
        /// </summary>
        /// <param name="userTestName"> Name of the file without the path </param>
        /// <param name="where"> Integer representation of UserTestLocationsToSearchIn enumeration </param>
        public void LoadUserTest(string userTestName, int where)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " Name:" + userTestName + " where: " + where);
            try
            {
                // The integer is cast to the enum without validation. Any value other than
                // AllLocations is used directly as an index into searchCategories, so a value
                // outside 0 to 2 throws IndexOutOfRangeException, which is then wrapped as a
                // RemotingException.
                UserTestLocationsToSearchIn userTestLocationsToSearchIn = (UserTestLocationsToSearchIn)where;
                GlobalValue[] searchCategories = new GlobalValue[] 
                {   GlobalValue.SharedDefaultFilePath,
                    GlobalValue.UserDefaultPath,
                    GlobalValue.FactoryDefaultPath
                };
                string fullUserTestPath = null;
                // With AllLocations the locations are searched in array order (shared default,
                // then user default, then factory default), and the first match wins.
                if (userTestLocationsToSearchIn == UserTestLocationsToSearchIn.AllLocations)
                {
                    foreach (GlobalValue category in searchCategories)
                    {
                        if ((fullUserTestPath = UserTestExist(category, userTestName)) != null)
                            break;
                    }
                }
                else
                {
                    fullUserTestPath = UserTestExist(searchCategories[(int)userTestLocationsToSearchIn], userTestName);
                }
                
                if (String.IsNullOrEmpty(fullUserTestPath))
                {
                    throw new RemotingException(String.Format("The user test was not found: {0}", userTestName));
                }
                
                DelegateWithStringArg loadOptions = delegate(string fn)
                {
                    try
                    {
                        service.SendNotification(new LoadOptionRequestNotification(fn));
                        if (service.ActivePlugin == null)
                        {
                            throw new NullReferenceException("service.ActivePlugin is null!");
                        }
                        // After loading, the active plugin is forced to Connected. A null active
                        // plugin is reported as an error instead of being skipped.
                        if (service.ActivePlugin.ConnectionState != ConnectionStates.Connected)
                        {
                            service.ActivePlugin.ConnectionState = ConnectionStates.Connected;
                        }
                    }
                    catch (Exception e)
                    {
                        OdsTrace.Instance.TraceException(e);
                        throw;
                    }
                };
                if (syncObject.InvokeRequired)
                {
                    syncObject.Invoke(loadOptions, new object[] { fullUserTestPath });
                }
                else
                {
                    loadOptions( fullUserTestPath );
                }
            }
            catch (RemotingException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                OdsTrace.Instance.TraceException(e);
                throw new RemotingException(e.Message, e);
            }
        }

        private String UserTestExist(GlobalValue gv, String userTestName)
        {
            GetGlobalValueNotification notification = new GetGlobalValueNotification(gv);
            service.SendNotification(notification);
            if (notification.Value == null || !System.IO.Directory.Exists(notification.Value.ToString()))
                return null;
            // Subdirectories are searched too, and userTestName is used as a search pattern. When
            // several files match, the first one returned by GetFiles is taken.
            String[] files = System.IO.Directory.GetFiles(notification.Value.ToString(), userTestName, System.IO.SearchOption.AllDirectories);
            return (files.Length == 0) ? null : files[0];
        }

        [Obsolete("Use GetUserTestFiles( string pluginTypeName ) instead")]
        /// <summary>
        /// Get the user test files.
        /// </summary>
        /// <param name="userSpecifiedTestsOut"> Output: User specified tests </param>
        /// <param name="factoryDefaultTestsOut"> Output: Factory default tests </param>
        /// <param name="pluginNumber"> Plugin identification number (found in "measurement module") </param>
        public void GetUserTestFiles(out string[] userSpecifiedTestsOut, out string[] factoryDefaultTestsOut, int pluginNumber)
        {
            List<string> userSpecifiedTestsAL = new List<string>();
            List<string> sharedDefaultTestsAL = new List<string>();
            List<string> factoryDefaultTestsAL = new List<string>();

            // An out-of-range plugin number is not an error; it returns two empty arrays.
            if (pluginNumber < service.Plugins.Count)
            {
                foreach (string Alias in service.Plugins[pluginNumber].Meta.Alias)
                {
                    InitPathArray(new GetGlobalValueNotification(GlobalValue.FactoryDefaultPath), Alias, factoryDefaultTestsAL, null);
                    // If the user default path is not set, the shared folder path from the
                    // measurement data is used in its place.
                    InitPathArray(new GetGlobalValueNotification(GlobalValue.UserDefaultPath), Alias, userSpecifiedTestsAL, service.MeasurementData.DefaultSharedFolderFilePath);
                    InitPathArray(new GetGlobalValueNotification(GlobalValue.SharedDefaultFilePath), Alias, sharedDefaultTestsAL, null);
                }
            }

            // Shared defaults are merged into the user list, skipping exact duplicate full paths,
            // so the user list ends up holding both sources.
            foreach (String s in sharedDefaultTestsAL)
            {
                if (!userSpecifiedTestsAL.Contains(s))
                    userSpecifiedTestsAL.Add(s);
            }
            
            userSpecifiedTestsAL.Sort(Helpers.CompareStrings);
            factoryDefaultTestsAL.Sort(Helpers.CompareStrings);
            userSpecifiedTestsOut = userSpecifiedTestsAL.ToArray();
            factoryDefaultTestsOut = factoryDefaultTestsAL.ToArray();
        }

        private void InitPathArray(GetGlobalValueNotification notification, string subPath, List<string> items, string defaultValue)
        {
            service.SendNotification(notification);
            string value = notification.Value != null ? notification.Value.ToString() : defaultValue;
            if (!String.IsNullOrEmpty(value))
            {
                // The alias becomes a subfolder, giving for example value + "\\Aud\\". With an
                // empty alias the base folder itself is searched.
                String searchPath = value + (String.IsNullOrEmpty(subPath) ? "" : "\\" + subPath + "\\");
                OdsTrace.Instance.WriteVerbose( String.Format( "{0}: {1}", notification.Key, searchPath ));
                if (Directory.Exists(searchPath))
                {
                    DirectoryInfo userSpecifiedDir = new DirectoryInfo(searchPath);
                    foreach (FileInfo file in userSpecifiedDir.GetFiles("*.OTOset"))
                    {
                        items.Add(file.FullName);
                    }
                }
            }
        }
        
        [Obsolete("Use GetPluginInformation instead")]
        /// <summary>
        /// [get] - Get the active status values for the registered plugins
        /// </summary>
        public bool[] ActivePlugins
        {
            get
            {
                return pluginTypeNames2BoolArray(service.Options.DisabledPluginTypeNames);
            }
        }

        // Disabled plugins is initialized to all 'true' if no disabled plugin indices are specified in the options.
        // In the Options disabled plugins are specified by the indices of the disabled plugins (0 is default based on factory defaults)
        // This method converts the Options representation to the RemoteKernel represenation
        private static bool[] pluginTypeNames2BoolArray(StringCollection disabledPluginTypeNames)
        {
            // The result always has exactly five entries, one per slot returned by
            // pluginTypeName2Int. A sixth plugin type needs both this array and the switch to
            // grow.
            bool[] activePlugins = new bool[] { true, true, true, true, true }; // all enabled by default
            foreach (string disabledPluginTypeName in disabledPluginTypeNames)
            {
                int disabledPluginTypeNameAsInt = pluginTypeName2Int(disabledPluginTypeName);
                // Each disabled type name is mapped to a fixed slot from 0 to 4. An unknown name
                // makes pluginTypeName2Int throw an ArgumentException, and the ActivePlugins
                // getter passes that on to the caller.
                activePlugins[disabledPluginTypeNameAsInt] = false; // flags the ith plugin as disabled
            }
            return activePlugins;
        }

        // utility function to convert from plugin type name to index
        private static int pluginTypeName2Int(string pluginTypeName)
        {
            switch (pluginTypeName)
            {
                case "BriteMex.Plugin.Immittance.ImmittancePlugin": return 0;
                case "BriteMex.Plugin.Aud.AudPlugin": return 1;
                case "BriteMex.Plugin.Vsm.VsmPlugin": return 2;
                case "BriteMex.Plugin.Rem.RemPlugin": return 3;
                case "BriteMex.Plugin.Journal.JournalPlugin": return 4;
                default: throw new ArgumentException("Unknown plugin type name: " + pluginTypeName);
            }
        }

        /// <summary>
        /// Request to start/stop the test modality.
        /// </summary>
        /// <param name="testModality"> The measurement plugin type-name </param>
        public void RequestChangeTestModality(string testModality)
        {
            if (syncObject.InvokeRequired)
            {
                syncObject.Invoke(new ChangeTestModalityDelegate(changeTestModality), new object[] { testModality });
            }
            else
            {
                changeTestModality(testModality);
            }
        }
        private delegate void ChangeTestModalityDelegate(string testModality);

        // Supposed to be called from the UI thread only, thus not safe
        private static void changeTestModality(string testModality)
        {
            TrayControlSingleton.Instance.RequestChangeTestModality(testModality);
        }

        /// <summary>
        /// Get the name of the current user test.
        /// </summary>
        public string GetCurrentUserTest()
        {
            return ((KernelForm)Process.Instance.Form).CurrentUserTest;
        }

        #region "Events"
        private void optionsNameChanged(object sender, EventArgs e)
        {
            Options options = (Options)sender;
            FireOptionsNameEvent(options.UsertestName);
        }

        /// <summary>
        /// Handler for event from TrayController.
        /// </summary>
        private void Instance_TrayModeChanged(bool tray)
        {
            // Restrict updates with the same value
            if (TrayControlSingleton.Instance.Tray == tray)
            {
                return;
            }

            TrayControlSingleton.Instance.Tray = tray;
            
            // Fire the "TrayModeChanged" event that will skip the notification
            FireTrayModeChangedEvent(tray);
        }


        /// <summary>
        /// Handler for event from TrayController.
        /// </summary>
        private void Instance_TrayRequest(bool Tray)
        {
            FireTrayRequestEvent(Tray);
        }

        /// <summary>
        /// Get or set the tray mode flag.
        /// This will determine whether the tray or the GUI is active
        /// </summary>
        public bool TrayMode
        {
            get
            {
                return TrayControlSingleton.Instance.Tray;
            }
            set
            {
                if (syncObject.InvokeRequired)
                {
                    syncObject.Invoke(new setTrayModeDelegate(ProcessUtil.SetTrayMode), new object[] { value });
                }
                else
                {
                    ProcessUtil.SetTrayMode(value);
                }
            }
        }
        private delegate void setTrayModeDelegate(bool flag);

        /// <summary>
        /// Get the tray type. See <see cref="Types.TrayModeType"/> for the possible values
        /// </summary>
        public Types.TrayModeType GetTrayModeType()
        {
            return TypeConverter.Convert(this.service.ActionHandler.RunningMode.TrayModeType);
        }

        /// <summary>
        /// Handler for event from SaveController
        /// </summary>
        private void Instance_SaveDataRequest(object sender, EventArgs e)
        {
            FireSaveDataEvent();
        }
        #endregion "Events"

        /// <summary>
        /// Selected Ear side of measurement equipment (a combination of
        /// right, left, or both)
        /// </summary>
        public int Side
        {
            get
            {
                return (int)((KernelForm)Process.Instance.Form).ActiveEar;
            }
            set
            {
                OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " Side:" + value);
                try
                {
                    // Undefined values and NoEar are rejected before any state changes, so an
                    // invalid side leaves the form and the process untouched.
                    if (!Enum.IsDefined(typeof(EarStates), value) || (EarStates)value == EarStates.NoEar)
                    {
                        throw new RemotingException(String.Format("{0} is not a valid side", value));
                    }
                    ((KernelForm)Process.Instance.Form).ActiveEar = (EarStates)value;
                    SetEarArgs setEarargs = new SetEarArgs((EarStates)value);
                    service.SendProcessCommand(new CommandEventArgsEx(MenuCommand.SetEar, setEarargs));
                }
                catch (RemotingException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.TraceException(e);
                    throw new RemotingException(e.Message, e);
                }

            }
        }

        /// <summary>
        /// Helper function to check if moduleID is belongs to ODS module
        /// </summary>
        /// <param name="moduleID"></param>
        /// <returns></returns>
        private static bool isOdsModuleID(int moduleID)
        {
            // A module counts as ODS when its low 16 bits, integer-divided by 100, equal 96. For
            // example 0x600000 | 9601 gives 9601 in the low word, and 9601 / 100 = 96, so it
            // matches; 9701 / 100 = 97 does not. Bits above 0xFFFF are ignored, so the test gives
            // the same answer before and after the 0x600000 tag is added or removed.
            return ((moduleID & 0xFFFF) / 100) == 96;
        }

        /// <summary>
        /// Get/Set a list of RemoteBinAction from NOAH in int[] format
        /// </summary>
        public RemoteBinAction[] Actions
        {
            get
            {
                OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
                RemoteBinAction[] actions;
                try
                {
                    conv2BinActionDelegate x = delegate()
                    {
                        NoahAction[] noahActions = service.GetAllNoahActions();

                        List<RemoteBinAction> actionsAsBinAction = new List<RemoteBinAction>(noahActions.Length);

                        foreach (NoahAction action in noahActions)
                        {
                            // NoahBinActionEx inherits from RemoteBinAction to extends the RemoteBinAction
                            RemoteBinAction binAction = (RemoteBinAction)new NoahBinActionEx(Handler.Convert(action));
                            if (isOdsModuleID(binAction.ActionData.ModuleId))
                            {
                                // Outgoing ODS actions get 0x600000 OR-ed into the module id. The
                                // setter below masks with 0xFFFF to undo exactly this, so the two
                                // values must stay in step. For example 9601 goes out as 0x600000
                                // | 9601 and comes back in as 9601.
                                binAction.ActionData.ModuleId |= 0x600000; // use 96 instead of 98
                            }
                            actionsAsBinAction.Add(binAction);
                        }
                        OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " returning " +
                            actionsAsBinAction.Count + " NOAH actions");
                        return actionsAsBinAction.ToArray();
                    };
                    if (syncObject.InvokeRequired)
                    {
                        actions = (RemoteBinAction[])syncObject.Invoke(x, null);
                    }
                    else
                    {
                        actions = x();
                    }
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.TraceException(e);
                    throw new RemotingException(e.Message, e);
                }
                return actions;
            }
            set
            {
                OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
                try
                {
                    loadBinActionDelegate x = delegate(RemoteBinAction[] rbinActions)
                    {
                        List<NoahAction> actionsAsNoahAction = new List<NoahAction>(rbinActions.Length);
                        foreach (RemoteBinAction binAction in rbinActions)
                        {
                            if (isOdsModuleID(binAction.ActionData.ModuleId))
                            {
                                // This is the inverse of the getter's OR with 0x600000: only the
                                // low 16 bits are kept. It changes the caller's RemoteBinAction in
                                // place before conversion.
                                binAction.ActionData.ModuleId &= 0xFFFF; // for ODS modules 96 must be replaced by 98!
                            }
                            try
                            {
                                NoahAction noahAction = Handler.Convert((NoahBinAction)(NoahBinActionEx)binAction);
                                // The converted action is rebuilt around a clone of its
                                // ActionData. The list handed to the service then holds action
                                // data that is not shared with the converted object.
                                NoahAction ownedAction = new NoahAction((ActionData)noahAction.ActionData.Clone(),
                                                                noahAction.PublicData,
                                                                noahAction.PrivateData);
                                actionsAsNoahAction.Add(ownedAction);
                            }
                            catch (Exception e)
                            {
                                // A single action that fails to convert is logged and dropped, and
                                // the rest are still set. The caller is not told how many were
                                // skipped, apart from the count in the trace below.
                                OdsTrace.Instance.WriteError(MethodInfo.GetCurrentMethod().Name + " setting failed and ignored for " +
                                       binAction.ActionData.Description + ": " + e.Message);
                            }
                        }
                        OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " setting " +
                            actionsAsNoahAction.Count + " NOAH actions");
                        ServiceInterface.Instance.SetActionsAndUpdatePlugins(actionsAsNoahAction.ToArray());
                    };
                    if (syncObject.InvokeRequired)
                    {
                        syncObject.Invoke(x, new object[] { value });
                    }
                    else
                    {
                        x(value);
                    }
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.TraceException(e);
                    // Unlike the getter, this wraps the failure in a plain Exception, not a
                    // RemotingException.
                    throw new Exception(e.Message, e);
                }

            }
        }
        private delegate void loadBinActionDelegate(RemoteBinAction[] binActions);
        private delegate RemoteBinAction[] conv2BinActionDelegate();

        /// <summary>
        /// Clear all data from ZalriVio
        /// </summary>
        public void FlushData()
        {
            MethodDelegate del = delegate()
            {
                ServiceInterface.Instance.ClearPlugins();
            };
            if (syncObject.InvokeRequired)
            {
                syncObject.Invoke(del, null);
            }
            else
            {
                del();
            }
        }


        #region Journal support
        /// <summary>
        /// Start a new Journal Entry. 
        /// </summary>
        /// <param name="basedOnExisting"> 
        /// True to start the new entry from existing data in other plugins. 
        /// </param>
        public void JournalNewAction(bool basedOnExisting)
        {
            boolDelegate del = delegate(bool b)
            {
                service.JournalEntry.NewAction(b);
            };
            if (syncObject.InvokeRequired)
            {
                syncObject.Invoke(del, new object[] { basedOnExisting });
            }
            else
            {
                del(basedOnExisting);
            }
        }

        /// <summary>
        /// Get/Set Journal entry.
        /// </summary>
        /// <remarks>
        /// Incoming (string) journal entries are stored to Journal model as the JournalEntryAction object.
        /// Put operation just send the updated object into Journal model.
        /// Get operation retrieves and returns the string of JournalEntryAction object.
        /// First Set operation will trigger entry creation.
        /// </remarks>
        /// <example>
        /// First use:
        /// ->		GetCurrentJournalEntryTags()				-> returns empty string if Journals model is empty	(1)
        /// ->		SetCurrentJournalEntryTags(a xml string)	-> stores xml string into Journal entry				(2)
        /// (2)
        /// ->		SetCurrentJournalEntryTags(another xml)		-> overwrites current entry string
        /// ->		GetCurrentJournalEntryTags()				-> returns the string of Journal entry object (xml)	(3)
        /// (3)
        /// Subsequent uses, if necessary:
        /// ->		NewJournalEntry()							-> creates new action and selects it as current.	(4)
        /// 
        /// Using before any entry creation
        /// ->		AssociateJournalEntryWithFile(fullPath)		-> returns false
        /// ->		EditExistingJournalByName(name)				-> returns false
        /// ->		EditExistingJournalByPath(fullpath)			-> returns false
        /// </example>
        /// <returns>String of journal entry action object</returns>        
        public string JournalData
        {
            get
            {
                // This is read on the calling thread, while the setter goes through syncObject.
                return service.JournalEntry.Data;
            }

            set
            {
                DelegateWithStringArg del = delegate(string s)
                {
                    // When editing is not allowed, a fresh entry not based on existing data is
                    // created first. The first set therefore creates the entry, as the remarks
                    // describe.
                    if (!service.JournalEntry.EditingPossible)
                    {
                        service.JournalEntry.NewAction(false);
                    }
                    service.JournalEntry.Data = s;
                };
                if (syncObject.InvokeRequired)
                {
                    syncObject.Invoke(del, new object[] { value });
                }
                else
                {
                    del(value);
                }
            }
        }

        #endregion



        /// <summary>
        /// Get/Set the tracking by feature flag. Used to track the feature usage
        /// </summary>
        public bool TrackingEnabled
        {
            get
            {
                return TrackingAnalyst.Instance.Enable;
            }
            set
            {
                TrackingAnalyst.Instance.Enable = value;
            }
        }
        #region delegates

        private delegate void DelegateWithStringArg(string arg);
        private delegate void boolDelegate(bool b);
        private delegate void MethodDelegate();
        private delegate string stringReturnDelegate();

        #endregion
        #endregion
    }

    #endregion
}
