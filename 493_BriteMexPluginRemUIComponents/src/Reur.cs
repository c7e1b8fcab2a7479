/*
 * Provides the window-side controls for one test modality, layered on RemBase, where menu items
 * and toolbar buttons let the user switch between response and gain curves and between SPL and HL
 * scales. Clicks never change the view settings directly; each handler raises one of four public
 * events through SafeEventHandler.SafeEventCall, and the subscriber is expected to apply the
 * change. The toolbar toggles read the current mode from reurViewSettings and raise the event for
 * the other mode. TestModalityDependentViewModeButtons then mirrors those settings onto menu check
 * marks and toolbar images and text. The configuration and reurViewSettings fields are set in
 * Initialize, so the toggles, the button refresh and CreateGraphsView depend on it having run.
 */
using System;
using System.Windows.Forms;

using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Utility;
using BriteMex.Diagnostics;
using System.ComponentModel;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;

using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;

namespace BriteMex.Plugin.Rem.UI.Components
{

    /// <summary>
    /// Adds the menu-to-event wiring, help lookup and graph creation for this modality to what
    /// RemBase provides, and exposes the control panel to WPF hosts through IWfpControlPanel.
    /// </summary>
    public class Reur : RemBase, Plugin.ITestModalityUI, Plugin.IPrintable, IWfpControlPanel
    {
        /// <summary>
        /// Assigned only in Initialize; CreateGraphsView reads it, so it stays null until
        /// Initialize has run.
        /// </summary>
        Configuration configuration;
        /// <summary>
        /// Holds the view settings passed to Initialize cast with "as", so it is null if they are
        /// not a ReurView; every switch on ViewMode or ViewModeScale would then throw.
        /// </summary>
        ReurView reurViewSettings;

        // Help
        private string helpNamespace;
        private string helpKeyword;

        /// <summary>
        /// The configuration argument is dereferenced in the base-constructor call to pick out the
        /// REM and REUR view and measurement settings, so passing null throws before the body runs.
        /// </summary>
        public Reur(IControlPanelEx controlPanel, Configuration configuration, bool isStandalone, TestType testType, RuntimeState runtimeState, Storage storage, IAudiogramData audiogramData, TubeNormativeArea tubeNormativeArea)
            : base(controlPanel, configuration, TestModality.Reur, isStandalone, configuration.RemViewSettings, configuration.ReurViewSettings, configuration.ReurMeasurementSettings, configuration.RemMeasurementSettings, testType, runtimeState, storage, audiogramData, tubeNormativeArea)

        {
            OdsTrace.Instance.WriteVerbose("[REUR] Reur() Constructor called");

            // link menu to methods
            mergeMenu.remMnuViewResponse.Click += new System.EventHandler(this.remMnuViewResponse_Click);
            // Each of the four menu items is hooked to a handler that only forwards the click as
            // the matching public event.
            mergeMenu.remMnuViewGain.Click += new System.EventHandler(this.remMnuViewGain_Click);
            mergeMenu.remMnuViewSpl.Click += new System.EventHandler(this.remMnuViewSpl_Click);
            mergeMenu.remMnuViewHl.Click += new System.EventHandler(this.remMnuViewHl_Click);

            // F1 or other help requests on this control are routed to Reur_HelpRequested.
            HelpRequested += new HelpEventHandler(Reur_HelpRequested);

            // This assignment to the inherited field happens only after the base constructor has
            // returned.
            this.tubeNormativeArea = tubeNormativeArea;

        }


        #region "Events"

        // View events
        public event System.EventHandler remMnuViewResponseEvent;
        public event System.EventHandler remMnuViewGainEvent;
        public event System.EventHandler remMnuViewSplEvent;
        public event System.EventHandler remMnuViewHlEvent;

        #endregion
        #region "Public Proeprtie"

        // Help namespace
        [Category("Misc"), Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            set
            {
                helpNamespace = value;
            }
            get
            {
                return helpNamespace;
            }
        }

