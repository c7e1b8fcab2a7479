/*
 * Hearing-loss form of the shared simulator. It passes the HearingLoss modality to SimulatorBase
 * and routes F1 help through HelpLogger with the configurable namespace and keyword. It also
 * supplies a HlsControlPanel built with the device display info given to the constructor. Its rule
 * for enabling view modes is the reverse of the hearing-instrument form's.
 */
using System.ComponentModel;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Utility;

using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.Components;

namespace BriteMex.Plugin.Vsm.UI.Components
{
	/// <summary>
	/// Summary description for HearingLossSimulator.
	/// </summary>
	public class HearingLossSimulator : SimulatorBase, ITestModalityUI, IPrintable
	{
		/// <summary>
		/// Gates the constructor's trace message; false keeps it silent.
		/// </summary>
		private bool debugOn = false;

		private IDeviceDisplayInfo deviceDisplayInfo;

		private string helpNamespace;
		private string helpKeyword;
		
		public HearingLossSimulator(bool isLicensed, bool isStandalone, IDeviceDisplayInfo deviceDisplayInfo)
			: base(true, TestModality.HearingLoss, isLicensed, isStandalone)
		{
			if (debugOn) OdsTrace.Instance.WriteInfo("[HearingLossSimulator] HearingLossSimulator() Constructor called");

			this.HelpRequested += new HelpEventHandler(HearingLossSimulator_HelpRequested);

			// Stored for CreateControlPanel; assigned only after the base constructor has
			// finished.
			this.deviceDisplayInfo = deviceDisplayInfo;
		}

		/// <summary>
		/// F1 pops up the help menu for the form
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="hlpevent"></param>
		private void HearingLossSimulator_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			BriteMex.Utility.HelpLogger.ShowHelp(ToString(), HelpNamespace, HelpKeyword, hlpevent);
			// Marking the request handled keeps F1 from also reaching parent controls.
			hlpevent.Handled = true;
		}

		/// <summary>
		/// Left and right views are enabled only for single-speaker NoVoice output; otherwise only
		/// Both is available. For example, a single speaker with any other output selection
		/// disables left and right.
		/// </summary>
		public override void SetViewModeToolbarButtonEnabledState()
		{
			if (SingleSpeaker && OutputSelection == OutputSelection.NoVoice)
			{
				viewLeftToolBarButton.Enabled = true;
				simulatorMnuViewLeft.Enabled = true;
				viewRightToolBarButton.Enabled = true;
				simulatorMnuViewRight.Enabled = true;
				viewBothToolBarButton.Enabled = true;
				simulatorMnuViewLeftRight.Enabled = true;
			}
			else
			{
				viewLeftToolBarButton.Enabled = false;
				simulatorMnuViewLeft.Enabled = false;
				viewRightToolBarButton.Enabled = false;
				simulatorMnuViewRight.Enabled = false;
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

		protected internal override Shared.Vsm.UI.Components.ControlPanel CreateControlPanel()
		{
			// Always passes Connected, plus the deviceDisplayInfo stored by the constructor.
			return new HlsControlPanel(ConnectionState.Connected, isLicensed, deviceDisplayInfo);
		}
	}
}
