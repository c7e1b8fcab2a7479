/*
 * Hosts a speech-mapping audiogram view and turns actions on its toolbar, merged menu, control
 * panel and floating on-top windows into public events, while the host drives the graph back
 * through pass-through properties and update methods. The constructor wraps the inner view's
 * graph, overlay box and legend box in control handlers so they can move into separate windows.
 * Most handlers only re-raise a public event; the subscriber decides what happens, then sets
 * properties such as GraphType or GraphViewMode. Setters and toolbar refresh code share the fields
 * for graph type, view mode, binaural layout, measurement ear and on-top mode, and rebuild button
 * images, tags and check marks from them.
 */
#region Using Directives
using System;
using System.Data;
using ConnectionState = BriteMex.Plugin.Shared.Vsm.Types.ConnectionState;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using BriteMex.GuiTools;
using BriteMex.Diagnostics;
using BriteMex.Utility;
using BriteMex.Plugin;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using Point = System.Drawing.Point;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using System.Drawing.Drawing2D;
#endregion

namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
    /// <summary>
    /// Abstract because a subclass must supply MainWindowAppearance and FftLegendBoxAppearance;
    /// everything else, including the toolbar, the menu wiring and on-top handling, lives here. The
    /// ITestModalityUI members sit in the regions of that name, and IPrintable is met by Draw.
    /// </summary>
    public abstract class SpeechMapping : UserControlWithMouseWheelHandling, ITestModalityUI, IPrintable
    {
        #region Constants and Enums
        /// <summary>
        /// Vertical offset in pixels for the inner view: the constructor places vsmView at this top
        /// and makes it this much shorter than the control. For example, a control 400 pixels high
        /// gives a view 380 pixels high that starts at y = 20.
        /// </summary>
        private const int topMargin = 20;
        #endregion

        #region Initializations
        private System.ComponentModel.Container components = null;

        //Set these in form instantiation of VSR 
        private bool debugOn = false;
        /// <summary>
        /// Cached graph type, starting as HL and written only by the GraphType setter.
        /// UpdateToolbarButtonImages reads it to pick the HL or SPL icon and menu check mark, and
        /// SetOnTopModeMinimumSize reads it to pick the on-top aspect.
        /// </summary>
        private GraphType currentGraphType = GraphType.Hl;
        /// <summary>
        /// Binaural layout order. When it is anything other than LeftRight,
        /// UpdateToolbarButtonImages swaps the icons, tooltips and tags of the left and right view
        /// buttons, so each button follows the on-screen order of the graphs.
        /// </summary>
        private BinauralMode currentDualGraphView = BinauralMode.LeftRight;
        /// <summary>
        /// Ear last set through MeasurementEar or EarSelection, starting at Left. It chooses which
        /// legend box the constructor takes, the legend ear in monaural on-top mode, the monaural
        /// view button that gets checked, and the measurement-ear icon on the on-top toolbar.
        /// </summary>
        private EarStates measurementEar = EarStates.Left;
        /// <summary>
        /// Cached view mode, starting as Binaural. It keys the per-mode window appearance, decides
        /// the legend ear in UpdateRecordedCurves and is also assigned directly by the left, right
        /// and both toolbar buttons.
        /// </summary>
        private ViewMode currentViewMode = ViewMode.Binaural;
        /// <summary>
        /// Image lists for the main toolbar (24 x 24) and the on-top toolbar (16 x 16). The
        /// ImageIndex values set in UpdateToolbarButtonImages are positions in these lists, so they
        /// depend on the order of the LoadImage calls that fill them.
        /// </summary>
        private ImageList imgToolbar;
        private ImageList imgToolbarOnTop;
        /// <summary>
        /// True from ShowOnTopWindow until the on-top window closes or the graph is handed back.
        /// The toolbar refresh code uses it, together with a non-empty toolBarOnTop, to decide
        /// which toolbar to update.
        /// </summary>
        private bool onTopMode = false;
        /// <summary>
        /// Cached copies of values pushed to the graph view; the LiveCurveType, LiveCurveResolution
        /// and VuMeterReferenceLevel getters return these fields rather than reading the graph.
        /// </summary>
        private FftPresentationMode liveCurveType;
        private FftResolution liveCurveResolution;
        /// <summary>
        /// Last value given to ConnnectionState; its setter enables the tube calibration menu item
        /// and toolbar button only while this equals Connected.
        /// </summary>
        private ConnectionState currentConnectionState;
        /// <summary>
        /// Stored from the constructor; the same flag is also handed to the control panel when it
        /// is built.
        /// </summary>
        private bool isLicensed;
        private Label speechLettersLabel;
        private int vuMeterReferenceLevel;

        /// <summary>
        /// Flags of the ear views the host allows, with all three set at start.
        /// SetViewModeToolbarButtonEnabledState tests each flag with a bitwise AND, so a view
        /// button and its menu item stay enabled only while every bit of that flag is present.
        /// </summary>
        private EarStates validEarstates = EarStates.Left | EarStates.Right | EarStates.LeftRight;

        /// <summary>
        /// Supplied by the subclass for each view mode. Position and size are written through the
        /// returned object (in GraphViewMode, in the graph release handler and in
        /// speechMappingOnTop_saveViewPosition) and read back later, so those writes persist only
        /// if the same instance is returned for a given mode.
        /// </summary>
        protected abstract WindowAppearance MainWindowAppearance(ViewMode viewmode);
        /// <summary>
        /// ShowOnTopWindow reads Visible from this appearance to decide whether to relaunch the
        /// floating legend, the graph release handler writes Visible, and the overlay and legend
        /// release handlers store the floating window's last location here.
        /// </summary>
        protected abstract WindowAppearance FftLegendBoxAppearance(ViewMode viewmode);

        /// <summary>
        /// Kept from the constructor and passed on to the control panel.
        /// </summary>
        private IDeviceDisplayInfo deviceDisplayInfo;
        // Help
        private String helpNamespace;
        /// <summary>
        /// Help namespace and keyword of the docked control, used by SpeechMapping_HelpRequested;
        /// the on-top windows carry their own pair, set through HelpNameSpaceOnTopWindow and
        /// HelpKeyWordOnTopWindow.
        /// </summary>
        private String helpKeyword;
        #endregion

        #region Designer Controls
        /// <summary>
        /// Toolbar of the on-top window, fetched in ShowOnTopWindow and null until then.
        /// UpdateViewToolbarButtons and UpdateToolbarButtonImages treat a null or empty strip as
        /// not on top and update toolBar1 instead.
        /// </summary>
        private ToolStrip toolBarOnTop;
        #endregion

        #region Controls
        /// <summary>
        /// Holds the menu items and the context menu. It is created in the constructor before any
        /// toolbar refresh, because the refresh code sets Checked and Enabled on its items.
        /// </summary>
        public MergeMenu mergeMenu;
        /// <summary>
        /// Inner user control that owns the graph, overlay selection box and legend box; the
        /// constructor adds it to Controls, and the overlay properties read and write it directly.
        /// </summary>
        private SpeechMappingVsmView vsmView;

        /// <summary>
        /// Graph, overlay box and legend box as handed out by their control handlers. Most
        /// pass-through members go through iGraphView, which Dispose sets to null.
        /// </summary>
        private IGraphView iGraphView;
        private OverlaySelectionBox iOverlaySelectionBox;
        private FftLegendBox fftLegendBox;
        /// <summary>
        /// Floating on-top window, created by ShowOnTopWindow and disposed in Dispose; null before
        /// the first ShowOnTopWindow call.
        /// </summary>
        private SpeechMappingOnTop speechMappingOnTop;
        /// <summary>
        /// Floating legend window, set by LaunchFftLegendBoxOnTopMode and cleared to null by its
        /// Disposed handler, so null means no legend window is open.
        /// </summary>
        private FftLegendBoxOnTop fftLegendBoxOnTop;
        /// <summary>
        /// Control panel built in the constructor; its Stop, Snapshot and Delete buttons go to the
        /// same handlers as the matching menu items.
        /// </summary>
        private ControlPanel controlPanel;

        /// <summary>
        /// Wrap the graph, overlay box and legend box so they can be handed to another window and
        /// released later; each raises Control_Released, whose handler here adds the control back
        /// into vsmView.
        /// </summary>
        private ControlHandler controlHandlerGraphView;
        private ControlHandler controlHandlerOverlaySelectionBox;
        private ControlHandler controlHandlerFftLegendBox;
        
        /// <summary>
        /// Main toolbar. Every button on it is wired to hlSplToolBarButton_Click, which tells them
        /// apart by Tag, so changing a Tag changes what a button does.
        /// </summary>
        private ToolStripEx toolBar1;
        private ToolStripButton hlSplToolBarButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton viewLeftToolBarButton;
        private ToolStripButton viewBothToolBarButton;
        private ToolStripButton viewRightToolBarButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton textToReadToolBarButton;
        private ToolStripButton legendToolBarButton;
        /// <summary>
        /// Enabled only while ConnnectionState is Connected; both its state and that of the Tools
        /// menu item are set in that setter.
        /// </summary>
        public ToolStripButton tubeCalibrationToolBarButton;
        private ToolStripButton onTopModeToolBarButton;
        private ToolStripButton deviceSelectionToolBarButton;
        private ToolStripSeparator toolStripSeparator3;
        #endregion

        /// <summary>
        /// Disposes the on-top window, merge menu and inner view and sets their fields to null, so
        /// a repeated call skips them; iGraphView is only set to null. Children still in Controls,
        /// such as toolBar1 and controlPanel, are disposed by the base class together with the rest
        /// of the child collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (speechMappingOnTop != null)
                {
                    speechMappingOnTop.Dispose();
                    speechMappingOnTop = null;
                }
                if (mergeMenu != null)
                {
                    mergeMenu.Dispose();
                    mergeMenu = null;
                }
                if (vsmView != null)
                {
                    vsmView.Dispose();
                    vsmView = null;
                }
                iGraphView = null;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Base disposal runs last, for both the disposing and the finalizer path.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the main toolbar and the speech letters label, taking texts and images from the
        /// resource file. Every toolbar button's Click goes to hlSplToolBarButton_Click; the left
        /// and right view buttons get placeholder tags here, which the constructor replaces through
        /// UpdateToolbarButtonImages before any click can arrive.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpeechMapping));
            this.speechLettersLabel = new System.Windows.Forms.Label();
            this.toolBar1 = new ToolStripEx();
            this.deviceSelectionToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.hlSplToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.viewLeftToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.viewBothToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.viewRightToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.textToReadToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.legendToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.tubeCalibrationToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.onTopModeToolBarButton = new System.Windows.Forms.ToolStripButton();
            this.toolBar1.SuspendLayout();
            this.SuspendLayout();
            // 
            // speechLettersLabel
            // 
            resources.ApplyResources(this.speechLettersLabel, "speechLettersLabel");
            this.speechLettersLabel.Name = "speechLettersLabel";
            // 
            // toolBar1
            // 
            this.toolBar1.ClickThrough = true;
            this.toolBar1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolBar1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolBar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deviceSelectionToolBarButton,
            this.toolStripSeparator3,
            this.hlSplToolBarButton,
            this.toolStripSeparator1,
            this.viewLeftToolBarButton,
            this.viewBothToolBarButton,
            this.viewRightToolBarButton,
            this.toolStripSeparator2,
            this.textToReadToolBarButton,
            this.legendToolBarButton,
            this.tubeCalibrationToolBarButton,
            this.onTopModeToolBarButton});
            resources.ApplyResources(this.toolBar1, "toolBar1");
            this.toolBar1.Name = "toolBar1";
            // 
            // deviceSelectionToolBarButton
            // 
            this.deviceSelectionToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.deviceSelectionToolBarButton, "deviceSelectionToolBarButton");
            this.deviceSelectionToolBarButton.Name = "deviceSelectionToolBarButton";
            this.deviceSelectionToolBarButton.Tag = "deviceSelectionToolBarButton";
            this.deviceSelectionToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // hlSplToolBarButton
            // 
            this.hlSplToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.hlSplToolBarButton, "hlSplToolBarButton");
            this.hlSplToolBarButton.Name = "hlSplToolBarButton";
            this.hlSplToolBarButton.Tag = "hlSplToolBarButton";
            this.hlSplToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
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
            this.viewLeftToolBarButton.Tag = "... created at runtime";
            this.viewLeftToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
            // 
            // viewBothToolBarButton
            // 
            this.viewBothToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.viewBothToolBarButton, "viewBothToolBarButton");
            this.viewBothToolBarButton.Name = "viewBothToolBarButton";
            this.viewBothToolBarButton.Tag = "viewBothToolBarButton";
            this.viewBothToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
            // 
            // viewRightToolBarButton
            // 
            this.viewRightToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.viewRightToolBarButton, "viewRightToolBarButton");
            this.viewRightToolBarButton.Name = "viewRightToolBarButton";
            this.viewRightToolBarButton.Tag = "... created at runtime";
            this.viewRightToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // textToReadToolBarButton
            // 
            this.textToReadToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.textToReadToolBarButton, "textToReadToolBarButton");
            this.textToReadToolBarButton.Name = "textToReadToolBarButton";
            this.textToReadToolBarButton.Tag = "textToReadToolBarButton";
            this.textToReadToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
            // 
            // legendToolBarButton
            // 
            this.legendToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.legendToolBarButton, "legendToolBarButton");
            this.legendToolBarButton.Name = "legendToolBarButton";
            this.legendToolBarButton.Tag = "legendToolBarButton";
            this.legendToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
            // 
            // tubeCalibrationToolBarButton
            // 
            this.tubeCalibrationToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tubeCalibrationToolBarButton, "tubeCalibrationToolBarButton");
            this.tubeCalibrationToolBarButton.Name = "tubeCalibrationToolBarButton";
            this.tubeCalibrationToolBarButton.Tag = "tubeCalibrationToolBarButton";
            this.tubeCalibrationToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
            // 
            // onTopModeToolBarButton
            // 
            this.onTopModeToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.onTopModeToolBarButton, "onTopModeToolBarButton");
            this.onTopModeToolBarButton.Name = "onTopModeToolBarButton";
            this.onTopModeToolBarButton.Tag = "onTopModeToolBarButton";
            this.onTopModeToolBarButton.Click += new System.EventHandler(this.hlSplToolBarButton_Click);
            // 
            // SpeechMapping
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.speechLettersLabel);
            this.Name = "SpeechMapping";
            resources.ApplyResources(this, "$this");
            this.toolBar1.ResumeLayout(false);
            this.toolBar1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            }

        #region Public Methods

        /// <summary>
        /// Order matters here: vsmView must exist before the control handlers wrap its children,
        /// iGraphView must be assigned before InitializeVsmView uses it, and mergeMenu must exist
        /// before UpdateToolbarButtonImages sets menu check marks. The connection state, licence
        /// flag and device info are handed to the control panel at the end.
        /// </summary>
        public SpeechMapping(ConnectionState connectionState, bool isLicensed, bool isStandalone, IDeviceDisplayInfo deviceDisplayInfo)
        {
            InitializeComponent();
            this.SuspendLayout();
            // Switches scaling to DPI-based with a 96 dpi design baseline, inside a suspend and
            // resume pair so layout runs once after both settings.
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ResumeLayout();

            // Create the speech mapping view
            vsmView = new SpeechMappingVsmView();

            this.isLicensed = isLicensed;
            this.deviceDisplayInfo = deviceDisplayInfo;

            // Create the control handlers
            controlHandlerGraphView = new ControlHandler((Control)vsmView.GetGraphView());
            controlHandlerOverlaySelectionBox = new ControlHandler(vsmView.GetOverlaySelectionBox());
            // Uses the initial measurementEar, Left, to pick which legend box the view hands out.
            controlHandlerFftLegendBox = new ControlHandler(vsmView.GetFftLegendBox(this.measurementEar));

            // The fields keep the handed-out references, and later code reaches the three controls
            // through them whether they sit inside vsmView or in an on-top window.
            iGraphView = (IGraphView)controlHandlerGraphView.HandoutControl();
            iOverlaySelectionBox = (OverlaySelectionBox)controlHandlerOverlaySelectionBox.HandoutControl();
            fftLegendBox = (FftLegendBox)controlHandlerFftLegendBox.HandoutControl();
            
            iOverlaySelectionBox.VisibleSpeechEnabled = false;

            // Initialize the view
            InitializeVsmView();
            // Runs after InitializeVsmView has set the overlays, the editability and the curve
            // flags.
            iGraphView.InitializeAudiogramGraph();
            this.Controls.Add(vsmView);

            // Create the merge menu
            mergeMenu = new MergeMenu(this);

            // File Menu
            mergeMenu.speechMappingMnuFileNewSpeechMap.Click += new System.EventHandler(this.speechMappingMnuFileNewSpeechMap_Click);
            // Each menu item is wired to a private handler that re-raises the public event of the
            // same name, so hosts subscribe to the events on this control rather than to the menu
            // items.
            mergeMenu.speechMappingMnuFileNewSpeechMapLeft.Click += new System.EventHandler(this.speechMappingMnuFileNewSpeechMapLeft_Click);
            mergeMenu.speechMappingMnuFileNewSpeechMapRight.Click += new System.EventHandler(this.speechMappingMnuFileNewSpeechMapRight_Click);
            //Edit Menu
            mergeMenu.speechMappingMnuEditDeleteSelectedCurve.Click += new System.EventHandler(this.speechMappingMnuEditDeleteSelectedCurve_Click);
            mergeMenu.speechMappingMnuEditDeleteAllCurves.Click += new System.EventHandler(this.speechMappingMnuEditDeleteAllCurves_Click);
            //View Menu
            mergeMenu.speechMappingMnuViewHL.Click += new System.EventHandler(speechMappingMnuViewHL_Click);
            // The Left, Right and LeftRight handlers are also reused for the on-top toolbar's view
            // buttons in ShowOnTopWindow.
            mergeMenu.speechMappingMnuViewSPL.Click += new EventHandler(speechMappingMnuViewSPL_Click);
            mergeMenu.speechMappingMnuViewLeft.Click += new EventHandler(speechMappingMnuViewLeft_Click);
            mergeMenu.speechMappingMnuViewRight.Click += new EventHandler(speechMappingMnuViewRight_Click);
            mergeMenu.speechMappingMnuViewLeftRight.Click += new EventHandler(speechMappingMnuViewLeftRight_Click);
            // Overlay items raise no Mnu event; their handlers call the matching vsmView selection
            // handler with the inverse of the item's current check mark.
            mergeMenu.speechMappingMnuViewOverlaysPictures.Click += new System.EventHandler(this.speechMappingMnuViewOverlaysPictures_Click);
            mergeMenu.speechMappingMnuViewOverlaysSpeechBanana.Click += new System.EventHandler(this.speechMappingMnuViewOverlaysSpeechBanana_Click);
            mergeMenu.speechMappingMnuViewOverlaysSpeechLetters.Click += new System.EventHandler(this.speechMappingMnuViewOverlaysSpeechLetters_Click);
            mergeMenu.speechMappingMnuViewOverlaysSeverity.Click += new System.EventHandler(this.speechMappingMnuViewOverlaysSeverity_Click);
            mergeMenu.speechMappingMnuViewOverlaysNormalAudiogram.Click += new System.EventHandler(this.speechMappingMnuViewOverlaysNormalAudiogram_Click);
            mergeMenu.speechMappingMnuViewOverlaysUnusableArea.Click += new System.EventHandler(this.speechMappingMnuViewOverlaysUnusableArea_Click);
            mergeMenu.speechMappingMnuViewOverlaysPersonalSpeechBanana.Click += new System.EventHandler(this.speechMappingMnuViewOverlaysPersonalSpeechBanana_Click);
            mergeMenu.speechMappingMnuViewOverlaysVisibleSpeech.Click += new System.EventHandler(this.speechMappingMnuViewOverlaysVisibleSpeech_Click);
            mergeMenu.speechMappingMnuViewOverlaysDefault.Click += new System.EventHandler(this.speechMappingMnuViewOverlaysDefault_Click);
            // Legends toggles the legend box locally instead of raising an event.
            mergeMenu.speechMappingMnuViewShowText.Click += new EventHandler(speechMappingMnuViewShowText_Click);
            mergeMenu.speechMappingMnuViewLegends.Click += new EventHandler(speechMappingMnuViewLegends_Click);
            // Opening the on-top window is left to the subscriber of MnuViewOnTopWindow_Click;
            // nothing in this control calls ShowOnTopWindow.
            mergeMenu.speechMappingMnuViewOnTopWindow.Click += new EventHandler(speechMappingMnuViewOnTopWindow_Click);
            //Measurement Menu
            mergeMenu.speechMappingMnuMeasurementMicRefLevelAdjust.Click += new EventHandler(speechMappingMnuMeasurementMicRefLevelAdjust_Click);
            mergeMenu.speechMappingMnuMeasurementStart.Click += new EventHandler(speechMappingMnuMeasurementStart_Click);
            mergeMenu.speechMappingMnuMeasurementStop.Click += new EventHandler(speechMappingMnuMeasurementStop_Click);
            mergeMenu.speechMappingMnuMeasurementRecord.Click += new EventHandler(speechMappingMnuMeasurementRecord_Click);
            mergeMenu.speechMappingMnuMeasurementRepeat.Click += new EventHandler(speechMappingMnuMeasurementRepeat_Click);
            mergeMenu.speechMappingMnuMeasurementSnapshot.Click += new EventHandler(speechMappingMnuMeasurementSnapshot_Click);
            mergeMenu.speechMappingMnuMeasurementSnapshotMode.Click += new EventHandler(speechMappingMnuMeasurementSnapshotMode_Click);
            mergeMenu.speechMappingMnuMeasurementSimulate.Click += new EventHandler(speechMappingMnuMeasurementSimulate_Click);
            mergeMenu.speechMappingMnuMeasurementResetPeakHold.Click += new EventHandler(speechMappingMnuMeasurementResetPeakHold_Click);
            mergeMenu.speechMappingMnuMeasurementClearAllCurves.Click += new EventHandler(speechMappingMnuMeasurementClearAllCurves_Click);
            mergeMenu.speechMappingMnuMeasurementFile.Click += new EventHandler(speechMappingMnuMeasurementFile_Click);
            mergeMenu.speechMappingMnuMeasurementCdPlayer.Click += new EventHandler(speechMappingMnuMeasurementCdPlayer_Click);
            mergeMenu.speechMappingMnuMeasurementLive.Click += new EventHandler(speechMappingMnuMeasurementLive_Click);
            mergeMenu.speechMappingMnuMeasurementRecording.Click += new EventHandler(speechMappingMnuMeasurementRecording_Click);
            mergeMenu.speechMappingMnuMeasurementTalkOver.Click += new EventHandler(speechMappingMnuMeasurementTalkOver_Click);
            mergeMenu.speechMappingMnuMeasurementReferenceAudiogram.Click += new EventHandler(speechMappingMnuMeasurementReferenceAudiogram_Click);
            //Tools Menu
            mergeMenu.speechMappingMnuToolsStop.Click += new EventHandler(speechMappingMnuToolsStop_Click);
            mergeMenu.speechMappingMnuToolsManageDevices.Click += new EventHandler(speechMappingMnuToolsManageDevices_Click);
            mergeMenu.speechMappingMnuToolsCalibrationTube.Click += new EventHandler(speechMappingMnuToolsCalibrationTube_Click);
            mergeMenu.speechMappingMnuToolsCalibrationSpeakerSystem.Click += new EventHandler(speechMappingMnuToolsCalibrationSpeakerSystem_Click);
            mergeMenu.speechMappingMnuToolsCalibrationHeadphones.Click += new EventHandler(speechMappingMnuToolsCalibrationHeadphones_Click);
            mergeMenu.speechMappingMnuToolsCalibrationReferenceMicrophone.Click += new EventHandler(speechMappingMnuToolsCalibrationReferenceMicrophone_Click);
            // Select Device in the Tools menu is wired to
            // speechMappingMnuMeasurementSelectDevice_Click, which raises
            // MnuToolsDeviceSelection_Click, while the main toolbar's device button raises
            // MnuToolsSelectDevice_Click; a host listening for device selection sees the two
            // routes as two different events.
            mergeMenu.speechMappingMnuToolsSelectDevice.Click += new EventHandler(speechMappingMnuMeasurementSelectDevice_Click);
            //Help Menu
            mergeMenu.speechMappingMnuHelpAboutDevice.Click += new EventHandler(speechMappingMnuHelpAboutDevice_Click);
            //
            //Events for vsmView
            vsmView.PicturesSelection_Changed += new EventHandler<EventArgs<bool>>(vsmView_PicturesSelection_Changed);
            // Overlay changes made inside vsmView are re-raised under the same names on this
            // control; each handler raises nothing when no one has subscribed.
            vsmView.SpeechBananaSelection_Changed += new EventHandler<EventArgs<bool>>(vsmView_SpeechBananaSelection_Changed);
            vsmView.SpeechLettersSelection_Changed += new EventHandler<EventArgs<bool>>(vsmView_SpeechLettersSelection_Changed);
            vsmView.SeveritySelection_Changed += new EventHandler<EventArgs<bool>>(vsmView_SeveritySelection_Changed);
            vsmView.NormalAudiogramSelection_Changed += new EventHandler<EventArgs<bool>>(vsmView_NormalAudiogramSelection_Changed);
            vsmView.PersonalSpeechBananaSelection_Changed += new EventHandler<EventArgs<bool>>(vsmView_PersonalSpeechBananaSelection_Changed);
            vsmView.UnusableAreaSelection_Changed += new EventHandler<EventArgs<bool>>(vsmView_UnusableAreaSelection_Changed);
            vsmView.VisibleSpeechSelection_Changed += new EventHandler<EventArgs<bool>>(vsmView_VisibleSpeechSelection_Changed);
            // Default overlay settings and the general selection-changed notification are
            // forwarded with their original EventArgs.
            vsmView.DefaultOverlaySettings_Click += new EventHandler(vsmView_DefaultOverlaySettings_Click);
            vsmView.OverlaySelectionChanged += new EventHandler(vsmView_OverlaySelectionChanged);

            // Eventhandlers for FftLegendBox
            fftLegendBox.LegendTextChangedEvent += new FftLegendTextChangedEventHandler(iFftLegendBox_LegendTextChangedEvent);
            // Legend selection and delete requests are re-raised through the legend box's own
            // SafeEventCall, using this control's public events.
            fftLegendBox.RecordedCurveSelectionEvent += new RecordedCurveSelectedEventHandler(iFftLegendBox_RecordedCurveSelectionEvent);
            fftLegendBox.RecordedCurveDeleteEvent += new RecordedCurveSelectedEventHandler(iFftLegendBox_RecordedCurveDeleteEvent);

            //Events for controlHandlers
            controlHandlerGraphView.Control_Released += new EventHandler(controlHandlerGraphView_Control_Released);
            // Each handler's Control_Released puts its control back into vsmView; see the release
            // handlers in the controlHandler region.
            controlHandlerOverlaySelectionBox.Control_Released += new EventHandler(controlHandlerOverlaySelectionBox_Control_Released);
            controlHandlerFftLegendBox.Control_Released += new EventHandler(controlHandlerFftLegendBox_Control_Released);

            //
            // SpeechMapping
            // 
            this.vsmView.Width = this.Width;
            // Leaves topMargin pixels above the view, so a 400-pixel control gives a 380-pixel
            // view starting at y = 20; ResizeGraphView then lays the graph out for the new bounds.
            this.vsmView.Height = this.Height - topMargin;
            this.vsmView.Top = topMargin;

            this.vsmView.ResizeGraphView();

            // Format toolbar
            LoadToolbarIcons(this.toolBar1);
            // Loads the 24 x 24 icons first, since UpdateToolbarButtonImages only sets indices
            // into that list. With onTopMode still false it writes the real tags of the left and
            // right view buttons, checks the HL menu item and marks the Binaural view button.
            UpdateToolbarButtonImages(this.onTopMode);

            // Load control panel
            controlPanel = new SpeechMappingControlPanel(connectionState, isLicensed, deviceDisplayInfo);
            controlPanel.Stop_Click += new System.EventHandler(this.speechMappingMnuMeasurementStop_Click);
            controlPanel.Snapshot_Click += new System.EventHandler(speechMappingOnTop_Snapshot_Click);
            controlPanel.DeleteSelectedCurve_Click += new System.EventHandler(speechMappingMnuEditDeleteSelectedCurve_Click);
            controlPanel.Undo_Click += new System.EventHandler(speechMappingOnTop_Undo_Click);
            controlPanel.Redo_Click += new System.EventHandler(speechMappingOnTop_Redo_Click);
            controlPanel.Options_Click += new System.EventHandler(speechMappingOnTop_Options_Click);
            this.Controls.Add(controlPanel);

            // F1 help on the docked control uses HelpNamespace and HelpKeyword.
            this.HelpRequested += new HelpEventHandler(SpeechMapping_HelpRequested);

            // The reference audiogram item is always shown here, and its separator follows that
            // visibility.
            mergeMenu.speechMappingMnuMeasurementReferenceAudiogram.Visible = true;
            mergeMenu.speechMappingMnuMeasurementSeparator4.Visible = mergeMenu.speechMappingMnuMeasurementReferenceAudiogram.Visible;
            }

        /// <summary>
        /// Create and setup the Graph View (all controls are controlled by the SpeechMappingVSMView user control)
        /// </summary>
        private void InitializeVsmView()
        {
            // Graph view (iGraphView / schematics of user control class (vsmView). 
            this.vsmView.BackColor = SystemColors.Window;
            this.vsmView.Name = "iGraphView";
            this.vsmView.TabIndex = 2;
            this.vsmView.Dock = DockStyle.Fill;

            // select overlays
            this.vsmView.NormalAudiogram = false;
            // Every overlay starts off; the host switches them on through the overlay properties,
            // which also set the menu check marks.
            this.vsmView.Pictures = false;
            this.vsmView.PredictedUclLeft = false;
            this.vsmView.PredictedUclRight = false;
            this.vsmView.Severity = false;
            this.vsmView.SpeechBanana = false;
            this.vsmView.SpeechLetters = false;
            this.vsmView.UnusableArea = false;
            this.vsmView.VisibleSpeech = false;

            // select audiogram graph controls
            this.iGraphView.Audiogram1Editable = true;
            // Both audiograms start editable, the cursor moves freely, the measurement ear is
            // Left, recorded curve 0 is selected, and VU meters, live curves and recorded curves
            // are all enabled.
            this.iGraphView.Audiogram2Editable = true;
            this.iGraphView.SnapCursorToGrid = false;
            this.iGraphView.MeasurementEar = EarStates.Left;
            this.iGraphView.RecordedCurveSelected = 0;
            this.iGraphView.ShowVuMeters = true;
            this.iGraphView.LiveCurvesEnabled = true;
            this.iGraphView.RecordedCurvesEnabled = true;

            // initialize event hooks for the audiogram graph..
            this.iGraphView.AudiogramClick += new AudiogramClickEventHandler(vsmView_AudiogramClick);
            // Clicks and paint events of the graph are re-raised as AudiogramClick,
            // Audiogram1PaintEvent and Audiogram2PaintEvent, with this control as sender.
            this.iGraphView.Audiogram1PaintEvent += new AudiogramGraphPaintEventHandler(vsmView_Audiogram1PaintEvent);
            this.iGraphView.Audiogram2PaintEvent += new AudiogramGraphPaintEventHandler(vsmView_Audiogram2PaintEvent);
            }

        //*****************************************************************************
        //* 
        //* Function: ToggleFftLegendBoxVisibility()
        //* 
        //* Purpose:  Toggles the visibility of FFTLegendBox
        //* 
        //* Inputs:   None
        //* 
        //* Returns:  None
        //* 
        //*****************************************************************************

        private void ToggleFftLegendBoxVisibility()
        {

            // Uses the legend box's current Visible as the source of truth and sets the menu check
            // mark and the toolbar check to the new state, so both end up matching the legend even
            // if one was changed elsewhere.
            if (fftLegendBox.Visible)
            {
                vsmView.ShowFftLegendBox(false);
                mergeMenu.speechMappingMnuViewLegends.Checked = false;
                this.legendToolBarButton.Checked = false;
                }
            else
            {
                vsmView.ShowFftLegendBox(true);
                mergeMenu.speechMappingMnuViewLegends.Checked = true;
                this.legendToolBarButton.Checked = true;
                }

            // Force a repaint
            this.Invalidate();
            }

        //*************************************************************************************
        //* 
        //* Private event funtions
        //* 
        //*************************************************************************************


        //*****************************************************************************
        //* 
        //* Function: iFftLegendBox_RecordedCurveSelectionEvent-
        //*                                  LegendTextChanged(object sender, 
        //*                                  RecordedCurveSelectedEventArgs e)
        //* 
        //* Purpose:  Tranfers the vent to other event handlers interested in the event
        //* 
        //* Inputs:   sender, RecordedCurveSelectedEventArgs
        //* 
        //* Returns:  None
        //* 
        //*****************************************************************************

        private void iFftLegendBox_RecordedCurveSelectionEvent(object sender, RecordedCurveSelectedEventArgs e)
        {
            // UpdateRecordedCurves raises the same event directly after loading curves, so
            // subscribers see both user picks and automatic selections.
            fftLegendBox.SafeEventCall(RecordedCurveSelectionEvent, e);
            }

        //*****************************************************************************
        //* 
        //* Function: iFftLegendBox_RecordedCurveDeleteEvent-
        //*                                  LegendTextChanged(object sender, 
        //*                                  RecordedCurveSelectedEventArgs e)
        //* 
        //* Purpose:  Tranfers the vent to other event handlers interested in the event
        //* 
        //* Inputs:   sender, RecordedCurveSelectedEventArgs
        //* 
        //* Returns:  None
        //* 
        //*****************************************************************************

        private void iFftLegendBox_RecordedCurveDeleteEvent(object sender, RecordedCurveSelectedEventArgs e){
            // The curve isn't removed here; the request only reaches subscribers of
            // RecordedCurveDeleteEvent.
            fftLegendBox.SafeEventCall(RecordedCurveDeleteEvent, e);
            }

        #endregion
        /*********************************************************************
        *
        * Function:     UpdateViewToolbarButtons()
        *
        * Inputs:       string   buttonTag
        *
        *
        * Returns:      void
        *
        * Comments:     Updates toolbar viewmode buttons.
        *               This function is called when the
        *               corresponding menu items are 
        *               clicked in the View menu.
        *
        **********************************************************************/
        private void UpdateViewToolbarButtons(string buttonTag)
        {
            // The on-top branch is taken only when a populated on-top toolbar exists; otherwise
            // toolBar1 is updated, even in on-top mode. All three buttons are cleared first, so at
            // most one ends up checked, and none if buttonTag matches no tag.
            if(onTopMode && toolBarOnTop != null && toolBarOnTop.Items.Count > 0)
                {
                toolBarOnTop.SuspendLayout();
                speechMappingOnTop.viewLeftToolBarButton.Checked = false;
                speechMappingOnTop.viewBothToolBarButton.Checked = false;
                speechMappingOnTop.viewRightToolBarButton.Checked = false;

                // Matching is by Tag, not by button: in a Right+Left layout
                // UpdateToolbarButtonImages puts the tag viewLeftToolBarButton on the right-hand
                // button, so a request for the left view checks that button.
                if (buttonTag == speechMappingOnTop.viewLeftToolBarButton.Tag.ToString())
                    {
                    speechMappingOnTop.viewLeftToolBarButton.Checked = true;
                    }

                if (buttonTag == speechMappingOnTop.viewBothToolBarButton.Tag.ToString())
                    {
                    speechMappingOnTop.viewBothToolBarButton.Checked = true;
                    }

                if (buttonTag == speechMappingOnTop.viewRightToolBarButton.Tag.ToString())
                    {
                    speechMappingOnTop.viewRightToolBarButton.Checked = true;
                    }                
                // ResumeLayout(false) forces no immediate layout pass for the toolbar.
                this.toolBarOnTop.ResumeLayout(false);
                }
            else
                {
                this.toolBar1.SuspendLayout();
                viewLeftToolBarButton.Checked = false;
                viewBothToolBarButton.Checked = false;
                viewRightToolBarButton.Checked = false;

                // Same tag matching as above, on toolBar1's buttons, whose tags
                // UpdateToolbarButtonImages swaps in the same way.
                if (buttonTag == this.viewLeftToolBarButton.Tag.ToString())
                    {
                    viewLeftToolBarButton.Checked = true;
                    }

                if (buttonTag == this.viewBothToolBarButton.Tag.ToString())
                    {
                    viewBothToolBarButton.Checked = true;
                    }

                if (buttonTag == this.viewRightToolBarButton.Tag.ToString())
                    {
                    viewRightToolBarButton.Checked = true;
                    }
                this.toolBar1.ResumeLayout(false);
                }

            // The enabled state is reapplied from validEarstates after the check marks, and the
            // graph is resized because the view mode may have changed.
            SetViewModeToolbarButtonEnabledState();
            this.vsmView.ResizeGraphView();            
            }
        
        /// <summary>
        /// Enables or disables each view button together with its menu item. Only toolBar1 and the
        /// menu are touched; the on-top toolbar's view buttons keep their state.
        /// </summary>
        private void SetViewModeToolbarButtonEnabledState()
        {
            // A pair is enabled only when every bit of its flag is set in validEarstates; with the
            // default of all three flags, every pair is enabled.
            if ((validEarstates & EarStates.Left) == EarStates.Left)
            {
                viewLeftToolBarButton.Enabled = true;
                mergeMenu.speechMappingMnuViewLeft.Enabled = true; 
            }
            else
            {
                viewLeftToolBarButton.Enabled = false;
                mergeMenu.speechMappingMnuViewLeft.Enabled = false; 
            }

            if ((validEarstates & EarStates.Right) == EarStates.Right)
            {
                viewRightToolBarButton.Enabled = true;
                mergeMenu.speechMappingMnuViewRight.Enabled = true; 
            }
            else
            {
                viewRightToolBarButton.Enabled = false;
                mergeMenu.speechMappingMnuViewRight.Enabled = false; 
            }

            if ((validEarstates & EarStates.LeftRight) == EarStates.LeftRight)
            {
                viewBothToolBarButton.Enabled = true;
                mergeMenu.speechMappingMnuViewLeftRight.Enabled = true;
            }
            else
            {
                viewBothToolBarButton.Enabled = false;
                mergeMenu.speechMappingMnuViewLeftRight.Enabled = false;
            }
        }
        
        /*********************************************************************
        *
        * Function:     UpdateToolbarButtonImages()
        *
        * Inputs:       
        *
        *
        * Returns:      void
        *
        * Comments:     Updates toolbar button images according to the graphType,
        *               measurmenetEar and viewmode
        *
        **********************************************************************/
        private void UpdateToolbarButtonImages(bool onTopMode)
        {
            // Each branch sets indices into the list loaded for its toolbar: in the on-top list 0
            // left, 1 right, 2 both, 3 HL, 4 SPL, 5 reset, 6 overlay, 7 to 9 measurement ear, 10
            // control panel, 11 restore, 12 device; in toolBar1's list 0 to 4 are the same, then 5
            // text, 6 legend, 7 calibration, 8 on top, 9 device.
            if (onTopMode && toolBarOnTop != null && toolBarOnTop.Items.Count > 0)
            {
                // Left 
                if (currentDualGraphView == BinauralMode.LeftRight)
                {
                    // In the Left+Right layout the left button shows the left icon and carries the
                    // left tag. The else branch swaps icon, tooltip and tag, so the button in the
                    // left position shows, and acts for, the right ear.
                    speechMappingOnTop.viewLeftToolBarButton.ImageIndex = 0;
                    speechMappingOnTop.viewLeftToolBarButton.ToolTipText = StringResource.strShowAudiogramForLeftEar;
                    speechMappingOnTop.viewLeftToolBarButton.Tag = "viewLeftToolBarButton";
                    
                    speechMappingOnTop.viewBothToolBarButton.ImageIndex = 2;

                    // Right 
                    speechMappingOnTop.viewRightToolBarButton.ImageIndex = 1;
                    speechMappingOnTop.viewRightToolBarButton.ToolTipText = StringResource.strShowAudiogramForRightEar;
                    speechMappingOnTop.viewRightToolBarButton.Tag = "viewRightToolBarButton";
                    }
                else
                    {
                    // Left 
                    speechMappingOnTop.viewLeftToolBarButton.ImageIndex = 1;
                    speechMappingOnTop.viewLeftToolBarButton.ToolTipText = StringResource.strShowAudiogramForRightEar;
                    speechMappingOnTop.viewLeftToolBarButton.Tag = "viewRightToolBarButton";

                    speechMappingOnTop.viewBothToolBarButton.ImageIndex = 2;

                    // Right 
                    speechMappingOnTop.viewRightToolBarButton.ImageIndex = 0;
                    speechMappingOnTop.viewRightToolBarButton.ToolTipText = StringResource.strShowAudiogramForLeftEar;
                    speechMappingOnTop.viewRightToolBarButton.Tag = "viewLeftToolBarButton";
                    }

                // The HL/SPL button shows the graph type in use: index 4 for SPL, 3 for HL. In
                // this on-top branch the HL and SPL menu check marks are left unchanged.
                if (currentGraphType == GraphType.Spl)
                {
                    speechMappingOnTop.hlSplToolBarButton.ImageIndex = 4;
                }
                else
                {
                    speechMappingOnTop.hlSplToolBarButton.ImageIndex = 3;
                }

                // MeasurmentEar
                if (measurementEar == EarStates.Left)
                {
                    // Left, Right and LeftRight map to images 7, 8 and 9; any other measurementEar
                    // value leaves the icon as it was.
                    speechMappingOnTop.measurementEarToolBarButton.ImageIndex = 7;
                }

                if (measurementEar == EarStates.Right)
                {
                    speechMappingOnTop.measurementEarToolBarButton.ImageIndex = 8;
                }

                if (measurementEar == EarStates.LeftRight)
                {
                    speechMappingOnTop.measurementEarToolBarButton.ImageIndex = 9;
                }

                // Reset
                speechMappingOnTop.resetToolBarButton.ImageIndex = 5;
                // The remaining on-top buttons get fixed images, set again on every refresh.
                speechMappingOnTop.overlayToolBarButton.ImageIndex = 6;
                speechMappingOnTop.controlPanelToolBarButton.ImageIndex = 10;
                speechMappingOnTop.restoreNormalViewToolBarButton.ImageIndex = 11;
                speechMappingOnTop.deviceSelectionToolbarButton.ImageIndex = 12;
                }
            else
                {
                // Left 
                if (currentDualGraphView == BinauralMode.LeftRight)
                {
                    // Same mirroring as the on-top branch, applied to toolBar1; these tags are the
                    // ones hlSplToolBarButton_Click switches on.
                    viewLeftToolBarButton.ImageIndex = 0;
                    viewLeftToolBarButton.ToolTipText = StringResource.strShowAudiogramForLeftEar;
                    viewLeftToolBarButton.Tag = "viewLeftToolBarButton";
                    
                    viewBothToolBarButton.ImageIndex = 2;

                    // Right 
                    viewRightToolBarButton.ImageIndex = 1;
                    viewRightToolBarButton.ToolTipText = StringResource.strShowAudiogramForRightEar;
                    viewRightToolBarButton.Tag = "viewRightToolBarButton";
                    }
                else
                    {
                    // Left 
                    viewLeftToolBarButton.ImageIndex = 1;
                    viewLeftToolBarButton.ToolTipText = StringResource.strShowAudiogramForRightEar;
                    viewLeftToolBarButton.Tag = "viewRightToolBarButton";

                    viewBothToolBarButton.ImageIndex = 2;

                    // Right 
                    viewRightToolBarButton.ImageIndex = 0;
                    viewRightToolBarButton.ToolTipText = StringResource.strShowAudiogramForLeftEar;
                    viewRightToolBarButton.Tag = "viewLeftToolBarButton";
                    }

                // In this branch the HL and SPL menu check marks follow currentGraphType together
                // with the icon.
                if (currentGraphType == GraphType.Spl)
                    {
                    mergeMenu.speechMappingMnuViewHL.Checked = false;
                    mergeMenu.speechMappingMnuViewSPL.Checked = true;
                    hlSplToolBarButton.ImageIndex = 4;
                    }
                else
                    {
                    mergeMenu.speechMappingMnuViewHL.Checked = true;
                    mergeMenu.speechMappingMnuViewSPL.Checked = false;
                    hlSplToolBarButton.ImageIndex = 3;
                    }

                // Reset
                textToReadToolBarButton.ImageIndex = 5;
                // Fixed images for the remaining main toolbar buttons.
                legendToolBarButton.ImageIndex = 6;
                tubeCalibrationToolBarButton.ImageIndex = 7;
                onTopModeToolBarButton.ImageIndex = 8;
                deviceSelectionToolBarButton.ImageIndex = 9;
                }
            // Ends by re-checking the view button for the current view mode and ear, which relies
            // on the tags just written.
            UpdateViewModeToolbarButtons(currentViewMode, measurementEar);
            }

        /*********************************************************************
        *
        * Function:     LoadToolbarIcons()
        *
        * Inputs:       
        *
        * Usage - Private
        *
        * Returns:      void
        *
        * Comments:     
        *
        **********************************************************************/

        private void LoadToolbarIconsOnTop(ToolStrip toolBar)
            {
            // Create an ImageList object and add it to be displayed on the file toolbar
            this.imgToolbarOnTop = new ImageList();
            // Creates a new 16 x 16, 32-bit image list and assigns it to the given strip; the list
            // scales the two 24 x 24 resources down to that size.
            this.imgToolbarOnTop.ImageSize = new Size(16, 16);
            this.imgToolbarOnTop.ColorDepth = ColorDepth.Depth32Bit;
            toolBar.ImageList = imgToolbarOnTop;

            //Adding images to toolbar
            LoadImage(imgToolbarOnTop, "res.common_left_16x16.png");
            // Load order fixes the indices: left 0, right 1, both 2, HL 3, SPL 4, reset 5, overlay
            // 6, the three measurement-ear images 7 to 9, control panel 10, restore normal view
            // 11, device 12.
            LoadImage(imgToolbarOnTop, "res.common_right_16x16.png");
            LoadImage(imgToolbarOnTop, "res.common_both_16x16.png");
            LoadImage(imgToolbarOnTop, "res.common_hl_16x16.png");
            LoadImage(imgToolbarOnTop, "res.common_spl_16x16.png");
            LoadImage(imgToolbarOnTop, "res.ontop_reset_16x16.png");
            LoadImage(imgToolbarOnTop, "res.ontop_overlay_16x16.png");
            LoadImage(imgToolbarOnTop, "res.platform_left_16x16.png");
            LoadImage(imgToolbarOnTop, "res.platform_right_16x16.png");
            LoadImage(imgToolbarOnTop, "res.platform_both_16x16.png");
            LoadImage(imgToolbarOnTop, "res.platform_controlpanel_24x24.png");
            LoadImage(imgToolbarOnTop, "res.ontop_restoreNormalView_16x16.png");
            LoadImage(imgToolbarOnTop, "res.freefit_24x24.png");
            }
        
        /// <summary>
        /// Builds the 24 x 24 list for toolBar1; each call replaces the list assigned to the strip,
        /// and the constructor makes the only call.
        /// </summary>
        private void LoadToolbarIcons(ToolStrip toolBar)
        {
            // Create an ImageList object and add it to be displayed on the file toolbar
            this.imgToolbar = new ImageList();
            this.imgToolbar.ImageSize = new System.Drawing.Size(24, 24);
            this.imgToolbar.ColorDepth = ColorDepth.Depth32Bit;
            toolBar.ImageList = imgToolbar;

            //Adding images to toolbar
            LoadImage(this.imgToolbar, "res.common_left_24x24.png");
            // Indices: left 0, right 1, both 2, HL 3, SPL 4, text to read 5, legend 6, calibration
            // 7, on top 8, device 9, matching those set in UpdateToolbarButtonImages.
            LoadImage(this.imgToolbar, "res.common_right_24x24.png");
            LoadImage(this.imgToolbar, "res.common_both_24x24.png");
            LoadImage(this.imgToolbar, "res.common_hl_24x24.png");
            LoadImage(this.imgToolbar, "res.common_spl_24x24.png");
            LoadImage(this.imgToolbar, "res.smap_text-to-read_24x24.png");
            LoadImage(this.imgToolbar, "res.smap_legend_24x24.png");
            LoadImage(this.imgToolbar, "res.smap_calibate_24x24.png");
            LoadImage(this.imgToolbar, "res.smap_ontop_24x24.png");
            LoadImage(this.imgToolbar, "res.freefit_24x24.png");

            }

        
        /*********************************************************************
        *
        * Function:     LoadImage()
        *
        * Inputs:       ImageList imageList, string resourceName
        *
        * Usage - Private
        *
        * Returns:      Position of image in imageList
        *
        * Comments:     
        *
        **********************************************************************/

        private int LoadImage(ImageList imageList, string resourceName)
        {
            // Loads an embedded resource through Bitmap(Type, string), which looks the name up in
            // the type's assembly, scoped to the type's namespace.
            Bitmap bitmap = new Bitmap(typeof(SpeechMapping), resourceName);
            imageList.Images.Add(bitmap);
            // Returns the new image's index; the first call on an empty list returns 0. The
            // callers here ignore the result and rely on call order instead.
            return imageList.Images.Count - 1;
            }

        //*****************************************************************************
        //* 
        //* Function: SafeEventCall()
        //* 
        //* Purpose:  Catch and forward events.
        //* 
        //*****************************************************************************
        public void SafeEventCall(AudiogramClickEventHandler eh, AudiogramClickEventArgs args)
        {
            // Shows the AppStarting cursor while the handler runs and restores the saved cursor in
            // finally, so it comes back even when a subscriber throws.
            Cursor originalCursor = this.Cursor;
            this.Cursor = Cursors.AppStarting;
            try
            {
                // With no subscriber nothing is raised or logged; only the cursor changes briefly.
                if (eh != null)
                {
                    OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " BEGIN");
                    // Trace lines written by the subscriber are indented until the using scope
                    // ends.
                    using (OdsTrace.Instance.GetIndent())
                    {
                        eh(this, args);
                    }
                    OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " END (SUCCESS)");
                }
            }
            catch (Exception exception)
            {
                // An exception from a subscriber is logged as FAIL and shown in a dialog instead
                // of reaching the caller.
                OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
                ExceptionHandler.ShowExceptionDialog(exception, this, true, null);
            }
            finally
            {
                this.Cursor = originalCursor;
            }
        }
        #region Public Interface Methods

        /// <summary>
        /// Moves the view into on-top mode: sets the flags, announces the change, creates the
        /// on-top window around the graph's control handler, places it from the appearance stored
        /// for the current view mode, loads its toolbar and wires its buttons. The close and graph
        /// release handlers below clear onTopMode again.
        /// </summary>
        public void ShowOnTopWindow()
        {
            onTopMode = true;
            vsmView.OnTopMode = true;
            // Subscribers to OnTopModeChangedEvent hear true before the on-top window exists.
            SafeEventHandler.SafeEventCall(OnTopModeChangedEvent, new EventArgs<bool>(onTopMode), this);
            speechMappingOnTop = new SpeechMappingOnTop(controlHandlerGraphView);
            speechMappingOnTop.onTopModeMainWindowDisplayedEvent += new EventHandler(speechMappingOnTop_onTopModeMainWindowDisplayedEvent);
            speechMappingOnTop.Closed += new EventHandler(speechMappingOnTop_Closed);
            // On the first call toolBarOnTop is still null, so this refreshes toolBar1; the second
            // call below, made after the on-top icons are loaded, refreshes the on-top toolbar.
            UpdateToolbarButtonImages(onTopMode);

            // Setup the size and position
            speechMappingOnTop.Location = MainWindowAppearance(this.currentViewMode).UpperLeftCorner;
            speechMappingOnTop.Size = MainWindowAppearance(this.currentViewMode).Size;

            // The on-top window shows the control panel's on-top variant rather than controlPanel
            // itself.
            speechMappingOnTop.ControlPanel = GetControlPanel().GetOnTopModeControl();
            toolBarOnTop = speechMappingOnTop.GetToolBar();

            // Format toolbar
            LoadToolbarIconsOnTop(toolBarOnTop);
            UpdateToolbarButtonImages(onTopMode);
            // Reset raises MnuMeasurementResetPeakHold_Click, device selection raises
            // MnuToolsDeviceSelection_Click, measurement ear raises MeasurementEar_Click, and
            // overlay opens or closes the floating legend.
            speechMappingOnTop.ToolBarButtonReset_Click += new EventHandler(speechMappingOnTop_ToolBarButtonReset_Click);
            speechMappingOnTop.ToolBarButtonDeviceSelection_Click += new EventHandler(speechMappingOnTop_ToolBarButtonDeviceSelection_Click);
            speechMappingOnTop.ToolBarButtonMeasurementEar_Click += new EventHandler(speechMappingOnTop_ToolBarButtonMeasurementEar_Click);
            speechMappingOnTop.ToolBarButtonOverlay_Click += new EventHandler(speechMappingOnTop_ToolBarButtonOverlay_Click);

            speechMappingOnTop.ToolBarButtonSplHl_Click += new EventHandler(speechMappingOnTop_ToolBarButtonSplHl_Click);
            // The on-top view buttons reuse the View menu handlers, so they raise the same MnuView
            // events as the menu.
            speechMappingOnTop.ToolBarButtonLeft_Click += new EventHandler(speechMappingMnuViewLeft_Click);
            speechMappingOnTop.ToolBarButtonRight_Click += new EventHandler(speechMappingMnuViewRight_Click);
            speechMappingOnTop.ToolBarButtonLeftRight_Click += new EventHandler(speechMappingMnuViewLeftRight_Click);

            // connection
            speechMappingOnTop.Connect += new EventHandler(speechMappingOnTop_Connect);
            
            // Subscribes to connection changes, then calls the handler once straight away so the
            // on-top window starts with the current connection state.
            controlPanel.ConnectedChanged += new EventHandler(controlPanel_ConnectedChanged);
            controlPanel_ConnectedChanged(this, EventArgs.Empty);

            // The window is shown with this control passed to ShowForm; after that the floating
            // legend is relaunched if its stored appearance says it was visible.
            speechMappingOnTop.ShowForm(this);

            
            // In binaural mode the legend is initialized for both ears; otherwise for the current
            // measurement ear.
            if (FftLegendBoxAppearance(currentViewMode).Visible)
                {
                LaunchFftLegendBoxOnTopMode();
                if (currentViewMode == ViewMode.Binaural)
                    {
                    fftLegendBox.InitializeControl(EarStates.LeftRight);
                    }
                else
                    {
                    fftLegendBox.InitializeControl(measurementEar);
                    }
                }

            // MinimizeFormEvent with true comes last, after both windows are shown.
            SafeEventHandler.SafeEventCall(MinimizeFormEvent, new EventArgs<bool>(onTopMode), this);
            }
        
        public void ResetZoom()
        {
            this.iGraphView.ResetZoom();
            }
        #endregion
        #region OnTopControlPanel event handlers
        private void speechMappingOnTop_Options_Click(object sender, EventArgs e)
            {
            }

        private void speechMappingOnTop_BothEars_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(EarSelectionChanged, new EventArgs<EarStates>(EarStates.LeftRight), this);
            }

        private void speechMappingOnTop_RightEar_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(EarSelectionChanged, new EventArgs<EarStates>(EarStates.Right), this);
            }

        private void speechMappingOnTop_LeftEar_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(EarSelectionChanged, new EventArgs<EarStates>(EarStates.Left), this);
            }

        private void speechMappingOnTop_ToggleEar_Click(object sender, EventArgs e)
            {
            }

        private void speechMappingOnTop_Redo_Click(object sender, EventArgs e)
            {
            }

        private void speechMappingOnTop_Undo_Click(object sender, EventArgs e)
            {
            }

        private void speechMappingOnTop_ControlPanel_Click(object sender, EventArgs e)
            {
            }

        private void speechMappingOnTop_MediaPreviousTrack_Click(object sender, EventArgs e)
            {
            }

        private void speechMappingOnTop_MediaNextTrack_Click(object sender, EventArgs e)
            {
            }

        private void speechMappingOnTop_Snapshot_Click(object sender, EventArgs e)
            {
            // Raises MnuMeasurementSnapshot_Click; the control panel's Snapshot button is wired to
            // this handler in the constructor.
            SafeEventHandler.SafeEventCall(MnuMeasurementSnapshot_Click, e, this);
            }

        /// <summary>
        /// Null until ShowOnTopWindow creates the window; otherwise the window itself.
        /// </summary>
        public IWin32Window SpeechMappingOnTopWindow
        {
            get
                {
                if (speechMappingOnTop == null)
                    {
                    return null;
                    }
                return this.speechMappingOnTop;
            }
        }

        /// <summary>
        /// Sets the on-top window's minimum size from the graph type and view mode, and does
        /// nothing unless the window exists and is visible. It runs after GraphType changes, after
        /// a view mode change, and when the window reports that it has been displayed.
        /// </summary>
        private void SetOnTopModeMinimumSize()
            {
            if (this.speechMappingOnTop != null && this.speechMappingOnTop.Visible)
                {                
                // Base value 373; for HL the second value becomes 373 x 130 / 148 = 327.6,
                // truncated to 327, while for SPL it stays 373.
                int height = (int)373;
                int width = height;

                if (this.currentGraphType == GraphType.Hl)
                    {
                    width = (int)(height * 130f / 148f);// diagram ratio
                    }

                // OnTopMode size depends on ViewMode
                if (this.currentViewMode == ViewMode.Binaural)
                    {
                    // The computed value is the second argument of Size, so it sets the minimum
                    // height; the minimum width is 519 for Binaural and 260 for Monaural.
                    speechMappingOnTop.MinimumSize = new System.Drawing.Size(519, width);
                    }
                else
                    {
                    speechMappingOnTop.MinimumSize = new System.Drawing.Size(260, width);
                    if (speechMappingOnTop.Width == speechMappingOnTop.MinimumSize.Width)
                        {
                        speechMappingOnTop.Width = speechMappingOnTop.MinimumSize.Width;
                        }
                    }

                // This makes sure the view doesn't automatically get expanded after updating the diagram bounds 
                if (speechMappingOnTop.Height == height)
                    {
                    // Only when the window is exactly 373 high and the new minimum is lower, such
                    // as 327 for HL, is the height reduced to that minimum.
                    if (speechMappingOnTop.MinimumSize.Height < speechMappingOnTop.Height)
                        {
                        speechMappingOnTop.Height = speechMappingOnTop.MinimumSize.Height;
                        }
                    }
                speechMappingOnTop.Invalidate();
                }
            }

        private void speechMappingOnTop_Connect(object sender, EventArgs e)
            {
            // Asks the host to connect with ConnectAction.Connect; raised directly, and only when
            // someone has subscribed.
            if (ConnectionChangeRequest != null)
                {
                ConnectionChangeRequest(this, new ConnectActionEventArgs(ConnectAction.Connect));
                }
            }
        private void controlPanel_ConnectedChanged(object sender, EventArgs e)
            {
            // Marks the on-top window as connected for any state other than NotConnected; needs
            // speechMappingOnTop to exist, which holds once ShowOnTopWindow has created it.
            speechMappingOnTop.Connected = controlPanel.ConnectionStates != ConnectionStates.NotConnected;
            }

        #endregion
        #region ITestModalityUI public property members
        /// <summary>
        /// Keeps legend and graph on the same curve: the legend's selected index is set, the graph
        /// selects the curve for the given side, and both sides are redrawn whichever side was
        /// passed.
        /// </summary>
        public void SelectCurve(int curveNumber, EarStates side)
            {
            this.fftLegendBox.RecordedCurveSelected = curveNumber;
            this.iGraphView.SelectRecordedCurve(curveNumber, side);
            this.InvalidateAudiogramGraph(EarStates.LeftRight);
            }

        public void RefreshView()
            {
            this.vsmView.ResizeGraphView();
            }
        
        public void SetHeadlineText(string headlineText, EarStates side)
            {
            this.iGraphView.SetHeadlineText(headlineText, side);
            }

        /// <summary>
        /// Sets the View menu check marks and the matching toolbar button: Binaural picks both,
        /// Monaural with Left picks left, and Monaural with any other ear, LeftRight included,
        /// picks right.
        /// </summary>
        public void UpdateViewModeToolbarButtons(ViewMode viewMode, EarStates ear)
        {
            if (viewMode == ViewMode.Binaural)
            {
                mergeMenu.speechMappingMnuViewLeftRight.Checked = true;
                this.mergeMenu.speechMappingMnuViewLeft.Checked = false;
                this.mergeMenu.speechMappingMnuViewRight.Checked = false;
                // Passes a tag name rather than a button, so the button that gets checked follows
                // the current left and right mirroring.
                UpdateViewToolbarButtons("viewBothToolBarButton");
            }
            else
            {
                this.mergeMenu.speechMappingMnuViewLeftRight.Checked = false;
                if (ear == EarStates.Left)
                {
                    this.mergeMenu.speechMappingMnuViewLeft.Checked = true;
                    this.mergeMenu.speechMappingMnuViewRight.Checked = false;
                    UpdateViewToolbarButtons("viewLeftToolBarButton");
                }
                else
                {
                    this.mergeMenu.speechMappingMnuViewLeft.Checked = false;
                    this.mergeMenu.speechMappingMnuViewRight.Checked = true;
                    UpdateViewToolbarButtons("viewRightToolBarButton");
                }
            }     
        }

        public void InvalidateAudiogramGraph(EarStates side)
            {
            this.iGraphView.InvalidateAudiogramGraph(side);
            }
        
        /// <summary>
        /// This method and the update methods below pass their arguments straight to the graph
        /// view; this control keeps no copy of the curves or overlays.
        /// </summary>
        public void ZeroAudiogramCurve(IToneAudiogramCurve zeroAudiogramCurve, AudiogramCurveType type, EarStates side, Types.Action action)
            {
            this.iGraphView.ZeroAudiogramCurve(zeroAudiogramCurve, type, side, action);
            }

        public void UpdateNormalAudiogramOverlay(IToneAudiogramCurve normalAudiogramCurve, Color color, bool draw)
            {
            this.iGraphView.UpdateNormalAudiogramOverlay(normalAudiogramCurve, color, draw);
            }

        public void UpdateUnusableAreaOverlay(IToneAudiogramCurve curve, Color color, AudiogramCurveType type, bool draw, EarStates side)
            {
            this.iGraphView.UpdateUnusableAreaOverlay(curve, color, type, draw, side);
            }

        public void UpdateSeverityOverlay(ISeverityBands curve, bool draw, EarStates side)
            {
            this.iGraphView.UpdateSeverityOverlay(curve, draw, side);
            }

        public void UpdateAxisPictures(ISymbolPoints pictures, bool draw, EarStates side)
            {
            this.iGraphView.UpdateAxisPictures(pictures, draw, side);
            }

        public void UpdateSpeechBananaOverlay(IToneAudiogramCurve curve, Color color, Color fillColor, bool draw, EarStates side)
            {
            this.iGraphView.UpdateSpeechBananaOverlay(curve, color, fillColor, draw, side);
            }

        public void UpdateSpeechLettersOverlay(ISymbolPoints speechLettersDefinition, Color color, bool draw, EarStates side)
            {
            this.iGraphView.UpdateSpeechLettersOverlay(speechLettersDefinition, color, draw, side);
            }

        public void InitializeAudiogramGraphs(ViewMode viewMode)
            {
            this.iGraphView.InitializeAudiogramGraphs(viewMode);
            }
        
        public void UpdateCurve(IDualAudiogramCurve curve, EarStates side, AudiogramCurveType type, bool colored, bool showSymbols, bool useReferenceAudiogram)
            {
            this.iGraphView.UpdateCurve(curve, side, type, colored, showSymbols, useReferenceAudiogram);
            }

        /// <summary>
        /// Removal is an UpdateLiveFallingPeakCurve call with a null curve, a transparent color and
        /// Action.Remove; the peak and average removals below follow the same pattern.
        /// </summary>
        public void RemoveLiveFallingPeakCurve(EarStates side)
            {
            this.iGraphView.UpdateLiveFallingPeakCurve(null, Color.Transparent, side, BriteMex.Plugin.Shared.Vsm.Types.Action.Remove);
            }

        public void UpdateLiveFallingPeakCurve(IFftCurve curve, Color color, EarStates side, Types.Action action)
            {
            this.iGraphView.UpdateLiveFallingPeakCurve(curve, color, side, action);
            }

        public void RemoveLivePeakCurve(EarStates side)
            {
            this.iGraphView.UpdateLivePeakCurve(null, Color.Transparent, side, BriteMex.Plugin.Shared.Vsm.Types.Action.Remove);
            }

        public void UpdateLivePeakCurve(IFftCurve curve, Color color, EarStates side, Types.Action action)
            {
            this.iGraphView.UpdateLivePeakCurve(curve, color, side, action);
            }

        /// <summary>
        /// The average curve takes three colors; for removal they are transparent, transparent and
        /// white.
        /// </summary>
        public void RemoveLiveAverageCurve(EarStates side)
            {
            this.iGraphView.UpdateLiveAverageCurve(null, Color.Transparent, Color.Transparent, Color.White, side, BriteMex.Plugin.Shared.Vsm.Types.Action.Remove);
            }

        public void UpdateLiveAverageCurve(IFftCurve curve, Color curveColor, Color barCurveColor, Color fillColor, EarStates side, Types.Action action)
            {
            this.iGraphView.UpdateLiveAverageCurve(curve, curveColor, barCurveColor, fillColor, side, action);
            }

        public void UpdateVuMeter(float volume, EarStates side)
            {
            this.iGraphView.UpdateVuMeter(volume, side);
            }

        /// <summary>
        /// Passes the recorded data to the graph, refreshes the legend for one ear or both, then
        /// raises RecordedCurveSelectionEvent so subscribers select a first curve. With no recorded
        /// curves Count is 0 and no selection is raised.
        /// </summary>
        public void UpdateRecordedCurves(IRecordedFftData speechMappingData, EarStates enabledEar)
        {
            this.iGraphView.UpdateRecordedCurves(speechMappingData);
            EarStates earForLegend;
            // Monaural uses the enabled ear, with LeftRight narrowed to Left; Binaural always uses
            // LeftRight.
            if (this.currentViewMode == ViewMode.Monaural)
                {
                earForLegend = enabledEar;
                if (earForLegend == EarStates.LeftRight)
                    {
                    earForLegend = EarStates.Left;
                    }
                }
            else
                {
                earForLegend = EarStates.LeftRight;
                }
            fftLegendBox.UpdateRecordedCurvesLegend(speechMappingData, earForLegend);

            if (speechMappingData.Count > 0)
                {
                // Binaural selects curve 0 for both ears when both halves exist and are valid,
                // otherwise for Left, otherwise for Right; if neither half of curve 0 is valid,
                // nothing is raised.
                if (this.currentViewMode == ViewMode.Binaural)
                    {
                    if ((speechMappingData[0][EarStates.Left] != null && speechMappingData[0][EarStates.Right] != null) &&
                        (speechMappingData[0][EarStates.Left].Valid == true && speechMappingData[0][EarStates.Right].Valid == true))
                    {
                        fftLegendBox.SafeEventCall(RecordedCurveSelectionEvent, new RecordedCurveSelectedEventArgs(0, EarStates.LeftRight));
                        }
                    else if ((speechMappingData[0][EarStates.Left] != null) && (speechMappingData[0][EarStates.Left].Valid == true))                    {
                        fftLegendBox.SafeEventCall(RecordedCurveSelectionEvent, new RecordedCurveSelectedEventArgs(0, EarStates.Left));
                        }
                    else if ((speechMappingData[0][EarStates.Right] != null) && (speechMappingData[0][EarStates.Right].Valid == true))
                        {
                        fftLegendBox.SafeEventCall(RecordedCurveSelectionEvent, new RecordedCurveSelectedEventArgs(0, EarStates.Right));
                        }
                    }
                else
                    {
                    // Monaural scans for the lowest curve index that is valid for earForLegend.
                    // Example: curve 0 invalid, curves 1 and 2 valid gives 1, since later indices
                    // fail the firstRecordedCurveNumber > curve test. If no curve qualifies,
                    // Int32.MaxValue is passed on.
                    int firstRecordedCurveNumber = Int32.MaxValue;
                    for (int curve = 0; curve < speechMappingData.Count; curve++)
                        {
                        if ((speechMappingData[curve][earForLegend] != null) && (speechMappingData[curve][earForLegend].Valid == true) && (firstRecordedCurveNumber > curve))
                            {
                            firstRecordedCurveNumber = curve;
                            }
                        }
                    // The event carries enabledEar, which can still be LeftRight even though the
                    // search used Left.
                    fftLegendBox.SafeEventCall(RecordedCurveSelectionEvent, new RecordedCurveSelectedEventArgs(firstRecordedCurveNumber, enabledEar));
                    }
                }   
            }

        public void ClearAllAudiogramCurves(EarStates side)
            {
            this.iGraphView.ClearAllAudiogramCurves(side);
            }
        #endregion
        #region ITestModalityUI public properties
        //*****************************************************************************
        //* 
        //* Function:        ZoomEnabled property
        //* 
        //* Purpose:        Get or set the Zoomable property on both audiogram graphs.
        //* 
        //* Inputs:            Boolean Zoomable
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Layout"), Description("Get or set the Zoomable property on both audiogram graphs.")]
        public bool Zoomable
            {
            // Zoomable and GraphAreaVisible read and write the graph view directly, with no local
            // copy.
            get
                {
                return this.iGraphView.Zoomable;
                }
            set
                {
                this.iGraphView.Zoomable = value;
                }
            }


        //*****************************************************************************
        //* 
        //* Function:        GrapAreaVisible property
        //* 
        //* Purpose:        Get or set the GraphAreaVisible property (the Graph area will become invisible).
        //* 
        //* Inputs:            Boolean GraphAreaVisible
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Layout"), Description("Get or set the GraphAreaVisible property (the Graph area will become invisible).")]
        public bool GraphAreaVisible
            {
            get
                {
                return this.iGraphView.GraphAreaVisible;
                }
            set
                {
                this.iGraphView.GraphAreaVisible = value;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        MeasurementEar property
        //* 
        //* Purpose:        Get or set Measurement ear.
        //* 
        //* Inputs:            EarStates MeasurementEar
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set Measurement ear.")]
        public EarStates MeasurementEar
            {
            get
                {
                    // The getter asks the graph, while the setter also keeps the value in
                    // measurementEar for the toolbar code and the legend.
                    return this.iGraphView.MeasurementEar;
                    }

            set
                {
                // The field is written first because UpdateToolbarButtonImages reads it for the
                // measurement-ear icon and the monaural view button.
                this.measurementEar = value;
                this.iGraphView.EarSelection = this.measurementEar; // Changes from Monaural/Left+Right
                this.iGraphView.MeasurementEar = measurementEar;
                UpdateToolbarButtonImages(onTopMode);
                // The on-top window is repainted whenever it exists, visible or not.
                if (this.speechMappingOnTop != null)
                {
                    this.speechMappingOnTop.Invalidate();
                }
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        GraphViewMode property
        //* 
        //* Purpose:        Get or set View Mode (Monaural, Binaural).
        //* 
        //* Inputs:            None.
        //* 
        //* Returned value:    ViewMode.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set View Mode (Monaural, Binaural).")]
        public ViewMode GraphViewMode
            {
            get
                {
                return this.currentViewMode;
                }
            set
                {
                // save current mainwindow position and size
                if (this.onTopMode && this.speechMappingOnTop != null && this.speechMappingOnTop.Visible)
                {
                    // Stores the on-top window size under the old view mode before currentViewMode
                    // changes, because MainWindowAppearance is keyed by mode. Example: going from
                    // Binaural to Monaural saves the binaural size, then applies the size last
                    // stored for Monaural.
                    MainWindowAppearance(currentViewMode).Size = this.speechMappingOnTop.Size;
                }

                this.currentViewMode = value;
        
                // Reset mainwindow position and size
                if (this.onTopMode && this.speechMappingOnTop != null && this.speechMappingOnTop.Visible)
                {
                    // Applies the new mode's stored size and position, and moves the floating
                    // legend to the position stored for the new mode.
                    this.speechMappingOnTop.Size = MainWindowAppearance(currentViewMode).Size;
                    this.speechMappingOnTop.Location = MainWindowAppearance(currentViewMode).UpperLeftCorner;

                    // Update legendform position for the new view type
                    if (this.fftLegendBoxOnTop != null)
                    {
                        this.fftLegendBoxOnTop.Location = FftLegendBoxAppearance(currentViewMode).UpperLeftCorner;
                    }
                }

                // Graph first, then legend box size, floating legend resize, and finally vsmView's
                // own mode.
                this.iGraphView.GraphViewMode = this.currentViewMode;
                this.vsmView.SetLegendBoxSize(this.currentViewMode);

                // update wordbox width and location texts if legendbox on top is visible
                if (this.fftLegendBoxOnTop != null && fftLegendBoxOnTop.Visible)
                    {
                    this.fftLegendBoxOnTop.ResizeFftLegendBox();
                    }
                this.vsmView.GraphViewMode = this.currentViewMode;

                if (this.onTopMode && this.speechMappingOnTop != null && this.speechMappingOnTop.Visible)
                    {
                    // The minimum size depends on the new view mode, so it is recomputed here and
                    // the stored size is applied once more afterwards.
                    SetOnTopModeMinimumSize();
                    this.speechMappingOnTop.Size = MainWindowAppearance(currentViewMode).Size;
                    }

                }
            }

        //*****************************************************************************
        //* 
        //* Function:        DualGraphView property
        //* 
        //* Purpose:        Get or set Dual Graph View mode (Left+Right, Right+Left).
        //* 
        //* Inputs:            None.
        //* 
        //* Returned value:    BinauralMode.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set Dual Graph View mode (Left+Right, Right+Left).")]
        public BinauralMode DualGraphView
            {
            get
                {
                return this.currentDualGraphView;
                }
            set
                {
                // Pushes the layout to graph and legend, then refreshes icons and tags before the
                // view buttons are re-checked, since the check matches the swapped tags.
                this.currentDualGraphView = value;
                this.iGraphView.DualGraphView = this.currentDualGraphView;
                this.fftLegendBox.DualGraphView = this.currentDualGraphView;
                UpdateToolbarButtonImages(this.onTopMode);
                UpdateViewModeToolbarButtons(this.currentViewMode, this.measurementEar);
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        GraphType property
        //* 
        //* Purpose:         Set Graph Type(SPL/HL).
        //* 
        //* Inputs:            None.
        //* 
        //* Returned value:    GraphType.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Set Graph Type (SPL/HL).")]
        public GraphType GraphType
            {
            get
                {
                return this.currentGraphType;
                }
            set
                {
                // Toolbar icons and menu marks are refreshed before the graph gets the new type;
                // the on-top minimum size is recomputed because HL and SPL give different values
                // in SetOnTopModeMinimumSize (327 against 373).
                this.currentGraphType = value;
                UpdateToolbarButtonImages(onTopMode);
                this.iGraphView.GraphType = this.currentGraphType;

                if (this.speechMappingOnTop != null)
                {
                    SetOnTopModeMinimumSize();
                    this.speechMappingOnTop.Invalidate();
                }
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        LiveCurveType property
        //* 
        //* Purpose:        Set the Live Curve Type.
        //* 
        //* Inputs:            None.
        //* 
        //* Returned value:    FftPresentationMode.
        //*
        //*****************************************************************************
        [Category("Behavior"), Description("Set the Live Curve type property (Bars, Pins).")]
        public FftPresentationMode LiveCurveType
        {
            get
            {
                return this.liveCurveType;
            }
            set
            {
                // Cached here and pushed to the graph; the getter returns the cached value.
                this.liveCurveType = value;
                this.iGraphView.LiveCurveType = this.liveCurveType;
            }
        }

        public int VuMeterReferenceLevel
        {
            get
            {
                return this.vuMeterReferenceLevel;
            }
            set
            {
                // Same caching as LiveCurveType: the getter returns the last value set here rather
                // than one read from the graph.
                this.vuMeterReferenceLevel = value;
                this.iGraphView.VuMeterReferenceLevel = this.vuMeterReferenceLevel;
            }
        }
        //*****************************************************************************
        //* 
        //* Function:        LiveCurveResolution property
        //* 
        //* Purpose:        Set the Live Curve Resolution.
        //* 
        //* Inputs:            None.
        //* 
        //* Returned value:    FftResolution.
        //*
        //*****************************************************************************
        [Category("Behavior"), Description("Set the Live Curve resolution property (3 or 24 pins per octave).")]
        public FftResolution LiveCurveResolution
            {
            get
                {
                return this.liveCurveResolution;
                }
            set
                {
                // Cached and forwarded in the same way as LiveCurveType and VuMeterReferenceLevel.
                this.liveCurveResolution = value;
                this.iGraphView.LiveCurveResolution = this.liveCurveResolution;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        Audiogram1Editable property
        //* 
        //* Purpose:        Get or Set Audiogram 1 Editable property.
        //* 
        //* Inputs:            Boolean Editable.
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or Set Audiogram 1 Editable property.")]
        public bool Audiogram1Editable
            {
            get
                {
                // Both audiograms start editable, as set in InitializeVsmView.
                return this.iGraphView.Audiogram1Editable;
                }
            set
                {
                this.iGraphView.Audiogram1Editable = value;
                }
            }


        //*****************************************************************************
        //* 
        //* Function:        Audiogram2Editable property
        //* 
        //* Purpose:        Get or Set Audiogram 2 Editable property.
        //* 
        //* Inputs:            Boolean Editable.
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or Set Audiogram 2 Editable property.")]
        public bool Audiogram2Editable
            {
            get
                {
                return this.iGraphView.Audiogram2Editable;
                }
            set
                {
                this.iGraphView.Audiogram2Editable = value;
                }
            }


        //*****************************************************************************
        //* 
        //* Function:        HideRecordedCurves property
        //* 
        //* Purpose:        Get or Set the HideRecordedCurves property (the Recorded curves will become invisible).
        //* 
        //* Inputs:            Boolean ShowRecordedHlCurves
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the Show Recorded Peak curve option.")]
        public bool HideRecordedCurves
            {
            get
                {
                // Recorded-curve visibility flags are held only by the graph view.
                return this.iGraphView.HideRecordedCurves;
                }
            set
                {
                if (debugOn && debugOn) OdsTrace.Instance.WriteInfo("[speechMapping] HideRecordedCurves set(): " + value.ToString());
                this.iGraphView.HideRecordedCurves = value;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        ShowRecordedPeakCurves property
        //* 
        //* Purpose:        Get or Set the ShowRecordedPeakCurve property (ist curves will become visible).
        //* 
        //* Inputs:            Boolean ShowRecordedHlCurves
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the Show Recorded Peak curve option.")]
        public bool ShowRecordedPeakCurves
            {
            get
                {
                return this.iGraphView.ShowRecordedPeakCurves;
                }
            set
                {
                if (debugOn && debugOn) OdsTrace.Instance.WriteInfo("[speechMapping] ShowRecordedPeakCurves set(): " + value.ToString());
                this.iGraphView.ShowRecordedPeakCurves = value;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        ShowRecordedAverageCurves property
        //* 
        //* Purpose:        Get or Set the ShowRecordedAverageCurve property (ist curves will become visible).
        //* 
        //* Inputs:            Boolean ShowRecordedAverageCurves
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the Show Recorded Average curve option.")]
        public bool ShowRecordedAverageCurves
            {
            get
                {
                return this.iGraphView.ShowRecordedAverageCurves;
                }
            set
                {
                if (debugOn && debugOn) OdsTrace.Instance.WriteInfo("[speechMapping] ShowRecordedAverageCurves set(): " + value.ToString());
                this.iGraphView.ShowRecordedAverageCurves= value;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        Pictures property
        //* 
        //* Purpose:        Get or Set the Pictures property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean Pictures
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Pictures on the axes of the audiogram graph.")]
        public bool Pictures
            {
            get
                {
                return this.vsmView.Pictures;
                }
            set
                {
                // Overlay properties keep vsmView and the View menu check mark in step; the
                // overlay menu handlers read that check mark to compute the next value, so a value
                // set here becomes the starting point of the next menu click.
                this.vsmView.Pictures = value;
                mergeMenu.speechMappingMnuViewOverlaysPictures.Checked = value;
                }
            }



        //*****************************************************************************
        //* 
        //* Function:        SpeechBanana property
        //* 
        //* Purpose:        Get or Set the SpeechBanana property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean SpeechBanana
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Speech Banana overlay in the audiogram graph.")]
        public bool SpeechBanana
            {
            get
                {
                return this.vsmView.SpeechBanana;
                }
            set
                {
                this.vsmView.SpeechBanana = value;
                mergeMenu.speechMappingMnuViewOverlaysSpeechBanana.Checked = value;
                }
            }



        //*****************************************************************************
        //* 
        //* Function:        SpeechLetters property
        //* 
        //* Purpose:        Get or Set the SpeechLetters property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean SpeechLetters
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Speech Letters overlay in the audiogram graph.")]
        public bool SpeechLetters
            {
            get
                {
                return this.vsmView.SpeechLetters;
                }
            set
                {
                this.vsmView.SpeechLetters = value;
                mergeMenu.speechMappingMnuViewOverlaysSpeechLetters.Checked = value;
                }
            }



        //*****************************************************************************
        //* 
        //* Function:        Severity property
        //* 
        //* Purpose:        Get or Set the DynamicRange property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean Severity
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Severity overlay in the audiogram graph.")]
        public bool Severity
            {
            get
                {
                return this.vsmView.Severity;
                }
            set
                {
                this.vsmView.Severity = value;
                mergeMenu.speechMappingMnuViewOverlaysSeverity.Checked = value;
                }
            }



        //*****************************************************************************
        //* 
        //* Function:        NormalAudiogram property
        //* 
        //* Purpose:        Get or Set the NormalAudiogram property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean NormalAudiogram
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Normal Audiogram overlay in the audiogram graph.")]
        public bool NormalAudiogram
            {
            get
                {
                return this.vsmView.NormalAudiogram;
                }
            set
                {
                this.vsmView.NormalAudiogram = value;
                mergeMenu.speechMappingMnuViewOverlaysNormalAudiogram.Checked = value;
                }
            }



        //*****************************************************************************
        //* 
        //* Function:        UnusableArea property
        //* 
        //* Purpose:        Get or Set the UnusableArea property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean UnusableArea
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Unusable Area overlay in the audiogram graph.")]
        public bool UnusableArea
            {
            get
                {
                return this.vsmView.UnusableArea;
                }
            set
                {
                this.vsmView.UnusableArea = value;
                mergeMenu.speechMappingMnuViewOverlaysUnusableArea.Checked = value;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        PersonalSpeechBanana property
        //* 
        //* Purpose:        Get or Set the PersonalSpeechBanana property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean PersonalSpeechBanana
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Personal Speech Banana overlay in the audiogram graph.")]
        public bool PersonalSpeechBanana
        {
            get
            {
                return this.vsmView.PersonalSpeechBanana;
            }
            set
            {
                this.vsmView.PersonalSpeechBanana = value;
                mergeMenu.speechMappingMnuViewOverlaysPersonalSpeechBanana.Checked = value;
            }
        }

        //*****************************************************************************
        //* 
        //* Function:        PredictedUclLeft property
        //* 
        //* Purpose:        Get or Set the PredictedUclLeft property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean PredictedUclLeft
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Predicted UCL overlay in the Left side audiogram graph.")]
        public bool PredictedUclLeft
            {
            get
                {
                return this.vsmView.PredictedUclLeft;
                }
            set
                {                
                // Predicted UCL flags have no menu item, so only vsmView is updated.
                this.vsmView.PredictedUclLeft = value;                
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        PredictedUclRight property
        //* 
        //* Purpose:        Get or Set the PredictedUclRight property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean PredictedUclRight
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Predicted UCL overlay in the Right side audiogram graph.")]
        public bool PredictedUclRight
            {
            get
                {
                return this.vsmView.PredictedUclRight;
                }
            set
                {                
                this.vsmView.PredictedUclRight = value;                
                }
            }


        //*****************************************************************************
        //* 
        //* Function:        VisibleSpeech property
        //* 
        //* Purpose:        Get or Set the VisibleSpeech property for the audiogram
        //*                    according to a category with the following name, type and container
        //*                    
        //* Inputs:            Boolean VisibleSpeech
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("OverlaySelections"), Description("Show Visible Speech overlay in the audiogram graph.")]
        public bool VisibleSpeech
        {
            get
            {
                return this.vsmView.VisibleSpeech;
            }
            set
            {
                this.vsmView.VisibleSpeech = value;
                mergeMenu.speechMappingMnuViewOverlaysVisibleSpeech.Checked = value;
            }
        }

        //*****************************************************************************
        //* 
        //* Function:        EarSelection property
        //* 
        //* Purpose:        Set the left/right/leftandright property for the audiogram-
        //*                    and Fftcontrols
        //*                    
        //* Inputs:            Integer EarSelection
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************

        public EarStates EarSelection
        {
            set
            {
                // Write-only: updates the cached ear and the graph's ear selection, but unlike the
                // MeasurementEar setter it leaves the graph's measurement ear and the toolbar
                // icons as they are.
                this.measurementEar = value;
                this.iGraphView.EarSelection = this.measurementEar; // Changes from Monaural/Left+Right
            }

        }
        //*****************************************************************************
        //* 
        //* Function:        GraphBackgroundColor property
        //* 
        //* Purpose:        Get or set the Background color of the graph.
        //* 
        //* Inputs:            Color GraphBackgroundColor
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Layout"), Description("Get or set the Background color of the graph area.")]
        public Color GraphBackgroundColor
            {
            get
                {
                // Colors and demo-label settings are read and written on the graph view directly.
                return this.iGraphView.GraphBackgroundColor;
                }
            set
                {
                this.iGraphView.GraphBackgroundColor = value;
                }
            }


        //*****************************************************************************
        //* 
        //* Function:        DemoLabelColor property
        //* 
        //* Purpose:        Get or set the ForeColor of the internal Demolabel.
        //* 
        //* Inputs:            Color DemoLabelColor
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Layout"), Description("Get or set the ForeColor of the Demo Label Label.")]
        public Color DemoLabelColor
            {
            get
                {
                return this.iGraphView.DemoLabelColor;
                }
            set
                {
                this.iGraphView.DemoLabelColor = value;
                }
            }


        //*****************************************************************************
        //* 
        //* Function:        DemoPeriodLabelColor property
        //* 
        //* Purpose:        Get or set the ForeColor of the internal DemoPeriodLabel.
        //* 
        //* Inputs:            Color DemoPeriodLabelColor
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Layout"), Description("Get or set the ForeColor of the Demo Period Label Label.")]
        public Color  DemoPeriodLabelColor
            {
            get
                {
                return this.iGraphView.DemoPeriodLabelColor;
                }
            set
                {
                this.iGraphView.DemoPeriodLabelColor = value;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        ShowDemoLabel property
        //* 
        //* Purpose:        Get or set the ShowDemoLabel option (this is used for licensing).
        //* 
        //* Inputs:            Boolean ShowDemoLabel
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the ShowDemoLabel option (this is used for licensing).")]
        public bool ShowDemoLabel
            {
            get
                {
                // Licensing display values are held only by the graph view.
                return this.iGraphView.ShowDemoLabel;
                }
            set
                {
                this.iGraphView.ShowDemoLabel = value;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        RemainingTrialPeriod property
        //* 
        //* Purpose:        Get or set the remaining trial period (this is used for licensing).
        //* 
        //* Inputs:            Integer RemainingTrialPeriod
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the remaining trial period (this is used for licensing).")]
        public int RemainingTrialPeriod
            {
            get
                {
                return this.iGraphView.RemainingTrialPeriod;
                }
            set
                {
                this.iGraphView.RemainingTrialPeriod = value;
                }
            }

        [Category("Misc"), Description("Get or set the valid ear states for this test modality (must be Set before Get!).")]
        public EarStates ValidEarstates
        {
            get { return this.validEarstates; }
            set
            {
                // Setting the flags immediately re-evaluates which view buttons and menu items are
                // enabled.
                this.validEarstates = value;
                SetViewModeToolbarButtonEnabledState();
            }
        }

        [Category("Misc"), Description("Get or set the current connection state.")]
        public virtual ConnectionState ConnnectionState
        {
            get
            {
                return currentConnectionState;
            }
            set
            {
                // Tube calibration is allowed only in the Connected state; every other state
                // disables both the menu item and the toolbar button.
                currentConnectionState = value;

                if (this.currentConnectionState == ConnectionState.Connected)
                {
                    mergeMenu.speechMappingMnuToolsCalibrationTube.Enabled = true;
                    tubeCalibrationToolBarButton.Enabled = true;
                }
                else
                {
                    mergeMenu.speechMappingMnuToolsCalibrationTube.Enabled = false;
                    tubeCalibrationToolBarButton.Enabled = false;
                }
            }
        }

        //*****************************************************************************
        //* 
        //* Function:        MeasurementType property
        //* 
        //* Purpose:        Get or set the Measurement Type property .
        //* 
        //* Inputs:            MeasurementSubType MeasurementType
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the Measurement Type property (Recorded Peak curves or Average curves are shown).")]
        public MeasurementSubType MeasurementType
            {
            get
                {
                return this.iGraphView.MeasurementType;
                }
            set
                {
                this.iGraphView.MeasurementType = value;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        DateLabelText1 property
        //* 
        //* Purpose:        Get or set the CurveDate label text.
        //* 
        //* Inputs:            string dateLabelText1
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the CurveDate label text.")]
        public string DateLabelText1
            {
            get
                {
                return this.iGraphView.DateLabelText1;
                }
            set
                {
                this.iGraphView.DateLabelText1 = value;
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        DateLabelText2 property
        //* 
        //* Purpose:        Get or set the CurveDate label text.
        //* 
        //* Inputs:            string dateLabelText2
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the CurveDate label text.")]
        public string DateLabelText2
            {
            get
                {
                return this.iGraphView.DateLabelText2;
                }
            set
                {
                this.iGraphView.DateLabelText2 = value;
                }
            }


        //*****************************************************************************
        //* 
        //* Function:        HelpNamespace property
        //* 
        //* Purpose:        Get or set the Help Namespace of this component.
        //* 
        //* Inputs:            String HelpNamespace
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc")]
        [Description("Get or set the Help Namespace of this component.")]
        public String HelpNamespace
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

        //*****************************************************************************
        //* 
        //* Function:        HelpKeyword property
        //* 
        //* Purpose:        Get or set the Help Keyword of this component.
        //* 
        //* Inputs:            String HelpKeyword
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the Help Keyword of this component.")]
        public String HelpKeyword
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

        //*****************************************************************************
        //* 
        //* Function:        HelpNameSpaceOnTopWindow property
        //* 
        //* Purpose:        Get or set the Help Name Space of the OnTop window of this component..
        //* 
        //* Inputs:            String HelpNameSpaceOnTopWindow
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the Help Name Space of the OnTop window of this component.")]
        public String HelpNameSpaceOnTopWindow
            {
            get
                {
                // Returns an empty string when no on-top window exists.
                if (speechMappingOnTop != null)
                    {
                    return speechMappingOnTop.HelpNamespace;
                    }
                else
                    {
                    return "";
                    }
                }
            set
                {
                // Applies to whichever on-top windows exist now; a legend window launched later
                // copies the main on-top window's values in LaunchFftLegendBoxOnTopMode.
                if (speechMappingOnTop != null)                    
                    {
                    speechMappingOnTop.HelpNamespace = value;
                    }
                if (fftLegendBoxOnTop != null)
                    {
                    fftLegendBoxOnTop.HelpNamespace = value;
                    }
                }
            }

        //*****************************************************************************
        //* 
        //* Function:        HelpKeyWordOnTopWindow property
        //* 
        //* Purpose:        Get or set the Help Keyword of the OnTop window of this component..
        //* 
        //* Inputs:            String HelpKeyWordOnTopWindow
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set the Help Keyword of the OnTop window of this component.")]
        public String HelpKeyWordOnTopWindow
            {
            get
                {
                // Same fallback as HelpNameSpaceOnTopWindow: an empty string without an on-top
                // window.
                if (speechMappingOnTop!= null)
                    {
                    return speechMappingOnTop.HelpKeyword;
                    }
                else
                    {
                    return "";
                    }

                }
            set
                {
                if (speechMappingOnTop != null)
                    {
                    speechMappingOnTop.HelpKeyword = value;
                    }
                if (fftLegendBoxOnTop != null)
                {
                    fftLegendBoxOnTop.HelpKeyword = value;
                }

                }
            }

        //*****************************************************************************
        //* 
        //* Function:        WriteProtected property
        //* 
        //* Purpose:        Get or set WriteProtected property.
        //* 
        //* Inputs:            Boolean WriteProtected
        //* 
        //* Returned value:    None.
        //*
        //*****************************************************************************
        [Category("Misc"), Description("Get or set WriteProtected property.")]
        public bool FftLegendWriteProtected
            {
            get
                {
                // Write protection is stored by vsmView.
                return this.vsmView.FftLegendWriteProtected;
                }
            set
                {
                this.vsmView.FftLegendWriteProtected = value;
                }
            }


        #endregion

        private void SpeechMapping_HelpRequested(object sender, HelpEventArgs hlpevent)
            {
            // Passes ToString() of this control with the docked help namespace and keyword; the
            // on-top windows hold their own pair.
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
            }

        #region Toolbar and Menu eventhandlers
        // Handles HL/SPL, Left, Both and Right toolbar buttons
        private void hlSplToolBarButton_Click(object sender, EventArgs e)
        {
            // The cast assumes a ToolStripButton sender, which holds for every toolBar1 item wired
            // to this handler.
            ToolStripButton button = (ToolStripButton)sender;
            
            // Dispatch is by Tag, so once the left and right tags are swapped for a Right+Left
            // layout, the physically left button raises MnuViewRight_Click. A tag not listed here
            // falls through with no action.
            switch (button.Tag.ToString())
            {
                
                case "viewLeftToolBarButton":
                    // Only the field changes here; the GraphViewMode setter's resizing and window
                    // work runs only if a subscriber sets that property.
                    this.currentViewMode = ViewMode.Monaural;
                    SafeEventHandler.SafeEventCall(MnuViewLeft_Click,this);
                    break;
                case "viewRightToolBarButton":
                    this.currentViewMode = ViewMode.Monaural;
                    SafeEventHandler.SafeEventCall(MnuViewRight_Click, this);
                    break;
                case "viewBothToolBarButton":
                    this.currentViewMode = ViewMode.Binaural;
                    SafeEventHandler.SafeEventCall(MnuViewLeftRight_Click, this);           
                    break;
                case "hlSplToolBarButton":
                    // Push-button actions clear Checked so the button never stays pressed.
                    button.Checked = false;
                    // Requests the other graph type, HL asking for SPL and SPL for HL;
                    // currentGraphType itself changes only when a subscriber sets GraphType.
                    if (this.currentGraphType == GraphType.Hl)
                    {
                        SafeEventHandler.SafeEventCall(MnuViewSPL_Click, this);            
                    }
                    else
                    {
                        SafeEventHandler.SafeEventCall(MnuViewHL_Click, this);
                    }
                    vsmView.ResizeGraphView();
                    break;
                case "textToReadToolBarButton":
                    button.Checked = false;
                    SafeEventHandler.SafeEventCall(MnuViewShowText_Click, this);            
                    break;
                case "deviceSelectionToolBarButton":
                    button.Checked = false;
                    SafeEventHandler.SafeEventCall(MnuToolsSelectDevice_Click, this);
                    break;
                case "legendToolBarButton":
                    button.Checked = false;
                    // The legend toggle is handled locally, and no event is raised.
                    ToggleFftLegendBoxVisibility();
                    break;
                case "tubeCalibrationToolBarButton":
                    button.Checked = false;
                    SafeEventHandler.SafeEventCall(MnuToolsCalibrationTube_Click, this);      
                    break;
                case "onTopModeToolBarButton":
                    button.Checked = false;
                    SafeEventHandler.SafeEventCall(MnuViewOnTopWindow_Click, this);
                     break;
            }
        }
        #endregion

        #region ISpeechMappingControl eventhandlers

        /// <summary>
        /// Public overlay events, re-raised from vsmView and from the overlay menu items; each
        /// carries the requested on or off value.
        /// </summary>
        public event EventHandler<EventArgs<bool>> PicturesSelection_Changed;
        public event EventHandler<EventArgs<bool>> SpeechBananaSelection_Changed;
        public event EventHandler<EventArgs<bool>> SpeechLettersSelection_Changed;
        public event EventHandler<EventArgs<bool>> SeveritySelection_Changed;
        public event EventHandler<EventArgs<bool>> NormalAudiogramSelection_Changed;
        public event EventHandler<EventArgs<bool>> UnusableAreaSelection_Changed;
        public event EventHandler<EventArgs<bool>> PersonalSpeechBananaSelection_Changed;
        public event EventHandler<EventArgs<bool>> VisibleSpeechSelection_Changed;
        public event EventHandler DefaultOverlaySettings_Click;
        public event EventHandler OverlaySelectionChanged;
        public event EventHandler<EventArgs<EarStates>> EarSelectionChanged;

        private void vsmView_PicturesSelection_Changed(object sender, EventArgs<bool> e)
            {
            if (PicturesSelection_Changed != null)
                {
                // A new EventArgs with the same value is raised with this control as sender.
                SafeEventHandler.SafeEventCall(PicturesSelection_Changed, new EventArgs<bool>(e.Value), this);
                }
            }
        private void vsmView_SpeechBananaSelection_Changed(object sender, EventArgs<bool> e)
            {
            if (SpeechBananaSelection_Changed != null)
                {
                SafeEventHandler.SafeEventCall(SpeechBananaSelection_Changed, new EventArgs<bool>(e.Value), this);
                }
            }
        private void vsmView_SpeechLettersSelection_Changed(object sender, EventArgs<bool> e)
            {
            if (SpeechLettersSelection_Changed != null)
                {
                SafeEventHandler.SafeEventCall(SpeechLettersSelection_Changed, new EventArgs<bool>(e.Value), this);
                }
            }
        private void vsmView_SeveritySelection_Changed(object sender, EventArgs<bool> e)
            {
            if (SeveritySelection_Changed != null)
                {
                SafeEventHandler.SafeEventCall(SeveritySelection_Changed, new EventArgs<bool>(e.Value), this);
                }
            }
        private void vsmView_NormalAudiogramSelection_Changed(object sender, EventArgs<bool> e)
            {
            if (NormalAudiogramSelection_Changed != null)
                {
                SafeEventHandler.SafeEventCall(NormalAudiogramSelection_Changed, new EventArgs<bool>(e.Value), this);
                }
            }
        private void vsmView_PersonalSpeechBananaSelection_Changed(object sender, EventArgs<bool> e)
        {
            if (PersonalSpeechBananaSelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(PersonalSpeechBananaSelection_Changed, new EventArgs<bool>(e.Value), this);
            }
        }
        private void vsmView_UnusableAreaSelection_Changed(object sender, EventArgs<bool> e)
            {
            if (UnusableAreaSelection_Changed != null)
                {
                SafeEventHandler.SafeEventCall(UnusableAreaSelection_Changed, new EventArgs<bool>(e.Value), this);
                }
            }
        private void vsmView_VisibleSpeechSelection_Changed(object sender, EventArgs<bool> e)
        {
            if (VisibleSpeechSelection_Changed != null)
            {
                SafeEventHandler.SafeEventCall(VisibleSpeechSelection_Changed, new EventArgs<bool>(e.Value), this);
            }
        }
        private void vsmView_DefaultOverlaySettings_Click(object sender, System.EventArgs e)
            {
            if (DefaultOverlaySettings_Click != null)
                {
                // The original EventArgs is passed through unchanged.
                SafeEventHandler.SafeEventCall(DefaultOverlaySettings_Click, e, this);
                }
            }
        private void vsmView_OverlaySelectionChanged(object sender, System.EventArgs e)
            {
            if (OverlaySelectionChanged != null)
                {
                SafeEventHandler.SafeEventCall(OverlaySelectionChanged, e, this);
                }
            }
        #endregion
        #region Menu Event Handlers

        /// <summary>
        /// Each Mnu event below is raised by the private handler with the same name plus the
        /// speechMapping prefix, passing the menu's EventArgs on with this control as sender.
        /// </summary>
        public event EventHandler MnuFileNewSpeechMap_Click;
        private void speechMappingMnuFileNewSpeechMap_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuFileNewSpeechMap_Click, e, this);
            }

        public event EventHandler MnuFileNewSpeechMapLeft_Click;
        private void speechMappingMnuFileNewSpeechMapLeft_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuFileNewSpeechMapLeft_Click, e, this);
            }

        public event EventHandler MnuFileNewSpeechMapRight_Click;
        private void speechMappingMnuFileNewSpeechMapRight_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuFileNewSpeechMapRight_Click, e, this);
            }

        public event EventHandler MnuEditDeleteSelectedCurve_Click;
        private void speechMappingMnuEditDeleteSelectedCurve_Click(object sender, System.EventArgs e)
            {
            // Also raised by the control panel's DeleteSelectedCurve button.
            SafeEventHandler.SafeEventCall(MnuEditDeleteSelectedCurve_Click, e, this);
            }

        public event EventHandler MnuEditDeleteAllCurves_Click;
        private void speechMappingMnuEditDeleteAllCurves_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuEditDeleteAllCurves_Click, e, this);
            }

        public event EventHandler MnuViewHL_Click;
        private void speechMappingMnuViewHL_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuViewHL_Click, e, this);
            }

        public event EventHandler MnuViewSPL_Click;
        private void speechMappingMnuViewSPL_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuViewSPL_Click, e, this);
            }

        private void speechMappingOnTop_ToolBarButtonSplHl_Click(object sender, EventArgs e)
            {
            // On-top HL/SPL toggle: the same opposite-type request as on the main toolbar, but
            // without clearing a Checked state or resizing vsmView.
            if (this.currentGraphType == GraphType.Spl)
                {
                SafeEventHandler.SafeEventCall(MnuViewHL_Click, e, this);
                }
            else
                {
                SafeEventHandler.SafeEventCall(MnuViewSPL_Click, e, this);
                }
            }

        public event EventHandler MnuViewLeft_Click;
        /// <summary>
        /// Raised by the View menu and by the on-top toolbar's left button.
        /// </summary>
        private void speechMappingMnuViewLeft_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuViewLeft_Click, e, this);
            }

        public event EventHandler MnuViewRight_Click;
        private void speechMappingMnuViewRight_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuViewRight_Click, e, this);
            }

        public event EventHandler MnuViewLeftRight_Click;
        private void speechMappingMnuViewLeftRight_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuViewLeftRight_Click, e, this);
            }

        private void speechMappingOnTop_ToolBarButtonReset_Click(object sender, EventArgs e)
            {
            // The on-top reset button maps to the peak-hold reset event.
            SafeEventHandler.SafeEventCall(MnuMeasurementResetPeakHold_Click, e, this);
            }

        private void speechMappingOnTop_ToolBarButtonDeviceSelection_Click(object sender, EventArgs e)
            {
            // Raises MnuToolsDeviceSelection_Click, the same event as the Tools menu's Select
            // Device item.
            SafeEventHandler.SafeEventCall(MnuToolsDeviceSelection_Click, e, this);
            }

        public event EventHandler MeasurementEar_Click;
        private void speechMappingOnTop_ToolBarButtonMeasurementEar_Click(object sender, EventArgs e)
            {
            // Measurement ear changes from the on-top toolbar are left to the subscriber, which
            // can set MeasurementEar to update the graph and the icon.
            SafeEventHandler.SafeEventCall(MeasurementEar_Click, e, this);
            }

        private void speechMappingOnTop_ToolBarButtonOverlay_Click(object sender, EventArgs e)
            {         
            // Toggles the floating legend: null means none is open, so one is launched; otherwise
            // disposing it triggers fftLegendBoxOnTop_Disposed, which clears the field for the
            // next click.
            if (fftLegendBoxOnTop == null)
                {
                LaunchFftLegendBoxOnTopMode();
                }
            else
                {
                fftLegendBoxOnTop.Dispose();
                }

            }

        /// <summary>
        /// Needs the on-top window and its toolbar: it copies the help settings from
        /// speechMappingOnTop and checks the on-top item named overlayToolBarButton, so it is
        /// called only from on-top mode paths.
        /// </summary>
        private void LaunchFftLegendBoxOnTopMode()
            {
            vsmView.ShowFftLegendBox(true);
            mergeMenu.speechMappingMnuViewLegends.Checked = true;
            this.legendToolBarButton.Checked = true;
            // The floating window gets the legend box's control handler; its later release brings
            // the legend back into vsmView through controlHandlerFftLegendBox_Control_Released.
            this.fftLegendBoxOnTop = new FftLegendBoxOnTop(this.controlHandlerFftLegendBox);
            this.fftLegendBoxOnTop.Location = FftLegendBoxAppearance(currentViewMode).UpperLeftCorner;
            // The Disposed hook keeps fftLegendBoxOnTop null whenever the window is gone, which
            // the overlay toggle and the graph release handler test.
            this.fftLegendBoxOnTop.Disposed += new EventHandler(fftLegendBoxOnTop_Disposed);
            this.fftLegendBoxOnTop.ShowForm(this);
            this.fftLegendBoxOnTop.HelpNamespace = this.speechMappingOnTop.HelpNamespace;
            this.fftLegendBoxOnTop.HelpKeyword = this.speechMappingOnTop.HelpKeyword;
            ((ToolStripButton)this.toolBarOnTop.Items["overlayToolBarButton"]).Checked = true;
            }




        private void speechMappingMnuViewOverlaysPictures_Click(object sender, EventArgs e)
            {
            // The requested value is the inverse of the item's check mark and goes through
            // vsmView_PicturesSelection_Changed, so the public event fires just as for a change
            // inside vsmView. Example: a checked item produces false. The check mark itself
            // changes only when the host sets Pictures.
            SafeEventHandler.SafeEventCall(new EventHandler<EventArgs<bool>>(vsmView_PicturesSelection_Changed),
                new EventArgs<bool>(!mergeMenu.speechMappingMnuViewOverlaysPictures.Checked), this);
            }

        private void speechMappingMnuViewOverlaysSpeechBanana_Click(object sender, EventArgs e)
            {
            // Same inversion of the check mark for the speech banana overlay; the severity, normal
            // audiogram, unusable area, personal banana and visible speech handlers below follow
            // it too.
            SafeEventHandler.SafeEventCall(new EventHandler<EventArgs<bool>>(vsmView_SpeechBananaSelection_Changed),
                new EventArgs<bool>(!mergeMenu.speechMappingMnuViewOverlaysSpeechBanana.Checked), this);
            }

        private void speechMappingMnuViewOverlaysSpeechLetters_Click(object sender, EventArgs e)
            {
            }

        private void speechMappingMnuViewOverlaysSeverity_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(new EventHandler<EventArgs<bool>>(vsmView_SeveritySelection_Changed),
                new EventArgs<bool>(!mergeMenu.speechMappingMnuViewOverlaysSeverity.Checked), this);
            }

        private void speechMappingMnuViewOverlaysNormalAudiogram_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(new EventHandler<EventArgs<bool>>(vsmView_NormalAudiogramSelection_Changed),
                new EventArgs<bool>(!mergeMenu.speechMappingMnuViewOverlaysNormalAudiogram.Checked), this);
            }

        private void speechMappingMnuViewOverlaysUnusableArea_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(new EventHandler<EventArgs<bool>>(vsmView_UnusableAreaSelection_Changed),
                new EventArgs<bool>(!mergeMenu.speechMappingMnuViewOverlaysUnusableArea.Checked), this);
            }

        private void speechMappingMnuViewOverlaysPersonalSpeechBanana_Click(object sender, EventArgs e)
        {
            SafeEventHandler.SafeEventCall(new EventHandler<EventArgs<bool>>(vsmView_PersonalSpeechBananaSelection_Changed),
                new EventArgs<bool>(!mergeMenu.speechMappingMnuViewOverlaysPersonalSpeechBanana.Checked), this);
        }

        private void speechMappingMnuViewOverlaysVisibleSpeech_Click(object sender, EventArgs e)
        {
            SafeEventHandler.SafeEventCall(new EventHandler<EventArgs<bool>>(vsmView_VisibleSpeechSelection_Changed),
                new EventArgs<bool>(!mergeMenu.speechMappingMnuViewOverlaysVisibleSpeech.Checked), this);
        }

        private void speechMappingMnuViewOverlaysDefault_Click(object sender, EventArgs e)
            {
            // Goes through the vsmView handler, so the subscriber check is done in one place.
            vsmView_DefaultOverlaySettings_Click(this, e);
            }

        public event EventHandler MnuViewShowText_Click;
        private void speechMappingMnuViewShowText_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuViewShowText_Click, e, this);
            }

        public event EventHandler MnuToolsSelectDevice_Click;
        private void speechMappingMnuToolsSelectDevice_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuToolsSelectDevice_Click, e, this);
            }

        private void speechMappingMnuViewLegends_Click(object sender, EventArgs e)
            {
            // The legend menu item toggles locally, like the legend toolbar button.
            ToggleFftLegendBoxVisibility();
            }

        public event EventHandler MnuMeasurementMicRefLevelAdjust_Click;
        private void speechMappingMnuMeasurementMicRefLevelAdjust_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementMicRefLevelAdjust_Click, e, this);
            }

        public event EventHandler MnuMeasurementStart_Click;
        private void speechMappingMnuMeasurementStart_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementStart_Click, e, this);
            }

        public event EventHandler MnuMeasurementStop_Click;
        private void speechMappingMnuMeasurementStop_Click(object sender, EventArgs e)
            {
            // Also raised by the control panel's Stop button.
            SafeEventHandler.SafeEventCall(MnuMeasurementStop_Click, e, this);
            }

        public event EventHandler MnuMeasurementRecord_Click;
        private void speechMappingMnuMeasurementRecord_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementRecord_Click, e, this);
            }

        public event EventHandler MnuMeasurementRepeat_Click;
        private void speechMappingMnuMeasurementRepeat_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementRepeat_Click, e, this);
            }

        public event EventHandler MnuMeasurementSnapshot_Click;
        private void speechMappingMnuMeasurementSnapshot_Click(object sender, EventArgs e)
            {
            // Also raised, through speechMappingOnTop_Snapshot_Click, by the control panel's
            // Snapshot button.
            SafeEventHandler.SafeEventCall(MnuMeasurementSnapshot_Click, e, this);
            }

        public event EventHandler MnuMeasurementSnapshotMode_Click;
        private void speechMappingMnuMeasurementSnapshotMode_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementSnapshotMode_Click, e, this);
            }

        public event EventHandler MnuMeasurementSimulate_Click;
        private void speechMappingMnuMeasurementSimulate_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementSimulate_Click, e, this);
            }

        public event EventHandler MnuMeasurementResetPeakHold_Click;
        private void speechMappingMnuMeasurementResetPeakHold_Click(object sender, EventArgs e)
            {
            // Also raised by the on-top reset button.
            SafeEventHandler.SafeEventCall(MnuMeasurementResetPeakHold_Click, e, this);
            }

        public event EventHandler MnuToolsDeviceSelection_Click;
        private void speechMappingMnuMeasurementDeviceSelection_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuToolsDeviceSelection_Click, e, this);
            }

        public event EventHandler MnuMeasurementClearAllCurves_Click;
        private void speechMappingMnuMeasurementClearAllCurves_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementClearAllCurves_Click, e, this);
            }

        public event EventHandler MnuMeasurementFile_Click;
        private void speechMappingMnuMeasurementFile_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementFile_Click, e, this);
            }

        public event EventHandler MnuMeasurementCdPlayer_Click;
        private void speechMappingMnuMeasurementCdPlayer_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementCdPlayer_Click, e, this);
            }

        public event EventHandler MnuMeasurementLive_Click;
        private void speechMappingMnuMeasurementLive_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementLive_Click, e, this);
            }

        public event EventHandler MnuMeasurementRecording_Click;
        private void speechMappingMnuMeasurementRecording_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementRecording_Click, e, this);
            }

        public event EventHandler MnuViewOnTopWindow_Click;
        private void speechMappingMnuViewOnTopWindow_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuViewOnTopWindow_Click, e, this);
            }

        public event EventHandler MnuMeasurementTalkOver_Click;
        private void speechMappingMnuMeasurementTalkOver_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementTalkOver_Click, e, this);
            }

        public event EventHandler MnuMeasurementReferenceAudiogram_Click;
        private void speechMappingMnuMeasurementReferenceAudiogram_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuMeasurementReferenceAudiogram_Click, e, this);
            }

        private void speechMappingMnuMeasurementSelectDevice_Click(object sender, EventArgs e)
            {
            // Tools > Select Device arrives here and raises MnuToolsDeviceSelection_Click.
            SafeEventHandler.SafeEventCall(MnuToolsDeviceSelection_Click, e, this);
            }

        public event EventHandler MnuToolsStop_Click;
        private void speechMappingMnuToolsStop_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuToolsStop_Click, e, this);
            }

        public event EventHandler MnuToolsManageDevices_Click;
        private void speechMappingMnuToolsManageDevices_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuToolsManageDevices_Click, e, this);
            }

        public event EventHandler MnuToolsCalibrationTube_Click;
        private void speechMappingMnuToolsCalibrationTube_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuToolsCalibrationTube_Click, e, this);
            }

        public event EventHandler MnuToolsCalibrationSpeakerSystem_Click;
        private void speechMappingMnuToolsCalibrationSpeakerSystem_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuToolsCalibrationSpeakerSystem_Click, e, this);
            }

        public event EventHandler MnuToolsCalibrationHeadphones_Click;
        private void speechMappingMnuToolsCalibrationHeadphones_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuToolsCalibrationHeadphones_Click, e, this);
            }

        public event EventHandler MnuToolsCalibrationReferenceMicrophone_Click;
        private void speechMappingMnuToolsCalibrationReferenceMicrophone_Click(object sender, EventArgs e)
            {
            SafeEventHandler.SafeEventCall(MnuToolsCalibrationReferenceMicrophone_Click, e, this);
            }

        public event EventHandler AboutDevice;
        private void speechMappingMnuHelpAboutDevice_Click(object sender, EventArgs e)
        {
            // Uses the SafeEventCall overload that takes no EventArgs.
            SafeEventHandler.SafeEventCall(this.AboutDevice, this);
        }

        #endregion

        #region iGraphView eventhandlers
        public event AudiogramClickEventHandler AudiogramClick;
        public event AudiogramGraphPaintEventHandler Audiogram1PaintEvent;
        public event AudiogramGraphPaintEventHandler Audiogram2PaintEvent;

        /// <summary>
        /// Focuses the graph so keyboard input goes to it, then re-raises a copy of the click with
        /// the same ear, curve type, frequency, level and operation.
        /// </summary>
        private void vsmView_AudiogramClick(object sender, AudiogramClickEventArgs e)
            {
            ((Control)this.iGraphView).Focus();
            // Goes through this control's SafeEventCall, which shows the wait cursor and turns
            // subscriber exceptions into a dialog.
            this.SafeEventCall(AudiogramClick, new AudiogramClickEventArgs(e.ear, e.curveType, e.frequency, e.level, e.operation));
            }
        #endregion

        private void vsmView_Audiogram1PaintEvent(object sender, PaintEventArgs pe)
            {
            // Paint events are raised directly, without SafeEventCall, so an exception in a
            // subscriber propagates into the graph's paint handling.
            if (Audiogram1PaintEvent !=null)
                {
                Audiogram1PaintEvent(this, pe);
                }
            }

        private void vsmView_Audiogram2PaintEvent(object sender, PaintEventArgs pe)
        {
            if (Audiogram2PaintEvent != null)
            {
                Audiogram2PaintEvent(this, pe);
            }
        }

        #region FftLegendBox event handling
        private void iFftLegendBox_LegendTextChangedEvent(object sender, FftLegendTextChangedEventArgs e)
        {
            // Re-raises legend text edits as LegendTextChangedEvent.
            fftLegendBox.SafeEventCall(LegendTextChangedEvent, e);
        }

        public event FftLegendTextChangedEventHandler LegendTextChangedEvent;
        public event RecordedCurveSelectedEventHandler RecordedCurveSelectionEvent;
        public event RecordedCurveSelectedEventHandler RecordedCurveDeleteEvent;
        #endregion
        #region controlHandler event handling
        /// <summary>
        /// Runs on the graph handler's Control_Released: notes whether the floating legend was
        /// open, closes it, and if the graph is no longer in vsmView, stores the on-top window's
        /// position and size and puts the graph back.
        /// </summary>
        private void controlHandlerGraphView_Control_Released(object sender, EventArgs e)
            {
            // hide legend box on original location
            if (!(this.vsmView.Controls.Contains(fftLegendBox)) && (fftLegendBoxOnTop != null))
                {
                // Records in the legend appearance whether the legend was floating;
                // ShowOnTopWindow reads it to relaunch the legend next time.
                FftLegendBoxAppearance(currentViewMode).Visible = true;
                }
            else
                {
                FftLegendBoxAppearance(currentViewMode).Visible = false;
                }

            if ((this.fftLegendBoxOnTop != null) && (fftLegendBoxOnTop.Contains(this.fftLegendBox)))
                {
                // Disposing the floating legend also clears fftLegendBoxOnTop through its Disposed
                // handler.
                this.fftLegendBoxOnTop.Dispose();
                }

            if (!this.vsmView.Controls.Contains((Control)iGraphView))
                {
                // save mainwindow location and size
                MainWindowAppearance(currentViewMode).UpperLeftCorner = this.speechMappingOnTop.Location;
                // Saves the on-top window's position and size for the current view mode; needs
                // speechMappingOnTop to still exist.
                MainWindowAppearance(currentViewMode).Size = this.speechMappingOnTop.Size;

                SafeEventHandler.SafeEventCall(MinimizeFormEvent, new EventArgs<bool>(false), this);

                // Scroll positions of vsmView and of this control are reset to the origin before
                // the graph is re-added.
                Point scrollOffset = AutoScrollPosition;
                scrollOffset.X = 0;
                scrollOffset.Y = 0;
                vsmView.AutoScrollPosition = scrollOffset;
                AutoScrollPosition = scrollOffset;
                // The graph goes back into vsmView; onTopMode is cleared, and both
                // MinimizeFormEvent calls carry false.
                this.vsmView.AddGraphView(this.controlHandlerGraphView.HandoutControl());
                onTopMode = false;
                SafeEventHandler.SafeEventCall(MinimizeFormEvent, new EventArgs<bool>(onTopMode), this);
                vsmView.OnTopMode = onTopMode;
                }
            // Resized in every case, whether or not the graph was moved back.
            this.vsmView.ResizeGraphView();

            }

        private void controlHandlerOverlaySelectionBox_Control_Released(object sender, EventArgs e)
            {
            // Puts the overlay box back only if it is missing from vsmView, records the floating
            // legend window's location for the current mode and unchecks the on-top overlay
            // button; uses fftLegendBoxOnTop and toolBarOnTop, which must exist at that point.
            if (!this.vsmView.Controls.Contains(this.iOverlaySelectionBox))
                {
                vsmView.AddControl(this.controlHandlerOverlaySelectionBox.HandoutControl());
                FftLegendBoxAppearance(currentViewMode).UpperLeftCorner = this.fftLegendBoxOnTop.Location;
                ((ToolStripButton)this.toolBarOnTop.Items["overlayToolBarButton"]).Checked = false;
                }
            }

        private void controlHandlerFftLegendBox_Control_Released(object sender, EventArgs e)
            {

            // Returns the legend box to vsmView, stores the floating window's location so the next
            // launch opens there, and unchecks the on-top overlay button.
            this.vsmView.AddControl(this.controlHandlerFftLegendBox.HandoutControl());
            FftLegendBoxAppearance(currentViewMode).UpperLeftCorner = this.fftLegendBoxOnTop.Location;
            ((ToolStripButton)this.toolBarOnTop.Items["overlayToolBarButton"]).Checked = false;
            }

        private void speechMappingOnTop_onTopModeMainWindowDisplayedEvent(object sender, EventArgs e)
            {
            // Forwards the displayed notification, then sets the minimum size now that the window
            // is visible, since SetOnTopModeMinimumSize skips invisible windows.
            SafeEventHandler.SafeEventCall(onTopModeMainWindowDisplayedEvent, EventArgs.Empty, this);
            SetOnTopModeMinimumSize();
            }

        /// <summary>
        /// Lets the host store the on-top window's position and size for the current mode; requires
        /// the window to exist.
        /// </summary>
        public void speechMappingOnTop_saveViewPosition()
            {
            // save mainwindow location and size
            MainWindowAppearance(currentViewMode).UpperLeftCorner = this.speechMappingOnTop.Location;
            MainWindowAppearance(currentViewMode).Size = this.speechMappingOnTop.Size;
            }

        /// <summary>
        /// Clears onTopMode and announces false; vsmView.OnTopMode is changed only in the graph
        /// release handler.
        /// </summary>
        private void speechMappingOnTop_Closed(object sender, EventArgs e)
            {
            this.Focus();
            onTopMode = false;
            SafeEventHandler.SafeEventCall(OnTopModeChangedEvent, new EventArgs<bool>(false), this);
            }

        private void fftLegendBoxOnTop_Disposed(object sender, EventArgs e)
            {
            // Keeps the rule that a null field means no floating legend is open.
            this.fftLegendBoxOnTop = null;
            }

        /// <summary>
        /// OnTopModeChangedEvent and MinimizeFormEvent carry the on-top flag; MinimizeFormEvent is
        /// raised with true by ShowOnTopWindow and with false by the graph release handler.
        /// </summary>
        public event EventHandler<EventArgs<bool>>       OnTopModeChangedEvent;
        public event EventHandler<EventArgs<bool>>       MinimizeFormEvent;
        public event EventHandler onTopModeMainWindowDisplayedEvent;
        public event ConnectActionEventHandler ConnectionChangeRequest;
        #endregion

        #region IPrintable Members

        public void Draw(PaintEventArgs ea)
            {
            }

        #endregion

        #region ITestModalityUI Members

        public Control FormView 
            {
            get { return this; }
            }

        public Control ControlPanel
        {
            // Returns the panel built in the constructor; GetControlPanel below returns the same
            // object typed as IControlPanel.
            get { return controlPanel; }
        }

        /// <summary>
        /// Returns the Control Panel view of this control
        /// </summary>
        public IControlPanel GetControlPanel()
        {
            return controlPanel;
        }
        public StatusBarPanel[] GetStatusBarPanels()
            {
            // Returns null rather than an empty array, so callers must handle null.
            return null;
            }

        public Menu Menu
            {
            // The context menu taken from the merge menu.
            get { return mergeMenu.speechMappingContextMenu; }
            }

        public ToolStrip ToolBar
            {
            // Only the main toolbar; the on-top toolbar is held separately in toolBarOnTop.
            get { return this.toolBar1; }
            }

        #endregion

        private void toolStripButtonDeviceSelection_Click(object sender, EventArgs e)
            {
            }

    }
}
