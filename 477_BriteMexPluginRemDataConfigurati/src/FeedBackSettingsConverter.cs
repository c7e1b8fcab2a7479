namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Xml.Serialization;

    using static BriteMex.Plugin.Rem.Types;
    using BriteMex.Plugin.Rem.DataTypes;
    using NorsaVel.GenericXmlSerializer;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Utility;
    using IxbeVel.MeasurementMetaData.Interface;
    using System.Windows.Forms.Design;
    using System.Windows.Forms;
    using BriteMex.Plugin;
    using BriteMex.LoudnessScaling.DataUtil;


    /// <summary>
    /// Property-grid converter for RemMeasurementFeedBack. The object shows as an expandable node
    /// whose text is empty, so only its child properties are visible.
    /// </summary>
    public class FeedBackSettingsConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Determines whether this converter can convert an object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Says yes to converting to the settings type itself. Every other destination is left
            // to ExpandableObjectConverter.
            if (destinationType == typeof(RemMeasurementFeedBack))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(
            ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture,
            object value,
            Type destinationType)
        {
            // An empty string keeps the collapsed grid row blank instead of showing the type name.
            // Any other value or destination falls through to the base converter.
            if ((destinationType == typeof(string)) && (value is RemMeasurementFeedBack))
                return "";

            return base.ConvertTo(context, culture, value, destinationType);
        }

    }
}
