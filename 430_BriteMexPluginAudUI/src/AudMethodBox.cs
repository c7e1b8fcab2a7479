/*
 * Shows the current tone audiogram method on a button. Pressing the button opens a context menu of
 * methods, and picking one raises the audiometry-method command with that method as its argument.
 * The two UpdateControl overloads are the only way state comes in: the measurement sets the
 * displayed method and one enable flag, and the configuration sets the other flag. The button is
 * enabled only while both flags are true, so the two overloads can be called in either order.
 */
namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class AudMethodBox : UserViewBox {
        private ToneAudiogramType toneAudiogramType = default(ToneAudiogramType);
        private IContainer components = null;
        private GroupBox methodGroupBox;
        private UserViewBoxButton methodButton;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem standardItem;
        private ToolStripMenuItem screeningItem;
        private ToolStripMenuItem playAudiometryItem;
        private ToolStripMenuItem vraItem;
        private ToolStripMenuItem abrEhlItem;
        private ToolStripMenuItem assrEhlItem;
        private ToolStripMenuItem bekesyItem;
        private ToolStripMenuItem autoHwItem;
        private ToolStripMenuItem autoScreeningItem;
        private ToolStripMenuItem undefinedItem;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripMenuItem cancelItem;
        /// <summary>
        /// Each flag is written by only one UpdateControl overload. Both start true, so until each
        /// overload has run, the button's enabled state depends only on the other one.
        /// </summary>
        private bool enabledByConfig = true;
        private bool enabledByMeasurementData = true;

        public AudMethodBox() {
            InitializeComponent();
            type_ = BoxType.AudMethodBox;
            priority_ = 6;
            // Must follow InitializeComponent, because it writes to menu items that
            // InitializeComponent creates, replacing the text they got from resources.
            SetupTexts();
        }

        internal ToneAudiogramType ToneAudiogramType {
            get {
                return toneAudiogramType;
            }
            // Keeps the button caption in step with the stored method, so every assignment,
            // including the one in UpdateControl, updates the display.
            set {
                toneAudiogramType = value;
                methodButton.Text = EnumUtil.ToneAudiogramTypeToString(value);
            }
        }

        #region UserControl methods
        /// <summary>
        /// Labels each method item through the same EnumUtil conversion the button caption uses, so
        /// a menu entry reads exactly like the caption it produces.
        /// </summary>
        private void SetupTexts() {
            this.standardItem.Text = EnumUtil.ToneAudiogramTypeToString(ToneAudiogramType.Standard);
            this.screeningItem.Text = EnumUtil.ToneAudiogramTypeToString(ToneAudiogramType.Screening);
            this.playAudiometryItem.Text = EnumUtil.ToneAudiogramTypeToString(ToneAudiogramType.PlayAudiometry);
            this.vraItem.Text = EnumUtil.ToneAudiogramTypeToString(ToneAudiogramType.VisualReinforcementAudiometry);
            this.abrEhlItem.Text = EnumUtil.ToneAudiogramTypeToString(ToneAudiogramType.ABR);
            this.assrEhlItem.Text = EnumUtil.ToneAudiogramTypeToString(ToneAudiogramType.ASSR);
            this.bekesyItem.Text = EnumUtil.ToneAudiogramTypeToString(ToneAudiogramType.Bekesy);
            this.autoHwItem.Text = EnumUtil.ToneAudiogramTypeToString(ToneAudiogramType.HohnerHwTest);
            this.autoScreeningItem.Text = EnumUtil.ToneAudiogramTypeToString(ToneAudiogramType.AutomaticScreening);
            this.undefinedItem.Text = AudStringResources.Undefined;
            this.cancelItem.Text = AudStringResources.Cancel;
        }
        #endregion UserControl methods

        #region instance methods
        /// <summary>
        /// Converts the click point from button coordinates to screen coordinates, so the menu
        /// opens under the cursor and not at the button's corner.
        /// </summary>
        private void methodButton_MouseDown(object sender, MouseEventArgs e) {
            System.Drawing.Point mousePos = methodButton.PointToScreen(e.Location);
            contextMenuStrip.Show(mousePos);
        }

        private void menuItem_Click(object sender, EventArgs e) {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            // cancelItem is the one item wired here without a Tag, so choosing it only closes the
            // menu and raises no command.
            if(menuItem.Tag == null) {
                return;
            }
            // The Tag holds the ToneAudiogramType set in InitializeComponent, so it is passed on
            // unchanged as the command argument.
            this.OnCommand(ReflectedCommandNames.AudMethodCommand, menuItem.Tag);
        }

        #endregion instance methods

        #region AbstractStimulusBox methods
        public override void UpdateControl(IAudioMeasurement measData) {
            // When the measurement decides its method automatically, manual choice is switched
            // off, whatever the connection state.
            enabledByMeasurementData = !measData.DefineAudMethodAutomatically;
            methodButton.Enabled = enabledByConfig && enabledByMeasurementData;
            // The displayed method is always recomputed from the measurement, even while the
            // button is disabled.
            ToneAudiogramType type = measData.CalculateAudMethod();
            ToneAudiogramType = type;
        }

        public override void UpdateControl(IConfiguration config) {
            // Manual selection needs an opened port; any other connection state disables the
            // button.
            enabledByConfig = config.RuntimeState.ConnectionState == ConnectionState.PortOpened;
            methodButton.Enabled = enabledByConfig && enabledByMeasurementData;
        }

        protected override void onMouseEntering(object sender, EventArgs e) {
            base.onMouseEntering(sender, e);
        }

        protected override void onMouseLeaving(object sender, EventArgs e) {
            base.onMouseLeaving(sender, e);
        }
        #endregion AbstractStimulusBox methods

        #region Component Designer generated code
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AudMethodBox));
            contextMenuStrip = new ContextMenuStrip(components);
            standardItem = new ToolStripMenuItem();
            screeningItem = new ToolStripMenuItem();
            playAudiometryItem = new ToolStripMenuItem();
            vraItem = new ToolStripMenuItem();
            abrEhlItem = new ToolStripMenuItem();
            assrEhlItem = new ToolStripMenuItem();
            bekesyItem = new ToolStripMenuItem();
            autoHwItem = new ToolStripMenuItem();
            autoScreeningItem = new ToolStripMenuItem();
            undefinedItem = new ToolStripMenuItem();
            toolStripSeparator = new ToolStripSeparator();
            cancelItem = new ToolStripMenuItem();
            methodGroupBox = new GroupBox();
            methodButton = new UserViewBoxButton();
            contextMenuStrip.SuspendLayout();
            methodGroupBox.SuspendLayout();
            base.SuspendLayout();
            contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            standardItem,
            screeningItem,
            playAudiometryItem,
            vraItem,
            abrEhlItem,
            assrEhlItem,
            bekesyItem,
            autoHwItem,
            autoScreeningItem,
            undefinedItem,
            toolStripSeparator,
            cancelItem});
            contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(contextMenuStrip, "contextMenuStrip");
            standardItem.Name = "standardItem";
            resources.ApplyResources(standardItem, "standardItem");
            standardItem.Tag = ToneAudiogramType.Standard;
            standardItem.Click += new EventHandler(menuItem_Click);
            screeningItem.Name = "screeningItem";
            resources.ApplyResources(screeningItem, "screeningItem");
            screeningItem.Tag = ToneAudiogramType.Screening;
            screeningItem.Click += new EventHandler(menuItem_Click);
            playAudiometryItem.Name = "playAudiometryItem";
            resources.ApplyResources(playAudiometryItem, "playAudiometryItem");
            playAudiometryItem.Tag = ToneAudiogramType.PlayAudiometry;
            playAudiometryItem.Click += new EventHandler(menuItem_Click);
            vraItem.Name = "vraItem";
            resources.ApplyResources(vraItem, "vraItem");
            vraItem.Tag = ToneAudiogramType.VisualReinforcementAudiometry;
            vraItem.Click += new EventHandler(menuItem_Click);
            abrEhlItem.Name = "abrEhlItem";
            resources.ApplyResources(abrEhlItem, "abrEhlItem");
            abrEhlItem.Tag = ToneAudiogramType.ABR;
            abrEhlItem.Click += new EventHandler(menuItem_Click);
            assrEhlItem.Name = "assrEhlItem";
            resources.ApplyResources(assrEhlItem, "assrEhlItem");
            assrEhlItem.Tag = ToneAudiogramType.ASSR;
            assrEhlItem.Click += new EventHandler(menuItem_Click);
            bekesyItem.Name = "bekesyItem";
            resources.ApplyResources(bekesyItem, "bekesyItem");
            bekesyItem.Tag = ToneAudiogramType.Bekesy;
            bekesyItem.Click += new EventHandler(menuItem_Click);
            autoHwItem.Name = "autoHwItem";
            resources.ApplyResources(autoHwItem, "autoHwItem");
            autoHwItem.Tag = ToneAudiogramType.HohnerHwTest;
            autoHwItem.Click += new EventHandler(menuItem_Click);
            autoScreeningItem.Name = "autoScreeningItem";
            resources.ApplyResources(autoScreeningItem, "autoScreeningItem");
            autoScreeningItem.Tag = ToneAudiogramType.AutomaticScreening;
            autoScreeningItem.Click += new EventHandler(menuItem_Click);
            undefinedItem.Name = "undefinedItem";
            resources.ApplyResources(undefinedItem, "undefinedItem");
            undefinedItem.Tag = ToneAudiogramType.Undefined;
            undefinedItem.Click += new EventHandler(menuItem_Click);
            toolStripSeparator.Name = "toolStripSeparator";
            resources.ApplyResources(toolStripSeparator, "toolStripSeparator");
            cancelItem.Name = "cancelItem";
            resources.ApplyResources(cancelItem, "cancelItem");
            cancelItem.Click += new EventHandler(menuItem_Click);
            methodGroupBox.BackColor = System.Drawing.Color.Transparent;
            methodGroupBox.Controls.Add(methodButton);
            resources.ApplyResources(methodGroupBox, "methodGroupBox");
            methodGroupBox.Name = "methodGroupBox";
            methodGroupBox.TabStop = false;
            methodButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(methodButton, "methodButton");
            methodButton.Name = "methodButton";
            methodButton.Tag = "StoreMaskingThresholdCommand";
            methodButton.UseVisualStyleBackColor = true;
            methodButton.MouseDown += new MouseEventHandler(methodButton_MouseDown);
            methodButton.MouseEnter += new EventHandler(onMouseEntering);
            methodButton.MouseLeave += new EventHandler(onMouseLeaving);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(methodGroupBox);
            base.Name = "AudMethodBox";
            base.Tag = "StoreMaskingThresholdCommand";
            contextMenuStrip.ResumeLayout(false);
            methodGroupBox.ResumeLayout(false);
            base.ResumeLayout(false);
        }
        #endregion Component Designer generated code
    }
}
