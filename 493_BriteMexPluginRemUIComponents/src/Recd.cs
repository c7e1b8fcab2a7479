/*
 * Specialises RemBase for the RECD screen. It passes TestModality.Recd and the RECD view and
 * measurement settings to the base, and turns the base's view-mode, scale and fitting-mode hooks
 * into empty overrides. It also builds a single-row graphs view. The configuration is kept in its
 * own field, written by both the constructor and Initialize, and read by CreateGraphsView.
 */
using System;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;

namespace BriteMex.Plugin.Rem.UI.Components
{
	/// <summary>
	/// The RECD screen's view: the RECD curves in the RECD view's one mode and scale, so it has no
	/// view-mode or scale buttons.
	/// </summary>
	public class Recd : RemBase, BriteMex.Plugin.ITestModalityUI, BriteMex.Plugin.IPrintable, IWfpControlPanel
	{
		/// <summary>
		/// Written by the constructor and again by Initialize; CreateGraphsView reads it from here.
		/// </summary>
		private Configuration configuration;

		public Recd(IControlPanelEx controlPanel, Configuration configuration, bool isStandalone, TestType testType, RuntimeState runtimeState,
			Storage storage, IAudiogramData audiogramData, TubeNormativeArea tubeNormativeArea)
			: base(controlPanel, configuration, TestModality.Recd, isStandalone, configuration.RemViewSettings, configuration.RecdViewSettings,
				configuration.RecdMeasurementSettings, configuration.RemMeasurementSettings, testType, runtimeState, storage, audiogramData, tubeNormativeArea)
		{
			this.configuration = configuration;
		}

		public string HelpNamespace { get; set; }

		public string HelpKeyword { get; set; }

		/// <summary>
		/// These empty overrides replace the base handlers, so the view-mode, scale and
		/// fitting-mode hooks do nothing on this screen.
		/// </summary>
		protected override void TestModalityDependentToolStripButtonViewMode() { }

		protected override void TestModalityDependentToolStripButtonViewModeScale() { }

		protected override void remOnTop_ToolBarButtonViewMode_Click(object sender, EventArgs e) { }

		protected override void remOnTop_ToolBarButtonViewModeScale_Click(object sender, EventArgs e) { }

		protected override void TestModalityDependentViewModeButtons(bool onTopMode) { }

		public override void TestModalityDependentFittingModeButton(FittingMode fittingMode) { }

		/// <summary>
		/// Only live video otoscopy is offered on the RECD screen's toolbar.
		/// </summary>
		protected override void ChangeVisibility()
		{
			// Every toolbar item the base might show is hidden here explicitly, and live video
			// otoscopy alone is made visible.
			toolStripButtonViewMode.Visible = false;
			toolStripButtonViewModeScale.Visible = false;
			toolStripSeparator1.Visible = false;
			toolStripButtonDeltaView.Visible = false;
			toolStripButtonOnTargetView.Visible = false;
			toolStripButtonRecd.Visible = false;
			toolStripButtonGetOldRecd.Visible = false;
			toolStripButtonOpenRem.Visible = false;
			toolStripButtonLiveVideoOtoscopy.Visible = true;
		}

		protected override GraphsView CreateGraphsView()
		{
			// One curve, no lower row and an empty debug string. The view goes into the shared
			// graphsView field, which the base's graph methods use, and is also returned.
			graphsView = new GraphsView(TestModality.Recd, testType, configuration, configuration.RecdViewSettings, audiogramData, runtimeState, 1, false, this, String.Empty, tubeNormativeArea);
			return graphsView;
		}

		protected override void Initialize(Configuration configuration, ICommonView viewSettings)
		{
			// Only the configuration is recorded here, and CreateGraphsView builds from it.
			this.configuration = configuration;
		}

		public override void OnTopMode(bool newOnTopModeStatus)
		{
			// The base runs first, then the graphs switch mode and relayout.
			base.OnTopMode(newOnTopModeStatus);
			graphsView.OnTopMode(newOnTopModeStatus);
		}

		System.Windows.Controls.Control IWfpControlPanel.ControlPanel
		{
			// The as-cast yields null when the control panel is not a WPF Control.
			get { return ControlPanelEx as System.Windows.Controls.Control; }
		}
	}
}
