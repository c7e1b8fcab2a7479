/*
 * Lets a property grid edit SerializableColor values: it shows a swatch of the current colour and
 * picks a new one through the modal Windows colour dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace BriteMex.Utility
{
    /// <summary>
    /// Property-grid editor of a SerializableColor: a colour swatch, and the colour dialog to pick
    /// another one.
    /// </summary>
    public class SerializableColorEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                SerializableColor color = value as SerializableColor;
                if (color != null)
                {
                    // The implicit conversion turns the stored value into the dialog's starting
                    // colour.
                    dialog.Color = color;
                }

                // OK always returns a new instance. Cancel returns the same value object, so the
                // grid sees no change.
                return dialog.ShowDialog() == DialogResult.OK ? new SerializableColor(dialog.Color) : value;
            }
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            SerializableColor color = e.Value as SerializableColor;
            // A null or foreign value paints nothing, leaving the swatch empty.
            if (color != null)
            {
                using (SolidBrush brush = new SolidBrush(color))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }
        }
    }
}
