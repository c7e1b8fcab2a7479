using System;
using System.Reflection;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using BriteMex.Utility;
using BriteMex.Diagnostics;

#pragma warning disable 6523

namespace BriteMex.Drivers
{
    //abstract class for for device drivers for alligator based products.
	public abstract class AlligatorDeviceBase : AudDevice<SilabsPortOptions>
	{
        #region Properties and fields

        public SilabsDeviceType SilabsDeviceType { get; private set; }

        // false - operating in the factory environment; true - operating in the test application environment
        public bool RunningTestApplication { get; set; }

        protected int deviceTimeout = 5000;
        protected int RetryLimit = 10; // wait for 10 secs for any retry to work

        // Interval used when flushing bytes in front of DSP responses
	    protected int FlushPortInterval;

		protected System.Timers.Timer HeartBeatTimer;
        private bool heartBeatEnabled;
        protected BaseTokenHandler tokenHandler;
        protected FirmwareDownload firmwareDownload;
        protected string fullDSPPath;
        protected string fullSilabsPath;
        protected string EXEdirectoryPath;

        // Incremented at the start of a heart beat timer tick and decremented at the end,
        // so that a long running heart beat is not entered again.
        protected int InsideTimer;

        protected ReceiveBuffer _receiveBuffer;
        protected int USB_PID;
        protected string displayName;

        // Allows plugins to skip actions if the device is disposed of
        protected bool disposing;

        protected bool waitingForReply;
        protected ManualResetEvent gotReply;
        private ManualResetEvent gotReady;

        //All Device Port object goes into this dictionary.
        //The static keyword insures that these variables stick around between instances of the 
        //Driver object.  And since we are dealing with shared HW (USB/etc), We don't want to reinitilize
        //the COM/USB port everytime.
        private static Dictionary<int, SilabsPort> _ports;

        protected Exception connectError;

        private bool enablePortProcessing;

        protected ManualResetEvent connectionComplete;
        private bool ignoreFwNAK;
        protected bool deviceConnected;
        protected SilabsUpdate Silabs_Update;
        #endregion


        protected AlligatorDeviceBase(int USB_PID, string displayName, SilabsDeviceType silabsDeviceType)
		{
	        this.USB_PID = USB_PID;
	        this.displayName = displayName;
		    SilabsDeviceType = silabsDeviceType;

			HeartBeatTimer = new System.Timers.Timer(500);
			connectionComplete = new ManualResetEvent(false);
			gotReply = new ManualResetEvent(false);
			gotReady = new ManualResetEvent(false);

			EXEdirectoryPath = InstalledInfo.BaseDirectory;
			// SystemEvents are used as PortSetting events can never detect this.
			Microsoft.Win32.SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
		}

        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            // If the computer is about to enter standby, then 
            if(e.Mode == Microsoft.Win32.PowerModes.Suspend)
            {
                // Disconnecting before suspend keeps the driver from using a port that closes
                // while the system sleeps.
                Disconnect();
            }
        }


        public override IAudPort<SilabsPortOptions> CreateNewPort()
        {
            return new SilabsPort();
        }

        protected virtual void CreateReceiveBuffer()
        {            
            //Create Receive buffer:
            //The token handler object is passed to the ReceiveBuffer class constructor.
            _receiveBuffer = new ReceiveBuffer(tokenHandler);
              
            // Handlers are attached once, on first use of receiveBuffer, and removed in
            // DisposeReceiveBuffer.
            HeartBeatTimer.Elapsed += new System.Timers.ElapsedEventHandler(HeartBeat_timer_elapsed);
            tokenHandler.DeviceReady += new EventHandler(tokenHandler_DeviceReady);
            tokenHandler.GotDataReply += new EventHandler(tokenHandler_GotDataReply);
            tokenHandler.GotAcknowledgeReply += new EventHandler(tokenHandler_GotAcknowledgeReply);            
            tokenHandler.GotErrorReply += new EventHandler(tokenHandler_GotErrorReply);
            tokenHandler.GotErrorEvent += new EventHandler(tokenHandler_GotErrorEvent);
        }

        protected virtual void DisposeReceiveBuffer()
        {
            HeartBeatTimer.Elapsed -= new System.Timers.ElapsedEventHandler(HeartBeat_timer_elapsed);
            tokenHandler.DeviceReady -= new EventHandler(tokenHandler_DeviceReady);
            tokenHandler.GotDataReply -= new EventHandler(tokenHandler_GotDataReply);
            tokenHandler.GotAcknowledgeReply -= new EventHandler(tokenHandler_GotAcknowledgeReply);
            tokenHandler.GotErrorReply -= new EventHandler(tokenHandler_GotErrorReply);
            tokenHandler.GotErrorEvent -= new EventHandler(tokenHandler_GotErrorEvent);
        }

