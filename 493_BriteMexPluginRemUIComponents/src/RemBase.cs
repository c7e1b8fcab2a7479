/*
 * Holds the shared view of the REM test modalities and decides the order in which a derived
 * modality is built. The constructor stores the settings and fills and wires the toolbar. It then
 * calls the abstract hooks: settings first, then the graph view, legends, overlay selection and
 * event relay, all inside one suspended layout. Last come the visibility and button-state hooks.
 * The delta-view state lives in the graph view, and the toolbar button only mirrors it through the
 * DeltaView setter. The merged menu and the toolbar are owned here and freed in Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// View base of the REM test modalities (Rear, Reur, Reor, FreeStyle, NoiseReduction): the
    /// toolbar, the menu merged into the host's, the graphs of both ears and the WPF control panel.
    /// The constructor asks the modality for its settings (Initialize), its graphs
    /// (CreateGraphsView), its visible buttons (ChangeVisibility) and the state of its view buttons.
    /// </summary>
    public abstract partial class RemBase : UserControl, ITestModalityUI, IPrintable
    {
        /// <summary>The menu items of a REM view; its context menu is the modality's Menu.</summary>
        public class MergeMenu : System.ComponentModel.Component
        {
            /// <summary>
            /// Owned by this component and freed in its Dispose; the view hands it to the host
            /// through the Menu property.
            /// </summary>
            public ContextMenu remContextMenu = new ContextMenu();
            /// <summary>
            /// MergeItems lets the host merge these submenu items into its own menu item at the
            /// same position instead of adding a second View menu.
            /// </summary>
            public MenuItem remMnuView = new MenuItem("&View") { MergeType = MenuMerge.MergeItems };
            public MenuItem remMnuViewResponse = new MenuItem(StringResources.strReur);
            public MenuItem remMnuViewGain = new MenuItem(StringResources.strReug);
            public MenuItem remMnuViewReig = new MenuItem(StringResources.strREIG);
            public MenuItem remMnuViewPaa = new MenuItem(StringResources.strPAA);
            public MenuItem remMnuViewSpl = new MenuItem("SPL");
            public MenuItem remMnuViewHl = new MenuItem("HL");
            public MenuItem remMnuMeasurement = new MenuItem("&Measurement") { MergeType = MenuMerge.MergeItems };
            public MenuItem remMnuMeasurementCBF = new MenuItem(StringResources.strRecdEnable);

            public MergeMenu()
            {
                // The "-" item is drawn as a separator, so the curve kinds (response, gain, REIG,
                // PAA) stand apart from the SPL/HL scale items.
                remMnuView.MenuItems.AddRange(new[] { remMnuViewResponse, remMnuViewGain, remMnuViewReig, remMnuViewPaa, new MenuItem("-"), remMnuViewSpl, remMnuViewHl });
                remMnuMeasurement.MenuItems.Add(remMnuMeasurementCBF);
                remContextMenu.MenuItems.AddRange(new[] { remMnuView, remMnuMeasurement });
            }

            /// <summary>
            /// Only the root context menu is disposed here; the View and Measurement items hang
            /// below it.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    remContextMenu.Dispose();
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Created by a field initializer, so it exists before the constructor body and before any
        /// derived hook runs.
        /// </summary>
        protected MergeMenu mergeMenu = new MergeMenu();
        protected GraphsView graphsView;
        protected ToolStrip toolStrip = new ToolStrip { ImageList = new ImageList(), Dock = DockStyle.Top };
        protected ToolStripButton toolStripButtonViewMode = new ToolStripButton();
        protected ToolStripButton toolStripButtonViewModeScale = new ToolStripButton();
        protected ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
        protected ToolStripButton toolStripButtonDeltaView = new ToolStripButton("Delta");
        protected ToolStripButton toolStripButtonOnTargetView = new ToolStripButton();
        protected ToolStripButton toolStripButtonRecd = new ToolStripButton();
        protected ToolStripButton toolStripButtonGetOldRecd = new ToolStripButton();
        protected ToolStripButton toolStripButtonOpenRem = new ToolStripButton();
        protected ToolStripButton toolStripButtonLiveVideoOtoscopy = new ToolStripButton();

        protected readonly TestType testType;
        protected readonly RuntimeState runtimeState;
        protected readonly Storage storage;
        protected readonly IAudiogramData audiogramData;
        protected TubeNormativeArea tubeNormativeArea;
        protected readonly TestModality testModality;
        protected readonly bool isStandalone;
        protected readonly RemView remViewSettings;
        protected readonly ICommonView viewSettings;
        protected readonly CommonMeasurement measurementSettings;
        protected readonly RemMeasurement remMeasurementSettings;
        private bool onTopMode;

        /// <summary>Raised by the fitting-mode (coupler based fitting) menu item and the RECD button.</summary>
        public event EventHandler remMnuMeasurementFittingModeEvent;

        /// <summary>
        /// Abstract members are called from this constructor, so a derived override runs before the
        /// derived constructor body. Only fields set by the derived class's field initializers are
        /// ready by then.
        /// </summary>
        protected RemBase(IControlPanelEx controlPanel, Configuration configuration, TestModality testModality, bool isStandalone,
            RemView remViewSettings, ICommonView viewSettings, CommonMeasurement measurementSettings, RemMeasurement remMeasurementSettings,
            TestType testType, RuntimeState runtimeState, Storage storage, IAudiogramData audiogramData, TubeNormativeArea tubeNormativeArea)
        {
            ControlPanelEx = controlPanel;
            this.testModality = testModality;
            this.isStandalone = isStandalone;
            this.remViewSettings = remViewSettings;
            this.viewSettings = viewSettings;
            this.measurementSettings = measurementSettings;
            this.remMeasurementSettings = remMeasurementSettings;
            this.testType = testType;
            this.runtimeState = runtimeState;
            this.storage = storage;
            this.audiogramData = audiogramData;
            this.tubeNormativeArea = tubeNormativeArea;

            // Paired with ResumeLayout(false), so the controls added below get no layout pass when
            // layout resumes; the next normal layout positions them.
            SuspendLayout();
            toolStrip.Items.AddRange(new ToolStripItem[] { toolStripButtonViewMode, toolStripButtonViewModeScale, toolStripSeparator1,
                toolStripButtonDeltaView, toolStripButtonOnTargetView, toolStripButtonRecd, toolStripButtonGetOldRecd, toolStripButtonOpenRem, toolStripButtonLiveVideoOtoscopy });
            // The button handlers only forward to the abstract members, so each modality decides
            // what a view-mode or scale click does.
            toolStripButtonViewMode.Click += (s, e) => TestModalityDependentToolStripButtonViewMode();
            toolStripButtonViewModeScale.Click += (s, e) => TestModalityDependentToolStripButtonViewModeScale();
            // Toggling goes through the DeltaView setter, so the graph flag, the button check and
            // the repaint stay in step.
            toolStripButtonDeltaView.Click += (s, e) => DeltaView = !DeltaView;
            // The RECD button shares the menu handler, so both raise
            // remMnuMeasurementFittingModeEvent with this view as sender.
            toolStripButtonRecd.Click += remMnuMeasurementFittingMode_Click;
            CreateMenuCommands();

            // graphsView is still null here, so an Initialize override that reads DeltaView or
            // calls Draw would throw a NullReferenceException.
            Initialize(configuration, viewSettings);
            graphsView = CreateGraphsView();
            // The toolbar is not added to Controls; the host takes it through ToolBar, so the
            // graph view fills the whole control.
            graphsView.Dock = DockStyle.Fill;
            Controls.Add(graphsView);
            CreateLegends(configuration);
            CreateOverlaySelection();
            RelayGraphEvents();
            ResumeLayout(false);

            // These hooks run after the layout is resumed, with the graph view in place.
            ChangeVisibility();
            // Passes false because a new view always starts outside on-top mode; onTopMode is
            // still false at this point.
            TestModalityDependentViewModeButtons(false);
            TestModalityDependentFittingModeButton(remViewSettings.FittingMode);
        }

        /// <summary>The modality's WPF control panel.</summary>
        public IControlPanelEx ControlPanelEx { get; }

        public GraphsView GraphsView => graphsView;

        /// <summary>Shows the graphs' difference (delta) curves.</summary>
        public bool DeltaView
        {
            // The graph view holds the state, so setting the graph's DeltaView directly would
            // leave the toolbar button's check out of step.
            get => graphsView.DeltaView;
            set
            {
                graphsView.DeltaView = value;
                toolStripButtonDeltaView.Checked = value;
                // Invalidate(true) also repaints the graph view's child controls, so every ear's
                // graph redraws its delta curves.
                graphsView.Invalidate(true);
            }
        }

        public bool ShowDeltaButton
        {
            get => toolStripButtonDeltaView.Visible;
            set => toolStripButtonDeltaView.Visible = value;
        }

        public bool IsOnTopMode => onTopMode;

        /// <summary>Switches the view between the host window and the on-top window.</summary>
        public virtual void OnTopMode(bool newOnTopModeStatus)
        {
            // The field is set first, so an override or the control panel that reads IsOnTopMode
            // during the calls below already sees the new mode.
            onTopMode = newOnTopModeStatus;
            // Without a control panel, only the view-mode buttons follow the new mode.
            if (ControlPanelEx != null)
                ControlPanelEx.OnTopMode = newOnTopModeStatus;
            TestModalityDependentViewModeButtons(newOnTopModeStatus);
        }

        protected void remMnuMeasurementFittingMode_Click(object sender, EventArgs e)
        {
            SafeEventHandler.SafeEventCall(remMnuMeasurementFittingModeEvent, this);
        }

        public IControlPanel GetControlPanel() => ControlPanelEx;

        protected abstract void Initialize(Configuration configuration, ICommonView viewSettings);
        protected abstract GraphsView CreateGraphsView();
        protected abstract void ChangeVisibility();
        protected abstract void TestModalityDependentToolStripButtonViewMode();
        protected abstract void TestModalityDependentToolStripButtonViewModeScale();
        protected abstract void remOnTop_ToolBarButtonViewMode_Click(object sender, EventArgs e);
        protected abstract void remOnTop_ToolBarButtonViewModeScale_Click(object sender, EventArgs e);
        protected abstract void TestModalityDependentViewModeButtons(bool onTopMode);
        public abstract void TestModalityDependentFittingModeButton(FittingMode fittingMode);

        public Control FormView => this;
        public Menu Menu => mergeMenu.remContextMenu;
        public ToolStrip ToolBar => toolStrip;
        /// <summary>The Windows Forms control that hosts the WPF control panel (the plug-in sets it).</summary>
        public Control ControlPanel => ControlPanelEx?.OwningControl;

        public void Draw(PaintEventArgs pe)
        {
            graphsView.Draw(pe);
        }

        /// <summary>
        /// Frees the menu component and the toolbar, which are not in Controls. The graph view is a
        /// child control, so the base dispose frees it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mergeMenu.Dispose();
                toolStrip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
