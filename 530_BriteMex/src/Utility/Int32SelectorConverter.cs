using System;
using System.ComponentModel;
using System.Globalization;

namespace BriteMex.Utility
{
    /// <summary>
    /// Offers a fixed list of integer values in a property grid (a derived converter names them);
    /// no other value can be typed in.
    /// </summary>
    public abstract class Int32SelectorConverter : Int32Converter
    {
        protected abstract int[] SelectableValues { get; }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(SelectableValues);
        }
    }
}
