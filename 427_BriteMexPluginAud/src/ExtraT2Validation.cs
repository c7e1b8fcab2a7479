/*
 * Adjusts a merged MeasurementSettings in place for four audiometer models and records the
 * resulting changes in deltaSettings; settings for any other audiometer are left untouched.
 * ExtraPreT2Validation coerces signal types by test mode, then input channels, signal outputs and
 * their ear sides, level step, frequency resolution and several fixed selections. It then calls
 * UpdateDeltaSettings, which copies every field that now differs from oldSettings into
 * deltaSettings. ExtraPostT2Validation handles the channel-2 flags and the second intensity of the
 * speech and tone points, and writes its own changes into deltaSettings at the end. Each change is
 * passed to MeasurementSettings.LogIfDifferent before it is assigned, and oldSettings is only
 * read, never written.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
	/// <summary>
	/// Used to modify the Measurement Settings to suit T2, when
	/// they are not modified correctly by MeasurementSettings code.
	/// </summary>
	public sealed class ExtraT2Validation
	{
		/// <summary>
		/// Marker for Intensity2: the post pass writes it to both points when channel 2 is switched
		/// off. Any point found still holding it later is treated as unset and is refilled from
		/// GetLastIntensity2.
		/// </summary>
		private const short Intensity2Offset = -32767;

		/// <summary>
		/// All three settings and their MeasCond must be non-null. Audiometer, SignalType2,
		/// SignalOutput1 and SignalOutput2 of the merged settings are read through .Value with no
		/// null check, while deltaSettings fields are tested against null to tell which values the
		/// caller asked to change.
		/// </summary>
		public void ExtraPreT2Validation(MeasurementSettings mergedSettings, 
                                      MeasurementSettings oldSettings,
                                      MeasurementSettings deltaSettings)
		{
			// Only T2Demo, Sparc, Dragonfly and DragonflyDemo continue; every other audiometer
			// returns before anything is logged or changed.
			switch (mergedSettings.Audiometer.Value)
			{
				case Audiometers.T2Demo:
				case Audiometers.Sparc:
				case Audiometers.Dragonfly:
				case Audiometers.DragonflyDemo:
					break;
				default:
					return;
			}

			switch (mergedSettings.MeasCond.TestMode)
			{
				case AudiometerTestMode.Speech:
					// In speech mode SignalType1 keeps speech from source A, B or C, and any other
					// value becomes SpeechFromMicrophone. For example, Tone becomes
					// SpeechFromMicrophone, while SpeechFromSourceC stays as it is.
					if ((mergedSettings.MeasCond.SignalType1 != TSignalType.SpeechFromSourceB) &&
						(mergedSettings.MeasCond.SignalType1 != TSignalType.SpeechFromSourceA))
					{
						if (mergedSettings.MeasCond.SignalType1 !=
							TSignalType.SpeechFromSourceC)
						{
							MeasurementSettings.LogIfDifferent(
								mergedSettings.MeasCond.SignalType1,
								TSignalType.SpeechFromMicrophone,
								"ExtraPreT2Validation (1), SignalType1.");
							mergedSettings.MeasCond.SignalType1 =
								TSignalType.SpeechFromMicrophone;
						}
					}

					// In speech mode SignalType2 may only mirror SignalType1; anything else,
					// including a different speech source, becomes Silence.
					if (mergedSettings.MeasCond.SignalType2 !=
						mergedSettings.MeasCond.SignalType1)
					{
						MeasurementSettings.LogIfDifferent(
							mergedSettings.MeasCond.SignalType2,
							TSignalType.Silence,
							"ExtraPreT2Validation (2), SignalType2.");
						mergedSettings.MeasCond.SignalType2 =
							TSignalType.Silence;
					}

					// Input channel 1 follows the speech source selection: SourceB gives channel
					// 2, and every other selection gives channel 1.
					if (mergedSettings.MeasCond.SpeechStimulusSourceSelection ==
						SpeechStimulusSource.SourceB)
					{
						MeasurementSettings.LogIfDifferent(
							mergedSettings.MeasCond.InputChannelNo1, (short) 2,
							"ExtraPreT2Validation (3), InputChannelNo1.");
						mergedSettings.MeasCond.InputChannelNo1 =
							(short) 2;
					}
					else
					{
						MeasurementSettings.LogIfDifferent(
							mergedSettings.MeasCond.InputChannelNo1,
							(short) 1,
							"ExtraPreT2Validation (4), InputChannelNo1.");
						mergedSettings.MeasCond.InputChannelNo1 =
							(short) 1;
					}

					// When channel 1 moved away from its old value and the caller did not set
					// channel 2 in the delta, channel 2 is taken from the old channel 2 rather
					// than the new channel 1. For example, old channels 1 and 2 with SourceB give
					// a new channel 1 of 2; the old channel 2 is not 1, so the new channel 2 is 1.
					if ((mergedSettings.MeasCond.InputChannelNo1 !=
						oldSettings.MeasCond.InputChannelNo1) &&
						(deltaSettings.MeasCond.InputChannelNo2 == null))
					{
						short newChannelNo2 =
							(short)
								((oldSettings.MeasCond.InputChannelNo2 == 1) ? 2 : 1);
						MeasurementSettings.LogIfDifferent(
							mergedSettings.MeasCond.InputChannelNo2,
							newChannelNo2,
							"ExtraPreT2Validation (5), InputChannelNo2.");
						mergedSettings.MeasCond.InputChannelNo2 =
							newChannelNo2;
					}
					break;

				case AudiometerTestMode.Stenger:
					// Stenger keeps Warble or else uses Tone on channel 1, and channel 2 always
					// copies channel 1, so both carry the same signal.
					if (mergedSettings.MeasCond.SignalType1 != TSignalType.Warble)
					{
						MeasurementSettings.LogIfDifferent(
							mergedSettings.MeasCond.SignalType1, TSignalType.Tone,
							"ExtraPreT2Validation (6), SignalType1.");
						mergedSettings.MeasCond.SignalType1 = TSignalType.Tone;
					}

					MeasurementSettings.LogIfDifferent(
						mergedSettings.MeasCond.SignalType2, mergedSettings.MeasCond.SignalType1,
						"ExtraPreT2Validation (7), SignalType2.");
					mergedSettings.MeasCond.SignalType2 =
						mergedSettings.MeasCond.SignalType1;
					break;

				default:
					// Other test modes keep Warble, Warbletone, Ipsilateral, SpeechFromMicrophone
					// or Crosschanneltone on channel 1; any other signal becomes Tone.
					if (mergedSettings.MeasCond.SignalType1 != TSignalType.Warble)
					{
						if (mergedSettings.MeasCond.SignalType1 !=
							TSignalType.Warbletone)
						{
							if (mergedSettings.MeasCond.SignalType1 !=
								TSignalType.Ipsilateral)
							{
								if (mergedSettings.MeasCond.SignalType1 !=
									TSignalType.SpeechFromMicrophone)
								{
									if (mergedSettings.MeasCond.SignalType1 !=
										TSignalType.Crosschanneltone)
									{
										MeasurementSettings.LogIfDifferent(
											mergedSettings.MeasCond.SignalType1,
											TSignalType.Tone,
											"ExtraPreT2Validation (8), SignalType1.");
										mergedSettings.MeasCond.SignalType1 =
											TSignalType.Tone;
									}
								}
							}
						}
					}

					// SignalType2 is kept if it is Noise, Contralateral or equal to SignalType1. A
					// different stimulus signal is reconciled with SignalType1, and a non-stimulus
					// signal becomes NarrowBandNoise.
					if (mergedSettings.MeasCond.SignalType2 !=
						TSignalType.Noise)
					{
						if (mergedSettings.MeasCond.SignalType2 !=
							TSignalType.Contralateral)
						{
							if (mergedSettings.MeasCond.SignalType2 !=
								mergedSettings.MeasCond.SignalType1)
							{
								if (MeasCondHelper.IsStimulusSignal(mergedSettings.MeasCond.
									SignalType2.Value))
								{
									// When the caller changed only SignalType2, and to Tone,
									// Warble or Warbletone, SignalType1 follows it; otherwise
									// SignalType2 is overwritten with SignalType1. For example,
									// delta SignalType2 = Warble with no SignalType1 and a merged
									// SignalType1 of Tone makes both Warble.
									if ((deltaSettings.MeasCond.SignalType2 !=
										null) && (deltaSettings.MeasCond.SignalType1 == null) &&
										((mergedSettings.MeasCond.SignalType2 ==
										TSignalType.Tone) ||
										 (mergedSettings.MeasCond.SignalType2 ==
										  TSignalType.Warble) ||
										 (mergedSettings.MeasCond.SignalType2 ==
										  TSignalType.Warbletone)))
									{
										MeasurementSettings.LogIfDifferent(
											mergedSettings.MeasCond.SignalType1,
											mergedSettings.MeasCond.SignalType2,
											"ExtraPreT2Validation (9), SignalType1.");
										mergedSettings.MeasCond.SignalType1 =
											mergedSettings.MeasCond.SignalType2;
									}
									else
									{
										MeasurementSettings.LogIfDifferent(
											mergedSettings.MeasCond.SignalType2,
											mergedSettings.MeasCond.SignalType1,
											"ExtraPreT2Validation (10), SignalType2.");
										mergedSettings.MeasCond.SignalType2 =
											mergedSettings.MeasCond.SignalType1;
									}
								}
								else
								{
									MeasurementSettings.LogIfDifferent(
										mergedSettings.MeasCond.SignalType2, TSignalType.NarrowBandNoise,
										"ExtraPreT2Validation (11), SignalType2.");
									mergedSettings.MeasCond.SignalType2 = TSignalType.NarrowBandNoise;
								}
							}
						}
					}
					break;
			}

			MeasurementSettings.LogIfDifferent(
				mergedSettings.MeasCond.UseMultiSpeaker, false,
				"ExtraPreT2Validation (12), UseMultiSpeaker.");
			// Multi-speaker is switched off in every test mode.
			mergedSettings.MeasCond.UseMultiSpeaker = false;

			// Each output for which IsPhone2 holds is replaced by MNR on the same side that
			// GetSide reports for it; the two outputs are checked independently.
			if (MeasCondHelper.IsPhone2(mergedSettings.MeasCond.SignalOutput1.Value))
			{
				TSignalOutput newSignalOutput1 = MeasCondHelper.ChangeToSide(TSignalOutput.MNR,
					MeasCondHelper.GetSide(mergedSettings.MeasCond.SignalOutput1.Value));
				MeasurementSettings.LogIfDifferent(
					mergedSettings.MeasCond.SignalOutput1, newSignalOutput1,
					"ExtraPreT2Validation (13), SignalOutput1.");
				mergedSettings.MeasCond.SignalOutput1 = newSignalOutput1;
			}

			if (MeasCondHelper.IsPhone2(mergedSettings.MeasCond.SignalOutput2.Value))
			{
				TSignalOutput newSignalOutput2 = MeasCondHelper.ChangeToSide(TSignalOutput.MNR,
					MeasCondHelper.GetSide(mergedSettings.MeasCond.SignalOutput2.Value));
				MeasurementSettings.LogIfDifferent(
					mergedSettings.MeasCond.SignalOutput2, newSignalOutput2,
					"ExtraPreT2Validation (14), SignalOutput2.");
				mergedSettings.MeasCond.SignalOutput2 = newSignalOutput2;
			}

			// For non-speech air binaural tests, output1 is put on the side from the old settings.
			// Right stays Right and every other state becomes Left. Output2, unless it is None,
			// goes to the opposite ear.
			if ((mergedSettings.MeasCond.TestMode != AudiometerTestMode.Speech) &&
				(MeasCondHelper.IsAir(mergedSettings.MeasCond)) &&
				(MeasCondHelper.IsBinaural(mergedSettings.MeasCond)))
			{
				EarStates state = MeasCondHelper.GetSide(oldSettings.MeasCond);
				if (state != EarStates.Right)
					state = EarStates.Left;

				TSignalOutput newSignalOutput1 = MeasCondHelper.ChangeToSide(
					mergedSettings.MeasCond.SignalOutput1.Value, state);
				MeasurementSettings.LogIfDifferent(mergedSettings.MeasCond.SignalOutput1,
				                                   newSignalOutput1,
				                                   "ExtraPreT2Validation (15), SignalOutput1.");
				mergedSettings.MeasCond.SignalOutput1 = newSignalOutput1;

				if (mergedSettings.MeasCond.SignalOutput2.Value !=
					TSignalOutput.None)
				{
					TSignalOutput newSignalOutput2 =
						MeasCondHelper.ChangeToSide(
							mergedSettings.MeasCond.SignalOutput2.Value,
							state == EarStates.Left ? EarStates.Right : EarStates.Left);
					MeasurementSettings.LogIfDifferent(
						mergedSettings.MeasCond.SignalOutput2, newSignalOutput2,
						"ExtraPreT2Validation (16), SignalOutput2.");
					mergedSettings.MeasCond.SignalOutput2 = newSignalOutput2;
				}
			}

			// Computed once after the phone and binaural changes above, and reused by the later
			// checks without being recomputed.
			var isFrontBackActive = MeasCondHelper.IsFrontBackActive(mergedSettings);
			// Exactly one branch of this chain runs, chosen by the kind of output1. A binaural
			// setup without front/back clears output2; the other branches force output2 to a
			// fallback only when it does not match.
			if ((MeasCondHelper.IsBinaural(mergedSettings.MeasCond)) && !isFrontBackActive)
			{
				MeasurementSettings.LogIfDifferent(
					mergedSettings.MeasCond.SignalOutput2, TSignalOutput.None,
					"ExtraPreT2Validation (17), SignalOutput2.");
				mergedSettings.MeasCond.SignalOutput2 = TSignalOutput.None;
			}
			else if (MeasCondHelper.IsFreeField(mergedSettings.MeasCond.SignalOutput1.Value))
			{
				// With free-field output1, output2 is kept if it is free field or air; otherwise
				// it becomes DIR.
				if (!MeasCondHelper.IsFreeField(mergedSettings.MeasCond.SignalOutput2.Value))
				{
					if (!MeasCondHelper.IsAir(mergedSettings.MeasCond.SignalOutput2.Value))
					{
						TSignalOutput newSignalOutput2 = TSignalOutput.DIR;
						MeasurementSettings.LogIfDifferent(
							mergedSettings.MeasCond.SignalOutput2,
							newSignalOutput2,
							"ExtraPreT2Validation (18), SignalOutput2.");
						mergedSettings.MeasCond.SignalOutput2 = newSignalOutput2;
					}
				}
			}
			else if (MeasCondHelper.IsBone(mergedSettings.MeasCond.SignalOutput1.Value))
			{
				// With bone output1, output2 is kept only if it is air; otherwise it becomes DIR.
				if (!MeasCondHelper.IsAir(mergedSettings.MeasCond.SignalOutput2.Value))
				{
					TSignalOutput newSignalOutput2 = TSignalOutput.DIR;
					MeasurementSettings.LogIfDifferent(mergedSettings.MeasCond.SignalOutput2,
					                                   newSignalOutput2,
					                                   "ExtraPreT2Validation (19), SignalOutput2.");

					mergedSettings.MeasCond.SignalOutput2 = newSignalOutput2;
				}
			}
			else if (MeasCondHelper.IsInsert(mergedSettings.MeasCond.SignalOutput1.Value))
			{
				// With insert output1, output2 is kept if it is bone or insert; otherwise it
				// becomes BCL.
				if (!MeasCondHelper.IsBone(mergedSettings.MeasCond.SignalOutput2.Value))
				{
					if (!MeasCondHelper.IsInsert(mergedSettings.MeasCond.SignalOutput2.
						Value))
					{
						TSignalOutput newSignalOutput2 = TSignalOutput.BCL;
						MeasurementSettings.LogIfDifferent(
							mergedSettings.MeasCond.SignalOutput2,
							newSignalOutput2,
							"ExtraPreT2Validation (20), SignalOutput2.");
						mergedSettings.MeasCond.SignalOutput2 = newSignalOutput2;
					}
				}
			}
			else if (!MeasCondHelper.IsBone(mergedSettings.MeasCond.SignalOutput2.Value))
			{
				// For any other output1, output2 is kept if it is bone or phone; otherwise it
				// becomes DIR.
				if (!MeasCondHelper.IsPhone(mergedSettings.MeasCond.SignalOutput2.Value))
				{
					TSignalOutput newSignalOutput2 = TSignalOutput.DIR;
					MeasurementSettings.LogIfDifferent(
						mergedSettings.MeasCond.SignalOutput2, newSignalOutput2,
						"ExtraPreT2Validation (21), SignalOutput2.");
					mergedSettings.MeasCond.SignalOutput2 = newSignalOutput2;
				}
			}

			// Sides are aligned only while output2 is in use. earOut1 tracks output1's side and is
			// refreshed if output1 moves; earOut11 keeps output1's side as it was before this
			// block.
			if (mergedSettings.MeasCond.SignalOutput2.Value != TSignalOutput.None)
			{
				EarStates earOut11 =
					MeasCondHelper.GetSide(mergedSettings.MeasCond.SignalOutput1.Value);
				EarStates earOut1 = earOut11;
				EarStates earOut2 =
					MeasCondHelper.GetSide(mergedSettings.MeasCond.SignalOutput2.Value);

				// A free-field output1 at Middle, paired with a non-free-field output2, is moved
				// to the side GetEarFromIpsi derives from output2's side. earOut1 is then re-read
				// so the checks below see the new side.
				if (MeasCondHelper.IsFreeField(mergedSettings.MeasCond.SignalOutput1.Value))
				{
					if (!MeasCondHelper.IsFreeField(mergedSettings.MeasCond.SignalOutput2.
						Value)
						&& (earOut11 == EarStates.Middle))
					{
						var earFromIpsi = mergedSettings.GetEarFromIpsi(earOut2);
						TSignalOutput newSignalOutput1 = MeasCondHelper.ChangeToSide(
							mergedSettings.MeasCond.SignalOutput1.Value,
							earFromIpsi);
						MeasurementSettings.LogIfDifferent(
							mergedSettings.MeasCond.SignalOutput1,
							newSignalOutput1,
							"ExtraPreT2Validation (22), SignalOutput1.");
						mergedSettings.MeasCond.SignalOutput1 = newSignalOutput1;
						earOut1 =
							MeasCondHelper.GetSide(
								mergedSettings.MeasCond.SignalOutput1.Value);
					}
				}

				// With front/back active and output1 still free field at Middle, output2 is
				// switched OFF instead of being given a side.
				if (isFrontBackActive && (earOut1 == EarStates.Middle) &&
					MeasCondHelper.IsFreeField(mergedSettings.MeasCond.SignalOutput1.Value))
				{
					MeasurementSettings.LogIfDifferent(
						mergedSettings.MeasCond.SignalOutput2, TSignalOutput.OFF,
						"ExtraPreT2Validation (23), SignalOutput2.");
					mergedSettings.MeasCond.SignalOutput2 = TSignalOutput.OFF;
				}
				else if ((deltaSettings.MeasCond.SignalOutput2 == null) ||
					(MeasCondHelper.GetSide(mergedSettings.MeasCond.SignalOutput2.Value) ==
						EarStates.None) ||
					(MeasCondHelper.GetSide(mergedSettings.MeasCond.SignalOutput2.Value) ==
						EarStates.Both) ||
					(MeasCondHelper.GetSide(mergedSettings.MeasCond.SignalOutput2.Value) ==
						EarStates.Middle))
				{
					// Reached when the caller did not set output2, or when output2's side is None,
					// Both or Middle; output2 is then moved to the side GetEarFromIpsi derives
					// from earOut1. An explicitly requested output2 with a definite side is left
					// alone.
					var earFromIpsi = mergedSettings.GetEarFromIpsi(earOut1);
					TSignalOutput newSignalOutput2 = MeasCondHelper.ChangeToSide(
						mergedSettings.MeasCond.SignalOutput2.Value,
						earFromIpsi);
					MeasurementSettings.LogIfDifferent(
						mergedSettings.MeasCond.SignalOutput2,
						newSignalOutput2,
						"ExtraPreT2Validation (24), SignalOutput2.");
					mergedSettings.MeasCond.SignalOutput2 = newSignalOutput2;
				}

				// Holds output2's side after the changes above, so PossiblySetLastIpsiState
				// receives the final pair of sides.
				EarStates earOut1b =
					MeasCondHelper.GetSide(mergedSettings.MeasCond.SignalOutput2.Value);
				mergedSettings.PossiblySetLastIpsiState(earOut1, earOut1b);

				// A Middle output1 without front/back clears output2. This runs after
				// PossiblySetLastIpsiState, so the state recorded above still reflects the output2
				// that existed before clearing.
				if ((earOut1 == EarStates.Middle) && !isFrontBackActive)
				{
					MeasurementSettings.LogIfDifferent(
						mergedSettings.MeasCond.SignalOutput2, TSignalOutput.None,
						"ExtraPreT2Validation (25), SignalOutput2.");
					mergedSettings.MeasCond.SignalOutput2 = TSignalOutput.None;
				}
			}

			// A level step of 20 is reduced to 10; any other value passes through unchanged.
			if (mergedSettings.LevelStep == 20)
				mergedSettings.LevelStep = 10;

			// Compares with the old value and assigns nothing, so it logs any level step change,
			// including one the caller made before this method ran.
			MeasurementSettings.LogIfDifferent(mergedSettings.LevelStep, oldSettings.
				LevelStep, "ExtraPreT2Validation (26), LevelStep.");

			MeasurementSettings.LogIfDifferent(mergedSettings.FrequencyResolution,
			                                   oldSettings.FrequencyResolution,
			                                   "ExtraPreT2Validation (27), FrequencyResolution.");

			// Frequency resolution is rebuilt from oldSettings through GetStandardResolution, so
			// any resolution the caller placed in the merged settings is discarded. The log call
			// above compares merged and old before this assignment.
			mergedSettings.FrequencyResolution =
				EnumUtil.GetStandardResolution(oldSettings.FrequencyResolution);

			// The following selections are fixed whatever the caller asked for: binaural insert
			// phones, mastoid bone conductor, single patient responder and talk-to-assistant off.
			MeasurementSettings.LogIfDifferent(
				mergedSettings.MeasCond.InsertPhoneSelection, InsertPhoneSelection.Binaural,
				"ExtraPreT2Validation (28), InsertPhoneSelection.");
			mergedSettings.MeasCond.InsertPhoneSelection =
				InsertPhoneSelection.Binaural;

			MeasurementSettings.LogIfDifferent(
				mergedSettings.MeasCond.BoneConductorSelection, BoneConductorSelection.Mastoid,
				"ExtraPreT2Validation (29), BoneConductorSelection.");
			mergedSettings.MeasCond.BoneConductorSelection = BoneConductorSelection.Mastoid;

			MeasurementSettings.LogIfDifferent(
				mergedSettings.MeasCond.PatientResponderSelection, PatientResponderSelection.Single,
				"ExtraPreT2Validation (30), PatientResponderSelection.");
			mergedSettings.MeasCond.PatientResponderSelection =
				PatientResponderSelection.Single;

			MeasurementSettings.LogIfDifferent(
				mergedSettings.InterCom.TalkToAssistantOn, false,
				"ExtraPreT2Validation (31), TalkToAssistantOn.");
			mergedSettings.InterCom.TalkToAssistantOn = false;

			// Assigned with no LogIfDifferent call; the change still reaches deltaSettings through
			// UpdateDeltaSettings.
			mergedSettings.InterCom.MicrophoneSelection = MicrophoneSelection.Table;

			// Runs last, so the delta reflects every adjustment made above.
			UpdateDeltaSettings(oldSettings, mergedSettings, deltaSettings);
		}

		/// <summary>
		/// For each field the pre pass can touch, writes the merged value into deltaSettings only
		/// when it differs from oldSettings. A delta entry whose field ends up equal to the old
		/// value is neither written nor cleared, and fields outside this list are not examined.
		/// </summary>
		static void UpdateDeltaSettings(MeasurementSettings oldSettings,
			MeasurementSettings mergedSettings, MeasurementSettings deltaSettings)
		{
			if (mergedSettings.MeasCond.SignalType1 != oldSettings.MeasCond.SignalType1)
			{
				deltaSettings.MeasCond.SignalType1 =
				mergedSettings.MeasCond.SignalType1;
			}

			if (mergedSettings.MeasCond.SignalType2 != oldSettings.MeasCond.SignalType2)
			{
				deltaSettings.MeasCond.SignalType2 =
				mergedSettings.MeasCond.SignalType2;
			}

			if (mergedSettings.MeasCond.InputChannelNo1 != oldSettings.MeasCond.InputChannelNo1)
			{
				deltaSettings.MeasCond.InputChannelNo1 =
				mergedSettings.MeasCond.InputChannelNo1;
			}

			if (mergedSettings.MeasCond.InputChannelNo2 != oldSettings.MeasCond.InputChannelNo2)
			{
				deltaSettings.MeasCond.InputChannelNo2 =
				mergedSettings.MeasCond.InputChannelNo2;
			}

			if (mergedSettings.MeasCond.UseMultiSpeaker != oldSettings.MeasCond.UseMultiSpeaker)
			{
				deltaSettings.MeasCond.UseMultiSpeaker =
				mergedSettings.MeasCond.UseMultiSpeaker;
			}

			if (mergedSettings.MeasCond.SignalOutput1 != oldSettings.MeasCond.SignalOutput1)
			{
				deltaSettings.MeasCond.SignalOutput1 =
				mergedSettings.MeasCond.SignalOutput1;
			}

			if (mergedSettings.MeasCond.SignalOutput2 != oldSettings.MeasCond.SignalOutput2)
			{
				deltaSettings.MeasCond.SignalOutput2 =
				mergedSettings.MeasCond.SignalOutput2;
			}

			if (mergedSettings.LevelStep != oldSettings.LevelStep)
			{
				deltaSettings.LevelStep =
				mergedSettings.LevelStep;
			}

			if (mergedSettings.FrequencyResolution != oldSettings.FrequencyResolution)
			{
				deltaSettings.FrequencyResolution =
				mergedSettings.FrequencyResolution;
			}

			if (mergedSettings.InterCom.TalkToAssistantOn != oldSettings.InterCom.TalkToAssistantOn)
			{
				deltaSettings.InterCom.TalkToAssistantOn =
				mergedSettings.InterCom.TalkToAssistantOn;
			}

			if (mergedSettings.InterCom.MicrophoneSelection !=
				oldSettings.InterCom.MicrophoneSelection)
			{
				deltaSettings.InterCom.MicrophoneSelection =
				mergedSettings.InterCom.MicrophoneSelection;
			}

			if (mergedSettings.MeasCond.InsertPhoneSelection !=
				oldSettings.MeasCond.InsertPhoneSelection)
			{
				deltaSettings.MeasCond.InsertPhoneSelection =
				mergedSettings.MeasCond.InsertPhoneSelection;
			}

			if (mergedSettings.MeasCond.BoneConductorSelection !=
				oldSettings.MeasCond.BoneConductorSelection)
			{
				deltaSettings.MeasCond.BoneConductorSelection =
				mergedSettings.MeasCond.BoneConductorSelection;
			}

			if (mergedSettings.MeasCond.PatientResponderSelection !=
				oldSettings.MeasCond.PatientResponderSelection)
			{
				deltaSettings.MeasCond.PatientResponderSelection =
				mergedSettings.MeasCond.PatientResponderSelection;
			}
		}

		/// <summary>
		/// Uses the same audiometer filter as the pre pass. It reconciles StimLock, Channel2On,
		/// Channel2Reverse and both Intensity2 values, then records any of these that differ from
		/// oldSettings.
		/// </summary>
		public void ExtraPostT2Validation(MeasurementSettings mergedSettings,
			MeasurementSettings oldSettings, MeasurementSettings deltaSettings)
		{
			switch (mergedSettings.Audiometer.Value)
			{
				case Audiometers.T2Demo:
				case Audiometers.Sparc:
				case Audiometers.Dragonfly:
				case Audiometers.DragonflyDemo:
					break;
				default:
					return;
			}

			var isFrontBackActive = MeasCondHelper.IsFrontBackActive(mergedSettings);
			// A binaural setup without front/back turns channel 2 off entirely; each of the three
			// flags is logged before the chained assignment sets all of them to false.
			if ((MeasCondHelper.IsBinaural(mergedSettings.MeasCond)) && !isFrontBackActive)
			{
				MeasurementSettings.LogIfDifferent(
					mergedSettings.StimLock, false,
					"ExtraPostT2Validation (1)");
				MeasurementSettings.LogIfDifferent(
					mergedSettings.Channel2On, false,
					"ExtraPostT2Validation (2)");
				MeasurementSettings.LogIfDifferent(
					mergedSettings.Channel2Reverse, false,
					"ExtraPostT2Validation (3)");

				mergedSettings.StimLock =
					mergedSettings.Channel2On =
						mergedSettings.Channel2Reverse = false;

				// Called before the two Intensity2 values are overwritten with the marker, so it
				// can still see the current intensities.
				mergedSettings.PossiblySetLastIntensity2();

				MeasurementSettings.LogIfDifferent(mergedSettings.SpeechPoint.Intensity2,
					Intensity2Offset, "ExtraPostT2Validation (4)");
				MeasurementSettings.LogIfDifferent(mergedSettings.TonePoint.Intensity2,
					Intensity2Offset, "ExtraPostT2Validation (5)");

				mergedSettings.SpeechPoint.Intensity2 = Intensity2Offset;
				mergedSettings.TonePoint.Intensity2 = Intensity2Offset;
			}
			else
			{
				// Otherwise, a point that still holds the marker from an earlier binaural pass is
				// refilled from GetLastIntensity2, while a real value is kept. Each point is
				// checked on its own and fetches the last value separately.
				if (mergedSettings.SpeechPoint.Intensity2 == Intensity2Offset)
				{
					var last2 = mergedSettings.GetLastIntensity2();

					MeasurementSettings.LogIfDifferent(
						mergedSettings.SpeechPoint.Intensity2, last2,
						"ExtraPostT2Validation (6)");
					mergedSettings.SpeechPoint.Intensity2 = last2;
				}

				if (mergedSettings.TonePoint.Intensity2 == Intensity2Offset)
				{
					var last2 = mergedSettings.GetLastIntensity2();

					MeasurementSettings.LogIfDifferent(mergedSettings.TonePoint.Intensity2,
						last2, "ExtraPostT2Validation (7)");
					mergedSettings.TonePoint.Intensity2 = last2;
				}
			}

			// Records the five post-pass fields in deltaSettings by the same rule as
			// UpdateDeltaSettings: a field is written only when the merged value differs from the
			// old one.
			if (mergedSettings.Channel2On != oldSettings.Channel2On)
			{
				deltaSettings.Channel2On =
				mergedSettings.Channel2On;
			}

			if (mergedSettings.Channel2Reverse != oldSettings.Channel2Reverse)
			{
				deltaSettings.Channel2Reverse =
				mergedSettings.Channel2Reverse;
			}

			if (mergedSettings.StimLock != oldSettings.StimLock)
			{
				deltaSettings.StimLock =
				mergedSettings.StimLock;
			}

			if (mergedSettings.TonePoint.Intensity2 != oldSettings.TonePoint.
				Intensity2)
			{
				deltaSettings.TonePoint.Intensity2 = mergedSettings.TonePoint.
					Intensity2;
			}

			if (mergedSettings.SpeechPoint.Intensity2 != oldSettings.
				SpeechPoint.Intensity2)
			{
				deltaSettings.SpeechPoint.Intensity2 =
				mergedSettings.SpeechPoint.Intensity2;
			}
		}
	}
}
