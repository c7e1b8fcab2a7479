namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Base names of the resource tables the property texts of the settings are read from.
	/// </summary>
	public static class TextTables
	{
		public const string BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings";
		public const string BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettingsMonitor = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettingsMonitor";
	}
}
