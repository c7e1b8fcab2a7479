/*
 * Holds the ETFP view options, which at present is the single PressureScale setting with its
 * default of ETFPPositive. Both accessors resolve the option id from the currently running
 * accessor method through PropertyHelper and pass it to the base. The getter reads through
 * GetPropertyValue and stores the result back into the backing field. The setter passes the value
 * through SetPropertyValue. Clone delegates to the generic base copy.
 */
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;
using ViewOptions = IxbeVel.Immittance.ViewOptions;

namespace BriteMex.Plugin.Immittance2.Configuration.ETFP
{
    [XmlRoot(Namespace = Constants.ConfigNameSpace + ".ETFPViewOptions")]
    public class ETFPViewOptions : Imm2BaseOptions<ViewOptions.Interface.ETFP.ETFPViewOptionId>
    {
        /// <summary>
        /// A public parameterless constructor is what XmlSerializer needs; it chains with a null
        /// configuration.
        /// </summary>
        public ETFPViewOptions() : this(null)
        {
        }

        public ETFPViewOptions(IConfigurationBase configuration) : base(configuration)
        {
        }


        // ETFP PROPERTIES

        #region -PressureScale

        private const ETFPPressureScale PressureScaleDefault = ETFPPressureScale.ETFPPositive;
        private ETFPPressureScale _pressureScale = PressureScaleDefault;

        [GlobalizedProperty( "PressureScale", Table = Constants.ConfigResource,
            Category = Constants.ETFPCategory )]
        [TypeConverter( typeof(LocalEnumTypeConverter) )]
        [DefaultValue( PressureScaleDefault )]
        [ETFPVoPropertyId( ViewOptions.Interface.ETFP.ETFPViewOptionId.PressureScale )]
        public ETFPPressureScale PressureScale
        {
            get
            {
                var id = PropertyHelper.GetId<ViewOptions.Interface.ETFP.ETFPViewOptionId>( MethodBase.GetCurrentMethod() );
                // Writing the result back keeps the field equal to the last value read, which
                // SetPropertyValue later receives by ref.
                _pressureScale = GetPropertyValue( _pressureScale, id );
                return _pressureScale;
            }
            set
            {
                SetPropertyValue( ref _pressureScale, value, PropertyHelper.GetId<ViewOptions.Interface.ETFP.ETFPViewOptionId>( MethodBase.GetCurrentMethod() ) );
            }
        }

        #endregion


        public override object Clone()
        {
            return base.Clone<ETFPViewOptions>(this);
        }
    }
}
