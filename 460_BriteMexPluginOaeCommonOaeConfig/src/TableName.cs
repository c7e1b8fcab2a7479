namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Names of the resource tables and categories that the OAE options' GlobalizedProperty
    /// attributes name (the same strings the other options write out in full).
    /// </summary>
    public static class TableName
    {
        public static class OaeConf
        {
            public const string MeasurementOptions = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions";

            public const string ButtonConfiguration = "ButtonConfiguration";
        }
    }

    /// <summary>
    /// The same table and category names under the generated names some options use.
    /// </summary>
    public static class GlobalizationHelper
    {
        public const string BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions = TableName.OaeConf.MeasurementOptions;

        public const string ButtonConfiguration = TableName.OaeConf.ButtonConfiguration;
    }

    /// <summary>
    /// Defaults and property-grid order of the SE button options.
    /// </summary>
    public static class OaeConfigurationConstraints
    {
        public const Types.SpontaneousMeasurementMode MeasurementModeDefault = Types.SpontaneousMeasurementMode.Async;

        public static class OrderForDisplayInPropertyGrid
        {
            public const int Zero = 0;
            public const int Two = 2;
            public const int Three = 3;
            public const int Four = 4;
            public const int Five = 5;
        }
    }
}
