/*
 * Drives a USB HID camera by exchanging text commands as HID reports: SetReportString sends,
 * GetReportString reads, and GetReply and SetCommandWithAck poll replies until a wanted prefix or
 * an acknowledgement arrives. A static cache is created when the port reports a connection and
 * dropped on disconnect. It holds the firmware version and the last two status values, and
 * CurrentStatusFlags, PollStatusEvents and FirmwareVersion all read it, so they need a connected
 * device. Status reports start with 'S' and carry a two-digit hex bitmask, which PollStatusEvents
 * turns into button events. UpgradeFirmware loads a firmware file and drives fwUpgrade through
 * seven steps: update mode, erase, write, CRC check, first line, reboot and reconnect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Drivers.PortTypes;
using BriteMex.GuiTools;

namespace BriteMex.Drivers.OTOcamJalvetro
{
#pragma warning disable 3009

	[CLSCompliant(false)]
	public class OTOcamM2 : UsbHidDevice, IFwUpgradeServiceInterface
	{
		/// <summary>
		/// Vendor and product ids handed to the port through UsbHidPortOptions.
		/// </summary>
		public const ushort UsbVid = 0x0c33;
		public const ushort UsbPid = 0x0302;
		public const string DeviceName = "OTOcam 300 M2";

		/// <summary>
		/// Builds a new options object from the constants on every read.
		/// </summary>
		public static UsbHidPortOptions UsbHidPortOptions
		{
			get
			{
				return new UsbHidPortOptions( UsbVid, UsbPid, DeviceName, 0, false );
			}
		}

		#region CLasses & structs

		/// <summary>
		/// Button presses reported by PollStatusEvents, split by whether the light bit was set in
		/// the previous status value.
		/// </summary>
		public enum StatusEvent : int
		{
			LeftPressed,
			RightPressed,

			LeftPressedWithLightOff,
			RightPressedWithLightOff,
		}

		/// <summary>
		/// Bits of the hex status value parsed from 'S' reports; for example 0x0A is LightOn plus
		/// LeftPressed.
		/// </summary>
		[Flags]
		public enum StatusFlags
		{
			RightPressed = 1,
			LeftPressed = 2,

			DockingKey = 4,
			LightOn = 8,
			HeatOn = 16,
			VideoOn = 32,
		}

		public enum FlickerConfig : int
		{
			NoFilter,
			Hz50,
			Hz60,
		}

		/// <summary>
		/// Per-connection device state; -1 in either status field means no status report has been
		/// parsed yet.
		/// </summary>
		private class CacheValues
		{
			public string Version = "na";
			public int statusPrevValue = -1;
			public int statusValue = -1;

		}

		#endregion
		#region Cache & communication

		/// <summary>
		/// Static, so every instance shares one cache; it is null while disconnected, and then
		/// CurrentStatusFlags and FirmwareVersion throw.
		/// </summary>
		private static CacheValues cache = null;
		/// <summary>
		/// Static, so the 2 ms spacing that SetReportString enforces applies across all instances.
		/// </summary>
		private static Stopwatch setStopwatch = Stopwatch.StartNew();
		private static long serialnumber = 0;

		private object cacheMutex = new object();

		public OTOcamM2( string debugName ) : base( UsbHidPortOptions, debugName )
		{
			Options.SerialNumber = serialnumber;
		}

		#endregion
		#region Country

		/// <summary>
		/// Two-letter region codes that SetFlickerConfigAccordingToCountry checks against the
		/// upper-cased location; any region not in this list gets 60 Hz.
		/// </summary>
		List<string> Hz50Contries = new List<string>
		{
			"AF","AF","DZ","AD","AO","AR","AM","AU","AT","AZ","AZ","BH","BH","BD","BB","BY","BE","BJ","BT","BT","BQ","BW","IO","BG","BF","BF","BI","KH","CM","CV","CF","TD","TD","CL","CN","KM","CG","CG","CK","CI","HR","CW","CY","CZ","DK","DJ","DM","EG","GQ","ER","EE","ET","FO","ET","FJ","FI","FR","GF","GM","GA","GM","GE","DE","GH","GI","GR","GL","GD","GP","GN","GW","HK","HU","IS","IN","ID","ID","IQ","IE","IM","IL","IT","JM","JO","KZ","KE","KI","KW","KG","LA","LV","LB","LS","LR","LY","LT","LI","LU","MO","MO","MG","MG","MW","MY","MV","ML","MT","MQ","MR","MU","FM","MC","MN","ME","MA","MZ","NA","NR","NP","NL","NC","NZ","NE","NG","NO","OM","PK","PG","PY","PL","PT","QA","RE","RO","RO","RW","LK","PM","LK","WS","ST","SN","RS","SC","SL","SG","SK","SI","SO","ZA","ES","LK","SD","SZ","SE","CH","CH","TJ","TJ","TH","TL","TG","TO","TN","TR","TM","UG","UA","AE","GB","UY","UZ","VU","VN","YE","ZM","ZW","CV","JP","NF"
		};

		List<string> Hz60Contries = new List<string>
		{
			"AS","AI","AQ","AW","BS","BZ","BM","BR","CA","KY","CO","CR","CU","DO","EC","SV","GU","GT","GY","HT","HN","MX","MX","MS","NI","NO","PA","PE","PR","LK","LK","SA","GS","SR","SY","TO","UM","VU","VN","PF","PH"
		};

		#endregion

		/// <summary>
		/// Reads and parses reports until one is not 63 bytes, is blank or has a zero second byte.
		/// Queued status reports therefore only update the cache and are not reported as events
		/// later. Any exception silently ends the loop.
		/// </summary>
		public void FlushStatusEvents()
		{
			try
			{
				byte[] b;
				while( GetReport( 0, out b ) && b.Length == 63 )
				{
					string result = StringBytesHelper.BytesToAsciiString( b, 0, true ).Trim();

					if( result.Length > 0 && b[ 1 ] != 0 )
					{
						logVerbose( "GetStatusEvents - FlushStatusEvents: " + result, null );
						TryParseNewStatusEventString( result );
					}
					else
						break;

				}
			}
			catch
			{
				// let it go this time for swallowing exception with FlushStatusEvents.
			}

		}

		/// <summary>
		/// Accepts strings of at least four characters that start with 'S' and reads the two
		/// characters from index 2 as hex; "S 0A" stores 10 and moves the old value to
		/// statusPrevValue. A bad hex field is logged and shown as a warning. Any other string
		/// returns false without touching the cache, which must not be null.
		/// </summary>
		bool TryParseNewStatusEventString( string s )
		{
			if( s.Length > 3 && s[ 0 ] == 'S' )
			{
				int status;
				if( int.TryParse( s.Substring( 2, 2 ), NumberStyles.HexNumber, null, out status ) )
				{
					cache.statusPrevValue = cache.statusValue;
					cache.statusValue = status;

					return true;
				}
				else
				{
					logError( "TryParseNewStatusEventString( " + s + ")", null );
					ExceptionHandler.ShowWarningDialog( "OTOcam Parse error: " + s, System.Windows.Forms.MessageBoxButtons.OK );
				}
			}
			return false;
		}

		/// <summary>
		/// Chooses 50 Hz only for locations in Hz50Contries and 60 Hz for everything else. A device
		/// failure is logged rather than thrown, so cache initialisation carries on.
		/// </summary>
		public void SetFlickerConfigAccordingToCountry()
		{
			string c = GeoIdHelper.GetLocationAsTwoLetterIso().ToUpper();

			var fc = FlickerConfig.Hz60;
			if( Hz50Contries.Contains( c ) )
				fc = FlickerConfig.Hz50;

			logVerbose( "SetFlickerConfigAccordingToCountry for " + c + ": " + fc.ToString(), null );
			try
			{
				SetFlickerConfig( fc );
			}
			catch( Exception e )
			{
				logError( e.Message, null );
			}
		}

		/// <summary>
		/// Sends "c 1", "c 2" or "c 0", and throws when the camera refuses it or no acknowledgement
		/// arrives within the default timeout.
		/// </summary>
		public void SetFlickerConfig( FlickerConfig fc )
		{
			string s = "c ";
			switch( fc )
			{
				case FlickerConfig.Hz50:
					s += "1";
					break;
				case FlickerConfig.Hz60:
					s += "2";
					break;
				case FlickerConfig.NoFilter:
					s += "0";
					break;
				default:
					throw new ArgumentException( "Unknown FlickerConfig: " + fc );
			}

			if( !SetCommandWithAck( s ) )
				throw new Exception( "SetFlickerConfig failed" );
		}


		#region public

		/// <summary>
		/// Null until a status report has been parsed since the cache was created.
		/// </summary>
		public StatusFlags? CurrentStatusFlags
		{
			get
			{
				if( cache.statusValue < 0 )
					return null;

				return (StatusFlags?)cache.statusValue;
			}
		}

		/// <summary>
		/// Reads one report and turns a new status into events: the button bits come from the new
		/// value, but the light state comes from the previous one. With previous 8 and new 2 the
		/// result is LeftPressed; with previous 0 it is LeftPressedWithLightOff. If no earlier
		/// status exists, -1 casts to all bits set, so the light counts as on.
		/// </summary>
		public List<StatusEvent> PollStatusEvents()
		{
			// detect changes

			List<StatusEvent> events = new List<StatusEvent>( 5 );

			byte[] b;
			// Throws when the read fails or the report is not 63 bytes. A blank report or a zero
			// second byte means nothing new, and the list comes back empty.
			if( GetReport( 0, out b ) && b.Length == 63 )
			{
				string result = StringBytesHelper.BytesToAsciiString( b, 0, true ).Trim();

				if( result.Length > 0 && b[ 1 ] != 0 )
				{
					logVerbose( "GetStatusEvents - GetHidReport: " + result, null );
					if( TryParseNewStatusEventString( result ) )
					{
						// Events come from whichever bits are set, not from changes, so every
						// parsed report with a button bit yields an event, even if the previous
						// report had the same bit.
						StatusFlags fl = (StatusFlags)cache.statusValue;
						StatusFlags flPrev = (StatusFlags)cache.statusPrevValue;
						if( flPrev.HasFlag( StatusFlags.LightOn ) )
						{
							if( fl.HasFlag( StatusFlags.LeftPressed ) )
								events.Add( StatusEvent.LeftPressed );
							if( fl.HasFlag( StatusFlags.RightPressed ) )
								events.Add( StatusEvent.RightPressed );
						}
						else
						{
							if( fl.HasFlag( StatusFlags.LeftPressed ) )
								events.Add( StatusEvent.LeftPressedWithLightOff );
							if( fl.HasFlag( StatusFlags.RightPressed ) )
								events.Add( StatusEvent.RightPressedWithLightOff );
						}
					}

				}
			}
			else
				throw new Exception( "GetReport failed" );

			return events;
		}

		#endregion

		#region IDevice overrides
		/// <summary>
		/// On connect with no cache, the cache is initialised under cacheMutex. If that fails, the
		/// port is disconnected and the base handler is skipped, so clients never see the
		/// connection. On disconnect, the cache is dropped before clients are told.
		/// </summary>
		protected override void port_ConnectedChanged( bool isConnected )
		{
			logVerbose( "port_ConnectedChanged: " + (isConnected ? "True" : "False"), null );
			lock( cacheMutex )
			{
				if( isConnected && cache == null )
				{
					if( !InitalizeCache() )
					{
						Port.Disconnect();
						return; // no events to clients
					}
				}

				else if( !isConnected && cache != null )
				{
					ClearCache();
				}
			}
			base.port_ConnectedChanged( isConnected );
		}

		#endregion
		#region Communication with camera

		/// <summary>
		/// Waits until at least 2 ms have passed since the previous send, then writes the string as
		/// a 63-byte report. A failed write throws and leaves the stopwatch unreset.
		/// </summary>
		private void SetReportString( string s )
		{
			if( setStopwatch.ElapsedMilliseconds < 2 )
				Thread.Sleep( (int)(2 - setStopwatch.ElapsedMilliseconds) );

			logVerbose( "SetReportString(" + s + ")", null );
			if( !SetReport( 0, StringBytesHelper.AsciiStringToBytes( s, 63 ).ToArray() ) )
				throw new Exception( "SetReport failed" );

			// If camera was busy, it missed previous set report

			setStopwatch.Restart();
		}

		/// <summary>
		/// Reads one report as trimmed text. A reply starting with 'N' is a refusal: it is logged
		/// and shown as a warning but still returned, and the caller decides what to do with it.
		/// </summary>
		string GetReportString()
		{
			byte[] b;
			if( !GetReport( 0, out b ) )
				throw new Exception( "GetReport failed" );

			string result = StringBytesHelper.BytesToAsciiString( b, 0, true ).Trim();

			if( result.StartsWith( "N" ) )
			{
				logError( "GetReportString() error: " + result, null );
				ExceptionHandler.ShowWarningDialog( "OTOcam error: " + result, System.Windows.Forms.MessageBoxButtons.OK );
			}
			else
				logVerbose( "GetReportString() returns: " + result, null );

			return result;
		}

		/// <summary>
		/// Sends q, then every 20 ms reads a reply and discards any that does not start with
		/// answer; the 1000 ms default allows about 50 reads. Throws on timeout, and read failures
		/// propagate.
		/// </summary>
		string GetReply( string q, string answer, int timeoutms = 1000 )
		{
			SetReportString( q );

			Stopwatch sw = Stopwatch.StartNew();
			while( sw.ElapsedMilliseconds < timeoutms )
			{
				Thread.Sleep( 20 );

				string s = GetReportString();
				if( s.StartsWith( answer ) )
				{
					logVerbose( "GetReply(...) says: Returning " + s, null );
					return s;
				}
			}

			throw new Exception( "GetReply got timeout waiting for answer: " + answer );
		}

		/// <summary>
		/// Returns true on a reply of exactly "A", and false on a reply starting with 'N' or once
		/// timeoutms passes. Other replies are skipped. Only a failed send or read throws.
		/// </summary>
		bool SetCommandWithAck( string c, int timeoutms = 1000 )
		{
			SetReportString( c );

			Stopwatch sw = Stopwatch.StartNew();
			while( sw.ElapsedMilliseconds < timeoutms )
			{
				Thread.Sleep( 20 );

				string s = GetReportString();
				if( s == "A" )
					return true;
				else if( s.StartsWith( "N" ) )
					return false;
			}

			return false;
		}

		/// <summary>
		/// Returns the nth space-separated token of the matching reply, with surrounding double
		/// quotes removed; for a reply "DV x 1.2.3" and n 2 it gives 1.2.3. Any exception,
		/// including a timeout or too few tokens, returns defaultvalue after the optional log entry
		/// and warning.
		/// </summary>
		string GetReplyField( string q, string answer, int n, string defaultvalue, int timeoutms = 1000, bool logException = true, bool showExceptionWarning = true )
		{
			try
			{
				logVerbose( "GetReplyField(...) says hello", null );
				string s = GetReply( q, answer, timeoutms ).Split( ' ' )[ n ].Trim( '"' );
				logVerbose( "GetReplyField(...) says goodbye", null );
				return s;
			}
			catch( Exception e )
			{
				if( logException )
					logError( "GetReplyField(" + q + ") exception: " + e.Message, null );

				if( showExceptionWarning )
					ExceptionHandler.ShowWarningDialog( "OTOcam reply timeout for: " + q, System.Windows.Forms.MessageBoxButtons.OK );

				return defaultvalue;
			}
		}

		#endregion
		#region Cache

		/// <summary>
		/// The cache is assigned first because FlushStatusEvents and TryParseNewStatusEventString
		/// write into it. A failed version query returns the default "0.0.0", which fails the whole
		/// initialisation; a failed flicker setting does not.
		/// </summary>
		bool InitalizeCache()
		{

			logVerbose( "InitalizeCache()", null );
			cache = new CacheValues();
			FlushStatusEvents();

			// This test will on some devices cause problem if cache is beeing created as first connect is during boot sequenece
			cache.Version = GetReplyField( "v ?", "DV", 2, "0.0.0", logException: true, showExceptionWarning: false );
			if( cache.Version == "0.0.0" )
			{
				logError( "InitalizeCache failed!", null );
				return false;
			}

			SetFlickerConfigAccordingToCountry();
			return true;
		}

		void ClearCache()
		{
			logVerbose( "ClearCache()", null );
			cache = null;
		}

		#endregion



		#region Help methods

		static void logVerbose( string text, string message = null )
		{
			if( message != null )
				OdsTrace.Instance.WriteVerbose( "OTOcamM2." + text + ": " + message );
			else
				OdsTrace.Instance.WriteVerbose( "OTOcamM2." + text );
		}
		static void logError( string text, string message = null )
		{
			if( message != null )
				OdsTrace.Instance.WriteError( "OTOcamM2." + text + ": " + message );
			else
				OdsTrace.Instance.WriteError( "OTOcamM2." + text );
		}

		#endregion
		#region IFwUpgradeServiceInterface

		/// <summary>
		/// Throws while disconnected, because the cache is null then.
		/// </summary>
		public string FirmwareVersion
		{
			get
			{
				return cache.Version;
			}
		}

		public bool ConnectLocal()
		{
			Connect();
			return Connected;
		}

		public void DisconnectLocal()
		{
			Disconnect();
		}

		/// <summary>
		/// When the file cannot be read, logs and shows the error and returns "0.0.0" instead of
		/// throwing.
		/// </summary>
		public string FirmwareVersionOnDisk
		{
			get
			{
				try
				{
					return OTOcamM2FirmwareHelper.ReadDiskVersionString();
				}
				catch( Exception exc )
				{
					logError( "Failed to read firmware on disk: " + OTOcamM2FirmwareHelper.FilePath, null );
					ExceptionHandler.ShowExceptionDialog( exc );

					return "0.0.0";
				}
			}
		}

		/// <summary>
		/// An upgrade is needed only when the file version is strictly newer. Either string failing
		/// Version.Parse throws.
		/// </summary>
		public bool FwUpgrNeeded()
		{
			Version fwOnDisk = Version.Parse( FirmwareVersionOnDisk );
			Version fwOnDevice = Version.Parse( FirmwareVersion );

			return  fwOnDisk > fwOnDevice;
		}



		public bool IsBatteryLow()
		{
			return false;
		}

		public event DisconnectedCommonEventHandler LocalOnDisconnectSync;
		public event DeviceBatteryLowHandler DeviceBatteryLowSync;
		public event NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;




		/// <summary>
		/// Runs one upgrade step and returns whether it succeeded. Every branch sets ok, so
		/// ok.Value does not throw. Exceptions from the send and read helpers propagate to
		/// UpgradeFirmware.
		/// </summary>
		bool fwUpgrade( OTOcamM2Firmware fw, int step )
		{
			bool? ok = null;
			string error = null;
			// Rounds the CRC end address up to the last byte of its 64 KiB page: an end of 0x1A345
			// gives 0x1FFFF, so step 2 erases the pages at 0 and 0x10000.
			int flashBytes = (fw.CRCEndAddInt | 0xffff);

			switch( step )
			{
				case 1:
					logVerbose( "fwUpgrade( " + step + " ): Switch to update mode" );
					ok = SetCommandWithAck( "m 1" );
					break;
				case 2:
					logVerbose( "fwUpgrade( " + step + " ): Clear all needed flash pages" );
					ok = true;
					// Each "r <hex address> 1" must be acknowledged, and the first refusal stops
					// erasing.
					for( int p = 0x00000000; p < flashBytes; p += 65536 )
					{
						string c = "r " + p.ToString( "X" ) + " 1";
						if( !SetCommandWithAck( c ) )
						{
							ok = false;
							break;
						}
					}
					break;
				case 3:
					logVerbose( "fwUpgrade( " + step + " ): Write payload (except first line)" );
					ok = true;
					for( int i = 1; i < fw.Payload.Count; i++ )
					{
						int add = i * 256;
						int j = 0;

						string sentence = fw.Payload[ i ].Clone() as string;
						string c = "f " + add.ToString( "X" ) + " 100 0 ";
						// Appends byte pairs separated by spaces. Once the command exceeds 59
						// characters, it is sent with a trailing backslash and a new chunk begins,
						// so no chunk exceeds 63 characters. Only the last chunk waits for an
						// acknowledgement.
						while( j + 1 < sentence.Length )
						{
							if( c.Length > 59 )
							{
								c += "\\";
								SetReportString( c ); // If camera was busy, it missed previous set report
								c = "";
							}
							c += sentence.Substring( j, 2 ) + " ";
							j += 2;
						}

						if( !SetCommandWithAck( c.Trim() ) )
						{
							ok = false;
							break;
						}

						// Reports progress as 200 plus the line index, continuing from the 200
						// reached after step 2.
						SendFirmwareProgressSync( i + 200, fwProgressTotal, StringResource.FwUploading );

					}
					break;
				case 4:
					{
						logVerbose( "fwUpgrade( " + step + " ): Verify CRC2" );
						// Rounds the end address down to a 256-byte boundary: 0x1A345 gives
						// 0x1A300. Token 2 of the DFC reply, read as hex, must equal CRC2. The
						// wait is 5 s, and a timeout yields "0".
						int flashAdd = ((fw.CRCEndAddInt | 0x00ff) - 0x00ff);
						string resp = GetReplyField( "fc 100 " + flashAdd.ToString( "X" ) + " ?", "DFC", 2, "0", 5000 );
						ok = (int.Parse( resp, System.Globalization.NumberStyles.HexNumber ) == fw.CRC2Int);
						if( !ok.Value )
							error = "Wrong CRC2 checksum, expected: " + fw.CRC2;
					}
					break;

				case 5:
					{
						logVerbose( "fwUpgrade( " + step + " ): Write the first line of payload" );
						ok = true;
						int add = 0;
						int j = 0;
						string sentence = fw.Payload[ 0 ].Clone() as string;
						string c = "f " + add.ToString( "X" ) + " 100 0 ";
						while( j + 1 < sentence.Length )
						{
							if( c.Length > 59 )
							{
								c += "\\";
								SetReportString( c ); // If camera was busy, it missed previous set report
								c = "";
							}
							c += sentence.Substring( j, 2 ) + " ";
							j += 2;
						}

						if( !SetCommandWithAck( c.Trim() ) )
							ok = false;
						break;
					}

				case 6:
					logVerbose( "fwUpgrade( " + step + " ): Reboot system" );
					ok = SetCommandWithAck( "b" );

					break;






				// Closes the port, sleeps 2 s, then retries the connection once a second until it
				// succeeds or 60 s have passed since the stopwatch started, including that first
				// sleep.
				case 7:
					logVerbose( "fwUpgrade( " + step + " ): Wait for system reboot and windows" );
					Port.Disconnect();

					Stopwatch sw = Stopwatch.StartNew();

					Thread.Sleep( 2000 ); // Time for normal OS start

					int timeoutms = 60 * 1000;

					while( !Port.Connected && sw.ElapsedMilliseconds < timeoutms )
					{
						Port.Connect();
						Thread.Sleep( 1000 );
					}

					ok = Port.Connected;
					break;

				default:
					error = "Unknown fw upgrade step";
					ok = false;
					break;
			}

			if( ok.Value )
				logVerbose( "fwUpgrade( " + step + " ): Success" );
			else
				logError( "fwUpgrade( " + step + " ): Failed", error );

			return ok.Value;
		}

		int fwProgress;

		/// <summary>
		/// Appends "..." to the text; does nothing when there are no subscribers.
		/// </summary>
		private void SendFirmwareProgressSync( int step, int final, string text )
		{
			if( UpgradeFirmwareProgressSync != null )
				UpgradeFirmwareProgressSync( this, new UpgradeFirmwareProgressEventArgs( step, final, text + "..." ) );
		}

		/// <summary>
		/// Progress scale; UpgradeFirmware recomputes it before the steps run.
		/// </summary>
		int fwProgressTotal = 100;

		/// <summary>
		/// Runs steps 1 to 7 in order. An exception in steps 1 to 5 is passed to the caller; from
		/// step 6 on, where the camera reboots, it ends the loop quietly. A second
		/// failed step throws. A failure at step 4 resumes from step 2, so update mode is not
		/// entered again. Any other failing step is retried.
		/// </summary>
		public void UpgradeFirmware()
		{
			// Override default progress
			OTOcamM2Firmware fw = OTOcamM2FirmwareHelper.ReadOTOcamM2Firmware();
			fwProgress = 0;
			// Steps 1 and 2 are worth 100 each, step 3 one unit per payload line, and steps 4 to 7
			// 100 each. With 1000 lines the total is 1600, which fwProgress reaches after step 7.
			fwProgressTotal = (200 + fw.Payload.Count + 100 + 100 + 100 + 100);

			int step = 1;
			// Counts failures over the whole run, not per step.
			int reboorAttempts = 0;
			while( step <= 7 )
			{
				bool ok = false;
				try
				{
					ok = fwUpgrade( fw, step );
				}
				catch
				{
					// Before the reboot command a failure is passed on; from step 6 on assume timeout
					// recieving expected answer because OTOcam reset or something
					if( step < 6 )
						throw;
					break;
				}

				if( ok )
				{
					// Steps 1 and 2 give 100 and 200, step 3 gives 200 plus the line count, and
					// each later step adds 100.
					fwProgress = (step < 3) ? step * 100 : (200 + fw.Payload.Count + (step - 3) * 100);
					step += 1;
				}
				else
				{
					reboorAttempts++;
					if( reboorAttempts >= 2 )
					{
						// A second failure during the reconnect step gets its own message.
						if( step == 7 )
							throw new Exception( StringResource.FirmwareUpgradeWaitingForDriver );
						else
							throw new Exception( StringResource.FirmwareUpgradeFailed );
					}

					// Try over again from step 2 to avoid switching to updating mode again
					if( step == 4 )
						step = 2;
				}
			}

			// Reached only with step 6 or higher, either after all steps or after a break from
			// step 6 on, so the rebooting text is used and progress is set to the full total.
			string text = (step < 3) ? StringResource.FwClearingFlash : ( step < 6 ) ? StringResource.FwUploading : StringResource.FwRebooting;
			SendFirmwareProgressSync( fwProgressTotal, fwProgressTotal, text );
		}

		public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;
		#endregion

	}
}
