/*
 * Holds one context menu entry's title, command and optional icon, all set once at construction;
 * the two-argument constructor leaves Icon null.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ContextMenu
{
    public class ContextMenuItem : IContextMenuItem
    {
        public string Title { get; private set; }
         public ICommand Command { get; private set; }
        public object Icon { get; private set; }

        public ContextMenuItem(string title, ICommand command)
        {
            Title = title;
            Command = command;
        }

        public ContextMenuItem(string title, ICommand command, System.Uri iconUri) : this(title, command)
        {
            // The icon is a WPF Image of 16 by 16 units whose bitmap loads from the given URI.
            Icon = new Image 
            {
                Source = new BitmapImage(iconUri),
                Width = 16,
                Height = 16
            };
        }

    }
}
