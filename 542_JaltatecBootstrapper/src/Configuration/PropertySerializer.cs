using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Jaltatec.Bootstrapper.Configuration.Interfaces;
using SolviVan;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Class used to convert BA configuration properties into a valid XML structure 
    /// </summary>
    /// <typeparam name="TCheckMark">The CheckMark property class type.</typeparam>
    /// <typeparam name="TComboBox">The ComboBox property class type.</typeparam>
    /// <typeparam name="TPath">The Path property class type.</typeparam>
    /// <typeparam name="TRadio">The RadioButton property class type.</typeparam>
    /// <typeparam name="TSelection">The Selection property class type.</typeparam>
    /// <typeparam name="TText">The Text property class type.</typeparam>
    public class PropertySerializer<TCheckMark, TComboBox, TPath, TRadio, TSelection, TText>
        where TCheckMark : class, ICheckMarkProperty, new()
        where TComboBox : class, IComboboxProperty, new()
        where TPath : class, IPathProperty, new()
        where TRadio : class, IRadioProperty, new()
        where TSelection : class, ISelectionProperty, new()
        where TText : class, ITextProperty, new()
    {
        #region Members

        /// <summary>
        /// The CheckMarkPropertySerializer object
        /// </summary>
        private readonly CheckMarkPropertySerializer<TCheckMark> _checkMarkPropertySerializer;
        /// <summary>
        /// The ComboBoxSerializer object
        /// </summary>
        private readonly ComboBoxSerializer<TComboBox> _comboBoxSerializer;
        /// <summary>
        /// The PathSerializer object
        /// </summary>
        private readonly PathSerializer<TPath> _pathSerializer;
        /// <summary>
        /// The RadioButtonPropertySerializer object
        /// </summary>
        private readonly RadioButtonPropertySerializer<TRadio> _radioButtonPropertySerializer;
        /// <summary>
        /// The SelectionPropertySerializer object
        /// </summary>
        private readonly SelectionPropertySerializer<TSelection> _selectionPropertySerializer;
        /// <summary>
        /// The TextPropertySerializer object
        /// </summary>
        private readonly TextPropertySerializer<TText> _textPropertySerializer;

        #endregion

        #region Lifetime

        /// <summary>
        /// A class to convert IPropertyBase instances into XML objects
        /// </summary>
        public PropertySerializer(
            CheckMarkPropertySerializer<TCheckMark> checkMarkPropertySerializer, 
            ComboBoxSerializer<TComboBox> comboBoxSerializer, 
            PathSerializer<TPath> pathSerializer,
            RadioButtonPropertySerializer<TRadio> radioButtonPropertySerializer,
            SelectionPropertySerializer<TSelection> selectionPropertySerializer,
            TextPropertySerializer<TText> textPropertySerializer)
        {
            // The serializers are only stored here. Their order of use is fixed by the private
            // Serialize method, not by the parameter order.
            _checkMarkPropertySerializer = checkMarkPropertySerializer;
            _comboBoxSerializer = comboBoxSerializer;
            _pathSerializer = pathSerializer;
            _radioButtonPropertySerializer = radioButtonPropertySerializer;
            _selectionPropertySerializer = selectionPropertySerializer;
            _textPropertySerializer = textPropertySerializer;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Serializes the specified properties into an XML element
        /// </summary>
        /// <param name="properties">The properties to serialize.</param>
        public XElement Serialize(IEnumerable<IPropertyBase> properties)
        {
            // Flattens the element sequences of all properties into one list, keeping the input
            // order: properties first, and within each property its own elements in order. Each
            // property's sequence must be non-null, which holds only when one of the serializers
            // accepted it.
            var result = from a in properties.Select(e => new { e, elemnts = Serialize(e) })
                from all in a.elemnts
                select all;

            // The root element lives in the manifest namespace, so every child element built by
            // the serializers shares it. An empty property list gives an empty root element.
            return new XElement(XName.Get("BootstrapperApplicationData", ZalriVioBA.ManifestNamespace.NamespaceName), result);
        }

        #endregion

        #region Private node serialization methods

        /// <summary>
        /// Serialize the specified Editable property into an XML element
        /// </summary>
        /// <param name="property">The property to serialize.</param>
        private IEnumerable<XElement> Serialize(IPropertyBase property)
        {
            // The first serializer that recognises the property wins, so this order decides the
            // output when a property implements more than one of the property interfaces. Each
            // serializer returns null for types it does not handle, which passes the property on
            // to the next one. If no serializer matches, the whole chain yields null, so every
            // property passed in must implement one of the six interfaces.
            return _checkMarkPropertySerializer.Serialize(property) ??
                _comboBoxSerializer.Serialize(property) ??
                _pathSerializer.Serialize(property) ??
                _radioButtonPropertySerializer.Serialize(property) ??
                _selectionPropertySerializer.Serialize(property) ??
                _textPropertySerializer.Serialize(property);
        }
        #endregion
    }

    /// <summary>
    /// Base class for concrete property serializer.
    /// </summary>
    /// <typeparam name="T">The specific property type the current class operates with.</typeparam>
    public abstract class PropertySerializerBase<T> where T : IPropertyBase
    {
        /// <summary>
        /// This is fixed per serializer by its constructor and written as the EditorType attribute
        /// of every element it produces.
        /// </summary>
        protected readonly EditorType TheEditorType;

        /// <summary>
        /// Serializes the specified Editable property into an XML element
        /// </summary>
        /// <param name="property">The property to serialize.</param>
        public abstract IEnumerable<XElement> Serialize(IPropertyBase property);

        /// <summary>
        /// Creating an instance of the PropertySerializerBase class.
        /// </summary>
        /// <param name="editorType">The editor type.</param>
        protected PropertySerializerBase(EditorType editorType)
        {
            TheEditorType = editorType;
        }

        /// <summary>
        /// Serializes the property into an XML element.
        /// </summary>
        /// <param name="property">The property to serialize.</param>
        protected XElement SerializeBase(IPropertyBase property)
        { 
            // Package ids are turned into valid XML element names, so the Package attribute
            // matches the form used elsewhere in the manifest.
            var packageId = ZalriVioBA.PackageNameToValidXmlElementName(property.PackageId, false);

            const string nodeName = "EditableProperties";

            XName node = ZalriVioBA.ManifestNamespace + nodeName;

            // Both Id and PropertyName carry the property name on the base element. The option
            // overloads later replace Id with a per-option value.
            var element = new XElement(
                node,
                new XAttribute("Package", packageId),
                new XAttribute("Id", property.PropertyName),
                new XAttribute(PropertyAttributeNames.PropertyName, property.PropertyName),
                new XAttribute(PropertyAttributeNames.PropertyDefault, property.Value ?? string.Empty),
                new XAttribute(PropertyAttributeNames.Description, property.Description),
                new XAttribute(PropertyAttributeNames.DisplayValue, property.DisplayValue),
                new XAttribute(PropertyAttributeNames.IsVisible, property.IsVisible),
                new XAttribute(PropertyAttributeNames.IsReadonly, property.IsReadonly),
                new XAttribute(PropertyAttributeNames.EditorType, TheEditorType.ToString()));
           return element;
        }

        /// <summary>
        /// Serializes an item for a property that has options.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="option">The option.</param>
        /// <returns>The serialized option property.</returns>
        protected XElement Serialize(IPropertyBase property, IOption option)
        {
            // This starts from the full property element, so the Package, PropertyName, IsVisible
            // and IsReadonly attributes are inherited. The attributes that follow are then
            // overwritten per option.
            XElement e = SerializeBase(property);

            // Option elements get a composite Id so that they stay distinct from the property
            // element and from each other. For example, property "Language" with option value "en"
            // gives Id "Language_en". Two options with the same Value would produce the same Id.
            e.SetAttributeValue("Id", string.Format("{0}_{1}", property.PropertyName, option.Value));
            e.SetAttributeValue(PropertyAttributeNames.PropertyOption, option.Value);
            // When the option has no display text, the raw option value is shown instead.
            e.SetAttributeValue(PropertyAttributeNames.DisplayValue, option.DisplayValue ?? option.Value);
            // The description falls back to the option's display value. That value can itself be
            // null, in which case SetAttributeValue removes the attribute rather than writing it.
            e.SetAttributeValue(PropertyAttributeNames.Description, option.Description ?? option.DisplayValue);

            var defaultValue = e.Attribute(ZalriVioBA.ManifestNamespace + PropertyAttributeNames.PropertyDefault);
            if(defaultValue != null)
            {
                defaultValue.Remove();
            }
            return e;
        }

        protected XElement Serialize(IPropertyBase property, IOption option, string value)
        {
            // This reuses the option element and adds only the selection state, so it carries the
            // same Id, display value and description as an unselected option element.
            XElement e = Serialize(property, option);
            e.SetAttributeValue(PropertyAttributeNames.IsSelected, value);
            return e;
        }
    }

    /// <summary>
    /// Logic for serializing TextProperty instances into XML objects
    /// </summary>
    /// <typeparam name="T">The text type the current class operates with.</typeparam>
    public class TextPropertySerializer<T> : PropertySerializerBase<T> where T : ITextProperty
    {
        /// <summary>
        /// A text property serializer.
        /// </summary>
        public TextPropertySerializer()
            : base(EditorType.Text)
        {
        }

        /// <summary>
        /// Serializes the specified Editable property into an XML element
        /// </summary>
        /// <param name="property">The property to serialize.</param>
        public override IEnumerable<XElement> Serialize(IPropertyBase property)
        {

            ITextProperty textProperty = property as ITextProperty;
            // Returning null rather than an empty sequence tells the fallback chain in
            // PropertySerializer to try the next serializer. Text properties produce exactly one
            // element.
            return textProperty == null ? null : new[] { SerializeBase(property) };
        }
    }

    /// <summary>
    /// Logic for serializing CheckMarkPropertySerializer instances into XML objects
    /// </summary>
    /// <typeparam name="T">The CheckMark type the current class operates with.</typeparam>
    public class CheckMarkPropertySerializer<T> : PropertySerializerBase<T> where T : ICheckMarkProperty
    {
        /// <summary>
        ///  A checkmark property serializer.
        /// </summary>
        public CheckMarkPropertySerializer()
            : base(EditorType.CheckMark)
        {
        }

        /// <summary>
        /// Serializes the specified Editable property into an XML element
        /// </summary>
        /// <param name="property">The property to serialize.</param>
        public override IEnumerable<XElement> Serialize(IPropertyBase property)
        {
            ICheckMarkProperty checkMarkProperty = property as ICheckMarkProperty;
            // A null result means "not a checkmark" and passes the property on. Checkmarks produce
            // a single element with no option children.
            return checkMarkProperty == null ? null : new[] { SerializeBase(property) };
        }
    }

    /// <summary>
    /// Logic for serializing PathSerializer instances into XML objects
    /// </summary>
    /// <typeparam name="T">The Path type the current class operates with.</typeparam>
    public class PathSerializer<T> : PropertySerializerBase<T> where T : IPathProperty
    {
        /// <summary>
        /// A path property serializer.
        /// </summary>
        public PathSerializer()
            : base(EditorType.Path)
        {
        }

        /// <summary>
        /// Serializes the specified Editable property into an XML element
        /// </summary>
        /// <param name="property">The property to serialize.</param>
        public override IEnumerable<XElement> Serialize(IPropertyBase property)
        {
            IPathProperty pathProperty = property as IPathProperty;

            // A null result means "not a path" and passes the property on. Paths produce a single
            // element.
            return pathProperty == null ? null : new[] { SerializeBase(property) };
        }
    }

    /// <summary>
    /// Logic for serializing RadioButtonPropertySerializer instances into XML objects
    /// </summary>
    /// <typeparam name="T">The RadioButton type the current class operates with.</typeparam>
    public class RadioButtonPropertySerializer<T> : PropertySerializerBase<T> where T : IRadioProperty
    {
        /// <summary>
        /// A radio button property serializer.
        /// </summary>
        public RadioButtonPropertySerializer()
            : base(EditorType.RadioButton)
        {
        }

        /// <summary>
        /// Serializes the specified Editable property into an XML element
        /// </summary>
        /// <param name="property">The property to serialize.</param>
        public override IEnumerable<XElement> Serialize(IPropertyBase property)
        {
            IRadioProperty radioProperty = property as IRadioProperty;

            if(radioProperty != null)
            {
                // The output is one element describing the property itself, followed by one
                // element per option, in item order. A property with no items yields just the base
                // element.
                var options = new[] { SerializeBase(radioProperty) }.Concat(
                    from option in radioProperty.Items
                    select Serialize(radioProperty, option));
                // Materialising here matters. The Concat query is lazy, so enumerating it again
                // would build new XElement instances and lose the EditorType changes made below.
                // The array makes sure the edited elements are the same ones returned.
                var elements = options as XElement[] ?? options.ToArray();
                foreach(var element in elements)
                {
                    element.SetAttributeValue(PropertyAttributeNames.EditorType, TheEditorType.ToString());
                }
                return elements;
            }
            return null;
        }
    }

    /// <summary>
    /// Logic for serializing ComboBoxSerializer instances into XML objects
    /// </summary>
    /// <typeparam name="T">The ComboBox type the current class operates with.</typeparam>
    public class ComboBoxSerializer<T> : PropertySerializerBase<T> where T : IComboboxProperty
    {
        /// <summary>
        /// A combo box property serializer.
        /// </summary>
        public ComboBoxSerializer()
            : base(EditorType.Combobox)
        {
        }

        /// <summary>
        /// Serializes the specified Editable property into an XML element
        /// </summary>
        /// <param name="property">The property to serialize.</param>
        public override IEnumerable<XElement> Serialize(IPropertyBase property)
        {
            IComboboxProperty radioProperty = property as IComboboxProperty;

            if(radioProperty != null)
            {
                var options = new[] { SerializeBase(radioProperty) }.Concat(
                    from option in radioProperty.Items
                    select Serialize(radioProperty, option));
                // Same reason as for radio buttons: the array keeps the modified elements
                // identical to the returned ones.
                var elements = options as XElement[] ?? options.ToArray();
                foreach (var element in elements)
                {
                    element.SetAttributeValue("EditorType", TheEditorType.ToString());
                }
                return elements;
            }
            return null;
        }
    }

    /// <summary>
    /// Logic for serializing SelectionPropertySerializer instances into XML objects
    /// </summary>
    /// <typeparam name="T">The Selection type the current class operates with.</typeparam>
    public class SelectionPropertySerializer<T> : PropertySerializerBase<T> where T : ISelectionProperty
    {
        /// <summary>
        /// A selection property serializer.
        /// </summary>
        public SelectionPropertySerializer()
            : base(EditorType.Selection)
        {
        }

        /// <summary>
        /// Serializes the specified Editable property into an XML element
        /// </summary>
        /// <param name="property">The property to serialize.</param>
        public override IEnumerable<XElement> Serialize(IPropertyBase property)
        {
            var selectionProperty = property as ISelectionProperty;

            if (selectionProperty != null)
            {
                var options = new[] { SerializeBase(selectionProperty) }.Concat(
                    from option in selectionProperty.Items
                    select Serialize(selectionProperty, option, selectionProperty.SelectedItems.Any(e => e.Value == option.Value) ? "true" : "false"));
                // Materialised so the attribute updates below apply to the returned elements
                // rather than to a fresh lazy enumeration.
                var elements = options as XElement[] ?? options.ToArray();
                foreach(var element in elements)
                {
                    element.SetAttributeValue(PropertyAttributeNames.EditorType, TheEditorType.ToString());
                }

                return elements;
            }
            return null;
        }
    }
}
