using System.Drawing;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.UI.WpfControls
{
    /// <summary>
    /// Edits the severity bands drawn over audiograms; the changes go straight into the overlay.
    /// </summary>
    public class SeverityOverlayForm : MeasureForm
    {
        public SeverityOverlayForm(BriteMex.Plugin.ISeverityOverlay severityOverlay)
        {
            Text = Resources.SeverityOverlay;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 380);
            MinimizeBox = false;
            ShowInTaskbar = false;
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = severityOverlay, ToolbarVisible = false };
            var close = new Button { Text = Resources.Close, Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(grid);
            Controls.Add(close);
            AcceptButton = close;
        }
    }
}
