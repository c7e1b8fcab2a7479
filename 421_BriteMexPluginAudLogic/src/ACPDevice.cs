/*
 * Wraps an AlligatorACPDevice driver as an IACP component and keeps it connected. ConnectAsync
 * subscribes device_ConnectCompleted; on success the firmware check, InitDevice and the
 * ConnectedChanged notice run through Synchronizer.Invoke, and the driver's ConnectedChanged is
 * then watched. A failed attempt or a later disconnect enables a 500 ms ConnectTimer, whose tick
 * calls ConnectAsync again. The driver's key, encoder and error events are passed to subscribers
 * through the Synchronizer, with encoder events that arrive during a delivery merged per channel.
 * Device commands are fetched through Command<T>, which requires a connected driver.
 */
namespace BriteMex.Plugin.Aud.Logic {
	using BriteMex.Drivers;
	using BriteMex.Plugin.Aud.Data;
	using BriteMex.Diagnostics;
	using BriteMex.LowLevelUtility;
	using BriteMex.Utility;
	using System;
	using System.Reflection;
	using System.Threading;
	using System.ComponentModel;
	using System.Globalization;
	using Timer=System.Timers.Timer;

	public class ACPDevice : Component, IACP {
		/// <summary>
		/// Handlers are bound to the driver before any connect; AddEventHandler logs and skips
		/// events the driver lacks. The timer starts disabled and is enabled only after a failed
		/// attempt or a disconnect.
		/// </summary>
		public ACPDevice() {
			Device = new AlligatorACPDevice();
			deviceEvents = new EventContainer();
			AddEventHandler("KeyEvent", new EventHandler<AcpKeyEventArgs>(device_KeyEvent) );
			AddEventHandler("EncoderEvent", new EventHandler<AcpEncoderEventArgs>(device_EncoderEvent) );
			AddEventHandler("ErrorReceived", new ThreadExceptionEventHandler(device_ErrorReceived) );
			ConnectTimer = new Timer(500d);
			ConnectTimer.Elapsed+= new System.Timers.ElapsedEventHandler(ConnectTimer_Elapsed);
			ConnectTimer.Enabled = false;
		}
		/// <summary>
		/// Looks up command services on the driver by type. Both methods throw DeviceException
		/// while disconnected; Request also throws NotSupportedException when the service is
		/// missing or is not a T.
		/// </summary>
		internal static class Command<T> where T : class {
			internal static bool HasService(IAudDevice<SilabsPortOptions> device) {
				if(!device.Connected)
					throw new DeviceException(ResourceStrings.NotConnected);
				return device.HasService(typeof(T));
			}
			internal static T Request(IAudDevice<SilabsPortOptions> device) {
				if(!device.Connected)
					throw new DeviceException(ResourceStrings.NotConnected);
				T command = device.GetService(typeof(T)) as T;
				if(command == null)
					throw new NotSupportedException( GetNotSupportedMessage() );
				return command;
			}
			private static string GetNotSupportedMessage() {
				// The message names the feature by the first FeatureNameAttribute's Text when T
				// carries one, and by the type's short name otherwise.
				if(typeof(T).GetCustomAttributes(typeof(FeatureNameAttribute), true).Length == 0)
					return string.Format(CultureInfo.InvariantCulture, ResourceStrings.NotSupportedFormatString, typeof(T).Name);
				FeatureNameAttribute fna = (FeatureNameAttribute) typeof(T).GetCustomAttributes(typeof(FeatureNameAttribute), true)[0];
				return string.Format(CultureInfo.InvariantCulture, ResourceStrings.NotSupportedFormatString, fna.Text);
			}
		}
		/// <summary>
		/// Guards against overlapping ticks, since System.Timers.Timer raises Elapsed on pool
		/// threads.
		/// </summary>
		bool inside;
		/// <summary>
		/// Set for timer-driven attempts to suppress verbose tracing in OnConnectCompleted, which
		/// resets it after each completion.
		/// </summary>
		bool silent;
		protected Timer ConnectTimer;
		/// <summary>
		/// True while an encoder delivery callback is queued or running; while set, new encoder
		/// events are stored in the two per-channel slots instead of being posted.
		/// </summary>
		private bool processingEvent;
		private AcpEncoderEventArgs accumulatedEncoder1;
		private AcpEncoderEventArgs accumulatedEncoder2;
		/// <summary>
		/// The timer is disabled before reconnecting so only one attempt is in flight;
		/// device_ConnectCompleted or device_ConnectedChanged enables it again. Exceptions are
		/// swallowed to keep the timer thread alive.
		/// </summary>
		private void ConnectTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			if(inside) return;
			inside = true;
			try {
				if( ! Connected ) {
					ConnectTimer.Enabled = false;
					if (Device==null) return;
					silent = true;
					ConnectAsync();
					}
			}
			catch {
			}
			finally {
				inside = false;
			}
		}
		#region === Private Fields ===
		
