using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Diagnostics;
using System.Threading;

using BriteMex.GuiTools;
using BriteMex.Diagnostics;
using BriteMex.Utility;

using FTD2XX_NET;
using BriteMex.LowLevelUtility;
using NorsaVel.BinarySerializer;

namespace BriteMex.Drivers.OtoAir2
{
	#region Error codes returned by the tool

	/// <summary>
	/// Error codes which are returned by the Otoair2 firmware update process or one of the command line arguments is not passed to the tool
	/// 
	/// - ErrorSuccess = 0
	/// if there is no error when the process is finished
	/// 
	/// - ErrorFailed = 1
	/// The process failed (Command like baudrate not supported)
	/// 
	/// - ErrorInvalidParameter = 2
	/// One or more invalid arguments are handled to the process (eg. device not/wrong set)
	/// 
	/// - ErrorNotAvailable = 4
	/// Class not available, used when switching from application -> bootloader
	/// 
	/// - ErrorMissingParameter = 5
	/// Required parameter missing (Bootloader, Port,...)
	/// 
	/// - ErrorProgrammerFailed = 6
	/// See return codes from the FW-Upgrade tool
	/// 
	/// - ErrorFileNotFound = 9
	/// Can't open handed firmware file (wrong names, wrong structure, not accessible,...)
	/// </summary>
	public enum Otoair2FwUpgradeErrorCodes
	{
		ErrorSucces = 0,
		ErrorFailed = 1,
		ErrorInvalidParameter = 2,
		ErrorDevice = 3,
		ErrorNotAvailable = 4,
		ErrorMissingParameter = 5,
		ErrorProgrammerFailed = 6,
		ErrorMemory = 7,
		ErrorPort = 8,
		ErrorFileNotFound = 9,
		ErrorVeryIncompatPartScheme = 10,
		ErrorFirmwareStructure = 11,
		ErrorBaudRate = 12
	}
	#endregion


	/// <summary>
	/// Drives one upgrade run: it unpacks the shipped firmware, switches the dongle into its
	/// bootloader over the FTDI port and hands the port to the external loader tool. The upgrade
	/// runs on a worker thread and reports progress through UpgradeFirmwareProgressSync, where (1,
	/// 1, message) marks a failure.
	/// </summary>
	public class Otoair2FirmwareUpgrade : IFwUpgradeServiceInterface, IOtoAirFwUpgrInfo, IDisposable
	{
		#region Fields

		// Holds the registered instance of the dongle.
		private ILocalBTSerial _btSerial;

		// Temporary folder with decompressed firmware update files
		private string _tempFolder;

		// Array with path/filenames to the firmware files to be deployed to the dongle if update is needed
		private string[] _firmwareFilename;

		// Firmware update tool (Called via shell with arguments for device, firmware, port to use and update configuration)
		private string _compressedFirmwareFile = Path.Combine(InstalledInfo.BaseDirectory, @"Firmware\OTOair2fw.zip");
		private string _upgradeTool = Path.Combine(InstalledInfo.BaseDirectory, @"Otoair2\MultiDeviceLoader.exe");

		// OTOair2 DLL
		private FTDI _myFtdiDevice;

		// Used for Control signal during upgrade procedure
		private ManualResetEvent _portReaderThreadRunning = new ManualResetEvent(false);
		private bool _stopPortReaderThread;
		List<byte> _bytesRead = new List<byte>();

		// Dongle firmware upgrade process and prevention of multi thread access to firmware upgrade process
		private object _readMutex;
		private const string LOGGING_STATEMENT_PREFIX = "OTOair2FWUpgrade: ";

		// Firmware upgrade thread
		private Thread _firmwareUpgradeThread;
		private uint? _currentBaudRate;

		// Firmware update process
		private Process _firmwareUpgradeProcess;

		// Members for the prepare state
		private object _executeCommandMutex = new object();
		private readonly AutoResetEvent _executeReplyReceivedSignal = new AutoResetEvent(false);
		/// <summary>
		/// Reply lines end at carriage return (13), semicolon (59) or line feed (10), so "ACK;\r"
		/// can yield two pieces, "ACK;" and "\r".
		/// </summary>
		private const byte SplitByte = 13;
		private const byte SplitByte2 = 59;
		private const byte SplitByte3 = 10;
		private string _expectedReply;
		private int _replyCode;

