using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.ComponentTools {
    /// <summary>
    /// One row of the REM legend (LegendPanel): the base row (curve number, snapshot swatch,
    /// description, comment and fitting-details buttons, fitting-mode icon) with the curve's
    /// speech intelligibility index (SII) shown right of the description.
    /// </summary>
    public class LegendLine : LegendLineBase {
        private Label siiLabel;

        /// <summary>
        /// Create new legend line control
        /// </summary>
        public LegendLine() {
            siiLabel = new Label();
            siiLabel.AutoSize = true;
            siiLabel.Dock = DockStyle.Right;
            siiLabel.TextAlign = ContentAlignment.MiddleRight;
            siiLabel.Margin = new Padding(2);
            Controls.Add(siiLabel);
            // In front of the right panel, so the panel keeps the right edge and the SII text
            // docks left of it.
            siiLabel.BringToFront();
            siiLabel.SizeChanged += new EventHandler(siiLabel_SizeChanged);
            this.SizeChanged += new EventHandler(siiLabel_SizeChanged);
            Initialize();
        }

        /// <summary>
        /// The SII of the curve as the legend shows it; empty for none.
        /// </summary>
        public string SiiText {
            get {
                return siiLabel.Text;
            }
            set {
                siiLabel.Text = value;
            }
        }

        /// <summary>
        /// Whether the fitting details of this curve can be opened.
        /// </summary>
        public bool FittingDetailsButtonEnabled {
            get {
                return fittingDetailsButton.Enabled;
            }
            set {
                fittingDetailsButton.Enabled = value;
            }
        }

        // The description stretches up to the SII text (the base row stretches it up to the right
        // panel).
        private void siiLabel_SizeChanged(object sender, EventArgs e) {
            legendLabel.Width = siiLabel.Left - controlSpacing - legendLabel.Left;
        }
    }
}
