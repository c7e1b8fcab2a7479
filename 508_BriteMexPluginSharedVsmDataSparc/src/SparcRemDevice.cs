/*
 * Drives a USB audio device in either of two hardware variants; the constructor picks the product
 * ID, display name, Silabs type and firmware file paths from isDragonfly. When the port reports a
 * connection, Port_ConnectedChanged wires the port's data and error events and reads firmware
 * versions from disk and device. It downloads DSP firmware when needed, switches the device into
 * REM mode, starts the heartbeat and loads licenses before raising Connected. Mute and VU events
 * from the token handler are re-raised by this object. Routing, module selection and Silabs
 * firmware upgrade go through Execute, and routing is cached in _lastStereoSetting so repeated
 * requests are not resent.
 */
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.GuiTools;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.SoundUtility;
using BriteMex.Utility;
using BriteMex.Plugin.Shared.Vsm.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice
{
	/// <summary>
	/// Routing command whose GetCommand yields the ASCII text "RRP 1;" when Stereo is true and "RRP
	/// 0;" otherwise.
	/// </summary>
	public class RouteREMpathCommand : SparcRemCommand, IDeviceCommand
	{
		public bool Stereo { get; set; }

		public override byte[] GetCommand()
		{
			return System.Text.Encoding.ASCII.GetBytes("RRP " + ((Stereo)?1:0) + ";");
		}
	}


	public class SparcRemDevice : AlligatorDeviceBase, IFwUpgradeServiceInterface
	{
		/// <summary>
		/// Product IDs come in USB and sound pairs per variant; only the USB IDs are passed to the
		/// base constructor here.
		/// </summary>
		public static readonly int Sparc_USB_PID = 27;
		public static readonly int Sparc_Sound_PID = 26;


		public static readonly int Dragonfly_USB_PID = 48;
		public static readonly int Dragonfly_Sound_PID = 49;

		public static readonly int Sparc_USB_VID = 3123;

		/// <summary>
		/// Null means no routing has been sent since the last disconnected Connect or forced
		/// SetRouting, so the next SetRouting call always sends.
		/// </summary>
		private bool? _lastStereoSetting = null;
		private bool _isDragonfly;

		public event EventHandler<EventArgs<bool>> SoundMutedStatusChanged;

		#region IAud2Device Members

		public event EventHandler<VuDataEventArgs> VuMeterChanged;

		#endregion

		/// <summary>
		/// Puts back the default soundcard that ConnectAsync switched to silent; a failure is only
		/// traced so that base disposal still runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				SoundcardHandler.RestoreDefaultSoundcardFromSilent();
			}
			catch (Exception exc)
			{
				OdsTrace.Instance.WriteWarning("SparcRemDevice.Dispose(..) RestoreDefaultSoundcardFromSilent failed: " + exc.GetType().Name + " " + exc.Message);
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Passes the variant's USB product ID, display name and Silabs type to the base, then
		/// resolves both firmware files under the Firmware folder next to the executable.
		/// </summary>
		public SparcRemDevice(bool isDragonfly = false)
			: base(isDragonfly ? Dragonfly_USB_PID : Sparc_USB_PID, isDragonfly ? "Dragonfly" : "AURICAL Aud",
					isDragonfly ? SilabsDeviceType.EZ_C_A450 : SilabsDeviceType.EZ_C)
		{
			// Set first so the typed tokenHandler property, which casts base.tokenHandler, finds a
			// TokenHandlers instance for every later call.
			base.tokenHandler = new TokenHandlers();
			_isDragonfly = isDragonfly;
			if (_isDragonfly)
			{
				fullDSPPath = System.IO.Path.Combine(EXEdirectoryPath, @"Firmware\t2audB_A450.bin");
				fullSilabsPath = System.IO.Path.Combine(EXEdirectoryPath, @"Firmware\USB_CONTROL_A450.hex");
			}
			else
			{
				fullDSPPath = System.IO.Path.Combine(EXEdirectoryPath, @"Firmware\t2audB.bin");
				fullSilabsPath = System.IO.Path.Combine(EXEdirectoryPath, @"Firmware\usb_control_t2.hex");
			}
	    }

		public override Array GetPortOptions()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns a copy of this device. It will use the same port as this device.
		/// Need to override to allow clone to call constructor with parameters
		/// </summary>
		/// <returns>A copy of this device.</returns>
		public override IAudDevice<SilabsPortOptions> CreateNewInstance()
		{
			// The variant flag must be passed on; the parameterless form would always build the
			// non-isDragonfly variant because the argument defaults to false.
			if(_isDragonfly)
				return new SparcRemDevice(true);

            return new SparcRemDevice(false);
		}


        public override void Connect()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            // Only on a fresh connection: the self-test status query is armed for the next
            // successful connect and the routing cache is cleared so routing is sent again.
            if (!Port.Connected)
            {
                _doPowerOnReset = true;
                _lastStereoSetting = null;
            }
            base.Connect();
        }

        public override void ConnectAsync()
        {
            try
            {
                // Switches the default soundcard before connecting; a failure is traced and the
                // connection attempt still goes ahead.
                SoundcardHandler.SwitchDefaultSoundcardFromAudiometerToSilent();
            }
            catch (Exception exc)
            {
                OdsTrace.Instance.WriteWarning("SparcRemDevice.ConnectAsync() SwitchDefaultSoundcardFromAudiometerToSilent() failed: " + exc.GetType().Name + " " + exc.Message);
            }

            base.ConnectAsync();
        }

		/// <summary>
		/// Hides the base class member since the subtype are more specific.
		/// </summary>
		internal new TokenHandlers tokenHandler
		{
			get
			{ 
				// The cast throws InvalidCastException if base.tokenHandler ever holds a different
				// handler type.
				return (TokenHandlers)base.tokenHandler;
			}
		}

		protected override void CreateReceiveBuffer()
		{
			// Base setup runs first, then this device subscribes to the handler and replaces the
			// receive buffer with one bound to the same handler and the VU and heartbeat display
			// settings.
			base.CreateReceiveBuffer();

			// Subscriptions
			tokenHandler.SoundMutedStatusChanged += tokenHandler_SoundMutedStatusChanged;
			tokenHandler.VuData += tokenHandler_VuData;

			// Reset Receive Buffer
			_receiveBuffer = new ReceiveBuffer(tokenHandler, Settings.Default.ShowVuEvents,
				Settings.Default.ShowHeartBeat);
		}

		protected override void DisposeReceiveBuffer()
		{
			// Subscriptions
			tokenHandler.SoundMutedStatusChanged -= tokenHandler_SoundMutedStatusChanged;
			base.DisposeReceiveBuffer();
		}

		private void tokenHandler_VuData(object sender, VuDataEventArgs e)
		{
			// Re-raises with a new argument object holding the three levels, so subscribers see
			// this device as the sender.
			if (VuMeterChanged != null)
				VuMeterChanged(this, new VuDataEventArgs(e.VuCh1, e.VuCh2, e.VuMic));
		}

		private void tokenHandler_SoundMutedStatusChanged(object sender, EventArgs<bool> e)
		{
			if (SoundMutedStatusChanged != null)
				SoundMutedStatusChanged(this, e);
		}

		public override void SendHeartBeat()
		{
			Execute(new SendHeartBeatCommand());
		}

		/// <summary>
		/// Cleans up the device and unsubscribing to events if disconnected/connection error.
		/// </summary>
		private void CleanUp()
		{
			OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + "() called.");
			// Locks Port as the subscription block in Port_ConnectedChanged does, so handlers are
			// added and removed under the same lock.
			lock (Port)
			{
				Port.Context = this;
				Port.ContextEvents.DataReady -= Port_DataReady;
				Port.ContextEvents.PortError -= Port_PortError;
			}

			// Stops command processing and the heartbeat and marks the device disconnected;
			// raising Disconnected is left to the caller.
			EnablePortProcessing = false;
			deviceConnected = false;
			HeartBeatEnabled = false;
		}

		private void PrepareFirmwareDownload(string firmwareFilePath, IAudPort<SilabsPortOptions> port)
		{
			// The download helper is built once and reused; an empty path leaves firmwareDownload
			// null.
			if (firmwareDownload == null && firmwareFilePath.Length > 0)
			{
				firmwareDownload = new FirmwareDownload(firmwareFilePath, port, SilabsDeviceType);
				firmwareDownload.SparcMode = true;
			}
		}

		/// <summary>
		/// We need to override this part because upgrade power-up sense needs to be handled differently        
		/// </summary>
		protected override void Port_ConnectedChanged(object sender, EventArgs e)
		{
			OdsTrace.Instance.WriteVerbose("SparcRemDevice.Port_ConnectedChanged() " + PortConnected);

			// Connection changes arriving during disposal are ignored.
			if (disposing)
			{
				return;
			}
			try
			{
				base.Port_ConnectedChanged(sender, e);
				if (!PortConnected)
				{
					// Disconnected is raised only if Connected was raised earlier; in both cases
					// the port handlers are removed.
					if (deviceConnected)
					{
						CleanUp();
						SendConnectedChanged(DeviceConnectionState.Disconnected);
					}
					else
					{
						CleanUp();
					}
				}
				else
				{
					// Processing stays off while the port is flushed and versions are read, and
					// the previous connect error is cleared.
					EnablePortProcessing = false;
					connectError = null;

					if (Silabs_Update == null)
						Silabs_Update = new SilabsUpdate(fullSilabsPath, (SilabsPort)Port, SilabsDeviceType);

					DelayFlushPort();
					receiveBuffer.Flush();

					lock (Port)
					{
						Port.Context = this;
						Port.ContextEvents.DataReady += Port_DataReady;
						Port.ContextEvents.PortError += Port_PortError;
					}

					PrepareFirmwareDownload(fullDSPPath, Port);

					// Fills the disk-side Silabs name, program version, bootloader version and
					// device code from the hex file for the comparisons below.
					Silabs_Update.GetFileVersion(out tokenHandler.sharedMembers.silabsDisk.ProductName, out tokenHandler.sharedMembers.silabsDisk.ProgVer,
										out tokenHandler.sharedMembers.silabsDisk.BootLoaderVer, out tokenHandler.sharedMembers.silabsDisk.DeviceCode);

					// appReady starts true whenever a DSP path is set; an outdated Silabs or a
					// disabled REM module clears it later, which skips DSP download, REM mode and
					// the heartbeat.
					bool appReady = fullDSPPath != "";

					// Reading version of the FW file
					if (appReady)
					{
						tokenHandler.sharedMembers.dspDisk.Version = new Version(firmwareDownload.GetFileHeaderVersion());
					}

					// In monitor mode both device versions are set to 0.00.0001 and the device is
					// marked connected without enabling processing or raising Connected.
					if (Silabs_Update.InMonitor())
					{
						tokenHandler.sharedMembers.silabsDevice.MainApplRunning = false;
						tokenHandler.sharedMembers.silabsDevice.AudEnable = false;
						tokenHandler.sharedMembers.dspDevice.version = new Version("0.00.0001");
						tokenHandler.sharedMembers.silabsDevice.ProgVer = new Version("0.00.0001");
						deviceConnected = true;
					}
					else
					{
						// The three status and version commands run in order, and their replies
						// fill the sharedMembers fields that the checks below read.
						EnablePortProcessing = true;
						DelayFlushPort();
						receiveBuffer.Flush();
						Execute(new GetDSPStatusCommand());
						Execute(new GetSilabsStatusCommand());
						Execute(new GetSilabsVersionCommand());

						// On a device code mismatch the disk version is forced to 0.00.0001, so
						// the outdated check below cannot fire for that file.
						if (tokenHandler.sharedMembers.silabsDevice.DeviceCode != tokenHandler.sharedMembers.silabsDisk.DeviceCode)
						{
							OdsTrace.Instance.WriteWarning("Wrong silabs device code on disk, Ignore firmware upgrade.");
							tokenHandler.sharedMembers.silabsDisk.ProgVer = new Version("0.00.0001");
						}

						// An older Silabs throws only in the test application with a DSP file;
						// otherwise it is traced and appReady is cleared.
						if (tokenHandler.sharedMembers.silabsDevice.ProgVer < tokenHandler.sharedMembers.silabsDisk.ProgVer)
						{
							if (RunningTestApplication & appReady)
								throw new Exception("Silabs in target out of date");

							OdsTrace.Instance.WriteWarning("Silabs firmware version outdated. " +
															"Versions: Device: " + tokenHandler.sharedMembers.silabsDevice.ProgVer.ToString() + " On Disk: " +
															tokenHandler.sharedMembers.silabsDisk.ProgVer);
							appReady = false;
						}

						// If the DSP is not running, it is downloaded first when allowed and its
						// version is then read; a running DSP is read first and downloaded only if
						// older than the file.
						if (!tokenHandler.sharedMembers.dspDevice.Running)
						{
							if (appReady)
								Download2DSP();
							Execute(new GetDSPVersionCommand());
						}
						else
						{
							Execute(new GetDSPVersionCommand());

							// For example, device 1.2 and file 1.3 compare lower, so Download2DSP
							// runs when appReady is still true.
							if (tokenHandler.sharedMembers.dspDevice.version < tokenHandler.sharedMembers.dspDisk.Version)
							{
								if (appReady)
									Download2DSP();
							}
						}

						if (appReady)
						{
							tokenHandler.sharedMembers.CheckDspRestart = false;
						}

						if (appReady)
						{
							// A device without the REM module enabled keeps its port connected but
							// gets no heartbeat or self-test query.
							if(!EnableRemMode())
								appReady = false;
						}

						if (appReady && PortConnected)
						{
							if (!RunningTestApplication)
							{
								// The self-test status query runs once per fresh Connect, because
								// the flag is set again only when Connect finds the port
								// disconnected.
								if (_doPowerOnReset)
								{
									Execute(new GetSelfTestStatusCommand());
									_doPowerOnReset = false;
								}

								RunningMetaCommand = false;

								HeartBeatTimer.Interval = Settings.Default.PollingInterval;
								HeartBeatEnabled = true;
							}
						}
						// Licenses are read only while the port is still up; UpdateLicense throws
						// if the read fails, which lands in the catch below.
						if (PortConnected)
						{
							// License data is unknown before we connect
							UpdateLicense();

							deviceConnected = true;
							SendConnectedChanged(DeviceConnectionState.Connected);
						}
					}
				}
			}
			catch (Exception exc)
			{
				// Any failure is kept in connectError and traced, and a still-open port is
				// disconnected.
				connectError = exc;
				OdsTrace.Instance.WriteError("Connection error: " + exc.ToString());
				if (PortConnected)
				{
					Disconnect();
				}
			}
		}

		private bool ReadLicense(out byte[] encryptedLicense)
		{
			if (PortConnected)
			{
				ReadLicenseDataCommand command = new ReadLicenseDataCommand();
				// One command object is reused for blocks 0 to 15; the replies are collected by
				// the token handler, and LicenseData is copied out as one array.
				for (int i = 0; i < NumberOfBlocks; i++)
				{
					command.BlockNo = i;
					Execute(command);
				}

				encryptedLicense = tokenHandler.sharedMembers.LicenseData.ToArray();
				return true;
			}

			encryptedLicense = null;
			return false;
		}

		/// <summary>
		/// Updates the license in the license control with the license aquired from the device.
		/// </summary>
		public void UpdateLicense()
		{
			LicenseFeatureGroup featureGroup = LicenseFeatureGroup.Paid;
			// The device license is read only while none is cached; a failed read leaves it null,
			// so the next call tries again.
			if (_encryptedLicense == null)
			{
				_encryptedLicenseRead = ReadLicense(out _encryptedLicense);
			}

			if (_encryptedLicenseRead)
			{
				// The serial number is cast to int and used both as the license key string and as
				// the serial argument.
				int SerialNumber = (int)DeviceInfo.SerialNumber;

				// Remove old license from license handler
				LazySingletonBase<FeatureLicenseControl>.Instance.Clear("", new List<LicenseType> { LicenseType.Operation, LicenseType.Dongle });

				// Any non-zero byte counts as a stored license, which is added together with two
				// fixed licenses; otherwise the variant's default pair is added.
				if (ContainsLicense(_encryptedLicense))
				{
					LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(SerialNumber.ToString(), LicenseType.Dongle,
						SerialNumber, _encryptedLicense, featureGroup);
					LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(SerialNumber.ToString(), LicenseType.Dongle,
						0, FeatureLicenseControl.LimitedAuricalAudExtentionLicense, featureGroup, true);
					LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(SerialNumber.ToString(), LicenseType.Operation,
						0, FeatureLicenseControl.AuricalAudMaskingLicense, featureGroup);
				}
				else
				{
					if(_isDragonfly)
					{
						LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(SerialNumber.ToString(), LicenseType.Dongle,
						0, FeatureLicenseControl.DefaultDragonflyLicense, featureGroup);
						LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(SerialNumber.ToString(), LicenseType.Operation,
							0, FeatureLicenseControl.DragonflyMaskingLicense, featureGroup);
					}
					else
					{
						LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(SerialNumber.ToString(), LicenseType.Dongle,
						0, FeatureLicenseControl.DefaultAuricalAudLicense, featureGroup);
						LazySingletonBase<FeatureLicenseControl>.Instance.AddEncryptedLicense(SerialNumber.ToString(), LicenseType.Operation,
							0, FeatureLicenseControl.AuricalAudMaskingLicense, featureGroup);
					}
				}
			}
			else
			{
				throw new Exception("Couldn't read license from Aurical Device.");
			}
		}

		/// <summary>
		/// Returns false for an empty array as well as for one made only of zero bytes.
		/// </summary>
		private bool ContainsLicense(byte[] encryptedLicense)
		{
			foreach (var item in encryptedLicense)
			{
				if (item != 0)
					return true;
			}

			return false;
		}

		#region IFwUpgradeServiceInterface Members
		/// <summary>
		/// Shows the upgrade wizard modally with the three versions as text, and cleans the wizard
		/// up after the dialog closes.
		/// </summary>
		public void OnFirmwareUpgradeAvailable(Version deviceVersion, Version newVersion, Version minimumVersion, IWin32Window ownerWindow)
		{
			using (WizardForm dialog = new WizardForm())
			{
				FwUpgradeCommonWizard appWizard = new FwUpgradeCommonWizard(this, new NewFWAvailableCommonEventArgs(deviceVersion.ToString(),
					minimumVersion.ToString(), newVersion.ToString()), displayName, false);
				GenericWizard.ShowDialog(ownerWindow, appWizard.GetWizardPages(false, HelpNamespaceProvider.HelpNamespace,
					HelpInfo.SparcRemFwHelp, string.Empty), "", 0, 0);
				appWizard.CleanUp();
			}
		}

		/// <summary>
		/// Compares the Silabs program versions; if the disk version is newer, the wizard is shown
		/// and versions are read again while still connected. The result is firmwareupdated, which
		/// the upgrade progress handler sets.
		/// </summary>
		public bool VerifyFirmwareVersion(IWin32Window ownerWindow)
		{
			OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

			Version deviceVersion;
			Version newVersion;
			Version minimumVersion;

			GetFirmwareVersion(out deviceVersion, out newVersion, out minimumVersion);

			if (newVersion > deviceVersion)
			{
				OnFirmwareUpgradeAvailable(deviceVersion, newVersion, minimumVersion, ownerWindow);

				if (Connected)
				{
					GetFirmwareVersion(out deviceVersion, out newVersion, out minimumVersion);
				}
			}
			if (Connected && (deviceVersion < minimumVersion))
			{
				throw new DeviceException("ResourceStrings.MinimumVersion");
			}

			return firmwareupdated;
		}

		/// <summary>
		/// Both versions come from sharedMembers as filled during connect; minimumVersion is new
		/// Version(), which is 0.0.
		/// </summary>
		private void GetFirmwareVersion(out Version deviceVersion, out Version newVersion, out Version minimumVersion)
		{
			OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

			deviceVersion = tokenHandler.sharedMembers.silabsDevice.ProgVer;
			newVersion = tokenHandler.sharedMembers.silabsDisk.ProgVer;
			minimumVersion = new Version();
		}
		#endregion

		protected override void DefineStaticCapabilities(Dictionary<Type, bool> staticCapabilities)
		{
		}

		public override Device DeviceInfo
		{
			// The same Device instance is updated on each read, taking the serial number from the
			// Silabs status; the calibration date is always DateTime.MinValue.
			get
			{
				info.Name = displayName;
				info.SerialNumber = tokenHandler.sharedMembers.silabsDevice.SerialNo;
				info.DateOfLastCalibration = DateTime.MinValue;

				return info;
			}
		}

		#region IRemDevice Members

		/// <summary>
		/// Returns true whatever Connect did; the name and serial are read after it for the log
		/// line.
		/// </summary>
		public bool Connection()
		{
			OdsTrace.Instance.WriteInfo("Connect to REMSparc device");

			Connect();

			OdsTrace.Instance.WriteInfo("Name: " + DeviceInfo.Name + " SN:" + DeviceInfo.SerialNumber);
			return true;
		}

		/// <summary>
		/// Queries which modules are enabled and switches to REM mode only when RemEnable is set,
		/// returning false without switching otherwise.
		/// </summary>
		public bool EnableRemMode()
		{
			GetModuleEnableStatusCommand enableCmd = new GetModuleEnableStatusCommand();
			Execute(enableCmd);
			if (enableCmd.RemEnable == false)
			{
				OdsTrace.Instance.WriteInfo("REM module is not enabled in device");
				return false;
			}

			SetActiveModuleCommand setCmd = new SetActiveModuleCommand();
			setCmd.Module = SetActiveModuleCommand.SparcModules.RemMode;

			Execute(setCmd);
			return true;
		}

		public bool EnableSpeakerMode()
		{
			SetActiveModuleCommand setCmd = new SetActiveModuleCommand();
			setCmd.Module = SetActiveModuleCommand.SparcModules.SpeakerMode;
			Execute(setCmd);

			return true;
		}

		/// <summary>
		/// Ch1 means mono and any other channel except None means stereo. For example, two calls
		/// with Ch1 send "RRP 0;" once and return true, then return false; force clears the cache
		/// first, even when None then returns false.
		/// </summary>
		public bool SetRouting(SpeakerChannels speakerChannels, bool force)
		{
			bool isStereo = true;

			if(force)
				_lastStereoSetting = null;

			if(speakerChannels == SpeakerChannels.None)
				return false;

			if (speakerChannels == SpeakerChannels.Ch1)
				isStereo = false;

			if(_lastStereoSetting != null)
			{
				if(_lastStereoSetting == isStereo)
				return false;
			}

			_lastStereoSetting = isStereo;

			var cmd = new RouteREMpathCommand();
			cmd.Stereo = isStereo;
			Execute(cmd);

			return true;
		}
		#endregion

		#region IFwUpgradeServiceInterface Members

		public bool ConnectLocal()
		{
			throw new NotImplementedException();
		}

		public void DisconnectLocal()
		{
			throw new NotImplementedException();
		}

		public string FirmwareVersionOnDisk
		{
			get { throw new NotImplementedException(); }
		}

		public bool FwUpgrNeeded()
		{
			throw new NotImplementedException();
		}

        public bool IsBatteryLow()
        {
            return false;
        }

		public event DisconnectedCommonEventHandler LocalOnDisconnectSync;
		public event NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;
        public event DeviceBatteryLowHandler DeviceBatteryLowSync;

		/// <summary>
		/// Builds the updater if connect has not, subscribes to its progress and completion events,
		/// and starts the upgrade asynchronously.
		/// </summary>
		public void UpgradeFirmware()
		{
			if(Silabs_Update == null)
				Silabs_Update = new SilabsUpdate(fullSilabsPath, (SilabsPort)Port, SilabsDeviceType);
			Silabs_Update.UpgradeProgressChanged += iufw_UpgradeProgressChanged;
			Silabs_Update.UpgradeCompleted += iufw_UpgradeCompleted;

			Silabs_Update.UpgradeAsync();
		}

		void iufw_UpgradeCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			// Unsubscribes from completion and reports 100 of 100 with "Finished" to listeners.
			Silabs_Update.UpgradeCompleted -= iufw_UpgradeCompleted;

			if (UpgradeFirmwareProgressSync != null)
				UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(100, 100, "Finished"));
		}

		void iufw_UpgradeProgressChanged(object sender, UpgradeProgressChangedEventArgs e)
		{
			OdsTrace.Instance.WriteVerbose("upgradeFirmware_UpgradeProgressChanged " + e.ProgressPercentage + "%, " +
																"Silabs_Update.IsReady=" + Silabs_Update.IsReady);
			// When the updater is ready, port processing resumes and firmwareupdated is set for
			// VerifyFirmwareVersion to return.
			if (Silabs_Update.IsReady)
			{
				EnablePortProcessing = true;
				firmwareupdated = true;
			}
			else
			{
				HeartBeatEnabled = false;
				// Stops the heartbeat and waits in 100 ms steps until no timer callback is running
				// before processing is turned off during the upgrade.
				while (InsideTimer > 0)
				{
					Thread.Sleep(100);
				}
				EnablePortProcessing = false;
			}

			if (UpgradeFirmwareProgressSync != null)
				UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(e.ProgressPercentage,
																					 100, e.Description));
		}

		public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;
		#endregion

		/// <summary>
		/// Armed by Connect on a fresh connection and cleared after the self-test status query
		/// runs.
		/// </summary>
		private bool _doPowerOnReset = false;
		const int NumberOfBlocks = 16;

		private SilabsUpdate Silabs_Update;
		private byte[] _encryptedLicense;
		private bool _encryptedLicenseRead = false;

		/// <summary>
		/// Readonly so DeviceInfo always hands out the same object, updated in place.
		/// </summary>
		private readonly Device info = new Device();
		bool firmwareupdated = false;
    }
}
