/*
 * Holds the audiometric measurement settings that apply when a new measurement is created, shared
 * through one instance reached via Instance. Simple settings live in private fields whose defaults
 * are constants, and those constants also feed the DefaultValue attributes. Most setters go
 * through SetAndNotify with a notification ID, so listeners hear about each change. Nested option
 * groups stay owned by this object for its whole life: their setters copy incoming data in with
 * Initialize, and the constructor forwards their OptionsChanged events as this object's own
 * notifications. Monitoring can be read from the current MonitoringV1 element or the older
 * Monitoring element, and the current one wins.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using BriteMex.Utility;
using BriteMex.Plugin.Aud;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.Aud200_5;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Class with general settings that are only going to be applied
	/// when a new Audiometric Measurement is created.
	/// </summary>
	public class GeneralMeasurementSettings :
		BaseOptions<AudNotificationID>, IGeneralMeasurementSettings
	{
		/// <summary>
		/// Backing store for the shared instance. Instance creates it on first read, and the
		/// Instance setter can replace or clear it.
		/// </summary>
		static GeneralMeasurementSettings generalMeasurementSettings;

		/// <summary>
		/// Starting test frequency in hertz. It sits inside the 125 to 20000 range that the
		/// Frequency setter checks.
		/// </summary>
		const int frequencyDefault = 1000;
		const int frequencyMin = 125;
		const int frequencyMax = 20000;
		int frequency = frequencyDefault;

		/// <summary>
		/// Used only by the DefaultValue attribute on Audiometer.
		/// </summary>
		const Audiometers audiometerDefault = Audiometers.AuraJazz;
		Audiometers audiometer;

		const bool clearImportedLinkDataDefault = false;
		bool clearImportedLinkData;

		const bool turnOffMaskingWhenChangingEarDefault = false;
		bool turnOffMaskingWhenChangingEar;

		/// <summary>
		/// Default microphone routing, ActivePatient, applied both to the field and to its
		/// DefaultValue attribute.
		/// </summary>
		const MicrophoneSelection microphoneSelectionDefault =
			MicrophoneSelection.ActivePatient;
		MicrophoneSelection microphoneSelection = microphoneSelectionDefault;

		const bool _showAmbientNoiseAssessorDialogDefault = false;
		private bool _showAmbientNoiseAssessorDialog =
			_showAmbientNoiseAssessorDialogDefault;

		const bool _usingNoiseReducingEnclosureDefault = false;
		bool _usingNoiseReducingEnclosure = _usingNoiseReducingEnclosureDefault;

		const bool manualEntryDefault = false;
		bool manualEntry = manualEntryDefault;

		const ManualEntryType manualEntryTypeDefault =
			ManualEntryType.Audiometer;
		ManualEntryType manualEntryType = manualEntryTypeDefault;

		const ERAType eraTypeDefault =
			ERAType.ElectrocochleographyClicks;
		ERAType eraType = eraTypeDefault;

		/// <summary>
		/// Resetting the level when the transducer changes is on by default, unlike the other
		/// automatic actions here, which default to off.
		/// </summary>
		const bool ResetLevelOnTransducerChangeDefault = true;

		/// <summary>
		/// The nested option objects are created once here and never replaced. Their property
		/// setters copy data into them, so the event subscriptions made in the constructor stay
		/// attached.
		/// </summary>
		MultiSpeakerConfiguration speakerConfiguration =
			new MultiSpeakerConfiguration();
		MeasurementSelection measurementSelection =
			new MeasurementSelection();
		bool resetLevelOnTransducerChange = ResetLevelOnTransducerChangeDefault;
		InterCom interCom = new InterCom();
		/// <summary>
		/// Set once the Monitoring (MonitoringV1) setter has run. The MonitoringV0 setter checks it
		/// so that older data cannot overwrite the current monitoring settings.
		/// </summary>
		bool monitoringInitialized;
		/// <summary>
		/// Current monitoring settings plus a holder for the older format. The older holder only
		/// receives incoming data and is never written back out.
		/// </summary>
		readonly MonitoringV1 monitoring = new MonitoringV1();
		readonly MonitoringV0 monitoringV0 = new MonitoringV0();

		const LevelIn4Step audiblePatientResponseDefault =
			LevelIn4Step.Off;
		LevelIn4Step audiblePatientResponse = audiblePatientResponseDefault;

		/// <summary>
		/// Starts as an empty string, matching the DefaultValue("") attribute on
		/// FetchTestResultPath.
		/// </summary>
		string fetchTestResultPath = string.Empty;

		const bool monitorSpeakerDefault = false;
		bool monitorSpeaker = monitorSpeakerDefault;

		/// <summary>
		/// Multi-speaker results default to being saved as EitherEar.
		/// </summary>
		const EarStates multispeakerSaveAsDefault = EarStates.EitherEar;
		EarStates multispeakerSaveAs = multispeakerSaveAsDefault;

		const FrequencyResolution frequencyResolutionDefault =
			FrequencyResolution.OneHertz;
		FrequencyResolution frequencyResolution = frequencyResolutionDefault;

		FrequencyRanges frequencyRanges = new FrequencyRanges();

		const ArrowKeys stimulusLevelArrowKeysDefault =
			ArrowKeys.StimulusLevel;
		ArrowKeys stimulusLevelArrowKeys = stimulusLevelArrowKeysDefault;

		const bool arrowKeysFollowStimulusDefault = true;
		bool arrowKeysFollowStimulus = arrowKeysFollowStimulusDefault;

		/// <summary>
		/// The warble and pulsed stimulus definitions are readonly. Assignments through their
		/// properties go through Initialize instead of replacing them.
		/// </summary>
		readonly WarbleDefinition _warble =
			new WarbleDefinition();

		readonly PulsedDefinition _pulsedDetailed =
			new PulsedDefinition();


		#region Constructor

		/// <summary>
		/// Subscribes to the OptionsChanged event of every nested group except monitoringV0. Pulsed
		/// changes go to a separate handler that passes the event arguments straight to Notify.
		/// automatedTestGeneralConfiguration is declared further down, but field initializers run
		/// before this body, so it is already constructed here.
		/// </summary>
		public GeneralMeasurementSettings() : base(AudNotificationID.ConfigUpdated)
		{
			speakerConfiguration.OptionsChanged += HandleOptionsChanged;
			measurementSelection.OptionsChanged += HandleOptionsChanged;
			automatedTestGeneralConfiguration.OptionsChanged += HandleOptionsChanged;
			interCom.OptionsChanged += HandleOptionsChanged;
			frequencyRanges.OptionsChanged += HandleOptionsChanged;

			monitoring.OptionsChanged += HandleOptionsChanged;

			_warble.OptionsChanged += HandleOptionsChanged;
			_pulsedDetailed.OptionsChanged += pulsedDetailed_optionsChanged;
		}

		/// <summary>
		/// Lazily created shared instance. The first read builds a default object, and later reads
		/// return that same object.
		/// </summary>
		public static GeneralMeasurementSettings Instance
		{
			get
			{
				if (generalMeasurementSettings == null)
				{
					generalMeasurementSettings =
						new GeneralMeasurementSettings();
				}
				return generalMeasurementSettings;
			}

			[SuppressMessage("Microsoft.Naming",
							 "CA1720:IdentifiersShouldNotContainTypeNames",
							 MessageId = "value")]
			set
			{
				// A null value, or no existing instance, replaces the reference outright, so
				// assigning null makes the next read build fresh defaults. Otherwise the value is
				// passed to Initialize on the existing object, and the object returned by Instance
				// stays the same one that other code already holds.
				if (generalMeasurementSettings == null ||
					value == null)
				{
					generalMeasurementSettings = value;
				}
				else
				{
					generalMeasurementSettings.Initialize(value);
				}
			}
		}

		/// <summary>
		/// Reports whether the shared instance exists without creating it, which reading Instance
		/// would do.
		/// </summary>
		public static bool IsInstantiated
		{
			get { return (generalMeasurementSettings != null); }
		}

		#endregion // Constructor

		#region ICloneable Members

		/// <summary>
		/// Delegates to the base Clone helper, passing this object.
		/// </summary>
		public override object Clone()
		{
			return Clone(this);
		}

		#endregion ICloneable Members


		#region Properties

		[DefaultValue(frequencyDefault)]
		[TypeConverter(typeof(HertzConverter))]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public int Frequency
		{
			get { return frequency; }

			// Checks the value against frequencyMin and frequencyMax before storing it. For
			// example, 100 Hz is below 125, so it goes to ThrowRangeException together with both
			// limits. An in-range value such as 4000 is stored and raises the Frequency
			// notification.
			set
			{
				if (!CheckRange(value, frequencyMin, frequencyMax))
				{
					ThrowRangeException(
						MeasurementSettings.Frequency,
						value,
						frequencyMin,
						frequencyMax);
				}
				SetAndNotify(ref frequency, value, AudNotificationID.Frequency);
			}
		}

		[DefaultValue(audiometerDefault)]
		[Browsable(false)]
		public Audiometers Audiometer
		{
			get { return audiometer; }
			// Plain assignment with no notification, unlike the other setters in this class.
			set { audiometer = value; }
		}

		[DefaultValue(clearImportedLinkDataDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo,
			VisibleWithItera, VisibleWithXeta, VisibleWithSparc>))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool ClearImportedLinkData
		{
			get { return clearImportedLinkData; }
			set
			{
				SetAndNotify(ref clearImportedLinkData,
					value, AudNotificationID.ClearImportedLinkData);
			}
		}

		[DefaultValue(turnOffMaskingWhenChangingEarDefault)]
		[TypeConverter(typeof(YesNoConverter))]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo,
			VisibleWithSparc>))]
		[GlobalizedProperty(Category = "AutomaticActionsCategory",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool TurnOffMaskingWhenChangingEar
		{
			get { return turnOffMaskingWhenChangingEar; }
			set
			{
				SetAndNotify(ref turnOffMaskingWhenChangingEar,
					value, AudNotificationID.TurnOffMaskingWhenChangingEar);
			}
		}

		[DefaultValue(microphoneSelectionDefault)]
		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public MicrophoneSelection MicrophoneSelection
		{
			get { return microphoneSelection; }
			set
			{
				SetAndNotify(ref microphoneSelection, value,
					AudNotificationID.MicrophoneSelection);
			}
		}

		[DefaultValue(_showAmbientNoiseAssessorDialogDefault)]
		[TypeConverter(typeof(YesNoConverter))]
		[PropertyVisible(typeof(VisibleWhenAmbientNoiseAssessorEnabled))]
		[GlobalizedProperty("ShowAmbientNoiseAssessorDialog",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool ShowAmbientNoiseDialog
		{
			get => _showAmbientNoiseAssessorDialog;
			// Uses the SetAndNotify overload that takes no notification ID. The resource key comes
			// from the GlobalizedProperty name ShowAmbientNoiseAssessorDialog, not from the
			// property name.
			set => SetAndNotify(ref _showAmbientNoiseAssessorDialog, value);
		}

		[DefaultValue(_usingNoiseReducingEnclosureDefault)]
		[TypeConverter(typeof(YesNoConverter))]
		[PropertyVisible(typeof(VisibleWhenAmbientNoiseAssessorEnabled))]
		[GlobalizedProperty(
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool UsingNoiseReducingEnclosure
		{
			get => _usingNoiseReducingEnclosure;
			set => SetAndNotify(ref _usingNoiseReducingEnclosure, value,
				AudNotificationID.UsingNoiseReducingEnclosure);
		}

		[Browsable(false)]
		[DefaultValue(manualEntryDefault)]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool ManualEntry
		{
			get { return manualEntry; }
			set
			{
				// Calls SetAndNotify only when the value actually changes. The
				// ManualEntrySelection setter assigns this on every call, so the check keeps
				// repeated selections from notifying again.
				if (value != manualEntry)
				{
					SetAndNotify(ref manualEntry, value,
						AudNotificationID.ManualEntry);
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(manualEntryTypeDefault)]
		public ManualEntryType ManualEntryType
		{
			get { return manualEntryType; }
			set
			{
				SetAndNotify(ref manualEntryType, value,
					AudNotificationID.ManualEntryType);
			}
		}

		[Browsable(false)]
		[DefaultValue(eraTypeDefault)]
		public ERAType EraType
		{
			get { return eraType; }
			set
			{
				SetAndNotify(ref eraType, value,
					AudNotificationID.EraType);
			}
		}

		/// <summary>
		/// Combined view of ManualEntry, ManualEntryType and EraType as one choice. It is shown
		/// only while none of the loudness scaling, Bekesy, QuickSIN or lip-reading tests is
		/// running.
		/// </summary>
		[GlobalizedProperty("ManualEntry", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		[PropertyVisible(typeof(
			PropertyVisibleAnd<VisibleWhenLoudnessScalingIsNotRunning,
				PropertyVisibleAnd<VisibleWhenBekesyIsNotRunning,
					PropertyVisibleAnd<VisibleWhenQuickSINIsNotRunning,
						VisibleWhenLipReadIsNotRunning>>>))]
		[DefaultValue(ManualEntrySelection.Off)]
		public ManualEntrySelection ManualEntrySelection
		{
			get
			{
				// The checks run in priority order. When manual entry is off, the result is Off
				// whatever type and ERA type are stored. The Audiometer type comes next, and every
				// other entry type is treated as ERA, split into ECochG or ABR by eraType.
				if (!manualEntry)
				{
					return ManualEntrySelection.Off;
				}
				if (manualEntryType == ManualEntryType.Audiometer)
				{
					return ManualEntrySelection.Audiometry;
				}
				if (eraType == ERAType.ElectrocochleographyClicks)
				{
					return ManualEntrySelection.ECochG;
				}
				return ManualEntrySelection.ABR;
			}
			set
			{
				// Off clears only ManualEntry. The stored entry type and ERA type are kept and
				// come back if manual entry is turned on again.
				if (value == ManualEntrySelection.Off)
				{
					ManualEntry = false;
					return;
				}

				// Each step goes through a public setter and raises its own notification. For
				// example, choosing ABR sets ManualEntry to true, ManualEntryType to ERA and
				// EraType to AuditoryBrainstemResponse, in that order, after which the getter
				// reads back ABR.
				ManualEntry = true;
				if (value == ManualEntrySelection.Audiometry)
				{
					ManualEntryType = ManualEntryType.Audiometer;
					return;
				}

				ManualEntryType = ManualEntryType.ERA;

				if (value == ManualEntrySelection.ECochG)
				{
					EraType = ERAType.ElectrocochleographyClicks;
					return;
				}
				EraType = ERAType.AuditoryBrainstemResponse;
			}
		}

		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public MultiSpeakerConfiguration SpeakerConfiguration
		{
			get { return speakerConfiguration; }
			// Copies the incoming configuration into the owned instance instead of replacing it,
			// so the OptionsChanged subscription made in the constructor keeps working.
			// MeasurementSelection, AutomatedTestGeneralConfiguration, InterCom, FrequencyRanges,
			// Warble and PulsedDetailed use the same pattern.
			set { speakerConfiguration.Initialize(value); }
		}

		/// <summary>
		/// Interface views return the same owned instance that the public property returns.
		/// </summary>
		IMultiSpeakerConfiguration IGeneralMeasurementSettings.SpeakerConfiguration
		{
			get { return speakerConfiguration; }
		}

		[PropertyOrder(20)]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc, VisibleWithManual>))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public MeasurementSelection MeasurementSelection
		{
			get { return measurementSelection; }
			set { measurementSelection.Initialize(value); }
		}

		IGeneralMeasurementSelection IGeneralMeasurementSettings.MeasurementSelection
		{
			get { return measurementSelection; }
		}

		/// <summary>
		/// Declared among the properties but still initialized before the constructor body, where
		/// its OptionsChanged event is subscribed.
		/// </summary>
		AutomatedTestGeneralConfiguration automatedTestGeneralConfiguration =
			new AutomatedTestGeneralConfiguration();

		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public AutomatedTestGeneralConfiguration AutomatedTestGeneralConfiguration
		{
			get { return automatedTestGeneralConfiguration; }
			set { automatedTestGeneralConfiguration.Initialize(value); }
		}

		IAutomatedTestGeneralConfiguration IGeneralMeasurementSettings.AutomatedTestGeneralConfiguration
		{
			get { return automatedTestGeneralConfiguration; }
		}

		[DefaultValue(ResetLevelOnTransducerChangeDefault)]
		[TypeConverter(typeof(YesNoConverter))]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo,
			VisibleWithSparc>))]
		[GlobalizedProperty(Category = "AutomaticActionsCategory",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool ResetLevelOnTransducerChange
		{
			get { return resetLevelOnTransducerChange; }
			set
			{
				SetAndNotify(ref resetLevelOnTransducerChange,
					value, AudNotificationID.ResetLevelOnTransducerChange);
			}
		}

		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		public InterCom InterCom
		{
			get { return interCom; }
			set { interCom.Initialize(value); }
		}

		IInterCom IGeneralMeasurementSettings.InterCom
		{
			get { return interCom; }
		}

		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithSparc, VisibleWithAsteraOrDemo>))]
		[XmlElement("MonitoringV1")]
		public MonitoringV1 Monitoring
		{
			get { return monitoring; }
			// Besides copying the data, records that current-format monitoring has been supplied,
			// which stops any later MonitoringV0 assignment from converting older data over it.
			set
			{
				monitoring.Initialize(value);
				monitoringInitialized = true;
			}
		}

		IMonitoring IGeneralMeasurementSettings.Monitoring
		{
			get { return monitoring; }
		}

		[PropertyVisible(typeof(Invisible))]
		[XmlElement("Monitoring")]
		[DefaultValue(null)]
		public MonitoringV0 MonitoringV0
		{
			// Always returns null, so the older Monitoring element can be read in but is never
			// written out again.
			get { return null; }
			set
			{
				monitoringV0.Initialize(value);

				// The current element takes precedence whatever order the two arrive in. If
				// MonitoringV1 was set first, the older data is ignored here. If the older data
				// comes first, the converted values are overwritten later by the Monitoring
				// setter.
				if (monitoringInitialized)
				{
					return;
				}

				var m = ConvertFromOld(value);
				monitoring.Initialize(m);
			}
		}

		/// <summary>
		/// Maps the older single enable flag for each channel onto both the tone and speech flags
		/// of the new format. For example, an old Channel1Enabled of true turns on both
		/// Channel1EnabledTone and Channel1EnabledSpeech. A null input returns null.
		/// </summary>
		static MonitoringV1 ConvertFromOld(MonitoringV0 oldMonitoring)
		{
			if (oldMonitoring == null)
			{
				return null;
			}

			var retVal = new MonitoringV1
			{
				Channel1EnabledTone = oldMonitoring.Channel1Enabled,
				Channel1EnabledSpeech = oldMonitoring.Channel1Enabled,

				Channel2EnabledTone = oldMonitoring.Channel2Enabled,
				Channel2EnabledSpeech = oldMonitoring.Channel2Enabled,

				TalkBackEnabled = oldMonitoring.TalkBackEnabled
			};

			return retVal;
		}

		[DefaultValue(audiblePatientResponseDefault)]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public LevelIn4Step AudiblePatientResponse
		{
			get { return audiblePatientResponse; }
			set
			{
				SetAndNotify(ref audiblePatientResponse, value,
					AudNotificationID.AudiblePatientResponse);
			}
		}

		[DefaultValue(monitorSpeakerDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool MonitorSpeaker
		{
			get { return monitorSpeaker; }
			set
			{
				SetAndNotify(ref monitorSpeaker,
					value, AudNotificationID.MonitorSpeaker);
			}
		}

		[Browsable(false)]
		[DefaultValue("")]
		public string FetchTestResultPath
		{
			get { return fetchTestResultPath; }
			set
			{
				// Calls SetAndNotify only when the path differs from the stored one.
				if (fetchTestResultPath != value)
				{
					SetAndNotify(ref fetchTestResultPath, value,
						AudNotificationID.FetchTestResultPath);
				}
			}
		}

		[DefaultValue(multispeakerSaveAsDefault)]
		[TypeConverter(typeof(MultispeakerSaveAsTypeConverter))]
		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public EarStates MultispeakerSaveAs
		{
			get { return multispeakerSaveAs; }
			set
			{
				SetAndNotify(ref multispeakerSaveAs,
					value, AudNotificationID.MultispeakerSaveAs);
			}
		}

		[DefaultValue(frequencyResolutionDefault)]
		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[TypeConverter(typeof(FrequencyResolutionEnumConverter))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public FrequencyResolution FrequencyResolution
		{
			get { return frequencyResolution; }
			set
			{
				// TenthHertz is stored as OneHertz, and every other resolution is stored
				// unchanged. For example, assigning TenthHertz and reading back gives OneHertz.
				FrequencyResolution freqRes =
					value == FrequencyResolution.TenthHertz ?
						FrequencyResolution.OneHertz : value;

				SetAndNotify(ref frequencyResolution, freqRes,
					AudNotificationID.FrequencyResolution);
			}
		}

		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo,
			VisibleWithSparc, VisibleWithManual>))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public FrequencyRanges FrequencyRanges
		{
			get { return frequencyRanges; }
			set { frequencyRanges.Initialize(value); }
		}

		IFrequencyRanges IGeneralMeasurementSettings.FrequencyRanges
		{
			get { return frequencyRanges; }
		}

		[DefaultValue(stimulusLevelArrowKeysDefault)]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[GlobalizedProperty(Category = "BehaviorCategory",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public ArrowKeys StimulusLevelArrowKeys
		{
			get { return stimulusLevelArrowKeys; }
			set
			{
				SetAndNotify(ref stimulusLevelArrowKeys, value,
					AudNotificationID.StimulusLevelArrowKeys);
			}
		}

		[DefaultValue(arrowKeysFollowStimulusDefault)]
		[TypeConverter(typeof(YesNoConverter))]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[GlobalizedProperty(Category = "BehaviorCategory",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool ArrowKeysFollowStimulus
		{
			get { return arrowKeysFollowStimulus; }
			set
			{
				SetAndNotify(ref arrowKeysFollowStimulus, value,
					AudNotificationID.ArrowKeysFollowStimulus);
			}
		}

		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[GlobalizedProperty(Category = "ToneStimulusCategory",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public WarbleDefinition Warble
		{
			get { return _warble; }
			set { _warble.Initialize(value); }
		}

		IWarbleDefinition IGeneralMeasurementSettings.Warble
		{
			// Goes through the public property, which returns the same readonly instance.
			get { return Warble; }
		}

		[PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
		[GlobalizedProperty(Category = "ToneStimulusCategory",
			Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public PulsedDefinition PulsedDetailed
		{
			get { return _pulsedDetailed; }
			set { _pulsedDetailed.Initialize(value); }
		}

		/// <summary>
		/// Handles pulsed-definition changes by passing the original event arguments to Notify. All
		/// other nested groups go through HandleOptionsChanged.
		/// </summary>
		private void pulsedDetailed_optionsChanged(object sender, EventArgs e)
		{
			var pulsedDefinition = (PulsedDefinition) sender;

			Notify(e);
		}

		IPulsedDefinition IGeneralMeasurementSettings.PulsedDetailed
		{
			get { return PulsedDetailed; }
		}

		#endregion // Properties
	}
}
