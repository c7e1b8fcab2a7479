/*
 * Dims a window around a hosted panel by opening two half-transparent black WPF popups. One covers
 * the strip between the title bar and the panel's top, and the other covers the area to the
 * panel's right. Their geometry comes from the Windows Forms control tree and screen coordinates.
 * A context menu name recorded when dimming ties the popups to that menu, so UndimZalriVio closes
 * them only for the matching name unless forced. DimZalriVio force-closes any earlier pair first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    internal sealed class ZalrivioDimmer
    {
        private Popup _dimTopPopup;
        private Popup _dimRightPopup;
        /// <summary>
        /// This stays null when dimming with a null or empty name, so only an undim call with a
        /// null name, or a forced one, then closes the popups.
        /// </summary>
        private string _nameOfCurrentContextMenu;

        internal void DimZalriVio(UIElement owner, PublicProcessKeyPreviewPanel formsControlPanel, string contextMenuName)
        {
            UndimZalriVio(null, true);
            if (!string.IsNullOrEmpty(contextMenuName))
            {
                _nameOfCurrentContextMenu = contextMenuName;
            }

            // Walk up the Parent chain to the outermost control, whose size and location give the
            // window frame.
            var topLevelControl = formsControlPanel.Parent;
            while (topLevelControl.Parent != null)
            {
                topLevelControl = topLevelControl.Parent;
            }
            var panelAreaMinusBorder = formsControlPanel.RectangleToScreen(formsControlPanel.ClientRectangle);
            // This is half the gap between outer and client width; for example, an outer width of
            // 816 and a client width of 800 give a border of 8.
            var topWindowBorderSize = (topLevelControl.Width - topLevelControl.ClientSize.Width) / 2;
            _dimTopPopup = new Popup
            {
                AllowsTransparency = true,
                Child = new Grid
                {
                    Width = topLevelControl.Width - 2 * topWindowBorderSize,
                    Height = panelAreaMinusBorder.Y - topLevelControl.Location.Y - System.Windows.Forms.SystemInformation.CaptionHeight - topWindowBorderSize,
                    Background = Brushes.Black,
                    Opacity = 0.5,
                },

                Placement = PlacementMode.Absolute,
                PlacementTarget = owner,
                PlacementRectangle = new Rect(topLevelControl.Location.X + topWindowBorderSize, topLevelControl.Location.Y + System.Windows.Forms.SystemInformation.CaptionHeight + topWindowBorderSize, 0, 0),
            };
            // The width runs from the panel's right edge to the window's right edge, minus the
            // border. For example, window X 0 and width 1016 with panel X 8 and width 800 give
            // 1016 - 808 - 8 = 200.
            _dimRightPopup = new Popup
            {
                AllowsTransparency = true,
                Child = new Grid
                {
                    Width =
                        topLevelControl.Location.X + topLevelControl.Width -
                        (panelAreaMinusBorder.X + panelAreaMinusBorder.Width) - topWindowBorderSize,
                    Height = panelAreaMinusBorder.Height,
                    Background = Brushes.Black,
                    Opacity = 0.5,
                },

                Placement = PlacementMode.Absolute,
                PlacementTarget = owner,
                PlacementRectangle = new Rect(panelAreaMinusBorder.X + panelAreaMinusBorder.Width, panelAreaMinusBorder.Y, 0, 0),
            };
            _dimTopPopup.IsOpen = true;
            _dimRightPopup.IsOpen = true;
        }

        internal void UndimZalriVio(string contextMenuName = null, bool forceUndim = false)
        {
            if (!forceUndim && _nameOfCurrentContextMenu != contextMenuName)
            {
	            return;
            }
            if (_dimTopPopup != null && _dimTopPopup.IsOpen)
            {
                _dimTopPopup.IsOpen = false;
            }
            if (_dimRightPopup != null && _dimRightPopup.IsOpen)
            {
                _dimRightPopup.IsOpen = false;
            }
            _nameOfCurrentContextMenu = null;
        }
    }
}
