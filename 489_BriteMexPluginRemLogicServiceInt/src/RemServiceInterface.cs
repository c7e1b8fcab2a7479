/*
 * Serves as the plugin's service facade: it builds its collaborators lazily on first property read
 * and passes their notifications up through SendNotification. The collaborators are Configuration,
 * DataHandler, RuntimeState, PlayerControl and the media configuration cache. Creation cascades
 * along a fixed order: RuntimeState reads DataHandler.Storage, DataHandler needs Configuration,
 * and PlayerControl needs Configuration and RuntimeState, so reading any later one builds the
 * earlier ones first. Measurement saving masks the ears against the suppress flags and then hands
 * the work to DataHandler according to the current test modality. The record queries look into
 * Storage per ear. A sync object set on the facade is pushed on to the player control, the IMC
 * command handler and the CdHandler.
 */
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using WarningEventHandler = BriteMex.Plugin.Rem.Types.WarningEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MediaConfiguration;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.RequiredMeasurements.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Rem_200;
using BriteMex.Diagnostics;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Drivers.PortTypes;
using BriteMex.GuiTools;
using BriteMex.License;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.LowLevelUtility;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Logic.IMC;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.ParkingSensor;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;
using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
	public partial class RemServiceInterface : ServiceInterfaceEventSync, IService, IServiceBase, IDeviceControl, ITubeCalibration, IRefMicCalibration, IDeviceHandling, ITargetRules, IDisposable, IProbeTypeProvider, IConfigurationHandler, IStimulusCorrection, IParkingSensor
	{
		#region Private variables

		/// <summary>
		/// Backing fields for the lazily created collaborators; each stays null until its matching
		/// property is read for the first time.
		/// </summary>
		private DataHandler dataHandler = null;
		private Configuration configuration = null;
		private PlaybackContext playbackContext = PlaybackContext.None;
		private RuntimeState runtimeState = null;
		private IIMCHandlerPlugin imcHandler = null;
		private bool configurationConnectionActive = false;
		private bool retryConnection = false;
		private bool connecting = false;
		private ManualResetEvent OnConnectedReceived = new ManualResetEvent(false);
		private FftHelper localFftHelper = null;
		private bool measuring = false;
		private PlayState oldPlayState = PlayState.Stop;

		private int[] averageCurveLeftArray = new int[161];
		private int[] averageCurveRightArray = new int[161];
		/// <summary>
		/// Both ears are seeded with an entry up front, so a lookup by Left or Right finds a
		/// SignalInfo without first checking for the key.
		/// </summary>
		private Dictionary<BriteMex.Plugin.Rem.DataTypes.Ear, SignalInfo> referenceSignalInfo = new Dictionary<BriteMex.Plugin.Rem.DataTypes.Ear, SignalInfo> { { BriteMex.Plugin.Rem.DataTypes.Ear.Left, new SignalInfo()}, { BriteMex.Plugin.Rem.DataTypes.Ear.Right, new SignalInfo()} };
		private DeviceManager.DeviceManager deviceManager = null;
		/// <summary>
		/// Stays null until assigned elsewhere; the RECD branch of SaveMeasurement indexes it by
		/// ear, so it must hold entries for the ears being saved.
		/// </summary>
		private Dictionary<EarStates, CouplerInfo> couplerInfo = null;
		private static bool connectionOneShot;

		// each warning is given once under its id until the condition is cleared (ExceptionHandler.EnableWarning)
		private readonly Guid bothEarCalibrationWarningId = Guid.NewGuid();
		private readonly Guid leftEarCalibrationWarningId = Guid.NewGuid();
		private readonly Guid rightEarCalibrationWarningId = Guid.NewGuid();
		private readonly Guid defaultSoundCardSelectionWarningId = Guid.NewGuid();
		private readonly Guid hitBosAsDefaultSoundCardWarningId = Guid.NewGuid();

		private bool _pmmDataRequirementsInitialized = false;
		private PmmDataRequirements _pmmDataRequirements = null;
		private CommonPluginConfiguration _commonRequirements = null;
		private TestModalityEventHandler testModalityChanged;
		private RemConnectionStateEventHandler connectionStateChanged;
		private PlatformUpdateMeasurementEar platformUpdateMeasurementEar;
		/// <summary>
		/// Set through the SyncObject property, whose setter also pushes the value to the objects
		/// that marshal events.
		/// </summary>
		private ISynchronizeInvoke syncObject = null;
		private PlayerControl playerControl = null;
		private IxbeVel.MediaConfiguration.MediaConfigurationCache mediaConfigurations;
		private IWin32Window tmpOwnerWindow = null;
		private static bool defaultSoundcardSelectedWarningShown;
		private static bool hitBoxAsDefaultSoundcardWarningShown;
		private FftCurve averageCurveLeft;
		private FftCurve averageCurveRight;
		private Curve emptyOEGCurve = new Curve(CurveType.CurveTypes.Resolution.OneEigth);
		private Curve appliedOEGCurve = new Curve(CurveType.CurveTypes.Resolution.OneEigth);

		private BriteMex.Plugin.Rem.Logic.ParkingSensor.ParkingSensorHandler _parkingSensorHandler;
		private EarStates _tempEarStateParkingSensor;
		private bool _parkingSensorOpened;

		private bool disposed;
		private bool disposing;
		private MeasurementState oldMeasurementState;
		private ProbeCalibrationData _probecalibrationDataLeft;
		private ProbeCalibrationData _probecalibrationDataRight;
		internal ProbeCalibrationData InitialProbeCalLeft;
		internal ProbeCalibrationData InitialProbeCalRight;
		/// <summary>
		/// When set, SaveMeasurement drops that ear from the set of ears it saves.
		/// </summary>
		private bool suppressLeftData;
		private bool suppressRightData;
		private bool spectrumCalibrationValid;
		private bool spectrumCalibrationValidSecondarySpeaker;
		private IMCCommandHandler imcCommandHandler;
		private int configurationWizardIndentLevel;
		private bool slmDemoDevice;
		private System.Threading.Timer _slmDataTimer;
		private bool _isFloatingLiveFeedOn;

		#endregion Private variables

		#region Public events

		public event MeasurementStateChanged measurementStateChanged;

		/// <summary>
		/// Event indicating that we could not find an Otoair Box and asks the user what to do.
		/// </summary>
		public event EventHandler<DialogResultEventArgs> RequestNoOtoairFoundDialog;

		/// <summary>
		/// Request license key
		/// </summary>
		public event EventHandler<RequestLicenseKeyEventArgs> RequestLicenseKey;

		public event EventHandler NewSessionEvent;

		public event EventHandler<ParkingSensorProgressArgs> ParkingSensorProgress;
		public event EventHandler<List<Tuple<int, int>>> ParkingSensorReugCurveUpdated;

		#endregion Public events
		#region Constructors

		/// <summary>
		/// Only stores the callbacks and subscribes the handlers; no collaborator is built here.
		/// The modality, connection-state and measurement-ear callbacks are kept so they can later
		/// be handed to the lazily built RuntimeState.
		/// </summary>
		public RemServiceInterface(TestModalityEventHandler testModalityChanged, WarningEventHandler warningSync, NotificationEventHandler sendNotification, NotificationEventHandler postNotification, DeviceObjectEventHandler deviceObjectChangedSync, RemConnectionStateEventHandler connectionStateChanged, PlatformUpdateMeasurementEar platformUpdateMeasurementEar)
			:base()
		{
			System.Diagnostics.Trace.WriteLine("> Plugin.Rem.Logic.ServiceInterface.RemServiceInterface construction");
			this.testModalityChanged = testModalityChanged;
			this.connectionStateChanged = connectionStateChanged;
			this.platformUpdateMeasurementEar = platformUpdateMeasurementEar;
			this.WarningSync += warningSync;
			SendNotification += sendNotification;
			PostNotification += postNotification;
			DeviceObjectChangedSync += deviceObjectChangedSync;
			System.Diagnostics.Trace.WriteLine("< Plugin.Rem.Logic.ServiceInterface.RemServiceInterface constructed");
		}

		#endregion Constructors

		#region Public ISynchronizeInvoke

		/// <summary>
		/// The setter keeps every dependent marshalling target in step. A player control or IMC
		/// command handler created later picks the value up from this property instead.
		/// </summary>
		public override ISynchronizeInvoke SyncObject
		{
			get
			{
				return syncObject;
			}
			set
			{
				syncObject = value;
				if (playerControl != null)
				{
					playerControl.SyncObject = value;
				}
				if (this.ImcCommandHandler != null)
					this.ImcCommandHandler.SyncObject = value;
				BriteMex.Plugin.Rem.Data.Configuration.RemMeasurement.CdHandler.SyncObject = value;
			}
		}

		public event NotificationEventHandler SendNotification;
		public event NotificationEventHandler PostNotification;

		/// <summary>
		/// Runs only when no sync object is set and someone listens. It sends a GetSyncObject
		/// request through SendNotification and expects a handler to fill it in during the call. If
		/// no handler does, SyncObject stays null.
		/// </summary>
		public override void SupplySyncObject()
		{
			if (SyncObject == null && SendNotification != null)
			{
				GetSyncObject gNotification = new GetSyncObject();
				SendNotification(null, new NotificationEventArgs(gNotification));
				if (gNotification.SyncObject != null)
					SyncObject = gNotification.SyncObject;
			}
		}

		#endregion Public ISynchronizeInvoke

		#region internal properties

		/// <summary>
		/// Reading Storage builds DataHandler, and with it Configuration, if they do not exist yet.
		/// </summary>
		public BriteMex.Plugin.Rem.Data.Storage Storage
		{
			get
			{
				return DataHandler.Storage;
			}
		}

		public BriteMex.Plugin.Rem.Data.StateStore.IAudiogramData AudiogramData
		{
			get
			{
				return DataHandler.AudiogramData;
			}
		}

		public LoudnessScalingDataSetPair LoudnessScaling
		{
			get
			{
				return DataHandler.LoudnessScaling;
			}
		}
		#endregion internal properties

		#region public properties
		/// <summary>
		/// Built on first access with the Configuration property, which in turn creates the
		/// configuration if needed. The same instance is then returned for the lifetime of this
		/// object.
		/// </summary>
		public DataHandler DataHandler
		{
			get
			{
				if (dataHandler == null)
				{
					dataHandler = new DataHandler(Configuration, SendNotification, this);
				}
				return dataHandler;
			}
		}

		public BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.IDataHandler IDataHandler
		{
			get
			{
				return DataHandler; 
			}
		}

		/// <summary>
		/// Public read-only view of the lazily built runtime state.
		/// </summary>
		public RuntimeState RuntimeState
		{
			get { return _RuntimeState; }
		}
		/// <summary>
		/// Building RuntimeState reads DataHandler.Storage, so DataHandler and Configuration are
		/// created before it. Its valid-ear-selection event is routed to RefreshEarState so the UI
		/// hears about it.
		/// </summary>
		private RuntimeState _RuntimeState
		{
			get
			{
				if (runtimeState == null)
				{
					runtimeState = new RuntimeState(Configuration, DataHandler.Storage, testModalityChanged, connectionStateChanged, platformUpdateMeasurementEar);
					runtimeState.ValidEarSelectionChanged += new EventHandler(RefreshEarState);
				}
				return runtimeState;
			}
		}

		/// <summary>
		/// Creates the configuration once and subscribes its notification, ear-state and
		/// view-option events so they are passed on to this object's listeners.
		/// </summary>
		public Configuration Configuration
		{
			get
			{
				if (configuration == null)
				{
					configuration = new Configuration();
					configuration.SendNotification += new NotificationEventHandler(configuration_SendNotification); // If notification occurs from configuration, bubble it up.
					configuration.RefreshEarState += new EventHandler(RefreshEarState);
					configuration.RemViewSettings.OptionsChangedId += RemViewSettings_OptionsChanged;
					// The configuration field is assigned before this line. MediaConfigurations
					// reads Configuration again, and that nested read must find the new instance
					// rather than build another one and recurse.
					ButtonConfig.MediaConfigurationCache = MediaConfigurations;
					Favorites.MediaConfigurationCache = MediaConfigurations;
				}
				return configuration;
			}
		}

		private void RemViewSettings_OptionsChanged(object sender, EventArgsId<ViewOptionsNotificationID> e)
		{
			// A change to the standard-target view option reloads the options dialog (the PMM data
			// requirements' evaluation is left out: RemServiceInterface.Pmm.cs).
			if (e.Id == ViewOptionsNotificationID.ShowStandardTarget)
			{
				SendNotification?.Invoke(null, new NotificationEventArgs(new RefreshOptionsDialogNotification()));
			}
		}

		/// <summary>
		/// Notifies the ui
		/// </summary>
		private void RefreshEarState(object sender, EventArgs e)
		{
			// Bubble the notification up
			if (SendNotification != null) SendNotification(sender, new NotificationEventArgs(new EarStateChangedNotification()));
		}

		/// <summary>
		/// If notification occurs from configuration, bubble it up
		/// </summary>
		private void configuration_SendNotification(object sender, NotificationEventArgs e)
		{
			// If notification occurs from configuration, bubble it up
			if (SendNotification != null) SendNotification(sender, e);
		}


		/// <summary>
		/// Reads and writes go straight to the fitting details of the REM measurement settings,
		/// creating Configuration on first use.
		/// </summary>
		FittingMode IDeviceHandling.FittingMode
		{
			get { return Configuration.RemMeasurementSettings.FittingDetails.FittingMode; }
			set { Configuration.RemMeasurementSettings.FittingDetails.FittingMode = value; }
		}

		public PlayerControl PlayerControl
		{
			get
			{
				if (playerControl == null)
				{
					// Creation also reads DeviceManager and RuntimeState, so those are brought up
					// here if they are still missing.
					playerControl = new PlayerControl(Configuration.ReadOnly, Configuration.PersistedConfiguration, RuntimeState, Configuration.RemMeasurementSettings, Configuration.ReurMeasurementSettings, Configuration.ReorMeasurementSettings, Configuration.RearMeasurementSettings, Configuration.NoiseReductionMeasurementSettings, Configuration.FreeStyleMeasurementSettings, MediaConfigurations, DeviceManager.ChirpCalibrationManager, DeviceManager, this, DeviceManager.DcHitBox.Device);
					playerControl.PlayStateChangedSync += new EventHandler<EventArgs<PlayStateInfo>>(playerControl_PlayStateChanged);
					playerControl.WorkerThreadPlayStateChanged += new EventHandler<EventArgs<PlayState>>(playerControl_WorkerThreadPlayStateChanged);
					playerControl.Warning += new WarningEventHandler(RelayWarning);
					playerControl.MPOMeasurementStatusUpdated += new EventHandler<EventArgs<bool>>(playerControl_MPOMeasurementStatusUpdated);
					// Copies any sync object set earlier; later changes reach the player through
					// the SyncObject setter.
					playerControl.SyncObject = SyncObject;
				}
				return playerControl;
			}
		}

		/// <summary>
		/// Mono speaker set up.
		/// For Rem it is always mono. 
		/// Required by the platform
		/// </summary>
		public bool SingleSpeaker
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Mirrors the player's MPO measurement status into the device manager so both agree on
		/// whether an MPO measurement is running.
		/// </summary>
		private void playerControl_MPOMeasurementStatusUpdated(object sender, EventArgs<bool> e)
		{
			this.DeviceManager.MPOMeasurement = e.Value;
		}

		private void playerControl_WorkerThreadPlayStateChanged(object sender, EventArgs<PlayState> e)
		{
			// Measurements from the device manager are suppressed while the worker thread reports
			// Stop and resume on any other play state.
			DeviceManager.SuppressMeasurement = e.Value == PlayState.Stop;
		}
		#endregion Public Properties

		#region IDeviceControl

		/// <summary>
		/// This object implements ITubeCalibration itself, so it returns itself.
		/// </summary>
		ITubeCalibration IServiceBase.TubeCalibration
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Gets the probe tube normative area.
		/// </summary>
		public ProbeTubeCalibrationNormativeArea ProbeTubeCalibrationNormativeArea
		{
			get
			{
				// Reads the configuration field directly instead of going through the lazy
				// Configuration property, so Configuration must already have been created before
				// this is read.
				return configuration.ReadOnly.ProbeTubeCalibrationNormativeArea;
			}
		}

		/// <summary>
		/// RefMic Calibrationgs Interface.
		/// </summary>
		public IRefMicCalibration RefMicCalibration
		{
			get
			{
				// The player is set up on demand, the first time this interface is asked for. If
				// no validated device configuration exists, the result is null instead of this
				// object, and callers must handle that.
				if (!PlayerControl.PlayerIsSetup)
				{
					DeviceConfiguration deviceConfiguration = PlayerControl.GetValidatedDeviceConfiguration();
					if (deviceConfiguration != null)
					{
						PlayerControl.SetupPlayer(deviceConfiguration);
					}
					else
					{
						return null;
					}
				}
				return this;
			}
		}

		#endregion

		public PlaybackContext PlaybackContext
		{
			get { return playbackContext; }
		}

		/// <summary>
		/// Gets instance of media configuration cache, creating one if it does not already exist.
		/// </summary>
		public MediaConfigurationCache MediaConfigurations
		{
			get
			{
				if (mediaConfigurations == null)
				{
					// Setup path to wav file
					string sourcePath = System.IO.Path.Combine(InstalledInfo.BaseDirectory, Configuration.ReadOnly.GetDefaultSoundPath);
					mediaConfigurations = new MediaConfigurationCache();
					mediaConfigurations.Initialize(new List<string>() { sourcePath });
				}
				return mediaConfigurations;
			}
		}



		#region IDataHandler

		/// <summary>
		/// Event raised when one or more probe calibration data is ready.
		/// </summary>
		public event DataReadyEventHandler DataReady;

		/// <summary>
		/// Create a new action in the platform NOAH database. A new xml file representing the action will be
		/// updated with the rights ear states used in Noahlink.
		/// </summary>
		/// <param name="noahDataType">Which Noahlink related data type.</param>
		/// <param name="dataHandling">Instructing Noahlink what to do when finding an ear/ears that don't have any data of state that is being updated.</param>
		/// <param name="bothSides">Indicate if all ears in NOAHLink will be covered when updating an action or if only the rightsided ear states are used.</param>
		/// <returns>True if action was copied to Noah</returns>
		public bool CreateNewAction(DataType noahDataType, NewActionDataHandling dataHandling, bool bothSides)
		{
			// Pure pass-through; the result reports whether DataHandler copied the action.
			return DataHandler.CreateNewAction(noahDataType, dataHandling, bothSides);
		}

		#region SpeechMapping

		/// <summary>
		/// Converting the audiogram speech banana
		/// </summary>
		/// <param name="normal">True if conversion aborted</param>
		public IToneAudiogramCurve GetSpeechBanana(bool normal, EarStates ear)
		{
			// Load the original banana
			var speechBanana = configuration.ReadOnly.LanguageSpecific.SpeechBanana;
			// Like GetSpeechLetters, it reads the configuration field directly, so Configuration
			// must already exist. With normal set, the stored banana is returned unchanged.
			if (normal) return speechBanana;

			// An empty banana is returned as is. Otherwise it is converted against the current
			// modality's audiogram and the normal audiogram.
			if (speechBanana.Count < 1) return speechBanana;

			return AudiogramUtility.ConvertedBanana(ear, speechBanana, DataHandler.AudiogramData[RuntimeState.CurrentTestModality],
											   DataHandler.AudiogramData.NormalAudiogram);
		}

		/// <summary>
		/// Converting the speech symboles Ling
		/// </summary>
		/// <param name="normal">True if conversion aborted</param>
		public BriteMex.Plugin.Shared.Vsm.Data.Configuration.ISymbolPoints GetSpeechLetters(bool normal, EarStates ear)
		{
			// Load the original speech letters
			var speechLetters = configuration.ReadOnly.LanguageSpecific.SpeechLetters;
			// Same order as the banana: the unconverted letters are returned when normal is set or
			// the list is empty, and converted ones otherwise.
			if (normal) return speechLetters;
			if (speechLetters.Count < 1) return speechLetters;

			return AudiogramUtility.GetConvertedSpeechLetters(ear, speechLetters, DataHandler.AudiogramData[RuntimeState.CurrentTestModality],
													   DataHandler.AudiogramData.NormalAudiogram);
		}

		#endregion SpeechMapping

		#endregion
		#region IDeviceControl
		public void ResetPeakHold()
		{
			this.DeviceManager.ResetFftPeakCurves();
		}

		/// <summary>
		/// Overload that masks the ears against the suppress flags and then dispatches on the
		/// current test modality.
		/// </summary>
		public void SaveMeasurement(PlayStateInfo playStateInfo)
		{
			EarStates earStates = playStateInfo.EarStates;
			// Example: with only suppressLeftData set, Both becomes Right and Left becomes
			// Neither. With both flags set, Both becomes Right under the first check and then
			// Neither under the second.
			if (suppressLeftData)
			{
				if (earStates == EarStates.Both || earStates == EarStates.Right)
					earStates = EarStates.Right;
				else
					earStates = EarStates.Neither;
			}

			if (suppressRightData)
			{
				if (earStates == EarStates.Both || earStates == EarStates.Left)
					earStates = EarStates.Left;
				else
					earStates = EarStates.Neither;
			}

			TestModality currentModality = RuntimeState.CurrentTestModality;
			// NoiseReduction, REUR, REAR and REOR take the plain save path. RECD needs coupler
			// data as well. Any other modality saves nothing.
			switch (RuntimeState.CurrentTestModality)
			{
				case TestModality.NoiseReduction:
				case TestModality.Reur:
				case TestModality.Rear:
				case TestModality.Reor:
					DataHandler.SaveMeasurement(earStates, Helpers.TM2Test(currentModality), playStateInfo);
					break;
				case TestModality.Recd:
					Dictionary<EarStates, BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.CouplerInfo> couplerInfo;
					// When MonoProbe holds a non-default value, one probe serves both ears, so
					// both ears get that probe's coupler info. Otherwise the per-ear dictionary is
					// used as is.
					if (RuntimeState.MonoProbe != default(EarStates))
					{
						couplerInfo = new Dictionary<EarStates, BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.CouplerInfo>();
						couplerInfo[EarStates.Right] = this.couplerInfo[RuntimeState.MonoProbe];
						couplerInfo[EarStates.Left] = this.couplerInfo[RuntimeState.MonoProbe];
					}
					else
						couplerInfo = this.couplerInfo;
					DataHandler.SaveMeasuredRecd(earStates, Helpers.TM2Test(currentModality), playStateInfo, couplerInfo);
					// When the first RECD measurement (index 0) is routed to both ears but only
					// one ear was saved, DataHandler.CopyRecd copies it across from that ear.
					if (currentModality == TestModality.Recd && playStateInfo.Index == 0 && playStateInfo.RouteMeasurementToBothEars)
					{
						if (earStates == EarStates.Right || earStates == EarStates.Left)
							DataHandler.CopyRecd(earStates);
					}
					break;
				default:
					return;
			}
		}

		public void SaveCouplerCurve(EarStates earStates)
		{
			// Builds a stopped PlayStateInfo around a clone of the first RECD button config.
			// Cloning lets SetButtonIndex change the copy without touching the stored
			// configuration. The ear list comes from the caller, and the REUR and RECD values come
			// from the fitting details.
			PlayStateInfo playstateinfo = new PlayStateInfo(PlayState.Stop, true, true,
																				(IButtonConfig)configuration.RecdMeasurementSettings.RecdButtonConfig[0].Clone(),
																				earStates,
																				configuration.RemMeasurementSettings.FittingDetails.AppliedReur,
																				configuration.RemMeasurementSettings.FittingDetails.AppliedRecd,
																				new MeasurementProperties(FittingMode.None));
			playstateinfo.ButtonConfig.SetButtonIndex(1);
			// Goes through the masking overload, so the suppress flags apply. The curve is saved
			// only if the current modality is one of those the switch handles.
			SaveMeasurement(playstateinfo);
		}

		public void SaveEnteredRecd(TestType testType, PlayStateInfo playStateInfo, Tuple<bool, CBCurve> enteredRecd)
		{
			DataHandler.SaveEnteredRecd(playStateInfo.EarStates, testType, playStateInfo, enteredRecd);
		}

		public FittingDetailsSettings GetFittingDetailsFromRecordEntry(BriteMex.Plugin.Rem.Data.Storage.RecordEntry recordEntry)
		{
			return DataHandler.GetFittingDetailsFromRecordEntry(recordEntry);
		}

		/// <summary>
		/// Saves a measurement
		/// </summary>
		public void SaveMeasurement(TestType testType, PlayStateInfo playStateInfo)
		{
			// Unlike the other overload, this one applies no suppress-flag masking and takes the
			// test type from the caller instead of from the current modality.
			DataHandler.SaveMeasurement(playStateInfo.EarStates, testType, playStateInfo);
		}

		/// <summary>
		/// Triggers the calculation of reig and target for all settings.
		/// </summary>
		public void RecalculateReigAndTarget(EarStates affectedEars, PlayStateInfo playStateInfo)
		{
			DataHandler.RecalculateReigAndTarget(affectedEars, playStateInfo);
		}

		public void RequestEditingPermission(EarStates ear)
		{
			// The permission request is tied to the modality current at the time of the call.
			DataHandler.RequestEditingPermission(RuntimeState.CurrentTestModality, ear);
		}

		/// <summary>
		/// Reports whether a stored record of the given test type is affected by the changed
		/// setting. Fitting-mode and bone-conductor changes ask DataHandler whether each entry's
		/// transducer is an insert type. Phonak gain-model and formula changes look for entries in
		/// Phonak fitting mode. Other change IDs, and Neither, give false.
		/// </summary>
		public bool AnyAffectedCurves(TestType testType, EarStates ear, MeasurementSettingsNotificationID changedData)
		{
			bool currentRecordedResult = false;
			switch (ear)
			{
				case EarStates.Left:
					foreach (var entry in Storage[DataTypes.Ear.Left].Record[testType].Values)
					{
						// Check if transducer required
						if (changedData == MeasurementSettingsNotificationID.FittingMode || changedData == MeasurementSettingsNotificationID.BoneConductorOutputSelection)
						{
							// The flag is reassigned for each entry, so the result is the one from
							// the last entry in the record.
							currentRecordedResult = DataHandler.TransducerIsInsertType((Data.FittingDetails_200_2.FittingDetailsBase)entry.FittingDetails);
						}

						if (changedData == MeasurementSettingsNotificationID.PhonakGainModel || changedData == MeasurementSettingsNotificationID.PhonakPrescriptionFormula)
						{
							// A Phonak entry only ever sets the flag to true; entries in other
							// fitting modes leave it unchanged.
							if (entry.FittingMode == FittingMode.Phonak)
							{
								currentRecordedResult = true;
							}
						}
					}
					break;
				case EarStates.Right:
					foreach (var entry in Storage[DataTypes.Ear.Right].Record[testType].Values)
					{
						// Check if transducer required
						if (changedData == MeasurementSettingsNotificationID.FittingMode || changedData == MeasurementSettingsNotificationID.BoneConductorOutputSelection)
						{
							currentRecordedResult = DataHandler.TransducerIsInsertType((Data.FittingDetails_200_2.FittingDetailsBase)entry.FittingDetails);
						}

						if (changedData == MeasurementSettingsNotificationID.PhonakGainModel || changedData == MeasurementSettingsNotificationID.PhonakPrescriptionFormula)
						{
							if (entry.FittingMode == FittingMode.Phonak)
							{
								currentRecordedResult = true;
							}
						}
					}
					break;
				case EarStates.Both:
					foreach (var entry in Storage[DataTypes.Ear.Left].Record[testType].Values)
					{
						// Check if transducer required
						if (changedData == MeasurementSettingsNotificationID.FittingMode || changedData == MeasurementSettingsNotificationID.BoneConductorOutputSelection)
						{
							currentRecordedResult = DataHandler.TransducerIsInsertType((Data.FittingDetails_200_2.FittingDetailsBase)entry.FittingDetails);
						}

						if (changedData == MeasurementSettingsNotificationID.PhonakGainModel || changedData == MeasurementSettingsNotificationID.PhonakPrescriptionFormula)
						{
							if (entry.FittingMode == FittingMode.Phonak)
							{
								currentRecordedResult = true;
							}
						}

					}
					// For Both, the right ear is checked only when the left ear found nothing, so
					// a left-side hit decides the result.
					if (!currentRecordedResult)
					{
						foreach (var entry in Storage[DataTypes.Ear.Right].Record[testType].Values)
						{
							// Check if transducer required
							if (changedData == MeasurementSettingsNotificationID.FittingMode || changedData == MeasurementSettingsNotificationID.BoneConductorOutputSelection)
							{
								currentRecordedResult = DataHandler.TransducerIsInsertType((Data.FittingDetails_200_2.FittingDetailsBase)entry.FittingDetails);
							}

							if (changedData == MeasurementSettingsNotificationID.PhonakGainModel || changedData == MeasurementSettingsNotificationID.PhonakPrescriptionFormula)
							{
								if (entry.FittingMode == FittingMode.Phonak)
								{
									currentRecordedResult = true;
								}
							}
						}

					}
					break;
				default:
					break;
			}
			return currentRecordedResult;
		}

		/// <summary>
		/// True when the record of the given test type has at least one entry for any of the
		/// requested ears. Neither, or empty records, give false.
		/// </summary>
		public bool AnyRecordedCurves(TestType testType, EarStates ear)
		{
			bool foundRecordedCurve = false;
			if (ear == EarStates.Left || ear == EarStates.Both)
			{
				if (Storage[DataTypes.Ear.Left].Record[testType].Count > 0)
				{
					foundRecordedCurve = true;
				}
			}
			if (ear == EarStates.Right || ear == EarStates.Both)
			{
				if (Storage[DataTypes.Ear.Right].Record[testType].Count > 0)
				{
					foundRecordedCurve = true;
				}
			}
			return foundRecordedCurve;
		}
		#endregion
	}
}
