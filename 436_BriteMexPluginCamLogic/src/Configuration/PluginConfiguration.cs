using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Cam.Logic.Configuration {
    /// <summary>
    /// Enum IDs for easy instantiation of Plugin configuration instances
    /// </summary>
    public enum PluginConfigurationId {
        Unspecified
    }

    /// <summary>
    /// Enum IDs for easy instantiation of view options instances
    /// </summary>
    public enum ViewOptionsId {
        Unspecified,
        HorizontalOrder
    }

    /// <summary>
    /// Configuration object for Infitinity's Cam plugin.
    /// </summary>
    [XmlRoot(Namespace="BriteMex.Plugin.Cam.Logic.Configuration")]
    public class PluginConfiguration : CamBaseOptions<PluginConfigurationId> {
        public const string ImagePathToV3Default = @"C:\VOData";

        /// <summary>
        /// Plugin configuration constructor. Creates the configuration with an unspecified plugin configuration id.
        /// </summary>
        public PluginConfiguration()
            : base(PluginConfigurationId.Unspecified) {
        }

        public override object Clone() {
            return base.Clone<PluginConfiguration>( this );
        }

        /// <summary>
        /// Starts at the default so a newly built configuration already has a usable image folder.
        /// </summary>
        private string imagePathToV3 = ImagePathToV3Default;
        /// <summary>
        /// A path equal to this default is left out of the XML, so loading without it restores the
        /// same folder.
        /// </summary>
        [DefaultValue(ImagePathToV3Default)]
        public string ImagePathToV3 {
            get {
                return imagePathToV3;
            }
            set {
                imagePathToV3 = value;
            }
        }

        /// <summary>
        /// General viewing options
        /// </summary>
        private Settings settings = new Settings();
        public Settings Settings {
            get { return settings; }
            // A null value here makes ShouldSerializeSettings throw.
            set { settings = value; }
        }

        /// <summary>
        /// XmlSerializer calls this by naming convention; settings are written only when they
        /// differ from their defaults, so unchanged settings stay out of the file.
        /// </summary>
        public bool ShouldSerializeSettings() {
            return settings.SettingsChanged();
        }
    }

}
