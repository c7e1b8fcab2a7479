using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using System;
using System.ComponentModel;
using System.Windows.Controls;

using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// User control of the Rear test modality.
    /// </summary>
    public class Rear : RemBase, ITestModalityUI, IPrintable, IWfpControlPanel
    {
        /// <summary>
        /// Is raised when the user selects the response view
        /// from the View Menu.
        /// </summary>
        public event EventHandler remMnuViewResponseEvent;
        public event EventHandler remMnuViewGainEvent;
        public event EventHandler remMnuViewREIGEvent;
        public event EventHandler remMnuViewPAAEvent;
        public event EventHandler remMnuViewSplEvent;
        public event EventHandler remMnuViewHlEvent;
        /// <summary>Raised by the on-target view button: the process toggles the on-target view.</summary>
        public event EventHandler remMnuViewOnTargetViewEvent;

        #region EventHandlers 
        public event EventHandler<Plugin.EventArgs<GraphLocation>> DoubleClick;
        #endregion

        private Configuration configuration;
        /// <summary>
        /// The current rem view settings;
        /// </summary>
        private RearView rearViewSettings;
        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="Rear"/> class.
        /// </summary>
        /// <param name="controlPanel">The control panel.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="isStandalone">if set to <c>true</c> [is standalone].</param>
        /// <param name="testType">Type of the test.</param>
        /// <param name="runtimeState">State of the runtime.</param>
        /// <param name="storage">The storage.</param>
        /// <param name="audiogramData">The audiogram data.</param>
        /// <param name="tubeNormativeArea">The area data.</param>
        public Rear(
            IControlPanelEx controlPanel, 
            Configuration configuration, 
            bool isStandalone, 
            Data.StateStore.TestType testType,
            RuntimeState runtimeState, 
            Data.Storage storage, 
            IAudiogramData audiogramData,
            TubeNormativeArea tubeNormativeArea
            ) :
                base(
                    controlPanel, 
                    configuration,
                    TestModality.REAR, 
                    isStandalone, 
                    configuration.RemViewSettings, 
                    configuration.RearViewSettings, 
                    configuration.RearMeasurementSettings, 
                    configuration.RemMeasurementSettings, 
                    testType,
                    runtimeState, 
                    storage, 
                    audiogramData,
                    tubeNormativeArea)
        {
            Diagnostics.OdsTrace.Instance.WriteInfo("[REAR] Rear() Constructor called");            

            // Store the given configuration.
            this.configuration = configuration;
            // Get a reference to the rem view settings.
            this.rearViewSettings = configuration.RearViewSettings;

            // Register event handler.
            this.mergeMenu.remMnuViewResponse.Click += new EventHandler(this.remMnuViewResponse_Click);
            this.mergeMenu.remMnuViewGain.Click += new EventHandler(this.remMnuViewGain_Click);
            this.mergeMenu.remMnuViewSpl.Click += new EventHandler(this.remMnuViewSpl_Click);
            this.mergeMenu.remMnuViewHl.Click += new EventHandler(this.remMnuViewHl_Click);
            this.mergeMenu.remMnuViewPaa.Click += new EventHandler(this.remMnuViewPaa_Click);
            this.mergeMenu.remMnuViewReig.Click += new EventHandler(this.remMnuViewReig_Click);
            this.graphsView.DoubleClick += new EventHandler<Plugin.EventArgs<GraphLocation>>(this.graphsView_DoubleClick);
            this.mergeMenu.remMnuMeasurementCBF.Click += new EventHandler(this.remMnuMeasurementFittingMode_Click);
            this.toolStripButtonOnTargetView.Click += (s, e) => SafeEventHandler.SafeEventCall(this.remMnuViewOnTargetViewEvent, this);

            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(Rear_HelpRequested);
        }

        private string helpNamespace;
        [Category("Misc")]
        [Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            get
            {
                return this.helpNamespace;
            }
            set
            {
                this.helpNamespace = value;
            }
        }


        private string helpKeyword;
        [Category("Misc")]
        [Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            get
            {
                return this.helpKeyword;
            }
            set
            {
                this.helpKeyword = value;
            }
        }

        /// <summary>
        /// The value lives in graphsView.DeltaView, so the getter reports the graph state even when
        /// the toolbar button was never touched.
        /// </summary>
        public bool OnTargetView
        {
            get
            {
                return this.graphsView.DeltaView;
            }
            // Order matters: the graph type changes first, then the button check, then the resize.
            // The resize has to run last so that scaling works on the new graph type.
            set
            {
                this.graphsView.DeltaView = value;

                this.toolStripButtonOnTargetView.Checked = value;

                // After changing of graph types the
                // scaling has to be adjusted. 
                OnSizeChanged(new System.EventArgs());
            }
        }


        #endregion Initialization

        /// <summary>
        /// Handles the Click event of the remMnuViewSpl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void remMnuViewSpl_Click(object sender, EventArgs e)
        {
            // Raise an event.
            SafeEventHandler.SafeEventCall(this.remMnuViewSplEvent, this);
        }

        /// <summary>
        /// Handles the Click event of the remMnuViewGain control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void remMnuViewGain_Click(object sender, EventArgs e)
        {
            // Raise an event.
            SafeEventHandler.SafeEventCall(this.remMnuViewGainEvent, this);
        }

        /// <summary>
        /// Handles the Click event of the remMnuViewResponse control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void remMnuViewResponse_Click(object sender, EventArgs e)
        {
            // Raise an event.
            SafeEventHandler.SafeEventCall(this.remMnuViewResponseEvent, this);
        }
        /// <summary>
        /// Handles the Click event of the remMnuViewHl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void remMnuViewHl_Click(object sender, EventArgs e)
        {
            // Raise an event.
            SafeEventHandler.SafeEventCall(this.remMnuViewHlEvent, this);
        }
        /// <summary>
        /// Handles the Click event of the remMnuViewReig control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void remMnuViewReig_Click(object sender, EventArgs e)
        {
            // Raise an event.
            SafeEventHandler.SafeEventCall(this.remMnuViewREIGEvent, this);
        }

        /// <summary>
        /// Handles the Click event of the remMnuViewPaa control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void remMnuViewPaa_Click(object sender, EventArgs e)
        {
            // Raise an event.
            SafeEventHandler.SafeEventCall(this.remMnuViewPAAEvent, this);
        }

        /// <summary>
        /// Handles the HelpRequested event of the Rear control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="hlpevent">The <see cref="System.Windows.Forms.HelpEventArgs"/> instance containing the event data.</param>
        private void Rear_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), this.HelpNamespace, this.HelpKeyword, hlpevent);
        }
        /// <summary>
        /// Handles the DoubleClick event of the graphsView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Plugin.EventArgs&lt;GraphLocation&gt;"/> instance containing the event data.</param>
        private void graphsView_DoubleClick(object sender, Plugin.EventArgs<GraphLocation> e)
        {
            if (this.DoubleClick != null)
            {
                this.DoubleClick(sender, e);
            }
        }

        #region Implementation of abstract/virtual members
        /// <summary>
        /// Moves to the next view by raising the event of the view after the stored one, not the
        /// stored one itself. The order is a loop of four: RESPONSE raises Gain, GAIN raises REIG,
        /// REAR_EAR_ERROR_VS_INDEX raises PAA, and ERROR_VS_INDEX raises Response, which starts the
        /// loop again. Any other ViewMode raises nothing.
        /// </summary>
        protected override void TestModalityDependentToolStripButtonViewMode()
        {
            // by default set by configuration settings
            switch (rearViewSettings.ViewMode)
            {
                case ViewMode.Response:
                    SafeEventHandler.SafeEventCall(this.remMnuViewGainEvent, this);
                    break;
                case ViewMode.Gain:
                    SafeEventHandler.SafeEventCall(this.remMnuViewREIGEvent, this);
                    break;
                case ViewMode.Reig:
                    SafeEventHandler.SafeEventCall(this.remMnuViewPAAEvent, this);
                    break;
                case ViewMode.Paa:
                    SafeEventHandler.SafeEventCall(this.remMnuViewResponseEvent, this);
                    break;
            }
        }

        /// <summary>
        /// Swaps between the two level scales: a stored NHTL raises the SPL event and a stored SPL
        /// raises the HL event. Any other GraphType raises nothing, so the scale stays as it is.
        /// </summary>
        protected override void TestModalityDependentToolStripButtonViewModeScale()
        {
            switch (rearViewSettings.ViewModeScale)
            {
                case GraphType.Hl:
                    SafeEventHandler.SafeEventCall(this.remMnuViewSplEvent, this);
                    break;
                case GraphType.SPL:
                    SafeEventHandler.SafeEventCall(this.remMnuViewHlEvent, this);
                    break;
            }
        }

        /// <summary>
        /// Handles the ToolBarButtonViewModeClick event of the remOnTop control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void remOnTop_ToolBarButtonViewMode_Click(object sender, EventArgs e)
        {
            // by default set by configuration settings
            switch (rearViewSettings.ViewMode)
            {
                case ViewMode.Response:
                    SafeEventHandler.SafeEventCall(this.remMnuViewGainEvent, this);
                    break;
                case ViewMode.Gain:
                    SafeEventHandler.SafeEventCall(this.remMnuViewREIGEvent, this);
                    break;
                case ViewMode.Reig:
                    SafeEventHandler.SafeEventCall(this.remMnuViewPAAEvent, this);
                    break;
                case ViewMode.Paa:
                    SafeEventHandler.SafeEventCall(this.remMnuViewResponseEvent, this);
                    break;
            }
        }

        /// <summary>
        /// Handles the ToolBarButtonViewModeScaleClick event of the remOnTop control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void remOnTop_ToolBarButtonViewModeScale_Click(object sender, EventArgs e)
        {
            switch (rearViewSettings.ViewModeScale)
            {
                case GraphType.Hl:
                    SafeEventHandler.SafeEventCall(this.remMnuViewSplEvent, this);
                    break;
                case GraphType.SPL:
                    SafeEventHandler.SafeEventCall(this.remMnuViewHlEvent, this);
                    break;
            }
        }
        /// <summary>
        /// Menu checks and button look come only from the stored rearViewSettings, so they show the
        /// saved view and not the last click until the settings change and this runs again.
        /// </summary>
        protected override void TestModalityDependentViewModeButtons(bool onTopMode)
        {
            // by default set by configuration settings
            this.mergeMenu.remMnuViewGain.Checked = (rearViewSettings.ViewMode == ViewMode.Gain);
            this.mergeMenu.remMnuViewResponse.Checked = (rearViewSettings.ViewMode == ViewMode.Response);
            this.mergeMenu.remMnuViewPaa.Checked = (rearViewSettings.ViewMode == ViewMode.Paa);
            this.mergeMenu.remMnuViewReig.Checked = (rearViewSettings.ViewMode == ViewMode.Reig);
            this.mergeMenu.remMnuViewSpl.Checked = (rearViewSettings.ViewModeScale == GraphType.SPL);
            this.mergeMenu.remMnuViewHl.Checked = (rearViewSettings.ViewModeScale == GraphType.Hl);

            // The button text and image show the current view. The tooltip depends on whether the
            // ear fitting mode is NAL_NL2, except in REAR_EAR_ERROR_VS_INDEX, which always uses
            // the same tooltip.
            switch (rearViewSettings.ViewMode)
            {
                case ViewMode.Response:
                    this.toolStripButtonViewMode.ImageKey = "17";
                    this.toolStripButtonViewMode.Text = StringResources.strRear;
                    if (configuration.RemMeasurementSettings.FittingDetails.TargetRule.Rule == DataTypes.TargetRule.NalNl2)
                    {
                        this.toolStripButtonViewMode.ToolTipText = StringResources.strReagToolTip;
                    }
                    else
                    {
                        this.toolStripButtonViewMode.ToolTipText = StringResources.strAgToolTip;
                    }
                    break;
                case ViewMode.Gain:
                    this.toolStripButtonViewMode.ImageKey = "4";
                    this.toolStripButtonViewMode.Text = StringResources.strReag;
                    if (configuration.RemMeasurementSettings.FittingDetails.TargetRule.Rule == DataTypes.TargetRule.NalNl2)
                    {
                        this.toolStripButtonViewMode.ToolTipText = StringResources.strReigToolTip;
                    }
                    else
                    {
                        this.toolStripButtonViewMode.ToolTipText = StringResources.strPaaToolTip;
                    }
                    break;
                case ViewMode.Reig:
                    this.toolStripButtonViewMode.ImageKey = "12";
                    this.toolStripButtonViewMode.Text = StringResources.strREIG;
                    this.toolStripButtonViewMode.ToolTipText = StringResources.strPaaToolTip;
                    break;
                case ViewMode.Paa:
                    this.toolStripButtonViewMode.ImageKey = "15";
                    this.toolStripButtonViewMode.Text = StringResources.strPAA;
                    if (configuration.RemMeasurementSettings.FittingDetails.TargetRule.Rule == DataTypes.TargetRule.NalNl2)
                    {
                        this.toolStripButtonViewMode.ToolTipText = StringResources.strRearToolTip;
                    }
                    else
                    {
                        this.toolStripButtonViewMode.ToolTipText = StringResources.strArToolTip;
                    }
                    break;
                // An unknown ViewMode leaves the image, text and tooltip as they were before.
                default:
                    break;
            }

            switch (rearViewSettings.ViewModeScale)
            {
                case GraphType.Hl:
                    this.toolStripButtonViewModeScale.ImageKey = "16";
                    break;
                case GraphType.SPL:
                    this.toolStripButtonViewModeScale.ImageKey = "3";
                    break;
                default:
                    break;
            }
            // The scale tooltip is set for every GraphType, including ones the switch above skips.
            this.toolStripButtonViewModeScale.ToolTipText = StringResources.strToggleBetweenHlSplView;
        }

        /// <summary>
        /// Keeps the Recd button image, its tooltip and the CBF menu check matching one fitting
        /// mode. Every mode other than COUPLER_BASED counts as ear-based here.
        /// </summary>
        public override void TestModalityDependentFittingModeButton(FittingMode fittingMode)
        {
            if (fittingMode == FittingMode.Coupler)
            {
                this.toolStripButtonRecd.ImageKey = "Coupler";
                this.toolStripButtonRecd.ToolTipText = StringResources.strRecdDisable;
                this.mergeMenu.remMnuMeasurementCBF.Checked = true;
            }
            else
            {
                this.toolStripButtonRecd.ImageKey = "RealEar";
                this.toolStripButtonRecd.ToolTipText = StringResources.strRecdEnable;
                this.mergeMenu.remMnuMeasurementCBF.Checked = false;
            }
        }

        /// <summary>
        /// This modality shows the on-target button and hides the delta-view button; both act on
        /// the same graph property. Getting an old Recd is not offered here.
        /// </summary>
        protected override void ChangeVisibility()
        {
            this.toolStripButtonViewMode.Visible = true;
            this.toolStripSeparator1.Visible = true;
            this.toolStripButtonDeltaView.Visible = false;
            this.toolStripButtonOnTargetView.Visible = true;
            this.toolStripButtonRecd.Visible = true;
            this.toolStripButtonGetOldRecd.Visible = false;
            this.toolStripButtonLiveVideoOtoscopy.Visible = true;
        }


        /// <summary>
        /// Takes its view settings straight from configuration.RearViewSettings, not from the
        /// rearViewSettings field.
        /// </summary>
        protected override GraphsView CreateGraphsView()
        {
            // Create the graph view.
            return new GraphsView(
                TestModality.REAR,
                this.testType,
                this.configuration,
                this.configuration.RearViewSettings,
                this.audiogramData,
                this.runtimeState,
                5,
                true,
                this, 
                string.Empty, 
                this.tubeNormativeArea);

        }

        /// <summary>
        /// viewSettings must be a RearView; any other type leaves rearViewSettings null, and the
        /// view-mode switches will then throw.
        /// </summary>
        protected override void Initialize(BriteMex.Plugin.Rem.Data.Configuration.Configuration configuration, BriteMex.Plugin.Rem.Data.Configuration.ICommonView viewSettings)
        {
            // Get a reference to the configuration.
            this.configuration = configuration;

            // Get a reference to the rem view settings.
            this.rearViewSettings = viewSettings as RearView;
        }
        #endregion


        /// <summary>
        /// Gets the logic control panel.
        /// </summary>
        /// <value>The logic control panel.</value>
        System.Windows.Controls.Control IWfpControlPanel.ControlPanel => (System.Windows.Controls.Control)this.ControlPanelEx;

        /// <summary>
        /// Sets the primary graphs.
        /// </summary>
        /// <param name="primaryGraphs">The primary graphs.</param>
        public void SetPrimaryGraphs(GraphLocation primaryGraphs)
        {
            this.GraphsView.SetPrimaryGraphs(primaryGraphs);
        }

        /// <summary>
        /// The base handles the switch first; after that, the graph view follows with the same
        /// state.
        /// </summary>
        public override void OnTopMode(bool newOnTopModeStatus)
        {
            base.OnTopMode(newOnTopModeStatus);
            this.graphsView.OnTopMode(newOnTopModeStatus);
        }

        #region Component Designer generated code
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion



        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            base.Dispose( disposing );
        }
        #endregion

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
    }
}
