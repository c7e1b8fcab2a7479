/*
 * Exposes the speech-mapping view settings as one surface whose backing configuration section
 * follows the runtime on-top mode. The constructor caches the normal speech, normal VSM and on-top
 * sections, binds commonView to the section for the current mode, then subscribes so each later
 * mode toggle rebinds it. Graph type, view mode and overlay selection go through whichever section
 * is bound, and that section's ViewModeChanged events are re-raised with this object as sender.
 * Other properties read and write fixed sections, and some writes only take effect in on-top mode.
 */
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Data.Configuration;
using System.Drawing;

using IRuntimeState = BriteMex.Plugin.Vsm.Data.Configuration.IRuntimeState;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationRouter
{
	public class SpeechViewSettings
	{
		public SpeechViewSettings(IRuntimeState runtimeState, BriteMex.Plugin.Vsm.Data.Configuration.Configuration configuration)
		{
			this.configuration = configuration;

			this.runtimeState = runtimeState;

			this.normalSpeechView = configuration.SpeechMappingViewSettings;
			this.normalVsmView = configuration.VsmViewSettings;
			this.onTopModeView = configuration.SpeechMappingViewSettings.OnTopMode;

			// Must run before any property is used, because commonView is null until it is bound
			// here.
			SetupViewSettings(runtimeState.OnTopMode);

			runtimeState.OnTopModeChanged += this.RuntimeState_OnTopModeChanged;
		}

		private void RuntimeState_OnTopModeChanged(object sender, BoolEventArgs e)
		{
			SetupViewSettings(e.State);
		}

		#region Private member variables
		private IRuntimeState runtimeState;
		private BriteMex.Plugin.Vsm.Data.Configuration.Configuration configuration;
		/// <summary>
		/// Bound either to SpeechMappingViewSettings or to its OnTopMode child, and replaced on
		/// every mode change.
		/// </summary>
		private CommonView commonView;
		private SpeechMappingView normalSpeechView;
		private VsmView normalVsmView;
		private OnTopModeView onTopModeView;

		/// <summary>
		/// Kept only in this object and not in the configuration, so it starts as true for each new
		/// instance.
		/// </summary>
		private bool showProbeTubeCalib = true;

		#endregion

		#region Events

		public event ViewModeChangedEventHandler ViewModeChanged;

		#endregion

		#region custom Setup Handling

		private void SetupViewSettings(bool OnTopMode)
		{
			// Detaching from the previous section keeps exactly one relay subscription. Without
			// it, toggling on and then off would leave the normal section attached twice, and
			// ViewModeChanged would fire twice per change.
			if (commonView != null)
				commonView.ViewModeChanged -= relay_ViewModeChanged;

			if (OnTopMode)
			{
				commonView = configuration.SpeechMappingViewSettings.OnTopMode;
			}
			else
			{
				commonView = configuration.SpeechMappingViewSettings;
			}

			commonView.ViewModeChanged += relay_ViewModeChanged;
		}

		private void relay_ViewModeChanged(object sender, ViewModeChangedEventArgs e)
		{
			// Passes this object as sender instead of the configuration section. When there are no
			// subscribers, the event is skipped.
			if (ViewModeChanged != null)
				ViewModeChanged(this, e);
		}

		#endregion


		#region Properties of View

		public GraphType GraphType
		{
			get
			{
				return commonView.GraphType;
			}
			set
			{
				commonView.GraphType = value;
			}
		}

		public ViewMode ViewMode
		{
			get
			{
				return commonView.ViewMode;
			}
			set
			{
				commonView.ViewMode = value;
			}
		}

		public OverlaySelection CurrentOverlaySelection
		{
			get
			{
				return this.commonView.CurrentOverlaySelection;
			}
		}

		public OverlaySelection DefaultOverlaySelection
		{
			get
			{
				return commonView.DefaultOverlaySelection;
			}
		}

		public void SetOverlaySelectionToDefault()
		{
			commonView.SetOverlaySelectionToDefault();
		}

		/// <summary>
		/// This property is onTop mode dependent. A dual binaural measurement can be displayed on top of each other or side by side
		/// </summary>
		public BinauralMode DualGraphView
		{
			// Chooses between the cached onTopModeView and normalVsmView by reading the live
			// runtimeState flag on each call, not by checking commonView.
			get
			{
				if (runtimeState.OnTopMode)
					return this.onTopModeView.DualGraphView;
				else
					return this.normalVsmView.DualGraphView;
			}
			set
			{
				if (runtimeState.OnTopMode)
					this.onTopModeView.DualGraphView = value;
				else
					this.normalVsmView.DualGraphView = value;
			}
		}

		/// <summary>
		/// These speech properties always use the normal section, so they return the same values in
		/// either mode.
		/// </summary>
		public bool ShowRecordedCurves
		{
			get { return normalSpeechView.ShowRecordedCurves; }
			set { normalSpeechView.ShowRecordedCurves = value; }
		}

		public MeasurementSubType MeasurementType
		{
			get { return normalSpeechView.MeasurementType; }
			set { normalSpeechView.MeasurementType = value; }
		}

		public bool DisplayLivePeakCurve
		{
			get { return normalSpeechView.DisplayLivePeakCurve; }
			set { normalSpeechView.DisplayLivePeakCurve = value; }
		}

		public bool ShowProbeTubeCalib
		{
			get { return showProbeTubeCalib; }
			set { showProbeTubeCalib = value; }
		}

		/// <summary>
		/// The FFT, VU meter and text properties always use the normal VSM section, whatever the
		/// on-top mode is.
		/// </summary>
		public FftResolution FftResolutionCurves
		{
			get { return normalVsmView.FftResolutionCurves; }
			set { normalVsmView.FftResolutionCurves = value; }
		}

		public FftPresentationMode CurveType
		{
			get { return normalVsmView.CurveType; }
			set { normalVsmView.CurveType = value; }
		}

		public int VuMeterReferenceLevel
		{
			get { return normalVsmView.VuMeterReferenceLevel; }
			set { normalVsmView.VuMeterReferenceLevel = value; }
		}


		public bool BroadbandCorrection
		{
			get { return normalVsmView.BroadbandCorrection; }
			set { normalVsmView.BroadbandCorrection = value; }
		}

		public string DefaultTextFile
		{
			get { return normalVsmView.DefaultTextFile; }
			set { normalVsmView.DefaultTextFile = value; }
		}


		public Font DefaultTextFont
		{
			get { return normalVsmView.DefaultTextFont; }
			set { normalVsmView.DefaultTextFont = value; }
		}

		public Rectangle TextPosition
		{
			get { return normalVsmView.TextPosition; }
			set { normalVsmView.TextPosition = value; }
		}

		public WindowAppearance MainWindowAppearanceBinaural
		{
			get
			{
				// The getter reads the on-top binaural section in both modes.
				return onTopModeView.BinauralAppearance.MainWindowAppearance;
			}
			set
			{
				// In normal mode the assigned value is dropped without notice, so the stored value
				// only changes while on-top mode is active.
				if (runtimeState.OnTopMode)
				{
					onTopModeView.BinauralAppearance.MainWindowAppearance = value;
				}
			}
		}

		public WindowAppearance FftLegendBoxAppearanceBinaural
		{
			get
			{
				return onTopModeView.BinauralAppearance.FftLegendBoxAppearance;
			}
			set
			{
				if (runtimeState.OnTopMode)
				{
					onTopModeView.BinauralAppearance.FftLegendBoxAppearance = value;
				}
			}
		}


		// next params for monaural mode
		public WindowAppearance MainWindowAppearanceMonaural
		{
			get
			{
				// The monaural appearances follow the same rule as the binaural ones: they are
				// always read from the on-top section and only written in on-top mode.
				return onTopModeView.MonauralAppearance.MainWindowAppearance;
			}
			set
			{
				if (runtimeState.OnTopMode)
				{
					onTopModeView.MonauralAppearance.MainWindowAppearance = value;
				}
			}
		}

		public WindowAppearance FftLegendBoxAppearanceMonaural
		{
			get
			{
				return onTopModeView.MonauralAppearance.FftLegendBoxAppearance;
			}
			set
			{
				if (runtimeState.OnTopMode)
				{
					onTopModeView.MonauralAppearance.FftLegendBoxAppearance = value;
				}
			}
		}

		#endregion


	}
}
