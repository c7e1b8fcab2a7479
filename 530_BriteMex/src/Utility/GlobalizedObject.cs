/*
 * Localizes how option objects appear in property grids. GlobalizedObject wraps each of its
 * properties in a GlobalizedPropertyDescriptor, which reads display name, description and category
 * from the resource table named by the property's GlobalizedPropertyAttribute and falls back to
 * the plain texts. The descriptor also applies the visibility and read-only attributes, and it
 * caches one ResourceManager per assembly and table. PropertySorter orders the properties of an
 * expanded value, and BoolTypeConverterBase shows booleans as localized texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace BriteMex.Utility
{
    /// <summary>
    /// Base of the option classes shown in property grids: their properties show the display
    /// names, descriptions and categories that GlobalizedPropertyAttribute names, in the current
    /// UI language.
    /// </summary>
    [Serializable]
    public class GlobalizedObject : ICustomTypeDescriptor
    {
        /// <summary>
        /// Not serialized, so after deserialization the collection is rebuilt on the first call.
        /// </summary>
        [NonSerialized]
        private PropertyDescriptorCollection globalizedProperties;

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Built on the first call and reused afterwards, whatever attributes later calls pass.
            if (globalizedProperties == null)
            {
                var properties = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this, attributes, true))
                    properties.Add(new GlobalizedPropertyDescriptor(property));
                globalizedProperties = new PropertyDescriptorCollection(properties.ToArray());
            }
            return globalizedProperties;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public String GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public String GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        /// <summary>
        /// Every descriptor acts on this object itself.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }

    /// <summary>
    /// A property with the texts of its GlobalizedPropertyAttribute.
    /// </summary>
    public class GlobalizedPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Shared by all instances and keyed by assembly full name plus base name, so each resource
        /// table is loaded only once.
        /// </summary>
        private static readonly Dictionary<string, ResourceManager> tables = new Dictionary<string, ResourceManager>();
        private readonly PropertyDescriptor basePropertyDescriptor;
        private readonly GlobalizedPropertyAttribute globalized;

        public GlobalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor)
            : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
            // Null when the property has no GlobalizedPropertyAttribute; every text then comes
            // from the wrapped descriptor.
            globalized = (GlobalizedPropertyAttribute)basePropertyDescriptor.Attributes[typeof(GlobalizedPropertyAttribute)];
        }

        public override string DisplayName
        {
            // The key is the attribute's Name, or the property name if Name is null. For example,
            // a property Volume without a Name looks up "Volume". A missing table or entry falls
            // back to the plain display name.
            get { return Lookup(globalized == null ? null : (globalized.Name ?? Name)) ?? basePropertyDescriptor.DisplayName; }
        }

        public override string Description
        {
            // The key is the display-name key plus "Description", so Volume looks up
            // "VolumeDescription".
            get { return Lookup(globalized == null ? null : (globalized.Name ?? Name) + "Description") ?? basePropertyDescriptor.Description; }
        }

        public override string Category
        {
            get
            {
                if (globalized == null || globalized.Category == null)
                    return basePropertyDescriptor.Category;
                // If the category key has no entry, the key itself is shown as the category.
                return Lookup(globalized.Category) ?? globalized.Category;
            }
        }

        public override bool IsBrowsable
        {
            get
            {
                var visible = (PropertyVisibleAttribute)basePropertyDescriptor.Attributes[typeof(PropertyVisibleAttribute)];
                // Hidden when either the wrapped descriptor or a PropertyVisibleAttribute says so.
                return basePropertyDescriptor.IsBrowsable && (visible == null || visible.Visible);
            }
        }

        public override Type ComponentType { get { return basePropertyDescriptor.ComponentType; } }
        public override bool IsReadOnly
        {
            get
            {
                var readOnly = (PropertyIsReadOnlyAttribute)basePropertyDescriptor.Attributes[typeof(PropertyIsReadOnlyAttribute)];
                // Read-only when either the wrapped descriptor or a PropertyIsReadOnlyAttribute
                // says so.
                return basePropertyDescriptor.IsReadOnly || (readOnly != null && readOnly.IsReadOnly);
            }
        }
        public override Type PropertyType { get { return basePropertyDescriptor.PropertyType; } }
        public override bool CanResetValue(object component) { return basePropertyDescriptor.CanResetValue(component); }
        public override object GetValue(object component) { return basePropertyDescriptor.GetValue(component); }
        public override void ResetValue(object component) { basePropertyDescriptor.ResetValue(component); }
        public override void SetValue(object component, object value) { basePropertyDescriptor.SetValue(component, value); }
        public override bool ShouldSerializeValue(object component) { return basePropertyDescriptor.ShouldSerializeValue(component); }

        /// <summary>
        /// The text of key in the attribute's table, null when there is none.
        /// </summary>
        private string Lookup(string key)
        {
            if (globalized == null || globalized.Table == null || key == null)
                return null;
            try
            {
                // The table is loaded from the assembly that declares the component type, in the
                // current UI culture, at every call. A key missing from the table gives null from
                // GetString.
                return GetTable(globalized.Table, ComponentType.Assembly).GetString(key, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
                // A table missing from the assembly also gives null, so the callers fall back to
                // the plain texts.
                return null;
            }
        }

        internal static ResourceManager GetTable(string baseName, Assembly assembly)
        {
            // The lock makes concurrent callers share one ResourceManager per key.
            lock (tables)
            {
                string id = assembly.FullName + "|" + baseName;
                ResourceManager table;
                if (!tables.TryGetValue(id, out table))
                {
                    table = new ResourceManager(baseName, assembly);
                    tables.Add(id, table);
                }
                return table;
            }
        }
    }

    /// <summary>
    /// Expands an object in the property grid with its browsable properties in the order of their
    /// PropertyOrderAttribute (then by name); properties ordered Hidden are left out.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            var ordered = new List<KeyValuePair<int, PropertyDescriptor>>();
            foreach (PropertyDescriptor property in properties)
            {
                var order = (PropertyOrderAttribute)property.Attributes[typeof(PropertyOrderAttribute)];
                // Properties without an order sort after all ordered ones.
                int position = order == null ? int.MaxValue : order.Order;
                if (position == PropertyOrderAttribute.Hidden || !property.IsBrowsable)
                    continue;
                ordered.Add(new KeyValuePair<int, PropertyDescriptor>(position, property));
            }
            // Ties go by ordinal name. For example, A with order 2, B with order 1 and an
            // unordered C give B, A, C.
            ordered.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : string.Compare(a.Value.Name, b.Value.Name, StringComparison.Ordinal));
            var names = new string[ordered.Count];
            var sorted = new PropertyDescriptor[ordered.Count];
            for (int i = 0; i < ordered.Count; i++)
            {
                names[i] = ordered[i].Value.Name;
                sorted[i] = ordered[i].Value;
            }
            // Sorting the collection by the names already in this order keeps that order in the
            // grid.
            return new PropertyDescriptorCollection(sorted).Sort(names);
        }
    }

    /// <summary>
    /// Shows a bool as two texts from a resource class (one with a static ResourceManager).
    /// </summary>
    public class BoolTypeConverterBase : BooleanConverter
    {
        private readonly ResourceManager resources;
        private readonly string falseKey;
        private readonly string trueKey;

        public BoolTypeConverterBase(Type resourceType, string falseKey, string trueKey)
        {
            // Works with generated resource classes, such as Resources and BaseOptionsStrings
            // above, that expose a static ResourceManager property, whether public or not.
            PropertyInfo manager = resourceType.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            // Without that property, a ResourceManager is built from the type itself.
            resources = manager != null ? (ResourceManager)manager.GetValue(null, null) : new ResourceManager(resourceType);
            this.falseKey = falseKey;
            this.trueKey = trueKey;
        }

        /// <summary>
        /// The texts are looked up at each use in the current UI culture; a missing key is shown as
        /// the key itself.
        /// </summary>
        private string FalseText { get { return resources.GetString(falseKey) ?? falseKey; } }
        private string TrueText { get { return resources.GetString(trueKey) ?? trueKey; } }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is bool)
                return (bool)value ? TrueText : FalseText;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only the two exact texts are recognized; any other input goes to BooleanConverter.
            var text = value as string;
            if (text != null)
            {
                if (text == TrueText)
                    return true;
                if (text == FalseText)
                    return false;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The grid's drop-down lists false and then true, each shown through ConvertTo.
            return new StandardValuesCollection(new[] { false, true });
        }
    }
}
