/*
 * A property-grid editor that opens in modal style and hands editing to the object being edited.
 * It takes the PropertyIdAttribute from the property, casts the instance to IValueEditor and reads
 * an optional index from IIndexable. It then calls the instance's EditValue with the id, the
 * editor and the index. It returns null when the attribute or the IValueEditor is missing.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    public class PropertyValueEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            PropertyIdAttribute propertyIdAttribute = context.PropertyDescriptor.Attributes.OfType<PropertyIdAttribute>().FirstOrDefault();
            IValueEditor valueEditor = context.Instance as IValueEditor;
            int? index = null;
            var indexable = context.Instance as IIndexable;
            if (indexable != null)
            {
                index = indexable.Index;
            }

            if (propertyIdAttribute != null && valueEditor != null)
            {
                // The value passed in is not forwarded; the instance decides the result from the
                // id and the index alone.
                return valueEditor.EditValue(propertyIdAttribute.Id, valueEditor, index);
            }
            return null;
        }
    }
}
