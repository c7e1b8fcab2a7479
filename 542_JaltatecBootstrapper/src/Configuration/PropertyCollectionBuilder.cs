/*
 * Builds one property view model for each distinct PropertyName found among the XML elements of a
 * package. Each group of elements is offered to six specialised builders in a fixed order, and the
 * first non-null result is used. The generic parameters let the caller choose the concrete view
 * model type each builder creates.
 */
using System;
using System.Linq;

namespace Jaltatec.Bootstrapper.Configuration
{
    using Interfaces;
    using System.Xml.Linq;

    public class PropertyCollectionBuilder<TCheckMark, TComboBox, TPath, TRadio, TSelection, TText>
        where TCheckMark : class, ICheckMarkProperty, new()
        where TComboBox : class, IComboboxProperty, new()
        where TPath : class, IPathProperty, new()
        where TRadio : class, IRadioProperty, new()
        where TSelection : class, ISelectionProperty, new()
        where TText : class, ITextProperty, new()
    {
        readonly CheckMarkPropertyBuilder<TCheckMark> _checkMarkPropertyBuilder;
        readonly ComboboxBuilder<TComboBox> _comboboxBuilder;
        readonly PathPropertyBuilder<TPath> _pathPropertyBuilder;
        readonly RadioPropertyBuilder<TRadio> _radioPropertyBuilder;
        readonly SelectionBuilder<TSelection> _selectionBuilder;
        readonly TextPropertyBuilder<TText> _textPropertyBuilder;

        /// <summary>
        /// Parameters come in a different order from the fields, so callers must pass the builders
        /// by position in this order.
        /// </summary>
        public PropertyCollectionBuilder(ComboboxBuilder<TComboBox> comboboxBuilder,
                                         SelectionBuilder<TSelection> selectionBuilder,
                                         RadioPropertyBuilder<TRadio> radioPropertyBuilder,
                                         CheckMarkPropertyBuilder<TCheckMark> checkMarkPropertyBuilder,
                                         PathPropertyBuilder<TPath> pathPropertyBuilder,
                                         TextPropertyBuilder<TText> textPropertyBuilder)
        {
            _checkMarkPropertyBuilder = checkMarkPropertyBuilder;
            _comboboxBuilder = comboboxBuilder;
            _pathPropertyBuilder = pathPropertyBuilder;
            _radioPropertyBuilder = radioPropertyBuilder;
            _selectionBuilder = selectionBuilder;
            _textPropertyBuilder = textPropertyBuilder;
        }

        public IQueryable<IPropertyBase> Build(string packageId, IQueryable<XElement> elements)
        {
            // Elements without a PropertyName all share the key "" and so become one property.
            // Elements with the same name, e.g. three option elements for "Lang", go together to
            // one builder call. The query is deferred, so GetProperty runs for each group only
            // when the result is enumerated.
            var propers = from e in elements
                          group e by e.Attribute("PropertyName") == null ? "" : e.Attribute("PropertyName").Value into propertyNameGroup
                          let property = GetProperty(packageId, propertyNameGroup.AsQueryable())
                          select property;

            return propers;
        }

        IPropertyBase GetProperty(string packageId, IQueryable<XElement> properties)
        {
            // Order decides the kind: a group that several builders would accept becomes the
            // earliest kind, with text tried last. If every builder returns null, that group
            // yields a null entry. The casts let ?? combine results typed by different interfaces.
            return (IPropertyBase)_comboboxBuilder.Build(packageId, properties)
                   ?? _selectionBuilder.Build(packageId, properties)
                   ?? _radioPropertyBuilder.Build(packageId, properties)
                   ?? _checkMarkPropertyBuilder.Build(packageId, properties)
                   ?? (IPropertyBase)_pathPropertyBuilder.Build(packageId, properties)
                   ?? _textPropertyBuilder.Build(packageId, properties);
        }
    }
}
