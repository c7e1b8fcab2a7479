using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Utility;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.DataTypes;


namespace BriteMex.Plugin.Rem.UI.ComponentTools {
    /// <summary>
    /// Base for one legend row: curve number checkbox, snapshot swatch, description label, and a
    /// right-docked panel holding the comment and fitting-details buttons and the fitting-mode
    /// icon.
    /// </summary>
    public abstract class LegendLineBase : BriteMex.MeasureControl.MeasureFormControl {
        internal const BorderStyle controlBorderStyle = BorderStyle.FixedSingle;
        private bool highlighted = false;
        internal int curveIndex = 0;
        private bool mostRecent = false;
        private bool snapshotMode = false;
        private Types.FittingMode fittingMode = Types.FittingMode.NoFittingApplied;
        protected bool fittingModeMixed = false;
        private string comment;
        private bool commentReadOnlyState = false;
        private ContextMenuStrip contextMenuStrip;
        /// <summary>
        /// Set while LegendLine_EnabledChanged runs, because that handler assigns base.Enabled
        /// itself and would otherwise re-enter.
        /// </summary>
        private bool enabledStateChangeInProgress = false;        

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.CheckBox selectedCheckBox;
        internal System.Windows.Forms.PictureBox snapshotPictureBox;
        internal System.Windows.Forms.Label legendLabel;
        internal System.Windows.Forms.Button commentButton;
        internal System.Windows.Forms.Button fittingDetailsButton;
        internal System.Windows.Forms.ToolTip fittingDetailsToolTip;
        internal System.Windows.Forms.PictureBox pictureBoxFittingMode;
        internal System.Windows.Forms.Panel panelRight;

        public event EventHandler<EventArgs<int>> CommentButtonClick;

        public event EventHandler<EventArgs<int>> FittingDetailsButtonClick;

        public virtual event EventHandler<EventArgsId<int>> CurveSelectionChanged;

        public event EventHandler<EventArgs<int>> LegendLineClick;

        // made internal so derived field can use this
        internal int controlSpacing = 5;

        private ToolTip commentToolTip = new ToolTip();
        private ToolTip descriptionToolTip = new ToolTip();               

        internal Color legendColor = SystemColors.Control;

        /// <summary>
        /// Create new legend line control
        /// </summary>
        public LegendLineBase() {
            //ControlStyles for linebase legend
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // Runs before any handler is wired below, since every wiring line dereferences a child
            // control created here.
            InitializeComponent();
            // We always want a legend to initialize itself when the enabled
            // property changes.
            this.EnabledChanged += new EventHandler(LegendLine_EnabledChanged);
            // Override some of the events exposed by the button and pass these msgs to
            // our button.
            commentButton.Click += new EventHandler(commentButton_Click);
            fittingDetailsButton.Click += new EventHandler(fittingDetailsButton_Click);
            selectedCheckBox.Click += new EventHandler(selectedCheckBox_Click);
            //Use to recolor checkbox text when back color changes
            selectedCheckBox.BackColorChanged += new EventHandler(selectedCheckBox_BackColorChanged);
            //Sets the legend label width on startup and after resizing the control
            this.SizeChanged += new EventHandler(LegendLineBase_SizeChanged);
            //Use MouseLeave as well in order to get the leave event to fire.
            commentButton.Leave += new EventHandler(commentButton_Leave);
            // Both events reactivate the comment tooltip that a click deactivates, whether the
            // button loses focus or only the pointer leaves.
            commentButton.MouseLeave += new EventHandler(commentButton_Leave);

            //to show tooltip for fitting modes
            fittingDetailsToolTip.SetToolTip(this.fittingDetailsButton, StringResource.strShowFittingDetailsForThisCurve);

            // The icon stays hidden until FittingMode is set to something other than
            // NoFittingApplied.
            pictureBoxFittingMode.Visible = false;
        }

        // If another control takes focus, change this comments tool tip back to active
        private void commentButton_Leave(object sender, EventArgs e) {
            commentToolTip.Active = true;
        }

        /// <summary>
        /// Handle all paint event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e) {
            string addedText = mostRecent ? StringResource.strMostRecentCurveText : string.Empty;
            //if most recent curve is true, label ending in new line
            string descriptionNewLine = mostRecent ? System.Environment.NewLine : string.Empty;

