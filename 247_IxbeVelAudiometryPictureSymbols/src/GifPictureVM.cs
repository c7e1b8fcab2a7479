/*
 * Turns a picture id into content a view can show. The constructor builds the embedded-resource
 * name and checks once whether this assembly holds it. Each read of Content then decodes that GIF
 * into a new WPF Image, or returns the text "?" when the resource is absent. Width and Height are
 * kept in the base class's value store.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using NorsaVel.WpfMvvm;
using Jalvetro.Framework.DI;
using IxbeVel.Audiometry.PictureSymbols.Interface;
using System.IO;

namespace IxbeVel.Audiometry.PictureSymbols
{
    public class GifPictureVM : ViewModelBase, IGifPictureVM, INotifyPropertyChanged
    {
        readonly String _symbolResourcePath;
        readonly Boolean _resourceKnown;
        readonly Assembly _currentAssembly;

        public String PictureId { get; private set; }

        public Double Width
        {
            get { return (GetValue<Double>("Width")); }
            set { SetValue("Width", value); }
        }

        public Double Height
        {
            get { return (GetValue<Double>("Height")); }
            set { SetValue("Height", value); }
        }


        public Object Content
        {
            get
            {
                // Not cached: every read opens the resource again and returns a new Image object.
                return (GenerateContent());
            }
        }


        public GifPictureVM(String pictureId)
        {
            PictureId = pictureId;

            _currentAssembly = GetType().Assembly;
            // For id "Bell" this gives "IxbeVel.Audiometry.PictureSymbols.Resources.Bell.gif".
            _symbolResourcePath = $"IxbeVel.Audiometry.PictureSymbols.Resources.{pictureId}.gif";

            // This match is exact and case-sensitive, so an id differing only in letter case
            // counts as unknown.
            _resourceKnown = _currentAssembly.GetManifestResourceNames().Contains(_symbolResourcePath);
        }


        Object GenerateContent()
        {
            if (_resourceKnown)
            {
                Image image = new Image();
                using (Stream manifestResourceStream = _currentAssembly.GetManifestResourceStream(_symbolResourcePath))
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // OnLoad reads the whole image during EndInit, so the bitmap stays usable
                    // after the using block disposes the stream.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = manifestResourceStream;
                    bitmapImage.EndInit();
                    image.Source = bitmapImage;
                }
                return image;
            }

            return "?";
        }
    }
}