		/// <summary>
		/// Held weakly so the Firmware wrapper is rebuilt on demand after collection.
		/// </summary>
		private WeakReference<IFirmware> wrFirmware = new WeakReference<IFirmware>(null); 
		private EventContainer deviceEvents;
		private IAudDevice<SilabsPortOptions> device = null;
		#endregion

		#region === Private Event Handlers ===
		/// <summary>
		/// The handler is read again inside the callback because subscribers can change before the
		/// Synchronizer runs it.
		/// </summary>
		private void device_KeyEvent(object sender, AcpKeyEventArgs e) {
			if( KeyEvent != null )
				Synchronizer.GetInstance().Synchronize(new SendOrPostCallback(
					delegate(object s) {
						EventHandler<AcpKeyEventArgs> handler = KeyEvent;
						if(handler != null)
							handler(this, new AcpKeyEventArgs(e.ScanCode, e.KeyAction) );
					} ));
		}

		/// <summary>
		/// Coalesces encoder bursts. Example: while a delivery runs, channel 1 reports counts 2
		/// then 3 with the same scan code; the slot ends at 5 and the drain loop raises one event
		/// with count 5.
		/// </summary>
		private void device_EncoderEvent(object sender, AcpEncoderEventArgs e) {
			if(EncoderEvent == null) return;
			
			lock( this ) {
				if(processingEvent) {
					AcpEncoderEventArgs accum = (e.Channel == Channel.Channel1) ? accumulatedEncoder1 : accumulatedEncoder2;
					// An empty or drained slot is replaced by a fresh copy rather than reused.
					if(accum == null || accum.Count == 0) {
						if(e.Channel == Channel.Channel1)
							accumulatedEncoder1 = new AcpEncoderEventArgs(e.ScanCode, e.Channel, e.Count);
						else
							accumulatedEncoder2 = new AcpEncoderEventArgs(e.ScanCode, e.Channel, e.Count);
						return;
					}
					// A different scan code falls through and posts its own delivery, leaving the
					// stored count for the running loop to drain.
					if(e.ScanCode == accum.ScanCode) {
						accum.Count += e.Count;
						return;
					}
				}
				processingEvent = true;
			}
			
			Synchronizer.GetInstance().Synchronize(new SendOrPostCallback(
				delegate(object s) {
					try {
						EventHandler<AcpEncoderEventArgs> handler = EncoderEvent;
						if(handler == null) return;
						handler(this, new AcpEncoderEventArgs(e.ScanCode, e.Channel, e.Count) );
						// Each pass snapshots a slot under the lock and zeroes it, then calls the
						// handler outside the lock. The flag is cleared under the same lock that
						// accumulation uses, so a new event is either stored before the final
						// check or sees false and posts its own delivery.
						while(true) {
							lock( this ) {
								if(accumulatedEncoder1 == null || accumulatedEncoder1.Count == 0)
									if(accumulatedEncoder2 == null || accumulatedEncoder2.Count == 0) {
										processingEvent = false;
										return;
									}
							}
							if(accumulatedEncoder1 != null && accumulatedEncoder1.Count != 0) {
								AcpEncoderEventArgs originalEvent = null;
								lock( this ) {
									originalEvent = new AcpEncoderEventArgs(accumulatedEncoder1.ScanCode, accumulatedEncoder1.Channel, accumulatedEncoder1.Count); 
									accumulatedEncoder1.Count = 0;
								}
								if(originalEvent.Count != 0) handler(this, originalEvent);
							}
							if(accumulatedEncoder2 != null && accumulatedEncoder2.Count != 0) {
								AcpEncoderEventArgs originalEvent = null;
								lock( this ) {
									originalEvent = new AcpEncoderEventArgs(accumulatedEncoder2.ScanCode, accumulatedEncoder2.Channel, accumulatedEncoder2.Count); 
									accumulatedEncoder2.Count = 0;
								}
								if(originalEvent.Count != 0) handler(this, originalEvent);
							}
						}
					}
					finally {
						// Clears the flag when a handler throws, so later events are not stored
						// forever.
						processingEvent = false;
					}
				}) );
		}
		
