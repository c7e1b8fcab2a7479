using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    [DataContract]
    public abstract class OaeExpandableOption<A> : OaeBaseOptions<A>
    {
        public OaeExpandableOption(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler, A defaultNotification = default(A)) :
            base(configuration, clientType, parentNotificationHandler, defaultNotification)
        {
        }

        /// <summary>
        /// Hidden from property grids; it serves as the resource key for the display title. The
        /// default is the type name, which subclasses may override.
        /// </summary>
        [Browsable(false)]
        public virtual String TitleString
        {
            get
            {
                return this.GetType().Name;
            }
        }

    }

    /// <summary>
    /// An OaeExpandableOption object converter that enables a custom string to be displayed for tree nodes.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class OaeExpandableObjectConverter<T,A> : PropertySorter where T : OaeExpandableOption<A>
    {
        /// <summary>
        /// Determines if this instance can convert from the given type.
        /// </summary>
        /// <param name="context">The context for the conversion.</param>
        /// <param name="destinationType">The type we'd like to convert to.</param>
        /// <returns>true if the type conversion is allowed; otherwise, false.</returns>
        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Conversion to T is reported as supported, but ConvertTo below only handles strings
            // itself and passes T on to the base converter.
            if (destinationType == typeof(T))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Called to convert the object to a string for display.
        /// </summary>
        /// <param name="context">The context for the conversion.</param>
        /// <param name="culture">The culture to use with the type converter.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The type to convert to.</param>
        /// <returns>The localized value of the TItle as defined in string resources.</returns>
        public override Object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            Object value,
            Type destinationType)
        {
            if (destinationType == typeof(string) && value is T)
            {
                T t = (T)value;
                // The lookup returns null when no resource exists for TitleString, so the node
                // then shows no text.
                return ViewOptions.ResourceManager.GetString((t).TitleString);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
