/*
 * Converts a WPF toolbar into a Windows Forms ToolStrip so that the same buttons can be hosted in
 * a Forms UI. CreateToolBar turns each WPF button into a ToolStripButton through SetupFormsButton.
 * That method takes its look from the ImageButton image, then from Image content, then from string
 * content. It then subscribes to WPF property and event changes so the Forms button keeps
 * following its WPF source. Clicks are routed back to the WPF button's command, so the WPF toolbar
 * and its buttons must stay alive while the ToolStrip is in use.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BriteMex.Plugin;
using ToolBar = System.Windows.Controls.ToolBar;
using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;
using Size = System.Drawing.Size;
using Image = System.Windows.Controls.Image;
using Visibility = System.Windows.Visibility;


namespace BriteMex.GuiTools
{
    public static class ToolbarConverter
    {
        public static ToolStrip CreateToolBar(ToolBar wpfToolbar)
        {
            // Icons are scaled to 24x24 and the strip is made 31 pixels high to leave room around
            // them.
            var toolStrip = new ToolStrip
            {
                ImageScalingSize = new Size(24, 24),
                Height = 31
            };

            foreach (var item in wpfToolbar.Items)
            {
                // Every toolbar item must be a ButtonBase, or this cast throws; items whose
                // content cannot be converted come back as null and are left out.
                var wpfButton = (ButtonBase)item;
                var button = SetupFormsButton(wpfButton);
                if (button != null)
                {
                    toolStrip.Items.Add(button);
                }
            }
            return toolStrip;
        }

        /// <summary>
        /// Runs the WPF button's command with its CommandParameter. A RoutedCommand is given the
        /// button as its target so command bindings are found from that element.
        /// </summary>
        static void ExecuteCommand(BriteMex.Plugin.EventArgs<ButtonBase> mea)
        {
            if (mea.Value == null || mea.Value.Command == null)
                return;

            var routCmd = mea.Value.Command as RoutedCommand;
            if (routCmd != null)
                routCmd.Execute(mea.Value.CommandParameter, (IInputElement)mea.Value);
            else
                mea.Value.Command.Execute(mea.Value.CommandParameter);
        }

        static ToolStripButton SetupFormsButton(ButtonBase wpfButton)
        {
            var formsButton = new ToolStripButton
            {
                Enabled = wpfButton.IsEnabled,
                Visible = wpfButton.Visibility == Visibility.Visible
            };

            var toggleButton = wpfButton as ToggleButton;
            if (toggleButton != null)
            {
                SetupChecked(toggleButton, formsButton);
            }


            // The handler keeps a reference to the WPF button, so enabled state, CanExecute and
            // parameters are read at click time, not copied.
            formsButton.Click += (obj, eventArgs) => ExecuteCommand(new EventArgs<ButtonBase>(wpfButton));
            
            
            if (wpfButton.ToolTip != null)
            {
                formsButton.ToolTipText = wpfButton.ToolTip.ToString();
            }
            // The ImageButton attached image has priority over content. Each image branch passes
            // the matching property and getter so later changes to that same source update the
            // icon.
            var image = ImageButton.GetImage(wpfButton);
            if (image != null)
            {
                return SetupFormsButtonImage(wpfButton, image, ImageButton.ImageProperty, ImageButton.GetImage, formsButton);
            }
            var imageSource = GetBitmapSourceFromContent(wpfButton);
            if (imageSource != null)
            {
                return SetupFormsButtonImage(wpfButton, imageSource, ContentControl.ContentProperty, GetBitmapSourceFromContent, formsButton);
            }
                var text = wpfButton.Content as string;
                if (text != null)
                {
                    formsButton.Text = text;
                    SetupListening(wpfButton, formsButton);
                    return formsButton;
                }
            return null;
        }

        /// <summary>
        /// A WPF indeterminate state (IsChecked null) shows as unchecked; after setup the Forms
        /// check state follows the WPF Checked and Unchecked events.
        /// </summary>
        static void SetupChecked(ToggleButton toggleButton, ToolStripButton formsButton)
        {
            if (!ShouldWeAllowChecked(toggleButton))
            {
                formsButton.Checked = false;
                return;
            }

            formsButton.Checked = toggleButton.IsChecked.HasValue && toggleButton.IsChecked.Value;
            toggleButton.Checked += (o, args) => formsButton.Checked = true;
            toggleButton.Unchecked += (o, args) => formsButton.Checked = false;
        }

        /// <summary>
        /// Checking is suppressed only when Tag is exactly Tuple("AllowChecked", false); any other
        /// tag, or none, allows it.
        /// </summary>
        private static bool ShouldWeAllowChecked(ToggleButton button)
        {
            var tpl = button.Tag as Tuple<string, bool>;
            if (tpl == null)
                return true;

            return tpl.Item1 != "AllowChecked" || tpl.Item2;
        }

        /// <summary>
        /// Mirrors IsEnabled for every button. For toggle buttons it also watches ToolTip, because
        /// the tooltip text is otherwise copied only once at setup.
        /// </summary>
        static void SetupListening(ButtonBase wpfButton, ToolStripButton formsButton)
        {
            wpfButton.IsEnabledChanged += (obj, dpChangedEventArgs) => formsButton.Enabled = (bool)dpChangedEventArgs.NewValue;


            var toggleButton = wpfButton as ToggleButton;
            if (toggleButton == null)
                return;
            var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(FrameworkElement.ToolTipProperty, typeof(ToggleButton));
            if (dpd == null)
                return;

            dpd.AddValueChanged(toggleButton, (o, args) => formsButton.ToolTipText = toggleButton.ToolTip.ToString());
        }

        static BitmapSource GetBitmapSourceFromContent(ButtonBase wpfButton)
        {
            var image = wpfButton.Content as Image;
            if (image == null)
                return null;

            return image.Source as BitmapSource;
        }

        /// <summary>
        /// Returns null when the image cannot be converted, which drops the whole button from the
        /// strip.
        /// </summary>
        static ToolStripButton SetupFormsButtonImage(ButtonBase wpfButton, BitmapSource imageSource, 
            DependencyProperty dependencyProperty, Func<ButtonBase, BitmapSource> getImage,
            ToolStripButton formsButton)
        {
            var bitmap = BitmapToBitmap(imageSource);
            if (bitmap == null)
                return null;

            formsButton.Image = bitmap;

            //min icon size is 28x28
            formsButton.Width = 28;
            formsButton.Height = 28;

            var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(dependencyProperty, typeof(ButtonBase));
            if (dpd != null)
            {
                dpd.AddValueChanged(wpfButton, (o, args) =>
                {
                    var source = getImage(wpfButton);
                    if (source != null)
                        formsButton.Image = BitmapToBitmap(source);
                });
            }

            SetupListening(wpfButton, formsButton);

            return formsButton;
        }

        /// <summary>
        /// Picks an encoder from the extension at the end of the source's string form: ".png" gives
        /// a PNG encoder, while an unknown or uppercase extension such as ".PNG" returns null. The
        /// image is encoded to memory and read back as a GDI+ Bitmap.
        /// </summary>
        static Bitmap BitmapToBitmap(BitmapSource bitmap)
        {
            var extension = Path.GetExtension(bitmap.ToString());
            BitmapEncoder bitmapEncoder = null;
            Bitmap result = null;
            using (var ms = new MemoryStream())
            {
                switch (extension)
                {
                    case ".bmp":
                        bitmapEncoder = new BmpBitmapEncoder();
                        break;
                    case ".gif":
                        bitmapEncoder = new GifBitmapEncoder();
                        break;
                    case ".jpg":
                        bitmapEncoder = new JpegBitmapEncoder();
                        break;
                    case ".png":
                        bitmapEncoder = new PngBitmapEncoder();
                        break;
                    case ".tif":
                        bitmapEncoder = new TiffBitmapEncoder();
                        break;
                    default:
                        return null;
                }
                bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmap));
                bitmapEncoder.Save(ms);
                // GDI+ needs a stream-backed Bitmap's stream to stay open; copying into a second
                // Bitmap detaches it before the MemoryStream is disposed.
                result = new Bitmap(new Bitmap(ms));
            }
            return result;
        }
    }
}
