using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriteMex.Plugin.Hit.Logic.Configuration;

namespace BriteMex.Utility.Properties
{
    /// <summary>
    /// Property-grid editor of a WPF colour (System.Windows.Media.Color): the colour dialog.
    /// </summary>
    public class WpfColorEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var color = (System.Windows.Media.Color)value;
            using (var dialog = new ColorDialog())
            {
                dialog.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return value;
                }
                return System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
            }
        }
    }

    /// <summary>
    /// Property-grid editor of a sound's McfId: a drop-down list of the sounds of the sound
    /// library, shown by title.
    /// </summary>
    public class MediaSoundFileEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
            {
                return value;
            }
            var sounds = SoundLibHelper.Instance.GetSounds().ToList();
            using (var list = new ListBox())
            {
                list.DisplayMember = "Title";
                foreach (var sound in sounds)
                {
                    list.Items.Add(sound);
                }
                list.SelectedItem = sounds.FirstOrDefault(s => s.McfId == (string)value);
                list.Click += (sender, e) => service.CloseDropDown();
                service.DropDownControl(list);
                var selected = list.SelectedItem as IxbeVel.MediaConfiguration.ISound;
                return selected == null ? value : selected.McfId;
            }
        }
    }
}