            // The full description goes into the tooltip only when the measured text is wider than
            // the label minus 2 px. For example, 250 px of text in a 240 px label shows it; 200 px
            // does not.
            if (e.Graphics.MeasureString(legendLabel.Text, legendLabel.Font).Width > (legendLabel.Width - 2)) {
                descriptionToolTip.SetToolTip(this.legendLabel, legendLabel.Text + descriptionNewLine + addedText);
            }
            else {
                // When the text fits, the tooltip carries only the most-recent note, which is
                // empty for other curves.
                descriptionToolTip.SetToolTip(this.legendLabel, addedText);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Called by the derived classes. This method is not abstract because it needed some implementation.
        /// This method initializes the control styles and the tool tips.
        /// </summary>
        internal void Initialize() {
            // Call once per instance. Each call adds another Enter/Leave handler and another
            // MouseDown handler per child.
            SetControlStyles();
            // Delays are in milliseconds.
            commentToolTip.AutoPopDelay = 5000;
            commentToolTip.InitialDelay = 1000;
            commentToolTip.ReshowDelay = 500;
            // if "the comment button" is MouseOver on ToolTip will display.
            commentToolTip.SetToolTip(this.commentButton, StringResource.strAddComments);
            //Description tooltip settings
            descriptionToolTip.AutoPopDelay = 10000;
            descriptionToolTip.InitialDelay = 250;
            descriptionToolTip.ReshowDelay = 250;
        }

        /// <summary>
        /// Apply control styles to the intenals, commentButton, the fitting details button, the checkBoxSelector, and the labels.
        /// </summary>
        private void SetControlStyles() {
            //add event so highlighting works
            this.Enter += new EventHandler(LegendLineBase_Enter);
            // The loop covers direct children only: panelRight, legendLabel, snapshotPictureBox
            // and selectedCheckBox. The buttons inside panelRight keep their TabStop and get no
            // MouseDown handler.
            this.Leave += new EventHandler(LegendLineBase_Leave);

            // The Label check is an exact type match, so classes derived from Label keep their own
            // margins.
            foreach (Control ctrl in Controls) {
                // Because we handle selection of the click action on mouse down in the
                // mouse down event of the control we don't want the control
                // taking focus when mouse goes down, since we can't take focus
                // unless we are clicked with the mouse.
                ctrl.TabStop = false;
                // MouseDown event does the same thing for all controls
                ctrl.MouseDown += new MouseEventHandler(ctrl_MouseDown);
                // Set canned margins for the labels
                if (ctrl.GetType() == typeof(Label)) {

                    ((Label)ctrl).Margin = new Padding(2);
                }
            }
        }

        /// <summary>
        /// Raise click event when control is entered
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LegendLineBase_Enter(object sender, EventArgs e) {
            // Entering by keyboard selects the row as a mouse click would.
            RaiseClickEvent();
            Highlighted = true;
        }

        /// <summary>
        /// Raise click event of legend line and highlights
        /// </summary>
        private void RaiseClickEvent() {
            if (LegendLineClick != null) {
                LegendLineClick(this, new EventArgs<int>(curveIndex));
            }
            Highlighted = true;
        }               

        private void SetHighlighted(bool highlighted) {
            // A new Font is built from the current one with only the style changed, so family and
            // size carry over.
            if (highlighted) {
                selectedCheckBox.Font = new System.Drawing.Font(selectedCheckBox.Font, FontStyle.Bold);
            }
            else {
                selectedCheckBox.Font = new System.Drawing.Font(selectedCheckBox.Font, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Unhilights control on leave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LegendLineBase_Leave(object sender, EventArgs e) {
            Highlighted = false;
        }

        /// <summary>
        /// Pass mouse msgs on button just in case we mouse up on a non-focused control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrl_MouseDown(object sender, MouseEventArgs e) {
            // A right button press only opens the context menu; it does not select or highlight
            // the row.
            if (e.Button != MouseButtons.Right) {
                RaiseClickEvent();
            }

        }

        /// <summary>
        /// whenever the enabled state changes for this control, call this method to add or
        /// remove the contextMenuStrip
        /// </summary>
        private void AddContextMenuStrip(bool enable) {
            // Direct children only. Buttons are skipped, but panelRight is a Panel, so a right
            // click on its free area still shows the menu.
            foreach (Control ctrl in Controls) {
                if (enable) {
                    if (ctrl.GetType() != typeof(Button)) {
                        ctrl.ContextMenuStrip = contextMenuStrip;
                    }
                }
                else {
                    ctrl.ContextMenuStrip = null;
                }
            }
        }

        protected virtual void UpdateLegendColor() {
            // A checked row takes the curve color. An unchecked row blends into its parent, so
            // Parent must be set before this runs.
            if (selectedCheckBox.Checked) {
                BackColor = legendColor;
            }
            else {
                BackColor = Parent.BackColor;
            }
            // In snapshot mode the swatch matches the row background and the snapshot image
            // carries the color. Otherwise the swatch itself shows the curve color.
            if (snapshotMode) {
                snapshotPictureBox.BackColor = BackColor;
            }
            else {
                snapshotPictureBox.BackColor = legendColor;
            }
        }

        protected Image GetSnapshotImage(bool snapshotMode) {
            // Outside snapshot mode the image is cleared to null.
            if (!snapshotMode) return null;
            return SnapshotImage.GetSnapshotImage(this.legendColor, this.selectedCheckBox.Checked);
        }

        public bool ShowFittingDetailsButton {
            get {
                // Visible reads false while any parent is hidden, so this can differ from the last
                // value set.
                return fittingDetailsButton.Visible;
            }
            set {
                fittingDetailsButton.Visible = value;
            }
        }

        /// <summary>
        /// Gets or Sets the control highlight state; this is used to highlight the active legend item.
        /// It shows the curve number in bold based on the highlighted state.
        /// </summary>
        public bool Highlighted {
            get {
                return highlighted;
            }
            set {
                // The font is rebuilt only on a real change. The repaint of the comment button
                // still runs on every false.
                if (value != highlighted) {
                    SetHighlighted(value);
                }

                if (!value) {
                    commentButton.Update();
                }

                highlighted = value;
            }
        }

        /// <summary>
        /// Gets or Sets the Curve Id to be associated with the check box next to the user defined legend text.
        /// Should always be index + 1 to differentiate the curve number from the button's indice and keep with
        /// legacy code that used 1 based indexing for curve selector numbers
        /// </summary>
        public virtual int CurveIndex {
            get {
                return curveIndex;
            }
            set {
                curveIndex = value;
                // The index is 0-based and the checkbox shows it 1-based: index 2 displays "3".
                selectedCheckBox.Text = (curveIndex + 1).ToString();
            }
        }

        /// <summary>
        /// Gets or Sets the text to appear in the legend item's legend label
        /// </summary>
        public string LegendText {
            get {
                // Trim removes the padding space added by the setter. It also removes any leading
                // or trailing whitespace the caller supplied.
                return legendLabel.Text.Trim();
            }
            set {
                //Added space before the start of text to make it look better
                // and easier to view
                legendLabel.Text = " " + value;
            }
        }

        /// <summary>
        /// Gets or Sets if the control holds a curve that has just been added.
        /// </summary>
        public bool MostRecent {
            get {
                return mostRecent;
            }
            set {
                mostRecent = value;
                if (mostRecent) {
                    legendLabel.Font = new Font(legendLabel.Font, legendLabel.Font.Style | FontStyle.Bold);
                }
                else {
                    // FontStyle.Regular is zero, so this clears every style bit, not only Bold.
                    legendLabel.Font = new Font(legendLabel.Font, legendLabel.Font.Style & FontStyle.Regular);
                }
                // Update forces the repaint now, so the bold change is visible without waiting for
                // the message loop.
                Invalidate();
                Update();
            }
        }

        /// <summary>
        /// Gets or Sets the VisibleCheck for the legend item.
        /// </summary>
        public virtual bool Selected {
            get {
                return selectedCheckBox.Checked;
            }
            set {
                selectedCheckBox.Checked = value;
                //set image on change
                snapshotPictureBox.Image = GetSnapshotImage(snapshotMode);
                UpdateLegendColor();
            }
        }

        public virtual Color LegendColor {
            get {
                return legendColor;
            }

            set {
                this.legendColor = value;
                UpdateLegendColor();
            }

        }

        public virtual bool SnapshotMode {
            get {
                return snapshotMode;
            }

            set {
                snapshotMode = value;
                snapshotPictureBox.Image = GetSnapshotImage(value);
                UpdateLegendColor();
            }
        }

        /// <summary>
        /// Gets or Sets the fitting mode.  This will set the fitting details icon if not NoFittingApplied mode
        /// </summary>
        public Types.FittingMode FittingMode {
            get {
                return fittingMode;
            }
            set {
                fittingMode = value;
                if (value == Types.FittingMode.NoFittingApplied) {
                    pictureBoxFittingMode.Visible = false;
                }
                else {
                    // Every mode other than NoFittingApplied shows the same image and tooltip.
                    pictureBoxFittingMode.Image = RecdImage.GetRecdImage();
                    this.fittingDetailsToolTip.SetToolTip(this.pictureBoxFittingMode, StringResource.strCBFMeasurement);
                    pictureBoxFittingMode.Visible = true;
                }
            }
        }

        /// <summary>
        /// set to true if mixed fitting mode.  Is always reset back to false when curve number selection changes
        /// </summary>
        public virtual bool FittingModeMixed {
            get {
                return false;
            }
            set {
                this.fittingModeMixed = value;
            }
        }

        /// <summary>
        /// Gets or sets the Comment.  If there is a comment, the tooltip that appears for the comment button will indicate
        /// that a comment exists.  Either way the Comments will appear in the body of the tootlip.
        /// </summary>
        public string Comment {
            get {
                return comment;
            }
            set {
                comment = value;
                // Only an exact empty string restores the plain "add comments" tip. Null is not
                // equal to string.Empty and takes the balloon branch.
                if (comment != string.Empty) {
                    commentToolTip.IsBalloon = true;
                    commentToolTip.ToolTipTitle = StringResource.strComments;
                    commentToolTip.SetToolTip(this.commentButton, comment);
                }
                else {
                    commentToolTip.IsBalloon = false;
                    commentToolTip.ToolTipTitle = string.Empty;
                    commentToolTip.SetToolTip(this.commentButton, StringResource.strAddComments);
                }
            }
        }

        /// <summary>
        /// Gets or Sets whether the comments state is locked.
        /// </summary>
        public bool CommentReadOnlyState {
            get {
                return commentReadOnlyState;
            }
            set {
                this.commentReadOnlyState = value;
            }
        }

        /// <summary>
        /// Gets or Sets the RightClickMenu for this class.  (can be overridden by contained curve selector if
        /// that control has its own RightClickMenu set on it)  Set to ContextMenuStrip.
        /// </summary>
        public ContextMenuStrip RightClickMenu {
            get {
                return contextMenuStrip;
            }
            set {
                contextMenuStrip = value;
                //If the control isn't visible or is already enabled, we want
                //to add the context menu to it.
                AddContextMenuStrip(base.Enabled);
            }
        }

        /// <summary>
        /// Requires that derived classes call base to fire off the event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal virtual void selectedCheckBox_Click(object sender, EventArgs e) {
            if (CurveSelectionChanged != null) {
                // AutoCheck is false, so the click has not toggled Checked. The event carries the
                // requested state (!Checked), and a subscriber must set Selected to apply it.
                CurveSelectionChanged(this, new EventArgsId<int>(curveIndex, !selectedCheckBox.Checked));
            }
        }

        /// <summary>
        /// Change the color and reset the state when the enabled state changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LegendLine_EnabledChanged(object sender, EventArgs e) {
            if (enabledStateChangeInProgress) return;

            bool enableCntrls = false;
            enabledStateChangeInProgress = true;

            // On disable, snapshot mode is turned off before the children are updated.
            if (!base.Enabled) {
                // If it is snapshot and we disable then set it back to normal.
                SnapshotMode = false;
                // Hide the line always since it's not enabled.
                enableCntrls = base.Enabled;
                // Unconditionally turn ourselves back on since the only way to
                // adjust the state of the controls to make ourselves disabled
                // is through this this method.  Not this allows us to be hovered
                // over but not raise click events on non-enabled legend lines.
                base.Enabled = true;
            }
            else {
                enableCntrls = base.Enabled;
            }

            // Any enabled change hides the fitting icon. FittingMode must be set again afterwards
            // to show it.
            pictureBoxFittingMode.Visible = false;

            // Check all child conrols for enabled state.
            foreach (Control ctrl in Controls) {
                // Unlike AddContextMenuStrip, this also attaches the menu to Button children that
                // are direct children.
                ctrl.Enabled = enableCntrls;
                if (ctrl.Enabled) {
                    // For ativecards need to make sure that when added we update the context menu strip
                    ctrl.ContextMenuStrip = contextMenuStrip;
                }
                else {
                    ctrl.ContextMenuStrip = null;
                }
                // Only the checkbox selector visibility follows the enabled state.
                if (ctrl.GetType() == typeof(CheckBox)) {
                    // Exact type match: only the selector checkbox is hidden and shown. The label
                    // and swatch stay visible while disabled.
                    ctrl.Visible = enableCntrls;
                }
                // Set the border state on the legend.  We set the windows
                // color for background.
                if ((ctrl.GetType() == typeof(Label)) && (ctrl.Enabled == false)) {
                    ((Label)ctrl).BorderStyle = BorderStyle.None;
                    // Only disabled labels are restyled here. Enabling again does not change their
                    // border or color.
                    ctrl.BackColor = SystemColors.Window;
                }
            }

            // We need to reset the checkbox state.
            selectedCheckBox.TabStop = enableCntrls;
            commentButton.TabStop = enableCntrls;
            // The guard flag keeps this assignment, and the earlier one, from running this handler
            // again.
            base.Enabled = enableCntrls;
            enabledStateChangeInProgress = false;
        }

        /// <summary>
        /// Raises the comment button click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commentButton_Click(object sender, EventArgs e) {
            // The comment tooltip stays off after the click until the button loses focus or the
            // pointer leaves it.
            commentToolTip.Active = false;
            if (CommentButtonClick != null) {
                CommentButtonClick(this, new EventArgs<int>(curveIndex));
            }
        }

