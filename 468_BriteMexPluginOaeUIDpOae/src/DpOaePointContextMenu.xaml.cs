/*
 * Context menu for a DP-gram point. When RemeasurePointCommand executes, it raises
 * ContextMenuClick with MenuItemId.RemeasurePoint and a Point built from the menu's own horizontal
 * and vertical offsets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// Interaction logic for DpOaePointContextMenu.xaml.
    /// </summary>
    public partial class DpOaePointContextMenu : ContextMenu
    {
        #region Constructors (1) 

        public DpOaePointContextMenu()
        {
            InitializeComponent();
        }

        #endregion Constructors 

        #region Events (1) 

        public enum MenuItemId
        {
            RemeasurePoint = 0,
            // Shows the point's data; the DP-gram graph handles it (no menu entry raises it here).
            ShowDataPoint = 1
        }

        public event EventHandler<EventArgs<MenuItemId, Point>> ContextMenuClick;
        #endregion Events 

        #region Methods (1) 

        /// <summary>
        /// A static command, so every instance of the menu shares the same RoutedCommand object.
        /// </summary>
        public static RoutedCommand RemeasurePointCommand = new RoutedCommand();

        // Private Methods (3) 

        private void ExcecutedRemeasurePointCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // With no subscribers the command does nothing.
            if (ContextMenuClick != null)
            {
                // The point comes from the menu's HorizontalOffset and VerticalOffset, not from
                // the mouse position.
                ContextMenuClick(this,
                                   new EventArgs<MenuItemId, Point>(MenuItemId.RemeasurePoint,
                                                                      new Point(HorizontalOffset, VerticalOffset)));
            }
        }
        #endregion Methods 
    }
}
