/*
 * Gives the OAE configuration groups constant names that map one to one onto ConfigurationId
 * members.
 */
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Logic.Configuration {
	/// <summary>
	/// The ids of the whole option groups that OaeConfiguration holds, under the names it tags
	/// them with: ConfigurationId values 1 to 11.
	/// </summary>
	public static class PropertyId {
		/// <summary>
		/// Because these fields are const, they can be used in switch cases and attribute
		/// arguments; their values are compiled into every caller, so a changed ConfigurationId
		/// value reaches a caller only when it is rebuilt.
		/// </summary>
		public const ConfigurationId oaeViewOptions = ConfigurationId.GeneralViewOptions;
		public const ConfigurationId oaeMeasurementOptions = ConfigurationId.GeneralMeasuremenOptions;
		public const ConfigurationId dpOaeViewOptions = ConfigurationId.DpOaeViewOptions;
		public const ConfigurationId dpOaeMeasurementOptions = ConfigurationId.DpOaeMeasuremenOptions;
		public const ConfigurationId dpIoMeasurementOptions = ConfigurationId.DpIoMeasuremenOptions;
		public const ConfigurationId dpIoViewOptions = ConfigurationId.DpIoViewOptions;
		public const ConfigurationId pluginConfiguration = ConfigurationId.PluginConfiguration;
		public const ConfigurationId teMeasurementOptions = ConfigurationId.TeMeasuremenOptions;
		public const ConfigurationId teViewOptions = ConfigurationId.TeViewOptions;
		public const ConfigurationId seMeasurementOptions = ConfigurationId.SeMeasuremenOptions;
		public const ConfigurationId seViewOptions = ConfigurationId.SeViewOptions;
	}
}
