/*
 * Builds and manages a vertical stack of LegendLine rows, one per curve, placed to the right of
 * the side bar. The constructor creates the rows, sizes the panel to the first row's width and
 * then calls Initialize, so at least one row must exist. ScaleRows sizes the rows for the screen
 * DPI and stretches the panel to at least a minimum height. The panel listens to each row's
 * comment, fitting-details and click events and raises its own events with the same curve index
 * and itself as sender. ClearLegend throws away every row and builds a new set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Data.Configuration;
using Plugin = BriteMex.Plugin;

namespace BriteMex.Plugin.Rem.UI.ComponentTools {
    public class LegendPanel : LegendPanelBase {

        /// <summary>
        /// Lower bound for the panel height; ScaleRows uses it when the rows together are shorter.
        /// </summary>
        private readonly int _minHeight;
        private bool showFittingDetailsButton = false;

        private System.ComponentModel.IContainer components;

        public event EventHandler<Plugin.EventArgs<int>> LegendLineClick;
        public event EventHandler<Plugin.EventArgs<int>> CommentButtonClick;
        public event EventHandler<Plugin.EventArgs<int>> FittingDetailsButtonClick;

        /// <summary>
        /// Has six slots, but only the first numberOfLegendLines are filled; Legends returns this
        /// same array.
        /// </summary>
        internal LegendLine[] legends = new LegendLine[6];

        public LegendPanel(
            TestType testType, 
            int numberOfLegendLines, 
            ColorCollection curveColors, 
            Color sideColor,
            int minHeight) 
            :base(testType, numberOfLegendLines, curveColors, sideColor){

            _minHeight = minHeight;

            InitializeComponent();

            CreateLegendLines();

            // Reads slot 0, so a panel built with zero legend lines fails here.
            this.Width = Legends[0].Width;
            Initialize();
            TabStop = false;
        }

        /// <summary>
        /// Creates the legend lines and scales the rows.
        /// Called from the constructor as well as from clear legend.
        /// </summary>
        private void CreateLegendLines() {

            for (int i = 0; i < numberOfLegendLines; i++) {
                CreateLegendLine(i);
            }

            ScaleRows();
        }

        private void ScaleRows() {
            // Factor against the 96 DPI baseline; for example 144 DPI gives 1.5.
            float layoutScale;
            using (Graphics graphics = this.CreateGraphics())
                layoutScale = graphics.DpiY / 96;

            // Scale the row heights per DPI

            for (int i = 0; i < numberOfLegendLines; i++) {
                // The height is multiplied in place, so rows must start at design height;
                // ClearLegend builds new rows instead of rescaling old ones. For example, a
                // 23-pixel row at 1.5 becomes Ceiling(34.5) = 35, so row 2 sits at Top 70.
                legends[i].Height = (int)Math.Ceiling(legends[i].Height * layoutScale);
                legends[i].Top = legends[i].Height * i;
            }
            
            // For example, four 35-pixel rows give 140; with a minimum of 200 the panel height
            // becomes 200.
            if (Legends[0].Height * numberOfLegendLines < _minHeight) {
                Height = _minHeight;
            }
            else {
                Height = Legends[0].Height * numberOfLegendLines;                
            }    
        }

        private void CreateLegendLine(int i) {
            legends[i] = new LegendLine();            
            legends[i].Parent = this;
            legends[i].Show();
            legends[i].BringToFront();
            legends[i].Width = this.Width;
            legends[i].Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            // This uses the unscaled height; ScaleRows moves the row again afterwards.
            legends[i].Top = legends[i].Height * i;
            legends[i].Left = sideBar.Right;
            // Row i shows i + 1 in its check box, because the CurveIndex setter adds one.
            legends[i].CurveIndex = i;
            legends[i].BackColor = GetLegendColor(i);
            // Copying the back color into LegendColor means later selection changes go back to
            // this curve color.
            legends[i].LegendColor = legends[i].BackColor;
            legends[i].TabStop = true;
            legends[i].TabIndex = i;
            // Set up events so we can get the click indications and curve selection indications
            // and pass them back out to the user.
            legends[i].CurveSelectionChanged += new EventHandler<EventArgsId<int>>(LegendPanel_CurveSelectionChanged);
            
            legends[i].CommentButtonClick += new EventHandler<Plugin.EventArgs<int>>(LegendPanel_CommentButtonClick);
            legends[i].FittingDetailsButtonClick += new EventHandler<Plugin.EventArgs<int>>(LegendPanel_FittingDetailsButtonClick);
            legends[i].LegendLineClick += new EventHandler<Plugin.EventArgs<int>>(LegendPanel_LegendLineClick);
            Controls.Add(legends[i]);
        }

        /// <summary>
        /// Resets all legend lines and creates them again.
        /// </summary>
        public void ClearLegend() {
            // Each row is cleared, then its handlers are removed before it is disposed, so the
            // panel holds no references to dead rows. Removal with new delegates works because
            // delegates with the same target and method are equal.
            SuspendLayout();
            for (int i = 0; i < numberOfLegendLines; i++) {
                ClearLegendLine(i);
                legends[i].CurveSelectionChanged -= new EventHandler<EventArgsId<int>>(LegendPanel_CurveSelectionChanged);
                legends[i].CommentButtonClick -= new EventHandler<Plugin.EventArgs<int>>(LegendPanel_CommentButtonClick);
                legends[i].FittingDetailsButtonClick -= new EventHandler<Plugin.EventArgs<int>>(LegendPanel_FittingDetailsButtonClick);
                legends[i].LegendLineClick -= new EventHandler<Plugin.EventArgs<int>>(LegendPanel_LegendLineClick);
                Controls.Remove(legends[i]);
                legends[i].Dispose();
            }

            CreateLegendLines();
            ResumeLayout();
        }

        /// <summary>
        /// Resets a legend line that is passed in
        /// </summary>
        /// <param name="lineNumber"></param>
        public override void ClearLegendLine(int lineNumber) {
            // Selected is set before Enabled. Disabling a row runs its EnabledChanged handler,
            // which turns snapshot mode off, disables its child controls and hides the check box.
            legends[lineNumber].SiiText = string.Empty;
            legends[lineNumber].LegendText = string.Empty;
            legends[lineNumber].Selected = false;
            legends[lineNumber].Enabled = false;
            legends[lineNumber].FittingMode = Types.FittingMode.NoFittingApplied;
        }

        /// <summary>
        /// curveId is the zero-based row index, not the 1-based number shown in the check box.
        /// </summary>
        public void SetSiiText(int curveId, string siiText) {
            ((LegendLine)Legends[curveId]).SiiText = siiText;
        }

        public void SetFittingDetailsButtonEnabled(int curveId, bool enabled) {
            ((LegendLine)Legends[curveId]).FittingDetailsButtonEnabled = enabled;
        }

        internal override LegendLineBase[] Legends {
            get {
                return legends;
            }
        }

        /// <summary>
        /// Gets or Sets the fitting details button visibility for all legend lines.
        /// </summary>
        public bool ShowFittingDetailsButton {
            get {
                return showFittingDetailsButton;
            }
            set {
                showFittingDetailsButton = value;
                // Rows that have not been created are skipped, because the loop stops at
                // numberOfLegendLines.
                for (int i = 0; i < numberOfLegendLines; i++) {
                    legends[i].ShowFittingDetailsButton = showFittingDetailsButton;
                }
            }
        }

        /// <summary>
        /// The row's curve index is passed on unchanged, so subscribers see the panel as sender and
        /// never the individual row.
        /// </summary>
        private void LegendPanel_CommentButtonClick(object sender, Plugin.EventArgs<int> e) {
            if (CommentButtonClick != null) {
                CommentButtonClick(this, new Plugin.EventArgs<int>(e.Value));
            }
        }

        private void LegendPanel_FittingDetailsButtonClick(object sender, Plugin.EventArgs<int> e) {
            if (FittingDetailsButtonClick != null) {
                FittingDetailsButtonClick(this, new Plugin.EventArgs<int>(e.Value));
            }
        }

        private void LegendPanel_LegendLineClick(object sender, Plugin.EventArgs<int> e) {
            if (LegendLineClick != null) {
                LegendLineClick(this, new Plugin.EventArgs<int>(e.Value));
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
    }
}
