/*
 * Builds a button whose content is a two-column grid: an 18-pixel column for a 16-by-16 icon and a
 * column taking the remaining width for a text label. Setting Title or ImageSource rebuilds the
 * whole grid, so setting both builds it twice and the last build reflects both values. A null or
 * empty value leaves that part out, but the icon column keeps its width.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.UI
{
    public class TestButtonControl : Button
    {
        private string title;
        private string imageSource;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                UpdateContent();
            }
        }

        public string ImageSource
        {
            get { return imageSource; }
            set
            {
                imageSource = value;
                UpdateContent();
            }
        }

        /// <summary>
        /// Replaces Content with a new grid each time, so anything previously placed in Content is
        /// discarded.
        /// </summary>
        private void UpdateContent()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            if (!string.IsNullOrEmpty(ImageSource))
            {
                var image = new Image();
                image.BeginInit();
                image.Stretch = Stretch.Uniform;
                image.Width = 16;
                image.Height = 16;

                // In the designer the path is read as a pack URI into the application's resources.
                if (DesignerProperties.GetIsInDesignMode(this))
                    image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/" + ImageSource));
                else
                {
                    // At run time an existing file is loaded from its absolute path; any other
                    // string is tried as a relative URI.
                    if (File.Exists(ImageSource))
                        image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(Path.GetFullPath(ImageSource)));
                    else
                        image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(ImageSource, System.UriKind.Relative));
                }

                image.HorizontalAlignment = HorizontalAlignment.Left;
                image.VerticalAlignment = VerticalAlignment.Center;
                image.EndInit();

                Grid.SetColumn(image, 0);
                grid.Children.Add(image);
            }

            if (!string.IsNullOrEmpty(Title))
            {
                var label = new Label();
                label.Content = Title;
                // Zero margin and padding place the text right next to the icon column.
                label.Margin = new Thickness(0);
                label.Padding = new Thickness(0);
                Grid.SetColumn(label, 1);
                grid.Children.Add(label);
            }

            Content = grid;
        }
    }
}