        public bool HeartBeatEnabled
        {
            get
            {
                return heartBeatEnabled;
            }
            set
            {
                // Setting the current value again does nothing, so start and stop are traced only
                // on a real change.
                if (value == heartBeatEnabled)
                    return;

                if (value)
                {
                    HeartBeatTimer.Start();
                    OdsTrace.Instance.WriteInfo("HeartBeatTimer started.");
                }
                else
                {
                    HeartBeatTimer.Stop();
                    OdsTrace.Instance.WriteInfo("HeartBeatTimer stopped.");
                }
                heartBeatEnabled = value;
            }
        }

        /// <summary>
        /// Sends the heart beat to the device.  It is used to keep alive the
        /// connection with the device.
        /// Derived drivers send their own type of heartbeat output.
        /// </summary>
        private void HeartBeat_timer_elapsed(Object sender, System.Timers.ElapsedEventArgs e)
        {          
            if (disposing) return;
            // InsideTimer skips a tick that fires while a heart beat is still running.
            if (InsideTimer > 0)
                return;
            if (!PortConnected || !EnablePortProcessing)
                return;

            //This is to prevent the heart beat timer working on the same port object as another instance of the object            
            if (Port.Context != this)
                return;
			
            try
            {
                InsideTimer++;
                // The timer stops while sending so ticks do not pile up behind a slow device, and
                // restarts only if the heart beat is still enabled.
                HeartBeatTimer.Enabled = false;
                SendHeartBeat();
            }
            catch (Exception ex)
            {   
                OdsTrace.Instance.WriteError("HeartBeatTimer failed");
                OnErrorReceived(ex, false);
            }
            finally
            {
                InsideTimer--;
				if (HeartBeatEnabled)
					HeartBeatTimer.Enabled = true;
            }
		}

        public abstract void SendHeartBeat();

        protected virtual void Port_ConnectedChanged(object sender, EventArgs e)
        {
            if (!PortConnected)
            {
                Port.ContextEvents.ConnectedChanged -= new EventHandler(Port_ConnectedChanged);
            }	
        }

        protected void WaitForReadyEvent()
        {
            // Reset before waiting so that a ready signal left from an earlier download does not
            // count.
            gotReady.Reset();

            bool gotItdsp;
            int before;
	        do
	        {
				if(disposing)
					return;
		        before = Environment.TickCount;
				gotItdsp = gotReady.WaitOne(5000, false);
				// While debugging, a wait that was stretched by a paused process is not counted as a time out
	        } while (gotItdsp == false && Debugger.IsAttached && Environment.TickCount - before > 5100);

			// Only the factory environment treats a missing ready signal as a failure.
			if (gotItdsp == false && RunningTestApplication == false)
				throw new DeviceException("Time out while waiting for ready event");
        }

		protected void Download2DSP()
		{
            // Order matters: processing is turned off so download replies are not parsed as
            // command replies, left bytes are flushed, and only then is the ready event waited
            // for.
            Thread.Sleep(10);
			gotReady.Reset();
            // Port processing has to be disabled while downloading the DSP program.
			EnablePortProcessing = false;
			firmwareDownload.DownloadDSPProgram();
            receiveBuffer.Flush();
			EnablePortProcessing = true;
            WaitForReadyEvent();
		}

		protected ReceiveBuffer receiveBuffer
		{
			[DebuggerStepThrough]
			get 
			{
				if (_receiveBuffer == null)
				{
					CreateReceiveBuffer();
				}
				return _receiveBuffer; 
			}
		}

        public override bool IgnoreFwNAK
		{
			get
			{
                return ignoreFwNAK;
			}
			set
			{
				ignoreFwNAK = value;
			}
		}

		protected bool EnablePortProcessing
		{
			get
			{
				return enablePortProcessing;
			}
			set
			{
				if (enablePortProcessing != value)
				{
                    if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
                    {
                        if (value)
                            OdsTrace.Instance.WriteVerbose("Enable port processing");
                        else
                            OdsTrace.Instance.WriteVerbose("Disable port processing");
                    }

					// Every change clears gotReply, so a reply signaled under the other state is
					// not taken as a new reply.
					gotReply.Reset();
					enablePortProcessing = value;
				}
			}
		}
        
