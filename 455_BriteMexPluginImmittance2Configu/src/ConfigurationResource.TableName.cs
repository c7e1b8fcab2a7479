namespace BriteMex.Plugin.Immittance2.Configuration
{
    internal partial class ConfigurationResource
    {
        /// <summary>
        /// Base name of this resource table, as the GlobalizedProperty attributes name it.
        /// </summary>
        internal const string BaseName = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource";

        /// <summary>
        /// Same as BaseName.
        /// </summary>
        internal const string TableName = BaseName;
    }

    /// <summary>
    /// Base names of the resource tables of this assembly.
    /// </summary>
    internal static class TableName
    {
        internal const string ConfigurationResource = Configuration.ConfigurationResource.BaseName;
    }
}