		private Thread _portReaderThread;
		private string _executeReply;
		#endregion

		#region Events

		public event DisconnectedCommonEventHandler LocalOnDisconnectSync;
		public event NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;

		public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;

		public event DeviceBatteryLowHandler DeviceBatteryLowSync;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor where the BT dongle reference is passed
		/// </summary>
		/// <param name="btSerial">BT dongle reference</param>
		public Otoair2FirmwareUpgrade(ILocalBTSerial btSerial)
		{
			_btSerial = btSerial;
			_readMutex = new object();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Absolute path and name of the temporary firmware update file 
		/// </summary>
		public string FirmwareFilename
		{
			get
			{
				// Unpacking happens only on the first read. Every file already in the temporary
				// folder is deleted first, so the first file found afterwards is the one just
				// unpacked.
				if (_tempFolder == null)
				{
					_tempFolder = Path.Combine(System.IO.Path.GetTempPath(), "OTOair2Firmware");
					OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "tempfolder: " + _tempFolder);
					if (Directory.Exists(_tempFolder))
					{
						foreach (string file in Directory.GetFiles(_tempFolder))
						{
							File.Delete(file);
						}
					}
					else
					{
						Directory.CreateDirectory(_tempFolder);
					}

					string fwfolder = Path.Combine(InstalledInfo.BaseDirectory, @"Firmware\");
					OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "firmwarefolder: " + fwfolder);

					// decompress into temporary folder (1 file)
					CompressPackage cp = new CompressPackage(CompressPackage.ActionType.UnCompress, _compressedFirmwareFile, null, _tempFolder, 1024 * 4);
					cp.RunPackage();

					// get firmware name
					_firmwareFilename = Directory.GetFiles(_tempFolder);
					foreach (string s in _firmwareFilename)
					{
						OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "firmware filename: " + s);
					}
				}

				if (_firmwareFilename != null && _firmwareFilename.Length > 0)
				{
					// Only the first file is used. An empty string means nothing was unpacked, and
					// the version getter then falls back to "0.0.0".
					return _firmwareFilename[0];
				}
				else 
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Version number of the OTOair2 firmware (format x.xx in Laird file naming convention)
		/// </summary>
		public string FirmwareVersionOnDisk
		{
			get
			{
				if (this.FirmwareFilename != "")
				{
					FileInfo fwFileInfo = new FileInfo(this.FirmwareFilename);
					string fwfilename = fwFileInfo.Name;
					// Takes the text between "otoair2-" and ".uwc" in the file name, so a file
					// named "otoair2-1.2.3.uwc" gives "1.2.3". If ".uwc" is absent, end is -1 and
					// Substring throws.
					int start = fwfilename.IndexOf("otoair2-") + ("otoair2-").Length;
					int end = fwfilename.IndexOf(".uwc");
					return fwfilename.Substring(start, (end - start));
				}
				else
				{
					return "0.0.0";
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Nothing special to do. Upgrade process done with USB connection only
		/// </summary>
		public bool ConnectLocal()
		{
			return true;
		}

		/// <summary>
		/// Nothing special to do. Upgrade process done with USB connection only
		/// </summary>
		public void DisconnectLocal()
		{
		}

		/// <summary>
		/// Is dongle upgrade needed depend#ing on firmware version on disk
		/// </summary>
		/// <returns>True if so, otherwise false</returns>
		public bool FwUpgrNeeded()
		{
			bool rtn = false;
			if (_btSerial != null)
			{
				// System.Version needs two to four numeric parts, so a device version such as "1"
				// or "a.b" throws here instead of returning false.
				Version version_OnDevice = new Version(_btSerial.FirmwareVersion);
				Version version_OnDisk = new Version(this.FirmwareVersionOnDisk);

				if (version_OnDisk > version_OnDevice)
				{
					rtn = true;
				}
			}

			return rtn;
		}

		/// <summary>
		/// OTOair2 upgrade state does not check battery level (always use external power)
		/// </summary>
		/// <returns>Always false</returns>
		public bool IsBatteryLow()
		{
			return false;
		}

		public void UpgradeFirmware()
		{
			Thread thread = new Thread(InitializeUpgrade);
			thread.Start();
		}

		private void InitializeUpgrade()
		{
			try
			{
				_firmwareUpgradeThread = new Thread(Upgrade);
				_firmwareUpgradeThread.Start();
				// The run must finish within 40 s unless the loader tool is still flashing, which is
				// then awaited to its end. Otherwise the worker is aborted, and because the timeout
				// throws inside the try, the catch below reports it as a failure.
				if (!_firmwareUpgradeThread.Join(40000) && _firmwareUpgradeProcess == null)
				{
					_firmwareUpgradeThread.Abort();
					_firmwareUpgradeThread = null;
					throw new InvalidOperationException("Firmware upgrade timed out.");
				}
				_firmwareUpgradeThread.Join();
				_firmwareUpgradeThread = null;
			}
			catch (Exception)
			{
				if (UpgradeFirmwareProgressSync != null)
				{
					UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(1, 1, string.Format(StringResource.strDongleUpgradeFailed, BTSerial.OTOairDongle, "Upgrade timeout")));
				}
			}
			finally
			{
				_btSerial.IsDongleUpgrading = false;
			}
		}
		private void Upgrade()
		{
			try
			{
				if (UpgradeFirmwareProgressSync != null)
				{
					UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(0, 100, ""));
				}

				OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Firmware upgrade of the OTOair 2 dongle started");

				bool prepared = false;
				// The loader is always run at 115200 baud, because SetFwUpgradeMode leaves the
				// dongle's bootloader at that rate.
				uint dongleBaudRate = 115200;

				string port = _btSerial?.GetComPort();

				if (port != null)
				{
					// SetFwUpgradeMode opens the port and always closes it again before returning,
					// so the loader tool can take the port over afterwards.
					prepared = this.SetFwUpgradeMode();
				}

				if (prepared)
				{
					// Update firmware of the device via tool 
					string updateParameters = string.Format("EraseFS=1 FlowControl=1 Baud={0} DownloadFile=\"{1}\" Port={2} RunOnExit=1 Verbose=1 Verify=1 DownloadCheck=1",
						dongleBaudRate, this.FirmwareFilename, port);
					
					OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + String.Format("Firmware upgrade started with the following arguments: {0}", updateParameters));

					// CreateProcess throws on any non-zero exit code, so a tool failure reaches
					// the catch below with the code as its message. Only 0 ever comes back here.
					Otoair2FwUpgradeErrorCodes returnCode = (Otoair2FwUpgradeErrorCodes)this.CreateProcess(_upgradeTool, updateParameters, true);

					OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + String.Format("Firmware upgrade of the OTOair2 dongle ended, return code: {0}", returnCode));

					if (returnCode == Otoair2FwUpgradeErrorCodes.ErrorSucces)
					{
						// It takes some time before the serial port is enabled again (when the OTOair is powered of and on again)
						if (UpgradeFirmwareProgressSync != null)
						{
							UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(90, 100, ""));
						}
						System.Threading.Thread.Sleep(100);
						// Only 100 ms are allowed for the dongle to reappear. If it has not,
						// "never returned" is reported even though flashing succeeded.
						if (_btSerial.IsAvailalable)
						{
							if (UpgradeFirmwareProgressSync != null)
							{
								UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(100, 100, ""));
							}
						}
						else
						{
							if (UpgradeFirmwareProgressSync != null)
							{
								UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(1, 1, string.Format(StringResource.strDongleNeverReturned, BTSerial.OTOairDongle)));
							}
						}
					}
					else
					{
						// FT Device upgrade via MultiDeviceLoader failed
						if (UpgradeFirmwareProgressSync != null)
						{
							UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(1, 1, string.Format(StringResource.strDongleUpgradeFailed, BTSerial.OTOairDongle, returnCode)));
						}
					}
				}
				else
				{
					if (UpgradeFirmwareProgressSync != null)
					{
						UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(1, 1, string.Format(StringResource.strDongleUpgradeFailed, BTSerial.OTOairDongle, "Preparation failed")));
					}
				}
			}
			catch (ThreadAbortException)
			{
				// A timed-out run is reported by InitializeUpgrade.
			}
			catch (Exception ex)
			{
				// Dongle upgrade failed
				if (UpgradeFirmwareProgressSync != null)
				{
					UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(1, 1, string.Format(StringResource.strDongleUpgradeFailed, BTSerial.OTOairDongle, ex.Message)));
				}
			}
			finally
			{
				_btSerial.IsDongleUpgrading = false;
			}
		}
		/// <summary>
		/// Is true if wire replacement kit is connected
		/// </summary>
		public bool IsInUpgradeMode
		{
			get
			{
				// the firmware is erased, so the version is 0.0.0
				return (_btSerial.CurrentDongleSerialNumber != null && _btSerial.FirmwareVersion == "0.0.0");
			}
		}

		/// <summary>
		/// Is used when dongle failed and must be upgraded with the signal wire
		/// </summary>
		public IFwUpgradeServiceInterface FirmwareUpgradeObject()
		{
			return this;
		}

		/// <summary>
		/// Set the dongle into firmware upgrade mode
		/// Then he tool can access the dongle by USB
		/// </summary>
		public bool SetFwUpgradeMode()
		{
			string sn = _btSerial.CurrentDongleSerialNumber;

			if (!string.IsNullOrWhiteSpace(sn))
			{
				try
				{
					_btSerial.DisconnectDongle();

					if (UpgradeFirmwareProgressSync != null)
					{
						UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(10, 100, ""));
					}

					_myFtdiDevice = new FTDI();
					// Opened by the serial number read just above, after DisconnectDongle has
					// released the normal connection. If opening fails, the finally block still
					// runs StopPortReaderThread and Close.
					FTDI.FT_STATUS status = _myFtdiDevice.OpenBySerialNumber(sn);
					if (status != FTDI.FT_STATUS.FT_OK)
					{
						return false;
					}
					// The first attempt assumes the application runs at 921600 baud. If EXIT gets
					// no ACK within 500 ms, the code retries at 115200 and sends a bare carriage
					// return to flush any partial input.
					_myFtdiDevice.SetBaudRate(921600);
					_currentBaudRate = 921600;

					_myFtdiDevice.SetDataCharacteristics((byte)8, (byte)0, (byte)0);
					// 256 is the FTDI RTS/CTS flow-control value, matching FlowControl=1 passed to
					// the loader.
					_myFtdiDevice.SetFlowControl(256, (byte)0, (byte)0);

					_myFtdiDevice.SetTimeouts(5, 2000);
					_myFtdiDevice.SetDTR(false);

					// The reader thread must be draining the port before any command is written,
					// otherwise the reply could arrive before HandleReply starts waiting.
					if (StartPortReaderThread())
					{
						OdsTrace.Instance.WriteError(LOGGING_STATEMENT_PREFIX + "SetFwUpgradeMode: Sending exit command");
						byte[] data = System.Text.ASCIIEncoding.ASCII.GetBytes("\rEXIT\r");
						UInt32 bytesSent = 0;
						_myFtdiDevice.Write(data, data.Length, ref bytesSent);

						if (!HandleReply(500, "ACK"))
						{
							// Switch FT port to check if a reply comes back
							_myFtdiDevice.SetBaudRate(115200);
							_currentBaudRate = 115200;

							data = System.Text.ASCIIEncoding.ASCII.GetBytes("\r");
							_myFtdiDevice.Write(data, data.Length, ref bytesSent);
							System.Threading.Thread.Sleep(50);
						}

						if (UpgradeFirmwareProgressSync != null)
						{
							UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(15, 100, ""));
						}

						OdsTrace.Instance.WriteError(LOGGING_STATEMENT_PREFIX + "SetFwUpgradeMode: Sending reboot command");
						// ATZ is sent at whatever rate worked last. The port then always switches
						// to 115200, because the dongle answers at that rate after rebooting.
						data = System.Text.ASCIIEncoding.ASCII.GetBytes("ATZ\r");
						_myFtdiDevice.Write(data, data.Length, ref bytesSent);

						if (_currentBaudRate != 115200)
						{
							_myFtdiDevice.SetBaudRate(115200);
						}

						//Wait up to 3 seconds for the dongle to reboot
						if (!HandleReply(timeout: 3000))
						{
							return false;
						}

						if (UpgradeFirmwareProgressSync != null)
						{
							UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(20, 100, ""));
						}

						//Now put the dongle into WIPE mode so all existing files are removed (in case the application is running) and the bootloader is now
						//accessible via the serial port
						OdsTrace.Instance.WriteError(LOGGING_STATEMENT_PREFIX + "SetFwUpgradeMode: Sending wipe command");
						// Wipe can take up to 6 s before the dongle answers.
						data = System.Text.ASCIIEncoding.ASCII.GetBytes("at&f*\r");
						_myFtdiDevice.Write(data, data.Length, ref bytesSent);

						if (!HandleReply(timeout: 6000))
						{
							return false;
						}

						if (UpgradeFirmwareProgressSync != null)
						{
							UpgradeFirmwareProgressSync(this, new UpgradeFirmwareProgressEventArgs(30, 100, ""));
						}
						OdsTrace.Instance.WriteError(LOGGING_STATEMENT_PREFIX + "SetFwUpgradeMode: Done preparing dongle");

						return true;
					}
				}
				finally
				{
					// Always runs, even after early returns, so the port is never left open for
					// the loader tool.
					this.StopPortReaderThread();
					_myFtdiDevice.Close();
				}
			}
			OdsTrace.Instance.WriteError(LOGGING_STATEMENT_PREFIX + "SetFwUpgradeMode: Dongle pre upgrade step failed.");

			return false;
		} // /SetFwUpgradeMode

		public void LaunchFirmwareDialog()
		{
			if (NewFirmwareAvailableSync != null)
			{
				OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "OTOair dongle firmware dialog launched. Current Firmware: " +
				  _btSerial.FirmwareVersion + " Firmware On Disk: " + this.FirmwareVersionOnDisk);
				// "0.0.5" is passed as the event's middle version argument unchanged.
				NewFirmwareAvailableSync(this, new NewFWAvailableCommonEventArgs(_btSerial.FirmwareVersion, "0.0.5", FirmwareUpgradeObject().FirmwareVersionOnDisk));
			}
		}

		/// <summary>
		/// Test if com port is ready to be used.
		/// </summary>
		public bool IsOpen
		{
			get
			{
				if (_myFtdiDevice == null)
					return false;

				return _myFtdiDevice.IsOpen;
			}
		}


		public void Dispose()
		{
			if (_firmwareUpgradeProcess != null)
			{
				if (!_firmwareUpgradeProcess.HasExited)
				{
					_firmwareUpgradeProcess.Kill();
				}
				_firmwareUpgradeProcess.Dispose();
				_firmwareUpgradeProcess = null;
			}

			if (_portReaderThread != null)
			{
				StopPortReaderThread();
			}

			if (this.IsOpen)
			{
				// DTR is raised again before the port is closed; SetFwUpgradeMode cleared it while
				// the port was in use.
				_myFtdiDevice.SetDTR(true);
				_myFtdiDevice.Close();
			}
		}


		#region Local Helper
		/// <summary>
		/// Waits for the reader thread to accept a reply line. expectedReply widens what the reader
		/// accepts for as long as this wait lasts. A reply counts as success when it starts with
		/// "ACK" or is the number 0.
		/// </summary>
		private bool HandleReply(int timeout, string expectedReply = null)
		{
			_expectedReply = expectedReply;

			// The event resets itself, but a reply that arrived while nobody was waiting is still
			// signalled and will satisfy the next wait.
			bool replyReceived = _executeReplyReceivedSignal.WaitOne(timeout);

			if (replyReceived == true)
			{
				_expectedReply = null; // Disable argument check

				if (_executeReply.StartsWith("NACK"))
				{
					return false;
				}
				
				if (_executeReply.StartsWith("ACK"))
				{
					return true;
				}
				
				// _replyCode keeps the last number parsed, so a non-numeric reply that matched
				// only by prefix is judged by an earlier code.
				if (_replyCode == 0)
				{
					return true;
				}
			}
			else
			{
				_expectedReply = null; // Disable argument check
				OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Timeout occured while waiting on reply " + expectedReply);
			}

			return false;
		}

		private bool StartPortReaderThread()
		{
			_stopPortReaderThread = false;
			_portReaderThread = new Thread(PortReader);
			_portReaderThread.IsBackground = true;
			_portReaderThread.Name = "OTOAIR2FWUPGRADE_PortReader";
			_portReaderThread.SetApartmentState(ApartmentState.MTA);
			_portReaderThread.Start();

			// The reader signals only after its first empty read, meaning the receive buffer has
			// been drained. If that takes longer than 500 ms, this counts as a failed start even
			// though the thread keeps running.
			if (!_portReaderThreadRunning.WaitOne(500))
			{
				OdsTrace.Instance.WriteError(LOGGING_STATEMENT_PREFIX + "Open: Signal missing - port reader thread failed to start.");
				_portReaderThread = null;
				return false;
			}
			else
			{
				return true;
			}
		}

		private void StopPortReaderThread()
		{
			OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Close: Stopping port reader thread");
			if (_portReaderThread != null)
			{
				try
				{
					_stopPortReaderThread = true;

					// Waits at most 500 ms. After that the reference is dropped even if the thread
					// is still running; it is a background thread.
					if (_portReaderThread.Join(500))
					{
						OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Close: Port reader thread stopped");
					}
				}
				catch
				{
					OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Close: An exception occured. The port reader Thread probably failed and closed by itself");
				}
				finally
				{
					_portReaderThread = null;
					_portReaderThreadRunning.Reset();
				}
			}
			else
			{
				OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Close: port reader thread not running");
			}
		}

		private byte[] ReadDataReceived()
		{
			// Reads at most 2000 bytes per call and returns null when nothing arrives or the
			// device throws, so callers treat null and empty alike.
			lock (_readMutex)
			{
				try
				{
					if (this.IsOpen)
					{
						byte[] data = new byte[2000];
						UInt32 bytesReceived = 0;

						if (FTDI.FT_STATUS.FT_OK == _myFtdiDevice.Read(data, 2000, ref bytesReceived) && bytesReceived > 0)
						{
							return data.Take((int)bytesReceived).ToArray();
						}
					}
				}
				catch
				{
				}
				return null;
			}
		}

		// This thread is used to read all data consecutively from the rx buffer. Hence,
		// no data is overwritten in the buffer as the rx buffer only can hold 1024 bytes.
		// This is required as we otherwise might trigger a missing signal if bytes are written
		// from two subsequent reception events.

		// Individual reception events are only then used, if data received is not a complete
		// command.
		private void PortReader()
		{
			bool firstRun = true;

			OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Port Reader started.");

			while (_stopPortReaderThread == false)
			{
				byte[] bytesReceived = this.ReadDataReceived();

				if (bytesReceived == null || bytesReceived.Length == 0)
				{
					if (firstRun)
					{
						_portReaderThreadRunning.Set();
						firstRun = false;
					}
					Thread.Sleep(5);
				}
				else
				{
					// Incomplete lines stay in _bytesRead until their terminator arrives in a
					// later read.
					_bytesRead.AddRange(bytesReceived);

					byte[] encodedString = _bytesRead.ToArray();
					char[] decodedString = encodedString.Select(b => (char)b).ToArray();

					int startIndex = 0;
					int counter = 0;

					for (int i = 0; i < encodedString.Length; i++)
					{
						counter++;

						// Each terminator closes one piece, and the terminator byte stays in the
						// piece. TrimCommand is left to strip it.
						if (encodedString[i] == SplitByte || encodedString[i] == SplitByte2 || encodedString[i] == SplitByte3)
						{
							string read = string.Empty;

							//only one line was handled
							if (_bytesRead.Count > counter)
							{
								_bytesRead.RemoveRange(0, counter);
								read = new string(decodedString, startIndex, counter);
							}
							else
							{
								// When the piece ends at the last byte, the whole remaining buffer
								// is taken. This equals the slice only while startIndex is 0.
								read = new string(_bytesRead.Select(b => (char)b).ToArray());
								_bytesRead.RemoveRange(0, _bytesRead.Count);
							}

							startIndex += counter;
							counter = 0;

							if (!string.IsNullOrEmpty(read))
							{
								string command = FwStringParser.TrimCommand(read);
								bool belongs = false;
								lock (_executeCommandMutex)
								{
									belongs = BelongsToCommand(command);
								}
								if (belongs)
								{
									if (_expectedReply != null)
									{
										OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Received '" + command + "', Expected Response '" + _expectedReply + "'");
									}
									else
									{
										OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Received '" + command + "', Expected Response '00'");
									}
									// _executeReply is written before the signal is set, so
									// HandleReply reads this reply once its wait ends.
									_executeReply = command;
									_executeReplyReceivedSignal.Set();
								}
							}
						}
					}
				}
			}
			OdsTrace.Instance.WriteVerbose(LOGGING_STATEMENT_PREFIX + "Port Reader stopped.");
		}

		private bool BelongsToCommand(string read)
		{
			if (string.IsNullOrWhiteSpace(read))
			{
				return false;
			}

			// There are some commands with multiple replies
			// (Command OK and/or Failed)
			// if more than one reply is handled then we have to check, too
			if (read.StartsWith("NACK"))
			{
				return true;
			}

			int i;
			// Any pure number counts as a reply code.
			if (int.TryParse(read, out i))
			{
				_replyCode = i;
				return true;
			}

			if (_expectedReply != null)
			{
				// A reply matches only when the expected text is followed by a space or semicolon.
				// A bare "ACK" line with nothing after it does not match here.
				if (read.Length > _expectedReply.Length)
				{
					if (read.StartsWith(_expectedReply))
					{
						char next = read[_expectedReply.Length];
						if (next == ' ' || next == ';')
						{
							return true;
						}
					}
				}
			}

			return false;
		}


		/// <summary>
		/// Start the external firmware update tool
		/// 
		/// Return/Error code:
		/// 
		/// - ErrorSuccess = 0
		/// if there is no error when the process is finished
		/// 
		/// - ErrorFailed = 1
		/// The process failed (Command like baudrate not supported)
		/// 
		/// - ErrorInvalidParameter = 2
		/// One or more invalid arguments are handled to the process (eg. device not/wrong set)
		/// 
		/// - ErrorNotAvailable = 4
		/// Class not available, used when switching from application -> bootloader
		/// 
		/// - ErrorMissingParameter = 5
		/// Required parameter missing (Bootloader, Port,...)
		/// 
		/// - ErrorProgrammerFailed = 6
		/// See return codes from the FW-Upgrade tool
		/// 
		/// - ErrorFileNotFound = 9
		/// Can't open handed firmware file (wrong names, wrong structure, not accessible,...)
		///
		/// - ErrorBaudRate = 12
		/// If baudrate is set to 921600 but OTOair transparent mode is still set to previous subscription type (smaller baudrate overall or speed detection)
		///
		/// </summary>
		/// <param name="application">Path and filename of the tool to be lauched</param>
		/// <param name="commandLine">Attributes to the tool (e.g. Baud=xxx, DownloadFile="path\name of firmware", Port=COM<No.>, ...)</param>
		/// <param name="haltOnError">If true a Exception will be thrown</param>
		/// <returns>0; a non-zero code of the tool is thrown as exception if haltOnError is set</returns>
		private int CreateProcess(string application, string commandLine, bool haltOnError)
		{
			ProcessStartInfo psi = new ProcessStartInfo(application);
			psi.WindowStyle = ProcessWindowStyle.Hidden;
			psi.CreateNoWindow = true;
			psi.Arguments = commandLine;
			_firmwareUpgradeProcess = new Process();
			_firmwareUpgradeProcess.StartInfo = psi;
			_firmwareUpgradeProcess.Start();
			_firmwareUpgradeProcess.WaitForExit();
			int rtnCode = _firmwareUpgradeProcess.ExitCode;
			_firmwareUpgradeProcess.Dispose();
			_firmwareUpgradeProcess = null;
			// A non-zero exit code is thrown only when haltOnError is true. Otherwise it is lost,
			// because the method always returns 0.
			if (rtnCode != 0 && haltOnError)
			{
				throw new Exception(rtnCode.ToString());
			}
			return 0;
		}
		#endregion

		#endregion
	}
}
