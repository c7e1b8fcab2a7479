/*
 * Hearing-instrument form of the shared simulator. The constructor passes the HearingInstruments
 * modality to SimulatorBase, then adds a predicted-aided-audiogram button to the inherited toolbar
 * and a matching item to the inherited View menu. Both controls only raise the public
 * MnuViewPredictedAudiogram_Click event; the checked state changes only when
 * ShowPredictedAidedAudiogram is set, which updates the menu check and button check together. F1
 * help goes to HelpLogger with the configurable namespace and keyword. CreateControlPanel supplies
 * a HisControlPanel carrying the device display info kept by the constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.Utility;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.Components;

namespace BriteMex.Plugin.Vsm.UI.Components
{
	/// <summary>
	/// Summary description for HearingInstrumentSimulator.
	/// </summary>
	public class HearingInstrumentSimulator : SimulatorBase, ITestModalityUI, IPrintable
	{
		/// <summary>
		/// Raised by both the View menu item and the toolbar button; neither click changes the
		/// checked state on its own.
		/// </summary>
		public event EventHandler MnuViewPredictedAudiogram_Click;

		/// <summary>
		/// Gates the OdsTrace calls in the constructor and in the ShowPredictedAidedAudiogram
		/// setter; false keeps them silent.
		/// </summary>
		private bool debugOn = false;

		private System.Windows.Forms.ToolStripButton predictedAidedAudiogramToolBarButton;
		private System.Windows.Forms.MenuItem simulatorMnuViewPredictedAudiogram;

		private bool showPredictedAidedAudiogram;

		private IDeviceDisplayInfo deviceDisplayInfo;

		private string helpNamespace;
		private string helpKeyword;

		public HearingInstrumentSimulator(bool isLicensed, bool isStandalone, IDeviceDisplayInfo deviceDisplayInfo)
			: base(true, TestModality.HearingInstruments, isLicensed, isStandalone)
		{
			if (debugOn) OdsTrace.Instance.WriteInfo("[HearingInstrumentSimulator] HearingInstrumentSimulator() Constructor called");

			this.HelpRequested += new HelpEventHandler(HearingInstrumentSimulator_HelpRequested);

			// Reads the new button's and menu item's properties from this class's resources under
			// the names given below.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HearingInstrumentSimulator));
			simulatorMnuViewPredictedAudiogram = new System.Windows.Forms.MenuItem();
			predictedAidedAudiogramToolBarButton = new System.Windows.Forms.ToolStripButton();

			toolBar1.Items.Add(predictedAidedAudiogramToolBarButton);

			// 
			// predictedAudiogramToolBarButton
			// 
			predictedAidedAudiogramToolBarButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(predictedAidedAudiogramToolBarButton, "predictedAidedAudiogramToolBarButton");
			predictedAidedAudiogramToolBarButton.ImageIndex = 7;
			predictedAidedAudiogramToolBarButton.Name = "predictedAidedAudiogramToolBarButton";
			predictedAidedAudiogramToolBarButton.Tag = "predictedAidedAudiogramToolBarButton";
			predictedAidedAudiogramToolBarButton.Click += new System.EventHandler(predictedAidedAudiogramToolBarButton_Click);
			//
			// simulatorMnuViewPredictedAudiogram 
			//
			simulatorMnuView.MenuItems.Add(simulatorMnuViewPredictedAudiogram);
			// The menu Index of 14 is matched below by a MergeOrder of the View separator's
			// MergeOrder plus 14.
			simulatorMnuViewPredictedAudiogram.Index = 14;
			simulatorMnuViewPredictedAudiogram.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(simulatorMnuViewPredictedAudiogram, "simulatorMnuViewPredictedAudiogram");
			simulatorMnuViewPredictedAudiogram.Click += new System.EventHandler(this.simulatorMnuViewPredictedAudiogram_Click);
			simulatorMnuViewPredictedAudiogram.MergeOrder = simulatorMnuViewSeparator0.MergeOrder + 14;

			this.deviceDisplayInfo = deviceDisplayInfo;
		}

		/// <summary>
		/// Passes the menu click's EventArgs on, whereas the toolbar handler below uses the
		/// overload without them.
		/// </summary>
		private void simulatorMnuViewPredictedAudiogram_Click(object sender, EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuViewPredictedAudiogram_Click, e, this);
		}

		private void predictedAidedAudiogramToolBarButton_Click(object sender, EventArgs e)
		{
			SafeEventHandler.SafeEventCall(MnuViewPredictedAudiogram_Click, this);
		}

		/// <summary>
		/// F1 pops up the help menu for the form
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="hlpevent"></param>
		private void HearingInstrumentSimulator_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			BriteMex.Utility.HelpLogger.ShowHelp(ToString(), HelpNamespace, HelpKeyword, hlpevent);
			// Marking the request handled keeps F1 from also reaching parent controls.
			hlpevent.Handled = true;
		}

		/// <summary>
		/// Left and right views are turned off only when output is NoVoice and SingleSpeaker is
		/// false; every other case enables all three, e.g. NoVoice with a single speaker. The Both
		/// view stays enabled in every case.
		/// </summary>
		public override void SetViewModeToolbarButtonEnabledState()
		{
			if (OutputSelection == OutputSelection.NoVoice && !SingleSpeaker)
			{
				viewLeftToolBarButton.Enabled = false;
				simulatorMnuViewLeft.Enabled = false;
				viewRightToolBarButton.Enabled = false;
				simulatorMnuViewRight.Enabled = false;
				viewBothToolBarButton.Enabled = true;
				simulatorMnuViewLeftRight.Enabled = true;
			}
			else
			{
				viewLeftToolBarButton.Enabled = true;
				simulatorMnuViewLeft.Enabled = true;
				viewRightToolBarButton.Enabled = true;
				simulatorMnuViewRight.Enabled = true;
				viewBothToolBarButton.Enabled = true;
				simulatorMnuViewLeftRight.Enabled = true;
			}
		}

		/// <summary>
		/// Get or set the Help Namespace of this component.
		/// </summary>
		[
		Category("Misc"),
		Description("Get or set the Help Namespace of this component.")
		]
		public string HelpNamespace
		{
			get { return helpNamespace; }
			set { helpNamespace = value; }
		}

		/// <summary>
		/// Get or set the Help Keyword of this component.
		/// </summary>
		[
		Category("Misc"),
		Description("Get or set the Help Keyword of this component.")
		]
		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		/// <summary>
		/// Set Predicted Aided Audiogram view.
		/// </summary>
		[
		Category("Misc"),
		Description("Set Predicted Aided Audiogram view.")
		]
		public bool ShowPredictedAidedAudiogram
		{
			get { return showPredictedAidedAudiogram; }
			set
			{
				if (debugOn) OdsTrace.Instance.WriteInfo(testModalityString + "ShowPredictedAidedAudiogram set(): " + value.ToString());
				showPredictedAidedAudiogram = value;

				// Refreshes the inherited toolbar images before the check marks are updated.
				UpdateToolbarButtonImages();

				simulatorMnuViewPredictedAudiogram.Checked = showPredictedAidedAudiogram;
				// The button copies the menu's check, so after any set both show the same state.
				predictedAidedAudiogramToolBarButton.Checked = simulatorMnuViewPredictedAudiogram.Checked;
			}
		}

		protected internal override Shared.Vsm.UI.Components.ControlPanel CreateControlPanel()
		{
			// Always reports Connected to the panel, along with the deviceDisplayInfo stored by
			// the constructor.
			return new HisControlPanel(ConnectionState.Connected, isLicensed, deviceDisplayInfo);
		}

		public void SetShowPersonalSpeechBananaOverlay(bool enable, bool check)
		{
			// Hands both flags straight to the inherited view's personal speech banana selection
			// mode.
			vsmView.SetPersonalSpeechBananaSelectionMode(enable, check);
		}
	}
}
