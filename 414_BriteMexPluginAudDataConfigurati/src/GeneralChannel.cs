/*
 * Holds the settings for one general measurement channel: a level, a transducer choice and a
 * routing choice, each raising change notifications tagged with a GenLocalNotificationID. The
 * level lives in a contained GenLocalLevel whose OptionsChanged is passed on through Notify.
 * Transducer and Routing are stored directly and reported through SetAndNotify. The XmlInclude
 * attributes let XmlSerializer handle GeneralChannel1 and GeneralChannel2 wherever a
 * GeneralChannel is declared.
 */
using System;
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [System.Xml.Serialization.XmlInclude(typeof (GeneralChannel1))]
    [System.Xml.Serialization.XmlInclude(typeof (GeneralChannel2))]
    [TypeConverter(typeof (ExpandableObjectConverter<GeneralChannel, GeneralChannel.GenLocalNotificationID>))]
    public class GeneralChannel : ExpandableOption<GeneralChannel.GenLocalNotificationID>, IGeneralMeasurementSelectionOneChannel
    {
        // Containment

		private GenLocalLevel				level = new GenLocalLevel(minLevelDefault, maxLevelDefault, levelDefault, 1, GenLocalNotificationID.Level);

        /// <summary>
        /// Hooks the level's event so that a level change reaches this channel's listeners with the
        /// args the level raised.
        /// </summary>
        public GeneralChannel() :  base(GenLocalNotificationID.Unspecified)
        {
			level.OptionsChanged		+= level_OptionsChanged;
		}

        private void level_OptionsChanged(object sender, EventArgs e)
        {
            Notify(e);

        }
        #region IGeneralMeasurementSelectionOneChannel Members

    	ILevel IGeneralMeasurementSelectionOneChannel.Level { get { return level; } }

	        /// <summary>
	        /// The level's range of -20..120, its default of 40 and its Level notification ID are
	        /// fixed when the field is created. Static readonly fields are set before any instance
	        /// exists, so the instance field initializer sees -20 and 120 even though it appears
	        /// earlier in the class.
	        /// </summary>
	        private const int levelDefault = 40;
			private static readonly int minLevelDefault = -20;
			private static readonly int maxLevelDefault = 120;
	        [DefaultValue(levelDefault)]
	        [PropertyVisible(typeof (PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
	        [GlobalizedProperty("Level", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
	        public int Level
	        {
		        // Reads and writes the contained GenLocalLevel, so one stored value lies behind
		        // both this int property and the ILevel interface member.
		        get { return level.Value; }
				set { level.Value = value; }
	        }

        #endregion


        // Properties

		private const TransducerSelection	transducerDefault	= TransducerSelection.TDH50;

		private TransducerSelection			transducer			= transducerDefault;
		[DefaultValue(transducerDefault)]
		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[GlobalizedProperty("Transducer", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public virtual TransducerSelection Transducer
		{
			get { return transducer; }
			set
			{
				SetAndNotify(ref transducer, value, GenLocalNotificationID.Transducer);
			}
		}

		private const RoutingSelection		routingDefault	= RoutingSelection.Binaural;

		private RoutingSelection			routing			= routingDefault;
		/// <summary>
		/// Unlike Transducer, Routing has no DefaultValue attribute. Designers and XmlSerializer
		/// therefore treat Binaural as an ordinary value, and Routing is always written out.
		/// </summary>
		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[GlobalizedProperty("Routing", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public virtual RoutingSelection Routing
		{
			get { return routing; }
			set
			{
				SetAndNotify(ref routing, value, GenLocalNotificationID.Routing);
			}
		}



        /// <summary>
        /// Identifies which setting changed in notifications. Unspecified is the first member and
        /// thus the zero value, and it is the ID passed to the base constructor.
        /// </summary>
        public enum GenLocalNotificationID
        {
            Unspecified,
            Level,
            Transducer,
            Routing,
            TransducerGroup,

            MEACTransducer,
            T2ACTransducer,
            ERATransducer,

            SFMaskingTransducer,

            ACMaskingTransducer
        }


        // ICloneable

        public override object Clone()
        {
            return Clone(this);
        }
    } // GeneralChannel
} // namespace