		// Flushes bytes in front of the actual response
		protected void DelayFlushPort()
		{
			ManualResetEvent fpInterval = new ManualResetEvent(false);
			fpInterval.WaitOne(FlushPortInterval, false);

			Encoding encoding = Encoding.ASCII;
			long tickCount = Environment.TickCount;
			// Drains for at most 2000 ms, waiting FlushPortInterval between reads, so a device
			// that keeps sending cannot keep the loop running.
			while ((Port.BaseStream.Length > 0) && (Environment.TickCount < 2000 + tickCount))
			{
					int length = (int)Port.BaseStream.Length;
					byte[] buffer = new byte[length];
					Port.BaseStream.Read(buffer, 0, length);
                    if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
                            OdsTrace.Instance.WriteVerbose("Flushing data: " + encoding.GetString(buffer, 0,(int) length));
					fpInterval.WaitOne(FlushPortInterval, false);
			}
			(Port as SilabsPort).Flush();
		}

		protected void Port_DataReady(object sender, EventArgs e)
		{
			if(disposing)
				return;
			try
			{
				if (EnablePortProcessing)
					receiveBuffer.ReceiveData(Port.BaseStream);
			}
			catch(Exception ex)
			{
				OnErrorReceived(new DeviceException(AlligatorDeviceBaseErrors.ErrorProcessingDeviceData + ex.Message, ex), true);
			}
		}

        public override SilabsPortOptions Options
        {
            get { return Port.Options; }
        }

        public override void SetOptionsWithCasting(object options)
        {
            Port.SetOptionsWithCasting(options);
        }

        public override void Connect()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            Exception asyncException = null;
            AsyncCompletedEventHandler onCompleted = delegate(object sender, AsyncCompletedEventArgs e) 
            {
                asyncException = e.Error;
                if (e.Cancelled)
                    asyncException = new OperationCanceledException();
            };

            ConnectCompleted += onCompleted;

            ConnectAsync();
            // Blocks until the connect completion handler sets the event; this call waits with
            // no timeout.
            connectionComplete.WaitOne();

            ConnectCompleted -= onCompleted;