		private void device_ErrorReceived(object sender, ThreadExceptionEventArgs e) {
			Synchronizer.GetInstance().OnErrorReceived(e.Exception);
		}
		#endregion

		#region === Protected Members ===

		/// <summary>
		/// deviceEvents binds the delegate to the driver's event of that name; an ArgumentException
		/// is taken as "event not supported".
		/// </summary>
		protected void AddEventHandler(string eventName, Delegate eventHandler) {
			try {
				deviceEvents.Add(this.Device, eventName, eventHandler);
			}
			catch(ArgumentException) {
				OdsTrace.Instance.WriteWarning("Device does not support event: " + eventName);
			}
		}
		
		/// <summary>
		/// The completion is raised through the Synchronizer. The handler is read again inside the
		/// callback.
		/// </summary>
		protected void OnConnectCompleted(AsyncCompletedEventArgs e) {
			if(!silent)
				OdsTrace.Instance.WriteVerbose( MethodInfo.GetCurrentMethod().Name);			
			if(e.Cancelled)
				OdsTrace.Instance.WriteVerbose("- connect was Cancelled");
			if(e.Error != null && !silent)
				OdsTrace.Instance.WriteVerbose("- connect error: " + e.Error.Message);
			silent = false;

			if( ConnectCompleted != null )
				BriteMex.Plugin.Aud.Logic.Synchronizer.GetInstance().Synchronize(new SendOrPostCallback(delegate(object state) {
					AsyncCompletedEventHandler handler = ConnectCompleted;
					if( handler != null ) 
						handler(this, e); 
						} ));
		}
		#endregion

		#region === IDevice Members ===
		public event AsyncCompletedEventHandler ConnectCompleted;
		/// <summary>
		/// Unsubscribes first so each ConnectAsync subscription handles exactly one completion.
		/// </summary>
		private void device_ConnectCompleted(object sender, AsyncCompletedEventArgs e) {
			this.Device.ConnectCompleted -= device_ConnectCompleted;
			if(!Connected) {
				OnConnectCompleted(e);
				ConnectTimer.Enabled = true;
				return;
			}
			try {
				// Invoke runs the firmware check and setup on the Synchronizer; an upgrade handler
				// may disconnect the device, so Connected is checked before InitDevice.
				Synchronizer.GetInstance().Invoke(new ThreadStart( delegate {
					VerifyFirmwareVersion();
					if (!Connected) {
						return;
					}
					InitDevice();
					OnConnectedChanged();
				}));
				// Checked again because the firmware step may have left the device disconnected;
				// the timer then retries.
				if(!Connected) {
					OnConnectCompleted(e);
					ConnectTimer.Enabled = true;
					return;
				}
				Device.ConnectedChanged += device_ConnectedChanged;
				OnConnectCompleted(e);
			}
			catch(Exception ex) {
				// The error is wrapped into new completion args that keep Cancelled and UserState,
				// and the driver is disconnected before reporting.
				AsyncCompletedEventArgs newArgs = new AsyncCompletedEventArgs(ex, e.Cancelled, e.UserState);
				Disconnect();
				OnConnectCompleted(newArgs);
				// A firmware below the minimum is not retried: each retry would offer the upgrade
				// again. Other failures retry like a failed connect.
				if(ex.Message != ResourceStrings.MinimumVersion)
					ConnectTimer.Enabled = true;
			}
		}
		/// <summary>
		/// Only Disconnected is handled: the watch is removed, subscribers are told and timer
		/// polling resumes.
		/// </summary>
		private void device_ConnectedChanged(DeviceConnectionState state) {
			if(state == DeviceConnectionState.Disconnected) {
				Device.ConnectedChanged -= device_ConnectedChanged;
				OnConnectedChanged();
				ConnectTimer.Enabled = true;
			}
		}
		
