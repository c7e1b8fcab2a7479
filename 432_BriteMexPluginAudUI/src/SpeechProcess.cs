/*
 * Runs the speech-test modality: it turns service and player commands into speech-test actions and
 * keeps the speech views and the audiometer panel in step with the connected audiometer.
 * Service_ActiveTestModalityChanged calls ActivateTM, which creates SpeechTestModalityUI on first
 * activation and hooks the player and test-handler events. Service_ConnectedChanged does the same
 * hooking when the connection state changes. After that, Audiometer_MeasurementSettings pushes
 * each settings update, in order, to the panel, the control panel, the speech test handler and the
 * views. _audiometerPanel and SpeechTestModalityUI are shared by almost every handler, so most of
 * them expect activation or connection to have run first.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Forms;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.SoundUtility;
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Sealed process for the speech modality. Its two fields are filled lazily, by connection and
	/// by the first read of SpeechViewOptions, rather than in a constructor.
	/// </summary>
	public sealed class SpeechProcess : ProcessBase
    {
		#region Variables

		/// <summary>
		/// Created once, on the first connected activation or connect event, and passed the
		/// audiogram module id. It is set to null only in Dispose.
		/// </summary>
		private AudiometerPanelSpeechProcess _audiometerPanel;
		/// <summary>
		/// Cache behind the SpeechViewOptions property. It stays null until that property finds a
		/// Configuration component.
		/// </summary>
		private ISpeechViewOptions _speechViewOptions;

		#endregion



		#region Properties

		/// <summary>
		/// The base class reaches the modality UI through this property. The setter casts, so
		/// assigning any other IAudTestModalityUI type throws InvalidCastException.
		/// </summary>
		protected internal override IAudTestModalityUI DerivedTestModalityUI
		{
			get { return SpeechTestModalityUI; }
			set { SpeechTestModalityUI = (SpeechTestModalityUI)value; }
		}

		protected internal override TM TMType => TM.Speech;

		/// <summary>
		/// Null until ActivateTM(true) first runs, then kept for the lifetime of the process.
		/// </summary>
		internal SpeechTestModalityUI SpeechTestModalityUI { get; set; }

        public void OpenGraphContextMenu()
        {
            SpeechTestModalityUI.OpenGraphContextMenu();
        }
		/// <summary>
		/// Gets or sets the value of aided.
		/// </summary>
		public AidedCondition Aided { get; set; }

		#endregion
		#region Dispose

		/// <summary>
		/// The panel reference is dropped before base disposal. The trace lines bracket the whole
		/// dispose sequence.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			OdsTrace.Instance.WriteInfo("SpeechProcess Dispose - BEGIN");
			if (disposing)
			{
				_audiometerPanel = null;
			}

			base.Dispose(disposing);
			OdsTrace.Instance.WriteInfo("SpeechProcess Dispose - END");
		}
		#endregion
		#region Command
		/// <summary>
		/// ProcessCommandHere decides ownership; anything it rejects goes to the base handler
		/// unchanged. Owned events are Store descriptors, speech-player commands, or named commands
		/// that are created by type and executed.
		/// </summary>
		protected override void Process_Command(object sender, EventArgs e)
		{
			if (!ProcessCommandHere(e)) 
			{
				base.Process_Command(sender, e);
				return;
			}
			// Only Store descriptors pass ProcessCommandHere, so any descriptor reaching this
			// point means Store.
			var eTyped = e as EventArgs<CPCommandDescriptor>;
			if (eTyped != null)
			{
				Store();
				return;
			}
			// Reaching this cast means e is a CommandEventArgs whose Tag is non-null and not a
			// descriptor, so the cast succeeds.
			var cmdEvArgs = (CommandEventArgs)e;
			SpeechPlayerControlCommand cmd;
			// Player commands return here even when the Tag is of another type or the command ID
			// matches neither case. In those cases nothing happens.
			if (cmdEvArgs.CommandName == "SpeechPlayerCommandID")
			{
				if (cmdEvArgs.Tag is SpeechPlayerControlCommand)
				{
					cmd = cmdEvArgs.Tag as SpeechPlayerControlCommand;
					switch (cmd.Command)
					{
						case SpeechPlayerCommandID.PlayerCommand:
							ProcessPlayerCommand((PlayerButtonID)cmd.Argument1);
							break;
						case SpeechPlayerCommandID.OpenFile:
							PlayerOpenFileCommand((String)cmd.Argument1);
					break;
					}
				}
				return;
			}

            // Any other command name is resolved to a type and instantiated. If no instance is
            // produced, the event is dropped silently.
            Type cmdType = TypeFromName(cmdEvArgs.CommandName);
			ICommand cmdInterface = CreateCommand(cmdType);

            // Extended commands receive the event's Tag before they execute.
            var commandInterface = cmdInterface as ICommandEx;
            if (commandInterface != null)
            {
                commandInterface.Tag = cmdEvArgs.Tag;
            }
			if (cmdInterface != null)
			{
				// The name is matched by substring, and the cast assumes the created command is a
				// TalkForwardSetPosition.
				if (cmdEvArgs.CommandName.Contains("TalkForwardSetPosition"))
				{
					((TalkForwardSetPosition)cmdInterface).TalkForwardStartPosition = cmdEvArgs.TalkForwardStartPosition;
				}
				Execute(cmdInterface);
			}
		}

		/// <summary>
		/// Examples: a Store descriptor gives true; a CommandEventArgs with a string Tag gives
		/// true; a CommandEventArgs with a null Tag, or with a descriptor as Tag, gives false and
		/// goes to the base handler.
		/// </summary>
		private bool ProcessCommandHere(EventArgs e)
		{
			var eType = e as EventArgs<CPCommandDescriptor>;
			if (eType != null && eType.Value.CommandID == CPCommandID.Store)
				return true;
			var eTyped = e as CommandEventArgs;
			if (eTyped != null && eTyped.Tag != null && !(eTyped.Tag is CPCommandDescriptor))
				return true;
			return false;
		}

		/// <summary>
		/// Stores the sentence list taken from the WPF speech view, passing false as the second
		/// argument.
		/// </summary>
		private void Store()
		{
			Logic.SpeechTestHandler.Instance.Store(this.View.SentenceListForStoring, false);
		}

		/// <summary>
		/// Opening a file is not handled here; it is re-sent to the base handler as an
		/// OpenMediaFile descriptor carrying the path.
		/// </summary>
		private void PlayerOpenFileCommand(String file)
		{
			base.Process_Command(this, new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.OpenMediaFile, file)));
		}

		/// <summary>
		/// Adapter for the service's PlayerCommandRequest event, which is registered through
		/// EventContainer on connection.
		/// </summary>
		private void ProcessPlayerCommand(object sender, EventArgs<PlayerButtonID> e)
		{
			ProcessPlayerCommand(e.Value);
		}

		/// <summary>
		/// Only Reset reaches the test handler. Stop, which ActivateTM sends on deactivation, and
		/// every other button do nothing here, and nothing happens at all without a view.
		/// </summary>
		public void ProcessPlayerCommand(PlayerButtonID playerButton)
		{
			if (View == null)
				return;
			if (playerButton == PlayerButtonID.Reset)
				Logic.SpeechTestHandler.Instance.Reset();
		}

		/// <summary>
		/// Before each play, sends the current word's stimulus and masking channels to the base
		/// handler as WordSettings. With no current word, nothing is sent.
		/// </summary>
		private void SpeechTestHandler_PlayStarting(object sender, EventArgs e)
		{
			WordDefinition wd = Logic.SpeechTestHandler.Instance.CurrentWord;
			if (wd == null)
				return;

			var ws = new WordSettings(wd.StimulusChannel, wd.MaskingChannel);
			base.Process_Command(this, new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.WordSettings, ws)));
		}

		private void speechPlayerProcess_Command(object sender, CommandEventArgs e)
		{
			base.Process_Command(this, new EventArgs<CPCommandDescriptor>((CPCommandDescriptor)e.Tag));
		}

		#endregion
		#region Connection

		/// <summary>
		/// The base commands are registered first. The speech description command is then added
		/// under its type as key, with a factory bound to Service.
		/// </summary>
		protected internal override void CreateCommands()
		{
			base.CreateCommands();
			Commands.Add(typeof(SpeechCommonDescriptionCommand), () => new SpeechCommonDescriptionCommand(Service));	
		}

		protected internal override void Service_AudiogramChanged(object sender, EventArgs e)
		{
			OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);
			base.Service_AudiogramChanged(sender, e);
		}

		/// <summary>
		/// Subscribed only when the audiometer reports that it can be controlled.
		/// RemoveSpeechTestHandlerEvents undoes it.
		/// </summary>
		private void AddSpeechTestHandlerEvents()
		{
            Logic.SpeechTestHandler.Instance.PlayStarting += SpeechTestHandler_PlayStarting;
		}

		private void RemoveSpeechTestHandlerEvents()
		{
            Logic.SpeechTestHandler.Instance.PlayStarting -= SpeechTestHandler_PlayStarting;
		}

		/// <summary>
		/// On connect: creates the panel once, subscribes to player requests, hooks the test
		/// handler if the device is controllable, and refreshes the device info. On disconnect:
		/// switches the ear off and unsubscribes from player requests.
		/// </summary>
		protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
		{
			if (Service.Audiometer.Connected)
			{
				// Module id 0 is used when no audiogram is loaded.
				if (_audiometerPanel == null)
					_audiometerPanel = new AudiometerPanelSpeechProcess(SpeechTestModalityUI.SpeechTestModality.AudiometerPanel, ToneSymbolProvider.Instance, Service.Audiogram != null ? Service.Audiogram.ActionData.ModuleId : 0, Service.FeatureLicenseCntrl);
				EventContainer.Add(Service, "PlayerCommandRequest", new EventHandler<EventArgs<PlayerButtonID>>(ProcessPlayerCommand), true);
				if (Service.Audiometer.DeviceCapabilities.CanBeControlled)
				{
					AddSpeechTestHandlerEvents();
				}
				UpdateDeviceInfo();
			}
			else
			{
				OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name + ": Removing events");
				SpeechTestModalityUI.View.SelectedEar = EarStates.Off;
				SpeechTestModalityUI.View.SelectedEar = EarStates.Off;
				EventContainer.Remove(Service, "PlayerCommandRequest", new EventHandler<EventArgs<PlayerButtonID>>(ProcessPlayerCommand));
			}
			// The status panel and the UI's Connected flag follow the connection state in both
			// branches, before the base handler runs.
			SpeechTestModalityUI.SpeechTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
			SpeechTestModalityUI.Connected = Service.Audiometer.Connected;
			base.Service_ConnectedChanged(sender, e);
		}

		#endregion
		#region Audiometer

		/// <summary>
		/// Ignored while this modality is inactive. The panel is refreshed only once it exists, and
		/// the modality UI only once it has been created.
		/// </summary>
		protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
		{
			if (!Active)
				return;

			OdsTrace.Instance.WriteInfo("SpeechProcessBase: " + MethodBase.GetCurrentMethod().Name);
			if (_audiometerPanel != null)
			{
				// The score display needs the hosted WPF element. If SpeechView is not a
				// WPFHostView<WpfSpeechView>, the cast throws.
				_audiometerPanel.SpeechScore(e.Full, Configuration.SpeechViewOptions.ScorePresentation, Configuration.SpeechMeasurementSettings, Configuration.RuntimeState.DeviceCapabilities.CanBeControlled, ((WPFHostView<WpfSpeechView>)SpeechTestModalityUI.SpeechView).WPFElement);
				_audiometerPanel.CurrentSettings(e.Full, Configuration);
			}
			ControlPanelProcess.UpdateControl(e.Full, e.Delta);

			SpeechTestHandler.Instance.UpdateStatus(e.Full, e.Delta);

			if (SpeechTestModalityUI != null)
			{
				// Sets the view's selected ear from the test mode. CurrentEarTF then copies that
				// result.
				EnableSpeechTables(e.Full.MeasCond, e.Full.TonePoint, e.Full.MeasCond.TestMode);
				SpeechTestModalityUI.CurrentEarTF = SpeechTestModalityUI.View.SelectedEar;
				SpeechTestModalityUI.UpdateControl(e.Full, e.Delta);
                var viewProcess = SpeechTestModalityUI.SpeechView as WPFHostView<WpfSpeechView>;
				if (viewProcess != null)
				{
					           ((WPFHostView<WpfSpeechView>)viewProcess).UpdateControl(e.Full, e.Delta);
                }
			}
		}

		/// <summary>
		/// After the base update, the notification id is forwarded to the WPF view, if one exists.
		/// </summary>
		protected override void UpdateFromKernel(NotificationWithId notification)
		{
			base.UpdateFromKernel(notification);

			if (View == null)
				return;

			View.View.UpdateFromKernel(notification.Id);
		}

		protected override void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e)
		{
            _audiometerPanel.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
		}

		/// <summary>
		/// An unsupported test mode switches the ear selection to Off. Otherwise the side is taken
		/// from the measurement condition.
		/// </summary>
		private void EnableSpeechTables(IMeasCond measCond, ITonePoint tonePoint, AudiometerTestMode testMode)
		{
			if (!GetSupportedTestMode(testMode))
			{
                SpeechTestModalityUI.View.SelectedEar = EarStates.Off;
				return;
			}

            SpeechTestModalityUI.View.SelectedEar = BriteMex.Plugin.Aud.MeasCondHelper.GetSide(measCond);
		}

		/// <summary>
		/// Only MCL returns true. For example, Spch returns false, so EnableSpeechTables sets the
		/// ear to Off; unlisted values also give false.
		/// </summary>
		private static bool GetSupportedTestMode(AudiometerTestMode testMode)
		{
            bool result = false;
			switch (testMode)
			{
				case AudiometerTestMode.CPT:
                    result = false;
					break;
				case AudiometerTestMode.MCL:
                    result = true;
					break;
				case AudiometerTestMode.SISI:
                    result = false;
					break;
				case AudiometerTestMode.ABLB:
                    result = false;
					break;
				case AudiometerTestMode.TDT:
                    result = false;
					break;
				case AudiometerTestMode.Off:
                    result = false;
					break;

				case AudiometerTestMode.UCL:
                    result = false;
					break;
				case AudiometerTestMode.HFA:
                    result = false;
					break;
				case AudiometerTestMode.Spch:
                    result = false;
					break;
				case AudiometerTestMode.ASP:
                    result = false;
					break;
				default:
                    result = false;
					break;
			}
            return result;
		}

        #endregion
        #region Runtime

        /// <summary>
        /// On the first read with a container, takes SpeechViewOptions from the Configuration
        /// component and subscribes to its OptionsChanged event and to IdentifiedOptionChanged. The
        /// subscriptions run only while the cache is still null.
        /// </summary>
        private BriteMex.Plugin.Aud.Data.Configuration.ISpeechViewOptions SpeechViewOptions
		{
			get
			{
				if (_speechViewOptions == null && Container != null)
				{
					var cfg = Container.Components["Configuration"] as IConfiguration;
					if (cfg != null)
						_speechViewOptions = cfg.SpeechViewOptions;
					if (_speechViewOptions != null)
						_speechViewOptions.OptionsChanged += SpeechViewOptions_OptionsChanged;

					Configuration.SpeechMeasurementSettings.IdentifiedOptionChanged += SpeechMeasurementSettings_IdentifiedOptionChanged;
				}
				return _speechViewOptions;
			}
		}

		/// <summary>
		/// Refreshes the whole state first. If the panel exists and the audiometer is connected, it
		/// then fetches the current settings and redraws the speech score.
		/// </summary>
		private void SpeechViewOptions_OptionsChanged(object sender, EventArgs e)
		{
			UpdateState();
			if (_audiometerPanel != null && Service.Audiometer.Connected)
			{
				IMeasurementSettings ms;
				Service.Audiometer.GetMeasurementSettings(out ms);
				_audiometerPanel.SpeechScore(ms, Configuration.SpeechViewOptions.ScorePresentation, Configuration.SpeechMeasurementSettings, Configuration.RuntimeState.DeviceCapabilities.CanBeControlled, ((WPFHostView<WpfSpeechView>)SpeechTestModalityUI.SpeechView).WPFElement);
			}
		}

		/// <summary>
		/// Only a list change, a sentence-gain change or a word-gain change is forwarded to
		/// UI_OptionsChanged. Other notification ids are ignored.
		/// </summary>
		private void SpeechMeasurementSettings_IdentifiedOptionChanged(object sender, EventArgs<AudNotificationID> e)
		{
			var item = e.Value;
			switch (item)
			{
				case AudNotificationID.SpeechMeasurementListID:
				case AudNotificationID.SpeechMeasurementSentenceGain:
				case AudNotificationID.SpeechMeasurementWordGain:
					UI_OptionsChanged(sender, EventArgs.Empty);
					break;
			}
		}

        /// <summary>
        /// Remembers the old view mode before applying the configured one. Symbol caches are
        /// cleared before the refresh so that symbols are redrawn. If the mode changed while
        /// connected, the control panel is refreshed with the full settings, also passed as the
        /// delta.
        /// </summary>
        protected internal override void UpdateState()
		{
			if (SpeechTestModalityUI != null)
			{
				var viewMode = SpeechTestModalityUI.SpeechTestModality.ViewMode;
				SpeechTestModalityUI.SpeechTestModality.ViewMode = Configuration.SpeechViewOptions.SpeechViewMode;
				SpeechTestModalityUI.UpdateControl(Configuration);
				WpfSymbolProviderBase.ClearWpfSymbolCache();
				ToneShape.ClearCache();
				SpeechTestModalityUI.SpeechTestModality.RefreshView();
				if (Service.Audiogram != null)
					SpeechTestModalityUI.UpdateTMViews(Service.Audiogram);
				if (SpeechTestModalityUI.SpeechTestModality.ViewMode != viewMode)
				{
					if (Service.Audiometer.Connected)
					{
						IMeasurementSettings ms;
						Service.Audiometer.GetMeasurementSettings(out ms);
						ControlPanelProcess.UpdateControl(ms, (IDeltaMeasurementSettings)ms);
					}
				}
			}
			base.UpdateState();
		}

		#endregion
        #region ActivateTM

		/// <summary>
		/// Activation resets Aided to Unaided, builds the UI on first use, loads the audiogram
		/// views and hooks events. Deactivation stops the player, unhooks the test handler and
		/// saves the settings. Both paths then run the base activation, the optional PTA level and
		/// the view activation.
		/// </summary>
		protected override void ActivateTM(bool activate)
		{
			if (activate)
				Aided = AidedCondition.Unaided;
			if (activate)
			{
				if (SpeechTestModalityUI == null)
				{
					// The symbol provider must exist first, because the UI constructor is given
					// ToneSymbolProvider.Instance.
					ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);
					// Reading SpeechViewOptions here triggers its lazy lookup and event
					// subscription.
					SpeechTestModalityUI = new SpeechTestModalityUI(Service, ToneSymbolProvider.Instance, Aided, SpeechViewOptions);
				}
				if (Service.Audiogram != null)
				{
					SpeechTestModalityUI.UpdateTMViews(Service.Audiogram);
					UpdatePta();
					UpdateCptAma();
				}
				if (Service.Audiometer.Connected)
				{
					EventContainer.Add(Service, "PlayerCommandRequest", new EventHandler<EventArgs<PlayerButtonID>>(ProcessPlayerCommand));
					if (_audiometerPanel == null)
					  {
						_audiometerPanel = new AudiometerPanelSpeechProcess(SpeechTestModalityUI.SpeechTestModality.AudiometerPanel, ToneSymbolProvider.Instance, Service.Audiogram != null ? Service.Audiogram.ActionData.ModuleId : 0, Service.FeatureLicenseCntrl);
					}
				}
				SpeechTestModalityUI.SpeechTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
				if (Service.Audiometer.Connected && Service.Audiometer.DeviceCapabilities.CanBeControlled)
				{
					AddSpeechTestHandlerEvents();
				}
			}
			else
			{
				ProcessPlayerCommand(PlayerButtonID.Stop);
				if (Service.Audiometer.DeviceCapabilities.CanBeControlled)
				{
					RemoveSpeechTestHandlerEvents();
				}
				BriteMex.Plugin.Aud.UI.Properties.Settings.Default.Save();
			}
			base.ActivateTM(activate);
			if (SpeechTestModalityUI != null)
			{
				var smSettings = Configuration.SpeechMeasurementSettings;
				// The dial for both ears is set to the PTA only on activation, with SetLevelToPta
				// set and a PBList measurement. A null PTA skips it.
				if (activate && smSettings.SetLevelToPta && smSettings.MeasurementType == SpeechMeasurementType.PBList)
				{
					var pta = AudService.Instance.CalculatePta();
					if (pta != null)
					{
						base.Process_Command(this, new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetMeasurementDial_BothEars, pta.Value)));
					}
                }
				SpeechTestModalityUI.View.Activate(activate);
			}
		}

        #endregion
		#region Need to know
		
		/// <summary>
		/// The base handler runs first, then the panel shows the left and right response states
		/// from the runtime state.
		/// </summary>
		protected internal override void Audiometer_PatientResponse(object sender, PatientResponseEventArgs e)
		{
			base.Audiometer_PatientResponse(sender, e);
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);
            _audiometerPanel.PatientResponse(Service.Configuration.RuntimeState.LeftResponseOn, Service.Configuration.RuntimeState.RightResponseOn);
		}

		protected internal override void Audiometer_VuMeterChanged(object sender, VUMeterChangedEventArgs e)
		{
			_audiometerPanel.VuMeter(e.dBCh1, e.dBCh2);
            base.Audiometer_VuMeterChanged(sender, e);
		}

		#endregion

        /// <summary>
        /// Returns null when the UI, its modality or a WPFHostView&lt;WpfSpeechView&gt; host is
        /// missing. Callers such as ProcessPlayerCommand test for that null.
        /// </summary>
        private WpfSpeechView View
        {
            get
            {
                if (SpeechTestModalityUI == null)
                    return null;

                if (SpeechTestModalityUI.SpeechTestModality == null)
                    return null;

                var viewProcess = SpeechTestModalityUI.SpeechTestModality.SpeechView as WPFHostView<WpfSpeechView>;
                if (viewProcess != null)
                    return viewProcess.WPFElement as WpfSpeechView;

                return null;
            }
        }

		/// <summary>
		/// Every change of active modality calls ActivateTM: true only for the name
		/// "SpeechAudiogram", false for any other name.
		/// </summary>
		protected override void Service_ActiveTestModalityChanged(object sender, EventArgs<String> e)
		{
			ActivateTM(e.Value == "SpeechAudiogram");
		}

	}
}
