/*
 * Translates between the device's measurement-settings records and the plugin's own values.
 * NewValue* methods check whether a field in a delta settings object holds a value, and the
 * matching GetValue* methods then read and convert it. Most getters read a nullable's Value
 * directly, so callers should test with NewValue* first. SetDevice* methods write converted values
 * into a full MeasurementSettings, sometimes also filling dependent fields such as masking output,
 * source levels or present type from the configuration and the active test mode. Unit helpers
 * convert integers, step and modulation enums and four-step levels to and from shorts scaled by
 * ten.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.Diagnostics;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Aud.Logic
{
	/// <summary>
	/// Reading methods take interfaces and writing methods take the concrete MeasurementSettings.
	/// Reading from delta objects lets a caller act only on the fields whose NewValue check reports
	/// a value.
	/// </summary>
	public static class MeasurementSettingsHelper
	{
		/// <summary>
		/// A value in either condition slot counts, so a change stored only in Condition2 still
		/// reports new, and GetValueAidedCondition then reads that slot.
		/// </summary>
		public static bool NewValueAidedCondition(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.Condition1) || NewValue(measSettings.MeasCond.Condition2);
		}

		/// <summary>
		/// Prefers Condition1 when it passes NewValue and otherwise reads Condition2.Value, which
		/// throws if that slot is also empty, so call this only after NewValueAidedCondition
		/// returns true.
		/// </summary>
		public static AidedCondition GetValueAidedCondition(this IDeltaMeasurementSettings measSettings)
		{
			if (NewValue(measSettings.MeasCond.Condition1))
				return measSettings.MeasCond.Condition1.Value.AidedConditionFromTHICondition();
			return measSettings.MeasCond.Condition2.Value.AidedConditionFromTHICondition();
		}

		/// <summary>
		/// Reads the full settings rather than a delta and uses only Condition1.
		/// SetDeviceAidedConditionChanged keeps both slots equal, so after a write through this
		/// helper either slot would give the same answer.
		/// </summary>
		public static AidedConditionSimple GetValueAidedConditionSimple(IMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.Condition1.AidedConditionFromTHICondition().GetAidedSimple();
		}

		/// <summary>
		/// Any channel other than One or Two reports no change, and GetValueContinuous likewise
		/// yields false for it.
		/// </summary>
		public static bool NewValueContinuous(this IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.Channel1Reverse);
			if (channel == Channel.Two)
				return NewValue(measSettings.Channel2Reverse);
			return false;
		}

		/// <summary>
		/// Reads the Channel1Reverse and Channel2Reverse flags, the same fields that IsMaskingOn
		/// reads and SetDeviceContinuousChanged writes. The nullable Value throws when the chosen
		/// flag is absent.
		/// </summary>
		public static bool GetValueContinuous(this IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measSettings.Channel1Reverse.Value;
			if (channel == Channel.Two)
				return measSettings.Channel2Reverse.Value;
			return false;
		}

		/// <summary>
		/// Unlike GetValueContinuous, every channel other than One maps to Channel2Reverse here, so
		/// an unexpected channel reads the second flag instead of returning false.
		/// </summary>
		public static bool IsMaskingOn(this IMeasurementSettings ms, Channel channel)
		{
			if (channel != Channel.One)
				return ms.Channel2Reverse;
			return ms.Channel1Reverse;
		}

		public static bool NewValueBoneConductor(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.BoneConductorSelection);
		}

		public static BoneConductorSelection GetValueBoneConductor(this IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.BoneConductorSelection.Value;
		}

		public static bool NewValueInsertPhone(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.InsertPhoneSelection);
		}

		public static InsertPhoneSelection GetValueInsertPhone(this IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.InsertPhoneSelection.Value;
		}

		public static bool NewValuePatientResponder(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.PatientResponderSelection);
		}

		public static PatientResponderSelection GetValuePatientResponder(this IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.PatientResponderSelection.Value;
		}

		/// <summary>
		/// A value in either frequency slot counts, because SetDeviceFrequencyChanged writes both
		/// together.
		/// </summary>
		public static bool NewValueFrequency(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.TonePoint.Freq1) || NewValue(measSettings.TonePoint.Freq2);
		}

		/// <summary>
		/// Freq1 wins when present. FromTHertz returns the short unchanged, so a stored 1000 comes
		/// back as 1000.
		/// </summary>
		public static int GetValueFrequency(this IDeltaMeasurementSettings measSettings)
		{
			if (NewValue(measSettings.TonePoint.Freq1))
				return FromTHertz(measSettings.TonePoint.Freq1.Value);
			return FromTHertz(measSettings.TonePoint.Freq2.Value);
		}

		public static bool NewValueFrequencyResolution(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.FrequencyResolution);
		}

		public static FrequencyResolution GetValueFrequencyResolution(this IDeltaMeasurementSettings measSettings)
		{
			return measSettings.FrequencyResolution.Value;
		}

		public static bool NewValueAllowStim(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.AllowToneStimulation);
		}

		public static bool GetValueAllowStim(this IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.AllowToneStimulation.Value;
		}

		/// <summary>
		/// Only Desktop selects the table level; every other selection, not just Headset, falls
		/// through to the headset level.
		/// </summary>
		public static bool NewValueMicrophoneSensitivity(IDeltaMeasurementSettings measSettings, MicrophoneSelection ms)
		{
			if (ms == MicrophoneSelection.Desktop)
				return NewValue(measSettings.InterCom.MicLevelTable);
			return NewValue(measSettings.InterCom.MicLevelHeadset);
		}

		/// <summary>
		/// Returns the stored level divided by ten with integer truncation toward zero, so 255
		/// gives 25 and -15 gives -1.
		/// </summary>
		public static int GetValueMicrophoneSensitivity(IDeltaMeasurementSettings measSettings, MicrophoneSelection ms)
		{
			if (ms == MicrophoneSelection.Desktop)
				return measSettings.InterCom.MicLevelTable.Value.FromdB10_toInt();
			return measSettings.InterCom.MicLevelHeadset.Value.FromdB10_toInt();
		}

		public static bool NewValueMicrophoneSelection(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.MicrophoneSelection);
		}

		public static MicrophoneSelection GetValueMicrophoneSelection(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.MicrophoneSelection.Value;
		}

		/// <summary>
		/// The monitor on/off and monitor level accessors below share one pattern: channels One and
		/// Two map to the numbered field, and any other channel reports no change and reads as
		/// false or zero.
		/// </summary>
		public static bool NewValueMonitorOnChannel(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.InterCom.MonitorOn1);
			if (channel == Channel.Two)
				return NewValue(measSettings.InterCom.MonitorOn2);
			return false;
		}

		public static bool GetValueMonitorOnChannel(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measSettings.InterCom.MonitorOn1.Value;
			if (channel == Channel.Two)
				return measSettings.InterCom.MonitorOn2.Value;
			return false;
		}

		public static bool NewValueMonitorChannel(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.InterCom.MonitorLevel1);
			if (channel == Channel.Two)
				return NewValue(measSettings.InterCom.MonitorLevel2);
			return false;
		}

		/// <summary>
		/// A stored 120 for channel Two comes back as 12; SetDeviceMonitorChannelChanged stores the
		/// level times ten, so the two round-trip for whole numbers.
		/// </summary>
		public static int GetValueMonitorChannel(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measSettings.InterCom.MonitorLevel1.Value.FromdB10_toInt();
			if (channel == Channel.Two)
				return measSettings.InterCom.MonitorLevel2.Value.FromdB10_toInt();
			return 0;
		}

		public static bool NewValueTalkbackOn(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.TalkbackOn);
		}

		public static bool GetValueTalkbackOn(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.TalkbackOn.Value;
		}

		/// <summary>
		/// Talk levels, like monitor levels, are stored times ten by their setters and read back
		/// divided by ten.
		/// </summary>
		public static bool NewValueTalkback(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.TalkbackLevel);
		}

		public static int GetValueTalkback(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.TalkbackLevel.Value.FromdB10_toInt();
		}

		public static bool NewValueTalkForwardOn(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.TalkForwardOn);
		}

		public static bool GetValueTalkForwardOn(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.TalkForwardOn.Value;
		}

		public static bool NewValueTalkForward(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.TalkForwardLevel);
		}

		public static int GetValueTalkForward(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.TalkForwardLevel.Value.FromdB10_toInt();
		}

		public static bool NewValueTalkToAssistant(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.TalkToAssistantOn);
		}

		public static bool GetValueTalkToAssistant(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.TalkToAssistantOn.Value;
		}

		/// <summary>
		/// Reads the same MicLevelHeadset field that NewValueMicrophoneSensitivity uses for a
		/// non-Desktop selection, so both paths see the same change.
		/// </summary>
		public static bool NewValueHeadsetMicrophone(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.MicLevelHeadset);
		}

		public static int GetValueHeadsetMicrophone(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.MicLevelHeadset.Value.FromdB10_toInt();
		}

		public static bool NewValueDesktopMicrophone(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.MicLevelTable);
		}

		public static int GetValueDesktopMicrophone(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.MicLevelTable.Value.FromdB10_toInt();
		}

		/// <summary>
		/// Unlike microphone levels, line-in levels are returned as stored, without dividing by
		/// ten; SetDeviceSourceAChanged also writes them unscaled.
		/// </summary>
		public static bool NewValueSourceA(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.LineInLevelA);
		}

		public static int GetValueSourceA(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.LineInLevelA.Value;
		}

		public static bool NewValueSourceB(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.LineInLevelB);
		}

		public static int GetValueSourceB(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.LineInLevelB.Value;
		}

		public static bool NewValuePatientResponseSignal(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.PatientResponseSignalLevel);
		}

		/// <summary>
		/// Maps the stored short onto four steps between the bounds -20 and 12, both scaled by ten.
		/// For example, 0 falls between -94 and 12 and yields Medium, and 50 yields Loud.
		/// SetDevicePatientResponseSignalChanged uses the same bounds, so all four steps
		/// round-trip.
		/// </summary>
		public static LevelIn4Step GetValuePatientResponseSignal(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.PatientResponseSignalLevel.Value.Db10ToFourStep(-20, 12);
		}

		public static bool NewValueMonitorSpeaker(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.InterCom.MonitorOn);
		}

		public static bool GetValueMonitorSpeaker(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.InterCom.MonitorOn.Value;
		}

		public static bool NewValueResetScoreOnIntensityChange(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.ResetScoreOnIntensityChange);
		}

		/// <summary>
		/// The explicit cast of the nullable throws InvalidOperationException when no value is set,
		/// so pair this with NewValueResetScoreOnIntensityChange.
		/// </summary>
		public static bool GetValueResetScoreOnIntensityChange(IDeltaMeasurementSettings measSettings)
		{
			return (bool)measSettings.ResetScoreOnIntensityChange;
		}

		/// <summary>
		/// Its getter is named GetValueWordCounterMode, and NewValueWordCounterMode further down
		/// tests the same field.
		/// </summary>
		public static bool NewValueSpeechCounterResetMode(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.WordCounterMode);
		}

		public static WordCounterMode GetValueWordCounterMode(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.WordCounterMode.Value;
		}

		public static bool NewValueSpeechListResetMode(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.WordListMode);
		}

		public static WordListMode GetValueWordListMode(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.WordListMode.Value;
		}

		public static bool NewValueUsingWordLists(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.UsingWordLists);
		}

		public static bool GetValueUsingWordLists(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.UsingWordLists.Value;
		}

		public static bool NewValueWordListPlayMode(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.WordListPlayMode);
		}

		public static WordListPlayMode GetValueWordListPlayMode(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.WordListPlayMode.Value;
		}

		/// <summary>
		/// Combines the full settings' current UsingWordLists flag with a change in either
		/// channel's signal type from the delta, so a signal switch is reported only while word
		/// lists are in use.
		/// </summary>
		public static bool NewValueWordListForLiveVoice(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaSettings)
		{
			return measSettings.UsingWordLists
				&& (NewValue(deltaSettings.MeasCond.SignalType1)
				|| NewValue(deltaSettings.MeasCond.SignalType2));
		}

		/// <summary>
		/// True only while word lists are in use and neither channel plays a sound file or a left
		/// stream. For example, SignalType2 set to soundFile makes the result false.
		/// </summary>
		public static bool GetValueWordListForLiveVoice(IMeasurementSettings measSettings)
		{
			return measSettings.UsingWordLists
				&& measSettings.MeasCond.SignalType1 != TSignalType.soundFile
				&& measSettings.MeasCond.SignalType1 != TSignalType.streaming_Left
				&& measSettings.MeasCond.SignalType2 != TSignalType.soundFile
				&& measSettings.MeasCond.SignalType2 != TSignalType.streaming_Left;
		}

		/// <summary>
		/// Exactly the negation of the signal-type part of GetValueWordListForLiveVoice: any
		/// channel using soundFile or streaming_Left makes it true.
		/// </summary>
		public static bool GetValueCanStreamAudio(IMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.SignalType1 == TSignalType.soundFile
				|| measSettings.MeasCond.SignalType1 == TSignalType.streaming_Left
				|| measSettings.MeasCond.SignalType2 == TSignalType.soundFile
				|| measSettings.MeasCond.SignalType2 == TSignalType.streaming_Left;
		}

		public static bool NewValuePlayState(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.PlayState);
		}

		public static MeasurementState GetValuePlayState(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.PlayState.Value;
		}

		public static bool NewValueWordListName(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.WordListName);
		}

		/// <summary>
		/// Returns the string as stored, which may be null; NewValueWordListName tells null apart
		/// from any set string.
		/// </summary>
		public static string GetValueWordListName(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.WordListName;
		}

		public static bool NewValueTestMode(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.TestMode);
		}

		public static AudiometerTestMode GetValueTestMode(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.TestMode.Value;
		}

		public static bool NewValueMLDPresentationMode(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MldPoint.MldPresentationMode);
		}

		public static MldPresentationMode GetValueMLDPresentationMode(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MldPoint.MldPresentationMode.Value;
		}

		public static bool NewValueCurrentWordCount(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.CurrentWordCount);
		}

		public static short GetValueCurrentWordCount(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.CurrentWordCount.Value;
		}

		public static bool NewValueToneIntensity(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.TonePoint.Intensity1);
			if (channel == Channel.Two)
				return NewValue(measSettings.TonePoint.Intensity2);
			return false;
		}

		/// <summary>
		/// Each intensity getter returns the stored short divided by ten with truncation.
		/// SetDeviceLevelChanged stores the level times ten, so a level of 35 written there reads
		/// back as 35.
		/// </summary>
		public static int GetValueToneIntensity(IDeltaMeasurementSettings measuSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measuSettings.TonePoint.Intensity1.Value.FromdB10_toInt();
			if (channel == Channel.Two)
				return measuSettings.TonePoint.Intensity2.Value.FromdB10_toInt();
			return 0;
		}

		public static bool NewValueSpeechIntensity(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.SpeechPoint.Intensity1);
			if (channel == Channel.Two)
				return NewValue(measSettings.SpeechPoint.Intensity2);
			return false;
		}

		public static int GetValueSpeechIntensity(IDeltaMeasurementSettings measuSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measuSettings.SpeechPoint.Intensity1.Value.FromdB10_toInt();
			if (channel == Channel.Two)
				return measuSettings.SpeechPoint.Intensity2.Value.FromdB10_toInt();
			return 0;
		}

		public static bool NewValueSisiIntensity(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.SisiPoint.Intensity1);
			if (channel == Channel.Two)
				return NewValue(measSettings.SisiPoint.Intensity2);
			return false;
		}

		public static int GetValueSisiIntensity(IDeltaMeasurementSettings measuSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measuSettings.SisiPoint.Intensity1.Value.FromdB10_toInt();
			if (channel == Channel.Two)
				return measuSettings.SisiPoint.Intensity2.Value.FromdB10_toInt();
			return 0;
		}

		public static bool NewValueDliIntensity(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.DLIPoint.Intensity1);
			if (channel == Channel.Two)
				return NewValue(measSettings.DLIPoint.Intensity2);
			return false;
		}

		public static int GetValueDliIntensity(IDeltaMeasurementSettings measuSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measuSettings.DLIPoint.Intensity1.Value.FromdB10_toInt();
			if (channel == Channel.Two)
				return measuSettings.DLIPoint.Intensity2.Value.FromdB10_toInt();
			return 0;
		}

		/// <summary>
		/// Reads the same TonePoint intensities as NewValueToneIntensity, so a tone level change
		/// also reports as an ABLB change.
		/// </summary>
		public static bool NewValueAblbIntensity(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.TonePoint.Intensity1);
			if (channel == Channel.Two)
				return NewValue(measSettings.TonePoint.Intensity2);
			return false;
		}

		public static int GetValueAblbIntensity(IDeltaMeasurementSettings measuSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measuSettings.TonePoint.Intensity1.Value.FromdB10_toInt();
			if (channel == Channel.Two)
				return measuSettings.TonePoint.Intensity2.Value.FromdB10_toInt();
			return 0;
		}

		public static bool NewValueMldIntensity(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.MldPoint.Intensity1);
			if (channel == Channel.Two)
				return NewValue(measSettings.MldPoint.Intensity2);
			return false;
		}

		public static int GetValueMldIntensity(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measSettings.MldPoint.Intensity1.Value.FromdB10_toInt();
			if (channel == Channel.Two)
				return measSettings.MldPoint.Intensity2.Value.FromdB10_toInt();
			return 0;
		}

		public static bool NewValueToneMeasurementType(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.ToneMeasurementType);
		}

		public static ToneMeasurementType GetValueToneMeasurementType(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.ToneMeasurementType.Value;
		}

		public static bool NewValueSpeechMeasurementType(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.SpeechMeasurementType);
		}

		public static SpeechMeasurementType GetValueSpeechMeasurementType(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.SpeechMeasurementType.Value;
		}

		/// <summary>
		/// The SNR value is returned as stored, without the tenfold scaling used for levels.
		/// </summary>
		public static bool NewValueSpeechMeasurementSNRinDB(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.SpeechMeasurementSNRinDB);
		}

		public static short GetValueSpeechMeasurementSNRinDB(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.SpeechMeasurementSNRinDB.Value;
		}

		public static bool NewValueSpeechMeasurementSnrMode(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.SpeechMeasurementSnrMode);
		}

		public static SnrMode GetValueSpeechMeasurementSnrMode(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.SpeechMeasurementSnrMode.Value;
		}

		public static bool NewValueSeparateSpeechAndNoise(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.SeparateSpeechAndNoise);
		}

		public static bool GetValueSeparateSpeechAndNoise(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.SeparateSpeechAndNoise.Value;
		}

		public static bool NewValueContPlayback(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.ContPlayback);
		}

		public static bool GetValueContPlayback(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.ContPlayback.Value;
		}

		/// <summary>
		/// Only AUXParm1 is tested. SetDeviceAuxParmsChanged and
		/// SetDeviceSpeechMeasurementTypeChanged write both AUX slots to the same value.
		/// </summary>
		public static bool NewValueAuxParms(IDeltaMeasurementSettings measSettings)
		{
			AssertSameAuxParms(measSettings);
			return NewValue(measSettings.MeasCond.AUXParm1);
		}

		public static TAUXParm GetValueAuxParms(IDeltaMeasurementSettings measSettings)
		{
			AssertSameAuxParms(measSettings);
			return measSettings.MeasCond.AUXParm1.Value;
		}

		private static void AssertSameAuxParms(IDeltaMeasurementSettings measSettings)
		{
		}

		public static bool NewValueSoundSourceSelection(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.SoundSourceSelection);
		}

		public static SoundSource GetValueSoundSourceSelection(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.SoundSourceSelection.Value;
		}

		/// <summary>
		/// Returns false when the delta carries no measurement condition, before either present
		/// type is touched; otherwise a change on either channel counts.
		/// </summary>
		public static bool NewValuePulsed(IDeltaMeasurementSettings measSettings)
		{
			if (measSettings.MeasCond == null)
				return false;
			return NewValue(measSettings.MeasCond.PresentType1)
				|| NewValue(measSettings.MeasCond.PresentType2);
		}

		/// <summary>
		/// Reports pulsed when either channel's present type is pres_Pulsed. Comparing an absent
		/// nullable with == gives false, so no exception is raised here.
		/// </summary>
		public static bool GetValuePulsed(IDeltaMeasurementSettings measSettings)
		{
			if (measSettings.MeasCond.PresentType1 == TPresentType.pres_Pulsed)
				return true;
			if (measSettings.MeasCond.PresentType2 == TPresentType.pres_Pulsed)
				return true;
			return false;
		}

		/// <summary>
		/// Pulse durations are returned as stored shorts without scaling; the setters copy them
		/// from the configuration.
		/// </summary>
		public static bool NewValuePulsedDurationOnTime(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.PulseOnDuration);
		}

		public static short GetValuePulsedDurationOnTime(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.PulseOnDuration.Value;
		}

		public static bool NewValuePulsedDurationOffTime(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.PulseOffDuration);
		}

		public static short GetValuePulsedDurationOffTime(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.PulseOffDuration.Value;
		}

		/// <summary>
		/// Keys on the signal output, because the getter derives the routing from that output
		/// through GetRouting.
		/// </summary>
		public static bool NewValueRouting(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.MeasCond.SignalOutput1);
			if (channel == Channel.Two)
				return NewValue(measSettings.MeasCond.SignalOutput2);
			return false;
		}

		/// <summary>
		/// Channels other than One and Two fall back to Diotic, here and in the full-settings
		/// overload below.
		/// </summary>
		public static RoutingSelection GetValueRouting(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measSettings.MeasCond.SignalOutput1.Value.GetRouting();
			if (channel == Channel.Two)
				return measSettings.MeasCond.SignalOutput2.Value.GetRouting();
			return RoutingSelection.Diotic;
		}

		public static RoutingSelection GetValueRouting(IMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measSettings.MeasCond.SignalOutput1.GetRouting();
			if (channel == Channel.Two)
				return measSettings.MeasCond.SignalOutput2.GetRouting();
			return RoutingSelection.Diotic;
		}

		/// <summary>
		/// Step sizes are stored as shorts scaled by ten. ToStepSize maps 10, 20 and 50 and turns
		/// any other stored value into StepSize.One, so a stored 30 reads as One.
		/// </summary>
		public static bool NewValueStepSize(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.LevelStep);
		}

		public static StepSize GetValueStepSize(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.LevelStep.Value.ToStepSize();
		}

		/// <summary>
		/// Casts the interface to the concrete MeasurementSettings to reach SpeechPoint.Method, so
		/// passing any other implementation throws InvalidCastException.
		/// </summary>
		public static bool NewValueSrtMethod(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(((MeasurementSettings)measSettings).SpeechPoint.Method);
		}

		public static SpeechPointMethod GetValueSrtMethod(IDeltaMeasurementSettings measSettings)
		{
			return ((MeasurementSettings)measSettings).SpeechPoint.Method.Value;
		}

		public static bool NewValueStepSizeABLB(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.LevelStepABLB);
		}

		public static StepSize GetValueStepSizeABLB(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.LevelStepABLB.Value.ToStepSize();
		}

		/// <summary>
		/// SISI keeps its step in the modulation size field, which
		/// SetDeviceStepSizeSpecialTestChanged writes for SISI; a stored 20 reads as StepSize.Two.
		/// </summary>
		public static bool NewValueStepSizeSiSi(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.SisiPoint.ModSize);
		}

		public static StepSize GetValueStepSizeSiSi(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.SisiPoint.ModSize.Value.ToStepSize();
		}

		/// <summary>
		/// DLI modulation is mapped by ToDLIModSize, where values with no matching member become
		/// TEN.
		/// </summary>
		public static bool NewValueModSizeDLI(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.DLIPoint.ModSize);
		}

		public static DLIModSize GetValueModSizeDLI(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.DLIPoint.ModSize.Value.ToDLIModSize();
		}

		public static bool NewValueStepSizeMLD(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.LevelStepMLD);
		}

		public static StepSize GetValueStepSizeMLD(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.LevelStepMLD.Value.ToStepSize();
		}

		public static bool NewValueStimLock(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.StimLock);
		}

		public static bool GetValueStimLock(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.StimLock.Value;
		}

		public static bool NewValueStimulusDuration(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.StimulusDuration);
		}

		public static StimulusDurationEnum GetValueStimulusDuration(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.StimulusDuration.Value;
		}

		public static bool NewValueStoreSeparateMaskedAndUnmaskedThresholds(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.StoreSeparateNonMaskingCurves);
		}

		/// <summary>
		/// Here and in the methods below, explicit casts of nullable booleans throw when the field
		/// is unset, so call the matching NewValue method first.
		/// </summary>
		public static bool GetValueStoreSeparateMaskedAndUnmaskedThresholds(this IDeltaMeasurementSettings measSettings)
		{
			return (bool)measSettings.MeasCond.StoreSeparateNonMaskingCurves;
		}

		public static bool NewValueTurnMaskingOffOnStore(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.TurnMaskingOffOnStore);
		}

		public static bool GetValueTurnMaskingOffOnStore(this IDeltaMeasurementSettings measSettings)
		{
			return (bool)measSettings.MeasCond.TurnMaskingOffOnStore;
		}

		public static bool NewValueResetLevelOnTransducerChange(this IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.ResetLevelOnTransducerChange);
		}

		public static bool GetValueResetLevelOnTransducerChange(this IDeltaMeasurementSettings measSettings)
		{
			return (bool)measSettings.MeasCond.ResetLevelOnTransducerChange;
		}

		public static bool NewValuBSAMode(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.BSAMode);
		}

		public static bool GetValueBSAMode(IDeltaMeasurementSettings measSettings)
		{
			return (bool)measSettings.MeasCond.BSAMode;
		}

		/// <summary>
		/// Returns false when the delta carries no measurement condition. Otherwise a new signal
		/// type or a new input channel number for the channel counts, because GetValueSignal
		/// combines both.
		/// </summary>
		public static bool NewValueSignal(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (measSettings.MeasCond == null)
				return false;
			if (channel == Channel.One)
				return NewValue(measSettings.MeasCond.SignalType1)
					|| NewValue(measSettings.MeasCond.InputChannelNo1);
			if (channel == Channel.Two)
				return NewValue(measSettings.MeasCond.SignalType2)
					|| NewValue(measSettings.MeasCond.InputChannelNo2);
			return false;
		}

		/// <summary>
		/// Builds the plugin signal from the channel's signal type together with its input channel
		/// number; channels other than One and Two give Signal.Unknown.
		/// </summary>
		public static Signal GetValueSignal(IMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measSettings.MeasCond.SignalType1.GetSignal(measSettings.MeasCond.InputChannelNo1);
			if (channel == Channel.Two)
				return measSettings.MeasCond.SignalType2.GetSignal(measSettings.MeasCond.InputChannelNo2);
			return Signal.Unknown;
		}

		public static bool NewValueInputChannelNo(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (measSettings.MeasCond == null)
				return false;
			if (channel == Channel.One)
				return NewValue(measSettings.MeasCond.InputChannelNo1);
			if (channel == Channel.Two)
				return NewValue(measSettings.MeasCond.InputChannelNo2);
			return false;
		}

		/// <summary>
		/// Reads both channels and matches the pair against a fixed table, and
		/// SetDeviceSparcSignalChanged holds the inverse table. Any pair not listed, such as Noise
		/// with File, falls through to the last return.
		/// </summary>
		public static SparcSpeechSignal GetValueSparcSignal(IMeasurementSettings measSettings)
		{
			var signal1 = GetValueSignal(measSettings, Channel.One);
			var signal2 = GetValueSignal(measSettings, Channel.Two);
			if (signal1 == Signal.Microphone && signal2 == Signal.File) return SparcSpeechSignal.Microphone_File;
			if (signal1 == Signal.Line && signal2 == Signal.File) return SparcSpeechSignal.Multichannel;
			if (signal1 == Signal.Microphone && signal2 == Signal.Microphone) return SparcSpeechSignal.LeftRight_Diotic_Microphone;
			if (signal1 == Signal.Microphone && signal2 == Signal.Line) return SparcSpeechSignal.Microphone_Multichannel;
			if (signal1 == Signal.Line && signal2 == Signal.Microphone) return SparcSpeechSignal.Multichannel_Microphone;
			if (signal1 == Signal.Line && signal2 == Signal.Line) return SparcSpeechSignal.LeftRight_Diotic_Multichannel;
			// Noise on both channels reports the noise pair; SetDeviceSparcSignalChanged maps
			// Noise_Noise back to noise.
			if (signal1 == Signal.Noise && signal2 == Signal.Noise) return SparcSpeechSignal.Noise_Noise;
			// The default branch of SetDeviceSparcSignalChanged writes Noise and File, so writing
			// an unknown value and reading it back yields this result.
			return SparcSpeechSignal.LeftRight_Diotic_File;
		}

		public static bool NewValueTotalWordCount(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.TotalWordCount);
		}

		public static int GetValueTotalWordCount(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.TotalWordCount.Value;
		}

		/// <summary>
		/// A change in either the transducer type or the signal output counts, although
		/// GetValueTransducer derives its answer from the signal output alone.
		/// </summary>
		public static bool NewValueTransducer(IDeltaMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return NewValue(measSettings.MeasCond.TransType1) || NewValue(measSettings.MeasCond.SignalOutput1);
			if (channel == Channel.Two)
				return NewValue(measSettings.MeasCond.TransType2) || NewValue(measSettings.MeasCond.SignalOutput2);
			return false;
		}

		/// <summary>
		/// Channels other than One and Two report SoundField.
		/// </summary>
		public static TransducerSelection GetValueTransducer(IMeasurementSettings measSettings, Channel channel)
		{
			if (channel == Channel.One)
				return measSettings.MeasCond.SignalOutput1.GetTransducer();
			if (channel == Channel.Two)
				return measSettings.MeasCond.SignalOutput2.GetTransducer();
			return TransducerSelection.SoundField;
		}

		/// <summary>
		/// Uses the transducer found for the channel, so an unknown channel falls into SoundField's
		/// group.
		/// </summary>
		public static TransducerGroup GetValueTransducerGroup(IMeasurementSettings measSettings, Channel channel)
		{
			return GetValueTransducer(measSettings, channel).GetTransducerGroupFrom();
		}

		/// <summary>
		/// Tracking is stored in LevelLock, and the getter's cast throws when it is unset.
		/// </summary>
		public static bool NewValueTracking(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.LevelLock);
		}

		public static bool GetValueTracking(IDeltaMeasurementSettings measSettings)
		{
			return (bool)measSettings.LevelLock;
		}

		public static bool NewValueMultiSpeakerSaveAs(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.MultiSpeakerSaveAs);
		}

		public static EarStates GetValueMultiSpeakerSaveAs(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.MultiSpeakerSaveAs.Value;
		}

		public static bool NewValueUseMultiSpeaker(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.UseMultiSpeaker);
		}

		public static bool GetValueUseMultiSpeaker(IDeltaMeasurementSettings measSettings)
		{
			return (bool)measSettings.MeasCond.UseMultiSpeaker;
		}

		/// <summary>
		/// Only One, Two and TalkForward are accepted. Any other virtual channel throws
		/// ArgumentOutOfRangeException rather than returning false.
		/// </summary>
		public static bool NewValueSpeakerConfiguration(IDeltaMeasurementSettings measSettings, VirtualChannel channel)
		{
			if (channel == VirtualChannel.One)
				return NewValue(measSettings.MeasCond.SpeakerSelection1);
			if (channel == VirtualChannel.Two)
				return NewValue(measSettings.MeasCond.SpeakerSelection2);
			if (channel == VirtualChannel.TalkForward)
				return NewValue(measSettings.MeasCond.SpeakerSelectionTalkOver);
			throw new ArgumentOutOfRangeException("channel", "Must be Ch1, Ch2 or TalkForward");
		}

		public static SpeakerSelection GetValueSpeakerConfiguration(IDeltaMeasurementSettings measSettings, VirtualChannel channel)
		{
			if (channel == VirtualChannel.One)
				return measSettings.MeasCond.SpeakerSelection1.Value;
			if (channel == VirtualChannel.Two)
				return measSettings.MeasCond.SpeakerSelection2.Value;
			if (channel == VirtualChannel.TalkForward)
				return measSettings.MeasCond.SpeakerSelectionTalkOver.Value;
			throw new ArgumentOutOfRangeException("channel", "Must be Ch1, Ch2 or TalkForward");
		}

		public static bool NewValueSpeakerConfigurationChannel1(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.SpeakerSelection1);
		}

		public static SpeakerSelection GetValueSpeakerConfigurationChannel1(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.SpeakerSelection1.Value;
		}

		public static bool NewValueSpeakerConfigurationChannel2(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.SpeakerSelection2);
		}

		public static SpeakerSelection GetValueSpeakerConfigurationChannel2(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.SpeakerSelection2.Value;
		}

		public static bool NewValueSpeakerConfigurationTalkForward(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.SpeakerSelectionTalkOver);
		}

		public static SpeakerSelection GetValueSpeakerConfigurationTalkForward(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.SpeakerSelectionTalkOver.Value;
		}

		public static bool NewValueSoundFileSelection(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.MeasCond.FileSelection);
		}

		public static string GetValueSoundFileSelection(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.MeasCond.FileSelection;
		}

		/// <summary>
		/// The CD fields live in StreamingCond rather than MeasCond.
		/// </summary>
		public static bool NewValueCdDrive(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.StreamingCond.CdDrive);
		}

		public static char GetValueCdDrive(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.StreamingCond.CdDrive.Value;
		}

		public static bool NewValueCdTrackIndex(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.StreamingCond.CdTrackIndex);
		}

		public static int GetValueCdTrackIndex(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.StreamingCond.CdTrackIndex.Value;
		}

		public static bool NewValueCdIsPresented(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.StreamingCond.CdIsPresented);
		}

		public static bool GetValueCdIsPresented(IDeltaMeasurementSettings measSettings)
		{
			return measSettings.StreamingCond.CdIsPresented.Value;
		}

		/// <summary>
		/// Tests the same WordCounterMode field as NewValueSpeechCounterResetMode.
		/// </summary>
		public static bool NewValueWordCounterMode(IDeltaMeasurementSettings measSettings)
		{
			return NewValue(measSettings.WordCounterMode);
		}

		public static bool NewValueLsMethod(IDeltaMeasurementSettings deltaMs)
		{
			return NewValue(deltaMs.MeasCond.LsMethod);
		}

		/// <summary>
		/// A null nullable means no new value. A present value still counts as absent when the low
		/// 16 bits of its hash code, read as a signed short, equal -32767, the same number
		/// FromInt_toDB10 passes through unscaled. For short values and int-backed enums the
		/// framework hash carries the value itself in its low half, so a stored -32767 reports
		/// false while 0 or 120 report true.
		/// </summary>
		public static bool NewValue<T>(T? value) where T : struct
		{
			if (value == null) return false;
			var hashCode = value.Value.GetHashCode();
			var lower16bits = (short)(hashCode & 0x0000ffff);
			var reallyNull = lower16bits == -32767;
			return !reallyNull;
		}

		/// <summary>
		/// For strings only null counts as absent; any non-null string reports new, whatever it
		/// contains.
		/// </summary>
		public static bool NewValue(string value)
		{
			return value != null;
		}

		/// <summary>
		/// Multiplies by ten and narrows to 16 bits, so 35 becomes 350. Inputs beyond 3276 in
		/// either direction wrap, because the cast keeps only the low bits.
		/// </summary>
		public static short TdB10(this int dB)
		{
			return (short)(dB*10);
		}

		/// <summary>
		/// Splits the span between min and max, both scaled by ten, into three equal integer steps
		/// and returns the lower edge of the chosen step. With min -20 and max 12 the span is |120
		/// - (-200)| = 320 and the step is 106, giving Soft -200, Medium -94, Loud 12 and TooLoud
		/// 120.
		/// </summary>
		public static short FourStepToDb10(this LevelIn4Step val, short min, short max)
		{
			var dB = (short)(10 * (max) - (10 * min));
			dB = Math.Abs(dB);
			dB = (short)(dB / 3);

			switch (val)
			{
				case LevelIn4Step.Soft:	return (short)(10 * min);
				case LevelIn4Step.Medium: return (short)(10 * min + dB);
				case LevelIn4Step.Loud:	return (short)(10 * min + 2*dB);
				case LevelIn4Step.TooLoud: return (short)(10 * (max));

				default: return (min);
			}
		}

		/// <summary>
		/// The inverse of FourStepToDb10, using the same edges: below the Medium edge is Soft,
		/// below the Loud edge is Medium, below max is Loud and exactly max is TooLoud. With -20
		/// and 12, -150 is Soft, 0 is Medium, 60 is Loud and 120 is TooLoud, and anything above 120
		/// drops back to Soft. Each value FourStepToDb10 produces maps back to its own step.
		/// </summary>
		public static LevelIn4Step Db10ToFourStep(this short db, short min, short max)
		{
			var dB = (short)(10 * (max) - (10 * min));
			dB = Math.Abs(dB);
			dB = (short)(dB / 3);
			if (db < (10 * min + dB)) return LevelIn4Step.Soft;
			if (db < (10 * min + 2 * dB)) return LevelIn4Step.Medium;
			if (db < (10 * (max))) return LevelIn4Step.Loud;
			if (db == 10 * (max)) return LevelIn4Step.TooLoud;
			return LevelIn4Step.Soft;

		}

		/// <summary>
		/// An unknown step size counts as 10, matching the fallback in ToStepSize.
		/// </summary>
		public static short TdB10(this StepSize dB)
		{
			switch (dB)
			{
				case StepSize.One: return 10;
				case StepSize.Two: return 20;
				case StepSize.Five: return 50;
				default: return 10;
			}
		}

		public static StepSize ToStepSize(this short db10)
		{
			switch (db10)
			{
				case 10: return StepSize.One;
				case 20: return StepSize.Two;
				case 50: return StepSize.Five;
				default: return StepSize.One;
			}
		}

		/// <summary>
		/// Returns the number named by the member, not that number times ten. ToDLIModSize reads
		/// the same numbers back, so the pair round-trips for all ten members.
		/// </summary>
		public static short TdB10(this DLIModSize dB)
		{
			switch (dB)
			{
				case DLIModSize.ZERO: return 0;
				case DLIModSize.TWO: return 2;
				case DLIModSize.FOUR: return 4;
				case DLIModSize.SIX: return 6;
				case DLIModSize.EIGHT: return 8;
				case DLIModSize.TEN: return 10;
				case DLIModSize.TWENTY: return 20;
				case DLIModSize.THIRTY: return 30;
				case DLIModSize.FOURTY: return 40;
				case DLIModSize.FIFTY: return 50;
				default: return 0;
			}
		}

		/// <summary>
		/// A stored value that matches no member becomes TEN; for example, 15 becomes TEN.
		/// </summary>
		public static DLIModSize ToDLIModSize(this short db10)
		{
			switch (db10)
			{
				case 0: return DLIModSize.ZERO;
				case 2: return DLIModSize.TWO;
				case 4: return DLIModSize.FOUR;
				case 6: return DLIModSize.SIX;
				case 8: return DLIModSize.EIGHT;
				case 10: return DLIModSize.TEN;
				case 20: return DLIModSize.TWENTY;
				case 30: return DLIModSize.THIRTY;
				case 40: return DLIModSize.FOURTY;
				case 50: return DLIModSize.FIFTY;
				default: return DLIModSize.TEN;
			}
		}

		/// <summary>
		/// Steps up through the ten sizes and wraps FIFTY around to ZERO; an unknown member
		/// restarts at TEN.
		/// </summary>
		public static DLIModSize GetNextModSize(DLIModSize ms)
		{
			switch (ms)
			{
				case DLIModSize.ZERO: return DLIModSize.TWO;
				case DLIModSize.TWO: return DLIModSize.FOUR;
				case DLIModSize.FOUR: return DLIModSize.SIX;
				case DLIModSize.SIX: return DLIModSize.EIGHT;
				case DLIModSize.EIGHT: return DLIModSize.TEN;
				case DLIModSize.TEN: return DLIModSize.TWENTY;
				case DLIModSize.TWENTY: return DLIModSize.THIRTY;
				case DLIModSize.THIRTY: return DLIModSize.FOURTY;
				case DLIModSize.FOURTY: return DLIModSize.FIFTY;
				case DLIModSize.FIFTY: return DLIModSize.ZERO;
				default: return DLIModSize.TEN;
			}
		}

		/// <summary>
		/// Goes through the enum and back. For example, 20 becomes TWENTY, then THIRTY, and the
		/// method returns 30, while an unlisted 15 is read as TEN and yields 20.
		/// </summary>
		public static short GetNextModSize_dB10(short modulationSize)
		{
			return TdB10(GetNextModSize(modulationSize.ToDLIModSize()));
		}
				
		/// <summary>
		/// Steps down and wraps ZERO around to FIFTY; an unknown member gives TEN.
		/// </summary>
		public static DLIModSize GetPreviousModSize(DLIModSize ms)
		{
			switch (ms)
			{
				case DLIModSize.ZERO: return DLIModSize.FIFTY;
				case DLIModSize.TWO: return DLIModSize.ZERO;
				case DLIModSize.FOUR: return DLIModSize.TWO;
				case DLIModSize.SIX: return DLIModSize.FOUR;
				case DLIModSize.EIGHT: return DLIModSize.SIX;
				case DLIModSize.TEN: return DLIModSize.EIGHT;
				case DLIModSize.TWENTY: return DLIModSize.TEN;
				case DLIModSize.THIRTY: return DLIModSize.TWENTY;
				case DLIModSize.FOURTY: return DLIModSize.THIRTY;
				case DLIModSize.FIFTY: return DLIModSize.FOURTY;
				default: return DLIModSize.TEN;
			}
		}

		/// <summary>
		/// For example, 0 maps to ZERO, wraps to FIFTY and returns 50.
		/// </summary>
		public static short GetPreviousModSize_dB10(short ms)
		{
			return TdB10(GetPreviousModSize(ms.ToDLIModSize()));
		}

		/// <summary>
		/// A plain narrowing cast, so frequencies above 32767 wrap.
		/// </summary>
		public static short THertz(this int hertz)
		{
			return (short)hertz;
		}

		/// <summary>
		/// Multiplies by ten before narrowing, so 125 gives 1250, but inputs above 3276 wrap.
		/// </summary>
		public static short THertz10(this int hertz)
		{
			return (short)(hertz * 10);
		}

		/// <summary>
		/// Multiplies by 100 before narrowing, so 50 gives 5000, but inputs above 327 wrap.
		/// </summary>
		public static short TPct100(this int percent)
		{
			return (short)(percent * 100);
		}

		/// <summary>
		/// Integer division truncates toward zero, so 125 gives 12 and -125 gives -12.
		/// </summary>
		public static int FromdB10_toInt(this short dB10)
		{
			return dB10 / 10;
		}

		/// <summary>
		/// Passes -32767 through unscaled and multiplies any other input by ten, so 40 gives 400.
		/// That same number is what NewValue&lt;T&gt; treats as absent.
		/// </summary>
		public static short FromInt_toDB10(int dB)
		{
			if (dB == -32767)
				return -32767;
			return (short)(dB * 10);
		}

		/// <summary>
		/// Keeps the fraction, so 125 gives 12.5.
		/// </summary>
		public static float FromdB10_toFloat(this short dB10)
		{
			return dB10/10f;
		}

		public static int FromTHertz10(short hertz10)
		{
			return hertz10 / 10;
		}

		public static int FromTPct100(short percent100)
		{
			return percent100 / 100;
		}

		public static int FromTHertz(short hertz)
		{
			return hertz;
		}

		/// <summary>
		/// Reads the insert phone and bone conductor selections and the manual entry flag from the
		/// configuration and passes them on. A null config raises an explicit
		/// NullReferenceException with a message instead of failing deeper in.
		/// </summary>
		public static bool VerifyTransducer(TransducerSelection transducer, IConfiguration config, iFeatureLicenseControl licenseControl)
		{
			if (config == null)
				throw new NullReferenceException(@"VerifyTransducer says: config is null.");
			return VerifyTransducer(
				config.PluginConfiguration.AdvancedTransducerSetup.InsertPhone,
				config.PluginConfiguration.AdvancedTransducerSetup.BoneConductor,
				transducer, config, config.GeneralMeasurementSettings.ManualEntry, licenseControl);
		}

		/// <summary>
		/// Manual entry skips every availability check. Otherwise each transducer is checked
		/// against the configured transducers: most need both sides, bone conduction needs the
		/// variant chosen by boneSelection, the phone needs only the right side unless Tubal_IP30
		/// is selected, and the multi-speaker setup also needs two licensed features. A transducer
		/// value with no case throws ArgumentOutOfRangeException.
		/// </summary>
		public static bool VerifyTransducer(InsertPhoneSelection insertPhoneSelection, 
			BoneConductorSelection boneSelection, TransducerSelection transducer, 
			IConfiguration config, bool manualEntry, iFeatureLicenseControl licenseControl)
		{
			if (manualEntry) return true;

			switch (transducer)
			{
				case TransducerSelection.BoneConductor:
					// Both availabilities are looked up before the choice; Tone_100 uses the
					// first, and any other selection uses the second.
					var tone_100 = config.IsTransducerAvailable(Transducers.BoneConductor100);
					var tone_200 = config.IsTransducerAvailable(Transducers.BoneConductor200);
					if (boneSelection == BoneConductorSelection.Tone_100) return tone_100;
					return tone_200;

				case TransducerSelection.Headphone:
					var hp_Right = config.IsTransducerAvailable(Transducers.HpRt);
					var hp_Left = config.IsTransducerAvailable(Transducers.HpLt);
					return hp_Right && hp_Left;

				case TransducerSelection.Phone:
					var ep_Right = config.IsTransducerAvailable(Transducers.PhnRt);
					var ep_Left = config.IsTransducerAvailable(Transducers.PhnLt);
					if (insertPhoneSelection == InsertPhoneSelection.Tubal_IP30) return ep_Right && ep_Left;
					return ep_Right;

				case TransducerSelection.InsertPhone:
					return config.IsTransducerAvailable(Transducers.ACInsertRight) && config.IsTransducerAvailable(Transducers.ACInsertLeft);

				case TransducerSelection.HF_Phone:
					return config.IsTransducerAvailable(Transducers.ACHFPhoneRight) && config.IsTransducerAvailable(Transducers.ACHFPhoneLeft);

				case TransducerSelection.SoundField:
					var sfSpeaker1 = config.IsTransducerAvailable(Transducers.SfSpeaker1);
					var sfSpeaker2 = config.IsTransducerAvailable(Transducers.SfSpeaker2);
					return sfSpeaker1 && sfSpeaker2;

				case TransducerSelection.MultiSpeaker:
					var sfSpeaker1Right = config.IsTransducerAvailable(Transducers.SfSpeaker1Right);
					var sfSpeaker2Right = config.IsTransducerAvailable(Transducers.SfSpeaker2Right);

					// A null answer from the license control counts as disabled. licenseControl is
					// used only in this branch, so other transducers never touch it.
					return (licenseControl.IsFeatureEnabled(ControledFeatures.MultiSpeaker_1_8) ?? false)
						   && (licenseControl.IsFeatureEnabled(ControledFeatures.MultiSpeaker_2_1) ?? false)
						   && sfSpeaker1Right && sfSpeaker2Right;

				default:
					throw new ArgumentOutOfRangeException(@"TransducerSelection = " + transducer);
			}
		}

		/// <summary>
		/// For the tone-like modes a pulsed request wins; otherwise a LineIn signal gets the
		/// pulse-inverted type and every other signal gets continuous. For example, Tone with
		/// pulsed false and Signal.Microphone gives pres_Continuous. Speech-style modes are always
		/// continuous, SISI gets burst, ABLB alternating and the remaining listed modes manual,
		/// while an unlisted mode throws.
		/// </summary>
		public static TPresentType GetPresentType(Signal signal, bool pulsed, TM activeTM)
		{
			switch (activeTM) 
			{ 
				case TM.SpeechMapping: 
				case TM.Tone: 
				case TM.LoudnessScaling:
				case TM.MLD:
				case TM.Bekesy:
				case TM.Tinnitus:
				case TM.Pediatric:
					if (pulsed) 
						return TPresentType.pres_Pulsed; 
					if (signal != Signal.LineIn)
						return TPresentType.pres_Continuous;
					return TPresentType.pres_PulseInverted; 
				 
				case TM.QuickSIN:
				case TM.ANL:
				case TM.LipRead:
				case TM.Generic:
				case TM.Speech: 
					return TPresentType.pres_Continuous; 
				 
				case TM.SISI: 
					return TPresentType.pres_Burst; 
				  
				case TM.ABLB:
					return TPresentType.pres_Alternating;
				 
				case TM.DLI: 
				case TM.BEAR: 
				case TM.BSA: 
				case TM.TAT: 
				case TM.Invalid: 
				case TM.NotInTM: 
					return TPresentType.pres_Manual; 
				default:
					throw new ArgumentOutOfRangeException("activeTM");
			}
		}

		/// <summary>
		/// Picks the output by transducer first and then by route. Any pair without a case,
		/// including every route for HF_Phone, leaves the inner switch, breaks out and returns
		/// sgnout_Unknown. For example, Headphone with Right gives sgnout_RightHP.
		/// </summary>
		public static TSignalOutput GetSignalOutput(this RoutingSelection route, TransducerSelection transducer)
		{
			switch (transducer) 
			{ 
				case TransducerSelection.SoundField: 
				{ 
					switch (route) 
					{ 
						case RoutingSelection.Left: 
							return TSignalOutput.sgnout_LeftSpeaker; 
						case RoutingSelection.Right: 
							return TSignalOutput.sgnout_RightSpeaker; 
						case RoutingSelection.Diotic: 
							return TSignalOutput.sgnout_BinauralSpeaker; 
					}
					break; 
				}
				case TransducerSelection.Headphone: 
				{ 
					switch (route) 
					{ 
						case RoutingSelection.Left: 
							return TSignalOutput.sgnout_LeftHP; 
						case RoutingSelection.Right: 
							return TSignalOutput.sgnout_RightHP; 
						case RoutingSelection.Diotic: 
							return TSignalOutput.sgnout_BinauralHP; 
					}
					break; 
				}
				 
				case TransducerSelection.Phone: 
				{ 
					switch (route) 
					{ 
						case RoutingSelection.Left: 
							return TSignalOutput.sgnout_LeftEarphone; 
						case RoutingSelection.Right: 
							return TSignalOutput.sgnout_RightEarphone; 
						case RoutingSelection.Diotic: 
							return TSignalOutput.sgnout_BinauralEarphone; 
					}
					break; 
				}
				 
				case TransducerSelection.InsertPhone: 
				{ 
					switch (route) 
					{ 
						case RoutingSelection.Left: 
							return TSignalOutput.InsertLeft; 
						case RoutingSelection.Right: 
							return TSignalOutput.InsertRight; 
						case RoutingSelection.Diotic: 
							return TSignalOutput.InsertBinaural; 
					}
					break; 
				}
				 
				case TransducerSelection.BoneConductor: 
				{ 
					switch (route) 
					{ 
						case RoutingSelection.Left: 
							return TSignalOutput.sgnout_LeftBC; 
						case RoutingSelection.Right: 
							return TSignalOutput.sgnout_RightBC; 
						case RoutingSelection.Diotic: 
							return TSignalOutput.sgnout_BC; 
					}
					break; 
				}
				
				case TransducerSelection.MultiSpeaker: 
				{ 
					switch (route) 
					{ 
						case RoutingSelection.Left: 
							return TSignalOutput.sgnout_LeftMSpkr; 
						case RoutingSelection.Right: 
							return TSignalOutput.sgnout_RightMSpkr; 
						case RoutingSelection.Diotic: 
							return TSignalOutput.sgnout_BinauralMSpkr; 
					}
					break; 
				}
			}
			 
			return TSignalOutput.sgnout_Unknown;
		}

		/// <summary>
		/// Converts the ear side to a route and reuses the mapping above.
		/// </summary>
		public static TSignalOutput GetSignalOutput(RightLeft rl, TransducerSelection transducer)
		{
			return GetSignalOutput(rl.RightLeft2RoutingSelection(), transducer); 
		}

		/// <summary>
		/// Only ABLB and MLD have a separate step, and it applies to every channel other than One;
		/// channel One and every other test mode use LevelStep. For example, in MLD channel Two
		/// returns LevelStepMLD.
		/// </summary>
		public static short GetLevelStep(IMeasurementSettings ms, Channel channel)
		{
			switch (ms.MeasCond.TestMode)
			{
				case AudiometerTestMode.ABLB:
					if (channel != Channel.One) return ms.LevelStepABLB;
					return ms.LevelStep;
				case AudiometerTestMode.MLD:
					if (channel != Channel.One) return ms.LevelStepMLD;
					return ms.LevelStep;
				case AudiometerTestMode.Tone:
					return ms.LevelStep;
				default:
					return ms.LevelStep;
			}
		}

		#region Setting on device MeasurementSettings

		/// <summary>
		/// Converts once and copies the result into Condition2, so both conditions always match
		/// after this call.
		/// </summary>
		public static void SetDeviceAidedConditionChanged(this MeasurementSettings measSettings, AidedCondition aidedCondition)
		{
			measSettings.MeasCond.Condition1 = aidedCondition.THIConditionFromAidedCondition();
			measSettings.MeasCond.Condition2 = measSettings.MeasCond.Condition1;
		}

		/// <summary>
		/// Expands the simple form into a full aided condition before both slots are written.
		/// </summary>
		public static void SetDeviceAidedConditionChanged(this MeasurementSettings measSettings, AidedConditionSimple simple)
		{
			AidedCondition aided = simple.GetAided();
			SetDeviceAidedConditionChanged(measSettings, aided);
		}

		/// <summary>
		/// Writes the same Reverse flags that IsMaskingOn and GetValueContinuous read; other
		/// channels change nothing.
		/// </summary>
		public static void SetDeviceContinuousChanged(this MeasurementSettings measSettings, bool continuous, Channel channel)
		{

			if (channel == Channel.One)
				measSettings.Channel1Reverse = continuous;
			if (channel == Channel.Two)
				measSettings.Channel2Reverse = continuous;
		}

		/// <summary>
		/// The flag goes to Channel1On or Channel2On, not to the Reverse flags, and other channels
		/// are ignored.
		/// </summary>
		public static void SetDeviceChannelOnOffChanged(MeasurementSettings measSettings, bool continuous, Channel channel)
		{

			if (channel == Channel.One)
				measSettings.Channel1On = continuous;
			if (channel == Channel.Two)
				measSettings.Channel2On = continuous;
		}

		public static void SetDeviceInsertPhoneChanged(this MeasurementSettings measSettings, InsertPhoneSelection insertPhone)
		{
			measSettings.MeasCond.InsertPhoneSelection = insertPhone;
		}

		public static void SetDeviceBoneConductorChanged(this MeasurementSettings measSettings, BoneConductorSelection boneConductor)
		{
			measSettings.MeasCond.BoneConductorSelection = boneConductor;
		}

		public static void SetDevicePatientResponderChanged(this MeasurementSettings measSettings, PatientResponderSelection patientResponder)
		{
			measSettings.MeasCond.PatientResponderSelection = patientResponder;
		}

		/// <summary>
		/// Writes the same value to both frequency slots; GetValueFrequency prefers Freq1 but would
		/// find the same number in Freq2.
		/// </summary>
		public static void SetDeviceFrequencyChanged(this MeasurementSettings measSettings, int frequency)
		{
			measSettings.TonePoint.Freq2 = measSettings.TonePoint.Freq1 = frequency.THertz();
		}

		public static void SetDeviceFrequencyResolutionChanged(this MeasurementSettings measSettings,FrequencyResolution frequencyResolution)
		{
			measSettings.FrequencyResolution = frequencyResolution;
		}


		/// <summary>
		/// Scales the level by ten and picks the point by test mode: speech-style modes write
		/// SpeechPoint, while tone and the special tests write TonePoint. Bekesy only logs a
		/// warning, NotInTM and Invalid only log, and any other mode, such as QuickSIN, throws. For
		/// example, Tone on channel Two with level 40 stores 400 in TonePoint.Intensity2.
		/// </summary>
		public static void SetDeviceLevelChanged(MeasurementSettings measSettings, int level, Channel channel, TM activeTM)
		{
			switch (activeTM)
			{
				case TM.Speech:
				case TM.LipRead:
				case TM.TAT:
				case TM.BEAR:
				case TM.BSA:
					if (channel == Channel.One) measSettings.SpeechPoint.Intensity1 = level.TdB10();
					if (channel == Channel.Two) measSettings.SpeechPoint.Intensity2 = level.TdB10();
					break;
				case TM.Tone:
				case TM.SpeechMapping:
				case TM.DLI:
				case TM.ABLB:
				case TM.SISI:
				case TM.MLD:
				case TM.LoudnessScaling:
				case TM.Pediatric:
					if (channel == Channel.One) measSettings.TonePoint.Intensity1 = level.TdB10();
			  		if (channel == Channel.Two) measSettings.TonePoint.Intensity2 = level.TdB10();
					break;
				case TM.Bekesy:
					OdsTrace.Instance.WriteWarning("MeasurementSettingsHelper.SetDeviceLevelChanged says: No support for Bekesy!");
					break;

				case TM.NotInTM:
				case TM.Invalid:
					OdsTrace.Instance.WriteVerbose("MeasurementSettingsHelper.SetDeviceLevelChanged says: activeTM = " + activeTM + ". I'm out of here.");
					break;

				default:
					throw new ArgumentOutOfRangeException("activeTM");
			}
		}

		public static void SetDeviceAllowStimChanged(this MeasurementSettings measSettings, bool allowStim)
		{
			measSettings.InterCom.AllowToneStimulation = allowStim;
		}


		public static void SetDeviceMonitorChannelOnChanged(MeasurementSettings measSettings, bool newValue, Channel channel)
		{
			if (channel == Channel.One)
				measSettings.InterCom.MonitorOn1 = newValue;
			if (channel == Channel.Two)
				measSettings.InterCom.MonitorOn2 = newValue;
		}

		/// <summary>
		/// Stores the level times ten, and GetValueMonitorChannel divides by ten to read it back.
		/// </summary>
		public static void SetDeviceMonitorChannelChanged(MeasurementSettings measSettings, int newLevel, Channel channel)
		{
			if (channel == Channel.One)
				measSettings.InterCom.MonitorLevel1 = newLevel.TdB10();
			if (channel == Channel.Two)
				measSettings.InterCom.MonitorLevel2 = newLevel.TdB10();
		}

		public static void SetDeviceResetScoreOnIntensityChange(MeasurementSettings measSettings, bool newValue)
		{
			measSettings.ResetScoreOnIntensityChange = newValue;
		}

		/// <summary>
		/// Does nothing when the settings object is null; the reset itself is done by the settings
		/// object.
		/// </summary>
		public static void SetDeviceResetScoreCounter(MeasurementSettings measSettings, WordCounterMode counterMode, short totalWordCount, bool usingWordList)
		{
			if (measSettings != null)
				measSettings.ResetScoreCounters(counterMode, totalWordCount, usingWordList);
		}

		/// <summary>
		/// CurrentWordCount and PresentedPhonemes are set first from the scored counts. When items
		/// are identified, the phoneme score is used whatever the configuration says; otherwise the
		/// configured score mode decides. Scores are stored as fractions times 10000, so 7 correct
		/// out of 10 gives 7000.
		/// </summary>
		public static void SetDeviceUpdateScoreCounter(MeasurementSettings measSettings,
			short nCorrectLines, short nScoredLines, short nCorrectPhonemes, short nScoredPhonemes,
			IConfiguration config, bool usingWordlist,
			bool areItemsIdentified)
		{
			measSettings.CurrentWordCount = nScoredLines;

			measSettings.PresentedPhonemes = nScoredPhonemes;

			if (areItemsIdentified)
			{
				UpdateWithPhonemes(measSettings, nScoredLines, nCorrectPhonemes, nScoredPhonemes);
			}
			else
			{
				var scoreCounterMode = config.SpeechMeasurementSettings.ScoreCounterMode;
				switch (scoreCounterMode)
				{
					case ScoreCounterMode.Items:
						measSettings.SpeechPoint.Words = nCorrectLines;
						// With word lists, or when counting from the list, the score uses the
						// words actually presented, and a presented count of zero yields 0 instead
						// of dividing.
						if (usingWordlist || config.SpeechMeasurementSettings.WordCounterMode == WordCounterMode.FromWordList)
						{
							// Score is given as the proportion of correctly identified words relative to the number of presented words
							measSettings.SpeechPoint.Score = (short)(nScoredLines != 0 ? nCorrectLines*10000/nScoredLines : 0);
						}
						else
						{
							// Otherwise the score is relative to the configured total, which must
							// therefore be nonzero, because the division below has no guard.
							var totalWordCount = (short)config.SpeechMeasurementSettings.TotalWordCount;
							// In this mode the scored count minus the correct count gives the
							// wrong answers, and the correct count is rebuilt as the total minus
							// the wrong answers, floored at zero; both counts then take that
							// figure. For example, 12 scored and 9 correct with a total of 25
							// gives 3 wrong, 22 correct, 22 scored and a score of 8800.
							if (config.SpeechMeasurementSettings.WordCounterMode == WordCounterMode.FromIncorrectResponses)
							{
								nScoredLines = (short) (nScoredLines - nCorrectLines);
								nCorrectLines = (short)(totalWordCount - nScoredLines);

								if (nCorrectLines < 0)
									nCorrectLines = 0;
								nScoredLines = nCorrectLines;
							}
							// Both counts are capped at the total, and CurrentWordCount is
							// overwritten with the capped scored count, replacing the value set at
							// the top.
							if (nScoredLines > totalWordCount)
								nScoredLines = totalWordCount;
							if (nCorrectLines > totalWordCount)
								nCorrectLines = totalWordCount;
							measSettings.SpeechPoint.Words = nCorrectLines;
							measSettings.CurrentWordCount = nScoredLines;

							// Score is given as the proportion of correctly identified words relative to the total number of words
							measSettings.SpeechPoint.Score = (short)(nCorrectLines*10000/ totalWordCount);
						}
						break;

					// Phoneme scoring writes the phoneme count into Words and scores against
					// phonemes, the same as the identified-items path.
					case ScoreCounterMode.Phonemes:
						UpdateWithPhonemes(measSettings, nScoredLines, nCorrectPhonemes, nScoredPhonemes);
						break;

					// Any other configured mode clears the score to null, while the counts set
					// above stay in place.
					default:
						measSettings.SpeechPoint.Score = null;
						break;
				}
			}
		}


		/// <summary>
		/// Words holds the correct phoneme count here. The score is 0 when either the line count or
		/// the phoneme count is zero; for example, 45 of 60 phonemes gives 7500.
		/// </summary>
		private static void UpdateWithPhonemes(MeasurementSettings measSettings,short nScoredLines, short nCorrectPhonemes, short nScoredPhonemes)
		{
			measSettings.SpeechPoint.Words = nCorrectPhonemes;

			// Score is calculated as the proportion of correctly identified phonemes in percent
			measSettings.SpeechPoint.Score=(short) (nScoredLines!=0 && nScoredPhonemes!=0 ? nCorrectPhonemes*10000/nScoredPhonemes : 0);
		}

		public static void SetDeviceWordCounterModeChange(MeasurementSettings measSettings, WordCounterMode newValue)
		{
			measSettings.WordCounterMode = newValue;
		}

		public static void SetDeviceWordListModeChange(MeasurementSettings measSettings, WordListMode newValue)
		{
			measSettings.WordListMode = newValue;
		}

		public static void SetDeviceStoreModeChange(MeasurementSettings measSettings, bool newValue)
		{
			measSettings.MeasCond.StoreSeparateNonMaskingCurves = newValue;
		}

		public static void SetDeviceTurnMaskingOffOnStore(MeasurementSettings measSettings, bool newValue)
		{
			measSettings.MeasCond.TurnMaskingOffOnStore = newValue;
		}

		public static void SetDeviceResetLevelOnTransducerChange(MeasurementSettings measSettings, bool newValue)
		{
			measSettings.MeasCond.ResetLevelOnTransducerChange = newValue;
		}

		public static void SetDeviceTurnOffMaskingWhenChangingEar(MeasurementSettings measSettings, bool newValue)
		{
			measSettings.MeasCond.TurnOffMaskingWhenChangingEar = newValue;
		}

		/// <summary>
		/// Turning BSA on also forces separate storing of unmasked curves; turning it off leaves
		/// that flag as it was.
		/// </summary>
		public static void SetDeviceBSAModeChange(MeasurementSettings measSettings, bool newValue)
		{
			measSettings.MeasCond.BSAMode = newValue;
			if ((bool)measSettings.MeasCond.BSAMode)
				measSettings.MeasCond.StoreSeparateNonMaskingCurves = true;
		}

		public static void SetDeviceUsingWordListChange(MeasurementSettings measSettings, bool newValue)
		{
			measSettings.UsingWordLists = newValue;
		}

		public static void SetDeviceWordListPlayModeChange(MeasurementSettings measSettings, WordListPlayMode newValue)
		{
			measSettings.WordListPlayMode = newValue;
		}

		public static void SetDeviceCurrentWordCount(MeasurementSettings measSettings, short newValue)
		{
			measSettings.CurrentWordCount = newValue;
		}

		/// <summary>
		/// Builds a fresh settings object that holds only the SISI hit count and sends it to the
		/// device at once, instead of changing a caller's settings. The false argument is passed to
		/// the constructor as given.
		/// </summary>
		public static void SetDeviceNoOfHits(short newValue, IAudioDevice audiometer)
		{
			var settings = new MeasurementSettings(false) {SisiPoint = {NoOfHits = newValue}};
			audiometer.SetMeasurementSettings(settings);
		}

		/// <summary>
		/// Follows the same pattern for the SISI increment count.
		/// </summary>
		public static void SetDeviceNoOfIncrements(short newValue, IAudioDevice audiometer)
		{
			var settings = new MeasurementSettings(false){SisiPoint = {NoOfIncrements = newValue}};
			audiometer.SetMeasurementSettings(settings);
		}

		public static void SetDeviceTalkbackOnChanged(MeasurementSettings measSettings, bool newValue)
		{
			measSettings.InterCom.TalkbackOn = newValue;
		}

		public static void SetDeviceTalkbackChanged(MeasurementSettings measSettings, int newLevel)
		{
			measSettings.InterCom.TalkbackLevel = newLevel.TdB10();
		}

		public static void SetDeviceTalkForwardChanged(MeasurementSettings measSettings, int newLevel)
		{
			measSettings.InterCom.TalkForwardLevel = newLevel.TdB10();
		}

		public static void SetDeviceTalkForwardEnable(MeasurementSettings measSettings, bool enable)
		{
			measSettings.InterCom.TalkForwardOn = enable;
		}

		public static void SetDeviceTalkToAssistant(this MeasurementSettings measSettings, bool enable)
		{
			measSettings.InterCom.TalkToAssistantOn = enable;
		}

		/// <summary>
		/// Passes through SetDeviceMicrophoneSensitivityChanged with the headset selection.
		/// </summary>
		public static void SetDeviceHeadsetMicrophoneChanged(MeasurementSettings measSettings, int newLevel)
		{
			SetDeviceMicrophoneSensitivityChanged(measSettings,newLevel, MicrophoneSelection.Headset);
		}

		public static void SetDeviceDesktopMicrophoneChanged(MeasurementSettings measSettings, int newLevel)
		{
			SetDeviceMicrophoneSensitivityChanged(measSettings, newLevel, MicrophoneSelection.Desktop);
		}

		/// <summary>
		/// Desktop writes the table level and Headset writes the headset level, each times ten; any
		/// other selection writes nothing.
		/// </summary>
		public static void SetDeviceMicrophoneSensitivityChanged(MeasurementSettings measSettings, int newLevel, MicrophoneSelection ms)
		{
			if (ms == MicrophoneSelection.Desktop)
				measSettings.InterCom.MicLevelTable = newLevel.TdB10();
			else if (ms == MicrophoneSelection.Headset)
				measSettings.InterCom.MicLevelHeadset = newLevel.TdB10();
		}

		/// <summary>
		/// Writes the unscaled level to both the line-in and the streaming A fields, so either
		/// source sees the same value; GetValueSourceA reads the line-in field.
		/// </summary>
		public static void SetDeviceSourceAChanged(this MeasurementSettings measSettings, int newLevel)
		{
			measSettings.InterCom.LineInLevelA = (short)newLevel;
			measSettings.InterCom.StreamingLevelA = (short)newLevel;
		}

		public static void SetDeviceSourceBChanged(this MeasurementSettings measSettings, int newLevel)
		{
			measSettings.InterCom.LineInLevelB = (short)newLevel;
			measSettings.InterCom.StreamingLevelB = (short)newLevel;
		}

		/// <summary>
		/// Converts with the same -20 and 12 bounds that GetValuePatientResponseSignal uses, so
		/// Medium is stored as -94 and reads back as Medium.
		/// </summary>
		public static void SetDevicePatientResponseSignalChanged(MeasurementSettings measSettings, LevelIn4Step level)
		{
			measSettings.InterCom.PatientResponseSignalLevel = level.FourStepToDb10(-20, 12);
		}

		public static void SetDeviceMonitorSpeakerChanged(MeasurementSettings measSettings, bool monSpeak)
		{
			measSettings.InterCom.MonitorOn = monSpeak;
		}

		public static void SetDeviceMicrophoneSelectionChanged(MeasurementSettings measSettings, MicrophoneSelection microphoneSelection)
		{
			measSettings.InterCom.MicrophoneSelection = microphoneSelection;
		}

		/// <summary>
		/// Also derives the threshold type from the measurement type and sets both AUX slots: SRT
		/// uses the localized designation from the configuration, and every other type uses
		/// aux_Speech.
		/// </summary>
		public static void SetDeviceSpeechMeasurementTypeChanged(MeasurementSettings measSettings, 
			SpeechMeasurementType measurementType, IConfiguration config)
		{
			measSettings.MeasCond.SpeechMeasurementType = measurementType;
			measSettings.MeasCond.SpeechThresType = MeasCondHelper.TSpeechThresholdTypeFromSpeechMeasurementType(measurementType);

			if (measurementType == SpeechMeasurementType.SRT)
			{
				measSettings.MeasCond.AUXParm1 = measSettings.MeasCond.AUXParm2 = config.PluginConfiguration.Localization.SrtDesignation;
			}
			else
			{
				measSettings.MeasCond.AUXParm1 = measSettings.MeasCond.AUXParm2 = TAUXParm.aux_Speech;
			}
		}

		public static void SetDeviceToneMeasurementTypeChanged(MeasurementSettings measSettings, ToneMeasurementType measurementType)
		{
			measSettings.MeasCond.ToneMeasurementType = measurementType;
		}

		public static void SetDeviceSpeechMeasurementSNRinDBChanged(MeasurementSettings measSettings, short measurementSNRinDB)
		{
			measSettings.MeasCond.SpeechMeasurementSNRinDB = measurementSNRinDB;
		}

		public static void SetDeviceSpeechMeasurementSnrModeChanged(MeasurementSettings measSettings, SnrMode snrMode)
		{
			measSettings.MeasCond.SpeechMeasurementSnrMode = snrMode;
		}

		/// <summary>
		/// Looks up the configured signal for the mode and channel, combines it with the pulsed
		/// flag into a present type and writes that type to this channel only. A mode with no
		/// configured signal gives Signal.Unknown, which GetPresentType treats like any signal
		/// other than LineIn.
		/// </summary>
		public static void SetDevicePulsedChanged(MeasurementSettings measSettings, bool pulsed, TM activeTM, Channel channel, IConfiguration config)
		{
			var signal = GetConfigSignal(activeTM, channel, config);
			var present=GetPresentType(signal, pulsed, activeTM);
			SetPresentType(measSettings, present, channel);
		}

		public static void SetDevicePulsedDurationOnTimeChanged(MeasurementSettings measSettings, IConfiguration config)
		{
			measSettings.PulseOnDuration = config.GeneralMeasurementSettings.PulsedDetailed.DurationOnTime;
		}

		public static void SetDevicePulsedDurationOffTimeChanged(MeasurementSettings measSettings, IConfiguration config)
		{
			measSettings.PulseOffDuration = config.GeneralMeasurementSettings.PulsedDetailed.DurationOffTime;
		}

		/// <summary>
		/// Reads the signal configured for the channel in the given mode. Tone and SpeechMapping
		/// share the tone settings, Bekesy channel Two derives Tone or Sweep from the frequency
		/// control, and loudness scaling has a signal only for channel One. The listed special
		/// modes leave Signal.Unknown, and modes not listed throw.
		/// </summary>
		private static Signal GetConfigSignal(TM activeTM, Channel channel, IConfiguration config)
		{
			var signal=Signal.Unknown;
			switch (activeTM)
			{
				case TM.Tone:
				case TM.SpeechMapping:
					if (channel == Channel.One) signal = config.ToneMeasurementSettings.Channel1.Signal;
					if (channel == Channel.Two) signal = config.ToneMeasurementSettings.Channel2.Signal;
					break;

				case TM.Speech:
					if (channel == Channel.One) signal = config.SpeechMeasurementSettings.Channel1.Signal;
					if (channel == Channel.Two) signal = config.SpeechMeasurementSettings.Channel2.Signal;
					break;

				case TM.Bekesy:
					if (channel == Channel.One) signal = Signal.Unknown;
					if (channel == Channel.Two) signal = config.BekesyMeasurementSettings.FreqControl == BekesyFreqControl.Steady ? Signal.Tone : Signal.Sweep;
					break;

				case TM.Pediatric:
                    if (channel == Channel.One) signal = config.PediatricMeasurementSettings.Channel1.Signal;
					if (channel == Channel.Two) signal = config.PediatricMeasurementSettings.Channel2.Signal;
					break;

				case TM.LoudnessScaling:
					if (channel == Channel.One) signal = config.LoudnessScalingMeasurementSettings.Signal;
					break;

				case TM.NotInTM:
				case TM.ABLB:
				case TM.SISI:
				case TM.MLD:
				case TM.DLI:
				case TM.BEAR:
				case TM.BSA:
				case TM.TAT:
				case TM.Invalid:
					break;

				default:
					throw new ArgumentOutOfRangeException("activeTM");
			}
			return signal;
		}

		/// <summary>
		/// Validates first against the default sound card, possibly after dialogs; on cancel
		/// nothing changes. Speech-style modes then get their input channel, sound source and
		/// source levels. Left, Right and qualifying fresh noise are redirected to a file source
		/// with a fixed input channel. The present type follows the configured pulsed flag, and the
		/// signal type is written and then replaced by a source-specific type for file, stream or
		/// line-in types. Loudness scaling stops before the notched-noise check.
		/// </summary>
		public static void SetDeviceSignalChanged(MeasurementSettings measSettings, Signal signal, SoundSource soundSourceSelection, Channel channel,
			TM activeTM, IConfiguration config, IAudioDevice audiometer)
		{
			var tSignalType = signal.GetSignalType(soundSourceSelection);
			var otherChannel = channel == Channel.One ? Channel.Two : Channel.One;
			// The other channel's type comes from the configuration, not from measSettings, so
			// validation checks the pair the configuration describes.
			var signalTypeOtherChannel = GetSignalType(config, otherChannel, activeTM);

			if (!ValidateSelection(tSignalType, signalTypeOtherChannel, audiometer)) return;

			if (activeTM == TM.Speech || activeTM==TM.BEAR || activeTM==TM.BSA)
			{
				SetInputChannelNoFromSignal(measSettings, channel, signal);
				measSettings.MeasCond.SoundSourceSelection = soundSourceSelection;

				// set source levels
				var sourceA = 0;
				var sourceB = 0;
				// The levels follow the sound source in the speech configuration, not the
				// soundSourceSelection argument, and a source without a case leaves both levels at
				// 0.
				switch (config.SpeechMeasurementSettings.SoundSourceSelection)
				{
					case SoundSource.AudioCD:
						sourceA = config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceA.Value;
						sourceB = config.PluginConfiguration.MonitoringAndLevels.CDSourceLevels.SourceB.Value;
						break;
					case SoundSource.File:
						sourceA = config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceA.Value;
						sourceB = config.PluginConfiguration.MonitoringAndLevels.FileSourceLevels.SourceB.Value;
						break;
					case SoundSource.LineIn:
						sourceA = config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceA.Value;
						sourceB = config.PluginConfiguration.MonitoringAndLevels.LineInSourceLevels.SourceB.Value;
						break;
				}
				SetDeviceSourceAChanged(measSettings, sourceA);
				SetDeviceSourceBChanged(measSettings, sourceB);
			}

			// Applies to Left, Right, and fresh noise when EnumUtil.StreamFresh is true for the
			// settings' audiometer. Channel One gets input 1 through Signal.Microphone and channel
			// Two gets input 2 through Signal.Line. The local source is forced to File, so a later
			// SetSignalType call, if reached, writes soundFile.
			if ((signal == Signal.Left || signal == Signal.Right || (signal == Signal.FreshNoise && EnumUtil.StreamFresh(measSettings.Audiometer))))
			{
				SetInputChannelNoFromSignal(measSettings, channel, (channel == Channel.One) ? Signal.Microphone : Signal.Line);
				soundSourceSelection = SoundSource.File;
				measSettings.MeasCond.SoundSourceSelection=SoundSource.File;
			}
			var pulsed = GetConfigPulsed(activeTM, config);
			var presentType = GetPresentType(signal, pulsed, activeTM);
			SetPresentType(measSettings, presentType, channel);

			// The plain type is written first. For the three source-bound types it is then
			// overwritten by SetSignalType, which picks the type from the source instead; for
			// example, rec_L_R with the source forced to File ends as soundFile.
			SetMCSignalType(measSettings, tSignalType, channel);
			if (tSignalType == TSignalType.streaming_Left || tSignalType == TSignalType.soundFile || tSignalType == TSignalType.rec_L_R)
			{
				SetSignalType(measSettings, tSignalType, soundSourceSelection, channel == Channel.One ? Channel.One : Channel.Two);
			}

			// Loudness scaling returns here, so its frequency resolution is never changed.
			if (activeTM == TM.LoudnessScaling) return;
			// -------------------------------------
			// -- Set Frequency Resolution if Notched Noise Signal --
			if (tSignalType == TSignalType.npt) // notched-noise is selected
			{
				if (!audiometer.DeviceCapabilities.CanUse1HzResolutionWithFreshNoise)
				{
					// device does not support 1Hz resolution, change it to 10Hz
					measSettings.FrequencyResolution = FrequencyResolution.TenHz;
				}
			}
		}

		/// <summary>
		/// Only the tone, MLD, Bekesy and pediatric settings carry a pulsed flag; speech, loudness
		/// scaling and every other mode count as not pulsed.
		/// </summary>
		private static bool GetConfigPulsed(TM activeTM, IConfiguration config)
		{
			switch (activeTM)
			{
				case TM.Speech:
					return false;

				case TM.Tone:
				case TM.SpeechMapping:
					return config.ToneMeasurementSettings.Pulsed;

				case TM.MLD:
					return config.MLDMeasurementSettings.Pulsed;

				case TM.Bekesy:
					return config.BekesyMeasurementSettings.Pulsed;

				case TM.Pediatric:
					return config.PediatricMeasurementSettings.Pulsed;

				case TM.LoudnessScaling:
					return false;

				default:
					return false;
			}
			
		}

		public static void SetDeviceStimulusDurationChanged(MeasurementSettings measSettings, IConfiguration config)
		{
			measSettings.StimulusDuration = config.ToneMeasurementSettings.StimulusDuration;
		}

		/// <summary>
		/// Splits the combined speech signal into one signal per channel, the inverse of
		/// GetValueSparcSignal, and maps unknown values to Noise and File. Each channel then goes
		/// through SetDeviceSignalChanged, which may show dialogs and skip its channel; both calls
		/// take the sound source and test mode from the configuration.
		/// </summary>
		public static void SetDeviceSparcSignalChanged(MeasurementSettings measSettings, SparcSpeechSignal sparcSignal, 
			SoundSource soundSourceSelection, TM activeTM, IConfiguration config, IAudioDevice audiometer)
		{
			Signal signal1, signal2;
			switch (sparcSignal)
			{
				case SparcSpeechSignal.Microphone_File:
					signal1 = Signal.Microphone;
					signal2 = Signal.File;
					break;
				case SparcSpeechSignal.Multichannel:
					signal1 = Signal.Line;
					signal2 = Signal.File;
					break;
				case SparcSpeechSignal.LeftRight_Diotic_Microphone:
					signal1 = Signal.Microphone;
					signal2 = Signal.Microphone;
					break;
				case SparcSpeechSignal.Microphone_Multichannel:
					signal1 = Signal.Microphone;
					signal2 = Signal.Line;
					break;
				case SparcSpeechSignal.Multichannel_Microphone:
					signal1 = Signal.Line;
					signal2 = Signal.Microphone;
					break;
				case SparcSpeechSignal.LeftRight_Diotic_Multichannel:
					signal1 = Signal.Line;
					signal2 = Signal.Line;
					break;
				case SparcSpeechSignal.Noise_Noise:
					signal1 = Signal.Noise;
					signal2 = Signal.Noise;
					break;
				default:
					signal1 = Signal.Noise;
					signal2 = Signal.File;
					break;
			}

			// Channel One is written before channel Two. If the user cancels the sound card dialog
			// during the first call, the second call still runs and validates again.
			SetDeviceSignalChanged(measSettings, signal1, config.SpeechMeasurementSettings.SoundSourceSelection, Channel.One, config.RuntimeState.CurrentTM, config, audiometer);
			SetDeviceSignalChanged(measSettings, signal2, config.SpeechMeasurementSettings.SoundSourceSelection, Channel.Two, config.RuntimeState.CurrentTM, config, audiometer);
		}

		/// <summary>
		/// Only the two quiet QuickSIN test types turn separation on; every other type writes
		/// false.
		/// </summary>
		public static void SetDeviceSeparateSpeechAndNoiseChanged(MeasurementSettings measSettings, QuickSinTestType testType)
		{
			bool aBool = false;
			if (testType == QuickSinTestType.SNRInQuietWN || testType == QuickSinTestType.SNRInQuietBabble)
				aBool = true;

			measSettings.MeasCond.SeparateSpeechAndNoise = aBool;
		}

		public static void SetDeviceContPlaybackChanged(MeasurementSettings measSettings, bool continuousPlayback)
		{
			measSettings.MeasCond.ContPlayback = continuousPlayback;
		}

		public static void SetDeviceAuxParmsChanged(MeasurementSettings measSettings, TAUXParm auxParm)
		{
			measSettings.MeasCond.AUXParm1 = measSettings.MeasCond.AUXParm2 = auxParm;
		}

		/// <summary>
		/// Validates the pair of signal types, with the other channel's type taken from the
		/// configuration, then stores the source and rewrites both channels. A file, stream or
		/// line-in type is replaced by the type that matches the new source, and any other type is
		/// stored as is. Cancelling the sound card dialog leaves every field unchanged.
		/// </summary>
		public static void SetDeviceSoundSourceSelectionChanged(MeasurementSettings measSettings,
			SoundSource soundSourceSelection, Signal signal, Channel channel, TM activeTM, 
			IAudioDevice audiometer, IConfiguration config)
		{
			var signalType1 = signal.GetSignalType(soundSourceSelection);
			var otherChannel = channel == Channel.One ? Channel.Two : Channel.One;
			var signalType2 = GetSignalType(config, otherChannel, activeTM);

			if (!ValidateSelection(signalType1, signalType2, audiometer)) return;

			measSettings.MeasCond.SoundSourceSelection = soundSourceSelection;

			if (signalType1 == TSignalType.streaming_Left || signalType1 == TSignalType.soundFile || signalType1 == TSignalType.rec_L_R)
				SetSignalType(measSettings, signalType1, soundSourceSelection, channel);
			else
				SetMCSignalType(measSettings, signalType1, channel);

			if (signalType2 == TSignalType.streaming_Left || signalType2 == TSignalType.soundFile || signalType2 == TSignalType.rec_L_R)
				SetSignalType(measSettings, signalType2, soundSourceSelection, otherChannel);
			else
				SetMCSignalType(measSettings, signalType2, otherChannel);
		}

		/// <summary>
		/// Stores the general step times ten, so StepSize.Five becomes 50.
		/// </summary>
		public static void SetDeviceStepSizeChanged(MeasurementSettings measSettings, StepSize stepSize)
		{
			measSettings.LevelStep = stepSize.TdB10();
		}

		public static void SetSpeechSrtMethodChanged(MeasurementSettings measSettings, SpeechPointMethod method)
		{
			measSettings.SpeechPoint.Method = method;
		}

		public static void SetSpeechRequiredResponsesChanged(MeasurementSettings measSettings, int requiredResponses)
		{
			measSettings.SpeechPoint.RequiredResponses = requiredResponses;
		}

		/// <summary>
		/// Only ABLB, SISI and MLD have their own step field, and SISI keeps its step in the
		/// modulation size. The other listed modes ignore the call, and an unlisted mode throws.
		/// </summary>
		public static void SetDeviceStepSizeSpecialTestChanged(MeasurementSettings measSettings, TM activeTM, StepSize stepSize)
		{
			switch (activeTM)
			{
				case TM.ABLB:
					measSettings.LevelStepABLB = stepSize.TdB10();
					break;
				case TM.SISI:
					measSettings.SisiPoint.ModSize = stepSize.TdB10();
					break;
				case TM.MLD:
					measSettings.LevelStepMLD = stepSize.TdB10();
					break;

				case TM.SpeechMapping:
				case TM.Tone:
				case TM.Speech:
				case TM.DLI:
				case TM.LoudnessScaling:
				case TM.Bekesy:
				case TM.Pediatric:
				case TM.BEAR:
				case TM.BSA:
				case TM.TAT:
				case TM.NotInTM:
				case TM.Invalid:
					//Do nothing
					break;
				default:
					throw new ArgumentOutOfRangeException("activeTM");
			}
		}

		public static void SetDeviceFiveUpTenDownToneChanged(MeasurementSettings measSettings, bool fiveUpTenDown)
		{
			measSettings.FiveUpTenDownTone = fiveUpTenDown;
		}

		public static void SetDeviceFiveUpTenDownSpeechChanged(MeasurementSettings measSettings, bool fiveUpTenDown)
		{
			measSettings.FiveUpTenDownSpeech = fiveUpTenDown;
		}

		/// <summary>
		/// Ignored outside DLI. The stored number is the member's own value; for example, TWENTY
		/// stores 20.
		/// </summary>
		public static void SetDeviceDLIModSizeChanged(MeasurementSettings measSettings, TM activeTM, DLIModSize modSize)
		{
			if (activeTM == TM.DLI) 
				measSettings.DLIPoint.ModSize = modSize.TdB10();
		}

		public static void SetDeviceSpecialTestStateChanged(this MeasurementSettings measSettings, MeasurementState state)
		{
			measSettings.State = state;
		}

		public static void SetDeviceStimLockChanged(MeasurementSettings measSettings, bool stimlock)
		{
			measSettings.StimLock = stimlock;
		}

		/// <summary>
		/// Derives the route from the ear and the channel from the current condition, and passes no
		/// transducer, so the transducer calculator chooses one.
		/// </summary>
		public static void SetSourceSelectionhanged(MeasurementSettings newMeasSettings, EarStates ear,
			IConfiguration config, IMeasCond currentMeasCond, iFeatureLicenseControl licenseControl)
		{
			var routing = ear.GetRouting();
			var channel = currentMeasCond.GetStimulusChannel();

			SetDeviceTransducerAndRoutingChanged(newMeasSettings, null, routing, channel, config.RuntimeState.CurrentTM, config, licenseControl);
		}

		/// <summary>
		/// The calculator decides whether a transducer is set at all, and when its first item is
		/// false the call ends with no change. Without an explicit route, the route comes from the
		/// configuration of the active mode. Channel One writes its output and then recomputes the
		/// masking output from the stored routing, while channel Two writes only its own output.
		/// </summary>
		public static void SetDeviceTransducerAndRoutingChanged(MeasurementSettings measSettings,
			TransducerSelection? transducer, RoutingSelection? routing, Channel channel, TM activeTM,
			IConfiguration config, iFeatureLicenseControl licenseControl)
		{
			var ctd = new TransducerCalculator(config, licenseControl);
			var setTransducer = ctd.GetTransducer(transducer, channel, activeTM);
			if (!setTransducer.Item1) return;
			transducer = setTransducer.Item2;

			if (!routing.HasValue)
			{
				switch (activeTM)
				{
					// NotInTM and Invalid leave the route empty, so no output is written below,
					// although channel One still recomputes masking when a transducer is set.
					case TM.Invalid:
					case TM.NotInTM:
						break;
					case TM.Tone:
					case TM.Speech:
					case TM.SpeechMapping:
					case TM.Bekesy:
					case TM.Pediatric:
					case TM.BEAR:
					case TM.BSA:
					case TM.TAT:
						// For these modes the route comes from that channel's general measurement
						// selection. Any other channel leaves the route empty, and then no output
						// is written below.
						if (channel == Channel.One) routing = config.GeneralMeasurementSettings.MeasurementSelection.Channel1.Routing;
						if (channel == Channel.Two) routing = config.GeneralMeasurementSettings.MeasurementSelection.Channel2.Routing;
						break;
					// Loudness scaling, like MLD below, uses one configured route for every
					// channel.
					case TM.LoudnessScaling:
						routing = config.LoudnessScalingMeasurementSettings.Routing;
						break;

					case TM.SISI:
						if (channel != Channel.Two)
							routing = config.SISIMeasurementSettings.Channel1.Routing;
						else
							// Ear is always the opposite of Channel1
							routing = (config.SISIMeasurementSettings.Channel1.Routing == RoutingSelection.Left) ? RoutingSelection.Right : RoutingSelection.Left;
						break;

					case TM.DLI:
						if (channel != Channel.Two)
							routing = config.DLIMeasurementSettings.Channel1.Routing;
						else
							// Ear is always the opposite of Channel1
							routing = (config.DLIMeasurementSettings.Channel1.Routing == RoutingSelection.Left) ? RoutingSelection.Right : RoutingSelection.Left;
						break;

					// For ABLB, the configured Channel1 routing applies to every channel except
					// One, and channel One gets the opposite side; a configured Right or Diotic
					// gives channel One Left.
					case TM.ABLB:
						if (channel != Channel.One)
							routing = config.ABLBMeasurementSettings.Channel1.Routing;
						else
							routing = (config.ABLBMeasurementSettings.Channel1.Routing == RoutingSelection.Left) ? RoutingSelection.Right : RoutingSelection.Left;
						break;

					case TM.MLD:
						routing = config.MLDMeasurementSettings.Routing;
						break;

					default:
						throw new ArgumentOutOfRangeException("activeTM");
				}
			}
			switch (channel)
			{
				case Channel.One:
					// Both values are needed to build an output; for example, Headphone with Left
					// stores sgnout_LeftHP.
					if (routing != null && transducer != null) 
						measSettings.MeasCond.SignalOutput1 = GetSignalOutput((RoutingSelection)routing, (TransducerSelection)transducer);
					// The masking side is read back from SignalOutput1, so masking follows the new
					// stimulus route; this needs SignalOutput1 to hold a value.
					if (transducer != null) 
						SetDeviceMaskingTransducerChanged(measSettings, (TransducerSelection)transducer, MeasCondHelper.GetRoutingSelection(measSettings.MeasCond.SignalOutput1.Value), config);
					break;
				case Channel.Two:
					if (routing != null && transducer != null) 
						measSettings.MeasCond.SignalOutput2 = GetSignalOutput((RoutingSelection)routing, (TransducerSelection)transducer);
					break;
			}
		}

		/// <summary>
		/// A missing ear side is passed on as no route, so the configuration chooses it; otherwise
		/// the side is converted to a route first.
		/// </summary>
		public static void SetDeviceTransducerAndRouting(MeasurementSettings measSettings,
			TransducerSelection? transducer, RightLeft? routing, Channel channel, TM activeTM, 
			IConfiguration config, iFeatureLicenseControl licenseControl)
		{
			if (!routing.HasValue)
			{
				SetDeviceTransducerAndRoutingChanged(measSettings, transducer, null, channel, activeTM, config, licenseControl);
				return;
			}

			var routingSelection = routing.Value.RightLeft2RoutingSelection();
			SetDeviceTransducerAndRoutingChanged(measSettings, transducer, routingSelection, channel, activeTM, config, licenseControl);
		}

		/// <summary>
		/// The calculator works from the configuration and the current condition. A null answer
		/// leaves SignalOutput2 untouched; otherwise any difference is logged before the new output
		/// is written.
		/// </summary>
		public static void SetDeviceMaskingTransducerChanged(MeasurementSettings measSettings, 
			TransducerSelection stimTransducer, RoutingSelection stimRouting, IConfiguration config)
		{
			var msoc = new MaskingSignalOutputCalculator(config, measSettings.MeasCond);
			var masking = msoc.GetMaskingSignalOutput(stimTransducer, stimRouting);
			if (masking != null)
			{
				MeasurementSettings.LogIfDifferent(measSettings.MeasCond.SignalOutput2, masking, "MeasurementSettingsHelper - SignalOutput2.");
				measSettings.MeasCond.SignalOutput2 = (TSignalOutput) masking;
			}
		}

		/// <summary>
		/// Narrows to short, so counts above 32767 wrap.
		/// </summary>
		public static void SetDeviceTotalWordCount(this MeasurementSettings measSettings, int totalWordCount, IConfiguration config)
		{
			measSettings.TotalWordCount = (short)totalWordCount;
		}

		public static void SetDeviceTrackingChanged(MeasurementSettings measSettings, bool tracking)
		{
			measSettings.LevelLock = tracking;
		}

		public static void SetDeviceUseMultiSpeakerChanged(MeasurementSettings measSettings, bool useSpeakerConfiguration)
		{
			measSettings.MeasCond.UseMultiSpeaker = useSpeakerConfiguration;
		}

		/// <summary>
		/// Only the three virtual channels have a speaker slot; anything else throws.
		/// </summary>
		public static void SetDeviceSpeakerConfigurationChanged(MeasurementSettings measSettings, SpeakerSelection speakerSelection, VirtualChannel virtualChannel)
		{
			switch (virtualChannel)
			{
				case VirtualChannel.One:
					measSettings.MeasCond.SpeakerSelection1 = speakerSelection;
					break;
				case VirtualChannel.Two:
					measSettings.MeasCond.SpeakerSelection2 = speakerSelection;
					break;
				case VirtualChannel.TalkForward:
					measSettings.MeasCond.SpeakerSelectionTalkOver = speakerSelection;
					break;
				default:
					throw new ArgumentOutOfRangeException("virtualChannel");
			}
		}

		public static void SetDeviceMultiSpeakerSaveAsChanged(MeasurementSettings measSettings, EarStates multispeakerSaveAs)
		{
			measSettings.MeasCond.MultiSpeakerSaveAs = multispeakerSaveAs;
		}

		/// <summary>
		/// Applies only to pediatric tests, and only when both outputs hold values. The channel
		/// checked is One when useChannel2AsStimulus is true and Two otherwise, while the output
		/// examined is SignalOutput2 or SignalOutput1 respectively. If that channel is off and the
		/// output is not binaural, a sound field or bone output is switched to the unspecified ear
		/// when the matching pediatric option is set, and written back to the same output.
		/// </summary>
		public static void SetDeviceRoutingForStore(this MeasurementSettings measurementSettings, IConfiguration config, bool useChannel2AsStimulus)
		{
			Channel stimulusChannel = useChannel2AsStimulus ? Channel.One : Channel.Two;
			if (!measurementSettings.MeasCond.SignalOutput1.HasValue || !measurementSettings.MeasCond.SignalOutput2.HasValue) return;
			var currentSignalOutput = useChannel2AsStimulus ? (TSignalOutput)measurementSettings.MeasCond.SignalOutput2 : (TSignalOutput)measurementSettings.MeasCond.SignalOutput1;

			//Pediatric Storing
			if (config.RuntimeState.CurrentTM == TM.Pediatric
				&& !MeasCondHelper.IsChannelOn(measurementSettings, stimulusChannel)
				&& !MeasCondHelper.IsBinaural(currentSignalOutput))
			{
				if ((MeasCondHelper.IsFreeField(currentSignalOutput) && config.PluginConfiguration.PediatricConfiguration.StoreUnmaskedSfAsUnspecifiedEar)
					|| (MeasCondHelper.IsBone(currentSignalOutput) && config.PluginConfiguration.PediatricConfiguration.StoreUnmaskedBcAsUnspecifiedEar))
				{
					currentSignalOutput = MeasCondHelper.ChangeToSide(currentSignalOutput, EarStates.UnspecifiedEar);
					
					if (useChannel2AsStimulus)
					{
						measurementSettings.MeasCond.SignalOutput2 = currentSignalOutput;
					}
					else
					{
						measurementSettings.MeasCond.SignalOutput1 = currentSignalOutput;
					}
				}
			}
		}

		/// <summary>
		/// Loops while either signal type conflicts with the default sound card: it shows a
		/// message, opens the sound control panel and waits for OK or Cancel. Cancel returns false
		/// and OK repeats the check, so the loop ends only when the conflict is gone or the user
		/// cancels.
		/// </summary>
		private static bool ValidateSelection(TSignalType signalType1, TSignalType signalType2, IAudioDevice audiometer)
		{
			while (DefaultSoundCardConflict(signalType1, audiometer) || DefaultSoundCardConflict(signalType2, audiometer))
			{
				MessageBox.Show(MeasSettingsHelper.SoundDeviceConflict, MeasSettingsHelper.SoundDeviceConflictTitle);
				var proc = new Process();
				// On major version 5 or lower the panel opens through control.exe; later versions
				// go through rundll32 with the shell32 entry point.
				if (Environment.OSVersion.Version.Major <= 5) //Win XP or earlier
				{
					proc.StartInfo.FileName = "control.exe";
					proc.StartInfo.Arguments = "mmsys.cpl,,2";
					proc.Start();
				}
				else
				{
					proc.StartInfo.FileName = "rundll32.exe";
					proc.StartInfo.Arguments = "shell32.dll,Control_RunDLL mmsys.cpl";
					proc.Start();
				}
				if (MessageBox.Show(MeasSettingsHelper.WaitForOKText, MeasSettingsHelper.WaitForOKTitle, MessageBoxButtons.OKCancel) ==
					DialogResult.Cancel)
					return false;
			}
			return true;
		}

		/// <summary>
		/// The conflict flag is read only when the signal type calls for a check. The check returns
		/// false for a null audiometer, so a null audiometer is never dereferenced here.
		/// </summary>
		private static bool DefaultSoundCardConflict(TSignalType signalType, IAudioDevice audiometer)
		{
			return (ShouldWeCheckForDefaultSoundCardConflict(signalType, audiometer) && audiometer.AudSoundControl.DefaultSoundCardConflict);
		}

		/// <summary>
		/// Notched noise is checked only on streaming devices that fail the audiometer type test,
		/// and file and stream types on any streaming device. Every other type, and a null
		/// audiometer, is never checked.
		/// </summary>
		private static bool ShouldWeCheckForDefaultSoundCardConflict(TSignalType signalType, IAudioDevice audiometer)
		{
			switch (signalType)
			{
				case TSignalType.npt:
					return 
						audiometer != null 
						&& audiometer.DeviceCapabilities.CanDoAudioStreaming 
						&& !audiometer.DeviceCapabilities.Audiometer.IsAstera();
				case TSignalType.soundFile:
				case TSignalType.streaming_Left:
				case TSignalType.streaming_Mix:
				case TSignalType.streaming_Right:
					return audiometer != null && audiometer.DeviceCapabilities.CanDoAudioStreaming;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns the configured type for the channel in the given mode, or Noise for modes with
		/// no configured signal, SpeechMapping among them. The conversion always uses the speech
		/// configuration's sound source, and unlisted modes throw.
		/// </summary>
		private static TSignalType GetSignalType(IConfiguration config, Channel channel, TM activeTM)
		{
			var signal = Signal.Noise;
			switch (activeTM)
			{
				case TM.Tone:
					if (channel == Channel.One) signal = config.ToneMeasurementSettings.Channel1.Signal;
					if (channel == Channel.Two) signal = config.ToneMeasurementSettings.Channel2.Signal;
					break;
				case TM.ANL:
				case TM.LipRead:
				case TM.Generic:
				case TM.Speech:
					if (channel == Channel.One) signal = config.SpeechMeasurementSettings.Channel1.Signal;
					if (channel == Channel.Two) signal = config.SpeechMeasurementSettings.Channel2.Signal;
					break;
				case TM.Pediatric:
					if (channel == Channel.One) signal = config.PediatricMeasurementSettings.Channel1.Signal;
					if (channel == Channel.Two) signal = config.PediatricMeasurementSettings.Channel2.Signal;
					break;
				case TM.LoudnessScaling:
					if (channel == Channel.One) signal = config.LoudnessScalingMeasurementSettings.Signal;
					break;

				case TM.QuickSIN:
				case TM.Tinnitus:
				case TM.NotInTM:
				case TM.ABLB:
				case TM.SISI:
				case TM.MLD:
				case TM.DLI:
				case TM.BEAR:
				case TM.BSA:
				case TM.Bekesy:
				case TM.SpeechMapping:
				case TM.TAT:
				case TM.Invalid:
					break;

				default:
					throw new ArgumentOutOfRangeException("activeTM");
			}
			return signal.GetSignalType(config.SpeechMeasurementSettings.SoundSourceSelection);
		}

		/// <summary>
		/// Chooses the type from the sound source alone: AudioCD gives streaming_Left, File gives
		/// soundFile and LineIn gives rec_L_R. Any other source leaves the channel's type
		/// unchanged, and channels other than One and Two are ignored.
		/// </summary>
		private static void SetSignalType(MeasurementSettings measSettings, TSignalType signalType, SoundSource soundSelection,
			Channel channel)
		{
			if (channel == Channel.One)
			{
				if (soundSelection == SoundSource.AudioCD) measSettings.MeasCond.SignalType1 = TSignalType.streaming_Left;
				else if (soundSelection == SoundSource.File) measSettings.MeasCond.SignalType1 = TSignalType.soundFile;
				else if (soundSelection == SoundSource.LineIn) measSettings.MeasCond.SignalType1 = TSignalType.rec_L_R;
			}
			else if (channel == Channel.Two)
			{
				if (soundSelection == SoundSource.AudioCD) measSettings.MeasCond.SignalType2 = TSignalType.streaming_Left;
				else if (soundSelection == SoundSource.File) measSettings.MeasCond.SignalType2 = TSignalType.soundFile;
				else if (soundSelection == SoundSource.LineIn) measSettings.MeasCond.SignalType2 = TSignalType.rec_L_R;
			}
		}

		/// <summary>
		/// Writes the given type directly; other channels are ignored.
		/// </summary>
		private static void SetMCSignalType(MeasurementSettings measSettings, TSignalType signalType, Channel channel)
		{
			if (channel == Channel.One) measSettings.MeasCond.SignalType1 = signalType;
			if (channel == Channel.Two) measSettings.MeasCond.SignalType2 = signalType;
		}

		/// <summary>
		/// Microphone selects input 1 and Line selects input 2; any other signal leaves the number
		/// as it was.
		/// </summary>
		private static void SetInputChannelNoFromSignal(MeasurementSettings measSettings, Channel channel, Signal signal)
		{
			if (channel == Channel.One)
			{
				if (signal == Signal.Microphone)
				{
					measSettings.MeasCond.InputChannelNo1 = 1;
				}
				else if (signal == Signal.Line)
				{
					measSettings.MeasCond.InputChannelNo1 = 2;
				}
			}

			if (channel == Channel.Two)
			{
				if (signal == Signal.Microphone) 
				{
				    measSettings.MeasCond.InputChannelNo2 = 1;
				}
				else if (signal == Signal.Line)
				{
				    measSettings.MeasCond.InputChannelNo2 = 2;
				}
			}
		}

		/// <summary>
		/// Writes the present type to the chosen channel only; other channels are ignored.
		/// </summary>
		private static void SetPresentType(MeasurementSettings measSettings, TPresentType presentType, Channel channel)
		{
			if (channel == Channel.One) measSettings.MeasCond.PresentType1 = presentType;
			if (channel == Channel.Two) measSettings.MeasCond.PresentType2 = presentType;
		}
		#endregion Setting on device MeasurementSettings
	}
}
