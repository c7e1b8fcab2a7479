/*
 * Looks up the named property on the object through TypeDescriptor and returns its TypeConverter,
 * or null when no property has that name.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using System.ComponentModel;

    internal class TypeConverterTool
    {
        internal static TypeConverter GetTypeConverterForProperty(object ownerObject, string propertyName)
        {
            PropertyDescriptor pd = TypeDescriptor.GetProperties(ownerObject)[propertyName];

            if (pd != null)
            {
                return pd.Converter;
            }

            return null;
        }

    }
}
