using System.Xml.Serialization;

namespace BriteMex.Kernel.Data.Types
{
    /// <summary>
    /// Represents a description of a Plugin Configuration.
    /// </summary>
    [XmlType(Namespace = PluginConfig.NameSpace)]
    [XmlRoot(Namespace = PluginConfig.NameSpace)]
    public class PluginConfig
    {
        /// <summary>
        /// Namespace of the plugin configuration XML. A root element in any other namespace is not
        /// read as PluginConfig.
        /// </summary>
        internal const string NameSpace = "urn:schemas-jaldera-com:plugins";
        
        /// <summary>
        /// Gets or sets the plugins instances in the configuration.
        /// </summary>
        /// <see cref="PluginCollection"/>
        public PluginCollection Plugins { get;set; }
    }
}
