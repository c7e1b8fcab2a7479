/*
 * Real-ear measurement screen for the Reor modality, built on RemBase. The constructor passes the
 * general and Reor-specific view and measurement settings to the base class, then connects the
 * four view menu items to handlers. Those handlers re-raise the public view events, which lets
 * subscribers switch between Gain and Response and between SPL and HL. The toolbar and menu-check
 * overrides read the current ReorViewSettings. They decide which event to raise, and which icon
 * and text to show, for each view mode and scale.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Utility;

using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;

using BriteMex.Plugin.Shared.Vsm.Types;

using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Controls;



using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;

namespace BriteMex.Plugin.Rem.UI.Components
{
	/// <summary>
	/// Description of Reor.
	/// </summary>
	public class Reor : RemBase, BriteMex.Plugin.ITestModalityUI, BriteMex.Plugin.IPrintable, BriteMex.Plugin.Rem.UI.Components.IWfpControlPanel
	{

        #region "Construct'n'Destruct"

		#region "Constructors"

		public Reor(IControlPanelEx controlPanel,
					Configuration configuration,
					bool isStandalone,
					TestType testType,
					RuntimeState runtimeState,
					Storage storage,
                    IAudiogramData audiogramData,
		            TubeNormativeArea tubeNormativeArea)
			: base(controlPanel,
				   configuration,
				   TestModality.Reor,
				   isStandalone,
				   configuration.RemViewSettings,
					configuration.ReorViewSettings,
					configuration.ReorMeasurementSettings,
					configuration.RemMeasurementSettings,
				   testType,
				   runtimeState,
				   storage,
                    audiogramData,
                    tubeNormativeArea)
		{
			// Writes an info trace line each time a Reor is constructed.
			OdsTrace.Instance.WriteInfo("[OCCLUSION] Occlusion() Constructor called");
			
			this.configuration = configuration;
			// Kept as a separate typed reference because the view-mode overrides below read
			// ViewMode and ViewModeScale from it directly.
			this.reorViewSettings = configuration.ReorViewSettings;


			#region 

			// Each menu click is only passed on to the matching public event. Nothing in this
			// class changes the view settings itself.
			this.mergeMenu.remMnuViewGain.Click += new EventHandler(this.remMnuViewGain_Click);
			this.mergeMenu.remMnuViewResponse.Click += new EventHandler(this.remMnuViewResponse_Click);
			this.mergeMenu.remMnuViewSpl.Click += new EventHandler(this.remMnuViewSpl_Click);
			this.mergeMenu.remMnuViewHl.Click += new EventHandler(this.remMnuViewHl_Click);

			// F1 help uses HelpNamespace and HelpKeyword, so these should be set before the user
			// can ask for help.
			this.HelpRequested += new HelpEventHandler(this.Occlusion_HelpRequested);			
			#endregion


		}

		#endregion

		#endregion //Construct'n'Destruct

		#region Private

		private Configuration configuration;
		private ReorView reorViewSettings;
		private string helpNamespace;
		private string helpKeyword;

		#endregion

        #region "Events Declaration"
		/// <summary>
		/// ResponseView Event
		/// </summary>
        public event EventHandler remMnuViewResponseEvent;
		/// <summary>
		/// Gain Event Handle
		/// </summary>
        public event EventHandler remMnuViewGainEvent;
		/// <summary>
		/// SPL Event Handle
		/// </summary>
        public event EventHandler remMnuViewSplEvent;
		/// <summary>
		/// HearingLevel Event Handle
		/// </summary>
        public event EventHandler remMnuViewHlEvent;
        #endregion // Events Declaration

		#region "Events Handling"

		#region Helpers

		/// <summary>
		/// Read by Occlusion_HelpRequested when it asks HelpLogger to show help.
		/// </summary>
		[Category("Misc"), Description("Get or set the Help Namespace of this component.")]
		public string HelpNamespace
		{
            get {
                return helpNamespace;
            }
            set {
                helpNamespace = value;
            }
		}
	
		[Category("Misc"), Description("Get or set the Help Keyword of this component.")]
		public string HelpKeyword
		{
            get {
                return helpKeyword;
            }
            set {
                helpKeyword = value;
            }
		}

		#endregion //Helpers
				
		#region remMnu

		/// <summary>
		/// The events are raised through SafeEventHandler.SafeEventCall with this control as the
		/// sender, whichever menu item was clicked.
		/// </summary>
		private void remMnuViewSpl_Click(object sender, System.EventArgs e) {
			SafeEventHandler.SafeEventCall(this.remMnuViewSplEvent, this);
		}
		private void remMnuViewHl_Click(object sender, System.EventArgs e) {
			SafeEventHandler.SafeEventCall(this.remMnuViewHlEvent, this);	
		}
		private void remMnuViewGain_Click(object sender, System.EventArgs e) {
			SafeEventHandler.SafeEventCall(this.remMnuViewGainEvent, this);
		}
		private void remMnuViewResponse_Click(object sender, System.EventArgs e) {
			SafeEventHandler.SafeEventCall(this.remMnuViewResponseEvent, this);
		}

		#endregion //remMnu

		private void Occlusion_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent) {

			HelpLogger.ShowHelp(this.ToString(), this.HelpNamespace, this.HelpKeyword, hlpevent);
		}
		#endregion // Events Handling

        #region "Methods handling ControlActionCommands"

		protected override void TestModalityDependentToolStripButtonViewMode() {
            // Raises the event that matches the mode now in the settings: Gain raises the Gain
            // event and Response raises the Response event. Any other mode raises nothing.
            switch (reorViewSettings.ViewMode) {
                case ViewMode.Gain:
                    SafeEventHandler.SafeEventCall(this.remMnuViewGainEvent, this);
                    break;
                case ViewMode.Response:
                    SafeEventHandler.SafeEventCall(this.remMnuViewResponseEvent, this);
                    break;
            }
		}
		protected override void TestModalityDependentToolStripButtonViewModeScale() {
            // SPL raises the SPL event and HL raises the HL event. Any other scale value raises
            // nothing.
            switch (reorViewSettings.ViewModeScale) {
                case GraphType.SPL:
                    SafeEventHandler.SafeEventCall(this.remMnuViewSplEvent, this);
                    break;
                case GraphType.HL:
                    SafeEventHandler.SafeEventCall(this.remMnuViewHlEvent, this);
                    break;
            }
		}
		/// <summary>
		/// Uses the same mode-to-event mapping as TestModalityDependentToolStripButtonViewMode, for
		/// the on-top toolbar.
		/// </summary>
		protected override void remOnTop_ToolBarButtonViewMode_Click(object sender, System.EventArgs e) {
            switch (reorViewSettings.ViewMode) {
                case ViewMode.Gain:
                    SafeEventHandler.SafeEventCall(this.remMnuViewGainEvent, this);
                    break;
                case ViewMode.Response:
                    SafeEventHandler.SafeEventCall(this.remMnuViewResponseEvent, this);
                    break;
            }
		}
		/// <summary>
		/// Uses the same scale-to-event mapping as
		/// TestModalityDependentToolStripButtonViewModeScale, for the on-top toolbar.
		/// </summary>
		protected override void remOnTop_ToolBarButtonViewModeScale_Click(object sender, System.EventArgs e) {
            switch (reorViewSettings.ViewModeScale) {
                case GraphType.SPL:
                    SafeEventHandler.SafeEventCall(this.remMnuViewSplEvent, this);
                    break;
                case GraphType.HL:
                    SafeEventHandler.SafeEventCall(this.remMnuViewHlEvent, this);
                    break;
            }
		}

		protected override void TestModalityDependentViewModeButtons(bool onTopMode) {
            
				// check buttons
			this.mergeMenu.remMnuViewGain.Checked = (bool)(this.reorViewSettings.ViewMode == ViewMode.Gain);
			// Each check mark is set from the current settings, so at most one of Gain and
			// Response, and at most one of SPL and HL, ends up checked.
			this.mergeMenu.remMnuViewResponse.Checked = (bool)(this.reorViewSettings.ViewMode == ViewMode.Response);
			this.mergeMenu.remMnuViewSpl.Checked = (bool)(this.reorViewSettings.ViewModeScale == GraphType.SPL);
			this.mergeMenu.remMnuViewHl.Checked = (bool)(this.reorViewSettings.ViewModeScale == GraphType.HL);

			// In Response mode the button shows strReog with the strReorToolTip tooltip, and in
			// Gain mode the other way round. Any other mode leaves the button's image, text and
			// tooltip as they were.
			switch (this.reorViewSettings.ViewMode) {

				case ViewMode.Response:

					this.toolStripButtonViewMode.ToolTipText = StringResources.strReorToolTip;
					this.toolStripButtonViewMode.ImageKey = "4";
					this.toolStripButtonViewMode.Text = StringResources.strReog;
					break;

				case ViewMode.Gain:

					this.toolStripButtonViewMode.ImageKey = "17";
					this.toolStripButtonViewMode.Text = StringResources.strReor;
					this.toolStripButtonViewMode.ToolTipText = StringResources.strReogToolTip;
					break;
			} // end switch

			// The scale icon changes only for HL or SPL, but the tooltip is reset on every call.
			if (reorViewSettings.ViewModeScale == GraphType.HL )
				this.toolStripButtonViewModeScale.ImageKey = "3";
			else if (reorViewSettings.ViewModeScale == GraphType.SPL)
				this.toolStripButtonViewModeScale.ImageKey = "16";

			this.toolStripButtonViewModeScale.ToolTipText = StringResources.strToggleBetweenHlSplView;

		} // TestModalityDependentViewModeButtons

		/// <summary>
		/// Left empty, so a change of fitting mode does not alter this modality's toolbar.
		/// </summary>
		public override void TestModalityDependentFittingModeButton(FittingMode fittingMode)
		{
		}



        #endregion // Methods handling ControlActionCommands	

        #region "Methods concerning the UIClasses"
		/// <summary>
		/// Sets which toolbar buttons are visible for this test modality.
		/// </summary>
		protected override void ChangeVisibility() {

			// Of the buttons listed here, only the view-mode button, its separator and live video
			// otoscopy are shown. Delta, on-target, RECD, old-RECD and OpenRem are hidden.
			this.toolStripButtonViewMode.Visible = true;
			this.toolStripSeparator1.Visible			= true;
			this.toolStripButtonDeltaView.Visible		= false;
			this.toolStripButtonOnTargetView.Visible		= false;
			this.toolStripButtonRecd.Visible				= false;
			this.toolStripButtonGetOldRecd.Visible		= false;
			this.toolStripButtonOpenRem.Visible			= false;
			this.toolStripButtonLiveVideoOtoscopy.Visible = true;

		} // ChangeVisibility


		protected override GraphsView CreateGraphsView() {
			// Builds the graphs for the Reor modality from the Reor view settings and stores the
			// view in graphsView before returning it. OnTopMode uses that field.
			this.graphsView = new GraphsView(TestModality.Reor,
				this.testType,
				configuration,
				this.configuration.ReorViewSettings,
                audiogramData,
				this.runtimeState,
				1,
                false,
				this, String.Empty, this.tubeNormativeArea);

			return this.graphsView;
		}



		protected override void Initialize(Configuration configuration, ICommonView viewSettings) {

			this.configuration = configuration;
			// If viewSettings is not a ReorView, the cast gives null and the view-mode overrides
			// above would then fail on reorViewSettings.
			this.reorViewSettings = viewSettings as ReorView;
		}
		public override void OnTopMode(bool newOnTopModeStatus) {
			
			// The base class updates first, then the graphs view gets the same on-top flag.
			// graphsView must already exist from CreateGraphsView.
			base.OnTopMode(newOnTopModeStatus);
			this.graphsView.OnTopMode(newOnTopModeStatus);
		} 

		System.Windows.Controls.Control IWfpControlPanel.ControlPanel
		{
			get
			{
				// Gives null when ControlPanelEx is not a WPF Control.
				return this.ControlPanelEx as System.Windows.Controls.Control; 
			}
		}

		#endregion // Methods concerning the UIClasses
	}
}