		protected virtual void OnConnectedChanged() {
			OdsTrace.Instance.WriteVerbose("ACPDevice.OnConnectedChanged() " + Connected.ToString() );

			if( ConnectedChanged != null )
				BriteMex.Plugin.Aud.Logic.Synchronizer.GetInstance().Synchronize(new SendOrPostCallback(delegate(object e) {
					EventHandler handler = ConnectedChanged;
					if( handler != null ) 
						handler(this, EventArgs.Empty); 
						} ));
		}
		public event EventHandler ConnectedChanged;
		/// <summary>
		/// Versions are read twice: once to offer an upgrade when the disk version is newer, and
		/// again after the handler because an upgrade may have changed the device. Example: device
		/// 1.2, disk 1.5, minimum 1.4 raises the upgrade event; if the device still reports 1.2,
		/// the MinimumVersion DeviceException is thrown, and device_ConnectCompleted matches it by
		/// message.
		/// </summary>
		private void VerifyFirmwareVersion() {
			OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);			
			Version deviceVersion, newVersion, minimumVersion;
			GetFirmwareVersion(out deviceVersion, out newVersion, out minimumVersion);
			if(newVersion > deviceVersion)
				OnFirmwareUpgradeAvailable(deviceVersion, newVersion, minimumVersion);
			if(!Connected)
				return;
			GetFirmwareVersion(out deviceVersion, out newVersion, out minimumVersion);
			if(deviceVersion < minimumVersion)
				throw new DeviceException( ResourceStrings.MinimumVersion );
		}

		/// <summary>
		/// Builds the Firmware wrapper around the driver's IUpgradeFirmware service; Request throws
		/// while disconnected or when the service is absent.
		/// </summary>
		public IFirmware Firmware {
			get {
				IFirmware f = wrFirmware.Target;
				if(f == null) {
					IUpgradeFirmware firmware = Command<IUpgradeFirmware>.Request(this.Device);
					if(firmware == null)
						throw new NotSupportedException(ResourceStrings.FirmwareUpgradeNotSupported);
					wrFirmware.Target = f = new Firmware(firmware);
				}
				return f;
			}
		}

		/// <summary>
		/// Runs the device info command synchronously; DiskVersion is returned as newVersion.
		/// </summary>
		private void GetFirmwareVersion(out Version deviceVersion, out Version newVersion, out Version minimumVersion) {
			IGetDeviceInfoCommand command = Command<IGetDeviceInfoCommand>.Request(this.Device);
			Device.Execute(command);
			deviceVersion = command.DeviceVersion;
			newVersion = command.DiskVersion;
			minimumVersion = command.MinimumVersion;
		}
		
		public event EventHandler<FirmwareUpgradeAvailableEventArgs> FirmwareUpgradeAvailable;
		protected void OnFirmwareUpgradeAvailable(Version deviceVersion, Version newVersion, Version minimumVersion ) {
			OdsTrace.Instance.WriteVerbose( MethodInfo.GetCurrentMethod().Name + ": " + newVersion.ToString());
			EventHandler<FirmwareUpgradeAvailableEventArgs> handler = FirmwareUpgradeAvailable;
			if(handler != null)
				handler(this, new FirmwareUpgradeAvailableEventArgs(deviceVersion, newVersion, minimumVersion) );
		}

		public IAudDevice<SilabsPortOptions> Device {
			get { return device; }
			private set { device = value; }
		}
		/// <summary>
		/// False when no driver is set, as after Dispose.
		/// </summary>
		public bool Connected {
			get {
				if(device == null)
					return false;
				return Device.Connected;
			}
		}
		
		/// <summary>
		/// The completion handler is subscribed before starting, so a fast completion is not
		/// missed.
		/// </summary>
		public void ConnectAsync() {
			if(device == null)
				return;
			Device.ConnectCompleted += device_ConnectCompleted;
			silent = true;
			if(silent) {
				(Device as AlligatorACPDevice).ConnectAsyncSilent();
				return;
			}
			Device.ConnectAsync();
		}
		public void Disconnect() { 
			if(device != null)
				Device.Disconnect();
		}
		
		/// <summary>
		/// Runs once per successful connect, on the Synchronizer, so the device starts with every
		/// LED off; overrides can add setup.
		/// </summary>
		protected virtual void InitDevice() {
			OdsTrace.Instance.WriteVerbose("ACPDevice.InitDevice() says hello");
			ClearAllLEDs();
		}
		public bool IsBusy {
			get { return Device.IsBusy; }
		}

		public void ClearAllLEDs() {
			ClearAllLEDsCommand clearCommand = new ClearAllLEDsCommand();
			Device.Execute(clearCommand);
		}
		public event EventHandler<AcpEncoderEventArgs> EncoderEvent;
		
		public event EventHandler<AcpKeyEventArgs> KeyEvent;
		
		public event ThreadExceptionEventHandler ErrorReceived;
		
		/// <summary>
		/// Flash sends both the radio and the plain LED command, Off and RadioOn send only the
		/// radio command, On sends only the plain one, and any other action sends nothing.
		/// </summary>
		public void SetLED(AcpKeyId keyId, Channel channel, AcpLedAction action) {
			if( action==AcpLedAction.Flash || action==AcpLedAction.Off || action==AcpLedAction.RadioOn)
				{
				SetRadioLEDCommand cmdr=new SetRadioLEDCommand();
				cmdr.KeyId=keyId;
				cmdr.Channel=channel;
				cmdr.Action=action;
				Device.Execute(cmdr);
				}
				
			if(action == AcpLedAction.Flash || action==AcpLedAction.On)
				{
				SetLEDCommand cmd = new SetLEDCommand();

				cmd.KeyId = keyId;
				cmd.Channel = channel;
				cmd.Action=action;
				Device.Execute( cmd );
				}
		}
		
		/// <summary>
		/// Each read runs the device info command on the device again.
		/// </summary>
		public System.Collections.Generic.IDictionary<string, string> DeviceInfoStrings {
			get {
				OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name );
				
				IGetDeviceInfoCommand cmd = Command<IGetDeviceInfoCommand>.Request(this.Device);
				Device.Execute(cmd);
				return cmd.DeviceInformation;
			}
		}
		
		/// <summary>
		/// The serial number is turned into a string, and the date is set to DateTime.MinValue.
		/// </summary>
		public IDeviceInfo DeviceInfo {
			get {
				return new DeviceInfo(
					Device.DeviceInfo.Name,
					Device.DeviceInfo.SerialNumber.ToString(),
					DateTime.MinValue);
			}
		}
		#endregion
		#region === Dispose ===
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Each member is nulled after disposal so a repeated call skips it. The timer is disabled
		/// before disposal to stop further ticks. base.Dispose runs in finally even when tracing or
		/// a disposal throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				OdsTrace.Instance.WriteInfo("Dispose");
				if (disposing)
				{
					if (Device != null)
					{                		
                		Device.Dispose();
                		Device = null;
            		}
            		if(ConnectTimer != null) {
            			ConnectTimer.Enabled = false;
            			ConnectTimer.Dispose();
            			ConnectTimer = null;
            		}
					if(deviceEvents != null) {
						deviceEvents.Dispose();
						deviceEvents = null;
					}
				}				
			}
			finally
			{
				base.Dispose (disposing); 

			}
		}
		#endregion
	}
}