        // Help keyword
        [Category("Misc"), Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            set
            {
                helpKeyword = value;
            }
            get
            {
                return helpKeyword;
            }
        }
        #endregion

        #region Event_Handlers

        // View button calbacks
        private void remMnuViewSpl_Click(object sender, System.EventArgs e)
        {
            // Raises the event with this component as sender; the view settings are not touched
            // here, so the menu check marks change only when TestModalityDependentViewModeButtons
            // runs again.
            SafeEventHandler.SafeEventCall(remMnuViewSplEvent, this);
        }

        private void remMnuViewResponse_Click(object sender, System.EventArgs e)
        {
            SafeEventHandler.SafeEventCall(remMnuViewResponseEvent, this);
        }

        private void remMnuViewGain_Click(object sender, System.EventArgs e)
        {
            SafeEventHandler.SafeEventCall(remMnuViewGainEvent, this);
        }

        private void remMnuViewHl_Click(object sender, System.EventArgs e)
        {
            SafeEventHandler.SafeEventCall(remMnuViewHlEvent, this);
        }

        // Help  Modality UI related functions
        private void Reur_HelpRequested(object sender, HelpEventArgs hlpevent)
        {


            // HelpNamespace and HelpKeyword stay null unless a caller sets them, and they are
            // passed on as they stand.
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }
        #endregion

        #region ToggleButtons