            if (asyncException != null)
                throw asyncException;
        }
        
        protected void OnErrorReceived(Exception ex, bool disconnect)
        {
            if (ex == null)
                return;

            if (OdsTrace.Instance.Level >= TraceLevel.Error)
            {
                OdsTrace.Instance.WriteError(ex.ToString());
            }

            connectError = ex;

            if (disconnect)
                Disconnect();

            // After disposal errors are still logged and kept but no longer raised to listeners.
            if (!disposing)
                SendErrorReceived(ex);
        }
        /// <summary>
        /// Called upon connection completion of the port.
        /// </summary>
        /// <param name="e"></param>
        private void OnConnectCompleted(AsyncCompletedEventArgs e)
        {
            // Worked out before connectError can change; a device error with NAKs ignored neither
            // disconnects nor fails the connect.
            bool DeviceNoAcknowledgeError = (connectError is DeviceException) && ignoreFwNAK;
            
            if (e == null)
                return;

            Port.ContextEvents.ConnectCompleted -= new System.ComponentModel.AsyncCompletedEventHandler(Port_ConnectCompleted);
            if (!PortConnected)
                Port.ContextEvents.ConnectedChanged -= new EventHandler(Port_ConnectedChanged);

            if (connectError != null || e.Cancelled || e.Error != null)
            {
                if (PortConnected && !DeviceNoAcknowledgeError)     // no need 
                //to disconnect port if error is gotErrorReply.
                    Disconnect();
            }

            if (disposing)
                return;

            // A connect error raised by the device while the port itself connected is reported in
            // place of the port's success.
            if(connectError != null && e.Error == null && !DeviceNoAcknowledgeError)
                SendConnectCompleted(connectError, e.Cancelled, e.UserState);
            
            else
                SendConnectCompleted(e);

			connectionComplete.Set();
        }

        private void tokenHandler_DeviceReady(object sender, EventArgs e)
        {
            gotReady.Set();
            OdsTrace.Instance.WriteInfo("DSP program ready signaled.");
        }

        private void tokenHandler_GotAcknowledgeReply(object sender, EventArgs e)
		{
			if (waitingForReply)
			{
				//the waiting for reply flg is set and reset by the function processing the reply.
				//and the gotReply signal is just for syncronization between this funtion and the 
				//function waiting for the reply.
				waitingForReply = false;
				gotReply.Set();
			}
			else
				OdsTrace.Instance.WriteError("Unexpected ACK received from the device");
		}

        private void tokenHandler_GotDataReply(object sender, EventArgs e)
        {
            if (waitingForReply)
            {
                waitingForReply = false;
                gotReply.Set();
            }
            else
            {
                OdsTrace.Instance.WriteError("Data reply not expected");
                // An unexpected data reply throws on the token handler's thread, unlike an
                // unexpected ACK, which is only logged.
                throw new DeviceException("Data reply not expected");
            }
        }

        private void tokenHandler_GotErrorReply(object sender, EventArgs e)
        {
			if (waitingForReply)
			{
				waitingForReply = false;
				gotReply.Set();
                OdsTrace.Instance.WriteInfo("gotReply signaled");
			}
			else
				OnErrorReceived(new DeviceException(tokenHandler.lastErrorStr), true);
                    
        }

        /// <summary>
        /// the whole point of this function is to handle ERROR interrupt (NAK) 
        /// and surface it to app. programmer.
        /// 
        /// in case of DSP download failure: the exception needs to be handled to retry
        /// download and make DSP silent again.
        /// </summary>
        private void tokenHandler_GotErrorEvent(object sender, EventArgs e)
        {
            // Both branches report the error without disconnecting.
            if ( (RunningTestApplication == false) && (IgnoreFwNAK == false))
            {
                OnErrorReceived(new DeviceException(tokenHandler.lastErrorStr), false);
            }
            else
            {
                OnErrorReceived(new DeviceException(tokenHandler.lastErrorStr), false);
            }
        }


        /// <summary>
        /// The port shared by all instances of the driver for this device type.
        /// It is created on first use.
        /// </summary>
		public IAudPort<SilabsPortOptions> Port
		{
			get 
			{
				if (disposing)
					throw new ObjectDisposedException(this.ToString());

                if (_ports == null)
                    _ports = new Dictionary<int, SilabsPort>();

                SilabsPort port;

                // One port per USB PID, created on first use and kept in the static map for all
                // later driver instances.
                if (_ports.ContainsKey(USB_PID) == false)
                {
                    port = new SilabsPort(USB_PID, displayName);

                    if (port == null)
                        throw new InvalidOperationException(ErrMessagesPortNotAvailable());

                    _ports.Add(USB_PID, port);
                }
                else
                {
                    port = _ports[USB_PID];
                }

                return port;
			}
		}

        public override void ConnectAsync()
        {
            ConnectAsync(false);
        }

        public void ConnectAsyncSilent()
        {
            ConnectAsync(true);
        }

	    internal void ConnectAsync(bool silent)
		{
            if (disposing)
                return;

			// The lock on the shared port keeps the context and handler wiring from mixing with a
			// concurrent Execute.
			lock (Port)
			{
				// Context marks which driver instance owns the shared port; the heart beat checks
				// it.
				Port.Context = this;

				connectionComplete.Reset();

                Port.ContextEvents.ConnectCompleted += new AsyncCompletedEventHandler(Port_ConnectCompleted);
                Port.ContextEvents.ConnectedChanged += new EventHandler(Port_ConnectedChanged);

	            // When the port is already open, the connection events are raised here directly so
	            // the same connect sequence still runs.
	            if (PortConnected == false)
	            {
                    if (silent)
                        (Port as SilabsPort).ConnectAsyncSilent();
                    else
					    Port.ConnectAsync();
	            }
	            else
	            {
	                Port_ConnectedChanged(this, EventArgs.Empty);
	                Port_ConnectCompleted(this, new AsyncCompletedEventArgs(null, false, null));
	            }
			}
		}

		public override void ConnectAsyncCancel()
		{
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);
			Port.ConnectAsyncCancel();
		}

		protected void Port_ConnectCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if(disposing)
			{
				// A derived DisposeReceiveBuffer may already have closed and dropped the event.
				if(connectionComplete != null)
					connectionComplete.Set();
				return;
			}
			try
			{
				OnConnectCompleted(e);
			}
			catch(Exception ex)
			{
				OnErrorReceived(new DeviceException(AlligatorDeviceBaseErrors.ConnectError + ex.Message, ex), true);
			}
			finally
			{
				if(connectionComplete != null)
					connectionComplete.Set();
			}
		}

        /// <summary>
        /// Reports errors of the communication link.
        /// </summary>
        protected void Port_PortError(object sender, ThreadExceptionEventArgs e)
        {
            if (disposing)
                return;

            OdsTrace.Instance.WriteError("Port error: " + e.Exception.ToString());                    

            OnErrorReceived(new DeviceException(ErrMessagesPortException() + e.Exception.Message, e.Exception), true);	
        }

		internal System.Collections.ArrayList MetaCommandBuffer = new ArrayList();
        internal Thread ExecutingThread;
        protected bool RunningMetaCommand;
		private string metaCommandString;
		private void ResetMetaCommandString()
		{
			metaCommandString = "";
		}
		private void AddToMetaCommandString(string addition)
		{
			metaCommandString = metaCommandString + addition;
		}

		protected int InsideExecute;

        public override void Execute(IDeviceCommand command)
        {
            if(command == null)
                throw new ArgumentNullException("command");

            string id = command.GetType().Name;

            OdsTrace.Instance.WriteVerbose("Execute(" + id + ") begin");
            try
            {
                int tickCount = Environment.TickCount;       
                using (OdsTrace.Instance.GetIndent())
                {
                    if (deviceConnected == false)
                        throw new Exception("Executing external device commands not allowed before fully connected");

                    Execute((CommonCommand)command);
                }               

                int timeTook = Environment.TickCount - tickCount;
                OdsTrace.Instance.WriteInfo("Execute(" + id + ") success (took " + timeTook.ToString(CultureInfo.InvariantCulture) + "mS)");
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteWarning("Execute(" + command.GetType() + ") failed: " + ex.GetType().Name + " " + ex.Message);
                throw;
            }
        }

        // SendCommand
        protected void Execute(CommonCommand commonCommand)
        {
            bool disconnect = false;

            // Attach the shared memories to the command
            commonCommand.SetSharedMembers(this.tokenHandler.sharedMembers);
            
            // Get the command bytes from the command
            byte[] command = commonCommand.GetCommand();
            string commandString = commonCommand.GetCommandString();
            Exception executeError = null;

            // Check if command is being called within a callback or another thread
            if (InsideExecute > 0 && Thread.CurrentThread != ExecutingThread && commandString != null)
            {
                OdsTrace.Instance.WriteWarning("Nested Execute will have to wait [" + commandString + "]");
            }

            lock (Port)
            {
                // While this is set, Connected waits up to RetryLimit seconds for the command to
                // end before answering.
                _executeSignal = new ManualResetEvent(false);

                int retryCount = 0;
                bool failed = true;

                try
                {
                    // The lock on Port lets only one thread in at a time; a second thread getting
                    // here means the first is still counted as inside, and that is rejected.
                    if (InsideExecute > 0 && ExecutingThread != Thread.CurrentThread)
                        throw new Exception("Two different threads in Execute");

                    //Incremented this counter to prevent failures made by another thread in a callback
                    InsideExecute++;       
                    ExecutingThread = Thread.CurrentThread;

                    Stopwatch retryTimer = Stopwatch.StartNew();

                    // Each failure sets failed again and the loop retries until it succeeds, it
                    // may not retry (not connected or nested), or 15 s have passed.
                    while (failed)
                    {
                        retryCount++;

                        if (retryCount > 1) 
                        {
                            //Retries CAN only happen when we're connected (deviceConnected) 
                            //and when we're not in the ConnectedChanged path (InsideExecute == 1).
                            if (deviceConnected == false || InsideExecute > 1)
                                throw executeError;
                        }

                        // Handles timeout in the retries
                        if (retryTimer.ElapsedMilliseconds > 15000)
                        {
                            OdsTrace.Instance.WriteError("Retry limit reached in Execute()");
                            disconnect = true;
                            throw executeError;
                        }

                        if (retryCount > 1)
                            OdsTrace.Instance.WriteVerbose("Retry # " + (retryCount - 1));

                        // The user is told once, on the first retry, that the connection is being
                        // restored.
                        if (retryCount == 2)
                        {
                            DeviceException exe =
                                new DeviceException("Please wait while trying to re-establish the USB connection");

                            SendErrorReceived(exe);
                        }
						
                        // Reset on each pass so that only the last attempt decides whether to
                        // disconnect.
                        disconnect = false;
                        // no failures whatsoever
                        failed = false;

                        Port.Context = this;

                        try
                        {
                            // If it is a retry, if the DSP restarted or 
                            // if the port has been reopened, reconnect
                            bool needToReconnect = ((Port as SilabsPort).PortReopened == true) || this.tokenHandler.sharedMembers.CheckDspRestart || retryCount > 1;

                            // Reconnect only at the outermost Execute (InsideExecute == 1),
                            // because Port_ConnectedChanged may call Execute again and that nested
                            // call must not start its own reconnect.
                            if ((deviceConnected == true) && (InsideExecute == 1) && needToReconnect)
                            {
                                // Use original exception in connect retry to avoid DspRestart problem
                                executeError = GetNewException(executeError);

                                Thread.Sleep(1000);
                                
                                (Port as SilabsPort).ReopenPort();

                                // RunningMetaCommand must be reset to false,
                                // otherwise on retry it would be true and no command would be sent.
                                bool isMeta = RunningMetaCommand;
								RunningMetaCommand = false;

                                OdsTrace.Instance.WriteVerbose("Execute calling Port_ConnectedChanged begin");

                                // Thow away last connect error so we can test for connect errors below
                                connectError = null;
                                
                                // Call connected changed synchronously to do the actual reconnect
                                Port_ConnectedChanged(this, EventArgs.Empty);

                                // Restores the meta state so that a block being gathered continues
                                // after the reconnect.
                                RunningMetaCommand = isMeta;
                                
                                if (connectError != null)
                                {
                                    OdsTrace.Instance.WriteVerbose("Execute calling Port_ConnectedChanged failed");
                                    throw new Exception("Reconnect failed in execute");
                                }
                                else
                                    OdsTrace.Instance.WriteVerbose("Execute calling Port_ConnectedChanged succeeded");

                                (Port as SilabsPort).PortReopened = false;

                                this.tokenHandler.sharedMembers.CheckDspRestart = false;
                            }

                            if (PortConnected == false)
                            {
                                // Port connected changed has occured and we experienced disconnect.
                                OdsTrace.Instance.WriteVerbose("AlligatorDeviceBase.Execute says: [!PortConnected]. I'm out of here.");
                                return;
                            }

                            // An update command typically returns null
                            if (command == null)
                                continue;

                            // Both are set by reply handlers on other threads; stale values from
                            // an earlier command would be read as this command's failure.
                            tokenHandler.lastErrorID = 0;	// must be reset before the command is sent
                            connectError = null;	// must be reset before the command is sent
                            gotReply.Reset();
                            // Must be true before the write, otherwise a fast reply reaches the
                            // token handler while it still counts as unexpected.
                            waitingForReply = true;

                            // Order matters: an end is checked and cleared before a start is
                            // checked, so one command cannot both close and open a block.
                            if (commonCommand.isMetaEnd() == true && RunningMetaCommand != true)
                                throw new Exception("Tried to terminate 'meta' but 'meta start' not enabled.");

                            if (commonCommand.isMetaEnd() == true)
                                RunningMetaCommand = false;

                            if (commonCommand.isMetaStart() == true && RunningMetaCommand == true)
                                throw new Exception("Tried to enable 'meta start' but meta start is already enabled.");

                            if (commonCommand.isMetaStart() == true)
                                RunningMetaCommand = true;

                            string printableCommand = commandString;

                            // If we are in a Meta Command block, take the command and wait for the 'Meta End'
                            // command to send all of the gathered commands in succession for speed and granularity.
                            if (RunningMetaCommand)
                            {
                                foreach (byte aByte in command)
                                {
                                    MetaCommandBuffer.Add(aByte);
                                }
                                AddToMetaCommandString(commandString);
                            }
                            else // Send the command as regular speed.
                            {
                                // Check if anything was gathered in a Meta Command block
                                if (MetaCommandBuffer.Count > 0)
                                {
                                    foreach (byte aByte in command)
                                    {
                                        MetaCommandBuffer.Add(aByte);
                                    }
                                    AddToMetaCommandString(commandString);

                                    command = (byte[])MetaCommandBuffer.ToArray(typeof(byte));
                                    printableCommand = metaCommandString;
                                    MetaCommandBuffer.Clear();
                                    ResetMetaCommandString();

                                    // A block of only header and trailer, fewer than 9 bytes, has
                                    // nothing to send, so the method returns without waiting for a
                                    // reply.
                                    if (command.Length < 9) // No commands were in the array (only header and trailer).
                                    {
                                        OdsTrace.Instance.WriteVerbose("AlligatorDeviceBase.Execute says: [commandBuffer.Length < 9]. I'm out of here.");
                                        return;
                                    }
                                }

                                if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
                                {
                                    if (printableCommand != null)
                                    {
                                        OdsTrace.Instance.WriteVerbose("Sending: '" + printableCommand + "'");
                                    }
                                }
                                

                                Port.BaseStream.Write(command, 0, command.Length);
                            }

                            int start;
                            bool GotIt;

                            // Wait again if the wait took longer than the timeout allows,
                            // e.g. when the process was paused.
                            do
                            {
								if (disposing)
									return;
		                        start = Environment.TickCount;
                                // A meta block never waits: commands are only buffered, so no
                                // reply is expected until the closing command is sent.
                                GotIt = RunningMetaCommand || gotReply.WaitOne(deviceTimeout + commonCommand.CommandTimeout, false);
                            } while (GotIt == false && (Environment.TickCount - start) > ((deviceTimeout * 1) + 50 + commonCommand.CommandTimeout));
                            if (GotIt == false)
                            {
                                OdsTrace.Instance.WriteVerbose("Timeout detected in Execute()");
                                waitingForReply = false;
                                if (commonCommand.DisconnectOnTimeout == true) //Some commands do have it set to false.
                                    disconnect = true;
                                throw new System.TimeoutException(AlligatorDeviceBaseErrors.DeviceReplyTimeout);
                            }

                            gotReply.Reset();

                            // A parse error reported through OnErrorReceived during the wait lands
                            // in connectError.
                            if (connectError != null)
                            {
                                OdsTrace.Instance.WriteVerbose("Error parsing reply detected in Execute()");                                    
                                if (commonCommand.DisconnectOnTimeout == true)
                                    disconnect = true;
                                throw connectError;
                            }

                            if (tokenHandler.lastErrorID != 0)
                            {
                                // If the last error's ID corresponds with the commonCommand
                                if (commonCommand.expectNAK() != 0)
                                {
                                    // Need to make sure that the correct NAK is received.
                                    if (commonCommand.expectNAK() != tokenHandler.lastErrorID)
                                        throw new DeviceException("Wrong NAK received = " + tokenHandler.lastErrorID + ", Expected = " + commonCommand.expectNAK());
                                    else
                                    {
                                        // NAK received was the same as expected
                                        OdsTrace.Instance.WriteInfo("Correct NAK received");
                                        tokenHandler.lastErrorID = 0;
                                        tokenHandler.lastErrorStr = "";
                                    }
                                }
                                else
                                {
                                    // The factory setting fails on any NAK; otherwise the NAK is
                                    // reported but the command counts as successful.
                                    if (RunningTestApplication == false && IgnoreFwNAK == false)
                                        throw new DeviceException(tokenHandler.lastErrorStr);
                                    else	// continue ignoring any error
                                    {
                                        OnErrorReceived(new DeviceException(tokenHandler.lastErrorStr), false);
                                    }
                                }
                            }

                            // Reply is Ack but a NAK was expected
                            else if (commonCommand.expectNAK() != 0)
                            {
                                string exceptionMsg = "ACK received, but NAK " + commonCommand.expectNAK() + " where expected";
                                throw new DeviceException(exceptionMsg);
                            }
                        }
                        catch (Exception ex)
                        {
                            OdsTrace.Instance.WriteVerbose("AlligatorDeviceBase.Execute says: Command failed!");
                            failed = true;

                            // Only the first error is kept, so later retry errors do not hide the
                            // real cause.
                            if (executeError == null)
                            {
                                OdsTrace.Instance.WriteError("Original Error in Execute retry loop: " + ex);
                                executeError = ex;
                            }
                        }
                    }
                }
                finally
                {
                    // last retry succeeded
                    if (retryCount > 1)
                    {
                        if (failed == false)
                            TrackingAnalyst.Instance.TrackFeatureValue("AudDevice.ExecuteRetry.Success." + displayName, retryCount);
                        else
                            TrackingAnalyst.Instance.TrackFeatureValue("AudDevice.ExecuteRetry.Failed." + displayName, retryCount);
                    }

                    InsideExecute--;

                    // The disconnect waits for the outermost Execute so that a nested call does
                    // not drop the port under its caller.
                    if (disconnect && InsideExecute == 0)
                    {
                        if (PortConnected)
                            Disconnect();
                        else
                            Port_ConnectedChanged(this, EventArgs.Empty);
                    }

                    // Releases any Connected getter waiting for this command to finish.
                    if (_executeSignal != null)
                    {
                        _executeSignal.Set();
                        _executeSignal = null;
                    }
                }
            }
		}
        private Exception GetNewException(Exception originalException)
        {
            if (this.tokenHandler.sharedMembers.CheckDspRestart)
            {
                OdsTrace.Instance.WriteWarning("Retry due to DSP related Self test errors");
                return new DeviceException(this.tokenHandler.sharedMembers.selfTestErrorStr);
            }

            if ((Port as SilabsPort).PortReopened)
            {
                OdsTrace.Instance.WriteWarning("Retry due to port reopened");
                return new DeviceException(this.tokenHandler.sharedMembers.selfTestErrorStr);
            }

            return originalException;
        }

		/// <summary>
		/// Disconnect from the device.  OK to call 
		/// if not connected.  This function could be used
		/// if the device is shut off or unexpectadly unplugged from the computer.
		/// </summary>
		public override void Disconnect()
		{
            try
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

                HeartBeatEnabled = false;

                if (PortConnected)
                {
                    Port.ContextEvents.DataReady -= new EventHandler(Port_DataReady);
                    Port.ContextEvents.PortError -= new ThreadExceptionEventHandler(Port_PortError);

                    Port.Disconnect();
                }

                deviceConnected = false;
            }
            catch(Exception ex)
            {
                OdsTrace.Instance.WriteError("Exception occurred during Disconnect. Exception: " + ex.Message);
            }
		}

		#region IDispose
        public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
        }

		protected override void Dispose(bool disposing)
		{
		    string deviceName = "";

			try
			{
                // Unsubscribed first so the static SystemEvents event no longer holds this
                // instance.
                Microsoft.Win32.SystemEvents.PowerModeChanged -= new Microsoft.Win32.PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);

                deviceName = DeviceInfo.Name;

                OdsTrace.Instance.WriteInfo("Disposing " + deviceName + " - BEGIN");

				if (disposing)
				{
                    if (_ports != null)
                    {
                        if (PortConnected)
                        {
                            // Unattach Connect event since the init part is not needed anymore
                            // during disposal.
                            Port.ContextEvents.ConnectedChanged -= new EventHandler(Port_ConnectedChanged);

                            // Disconnect
                            OdsTrace.Instance.WriteInfo("Disconnecting port");
                            Disconnect();
                        }
                        else
                            OdsTrace.Instance.WriteInfo("Port was not connected");

                        DisposeReceiveBuffer();

                        // Set only after the disconnect, because Port throws
                        // ObjectDisposedException once disposing is true.
                        this.disposing = true;
                    }
                    else
                        OdsTrace.Instance.WriteInfo("No port to disconnect");
				}
			}
            catch(Exception ex)
            {
                OdsTrace.Instance.WriteError("Exception occurred during disposing of " + deviceName + ". Exception: " + ex.Message);
            }
			finally
			{
				base.Dispose(disposing);
                OdsTrace.Instance.WriteInfo("Disposing " + deviceName + "- END");
            }
		}

		#endregion

        public override bool Connected
		{
			get
            {
                // Waits up to RetryLimit * 1000 ms, e.g. 10 * 1000 = 10000 ms, so a retry in
                // progress is not reported as a disconnect.
                ManualResetEvent executeSignal = _executeSignal;
                if (executeSignal != null)
                    return executeSignal.WaitOne(RetryLimit * 1000) && PortConnected && deviceConnected;
                
                return PortConnected && deviceConnected;
			}
		}

        public bool PortConnected
        {
            get
            {                
                // _ports is only indexed after PortCreated has confirmed the key exists.
                return PortCreated && _ports[USB_PID].Connected;
            }
        }

        public bool PortCreated
        {
            get
            {
                if (_ports == null)
                    return false;

                if (_ports.ContainsKey(USB_PID) == false)
                    return false;

                return true;
            }
        }

        public override bool IsBusy
        {
            get
            {
                return Port.IsBusy;
            }
        }
        #region Error Messages
        public string ErrMessagesPortNotAvailable()
        {
            return AlligatorDeviceBaseErrors.PortNotAvailable;
        }

        public string ErrMessagesPortException()
        {
            return AlligatorDeviceBaseErrors.PortException;
        }

        public string ErrMessagesDeviceReplyTimeout()
        {
            return AlligatorDeviceBaseErrors.DeviceReplyTimeout;
        }
        #endregion

        private ManualResetEvent _executeSignal;
    }
}
