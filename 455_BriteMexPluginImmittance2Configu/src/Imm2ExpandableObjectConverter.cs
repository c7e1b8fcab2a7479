/*
 * Type converter for expandable option objects in a property grid: it claims it can convert to T,
 * and renders a T as a string by looking up the resource named TitleString plus "Description",
 * e.g. "NormAreasDescription" for NormAreas. Every other conversion goes to PropertySorter.
 */
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using BriteMex.Utility;
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriteMex.Plugin.Immittance2.Configuration
{
  public class Imm2ExpandableObjectConverter<T, PID> : PropertySorter where T : Imm2ExpandableOption<PID> where PID : struct
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(T))
      {
        return true;
      }
      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context,
      CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) &&
        value is T)
      {
        T option = (T)value;
        return ConfigurationResource.ResourceManager.GetString(option.TitleString + "Description");
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
