/*
 * Declares the contracts for the audiometry plug-in's options and settings. IConfiguration is the
 * root: it hands out one view-options object and one measurement-settings object per test type,
 * plus the plug-in configuration and the runtime state. Sections declared here, such as
 * IGeneralViewOptions, IPluginConfiguration, IRuntimeState and the speech, SISI, QuickSIN and
 * lip-read settings, extend IBaseOptions and ICloneable, so each can be handled and copied as a
 * unit. Sections are built from small parts (levels, channels, ranges, speaker sockets) that are
 * mostly exposed through get-only properties, so callers change values inside a part rather than
 * swapping the part. IGeneralViewOptions and IPluginConfiguration raise IdentifiedOptionChanged
 * with the ID of the changed option.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.Win32;

using GeneralPlugInData = BriteMex.Plugin;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Drivers;
using BriteMex.License;
using BriteMex.Plugin;
using BriteMex.Utility;
using BriteMex.LowLevelUtility;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Data.Audiogram.Aud100;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;

// All the interfaces and class used for options and configurations saving
// and loading
namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// One settable integer per frequency, 13 in all from 125 Hz to 16000 Hz. The members are
	/// ordered by their name text, not by frequency, so 12500 sits between 1000 and 125.
	/// </summary>
	public interface IPtaFrequencyMultipliers
	{
		int Multiplier1000 { get; set; }
		int Multiplier12500 { get; set; }
		int Multiplier125 { get; set; }
		int Multiplier1500 { get; set; }
		int Multiplier16000 { get; set; }
		int Multiplier2000 { get; set; }
		int Multiplier250 { get; set; }
		int Multiplier3000 { get; set; }
		int Multiplier4000 { get; set; }
		int Multiplier500 { get; set; }
		int Multiplier6000 { get; set; }
		int Multiplier750 { get; set; }
		int Multiplier8000 { get; set; }

		/// <summary>
		/// Both averages are get-only here, so a consumer can read them but cannot replace them
		/// through this interface.
		/// </summary>
		TToneAvg ToneAverageCalculationValues1 { get; }
		TToneAvg ToneAverageCalculationValues2 { get; }
	}

	/// <summary>
	/// Localization options. It is cloneable like the other sections, so a copy can be edited and
	/// then kept or thrown away as a whole.
	/// </summary>
	public interface ILocalization : IBaseOptions, ICloneable
	{
		bool EnableBSA { get; set; }

		bool UseMaskingThreshold { get; set; }

		TAUXParm SrtDesignation { get; set; }

		bool FrontBackSpeaker { get; set; }
	}

	/// <summary>
	/// Only on/off switches, kept apart for tone and speech on each channel. The matching levels
	/// live in IMonitoringAndLevels.
	/// </summary>
	public interface IMonitoring
	{
		bool Channel1EnabledTone { get; set; }
		bool Channel2EnabledTone { get; set; }

		bool Channel1EnabledSpeech { get; set; }
		bool Channel2EnabledSpeech { get; set; }

		bool TalkBackEnabled { get; set; }
	}

	/// <summary>
	/// A value together with its default, bounds and step. Only Value has a setter, so a consumer
	/// cannot move the bounds or the step. Whether a Value outside MinValue..MaxValue, or off the
	/// step grid, is clamped or rejected is decided by the implementing class.
	/// </summary>
	public interface ILevel
	{
		int DefaultValue { get; }
		int MaxValue { get; }
		int MinValue { get; }
		int StepSize { get; }

		int Value { get; set; }
	}

	/// <summary>
	/// Adds an on/off switch, with its own default, to a level. It is used for the two microphone
	/// sensitivities and the two talk-forward settings.
	/// </summary>
	public interface ILevelAndEnable : ILevel
	{
		bool DefaultEnable { get; }

		bool Enable { get; set; }
	}

	/// <summary>
	/// A pair of levels, one for source A and one for source B. It is reused for the file, CD and
	/// line-in inputs.
	/// </summary>
	public interface ISourceABLevel
	{
		ILevel SourceA { get; }
		ILevel SourceB { get; }
	}

	/// <summary>
	/// Every member is get-only, so levels are changed through each part's Value or Enable, never
	/// by replacing the part.
	/// </summary>
	public interface IMonitoringAndLevels
	{
		ILevel MonitoringChannel1Tone { get; }
		ILevel MonitoringChannel2Tone { get; }

		ILevel MonitoringChannel1Speech { get; }
		ILevel MonitoringChannel2Speech { get; }

		ILevelAndEnable DesktopMicrophoneSensitivity { get; }
		ILevelAndEnable HeadsetMicrophoneSensitivity { get; }

		ISourceABLevel FileSourceLevels { get; }
		ISourceABLevel CDSourceLevels { get; }
		ISourceABLevel LineInSourceLevels { get; }

		/// <summary>
		/// TalkForward and InitialTalkForward are separate objects of the same kind.
		/// ResetTalkForwardLevel on IPluginConfiguration is the declared member that acts on the
		/// talk-forward level.
		/// </summary>
		ILevelAndEnable TalkForward { get; }
		ILevelAndEnable InitialTalkForward { get; }

		ILevel Talkback { get; }
	}

	/// <summary>
	/// Two independent switches for the intercom path.
	/// </summary>
	public interface IInterCom
	{
		bool TalkToAssistant { get; set; }
		bool AllowToneStimulation { get; set; }
	}

	/// <summary>
	/// Display options shared by all views. IdentifiedOptionChanged carries an ID naming the option
	/// that changed, so listeners can react to that option only.
	/// </summary>
	/// <summary>
	/// The active required-measurement configuration, named by its file path.
	/// </summary>
	public interface IRequiredMeasurementOptions
	{
		string RequiredMeasurementsConfig { get; set; }
	}

	/// <summary>
	/// The automated test flow (its key in the flow loader) that the automated test runs.
	/// </summary>
	public interface IAutomatedTestGeneralConfiguration
	{
		string AutomatedTestConfig { get; set; }
	}

	/// <summary>
	/// Display options kept across all views. Besides plain settings, it holds the
	/// required-measurement choice, the weight tables and the tone averages used with them.
	/// </summary>
	public interface IGeneralViewOptions : IBaseOptions, ICloneable
	{
		/// <summary>
		/// The event argument carries a GeneralViewOptionsNotificationID. Listeners can check it
		/// and ignore changes to options they do not show.
		/// </summary>
		event EventHandler<GeneralPlugInData.EventArgs<GeneralViewOptionsNotificationID>> IdentifiedOptionChanged;

		/// <summary>Which required-measurement configuration (its file path) is active.</summary>
		IRequiredMeasurementOptions RequiredMeasurementOptions { get; }

		/// <summary>The installation's required-measurement configurations, keyed by file path.</summary>
		System.Collections.Generic.IDictionary<string, BriteMex.Kernel.RequiredMeasurements.Interface.ZalrivioRequiredMeasurements> AvailableRequiredMeasurementConfigs { get; set; }

		MaskingTablePlacement MaskingTablePlacement { get; set; }

		int RelativeSymbolSize { get; set; }

		/// <summary>
		/// Both getters return the dictionary object itself, so entries can be added or removed by
		/// the caller. The values are IReadOnlyValue&lt;int&gt; wrappers, one table for AC and one
		/// for BC.
		/// </summary>
		IDictionary<int, IReadOnlyValue<int>> PtaFrequencyMultipliersAC { get; }
		IDictionary<int, IReadOnlyValue<int>> PtaFrequencyMultipliersBC { get; }

		/// <summary>
		/// Two averages per set: the first pair goes with the AC table and the second pair with the
		/// BC table.
		/// </summary>
		TToneAvg ToneAverageCalculationValues1AC {  get; }
		TToneAvg ToneAverageCalculationValues2AC { get; }

		TToneAvg ToneAverageCalculationValues1BC { get; }
		TToneAvg ToneAverageCalculationValues2BC { get; }

		/// <summary>
		/// A System.Drawing.Point, so the dialog position is stored in whole pixels.
		/// </summary>
		Point TalkForwardDialogPosition { get; set; }

		ISpeakerNames SpeakerNames { get; }

		IOnScreenControls OnScreenControls { get; }
	}

	public interface IOnScreenControls
	{
		bool ShowOnScreenControls { get; set; }
		bool ShowSilenceMode { get; set; }
	}

	/// <summary>
	/// Socket1 and Socket2 have no setter, while Socket3 to Socket5 can be renamed.
	/// </summary>
	public interface ISpeakerNames
	{
		string Socket1 { get; }
		string Socket2 { get; }
		string Socket3 { get; set; }
		string Socket4 { get; set; }
		string Socket5 { get; set; }
	}

	/// <summary>
	/// The root contract. Each section is a get-only property, so a caller always reaches settings
	/// through the object the implementation owns. IsTransducerAvailable answers per Transducers
	/// value.
	/// </summary>
	public interface IConfiguration
	{
		void InvalidatePropertyCache();

		IGeneralViewOptions GeneralViewOptions { get; }
		ISpeechViewOptions SpeechViewOptions { get; }
		IToneViewOptions ToneViewOptions { get; }
		ILipReadViewOptions LipReadViewOptions { get; }
		IAmtasViewOptions AmtasViewOptions { get; }
		IBekesyViewOptions BekesyViewOptions { get; }
		IPediatricViewOptions PediatricViewOptions { get; }
		ILoudnessScalingViewOptions LoudnessScalingViewOptions { get; }
		IANLViewOptions ANLViewOptions { get; }

		IGeneralMeasurementSettings GeneralMeasurementSettings { get; }
		ISpeechMeasurementSettings SpeechMeasurementSettings { get; }
		IToneMeasurementSettings ToneMeasurementSettings { get; }
		ISISIMeasurementSettings SISIMeasurementSettings { get; }
		IABLBMeasurementSettings ABLBMeasurementSettings { get; }
		IMLDMeasurementSettings MLDMeasurementSettings { get; }
		IDLIMeasurementSettings DLIMeasurementSettings { get; }
		IQuickSINMeasurementSettings QuickSINMeasurementSettings { get; }
		ILipReadMeasurementSettings LipReadMeasurementSettings { get; }
		IAmtasMeasurementSettings AmtasMeasurementSettings { get; }
		IBekesyMeasurementSettings BekesyMeasurementSettings { get; }
		ITinnitusMeasurementSettings TinnitusMeasurementSettings { get; }
		IPediatricMeasurementSettings PediatricMeasurementSettings { get; }
		ILoudnessScalingMeasurementSettings LoudnessScalingMeasurementSettings { get; }
		IANLMeasurementSettings ANLMeasurementSettings { get; }

		/// <summary>
		/// PluginConfiguration holds installation-wide options. RuntimeState holds values that
		/// describe the current session.
		/// </summary>
		IPluginConfiguration PluginConfiguration { get; }
		IRuntimeState RuntimeState { get; }

		bool PlaceStimulusToLeft { get; }

		bool IsTransducerAvailable(Transducers transducer);
	}

	/// <summary>
	/// Mixes settable whole objects (DeviceOptions, KnownDevices, SymbolSelection, the level
	/// tables) with get-only sub-sections that are changed in place. Its change event carries a
	/// ConfigNotificationID.
	/// </summary>
	public interface IPluginConfiguration : IBaseOptions, ICloneable
	{
		event EventHandler<GeneralPlugInData.EventArgs<ConfigNotificationID>> IdentifiedOptionChanged;

		IMonitoringAndLevels MonitoringAndLevels { get; }

		DeviceOptions DeviceOptions { get; set; }

		IAdvancedTransducerSetup AdvancedTransducerSetup { get; }

		bool LaunchConfigurationWizard { get; set; }

		ISpecialTestTabs SpecialTestTabs { get; }

		ILocalization Localization { get; }

		/// <summary>
		/// KnownDevices can be replaced as a whole list, while AddDevice adds one DeviceOptions
		/// entry.
		/// </summary>
		DeviceList KnownDevices { get; set; }

		SymbolDictionary SymbolSelection { get; set; }

		ERAConversion ERAConversion { get; set; }

		BoneOscillatorLevels BoneOscillatorLevels { get; set; }

		MaskingAssistantLevels MaskingAssistantLevels { get; set; }

		FrequencySpecificWarble FrequencySpecificWarble { get; set; }

		bool LookPatientInTheEye { get; set; }

		StimulusPosition StimulusPosition { get; set; }

		EasyControlPanelsSetup EasyControlPanelsSetup { get; }

		PediatricConfiguration PediatricConfiguration { get; }

		String TinnitusQuestionnaireFile1 { get; set; }
		String TinnitusQuestionnaireFile2 { get; set; }
		
		ISignalBandwidths SignalBandwidthIsts { get; }

		IPortableSpeechConfiguration PortableSpeechConfiguration { get; }

		bool EnableAmbientNoiseAssessor { get; set; }

		bool EnablePortableSpeech { get; set; }

		PortableSpeechState PortableSpeechState { get; set; }

		/// <summary>
		/// These three are get-only, so a consumer can read them but cannot change them through
		/// this interface.
		/// </summary>
		bool UseFrontBackSpeaker { get; }

		bool AllowInsertOfAudToneCntDnt { get; }

		NewActionDefaultChoices NewAudActionDefaultChoice { get; }

		void ResetTalkForwardLevel();
		
		void AddDevice(DeviceOptions deviceOptions);

		/// <summary>
		/// The getter hands out the List&lt;String&gt; itself. AddBrowsedWordList and
		/// RemoveBrowsedWordList are the declared ways to change it, each taking a file path.
		/// </summary>
		List<String> BrowsedWordLists { get; }

		void AddBrowsedWordList(String filePath);

		void RemoveBrowsedWordList(String filePath);
	}

	/// <summary>
	/// Maps a string key to the list of ControledFeatures it covers. The getter returns the
	/// dictionary itself.
	/// </summary>
	public interface ILicensing
	{
		Dictionary<String, List<ControledFeatures>> LicenseSchemas { get; }
	}

	/// <summary>
	/// Twelve independent flags, one per special-test tab, from Pediatric to ANL.
	/// </summary>
	public interface ISpecialTestTabs : IBaseOptions, ICloneable
	{
		bool ShowPediatric { get; set; }
		bool ShowABLB { get; set; }
		bool ShowSISI { get; set; }
		bool ShowMLD { get; set; }
		bool ShowDLI { get; set; }
		bool ShowQuickSIN { get; set; }
		bool ShowBekesy { get; set; }
		bool ShowLipRead { get; set; }
		bool ShowTinnitus { get; set; }
		bool ShowLoudnessScaling { get; set; }
		bool ShowOldenburg { get; set; }
		bool ShowANL { get; set; }
	}

	/// <summary>
	/// Session state rather than saved preferences: connection states, device capabilities,
	/// word-list mode, and flags for dialogs and tests in progress.
	/// </summary>
	public interface IRuntimeState : IBaseOptions, ICloneable
	{
		ConnectionState ConnectionState { get; set; }
		ConnectionState ACPConnectionState { get; set; }

		TM CurrentTM { get; set; }

		bool LinkInstalled { get; set; }

		IDeviceCapabilities DeviceCapabilities { get; set; }

		bool MaskingAssistantEnabled { get; set; }

		bool UsingWordLists { get; set; }

		WordListPlayMode WordListPlayMode { get; set; }

		bool WordListForLiveVoice { get; set; }
		
		String ManualEntrySerialNumber { get; set; }

		/// <summary>
		/// Nullable, so each side has a third state, null, besides on and off. ResponseOn sets both
		/// sides in one call.
		/// </summary>
		bool? LeftResponseOn { get; set; }
		bool? RightResponseOn { get; set; }
		void ResponseOn(bool? leftResponseOn, bool? rightResponseOn);
	
		bool ACPActive { get; set; }
		bool MonitorAndLevelDialogOpen { get; set; }
		bool OtocamWindowOpen { get; set; }
		int LastFrequency { get; set; }

		/// <summary>
		/// NewSessionEvent is a plain EventHandler with no payload. It is declared beside
		/// onNewSession, the method named for the start of a new session.
		/// </summary>
		event EventHandler NewSessionEvent;
		void onNewSession();

		/// <summary>
		/// One flag per test kind. Nothing here stops more than one of them from being true at the
		/// same time.
		/// </summary>
		bool IsAQuickSINTestUnderway { get; set; }
		bool IsALipReadTestUnderway { get; set; }
		bool IsABekesyTestUnderway { get; set; }

		bool IsALoudnessScalingTestUnderway { get; set; }
	}

	/// <summary>
	/// Rinne, Stenger and ToneDecay are on/off. Weber is a WeberSelection, so it can hold more than
	/// two states.
	/// </summary>
	public interface ISpecialTests
	{
		bool Rinne { get; set; }
		bool Stenger { get; set; }
		bool ToneDecay { get; set; }
		WeberSelection Weber { get; set; }
	}

	/// <summary>
	/// Level, routing and transducer for one channel. Level is get-only and is changed through its
	/// Value.
	/// </summary>
	public interface IGeneralMeasurementSelectionOneChannel
	{
		ILevel Level { get; }

		RoutingSelection Routing { get; set; }

		TransducerSelection Transducer { get; set; }
	}

	/// <summary>
	/// The stimulus side. It keeps separate transducer choices for MEAC and T2AC, plus an ERA
	/// transducer.
	/// </summary>
	public interface IGeneralMeasurementSelectionChannel1
	{
		RoutingSelection StimulusRouting { get; set; }

		TransducerGroup TransducerGroup { get; set; }

		TransducerSelection MEACTransducer { get; set; }
		TransducerSelection T2ACTransducer { get; set; }

		ERATransducer ERATransducer { get; set; }
	}

	/// <summary>
	/// The masking side, with its own routing and separate transducer choices for SF masking and AC
	/// masking.
	/// </summary>
	public interface IGeneralMeasurementSelectionChannel2
	{
		RoutingSelection MaskingRouting { get; set; }

		TransducerSelection SFMaskingTransducer { get; set; }
		TransducerGroup ACMaskingTransducer { get; set; }
	}

	/// <summary>
	/// Offers two views of the channels: Channel1 and Channel2 with the same shape, and
	/// StimulusChannel and MaskingChannel with role-specific fields.
	/// </summary>
	public interface IGeneralMeasurementSelection
	{
		IGeneralMeasurementSelectionOneChannel Channel1 { get; }
		IGeneralMeasurementSelectionOneChannel Channel2 { get; }

		IGeneralMeasurementSelectionChannel1 StimulusChannel { get; }
		IGeneralMeasurementSelectionChannel2 MaskingChannel { get; }

		StepSize StepSize { get; set; }

		bool StimLock { get; set; }

		bool Track { get; set; }
	}

	/// <summary>
	/// General measurement settings shared by tests: microphone, intercom, monitoring, channel
	/// selection, speakers, frequency ranges, audiometer type, and warble and pulse definitions.
	/// </summary>
	public interface IGeneralMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		/// <summary>
		/// Get-only, so it cannot be set through this interface.
		/// </summary>
		bool ClearImportedLinkData { get; }
		IAutomatedTestGeneralConfiguration AutomatedTestGeneralConfiguration { get; }
		MicrophoneSelection MicrophoneSelection { get; set; }

		IInterCom InterCom { get; }
		IMonitoring Monitoring { get; }

		LevelIn4Step AudiblePatientResponse { get; set; }

		bool MonitorSpeaker { get; set; }

		IGeneralMeasurementSelection MeasurementSelection { get; }

		IMultiSpeakerConfiguration SpeakerConfiguration { get; }

		FrequencyResolution FrequencyResolution { get; set; }

		IFrequencyRanges FrequencyRanges { get; }

		BriteMex.Plugin.EarStates MultispeakerSaveAs { get; set; }

		int Frequency { get; set; }

		/// <summary>
		/// Both are get-only here, while QuickSIN and lip-read settings declare a settable
		/// StimulusLevelArrowKeys.
		/// </summary>
		ArrowKeys StimulusLevelArrowKeys { get; }

		bool ArrowKeysFollowStimulus { get; }

		bool ManualEntry { get; set; }

		bool ShowAmbientNoiseDialog { get; set; }

		bool UsingNoiseReducingEnclosure { get; set; }

		/// <summary>
		/// ManualEntryType and EraType are fully qualified with the Aud200_5 namespace to pick
		/// those types by name.
		/// </summary>
		Audiometers Audiometer { get; set; }
		BriteMex.Data.Audiogram.Aud200_5.ManualEntryType ManualEntryType { get; set; }

		BriteMex.Data.Audiogram.Aud200_5.ERAType EraType { get; set; }

		bool TurnOffMaskingWhenChangingEar { get; set; }
		bool ResetLevelOnTransducerChange { get; set; }

		IWarbleDefinition Warble { get; }

		IPulsedDefinition PulsedDetailed { get; }
	}

	/// <summary>
	/// Off and on times as short values. The unit is not stated by the interface.
	/// </summary>
	public interface IPulsedDefinition
	{
		short DurationOffTime { get; set; }
		short DurationOnTime { get; set; }
	}

	/// <summary>
	/// One frequency range per transducer kind, five in all.
	/// </summary>
	public interface IFrequencyRanges
	{
		IRange HF_Phone { get; }
		IRange Phone { get; }
		IRange InsertPhone { get; }
		IRange Bone { get; }
		IRange Speaker { get; }
	}

	/// <summary>
	/// MinValue and MaxValue are set independently. Nothing in this interface requires MinValue to
	/// be less than or equal to MaxValue.
	/// </summary>
	public interface IRange
	{
		int MaxValue { get; set; }
		int MinValue { get; set; }
	}

	/// <summary>
	/// Four flags for 750, 1500, 3000 and 6000 Hz. GetEnum and UpdateFromEnum convert them to and
	/// from a single InteroctaveFreqUsages value. GetFrequencies returns them as an int array.
	/// </summary>
	public interface IInteroctaveFrequencies
	{
		bool Use750Hz { get; set; }
		bool Use1500Hz { get; set; }

		bool Use3000Hz { get; set; }
		bool Use6000Hz { get; set; }


		InteroctaveFreqUsages GetEnum();
		void UpdateFromEnum(InteroctaveFreqUsages freqUsages);

		int[] GetFrequencies();
	}

	/// <summary>
	/// Separate shift rules for THR/MCL tests and for UCL tests.
	/// </summary>
	public interface IFrequencyShift
	{
		IFrequencyShiftTestType TestTypeThrMcl { get; }
		IFrequencyShiftTestType TestTypeUcl { get; }
	}

	/// <summary>
	/// Each list is get-only and maps an int key to a read-only bool. There is one list each for
	/// AC, BC and SF.
	/// </summary>
	public interface IFrequencyShiftTestType
	{
		FrequencyShiftOnStore FrequencyShiftOnStore { get; set; }
		LevelShiftOnStore LevelShiftOnStore { get; set; }

		ObjectInterfaceSortedList<int, ReadOnlyValue<Boolean>, IReadOnlyValue<Boolean>> AcFreqList { get; }
		ObjectInterfaceSortedList<int, ReadOnlyValue<Boolean>, IReadOnlyValue<Boolean>> BcFreqList { get; }
		ObjectInterfaceSortedList<int, ReadOnlyValue<Boolean>, IReadOnlyValue<Boolean>> SfFreqList { get; }
	}

	/// <summary>
	/// Five speaker outputs per channel: front left, front right, and sockets 3 to 5.
	/// </summary>
	public interface IMultiSpeakerConfigurationOneChannel
	{
		bool FrontLeft { get; set; }
		bool FrontRight { get; set; }
		bool Socket3 { get; set; }
		bool Socket4 { get; set; }
		bool Socket5 { get; set; }
	}

	/// <summary>
	/// The same five-output choice for channel 1, channel 2 and talk forward.
	/// UseMultiSpeakerConfiguration is the overall switch.
	/// </summary>
	public interface IMultiSpeakerConfiguration : IBaseOptions, ICloneable
	{
		IMultiSpeakerConfigurationOneChannel Channel1 { get; }
		IMultiSpeakerConfigurationOneChannel Channel2 { get; }
		IMultiSpeakerConfigurationOneChannel TalkForward { get; }

		bool UseMultiSpeakerConfiguration { get; set; }
	}

	public interface IMaskingChannel
	{
		Int32 Level { get; set; }
	}

	/// <summary>
	/// The shared Inverse flag that the special-test channel settings build on.
	/// </summary>
	public interface ISpecialTestChannel
	{
		bool Inverse { get; set; }
	}

	/// <summary>
	/// Adds routing, transducer and a StepSize to Inverse. SISI uses it for both channels.
	/// </summary>
	public interface ISpecialTestChannelSettings : ISpecialTestChannel
	{
		RoutingSelection Routing { get; set; }
		TransducerSelection Transducer { get; set; }

		StepSize StepSizeSpecialTest { get; set; }
	}

	/// <summary>
	/// Each channel has its own routing, and TestEarRouting is a separate setting.
	/// </summary>
	public interface ISISIMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		ISpecialTestChannelSettings Channel1 { get; }
		ISpecialTestChannelSettings Channel2 { get; }

		RoutingSelection TestEarRouting { get; set; }
	}

	/// <summary>
	/// SpeechViewMode is get-only, unlike the other speech view options.
	/// </summary>
	public interface ISpeechViewOptions : IBaseViewOptions, IBaseOptions, ICloneable
	{
		string NormDataCurve1 { get; set; }
		string NormDataCurve2 { get; set; }

		bool ShowNormDataRuler { get; set; }

		MeasurementViewMode SpeechViewMode { get; }

		bool ShowToneAudiogram { get; set; }

		bool ShowStenger { get; set; }

		ScorePresentation ScorePresentation { get; set; }

		bool ShowPTA_SII { get; set; }

		SortingOptions RowSorting { get; set; }
	}

	public interface ISpeechMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		AidedCondition AidedCondition { get; set; }
		/// <summary>
		/// Write-only: it has no getter. AidedCondition is the readable property of the same type.
		/// </summary>
		AidedCondition AidedConditionNoNotify { set; }
		SpeechMeasurementType MeasurementType { get; set; }

		ISpeechMeasurementSNR MeasurementSNR { get; }

		ITMChannel Channel1 { get; }
		ITMChannel Channel2 { get; }

		String FileSelection { get; set; }
		SoundSource SoundSourceSelection { get; set; }
		SpeechStimulusSource StimulusInputSourceSelection { get; set; }

		MaskingNoiseType MaskingNoiseType { get; set; }

		ICdSelection CdSelection { get; }

		ScoreCounterMode ScoreCounterMode { get; set; }
		WordCounterMode WordCounterMode { get; set; }
		WordListMode WordListMode { get; set; }

		WordListConfig WordListConfig { get; set; }

		AutoScoreMode AutoScoreMode { get; set; }

		String WordListName { get; set; }

		bool ResetScoreOnIntensityChange { get; set; }

		bool SetLevelToPta { get; set; }

		Int32 TotalWordCount { get; set; }

		Int32 Pause{ get; set; }

		int FixedNumberOfPhonemes { get; set; }

		bool CalculateWordsScore { get; set; }

		bool AlwaysScorePhonemesNumerically { get; set; }

		ArrowKeys StimulusLevelArrowKeys { get; }

		bool FiveUpTenDown { get; set; }

		/// <summary>
		/// PersistedMeasConds can be replaced as a whole. AddSpeechMeasCond adds one IMeasCond, and
		/// RemoveSpeechMeasCond removes by an int speech row id.
		/// </summary>
		PersistedMeasConds SpeechMeasConds { get; set; }
		void AddSpeechMeasCond(IMeasCond mc);

		void RemoveSpeechMeasCond(int speechRowId);

		SpeechPointMethod Method { get; set; }

			short IncrementationLevelFirstWord { get; set; }

		string WordlistIntelligibilityTest { get; set; }
		short AdjustLevelAdaptiveProcedure { get; set; }

		short MinimumRequiredResponses { get; set; }
		short LevelAboveSRT { get; set; }
	}

	/// <summary>
	/// SNR in dB as a short, plus a mode. It is reused by speech and lip-read settings.
	/// </summary>
	public interface ISpeechMeasurementSNR
	{
		short SNRinDB { get; set; }
		SnrMode SnrMode { get; set; }
	}

	public interface ITMChannel
	{
		bool Inverse { get; set; }
		Signal Signal { get; set; }
	}

	/// <summary>
	/// The CD drive and track the speech material is played from.
	/// </summary>
	public interface ICdSelection
	{
		// CD drive letter
		char CurrentCdDrive { get; set; }

		// CD Player Track, from 0
		int CdTrackIndex { get; set; }
	}

	public interface IQuickSINChannel
	{
		bool Inverse { get; set; }
		TransducerSelection Transducer { get; set; }
	}

	/// <summary>
	/// The old-configuration flag is declared as a set/get method pair rather than a property.
	/// AreSpeechAndNoiseSeparated is declared beside the SeparateSpeechAndNoise property.
	/// </summary>
	public interface IQuickSINMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		String FileSelection { get; set; }

		bool SeparateSpeechAndNoise { get; set; }

		bool ContPlayback { get; set; }

		ArrowKeys StimulusLevelArrowKeys { get; set; }

		IQuickSINChannel Channel1 { get; }
		IQuickSINChannel Channel2 { get; }

		QuickSinSentenceSettings QuickSinSentenceSettings { get; set; }

		void SetIsOldQuickSinConfiguration(Boolean value);
		Boolean IsOldQuickSinConfiguration();

		Boolean AreSpeechAndNoiseSeparated();

		QuickSinTestType SelectedTestType { get; set; }

		/// <summary>
		/// Its type is TransducerGroupNoBC, not the TransducerGroup used for the general stimulus
		/// channel.
		/// </summary>
		TransducerGroupNoBC TransducerGroup { get; set; }
	}


	public interface ILipReadChannel
	{
		bool Inverse { get; set; }
		TransducerSelection Transducer { get; set; }
	}

	/// <summary>
	/// Chooses lip-read material by name and list number, with per-channel transducer and inverse,
	/// and its own SNR settings.
	/// </summary>
	public interface ILipReadMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		ArrowKeys StimulusLevelArrowKeys { get; set; }

		int SelectedList { get; set; }

		String SelectedMaterial { get; set; }

		ILipReadChannel Channel1 { get; }
		ILipReadChannel Channel2 { get; }

		ISpeechMeasurementSNR MeasurementSNR { get; }
	}
}
