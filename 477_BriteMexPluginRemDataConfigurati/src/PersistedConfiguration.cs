using System;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Generic;

using BriteMex.Utility;
using BriteMex.Plugin;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using  BriteMex.SoundUtility;


namespace BriteMex.Plugin.Rem.Data.Configuration
{
	#region PersistedConfiguration
	
	/// <summary>
	/// Main settings of plugin.  Serialized and exported 
	/// with sessions to other PC's
	/// 
	/// This is the main storage/cache of state info that the customer 
	/// doesn't adjust/configure  directly (unlike the PM/PMM settings 
	/// that the customer adjusts via the setting dialog).
	/// </summary>
	[XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
	public class PersistedConfiguration : RemBaseOptions<BasicNotification>,
			IDeviceDisplayInfo, IVisibility 
	{
		//
		// Mostly static Config common to all HA types
		//

		DeviceConfiguration  devices;

		private List<DSDevice> captureDevices;
		private List<DSDevice> renderDevices;
		private List<DSPin> capturePins;
		private DeviceInfo  selectedDevice; 
		DeviceList  knownDevices = new DeviceList();


		//
		// Room Calibration data
		//
		HeadphoneCalibration		headPhoneCalibration = new HeadphoneCalibration();
		SpeakerCalibration			speakerCalibration = new SpeakerCalibration();
		SpeakerCalibration			secondarySpeakerCalibration = new SpeakerCalibration();
		SpeakerCalibration			hitBoxCalibration = new SpeakerCalibration();
		TubeCalibration				tubeCalibration = new TubeCalibration();
		PluginConfiguration			pluginConfiguration = new PluginConfiguration();
		RoomCalibration				roomCalibration = new RoomCalibration();
		RoomCalibration				secondaryRoomCalibration = new RoomCalibration();
		StimulusCorrection			stimulusCorrection = StimulusCorrection.Ear;
		int		roomCalibrationMaxInterval;
		DateTime	lastRoomCalibrationTime;
		bool	debuggerLog;
		string	debuggerLogPath;
		bool	recdAlwaysCouplerMeasurementFirst;

		/// <summary>
		/// Whether or not to use only OTO air or not. 
		/// </summary>		
		bool useOnlyOTOair = true;

		/// <summary>
		/// Current, non-serialized state of <see cref="useOnlyOTOair"/>.
		/// </summary>
		bool	useOnlyOTOairVolatile = true;

		Version version = new Version(0, 0, 0, 0);


		/// <summary>
		/// Notifications are raised only when a value actually changes.
		/// </summary>
		public PersistedConfiguration() : base(BasicNotification.OnlyWithValueChange00)
		{
		}

		/// <summary>
		/// OptionalAtExport members may be left out of an exported session. DiscardAtExport
		/// members, such as the calibrations, are dropped from it, so the importing computer keeps
		/// its own values.
		/// </summary>
		[OptionalAtExport]
		public DeviceConfiguration Devices
		{
			get	{return devices;}
			set	{devices = value;}
		}

		[OptionalAtExport]
		public List<DSDevice> CaptureDevices
		{
			get	{return captureDevices;}
			set	
			{
				captureDevices = value;
			}
		}


		/// <summary>
		/// Render devices are never written to XML, so after loading this is null until assigned.
		/// </summary>
		[XmlIgnore]
		public List<DSDevice> RenderDevices
		{
			get		{return renderDevices;}
			set		{renderDevices = value;}
		}


		[OptionalAtExport]
		public List<DSPin> CapturePins
		{
			get		{return capturePins;}
			set		{capturePins = value;}
		}



		[OptionalAtExport]
		public DeviceInfo SelectedDevice
		{
			get	{return selectedDevice;}
			set	{selectedDevice = value;}
		}


		/// <summary>
		/// Cached localized text for the hearing aid type
		/// </summary>
		[XmlIgnore]
		public string  SelectedDeviceTypeDisplayName
		{
			// Always returns the same fixed text, whatever SelectedDevice holds.
			get	
			{
				return "FreeFit";
			}
		}

		[OptionalAtExport]
		public  DeviceList  KnownDevices
		{
			get	{return knownDevices;}
			set	{knownDevices = value;}
		}


		/// <summary>
		/// Headphone calibration data.  Includes per earto-ear L/R gain correction.
		/// </summary>
		[DiscardAtExport]	
		public HeadphoneCalibration HeadphoneCalibration
		{
			get {return headPhoneCalibration;}
			set {headPhoneCalibration = value;}
		}

		[DiscardAtExport]	
		public SpeakerCalibration SpeakerCalibration
		{
			get {return speakerCalibration;}
			set {speakerCalibration = value;}
		}

		[DiscardAtExport]	
		public SpeakerCalibration SecondarySpeakerCalibration
		{
			get {return secondarySpeakerCalibration;}
			set {secondarySpeakerCalibration = value;}
		}

		[DiscardAtExport]	
		public SpeakerCalibration HitBoxCalibration
		{
			get {return hitBoxCalibration;}
			set {hitBoxCalibration = value;}
		}

		[DiscardAtExport]	
		public TubeCalibration TubeCalibration
		{
			get {return tubeCalibration;}
			// Assigning stamps the calibration time with the local clock. A null value throws
			// NullReferenceException here, after the field has already been replaced.
			set 
			{
				tubeCalibration = value;
				tubeCalibration.TubeCalibrationTime = DateTime.Now;
			}
		}

		public BriteMex.Plugin.Rem.Types.StimulusCorrection StimulusCorrection
		{
			get {return stimulusCorrection;}
			set {stimulusCorrection = value;}
		}

		public bool RecdAlwaysCouplerMeasurementFirst
		{
			get { return recdAlwaysCouplerMeasurementFirst; }
			set { recdAlwaysCouplerMeasurementFirst = value; }
		}

		public PluginConfiguration PluginConfiguration
		{
			get {return pluginConfiguration;}
			set {pluginConfiguration = value;}
		}

		/// <summary>
		/// Bstate calibration data
		/// </summary>
		[DiscardAtExport]	
		public RoomCalibration RoomCalibration
		{
			get {return roomCalibration;}
			set {roomCalibration = value;}
		}

		[DiscardAtExport]
		public RoomCalibration SecondaryRoomCalibration
		{
			get {return secondaryRoomCalibration;}
			set {secondaryRoomCalibration = value;}
		}


		public int RoomCalibrationMaxInterval
		{
			get { return roomCalibrationMaxInterval; }
			set { roomCalibrationMaxInterval = value; }
		}


		[DiscardAtExport]
		public DateTime	LastRoomCalibrationTime
		{
			get { return lastRoomCalibrationTime; }
			set { lastRoomCalibrationTime = value; }

		}
		#region Debugger log

		

		[DiscardAtExport]
		public bool DebuggerLog
		{
			get { return debuggerLog; }
			set { debuggerLog = value; }
		}

		[DiscardAtExport]
		public string DebuggerLogPath
		{
			get 
			{
				// A null path falls back to a "logs" folder under the user's Personal folder.
				// Assigning an empty string is returned as it is, not replaced.
				if(debuggerLogPath == null)
					return System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "logs");

				return debuggerLogPath;
			}
			set { debuggerLogPath = value; }
		}

		#endregion
		/// <summary>
		/// Use only OTO air or not.
		/// 
		/// The terminalogy for volatile boolean variables (for example see <see cref="UseOnlyOTOairVolatile"/> )
		/// equals a variable that has the ability to save what state we wish to have
		/// to the Serializing engine ("PersistedConfiguration.UseOnlyOTOair") <b>and</b>
		/// a current state, that will not be serialized (and returned to this variable upon deserializing).
		/// 
		/// </summary>
		public bool UseOnlyOTOair
		{
			get {return useOnlyOTOair;}
			set 
			{
				// Setting the persisted value also resets the volatile one. Because
				// deserialization uses this setter, loading restores the current state from the
				// stored choice.
				useOnlyOTOair = useOnlyOTOairVolatile = value;
			}
		}

		/// <summary>
		/// Current state of <see cref="UseOnlyOTOair"/>, which is not serialized.
		/// 
		/// Volatile means that the value is returned to  <see cref="UseOnlyOTOair"/> upon a deserialization.
		/// </summary>
		[XmlIgnore]
		public bool UseOnlyOTOairVolatile
		{
			get {return useOnlyOTOairVolatile;}
			set {useOnlyOTOairVolatile = value;}
		}

		[DiscardAtExport]	
		public string VersionString
		{
			get		
			{
					// Guards against version being null, which happens after a failed parse in the
					// setter.
					if (version == null)
						return "0.0.0.0";
					return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
			}
			set 	
			{	
				Version.TryParse(value, out version);
			}
		}

		[XmlIgnore]
		public Version Version
		{
			get		{return version;}
			set		{version = value;}
		}


		NewActionDefaultChoices newPmmActionDefaultChoice;
		public NewActionDefaultChoices NewPmmActionDefaultChoice
		{
			get { return newPmmActionDefaultChoice; }
			set { newPmmActionDefaultChoice = value; }
		}

		public override object Clone() 
		{
			return Clone(this);
		}




		/// <summary>
		/// Visibility is delegated to the plugin configuration. If PluginConfiguration was set to
		/// null, this throws.
		/// </summary>
		public BriteMex.Plugin.Visibility GetVisibility(string identifier)
		{
			return pluginConfiguration.GetVisibility(identifier);
		}

		private void SetVisibility(string identifier, bool visible)
		{
		}

	}

	#endregion
}
