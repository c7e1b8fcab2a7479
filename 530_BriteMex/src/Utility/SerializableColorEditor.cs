using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace BriteMex.Utility
{
    /// <summary>
    /// Property-grid editor of a SerializableColor: the colour editor of System.Drawing.Design
    /// edits the colour it stands for.
    /// </summary>
    public class SerializableColorEditor : UITypeEditor
    {
        private readonly ColorEditor colorEditor = new ColorEditor();

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return colorEditor.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Color color = value is SerializableColor ? (Color)(SerializableColor)value : Color.Empty;
            object edited = colorEditor.EditValue(context, provider, color);
            return edited is Color ? (SerializableColor)(Color)edited : value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value is SerializableColor)
            {
                colorEditor.PaintValue(new PaintValueEventArgs(e.Context, (Color)(SerializableColor)e.Value, e.Graphics, e.Bounds));
            }
        }
    }
}