        /// <summary>
        /// Requests the opposite view mode: with ViewMode.Response it raises the gain event, with
        /// ViewMode.Gain the response event, and any other mode raises nothing.
        /// </summary>
        protected override void TestModalityDependentToolStripButtonViewMode()
        {
            switch (reurViewSettings.ViewMode)
            {
                case ViewMode.Response:
                    SafeEventHandler.SafeEventCall(remMnuViewGainEvent, this);
                    break;
                case ViewMode.Gain:
                    SafeEventHandler.SafeEventCall(remMnuViewResponseEvent, this);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Requests the opposite scale: Spl raises the HL event, Hl raises the SPL event, and any
        /// other GraphType raises nothing.
        /// </summary>
        protected override void TestModalityDependentToolStripButtonViewModeScale()
        {
            switch (reurViewSettings.ViewModeScale)
            {
                case GraphType.Spl:
                    SafeEventHandler.SafeEventCall(remMnuViewHlEvent, this);
                    break;
                case GraphType.Hl:
                    SafeEventHandler.SafeEventCall(remMnuViewSplEvent, this);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same toggle as TestModalityDependentToolStripButtonViewMode, used for the button click
        /// in on-top mode; a change to one switch should be matched in the other.
        /// </summary>
        protected override void remOnTop_ToolBarButtonViewMode_Click(object sender, EventArgs e)
        {
            switch (reurViewSettings.ViewMode)
            {
                case ViewMode.Response:
                    SafeEventHandler.SafeEventCall(remMnuViewGainEvent, this);
                    break;
                case ViewMode.Gain:
                    SafeEventHandler.SafeEventCall(remMnuViewResponseEvent, this);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same scale toggle as TestModalityDependentToolStripButtonViewModeScale, for the on-top
        /// toolbar click.
        /// </summary>
        protected override void remOnTop_ToolBarButtonViewModeScale_Click(object sender, EventArgs e)
        {
            switch (reurViewSettings.ViewModeScale)
            {
                case GraphType.Spl:
                    SafeEventHandler.SafeEventCall(remMnuViewHlEvent, this);
                    break;
                case GraphType.Hl:
                    SafeEventHandler.SafeEventCall(remMnuViewSplEvent, this);
                    break;
                default:
                    break;
            }
        }

        protected override void TestModalityDependentViewModeButtons(bool onTopMode)
        {
            //Update Menu 
            mergeMenu.remMnuViewGain.Checked = (reurViewSettings.ViewMode == ViewMode.Gain);
            // Each check mark is recomputed from the settings, so at most one item per pair is
            // checked, and both are cleared if the mode is neither of the pair.
            mergeMenu.remMnuViewResponse.Checked = (reurViewSettings.ViewMode == ViewMode.Response);
            mergeMenu.remMnuViewSpl.Checked = (reurViewSettings.ViewModeScale == GraphType.Spl);
            mergeMenu.remMnuViewHl.Checked = (reurViewSettings.ViewModeScale == GraphType.Hl);
            //Update toolBar.

            switch (reurViewSettings.ViewMode)
            {
                // For a ViewMode other than Gain or Response the button keeps its previous image,
                // text and tooltip.
                case ViewMode.Gain:
                    this.toolStripButtonViewMode.ImageKey = "4";
                    this.toolStripButtonViewMode.Text = StringResources.strReug;
                    this.toolStripButtonViewMode.ToolTipText = StringResources.strReurToolTip;
                    break;
                case ViewMode.Response:
                    this.toolStripButtonViewMode.ImageKey = "17";
                    this.toolStripButtonViewMode.Text = StringResources.strReur;
                    this.toolStripButtonViewMode.ToolTipText = StringResources.strReugToolTip;
                    break;
            }

            switch (reurViewSettings.ViewModeScale)
            {
                case GraphType.Spl:
                    this.toolStripButtonViewModeScale.ImageKey = "3";
                    break;
                case GraphType.Hl:
                    this.toolStripButtonViewModeScale.ImageKey = "16";
                    break;
            }

            // The scale tooltip is set whatever the scale, while the image changes only for Spl or
            // Hl.
            this.toolStripButtonViewModeScale.ToolTipText = StringResources.strToggleBetweenHlSplView;
        }

        /// <summary>
        /// Left empty, so a change of fitting mode alters no button in this modality.
        /// </summary>
        public override void TestModalityDependentFittingModeButton(FittingMode fittingMode)
        {

        }
        #endregion

        protected override void ChangeVisibility()
        {

            // Shows the view-mode toggle and otoscopy button and hides the delta, on-target, RECD
            // and REM-opening buttons, which this modality does not offer.
            toolStripButtonViewMode.Visible = true;
            this.toolStripSeparator1.Visible = true;
            toolStripButtonDeltaView.Visible = false;
            toolStripButtonOnTargetView.Visible = false;
            toolStripButtonRecd.Visible = false;
            toolStripButtonGetOldRecd.Visible = false;
            toolStripButtonOpenRem.Visible = false;
            toolStripButtonLiveVideoOtoscopy.Visible = true;

        }


        protected override GraphsView CreateGraphsView()
        {
            // Stores the new view in the inherited graphsView field, which OnTopMode later uses;
            // reads the configuration field, so Initialize must have run first.
            graphsView = new GraphsView(TestModality.Reur, testType, configuration, configuration.ReurViewSettings, audiogramData, runtimeState, 1, false, this, String.Empty, tubeNormativeArea);

            return graphsView;
        }

        protected override void Initialize(Configuration configuration, ICommonView viewSettings)
        {
            this.configuration = configuration;
            // Fields are stored here rather than in the constructor; a view-settings object of
            // another type leaves reurViewSettings null.
            reurViewSettings = viewSettings as ReurView;
        }

        public override void OnTopMode(bool newOnTopModeStatus)
        {
            // The base class switches its own layout first, then the graphs view follows;
            // graphsView must already exist or this line throws.
            base.OnTopMode(newOnTopModeStatus);
            graphsView.OnTopMode(newOnTopModeStatus);
        }


        System.Windows.Controls.Control IWfpControlPanel.ControlPanel
        {
            // The explicit cast throws InvalidCastException if ControlPanelEx is not a WPF
            // Control.
            get { return (System.Windows.Controls.Control)ControlPanelEx; }
        }
    }
}
