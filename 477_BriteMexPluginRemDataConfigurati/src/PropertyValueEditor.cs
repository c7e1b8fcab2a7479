/*
 * Lets a property grid hand editing of a tagged property to the object that owns it.
 * PropertyIdAttribute marks a property with a notification id. PropertyValueEditor reads that id,
 * takes the grid's current instance as the editor and, if the instance exposes one, its index,
 * then passes all three to that instance's EditValue.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyIdAttribute : Attribute, IPropertyId<MeasurementSettingsNotificationID>
    {
        public MeasurementSettingsNotificationID Id
        {
            get;
            // The private setter means the id is fixed when the attribute is constructed.
            private set;
        }

        public PropertyIdAttribute(MeasurementSettingsNotificationID id)
        {
            this.Id = id;
        }
    }

    public class PropertyValueEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal tells the property grid to show an ellipsis button that opens a dialog for the
            // property.
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // If the property carries several PropertyIdAttribute entries, only the first one is
            // used.
            var attribute = context.PropertyDescriptor.Attributes.OfType<PropertyIdAttribute>().FirstOrDefault();
            var valueEditor = context.Instance as IValueEditor;
            int? index = null;
            var indexable = context.Instance as IIndexable;

            if (indexable != null)
            {
                index = indexable.Index;
			}

            // The edit goes through only when the property has an id and its owning object
            // implements IValueEditor. Otherwise the method returns null. index stays null unless
            // the instance is also IIndexable.
            if (attribute != null && valueEditor != null)
            {
                return valueEditor.EditValue(attribute.Id, valueEditor, index);
            }

            return null;
        }
    }
}