        /// <summary>
        /// Raises fitting details button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fittingDetailsButton_Click(object sender, EventArgs e) {
            // This deactivates the comment tooltip, not the fitting-details tooltip.
            commentToolTip.Active = false;
            if (FittingDetailsButtonClick != null) {
                FittingDetailsButtonClick(this, new EventArgs<int>(curveIndex));
            }
        }

        /// <summary>
        /// The background color changes when the selectedCheckBox is checked so do the same thing with
        /// the text color.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectedCheckBox_BackColorChanged(object sender, EventArgs e) {
            // The text switches between black and white to stay readable on the new background.
            selectedCheckBox.ForeColor = Utility.Coloring.GetBlackOrWhite(selectedCheckBox.BackColor);
        }

        /// <summary>
        /// Make legend aware of margin and panel and set label width on startup and resize
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LegendLineBase_SizeChanged(object sender, EventArgs e) {
            // The label stretches up to the right panel minus the spacing. At the designer size,
            // 590 - 5 - 104 = 481 px.
            legendLabel.Width = panelRight.Left - controlSpacing - legendLabel.Left;
        }

        private void fittingDetailsButton_MouseLeave(object sender, EventArgs e) {
            this.fittingDetailsToolTip.Active = false;
        }

        private void fittingDetailsButton_MouseHover(object sender, EventArgs e) {
            this.fittingDetailsToolTip.Active = true;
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

        internal void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LegendLineBase));
            this.selectedCheckBox = new System.Windows.Forms.CheckBox();
            this.snapshotPictureBox = new System.Windows.Forms.PictureBox();
            this.legendLabel = new System.Windows.Forms.Label();
            this.commentButton = new System.Windows.Forms.Button();
            this.fittingDetailsButton = new System.Windows.Forms.Button();
            this.fittingDetailsToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBoxFittingMode = new System.Windows.Forms.PictureBox();
            this.panelRight = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.snapshotPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFittingMode)).BeginInit();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // selectedCheckBox
            // 
            this.selectedCheckBox.AutoCheck = false;
            this.selectedCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.selectedCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectedCheckBox.Location = new System.Drawing.Point(46, 5);
            this.selectedCheckBox.Name = "selectedCheckBox";
            this.selectedCheckBox.Size = new System.Drawing.Size(32, 17);
            this.selectedCheckBox.TabIndex = 1;
            this.selectedCheckBox.Text = "1";
            this.selectedCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.selectedCheckBox.UseVisualStyleBackColor = true;
            // 
            // snapshotPictureBox
            // 
            this.snapshotPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("snapshotPictureBox.InitialImage")));
            this.snapshotPictureBox.Location = new System.Drawing.Point(72, 4);
            this.snapshotPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.snapshotPictureBox.Name = "snapshotPictureBox";
            this.snapshotPictureBox.Size = new System.Drawing.Size(16, 16);
            this.snapshotPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.snapshotPictureBox.TabIndex = 2;
            this.snapshotPictureBox.TabStop = false;
            // 
            // legendLabel
            // 
            this.legendLabel.AutoEllipsis = true;
            this.legendLabel.BackColor = System.Drawing.SystemColors.Window;
            this.legendLabel.Location = new System.Drawing.Point(104, 3);
            this.legendLabel.Margin = new System.Windows.Forms.Padding(10, 2, 3, 2);
            this.legendLabel.Name = "legendLabel";
            this.legendLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.legendLabel.Size = new System.Drawing.Size(240, 18);
            this.legendLabel.TabIndex = 80;
            this.legendLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // commentButton
            // 
            this.commentButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.commentButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commentButton.Image = StringResource.Comments;
            this.commentButton.Location = new System.Drawing.Point(58, 2);
            this.commentButton.Margin = new System.Windows.Forms.Padding(0);
            this.commentButton.Name = "commentButton";
            this.commentButton.Size = new System.Drawing.Size(24, 20);
            this.commentButton.TabIndex = 100;
            this.commentButton.UseVisualStyleBackColor = true;
            // 
            // fittingDetailsButton
            // 
            this.fittingDetailsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fittingDetailsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fittingDetailsButton.Image = StringResource.FittingDetails;
            this.fittingDetailsButton.Location = new System.Drawing.Point(29, 2);
            this.fittingDetailsButton.Margin = new System.Windows.Forms.Padding(0);
            this.fittingDetailsButton.Name = "fittingDetailsButton";
            this.fittingDetailsButton.Size = new System.Drawing.Size(24, 20);
            this.fittingDetailsButton.TabIndex = 101;
            this.fittingDetailsButton.UseVisualStyleBackColor = true;
            this.fittingDetailsButton.Visible = false;
            this.fittingDetailsButton.MouseLeave += new System.EventHandler(this.fittingDetailsButton_MouseLeave);
            this.fittingDetailsButton.MouseHover += new System.EventHandler(this.fittingDetailsButton_MouseHover);
            // 
            // fittingDetailsToolTip
            // 
            this.fittingDetailsToolTip.ShowAlways = true;
            // 
            // pictureBoxFittingMode
            // 
            this.pictureBoxFittingMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxFittingMode.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxFittingMode.Name = "pictureBoxFittingMode";
            this.pictureBoxFittingMode.Size = new System.Drawing.Size(24, 20);
            this.pictureBoxFittingMode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxFittingMode.TabIndex = 102;
            this.pictureBoxFittingMode.TabStop = false;
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.pictureBoxFittingMode);
            this.panelRight.Controls.Add(this.fittingDetailsButton);
            this.panelRight.Controls.Add(this.commentButton);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelRight.Location = new System.Drawing.Point(590, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(85, 23);
            this.panelRight.TabIndex = 103;
            // 
            // LegendLineBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.legendLabel);
            this.Controls.Add(this.snapshotPictureBox);
            this.Controls.Add(this.selectedCheckBox);
            this.Name = "LegendLineBase";
            this.Size = new System.Drawing.Size(675, 23);
            ((System.ComponentModel.ISupportInitialize)(this.snapshotPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFittingMode)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

}
