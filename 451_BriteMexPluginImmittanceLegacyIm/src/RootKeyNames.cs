namespace BriteMex.Plugin.Immittance.LegacyImporter
{
	/// <summary>
	/// <para>Root keys in the registry.</para>
	/// </summary>
	internal class RootKeyNames
	{
		// Get base key for the suite on the current Operative System.
		const string mySuite = @"Software\Example Vendor\OTOdiagnostics Suite\";

		// Local machine.
		const string myMeasurementSettings = "MeasurementSettings";
		
		// Current User.
		const string myLocalSettings = @"LocalSettings\Options";
		/// <summary>
		/// The Devices and Options paths are opened under both the current user and .DEFAULT, while
		/// MeasurementSettings is read under LocalMachine only.
		/// </summary>
		const string myDevices = @"LocalSettings\Devices";

		/// <summary>
		/// <para> Gets path for Devices (Audiometer info). </para>
		/// </summary>
		public static string Devices
		{
			// For example: Software\Example Vendor\OTOdiagnostics Suite\LocalSettings\Devices.
			get {return mySuite + myDevices; }
		}

		/// <summary>
		/// <para> Gets Options (Local values for Networks, comports). </para>
		/// </summary>
		public static string LocalSettings
		{
			get { return mySuite + myLocalSettings; }
		}

		/// <summary>
		/// <para> Gets Options (Local or Localmachine). </para>
		/// </summary>
		public static string MeasurementSettings
		{
			get { return mySuite + myMeasurementSettings; }
		}

	}
}
