/*
 * Type converter that makes an object expandable in a property grid by reporting the object's own
 * properties, filtered by the given attributes.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace BriteMex.BaseGraph
{
	internal class MemberConverter : TypeConverter 
	{
    public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] filter)
    {
      return TypeDescriptor.GetProperties( value, filter );
    }

    public override bool GetPropertiesSupported( ITypeDescriptorContext context )
    {
      return true;
    }

	}
}
