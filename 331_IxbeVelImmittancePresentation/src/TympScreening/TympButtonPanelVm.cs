/*
 * Keeps the tymp and reflex selection buttons of the screening panel in step with the stored tymp
 * measurement settings. On construction it reads the settings once, derives the selected
 * measurement type and the checked and locked flags of both buttons, and subscribes to probe and
 * settings events. Pressing a button does not change local state; it sends a settings command
 * through the messenger. The flags change only when a TympMeasurementSettingsUpdatedEvent is
 * handled. The measurement buttons are hidden whenever the active probe is the internal one.
 */
using System;
using System.Collections.Generic;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.DeviceValues.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Presentation.Interface;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    [RegisterType(typeof(ITympButtonPanelVm))]
    public sealed class TympButtonPanelVm : ViewModelBase, ITympButtonPanelVm
	{
		private readonly IGUIMessenger _messenger;
		private MeasurementType _selectedMeasurementType;
		/// <summary>
		/// Starts as true, but InitializePanelState overwrites it from the settings before anything
		/// reads it.
		/// </summary>
		private bool _useTymp = true;
		private bool _useScreening;
		private readonly IDeviceDetails _deviceDetails;
		/// <summary>
		/// Settings object fetched once in the constructor; only its MeasurementType is read,
		/// during InitializePanelState.
		/// </summary>
		private readonly ITympMeasurementSettings _tympMs;

		#region Constructor
		public TympButtonPanelVm(IGUIMessenger messenger,
		                              ISettingsRepository measurementSettingsRepository,
		                              IDeviceDetailsProvider deviceDetailsProvider,
		                              IDialogService dialogService,
		                              ILogger logger,
		                              IOnlineValues onlineValues)
		{
			_messenger = messenger;
			_deviceDetails = deviceDetailsProvider.DeviceDetails;

			// Both handlers are named HandleEvent, and overload resolution picks the one that
			// matches each event type.
			_messenger.Register<ActiveProbeChangedEvent>(this, HandleEvent);
			_messenger.Register<TympMeasurementSettingsUpdatedEvent>(this, HandleEvent);

			ToggleReflexMeasurementStateCommand = new DelegateCommand(ToggleReflexMeasurementStateExecute);
			ToggleTympMeasurementStateCommand = new DelegateCommand(ToggleTympMeasurementStateExecute);

			// The play button starts disabled and is not a pass/fail measurement; the
			// "TympScreening" string is handed to its view model as is.
			var playButtonVmConstructorInfo = new PlayButtonVmConstructorInfo(PlayButtonStateEnum.Disabled, isPassFailMeasurement: false);
			PlayButtonVm = new PlayButtonVm(_messenger, dialogService, playButtonVmConstructorInfo, logger, onlineValues, measurementSettingsRepository, "TympScreening");

			// The cast requires the repository to return a tymp settings object for this id.
			// InitializePanelState must run after this line because it reads _tympMs.
			_tympMs = (ITympMeasurementSettings)measurementSettingsRepository.GetSettings(TympMeasurementSettingsModelId.UniqueId);
			InitializePanelState();
		}
		#endregion

		public PlayButtonVm PlayButtonVm { get; set; }


		/// <summary>
		/// Runs on every probe change and ignores the event's contents, reading the current probe
		/// from the device details instead.
		/// </summary>
		private void HandleEvent(ActiveProbeChangedEvent obj)
		{
			ShowMeasurementButtons = _deviceDetails.ActiveProbe != ProbeType.INTERNAL;
		}


		public MeasurementType GetSelectedMeasurementType()
		{
			return _selectedMeasurementType;
		}

		/// <summary>
		/// Order matters: both flags must be set before UpdateMeasurementType combines them, and
		/// the measurement type must be updated before the button flags are derived from it.
		/// </summary>
		private void InitializePanelState()
		{
			SetUseTymp(_tympMs.MeasurementType.IsTymp());
			_useScreening = _tympMs.MeasurementType.IsReflex();

			UpdateMeasurementType();
			UpdateIsCheckedAndIsLocked();

			ShowMeasurementButtons = _deviceDetails.ActiveProbe != ProbeType.INTERNAL;
		}


		/// <summary>
		/// Asks EnumUtil for the new value of the toggled flag, given the current type; if it
		/// yields no value, the press is ignored. Otherwise only the toggled setting is sent
		/// (UserSelectedTymp for the tymp button, UserSelectedReflex for the reflex button), in a
		/// command with a fresh TransactionId.
		/// </summary>
		private void SelectMeasurementType(bool tympHasBeenTogled)
		{
			var newBoolNullable = EnumUtil.GetNewBool(_selectedMeasurementType, tympHasBeenTogled);
			if (!newBoolNullable.HasValue)
			{
				return;
			}
			var settingId = tympHasBeenTogled ? TympMeasurementSettingId.UserSelectedTymp : TympMeasurementSettingId.UserSelectedReflex;
			var command = new SetTympMeasurementSettingsCommand(new TransactionId(), new Dictionary<TympMeasurementSettingId, object>() { { settingId, newBoolNullable.Value } });
			_messenger.Send(command);
		}

		/// <summary>
		/// Either flag may be missing from the event, and a missing flag keeps its current value.
		/// If neither is present, the derived type and the button flags are left untouched.
		/// </summary>
		private void HandleEvent(TympMeasurementSettingsUpdatedEvent ev)
		{
			var useTympNullable = ev.GetUseTymp();
			var hasUseTymp = useTympNullable.HasValue;

			var useScreeningNullable = ev.GetUseScreening();
			var hasUseScreening = useScreeningNullable.HasValue;

			if(hasUseTymp)
				SetUseTymp(useTympNullable.Value);
			if(hasUseScreening)
				_useScreening = useScreeningNullable.Value;
			if(hasUseTymp || hasUseScreening)
			{
				UpdateMeasurementType();
				UpdateIsCheckedAndIsLocked();
			}
		}

		private void SetUseTymp(bool value)
		{
			_useTymp = value;
		}

		/// <summary>
		/// Combines the two flags into one MeasurementType. That value drives
		/// UpdateIsCheckedAndIsLocked and is what GetSelectedMeasurementType returns.
		/// </summary>
		private void UpdateMeasurementType()
		{
			_selectedMeasurementType = IxbeVel.Immittance.Interface.EnumUtil.GetMeasurementType(_useTymp, _useScreening);
		}

		#region ToggleReflexMeasurementStateCommand
		public DelegateCommand ToggleReflexMeasurementStateCommand {
			get { return GetValue<DelegateCommand>("ToggleReflexMeasurementStateCommand"); }
			private set { SetValue<DelegateCommand>("ToggleReflexMeasurementStateCommand", value); }
		}

		private void ToggleReflexMeasurementStateExecute()
		{
			SelectMeasurementType(false);
		}
		#endregion
		
		#region ToggleTympMeasurementStateCommand
		public DelegateCommand ToggleTympMeasurementStateCommand {
			get { return GetValue<DelegateCommand>("ToggleTympMeasurementStateCommand"); }
			private set { SetValue<DelegateCommand>("ToggleTympMeasurementStateCommand", value); }
		}
		
		private void ToggleTympMeasurementStateExecute()
		{
			SelectMeasurementType(true);
		}
		#endregion

		#region ShowMeasurementButtons
		public bool ShowMeasurementButtons {
			get { return GetValue<bool>("ShowMeasurementButtons"); }
			private set { SetValue<bool>("ShowMeasurementButtons", value); }
		}
		#endregion
		
		#region DisableEverythingExceptStop
		/// <summary>
		/// The screening control panel sets this to true when a measurement starts and back to
		/// false when it stops.
		/// </summary>
		public bool DisableEverythingExceptStop {
			get { return GetValue<bool>("DisableEverythingExceptStop"); }
			set { SetValue<bool>("DisableEverythingExceptStop", value); }

		}
		#endregion DisableEverythingExceptStop

	    /// <summary>
	    /// When a single type is selected, its button is checked and locked and the other button is
	    /// unchecked and unlocked; for TympAndReflexScreening both are checked and neither is
	    /// locked. Any other value throws, so UpdateMeasurementType must yield one of these three.
	    /// </summary>
	    private void UpdateIsCheckedAndIsLocked()
	    {
	        switch (_selectedMeasurementType)
	        {
	            case MeasurementType.Tymp:
	                TympButtonIsChecked = true;
	                TympButtonIsLocked = true;
	                ReflexButtonIsChecked = false;
	                ReflexButtonIsLocked = false;
                    break;
	            case MeasurementType.ReflexScreening:
	                TympButtonIsChecked = false;
	                TympButtonIsLocked = false;
	                ReflexButtonIsChecked = true;
	                ReflexButtonIsLocked = true;
	                break;
	            case MeasurementType.TympAndReflexScreening:
	                TympButtonIsChecked = true;
	                TympButtonIsLocked = false;
	                ReflexButtonIsChecked = true;
	                ReflexButtonIsLocked = false;
	                break;
	            default :
	                throw new ArgumentOutOfRangeException("Unknown Measurement Type: " + _selectedMeasurementType);
	        }
	    }

	    #region TympButtonIsChecked
	    public bool TympButtonIsChecked {
	        get { return GetValue<bool>("TympButtonIsChecked"); }
	        private set { SetValue<bool>("TympButtonIsChecked", value); }
	    }
	    #endregion
		
		#region TympButtonIsLocked
		public bool TympButtonIsLocked {
			get { return GetValue<bool>("TympButtonIsLocked"); }
			private set { SetValue<bool>("TympButtonIsLocked", value); }
		}
		#endregion
		
		#region ReflexButtonIsChecked
		public bool ReflexButtonIsChecked {
			get { return GetValue<bool>("ReflexButtonIsChecked"); }
			private set { SetValue<bool>("ReflexButtonIsChecked", value); }
		}
		#endregion

		#region ReflexButtonIsLocked
		public bool ReflexButtonIsLocked {
			get { return GetValue<bool>("ReflexButtonIsLocked"); }
			private set { SetValue<bool>("ReflexButtonIsLocked", value); }
		}
		#endregion
	}
}
