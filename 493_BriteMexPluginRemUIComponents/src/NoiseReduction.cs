/*
 * Gives the noise-reduction modality of the real-ear measurement plug-in its toolbar and menu
 * behaviour on top of RemBase. A NoiseReductionView settings object, taken from the configuration
 * and replaceable through Initialize, is the only source of ViewMode and ViewModeScale for the
 * view methods. Clicks on the response, gain, SPL and HL menu items and on the toolbar, as well as
 * graph double clicks, become public events raised with this control as sender, and the class
 * itself never writes the settings. Entering or leaving on-top mode also passes the status on to
 * the graphs view and to ShowDeltaButton.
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
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.SoundUtility;
using System.Windows.Controls;
using BriteMex.Utility;

using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// The ControlPanel member of IWfpControlPanel is explicit, so callers must go through that
    /// interface to reach it.
    /// </summary>
    public class NoiseReduction : RemBase, ITestModalityUI, IPrintable, IWfpControlPanel
    {
        #region Fields (7) 

        /// <summary>
        /// Used when the graphs view is created; Initialize overwrites it.
        /// </summary>
        private Configuration configuration;
        /// <summary>
        /// Read by every view-mode method without a null check; it holds null if Initialize
        /// received settings that are not a NoiseReductionView.
        /// </summary>
        private NoiseReductionView noiseReductionViewSettings;

        /// <summary>
        /// The help fields default to null and are handed to HelpLogger.ShowHelp as they stand.
        /// </summary>
        private string helpNamespace;
        private string helpKeyword;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Passes the base the shared REM settings with the noise-reduction view and measurement
        /// settings, then subscribes to the merge menu, the graphs view and help requests.
        /// </summary>
        public NoiseReduction(
            IControlPanelEx controlPanel,
            Configuration configuration, bool isStandalone, 
                TestType testType, RuntimeState runtimeState, 
            Storage storage, IAudiogramData audiogramData, TubeNormativeArea tubeNormativeArea)
            : base(controlPanel, configuration, TestModality.NoiseReduction, isStandalone, 
                configuration.RemViewSettings,
                configuration.NoiseReductionViewSettings,
                configuration.NoiseReductionMeasurementSettings,
                configuration.RemMeasurementSettings,
                testType, runtimeState, storage, audiogramData, tubeNormativeArea)
        {
            OdsTrace.Instance.WriteInfo("[REAR] NoiseReduction() Constructor called");

            this.configuration = configuration;
            this.noiseReductionViewSettings = configuration.NoiseReductionViewSettings;

            // Only the response, gain, SPL and HL items are wired here; each handler raises one
            // public event.
            this.mergeMenu.remMnuViewResponse.Click += remMnuViewResponse_Click;
			this.mergeMenu.remMnuViewGain.Click += remMnuViewGain_Click;
            this.mergeMenu.remMnuViewSpl.Click += remMnuViewSpl_Click;
            this.mergeMenu.remMnuViewHl.Click += remMnuViewHl_Click;
			
			// Double clicks on a graph come back out through this class's DoubleClick event.
			this.graphsView.DoubleClick += this.graphsView_DoubleClick;
            // The CBF measurement item goes to a handler inherited from the base;
            // TestModalityDependentFittingModeButton keeps its check mark in step with the fitting
            // mode.
            this.mergeMenu.remMnuMeasurementCBF.Click += this.remMnuMeasurementFittingMode_Click;
            HelpRequested += NoiseReduction_HelpRequested;

            // Assigned after the base constructor has run, even though the base received the same
            // object.
            this.tubeNormativeArea = tubeNormativeArea;
        }
        #endregion Constructors 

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

        public event EventHandler<Plugin.EventArgs<GraphLocation>> DoubleClick;
        private void graphsView_DoubleClick(object sender, Plugin.EventArgs<GraphLocation> e)
        {
            // The graphs view's sender and location pass through untouched; without subscribers
            // nothing is called.
            if (this.DoubleClick != null) { this.DoubleClick(sender, e); }
        }


        public event EventHandler remMnuViewResponseEvent;
        /// <summary>
        /// Raises remMnuViewSplEvent; events and handlers here are declared in mixed order, so
        /// match each handler by the event it raises, not by its position.
        /// </summary>
        private void remMnuViewSpl_Click(object sender, System.EventArgs e)
        {
            SafeEventHandler.SafeEventCall(remMnuViewSplEvent, this);
        }


        public event EventHandler remMnuViewGainEvent;
        /// <summary>
        /// Like the other menu handlers, it raises its event with this as sender rather than the
        /// clicked menu item.
        /// </summary>
        private void remMnuViewGain_Click(object sender, System.EventArgs e)
        {
			SafeEventHandler.SafeEventCall(remMnuViewGainEvent, this);
        }

        public event EventHandler remMnuViewSplEvent;
        private void remMnuViewResponse_Click(object sender, System.EventArgs e)
        {
			SafeEventHandler.SafeEventCall(remMnuViewResponseEvent, this);
        }


        public event EventHandler remMnuViewHlEvent;
        private void remMnuViewHl_Click(object sender, System.EventArgs e)
        {
			SafeEventHandler.SafeEventCall(remMnuViewHlEvent, this);
        }

        
        /// <summary>
        /// Sends this.ToString() and the current help namespace and keyword, possibly null, to the
        /// help logger.
        /// </summary>
        private void NoiseReduction_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }

        #endregion Events 
        #region Test modality properties handling methods 

        /// <summary>
        /// Raises the event for the mode already stored: Gain gives remMnuViewGainEvent and
        /// Response gives remMnuViewResponseEvent; other modes raise nothing.
        /// </summary>
        protected override void TestModalityDependentToolStripButtonViewMode()
        {
            switch (noiseReductionViewSettings.ViewMode)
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
        /// Linear maps to the Spl event and Hl to the HL event; any other scale raises nothing.
        /// </summary>
        protected override void TestModalityDependentToolStripButtonViewModeScale()
        {
            switch (noiseReductionViewSettings.ViewModeScale)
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
        /// The on-top view mode button raises the same event as
        /// TestModalityDependentToolStripButtonViewMode, chosen by the stored mode.
        /// </summary>
        protected override void remOnTop_ToolBarButtonViewMode_Click(object sender, System.EventArgs e)
        {
            switch (noiseReductionViewSettings.ViewMode)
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
        /// The on-top scale button chooses its event from the stored scale, Linear to Spl and Hl to
        /// HL.
        /// </summary>
        protected override void remOnTop_ToolBarButtonViewModeScale_Click(object sender, System.EventArgs e)
        {
            switch (noiseReductionViewSettings.ViewModeScale)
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
        /// Each menu check marks the current setting; Linear is the Spl scale. The button text
        /// names the other view, for example strNrGain while showing Response.
        /// </summary>
        protected override void TestModalityDependentViewModeButtons(bool onTopMode)
        {
            mergeMenu.remMnuViewGain.Checked = noiseReductionViewSettings.ViewMode == ViewMode.Gain;
            mergeMenu.remMnuViewResponse.Checked = noiseReductionViewSettings.ViewMode == ViewMode.Response;
            mergeMenu.remMnuViewSpl.Checked = noiseReductionViewSettings.ViewModeScale == GraphType.Linear;
            mergeMenu.remMnuViewHl.Checked = noiseReductionViewSettings.ViewModeScale == GraphType.Hl;

            switch (noiseReductionViewSettings.ViewMode)
            {
                // Response shows image 4 with the Gain text; Gain shows image 17 with the Response
                // text. A mode other than these two leaves the button unchanged.
                case ViewMode.Response:
                    toolStripButtonViewMode.ToolTipText = StringResources.strNrResponseToolTip;
                    toolStripButtonViewMode.ImageKey ="4";
                    toolStripButtonViewMode.Text = StringResources.strNrGain;
                    break;
                case ViewMode.Gain:
                    toolStripButtonViewMode.ImageKey = "17";
                    toolStripButtonViewMode.Text = StringResources.strNrResponse;
                    toolStripButtonViewMode.ToolTipText = StringResources.strNrGainToolTip;
                    break;
            }
            // Image 3 is used for the HL scale and image 16 for the linear one.
            switch (noiseReductionViewSettings.ViewModeScale)
            {
                case GraphType.Hl:
                    toolStripButtonViewModeScale.ImageKey = "3";
                    break;
                case GraphType.Linear:
                    toolStripButtonViewModeScale.ImageKey = "16";
                    break;
            }
            // The tooltip does not depend on the scale and is set on every call.
            toolStripButtonViewModeScale.ToolTipText = StringResources.strToggleBetweenHlSplView;
        }

        /// <summary>
        /// RealEar gives the Coupler image, the disable tooltip and a checked CBF item; any other
        /// fitting mode gives the RealEar image, the enable tooltip and an unchecked item.
        /// </summary>
        public override void TestModalityDependentFittingModeButton(FittingMode fittingMode)
        {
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

        /// <summary>
        /// Sets the toolbar for this modality: the view mode, RECD and live video otoscopy buttons
        /// show, while the delta view, on-target and old RECD buttons are hidden.
        /// </summary>
        protected override void ChangeVisibility()
        {
            this.toolStripButtonViewMode.Visible = true;
            this.toolStripSeparator1.Visible = true;
            // The delta view button is hidden here; OnTopMode later sets ShowDeltaButton from the
            // on-top status.
            this.toolStripButtonDeltaView.Visible = false;
            this.toolStripButtonOnTargetView.Visible = false;

            this.toolStripButtonRecd.Visible = true;
            this.toolStripButtonGetOldRecd.Visible = false;
            this.toolStripButtonLiveVideoOtoscopy.Visible = true;

        }

        /// <summary>
        /// Builds a graphs view for the noise-reduction modality from the configuration field and
        /// the noise-reduction view settings inside that configuration.
        /// </summary>
        protected override GraphsView CreateGraphsView()
        {
            return new GraphsView(TestModality.NoiseReduction, this.testType, configuration, configuration.NoiseReductionViewSettings, audiogramData, runtimeState, 6, true, this, string.Empty, tubeNormativeArea);
        }

        /// <summary>
        /// viewSettings must be a NoiseReductionView; any other type leaves the field null through
        /// the as cast, and later reads of ViewMode then throw NullReferenceException.
        /// </summary>
        protected override void Initialize(Configuration configuration, ICommonView viewSettings)
        {
            this.configuration = configuration;
            noiseReductionViewSettings = viewSettings as NoiseReductionView;
        }

        #endregion
        /// <summary>
        /// Forwards the choice of primary graphs to the graphs view.
        /// </summary>
        public void SetPrimaryGraphs(GraphLocation primaryGraphs)
        {
            this.GraphsView.SetPrimaryGraphs(primaryGraphs);
        }

        /// <summary>
        /// The base handles the new status first, then the graphs view, then ShowDeltaButton.
        /// </summary>
        public override void OnTopMode(bool newOnTopModeStatus)
        {
            base.OnTopMode(newOnTopModeStatus);
            this.graphsView.OnTopMode(newOnTopModeStatus);
            // ShowDeltaButton mirrors the on-top status: true on entering on-top mode, false on
            // leaving it.
            this.ShowDeltaButton = newOnTopModeStatus;
        }

        System.Windows.Controls.Control IWfpControlPanel.ControlPanel
        {
            get
            {
                // The direct cast throws InvalidCastException unless ControlPanelEx is a WPF
                // Control.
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
            // The components container is released only when disposing is true and it was created;
            // base.Dispose runs in every case.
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
