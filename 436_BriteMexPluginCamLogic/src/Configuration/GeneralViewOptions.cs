/*
 * Holds the horizontal image arrangement option for the Cam plugin's view settings, with XML
 * serialization and attributes for enum conversion, default value and a globalized display name.
 */
using System.ComponentModel;
using System.Xml.Serialization;

using BriteMex.Plugin.Cam.Common;
using BriteMex.Utility;

namespace BriteMex.Plugin.Cam.Logic.Configuration {
    /// <summary>
    /// General (legacy naming see xxxViewOption) settings class for image display and presentation.
    /// </summary>
    [XmlRoot(Namespace="BriteMex.Plugin.Cam.Logic.Configuration")]
    public sealed class GeneralViewOptions : CamViewOptionBase {
        private const string StringTable = "BriteMex.Plugin.Cam.Logic.Configuration.StringResources";
        
        /// <summary>
        /// Horizontal image arragnement order
        /// </summary>
        private HorizontalOrder horizontalOrder;
        /// <summary>
        /// The field starts as default(HorizontalOrder), the enum's zero member, so DefaultValue
        /// matches it and XmlSerializer leaves the element out while it is unchanged.
        /// </summary>
        [ TypeConverter( typeof( CamEnumConverter ) ) ]
        [ DefaultValue( default( HorizontalOrder ) ) ]
        [ GlobalizedProperty( "HorizontalOrder", Table = StringTable  ) ]
        public HorizontalOrder HorizontalOrder {
            get { return horizontalOrder; }
            // The field goes by ref so the base method writes it, tagged with this option's
            // ViewOptionsId.
            set { base.SetAndNotify<HorizontalOrder>( ref horizontalOrder, value, ViewOptionsId.HorizontalOrder ); }
        }

        public override object Clone() {
            return base.Clone<GeneralViewOptions>( this );
        }
    }
}
