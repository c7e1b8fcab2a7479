using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BriteMex.Utility
{
    /// <summary>
    /// An entry of a combo box: a value and the text shown for it.
    /// </summary>
    public class ComboBoxItem<T>
    {
        public ComboBoxItem(T value, string text, object tag = null)
        {
            Value = value;
            Text = text;
            Tag = tag;
        }

        public T Value { get; private set; }

        public string Text { get; private set; }

        /// <summary>Extra data of the entry (e.g. an image); may be null.</summary>
        public object Tag { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// Lets the property grid pick a property's value from a list: the texts come from ItemValues
    /// (or from an override of EnsureResources) and stand for their values.
    /// </summary>
    public abstract class ComboboxTypeConverter<T> : TypeConverter
    {
        private Dictionary<string, T> values;
        private Dictionary<T, string> resStrings;

        /// <summary>The entries of the list.</summary>
        protected abstract List<ComboBoxItem<T>> ItemValues { get; }

        /// <summary>Rebuild the lists at the next use.</summary>
        public virtual bool Refresh { get; set; }

        /// <summary>
        /// Fills valuesLocal (text to value) and resStringsLocal (value to text) when they are
        /// missing or Refresh is set.
        /// </summary>
        public virtual void EnsureResources(ref Dictionary<string, T> valuesLocal, ref Dictionary<T, string> resStringsLocal, ITypeDescriptorContext context)
        {
            if (resStringsLocal != null && !Refresh)
                return;
            valuesLocal = new Dictionary<string, T>();
            resStringsLocal = new Dictionary<T, string>();
            List<ComboBoxItem<T>> items = ItemValues;
            if (items == null)
                return;
            foreach (ComboBoxItem<T> item in items)
            {
                valuesLocal[item.Text] = item.Value;
                resStringsLocal[item.Value] = item.Text;
            }
        }

        private void Ensure(ITypeDescriptorContext context)
        {
            EnsureResources(ref values, ref resStrings, context);
            Refresh = false;
        }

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
            Ensure(context);
            return new StandardValuesCollection(resStrings == null ? new List<T>() : new List<T>(resStrings.Keys));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                Ensure(context);
                T found;
                if (values != null && values.TryGetValue(text, out found))
                    return found;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T)
            {
                Ensure(context);
                string text;
                if (resStrings != null && resStrings.TryGetValue((T)value, out text))
                    return text;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
