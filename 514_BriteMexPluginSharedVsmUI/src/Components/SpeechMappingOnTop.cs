/*
 * Shows a top-most tool window that hosts a graph control borrowed from a ControlHandler, placed
 * below a toolbar and resized to the graph's aspect ratio on every paint. Toolbar clicks are
 * routed by the button's Tag string to public events that the owning code subscribes to. The panel
 * button instead shows a separately assigned ControlPanel form under the button, raising Connect
 * first while Connected is false. Dispose hands the graph control back through ReleaseControl and
 * closes and disposes any assigned panel. ShowForm shows the window and then raises
 * onTopModeMainWindowDisplayedEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using BriteMex.MeasureControl;
using BriteMex.Utility;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
    public class SpeechMappingOnTop : MeasureForm
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The IGraphView <see cref="Form"/> that will be embedded into this Form class.
        /// </summary>
        private System.Windows.Forms.Control graphView;
        /// <summary>
        /// Source of the hosted graph control: BorrowControl in the constructor is paired with
        /// ReleaseControl in Dispose.
        /// </summary>
        private ControlHandler iGraphViewControlHandler;

        /// <summary>
        /// Important: Use this member only to access the methods and properties of the IGraphView.
        /// Do not dispose or destroy it.
        /// </summary>
        public IGraphView iGraphView;
        private const int containerInnerMargin = 0;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Toolbar bottom at construction time, used as the vertical offset in ResizeGraphView.
        /// </summary>
        private int TopMargin;
        private BriteMex.Utility.ToolStripEx toolBar1;
        internal System.Windows.Forms.ToolStripButton resetToolBarButton;
        internal System.Windows.Forms.ToolStripButton measurementEarToolBarButton;
        internal System.Windows.Forms.ToolStripButton overlayToolBarButton;
        internal System.Windows.Forms.ToolStripButton hlSplToolBarButton;
        internal System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        internal System.Windows.Forms.ToolStripButton viewLeftToolBarButton;
        internal System.Windows.Forms.ToolStripButton viewBothToolBarButton;
        internal System.Windows.Forms.ToolStripButton viewRightToolBarButton;
        internal System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        internal System.Windows.Forms.ToolStripDropDownButton controlPanelToolBarButton;
        internal System.Windows.Forms.ToolStripButton restoreNormalViewToolBarButton;
        internal System.Windows.Forms.ToolStripButton deviceSelectionToolbarButton;

        private string helpNamespace;
        private string helpKeyword;
        /// <summary>
        /// Read only by ShowControlPanel; nothing in this class sets it except the Connected
        /// setter.
        /// </summary>
        private bool connected;
        /// <summary>
        /// Assigned only through the ControlPanel property; ShowControlPanel dereferences it, so it
        /// must be set before the panel button is used.
        /// </summary>
        private Form controlPanel;

        public event EventHandler onTopModeMainWindowDisplayedEvent;


        public SpeechMappingOnTop(ControlHandler controlHandler)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            iGraphViewControlHandler = controlHandler;
            // The borrowed control must be handed back through the same handler, which Dispose
            // does.
            graphView = iGraphViewControlHandler.BorrowControl();
            // Reference the Control object as an IGraphView object to be accessible for typed calls
            iGraphView = (IGraphView)graphView;

            // Docking is turned off so that the explicit Size set by ResizeGraphView is kept, and
            // the top-left anchor keeps it from stretching when the form resizes.
            graphView.Dock = DockStyle.None;
            graphView.Anchor = AnchorStyles.Left | AnchorStyles.Top;

            // Read after InitializeComponent, once the toolbar has been created and laid out.
            TopMargin = toolBar1.Bottom;
            graphView.Top = TopMargin + 10;

            BackColor = SystemColors.Window;
            Controls.Add(graphView);
            graphView.Location = new System.Drawing.Point(0, 30);

            // Needs iGraphView assigned above, since sizing calls its conversion methods.
            ResizeGraphView();

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            // Resize only invalidates; the resulting Paint calls ResizeGraphView, so every resize
            // re-fits the graph.
            Resize += new EventHandler(SpeechMappingOnTop_Resize);
            Paint += new PaintEventHandler(SpeechMappingOnTop_Paint);
            HelpRequested += new HelpEventHandler(SpeechMappingOnTop_HelpRequested);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Resize -= new EventHandler(SpeechMappingOnTop_Resize);
                Paint -= new PaintEventHandler(SpeechMappingOnTop_Paint);

                // Returns the graph control to its handler before the form and its child controls
                // are disposed by the base call.
                iGraphViewControlHandler.ReleaseControl();

                // A panel assigned through ControlPanel is owned by this form, so it is closed and
                // disposed here.
                if (controlPanel != null)
                {
                    controlPanel.Close();
                    controlPanel.Dispose();
                    controlPanel = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }

                System.GC.Collect();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpeechMappingOnTop));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolBar1 = new BriteMex.Utility.ToolStripEx();
            this.resetToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.measurementEarToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.overlayToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.hlSplToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.viewLeftToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.viewBothToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.viewRightToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.controlPanelToolBarButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.deviceSelectionToolbarButton = new System.Windows.Forms.ToolStripButton();
            this.restoreNormalViewToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.toolBar1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            // 
            // toolBar1
            // 
            this.toolBar1.ClickThrough = true;
            this.toolBar1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolBar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetToolBarButton,
            this.measurementEarToolBarButton,
            this.overlayToolBarButton,
            this.hlSplToolBarButton,
            this.toolStripSeparator1,
            this.viewLeftToolBarButton,
            this.viewBothToolBarButton,
            this.viewRightToolBarButton,
            this.toolStripSeparator2,
            this.controlPanelToolBarButton,
            this.deviceSelectionToolbarButton,
            this.restoreNormalViewToolBarButton});
            resources.ApplyResources(this.toolBar1, "toolBar1");
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.Stretch = true;
            // 
            // resetToolBarButton
            // 
            this.resetToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.resetToolBarButton, "resetToolBarButton");
            this.resetToolBarButton.Name = "resetToolBarButton";
            this.resetToolBarButton.Tag = "resetToolBarButton";
            this.resetToolBarButton.Click += new System.EventHandler(this.resetToolBarButton_Click);
            // 
            // measurementEarToolBarButton
            // 
            this.measurementEarToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.measurementEarToolBarButton, "measurementEarToolBarButton");
            this.measurementEarToolBarButton.Name = "measurementEarToolBarButton";
            this.measurementEarToolBarButton.Tag = "measurementEarToolBarButton";
            this.measurementEarToolBarButton.Click += new System.EventHandler(this.resetToolBarButton_Click);
            // 
            // overlayToolBarButton
            // 
            this.overlayToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.overlayToolBarButton, "overlayToolBarButton");
            this.overlayToolBarButton.Name = "overlayToolBarButton";
            this.overlayToolBarButton.Tag = "overlayToolBarButton";
            this.overlayToolBarButton.Click += new System.EventHandler(this.resetToolBarButton_Click);
            // 
            // hlSplToolBarButton
            // 
            this.hlSplToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.hlSplToolBarButton, "hlSplToolBarButton");
            this.hlSplToolBarButton.Name = "hlSplToolBarButton";
            this.hlSplToolBarButton.Tag = "hlSplToolBarButton";
            this.hlSplToolBarButton.Click += new System.EventHandler(this.resetToolBarButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // viewLeftToolBarButton
            // 
            this.viewLeftToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.viewLeftToolBarButton, "viewLeftToolBarButton");
            this.viewLeftToolBarButton.Name = "viewLeftToolBarButton";
            this.viewLeftToolBarButton.Tag = "viewLeftToolBarButton";
            this.viewLeftToolBarButton.Click += new System.EventHandler(this.resetToolBarButton_Click);
            // 
            // viewBothToolBarButton
            // 
            this.viewBothToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.viewBothToolBarButton, "viewBothToolBarButton");
            this.viewBothToolBarButton.Name = "viewBothToolBarButton";
            this.viewBothToolBarButton.Tag = "viewBothToolBarButton";
            this.viewBothToolBarButton.Click += new System.EventHandler(this.resetToolBarButton_Click);
            // 
            // viewRightToolBarButton
            // 
            this.viewRightToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.viewRightToolBarButton, "viewRightToolBarButton");
            this.viewRightToolBarButton.Name = "viewRightToolBarButton";
            this.viewRightToolBarButton.Tag = "viewRightToolBarButton";
            this.viewRightToolBarButton.Click += new System.EventHandler(this.resetToolBarButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // controlPanelToolBarButton
            // 
            this.controlPanelToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.controlPanelToolBarButton, "controlPanelToolBarButton");
            this.controlPanelToolBarButton.Name = "controlPanelToolBarButton";
            this.controlPanelToolBarButton.Tag = "controlPanelToolBarButton";
            this.controlPanelToolBarButton.Click += new System.EventHandler(this.controlPanelToolBarButton_Click);
            // 
            // deviceSelectionToolbarButton
            // 
            this.deviceSelectionToolbarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.deviceSelectionToolbarButton, "deviceSelectionToolbarButton");
            this.deviceSelectionToolbarButton.Name = "deviceSelectionToolbarButton";
            this.deviceSelectionToolbarButton.Tag = "deviceSelectionToolBarButton";
            this.deviceSelectionToolbarButton.Click += new System.EventHandler(this.resetToolBarButton_Click);
            // 
            // restoreNormalViewToolBarButton
            // 
            this.restoreNormalViewToolBarButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.restoreNormalViewToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.restoreNormalViewToolBarButton, "restoreNormalViewToolBarButton");
            this.restoreNormalViewToolBarButton.Name = "restoreNormalViewToolBarButton";
            this.restoreNormalViewToolBarButton.Tag = "restoreNormalViewToolBarButton";
            this.restoreNormalViewToolBarButton.Click += new System.EventHandler(this.restoreNormalViewToolBarButton_Click);
            // 
            // SpeechMappingOnTop
            // 
            resources.ApplyResources(this, "$this");
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.toolBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpeechMappingOnTop";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.TopMost = true;
            this.toolBar1.ResumeLayout(false);
            this.toolBar1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel coordinates arrive in client space and are converted to screen space for the
            // shared handler; base is not called, so this form's own MouseWheel event is not
            // raised.
            Point p = this.PointToScreen(new Point(e.X, e.Y));
            MouseWheelHandler.AppWheelProc(p.X, p.Y, e.Delta);
        }

        public void ShowForm(IWin32Window owner)
        {
			// Shows the form owned by the given window, and only after that notifies listeners, so
			// they see a visible window.
			base.Show (owner);
            
            if (onTopModeMainWindowDisplayedEvent != null)
            {
                SafeEventHandler.SafeEventCall(onTopModeMainWindowDisplayedEvent, EventArgs.Empty, this);
            }
        }

        /// <summary>
        /// Exposes the toolbar so the caller can move it into another tool strip container.
        /// </summary>
        public ToolStrip GetToolBar()    // used by onTopModeToolStripContainer.TopToolStripPanel.Join
        {
            return this.toolBar1;
        }

        #region Help handling properties and methods

        /// <summary>
        /// Get or set the Help Namespace of this component.
        /// </summary>
        [Category("Misc")]
        [Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            get
            {
                    return helpNamespace;
            }
            set
            {
                helpNamespace = value;
            }
        }

        /// <summary>
        /// Get or set the Help Keyword of this component.
        /// </summary>
        [Category("Misc")]
        [Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            get
            {
                    return helpKeyword;
            }
            set
            {
                helpKeyword = value;
            }
        }

        private void SpeechMappingOnTop_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Passes the form's ToString text with the current namespace and keyword; both may be
            // null if never set.
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }
        #endregion

        /// <summary>
        /// Raised from resetToolBarButton_Click with this form as sender.
        /// </summary>
        public event EventHandler ToolBarButtonSplHl_Click;
        public event EventHandler ToolBarButtonLeft_Click;
        public event EventHandler ToolBarButtonRight_Click;
        public event EventHandler ToolBarButtonLeftRight_Click;
        public event EventHandler ToolBarButtonReset_Click;
        public event EventHandler ToolBarButtonDeviceSelection_Click;
        public event EventHandler ToolBarButtonMeasurementEar_Click;
        public event EventHandler ToolBarButtonOverlay_Click;
        
        /// <summary>
        /// Dispatches by the Tag string, not by the button reference; clicking
        /// viewLeftToolBarButton raises ToolBarButtonLeft_Click. The device selection button's Tag
        /// is spelled "deviceSelectionToolBarButton", differing from its field name, and the case
        /// label matches the Tag. An unmatched tag does nothing.
        /// </summary>
        private void resetToolBarButton_Click(object sender, EventArgs e)
        {
            string tag = ((ToolStripButton)sender).Tag.ToString();

            switch (tag)
            {
                case "viewLeftToolBarButton":
                    SafeEventHandler.SafeEventCall(ToolBarButtonLeft_Click, this);
                    break;
                case "viewRightToolBarButton":
                    SafeEventHandler.SafeEventCall(ToolBarButtonRight_Click, this);
                    break;
                case "viewBothToolBarButton":
                    SafeEventHandler.SafeEventCall(ToolBarButtonLeftRight_Click, this);
                    break;

                case "hlSplToolBarButton":
                    SafeEventHandler.SafeEventCall(ToolBarButtonSplHl_Click, this);
                    break;

                case "resetToolBarButton":
                    SafeEventHandler.SafeEventCall(ToolBarButtonReset_Click, this);
                    break;

                case "deviceSelectionToolBarButton":
                    SafeEventHandler.SafeEventCall(ToolBarButtonDeviceSelection_Click, this);
                    break;

                case "measurementEarToolBarButton":
                    SafeEventHandler.SafeEventCall(ToolBarButtonMeasurementEar_Click, this); 
                    break;

                case "overlayToolBarButton":
                    SafeEventHandler.SafeEventCall(ToolBarButtonOverlay_Click, this);
                    break;

                // The panel drop-down button is wired to controlPanelToolBarButton_Click, not to
                // this method.
                case "controlPanelToolBarButton":
                    ShowControlPanel();
                    break;
            }
        }
        #region ControlPanel
        public bool Connected
        {
            get { return this.connected; }
            set { this.connected = value; }
        }

        /// <summary>
        /// Any exception from connecting or showing the panel is reported in a dialog rather than
        /// propagated.
        /// </summary>
        private void controlPanelToolBarButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                ShowControlPanel();
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, this);
            }
        }

        /// <summary>
        /// Raises Connect on every call while Connected is false; this method never sets Connected
        /// itself.
        /// </summary>
        private void ShowControlPanel()
        {
            if (!this.Connected)
            {
                this.OnConnect();
            }
            // Bounds are relative to the toolbar, which sits at the top of the client area, so
            // converting (Left, Bottom) through the form puts the panel just under the button;
            // Left 200 and Bottom 25 become client point (200, 25) in screen coordinates.
            Rectangle r = this.controlPanelToolBarButton.Bounds;

            this.controlPanel.Focus();
            this.controlPanel.Show();
            this.controlPanel.BringToFront();

            controlPanel.Location = this.PointToScreen(new Point(r.Left, r.Bottom));
        }

        public Form ControlPanel
        {
            get { return this.controlPanel; }
            // Detaches and closes any previous panel before taking the new one, so an old panel
            // can't keep hiding itself or reactivating this form.
            set
            {
                if (controlPanel != null)
                {
                    this.controlPanel.Owner = null;
                    this.controlPanel.Deactivate -= new System.EventHandler(this.controlPanel_Deactivate);
                    controlPanel.Close();
                }
                controlPanel = value;
                if (controlPanel != null)
                {
                    // A new panel starts hidden, owned by this form, and hides itself when it
                    // loses activation.
                    this.controlPanel.Hide();
                    this.controlPanel.Owner = this;
                    this.controlPanel.Deactivate += new System.EventHandler(this.controlPanel_Deactivate);
                }
            }
        }

        /// <summary>
        /// Acts like a drop-down: leaving the panel hides it and gives focus back to this form.
        /// </summary>
        private void controlPanel_Deactivate(object sender, System.EventArgs e)
        {
            controlPanel.Hide();
            this.Activate();
        }
        #endregion

        /// <summary>
        /// Inclusive on both ends: Between(5, 5, 10) and Between(10, 5, 10) are true.
        /// </summary>
        private static bool Between(int i, int min, int max)
        {
            return (i >= min) && (i <= max);
        }

        /// <summary>
        /// Subscribers are called synchronously, before ShowControlPanel continues.
        /// </summary>
        protected void OnConnect()
        {
            // Raise Connect event
            if (Connect != null)
            {
                Connect(this, EventArgs.Empty);
            }
        }

        public event EventHandler Connect;

        private void SpeechMappingOnTop_Resize(object sender, System.EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Net result: width = min(Width, ToBaseGraphWidth(Height - 2 * TopMargin)), raised to at
        /// least MinimumGraphWidth plus the left and right margins, with height taken from
        /// ToBaseGraphHeight. With Width 600, Height 450 and TopMargin 25, the height argument is
        /// 400; if that maps to 500, the graph becomes 500 wide.
        /// </summary>
        public void ResizeGraphView()
        {
            int graphViewWidth = this.Width;                                                // try to fit the graph exactly in the client area horizontally
            int graphViewHeight = this.iGraphView.ToBaseGraphHeight(graphViewWidth);        // use the right aspect ratio

            int maxWidth;
            int maxHeight;

            maxWidth = this.Width;
            maxHeight = this.Height - TopMargin;
            // maxWidth ends as the larger of the form width and the converted width.
            if (this.iGraphView.ToBaseGraphWidth(maxHeight - TopMargin) > maxWidth)
            {
                maxWidth = this.iGraphView.ToBaseGraphWidth(maxHeight - TopMargin);
            }

            int minWidth;
            int minHeight;

            minWidth = this.Width;
            minHeight = this.Height - TopMargin;
            // minWidth ends as the smaller of the same two values, so the next step always selects
            // it.
            if (this.iGraphView.ToBaseGraphWidth(minHeight - TopMargin) < minWidth)
            {
                minWidth = this.iGraphView.ToBaseGraphWidth(minHeight - TopMargin);
            }

            graphViewWidth = minWidth;
            if(maxWidth <graphViewWidth)
                graphViewWidth = maxWidth;

            // Keeps the graph from shrinking below its usable minimum even when the form is
            // smaller.
            if (graphViewWidth < this.iGraphView.MinimumGraphWidth + this.iGraphView.Margins.Left + this.iGraphView.Margins.Right)
            {
                graphViewWidth = this.iGraphView.MinimumGraphWidth + this.iGraphView.Margins.Left + this.iGraphView.Margins.Right;
            }

            iGraphView.Size = new Size(graphViewWidth, this.iGraphView.ToBaseGraphHeight(graphViewWidth));
        }

        /// <summary>
        /// Re-fits on every paint, including those caused by Resize invalidation.
        /// </summary>
        private void SpeechMappingOnTop_Paint(object sender, PaintEventArgs e)
        {
            ResizeGraphView();
        }

        private void restoreNormalViewToolBarButton_Click(object sender, EventArgs e)
        {
            // Closing a form shown modelessly disposes it, which runs Dispose and returns the
            // graph control.
            this.Close();
        }
   }
}
