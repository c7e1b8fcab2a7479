/*
 * Provides the free-style modality screen of the real-ear measurement plug-in on top of RemBase,
 * turning menu clicks, toolbar clicks and graph double clicks into its own public events. Its view
 * state comes from a FreeStyleView settings object, which the constructor sets and Initialize can
 * replace, and every view-mode method reads ViewMode and ViewModeScale from it. The class raises
 * the view events but never writes those settings itself. TestModalityDependentViewModeButtons
 * then redraws menu checks and toolbar images from whatever the settings hold. Overrides of base
 * members decide which toolbar buttons show and build the graphs view for this modality.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.GuiTools;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.UI.Components.Graphs;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.SoundUtility;
using System.Windows.Controls;
using BriteMex.Utility;

using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// IWfpControlPanel.ControlPanel is implemented explicitly, so it is reachable only through a
    /// reference typed as that interface.
    /// </summary>
    public class FreeStyle : RemBase, ITestModalityUI, IPrintable, IWfpControlPanel
    {
        #region Fields (7) 
        /// <summary>
        /// Read by CreateGraphsView and replaced whenever Initialize runs.
        /// </summary>
        private Configuration configuration;
        /// <summary>
        /// Source of ViewMode and ViewModeScale for every view-mode method in this class; null if
        /// Initialize is given settings of another type.
        /// </summary>
        private FreeStyleView freeStyleViewSettings;
        /// <summary>
        /// Both help fields start null and are passed unchanged to HelpLogger.ShowHelp whenever
        /// help is requested.
        /// </summary>
        private string helpNamespace;
        private string helpKeyword;

        #endregion Fields 

        /// <summary>
        /// Passes the base class the shared REM settings plus the free-style view and measurement
        /// settings, then wires the merge menu, the graphs view and help handling to this instance.
        /// </summary>
        public FreeStyle(
            IControlPanelEx controlPanel, 
            Configuration configuration, bool isStandalone, 
            TestType testType, RuntimeState runtimeState, 
            Storage storage, IAudiogramData audiogramData, TubeNormativeArea tubeNormativeArea)
            : base(controlPanel, configuration, TestModality.FreeStyle, isStandalone, 
                configuration.RemViewSettings,
                configuration.FreeStyleViewSettings, 
                configuration.FreeStyleMeasurementSettings, 
                configuration.RemMeasurementSettings,
                testType, runtimeState, storage, audiogramData, tubeNormativeArea)
        {
            OdsTrace.Instance.WriteInfo("[FreeStyle] FreeStyle() Constructor called");

            this.configuration = configuration;
            this.freeStyleViewSettings = configuration.FreeStyleViewSettings;

            // Each view menu item, PAA and REIG included, is routed to a handler that raises the
            // matching public event through SafeEventHandler.
            this.mergeMenu.remMnuViewResponse.Click += remMnuViewResponse_Click;
			this.mergeMenu.remMnuViewGain.Click += remMnuViewGain_Click;
            this.mergeMenu.remMnuViewSpl.Click += remMnuViewSpl_Click;
			this.mergeMenu.remMnuViewHl.Click += remMnuViewHl_Click;
			this.mergeMenu.remMnuViewPaa.Click += this.remMnuViewPaa_Click;
			this.mergeMenu.remMnuViewReig.Click += this.remMnuViewReig_Click;

			// Graph double clicks are re-raised through this class's own DoubleClick event.
			this.graphsView.DoubleClick += this.graphsView_DoubleClick;
            // The CBF measurement item uses a handler inherited from the base; its Checked state
            // is kept by TestModalityDependentFittingModeButton.
            this.mergeMenu.remMnuMeasurementCBF.Click += this.remMnuMeasurementFittingMode_Click;
            HelpRequested += FreeStyle_HelpRequested;

            // Stored after the base constructor has run, although the base was given the same
            // object.
            this.tubeNormativeArea = tubeNormativeArea;

        }

        #region Properties (2) 

        [System.ComponentModel.Category("Misc"),
                System.ComponentModel.Description(
                  "Get or set the Help Namespace of this component.")]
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

        [System.ComponentModel.Category("Misc"),
                System.ComponentModel.Description(
                     "Get or set the Help Keyword of this component.")]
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
        #endregion Properties
        
        #region Events (12)

        /// <summary>
        /// Every menu handler ignores its sender and arguments and raises the event with this as
        /// sender, so listeners see the FreeStyle control rather than the menu item.
        /// </summary>
        private void remMnuViewSpl_Click(object sender, System.EventArgs e)
        {
			SafeEventHandler.SafeEventCall(remMnuViewSplEvent, this);
		}

        private void remMnuViewGain_Click(object sender, System.EventArgs e)
        {
			SafeEventHandler.SafeEventCall(remMnuViewGainEvent, this);
        }

        
        private void remMnuViewResponse_Click(object sender, System.EventArgs e)
        {
			SafeEventHandler.SafeEventCall(remMnuViewResponseEvent, this);
        }

        private void remMnuViewHl_Click(object sender, System.EventArgs e)
        {
			SafeEventHandler.SafeEventCall(remMnuViewHlEvent, this);
        }

      public event EventHandler remMnuViewResponseEvent;


		public event EventHandler remMnuViewGainEvent;

        public event EventHandler remMnuViewREIGEvent;
        private void remMnuViewReig_Click(object sender, System.EventArgs e)
        {
            SafeEventHandler.SafeEventCall(remMnuViewREIGEvent, this);
        }

        public event EventHandler remMnuViewPAAEvent;
        private void remMnuViewPaa_Click(object sender, System.EventArgs e)
        {
            SafeEventHandler.SafeEventCall(remMnuViewPAAEvent, this);
        }

        public event EventHandler remMnuViewSplEvent;


        public event EventHandler remMnuViewHlEvent;
        
        /// <summary>
        /// Sends this.ToString() with the current help namespace and keyword to the help logger; if
        /// neither property was set, both arrive as null.
        /// </summary>
        void FreeStyle_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }

        public event EventHandler<Plugin.EventArgs<GraphLocation>> DoubleClick;
        private void graphsView_DoubleClick(object sender, Plugin.EventArgs<GraphLocation> e)
        {
            // Passes on the graphs view's sender and location unchanged; the null check skips the
            // call when nobody has subscribed.
            if (this.DoubleClick != null) { this.DoubleClick(sender, e); }
        }

        #endregion Events 

        #region Public and private methods (2) 
        #region Test modality properties handling methods 

        /// <summary>
        /// Re-raises the event for the view mode already stored, for example a stored Gain raises
        /// remMnuViewGainEvent; a mode other than Gain or Response raises nothing.
        /// </summary>
        protected override void TestModalityDependentToolStripButtonViewMode()
        {
            switch (freeStyleViewSettings.ViewMode)
            {
                case ViewMode.Gain:
					SafeEventHandler.SafeEventCall(remMnuViewGainEvent, this);
					break;
                case ViewMode.Response:
					SafeEventHandler.SafeEventCall(remMnuViewResponseEvent, this);
                    break;
            }
        }

        /// <summary>
        /// Same pattern for the scale: a stored Linear raises the Spl event and a stored Hl the HL
        /// event; any other GraphType raises nothing.
        /// </summary>
        protected override void TestModalityDependentToolStripButtonViewModeScale()
        {
            switch (freeStyleViewSettings.ViewModeScale)
            {
                case GraphType.Linear:
                    SafeEventHandler.SafeEventCall(remMnuViewSplEvent, this);
                    break;

                case GraphType.Hl:
                    SafeEventHandler.SafeEventCall(remMnuViewHlEvent, this);
                    break;
            }
        }

        /// <summary>
        /// The on-top toolbar click raises the event for the stored mode, exactly as
        /// TestModalityDependentToolStripButtonViewMode does.
        /// </summary>
        protected override void remOnTop_ToolBarButtonViewMode_Click(object sender, System.EventArgs e)
        {
            switch (freeStyleViewSettings.ViewMode)
            {
                case ViewMode.Gain:
                    SafeEventHandler.SafeEventCall(remMnuViewGainEvent, this);
                    break;
                case ViewMode.Response:
                    SafeEventHandler.SafeEventCall(remMnuViewResponseEvent, this);
                    break;
            }
        }

        /// <summary>
        /// The on-top scale click picks its event from the stored scale, Linear to Spl and Hl to
        /// HL, with no event for other values.
        /// </summary>
        protected override void remOnTop_ToolBarButtonViewModeScale_Click(object sender, System.EventArgs e)
        {
            switch (freeStyleViewSettings.ViewModeScale)
            {
                case GraphType.Linear:
                    SafeEventHandler.SafeEventCall(remMnuViewSplEvent, this);
                    break;

                case GraphType.Hl:
                    SafeEventHandler.SafeEventCall(remMnuViewHlEvent, this);
                    break;
            }
        }

        /// <summary>
        /// Update current state of view buttons and menu items according to current modality view settings.
        /// </summary>
        protected override void TestModalityDependentViewModeButtons(bool onTopMode)
        {
            // Each check marks the current setting; Linear is the Spl scale, as in the scale
            // events above. The PAA and REIG checks are left as they are.
            mergeMenu.remMnuViewGain.Checked = freeStyleViewSettings.ViewMode == ViewMode.Gain;
            mergeMenu.remMnuViewResponse.Checked = freeStyleViewSettings.ViewMode == ViewMode.Response;
            mergeMenu.remMnuViewSpl.Checked = freeStyleViewSettings.ViewModeScale == GraphType.Linear;
            mergeMenu.remMnuViewHl.Checked = freeStyleViewSettings.ViewModeScale == GraphType.Hl;

            switch (freeStyleViewSettings.ViewMode)
            {
                case ViewMode.Response:
                    // While Response is shown the button carries image 4 and the Gain text, naming
                    // the other view; Gain shows image 17 and the Response text. A mode other than
                    // these two leaves the button as it was.
                    toolStripButtonViewMode.ImageKey = "4";
                    toolStripButtonViewMode.Text = StringResources.strFsGain;
                    toolStripButtonViewMode.ToolTipText = StringResources.strFsResponseToolTip;
                    break;
                case ViewMode.Gain:
                    toolStripButtonViewMode.ImageKey = "17";
                    toolStripButtonViewMode.Text = StringResources.strFsResponse;
                    toolStripButtonViewMode.ToolTipText = StringResources.strFsGainToolTip;
                    break;
            }

            switch (freeStyleViewSettings.ViewModeScale)
            {
                // Image 3 marks the HL scale and image 16 the linear one; the tooltip set below is
                // the same for both.
                case GraphType.Hl:
                    toolStripButtonViewModeScale.ImageKey = "3";
                    break;
                case GraphType.Linear:
                    toolStripButtonViewModeScale.ImageKey = "16";
                    break;
            }
            toolStripButtonViewModeScale.ToolTipText = StringResources.strToggleBetweenHlSplView;
        }


        /// <summary>
        /// Change currently displayed image of the button according to type of fittin mode.
        /// </summary>
        /// <param name="fittingMode">Fitting mode to set.</param>
        public override void TestModalityDependentFittingModeButton(FittingMode fittingMode)
        {
			// In real-ear mode the button shows the Coupler image with the disable tooltip and the
			// CBF item is checked; every other fitting mode gets the RealEar image, the enable
			// tooltip and an unchecked item.
			if (fittingMode == FittingMode.RealEar)
			{
				toolStripButtonRecd.ImageKey = "Coupler";
				toolStripButtonRecd.ToolTipText = StringResources.strRecdDisable;
				mergeMenu.remMnuMeasurementCBF.Checked = true;
			}
			else
			{
				toolStripButtonRecd.ImageKey = "RealEar";
                toolStripButtonRecd.ToolTipText = StringResources.strRecdEnable;
                mergeMenu.remMnuMeasurementCBF.Checked = false;
			}
        }

        #endregion

        /// <summary>
        /// Fixes toolbar visibility for this modality: the view mode, delta view, RECD and live
        /// video otoscopy buttons show, while the old RECD and on-target buttons are hidden.
        /// </summary>
        protected override void ChangeVisibility()
        {
            this.toolStripButtonGetOldRecd.Visible = false;
            this.toolStripButtonViewMode.Visible = true;
            this.toolStripSeparator1.Visible = true;
            this.toolStripButtonDeltaView.Visible = true;
            this.toolStripButtonOnTargetView.Visible = false;

            this.toolStripButtonRecd.Visible = true;
            this.toolStripButtonLiveVideoOtoscopy.Visible = true;

        }

        /// <summary>
        /// Builds the graphs view for the free-style modality from the configuration field and the
        /// free-style view settings stored in that configuration.
        /// </summary>
        protected override GraphsView CreateGraphsView()
        {
            return new GraphsView(TestModality.FreeStyle, testType, configuration, configuration.FreeStyleViewSettings, audiogramData, runtimeState, 6, true, this, String.Empty, tubeNormativeArea);
        }



        /// <summary>
        /// viewSettings must be a FreeStyleView; with any other type the as cast stores null, and
        /// the next read of ViewMode throws NullReferenceException.
        /// </summary>
        protected override void Initialize(Configuration configuration, ICommonView viewSettings)
        {
            this.configuration = configuration;
            this.freeStyleViewSettings = viewSettings as FreeStyleView;
        }

        /// <summary>
        /// Delegates to the graphs view reached through the GraphsView property.
        /// </summary>
        public void SetPrimaryGraphs(GraphLocation primaryGraphs)
        {
            this.GraphsView.SetPrimaryGraphs(primaryGraphs);
        }

        #endregion

        /// <summary>
        /// Base handling runs first, then the graphs view receives the same on-top status.
        /// </summary>
        public override void OnTopMode(bool newOnTopModeStatus)
        {
            base.OnTopMode(newOnTopModeStatus);
            this.graphsView.OnTopMode(newOnTopModeStatus);
        }

        System.Windows.Controls.Control IWfpControlPanel.ControlPanel
        {
            get
            {
                // The direct cast requires ControlPanelEx to be a WPF Control; any other object
                // makes it throw InvalidCastException.
                return (System.Windows.Controls.Control)ControlPanelEx;
            }
        }
    

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only when disposing is true and it exists; base.Dispose
            // runs in every case afterwards.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
    }
}
