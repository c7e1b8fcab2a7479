/*
 * Registers three attached properties that hold a BitmapSource on any DependencyObject: a general
 * image, one for the checked state and one for the unchecked state. Each defaults to null. The
 * static Get/Set pairs only read and write the value through GetValue/SetValue, so XAML can set
 * them as ImageButton.Image, ImageButton.CheckedImage and ImageButton.UncheckedImage. Choosing
 * which image to show is left to whatever binds to them.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Attached properties giving a (toggle) button its images: Image shown, and the images for
    /// the checked and unchecked states.
    /// </summary>
    public static class ImageButton
    {
        /// <summary>
        /// RegisterAttached lets the value live on any element, not only on instances of this
        /// class; the names "Image" etc. must match the Get/Set method suffixes for XAML to find
        /// them.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.RegisterAttached("Image", typeof(BitmapSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty CheckedImageProperty =
            DependencyProperty.RegisterAttached("CheckedImage", typeof(BitmapSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty UncheckedImageProperty =
            DependencyProperty.RegisterAttached("UncheckedImage", typeof(BitmapSource), typeof(ImageButton), new PropertyMetadata(null));

        public static BitmapSource GetImage(DependencyObject button)
        {
            // The cast fails only if something other than a BitmapSource was stored; an unset
            // property gives the null default.
            return (BitmapSource)button.GetValue(ImageProperty);
        }

        public static void SetImage(DependencyObject button, BitmapSource value)
        {
            button.SetValue(ImageProperty, value);
        }

        public static BitmapSource GetCheckedImage(DependencyObject button)
        {
            return (BitmapSource)button.GetValue(CheckedImageProperty);
        }

        public static void SetCheckedImage(DependencyObject button, BitmapSource value)
        {
            button.SetValue(CheckedImageProperty, value);
        }

        public static BitmapSource GetUncheckedImage(DependencyObject button)
        {
            return (BitmapSource)button.GetValue(UncheckedImageProperty);
        }

        public static void SetUncheckedImage(DependencyObject button, BitmapSource value)
        {
            button.SetValue(UncheckedImageProperty, value);
        }
    }
}
