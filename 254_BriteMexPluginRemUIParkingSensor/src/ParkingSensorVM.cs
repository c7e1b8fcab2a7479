using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Rem.Logic.ParkingSensor;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.UI.ParkingSensor.Properties;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Rem.UI.ParkingSensor
{
	using Action = System.Action;
	using ICommand = System.Windows.Input.ICommand;

	/// <summary>
	/// Dialog view model for probe tube placement. It maps sensor status to the indicators and
	/// remembers the window size and position between sessions.
	/// </summary>
	[RegisterType(typeof(IParkingSensorVM))]
	[RegisterResource("Resources.xaml")]
	public class ParkingSensorVM : ViewModelBase, IParkingSensorVM, IDialogViewModelEx
	{
		private IParkingSensor _parkingSensor;
		private readonly CommandBindingCollection _commandBindings;
		private Action _windowCloseDelegate;
		private bool _measurementDoneLeft;
		private bool _measurementDoneRight;
		private IntPtr _windowHandle;

		public event EventHandler<bool> ShowReugMonitorChangedEvent;

		public ParkingSensorVM()
		{
			_commandBindings = new CommandBindingCollection();

			ProbeDepthColumnWidth = new GridLength(60, GridUnitType.Star);
			ReugGraphColumnWidth = new GridLength(40, GridUnitType.Star);
			StartButtonEnabled = true;
			Status = ProbeTubePositioningStatus.None;

			// Help is a routed command, so its standard F1 gesture also reaches
			// HelpCommandExecute.
			CommandBinding commandBinding = new CommandBinding(ApplicationCommands.Help, HelpCommandExecute);
			CommandManager.RegisterClassCommandBinding(typeof(ParkingSensorVM), commandBinding);
			CommandBindings.Add(commandBinding);

			TopOnClose = Settings.Default.WindowTop;
			LeftOnClose = Settings.Default.WindowLeft;
			WindowState = Settings.Default.WindowState;

			ProbeDepthGraphRightVm = new ProbeDepthGraphRightVM();
			ProbeDepthGraphLeftVm = new ProbeDepthGraphLeftVM();
			// Same start depth that ResetUI restores.
			ProbeTubePosition = 18;
		}

		void ParkingSensorReugCurveUpdated(object sender, List<Tuple<int, int>> e)
		{
			this.ReugGraphVM.UpdateGraph(e);
		}

		#region Command Objects

		public CommandBindingCollection CommandBindings
		{
			get { return _commandBindings; }
		}

		public ICommand ToggleStartStopParkingSensorCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		public ICommand StartParkingSensorCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		public ICommand StopParkingSensorCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		public ICommand CloseDialogCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		public ICommand LaunchCamWindowCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		public ICommand NextCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		public ICommand HelpCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		public ICommand ToggleEarCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		public ICommand SelectRightEarCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		public ICommand SelectLeftEarCommand
		{
			get { return GetValue<ICommand>(); }
			set { SetValue(value); }
		}

		private void SelectLeftEarCommandExecute()
		{
			IsLeftEarSelected = true;
		}

		private void SelectRightEarCommandExecute()
		{
			IsLeftEarSelected = false;
		}


		private void ToggleEarCommandExecute()
		{
			IsLeftEarSelected = !IsLeftEarSelected;
		}

		private bool ToggleEarCommandCanExecute()
		{
			// Shared by the toggle and both select-ear commands, so the ear cannot change while a
			// measurement runs.
			return !IsMeasurementRunning;
		}

		private bool ToggleStartStopParkingSensorCommandCanExecute()
		{
			return !IsFreeFitDisconnected;
		}

		private bool StartParkingSensorCommandCanExecute()
		{
			return ToggleStartStopParkingSensorCommandCanExecute() && !IsMeasurementRunning;
		}

		private void StartParkingSensorCommandExecute()
		{
			// Starting from the intro page dismisses it first.
			if (ShowIntro)
			{
				NextCommand.Execute(null);
			}
			
			if (_parkingSensor != null)
			{
				// Paired with the unsubscribe in stop and Dispose. Any earlier handler is removed
				// first, so only one handler stays attached.
				_parkingSensor.ParkingSensorProgress -= ParkingSensorProgressChanged;
				_parkingSensor.ParkingSensorProgress += ParkingSensorProgressChanged;
				// Stays disabled until SetMeasurementState reports back from the sensor.
				StartButtonEnabled = false;
				_parkingSensor.StartParkingSensor(IsLeftEarSelected ? EarStates.Left : EarStates.Right);
			}
		}

		private bool StopParkingSensorCommandCanExecute()
		{
			return IsMeasurementRunning;
		}

		private void StopParkingSensorCommandExecute()
		{
			if (_parkingSensor != null)
			{
				_parkingSensor.ParkingSensorProgress -= ParkingSensorProgressChanged;
				_parkingSensor.StopParkingSensor();
			}
			ResetUI();
			// Switches to the other ear after each stop until both ears have had a running
			// measurement, so the next start goes to the ear still to do. Once both flags are set,
			// the current ear is kept.
			if (!(_measurementDoneLeft && _measurementDoneRight))
			{
				IsLeftEarSelected = !IsLeftEarSelected;
			}
		}

		private void ToggleStartStopParkingSensorCommandExecute()
		{
			if (IsMeasurementRunning)
			{
				StopParkingSensorCommandExecute();
			}
			else
			{
				StartParkingSensorCommandExecute();
			}
		}

		private void CloseDialogCommandExecute()
		{
			// Needs RegisterWindowCloseDelegate to have been called first.
			_windowCloseDelegate();
		}

		private void LaunchCamWindowExecute()
		{
			// Reopens the live feed with the window handle from Init and the position the sensor
			// last held.
			_parkingSensor?.ShowFloatingLiveFeed(_windowHandle, _parkingSensor.FlooatingLiveFeedWindowPositionAndState, true);
		}

		private void NextExecute()
		{
			ShowIntro = false;
		}


		private void HelpCommandExecute()
		{
			_parkingSensor?.LaunchHelp();
		}

		private void HelpCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			HelpCommandExecute();
		}
		#endregion
		#region Bindable Properties

		public bool ShowReugGraph
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowWarning
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowStatusText
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowIntro
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}


		public bool ShowBeQuietImage
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowDontBlockSoundFieldImage
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowGoodSoundFieldImage
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowMeasuringAnimation
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowActionExclamationMark
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowActionQuestionMark
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowProbePositionCheckmark
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool ShowProposedPushInDistance
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public ProbeDepthGraphRightVM ProbeDepthGraphRightVm
		{
			get { return GetValue<ProbeDepthGraphRightVM>(); }
			set { SetValue(value); }
		}

		public ProbeDepthGraphLeftVM ProbeDepthGraphLeftVm
		{
			get { return GetValue<ProbeDepthGraphLeftVM>(); }
			set { SetValue(value); }
		}

		public ReugGraphVM ReugGraphVM
		{
			get { return GetValue<ReugGraphVM>(); }
			set { SetValue(value); }
		}

		public bool IsLeftEarSelected
		{
			get { return GetValue<bool>(); }
			set {
				SetValue(value);
				// Null until Init has created the graph with a sensor.
				if (this.ReugGraphVM != null)
				{
					this.ReugGraphVM.IsLeftEar = value;
				}
				EarString = value ? StringResources.EarLetterLeft : StringResources.EarLetterRight;
			}
		}

		public string EarString
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public ProbeTubePositioningStatus Status
		{
			get { return GetValue<ProbeTubePositioningStatus>(); }
			set { SetValue(value); }
		}

		public string ProbePositionText
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public string ActionText
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public double ProbeTubePosition
		{
			get { return GetValue<double>(); }
			set { SetValue(value); }
		}

		public double ProposedPushInDistance
		{
			get { return GetValue<double>(); }
			set { SetValue(value); }
		}

		public bool IsMeasurementRunning
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool IsFreeFitDisconnected
		{
			get { return GetValue<bool>(); }
			private set { SetValue(value); }
		}

		public bool StartButtonEnabled
		{
			get { return GetValue<bool>(); }
			private set { SetValue(value); }
		}

		public string PlayButtonToolTip
		{
			get { return GetValue<string>(); }
			private set { SetValue(value); }
		}

		public bool HideIntroChecked
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public double WindowHeight
		{
			get { return GetValue<double>(); }
			set { SetValue(value); }
		}

		public double WindowWidth
		{
			get { return GetValue<double>(); }
			set { SetValue(value); }
		}

		public GridLength ProbeDepthColumnWidth
		{
			get { return GetValue<GridLength>(); }
			set { SetValue(value); }
		}

		public GridLength ReugGraphColumnWidth
		{
			get { return GetValue<GridLength>(); }
			set { SetValue(value); }
		}

		#endregion


		#region Implementation of IParkingSensorVM

		public void Init(IParkingSensor parkingSensor, bool isLeftEarSelected, bool reugGraphEnabled, IntPtr windowHandle, bool showIntro)
		{
			_parkingSensor = parkingSensor;
			_windowHandle = windowHandle;

			IsLeftEarSelected = isLeftEarSelected;
			ShowReugGraph = reugGraphEnabled;

			// Subscribed after IsLeftEarSelected and ShowReugGraph are set, so the initial graph
			// setting does not raise ShowReugMonitorChangedEvent. It is subscribed before
			// ShowIntro so the column widths follow the intro state.
			PropertyChanged += ProbeTubePosition_PropertyChanged;

			ShowIntro = showIntro;
			HideIntroChecked = !ShowIntro;

			// The commands exist only from here on. ButtonPressed, start and stop all dereference
			// them, so Init must run before any of these are used.
			ToggleStartStopParkingSensorCommand = new DelegateCommand(this, ToggleStartStopParkingSensorCommandExecute, ToggleStartStopParkingSensorCommandCanExecute);
			StartParkingSensorCommand = new DelegateCommand(this, StartParkingSensorCommandExecute, StartParkingSensorCommandCanExecute);
			StopParkingSensorCommand = new DelegateCommand(this, StopParkingSensorCommandExecute, StopParkingSensorCommandCanExecute);
			CloseDialogCommand = new DelegateCommand(CloseDialogCommandExecute);
			LaunchCamWindowCommand = new DelegateCommand(LaunchCamWindowExecute);
			NextCommand = new DelegateCommand(NextExecute);
			HelpCommand = new DelegateCommand(HelpCommandExecute);
			ToggleEarCommand = new DelegateCommand(this, ToggleEarCommandExecute, ToggleEarCommandCanExecute);
			SelectLeftEarCommand = new DelegateCommand(this, SelectLeftEarCommandExecute, ToggleEarCommandCanExecute);
			SelectRightEarCommand = new DelegateCommand(this, SelectRightEarCommandExecute, ToggleEarCommandCanExecute);

			if (_parkingSensor != null)
			{
				_parkingSensor.InitializeParkingSensor();
				// The graph is created only when a sensor is given. IsLeftEarSelected was already
				// set above while it was still null, so its ear is set here explicitly.
				ReugGraphVM = new ReugGraphVM();
				ReugGraphVM.IsLeftEar = IsLeftEarSelected;
				_parkingSensor.ParkingSensorReugCurveUpdated += ParkingSensorReugCurveUpdated;
			}
		}

		public void UpdateParkingSensorStatus(ProbeTubePositioningStatus status, double probeTubePosition, double proposedPushInDistance)
		{
			Status = status;
			ShowStatusText = true;
			ShowBeQuietImage = false;
			ShowDontBlockSoundFieldImage = false;
			ShowGoodSoundFieldImage = false;
			ShowActionExclamationMark = false;
			ShowActionQuestionMark = false;
			ShowProbePositionCheckmark = false;
			ShowProposedPushInDistance = false;
			ProbeDepthGraphRightVm.IsIndicatorFlashing = false;
			ProbeDepthGraphLeftVm.IsIndicatorFlashing = false;
			ShowMeasuringAnimation = false;

			// TooDeepForHearingAid leaves the last position and push-in values on screen. Every
			// other status caps them: depth 31.2 shows as 25 and push-in 12 shows as 8.
			if (status != ProbeTubePositioningStatus.TooDeepForHearingAid)
			{
				ProbeTubePosition = Math.Min(probeTubePosition, 25);
				ProposedPushInDistance = Math.Min(proposedPushInDistance, 8);
			}

			switch (status)
			{
				case ProbeTubePositioningStatus.HearingAidAndProbeIsInSoundField:
					ShowWarning = false;
					ProbePositionText = StringResources.ProbePositionReadyToMeasure;
					ActionText = StringResources.ActionReadyToMeasure;
					ShowProbePositionCheckmark = true;
					break;
				case ProbeTubePositioningStatus.PushInHearingAid:
				case ProbeTubePositioningStatus.PushInProbe:
					ShowWarning = false;
					ProbePositionText = StringResources.ProbePositionMustPushIn;
					// Fills the placeholder with the capped ProposedPushInDistance, not the raw
					// argument, so the text matches the indicator.
					ActionText = String.Format(String.Format("{0}", StringResources.ActionMustPushIn), ProposedPushInDistance);
					ShowDontBlockSoundFieldImage = true;
					ShowProposedPushInDistance = true;
					break;
				case ProbeTubePositioningStatus.PullOutPositionNotSafeOrHearingAid:
					ShowWarning = true;
					ProbePositionText = StringResources.ProbePositionMustPullOutPositionUnsecure;
					ActionText = StringResources.ActionMustPullOutPositionUnsecure;
					ShowDontBlockSoundFieldImage = true;
					ShowActionExclamationMark = true;
					break;
				case ProbeTubePositioningStatus.TooDeepForHearingAid:
					ShowWarning = true;
					ProbeDepthGraphRightVm.IsIndicatorFlashing = true;
					ProbeDepthGraphLeftVm.IsIndicatorFlashing = true;
					ProbePositionText = StringResources.ProbePositionUnableToDetect;
					ActionText = StringResources.ActionUnableToDetect;
					ShowDontBlockSoundFieldImage = true;
					ShowBeQuietImage = true;
					ShowActionQuestionMark = true;
					break;
				case ProbeTubePositioningStatus.None:
					// None clears to 0, while ResetUI puts the depth back to the start value of
					// 18.
					ProbeTubePosition = 0;
					ProposedPushInDistance = 0;
					ShowStatusText = false;
					break;
			}
		}

		public void ButtonPressed()
		{
			// Leaves the intro and then toggles start or stop. When disconnected, only the intro
			// is dismissed.
			if (ShowIntro)
			{
				NextCommand.Execute(null);
			}

			if (ToggleStartStopParkingSensorCommand.CanExecute(null))
			{
				ToggleStartStopParkingSensorCommand.Execute(null);
			}
		}

		public void SetMeasurementState(bool isMeasurementRunning)
		{
			// Re-enables the start button that was disabled when the start was requested.
			StartButtonEnabled = true;
			IsMeasurementRunning = isMeasurementRunning;
			// An ear counts as done once a measurement has actually started running on it, not
			// when it finishes.
			if (isMeasurementRunning)
			{
				ShowMeasuringAnimation = true;
				if (IsLeftEarSelected)
				{
					_measurementDoneLeft = true;
				}
				else
				{
					_measurementDoneRight = true;
				}
			}
		}

		/// <summary>
		/// IsFreeFitDisconnected is only ever set to true, so after this start and toggle stay
		/// unavailable for the rest of this dialog.
		/// </summary>
		public void FreeFitDisconnected()
		{
			IsFreeFitDisconnected = true;
			StartButtonEnabled = false;
			ResetUI();
		}

        public void Dispose()
        {
			// These properties read and write Settings directly, so this writes back the values
			// the window last set and then saves them.
			Settings.Default.WindowWidth = WidthOnClose;
			Settings.Default.WindowHeight = HeigthOnClose;
            Settings.Default.WindowTop = TopOnClose;
			Settings.Default.WindowLeft = LeftOnClose;
			Settings.Default.WindowState = WindowState;
			Settings.Default.Save();

			// Set while the property handler is still subscribed, so the column widths return to
			// the idle layout.
			IsMeasurementRunning = false;

			PropertyChanged -= ProbeTubePosition_PropertyChanged;
			if (_parkingSensor != null)
			{
                // Stops before disposing the sensor, then closes the floating live feed by passing
                // an empty position and false.
                _parkingSensor.StopParkingSensor();
                _parkingSensor.DisposeParkingSensor();
                _parkingSensor.ParkingSensorProgress -= ParkingSensorProgressChanged;
                _parkingSensor.ParkingSensorReugCurveUpdated -= ParkingSensorReugCurveUpdated;
				_parkingSensor.ShowFloatingLiveFeed(IntPtr.Zero, WindowPositionAndState.Empty, false);
			}
        }

        #endregion


        /// <summary>
        /// Puts every indicator back to idle. Stop and disconnect both end here.
        /// </summary>
        private void ResetUI()
		{
			ShowWarning = false;
			ShowStatusText = false;
			ProbeTubePosition = 18;
			ProposedPushInDistance = 0;
			Status = ProbeTubePositioningStatus.None;
			ProbeDepthGraphRightVm.IsIndicatorFlashing = false;
			ProbeDepthGraphLeftVm.IsIndicatorFlashing = false;
			ShowBeQuietImage = false;
			ShowDontBlockSoundFieldImage = false;
			ShowGoodSoundFieldImage = false;
			ShowMeasuringAnimation = false;
			ShowActionExclamationMark = false;
			ShowProposedPushInDistance = false;
			ShowActionQuestionMark = false;
			ShowProbePositionCheckmark = false;
		}

		void ParkingSensorProgressChanged(object sender, ParkingSensorProgressArgs e)
		{
			// Shows every progress report as a status update on screen.
			UpdateParkingSensorStatus(e.Status, e.ProbeTubePosition.Value, e.ProposedPushInDistance.Value);
		}
		
		void ProbeTubePosition_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ShowReugGraph):
					UpdateGraphColumnWidth();
					ShowReugMonitorChangedEvent?.Invoke(this, ShowReugGraph);
					break;
				case nameof(ShowIntro):
				case nameof(IsMeasurementRunning):
					UpdateGraphColumnWidth();
					break;
				// Expects each depth graph to hold at least one shape, with the first one a
				// UIElementShape; First() throws on an empty collection. The value is placed at
				// half height.
				case nameof(ProbeTubePosition):
					((UIElementShape)ProbeDepthGraphLeftVm.Shapes.First()).ValuePoint = new Point(ProbeTubePosition, 0.5);
					((UIElementShape)ProbeDepthGraphRightVm.Shapes.First()).ValuePoint = new Point(ProbeTubePosition, 0.5);
					break;
			}
		}
		

		private void UpdateGraphColumnWidth()
		{
			// With the REUG graph hidden, the intro or a running measurement gives the whole width
			// to the depth column. Otherwise the split is 60:40, e.g. 540 and 360 px of 900.
			if (!ShowReugGraph && (ShowIntro || IsMeasurementRunning))
			{
				ProbeDepthColumnWidth = new GridLength(1, GridUnitType.Star);
				ReugGraphColumnWidth = new GridLength(0, GridUnitType.Auto);
			}
			else
			{
				ProbeDepthColumnWidth = new GridLength(60, GridUnitType.Star);
				ReugGraphColumnWidth = new GridLength(40, GridUnitType.Star);
			}
		}

        public bool CanResize => true;
        public string IconUri => "pack://application:,,,/BriteMex.Plugin.Rem.UI.ParkingSensor;component/Res/parking_sensor_24x24.png";
        /// <summary>
        /// NaN means no size has been stored yet; the fallback equals the minimum size.
        /// </summary>
        public double InitialHeight => double.IsNaN(Settings.Default.WindowHeight) ? 700 : Properties.Settings.Default.WindowHeight;
        public double InitialWidth => double.IsNaN(Settings.Default.WindowWidth) ? 960 : Settings.Default.WindowWidth;
        public double MinHeight => 700;
        public double MinWidth => 960;
        public string Title => StringResources.ParkingSensorDialogTitle;
        public double TopOnClose
        {
            get => Settings.Default.WindowTop;
            set => Settings.Default.WindowTop = value;
        }
        public double LeftOnClose
        {
            get => Settings.Default.WindowLeft;
            set => Settings.Default.WindowLeft = value;
        }
        public WindowState WindowState
        {
            get => Settings.Default.WindowState;
            set => Settings.Default.WindowState = value;
        }

        public double HeigthOnClose
        {
            get => Settings.Default.WindowHeight;
            set => Settings.Default.WindowHeight = value;
        }

        public double WidthOnClose
        {
            get => Settings.Default.WindowWidth;
            set => Settings.Default.WindowWidth = value;
        }

        public bool CanWindowClose() => true;

        public void RegisterWindowCloseDelegate(Action windowCloseDelegate) => _windowCloseDelegate = windowCloseDelegate;
    }
}
