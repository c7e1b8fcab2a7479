/*
 * Moves measurement options in both directions between a stored configuration and device
 * measurement settings. The SetDevice methods read configuration values, often from the section
 * that belongs to the active TM, and pass them to a MeasurementSettings through its Set...Changed
 * calls. The SetConfig methods do the reverse from an IDeltaMeasurementSettings, and they write a
 * field only when the delta reports a new value for it, so settings the device did not change keep
 * their stored values. Most methods are static and take everything they need as arguments.
 * SetDeviceFrequencyResolution reads the current device settings through _deviceManager, and
 * SetConfigLevelSettingAllowStim chooses its branch from the instance field _activeTm.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic
{
    internal partial class Config2Device : IDisposable
    {
        #region Static Methods

        /// <summary>
        /// Sends the stored aided condition of the active TM to the device settings. Only TM.TT,
        /// WRS, PAED and LOUD have a source section, and any other TM leaves measSettings
        /// untouched. The mix of break and return has no effect because nothing follows the switch.
        /// </summary>
        private static void SetDeviceAidedCondition(MeasurementSettings measSettings, Data.Configuration.IConfiguration config, global::BriteMex.Plugin.Aud.TM activeTM)
        {
            switch (activeTM)
            {
                case global::BriteMex.Plugin.Aud.TM.TT:
                    measSettings.SetDeviceAidedConditionChanged(config.ToneMeasurementSettings.AidedCondition);
                    break;
                case global::BriteMex.Plugin.Aud.TM.WRS:
                    measSettings.SetDeviceAidedConditionChanged(config.SpeechMeasurementSettings.AidedCondition);
                    return;
                case global::BriteMex.Plugin.Aud.TM.PAED:
                    measSettings.SetDeviceAidedConditionChanged(config.PediatricMeasurementSettings.AidedCondition);
                    return;
                case global::BriteMex.Plugin.Aud.TM.LOUD:
                    measSettings.SetDeviceAidedConditionChanged(config.LoudnessScalingMeasurementSettings.AidedCondition);
                    return;
            }
        }

        /// <summary>
        /// Copies a changed aided condition from the delta into the configuration section of the
        /// active TM, for the same four TMs that SetDeviceAidedCondition reads from.
        /// </summary>
        private static void SetConfigAidedCondition(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config,
                                                    global::BriteMex.Plugin.Aud.TM activeTM)
        {
            // Without this guard an unchanged delta would overwrite the stored aided condition
            // with whatever GetValueAidedCondition returns.
            if (!measSettings.NewValueAidedCondition())
            {
                return;
            }

            switch (activeTM)
            {
                case global::BriteMex.Plugin.Aud.TM.TT:
                    config.ToneMeasurementSettings.AidedCondition = measSettings.GetValueAidedCondition();
                    break;
                case global::BriteMex.Plugin.Aud.TM.WRS:
                    config.SpeechMeasurementSettings.AidedCondition = measSettings.GetValueAidedCondition();
                    return;
                case global::BriteMex.Plugin.Aud.TM.PAED:
                    config.PediatricMeasurementSettings.AidedCondition = measSettings.GetValueAidedCondition();
                    return;
                case global::BriteMex.Plugin.Aud.TM.LOUD:

                    // The LOUD section stores a reduced form of the condition, so the value goes
                    // through GetAidedSimple before it is saved. The other three TMs store the
                    // value as received.
                    var condition = measSettings.GetValueAidedCondition();

                    config.LoudnessScalingMeasurementSettings.AidedCondition = condition.GetAidedSimple();
                    return;
            }
        }


        /// <summary>
        /// When Localization.EnableBSA is on, the stored flag is forced to true even if the delta
        /// has no change or carries false. For example, EnableBSA true with a delta value of false
        /// stores true. EnableBSA false with no new value in the delta leaves the flag as it was.
        /// </summary>
        private static void SetStoreSeparateMaskedAndUnmaskedThresholds(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            if (measSettings.NewValueStoreSeparateMaskedAndUnmaskedThresholds() ||
                config.PluginConfiguration.Localization.EnableBSA)
            {
                config.ToneMeasurementSettings.StoreSeparateMaskedAndUnmaskedThresholds =
                    config.PluginConfiguration.Localization.EnableBSA ||
                    measSettings.GetValueStoreSeparateMaskedAndUnmaskedThresholds();
            }
        }

        /// <summary>
        /// Writes TurnMaskingOffOnStore only when the delta reports a change, and the value is the
        /// same for every TM.
        /// </summary>
        private static void SetTurnMaskingOffOnStore(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            if (measSettings.NewValueTurnMaskingOffOnStore())
            {
                config.ToneMeasurementSettings.TurnMaskingOffOnStore = measSettings.GetValueTurnMaskingOffOnStore();
            }
        }

        /// <summary>
        /// ResetLevelOnTransducerChange lives in GeneralMeasurementSettings, so it is shared across
        /// TMs and is written only on a reported change.
        /// </summary>
        private static void SetConfigResetLevelOnTransducerChange(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            if (measSettings.NewValueResetLevelOnTransducerChange())
            {
                config.GeneralMeasurementSettings.ResetLevelOnTransducerChange = measSettings.GetValueResetLevelOnTransducerChange();
            }
        }

        /// <summary>
        /// Unlike its neighbours, this method reads the nullable
        /// MeasCond.TurnOffMaskingWhenChangingEar directly instead of calling a NewValue method. A
        /// non-null value counts as a change and its Value is stored, while null leaves the
        /// configuration as it was.
        /// </summary>
        private static void SetConfigTurnOffMaskingWhenChangingEar(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            if (measSettings.MeasCond.TurnOffMaskingWhenChangingEar != null)
            {
                config.GeneralMeasurementSettings.TurnOffMaskingWhenChangingEar = measSettings.MeasCond.TurnOffMaskingWhenChangingEar.Value;
            }
        }

        /// <summary>
        /// Sends the Inverse flag of the requested channel from the active TM's section as the
        /// device's continuous setting. For most TMs only the channel passed in is touched, and the
        /// other channel keeps its current device value.
        /// </summary>
        private static void SetDeviceContinuous(MeasurementSettings measSettings, Data.Configuration.IConfiguration config,
                                                global::BriteMex.Plugin.Aud.TM activeTM, Channel channel)
        {
            switch (activeTM)
            {
                case global::BriteMex.Plugin.Aud.TM.TT:
                    if (channel == Channel.Channel1)
                    {
                        measSettings.SetDeviceContinuousChanged(config.ToneMeasurementSettings.Channel1.Inverse,
                                                  Channel.Channel1);
                    }
                    if (channel == Channel.Channel2)
                    {
                        measSettings.SetDeviceContinuousChanged(config.ToneMeasurementSettings.Channel2.Inverse,
                                                  Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.WRS:
                    if (channel == Channel.Channel1)
                    {
                        measSettings.SetDeviceContinuousChanged(config.SpeechMeasurementSettings.Channel1.Inverse,
                                                  Channel.Channel1);
                    }
                    if (channel == Channel.Channel2)
                    {
                        measSettings.SetDeviceContinuousChanged(config.SpeechMeasurementSettings.Channel2.Inverse,
                                                  Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.SISI:
                    if (channel == Channel.Channel1)
                    {
                        // The SISI, DLI, ABLB and MLD channels are cast to ISpecialTestChannel to
                        // reach Inverse. If a channel object does not implement that interface,
                        // the cast throws InvalidCastException.
                        measSettings.SetDeviceContinuousChanged(((Data.Configuration.ISpecialTestChannel) config.SISIMeasurementSettings.Channel1).Inverse,
                                                  Channel.Channel1);
                    }
                    if (channel == Channel.Channel2)
                    {
                        measSettings.SetDeviceContinuousChanged(((Data.Configuration.ISpecialTestChannel) config.SISIMeasurementSettings.Channel2).Inverse,
                                                  Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.DLI:
                    if (channel == Channel.Channel1)
                    {
                        measSettings.SetDeviceContinuousChanged(((Data.Configuration.ISpecialTestChannel) config.DLIMeasurementSettings.Channel1).Inverse, Channel.Channel1);
                    }
                    if (channel == Channel.Channel2)
                    {
                        measSettings.SetDeviceContinuousChanged(((Data.Configuration.ISpecialTestChannel) config.DLIMeasurementSettings.Channel2).Inverse, Channel.Channel2);
                    }
                    break;
                // For ABLB, Channel1 is sent only when it is the requested channel, but Channel2
                // is always set from the Channel1 Inverse flag, whichever channel was requested. A
                // call for Channel1 therefore gives both channels the same flag.
                case global::BriteMex.Plugin.Aud.TM.ABLB:
                    if (channel == Channel.Channel1)
                    {
                        measSettings.SetDeviceContinuousChanged(((Data.Configuration.ISpecialTestChannel) config.ABLBMeasurementSettings.Channel1).Inverse, Channel.Channel1);
                    }
                    measSettings.SetDeviceContinuousChanged(((Data.Configuration.ISpecialTestChannel) config.ABLBMeasurementSettings.Channel1).Inverse, Channel.Channel2);
                    // When the ABLB Channel1 flag is true, the device's special test state is also
                    // set to MeasurementState.Pretone. When the flag is false, the special test
                    // state is not touched.
                    if (((Data.Configuration.ISpecialTestChannel) config.ABLBMeasurementSettings.Channel1).Inverse)
                    {
                        measSettings.SetDeviceSpecialTestStateChanged(MeasurementState.Pretone);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.MLD:
                    if (channel == Channel.Channel1)
                    {
                        measSettings.SetDeviceContinuousChanged(((Data.Configuration.ISpecialTestChannel) config.MLDMeasurementSettings.Channel1).Inverse, Channel.Channel1);
                    }
                    if (channel == Channel.Channel2)
                    {
                        measSettings.SetDeviceContinuousChanged(((Data.Configuration.ISpecialTestChannel) config.MLDMeasurementSettings.Channel2).Inverse, Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.QUIK:
                    if (channel == Channel.Channel1)
                    {
                        measSettings.SetDeviceContinuousChanged(config.QuickSINMeasurementSettings.Channel1.Inverse,
                                                  Channel.Channel1);
                    }
                    if (channel == Channel.Channel2)
                    {
                        measSettings.SetDeviceContinuousChanged(config.QuickSINMeasurementSettings.Channel2.Inverse,
                                                  Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.RWSL:
                    if (channel == Channel.Channel1)
                    {
                        measSettings.SetDeviceContinuousChanged(config.LipReadMeasurementSettings.Channel1.Inverse,
                                                  Channel.Channel1);
                    }
                    if (channel == Channel.Channel2)
                    {
                        measSettings.SetDeviceContinuousChanged(config.LipReadMeasurementSettings.Channel2.Inverse,
                                                  Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.BEK:
                    if (channel == Channel.Channel1)
                    {
                        measSettings.SetDeviceContinuousChanged(config.BekesyMeasurementSettings.Channel1.Inverse,
                                                  Channel.Channel1);
                    }
                    if (channel == Channel.Channel2)
                    {
                        measSettings.SetDeviceContinuousChanged(config.BekesyMeasurementSettings.Channel2.Inverse,
                                                  Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.PAED:
                    if (channel == Channel.Channel1)
                    {
                        measSettings.SetDeviceContinuousChanged(config.PediatricMeasurementSettings.Channel1.Inverse,
                                                  Channel.Channel1);
                    }
                    if (channel == Channel.Channel2)
                    {
                        measSettings.SetDeviceContinuousChanged(config.PediatricMeasurementSettings.Channel2.Inverse,
                                                  Channel.Channel2);
                    }
                    break;
                // TIN and LOUD read no configuration and always send false for the requested
                // channel.
                case global::BriteMex.Plugin.Aud.TM.TIN:
                    measSettings.SetDeviceContinuousChanged(false, channel);
                    break;
                case global::BriteMex.Plugin.Aud.TM.LOUD:
                    measSettings.SetDeviceContinuousChanged(false, channel);
                    break;
                // These TMs change nothing on the device. Any TM value not listed falls to default
                // and throws, so a new TM member needs its own case here and in
                // SetConfigContinuous.
                case global::BriteMex.Plugin.Aud.TM.ANL:
                case global::BriteMex.Plugin.Aud.TM.Generic:
                case global::BriteMex.Plugin.Aud.TM.NONE:
                case global::BriteMex.Plugin.Aud.TM.LAST:
                case global::BriteMex.Plugin.Aud.TM.UNDEFINED:
                    break;
                default:
                    throw new ArgumentException("Unknown TM: " + activeTM);
            }
        }

        /// <summary>
        /// Writes changed continuous flags back to the Inverse field of the active TM's section.
        /// There is no channel argument, so each channel is checked on its own and only the
        /// channels the delta reports as changed are written.
        /// </summary>
        private static void SetConfigContinuous(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config,
                                                global::BriteMex.Plugin.Aud.TM activeTM)
        {
            switch (activeTM)
            {
                case global::BriteMex.Plugin.Aud.TM.PAED:
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        config.PediatricMeasurementSettings.Channel1.Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    if (measSettings.NewValueContinuous(Channel.Channel2))
                    {
                        config.PediatricMeasurementSettings.Channel2.Inverse = measSettings.GetValueContinuous(Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.TT:
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        config.ToneMeasurementSettings.Channel1.Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    if (measSettings.NewValueContinuous(Channel.Channel2))
                    {
                        config.ToneMeasurementSettings.Channel2.Inverse = measSettings.GetValueContinuous(Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.WRS:
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        config.SpeechMeasurementSettings.Channel1.Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    if (measSettings.NewValueContinuous(Channel.Channel2))
                    {
                        config.SpeechMeasurementSettings.Channel2.Inverse = measSettings.GetValueContinuous(Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.SISI:

                    // As on the device side, the SISI, DLI, ABLB and MLD channels are cast to
                    // ISpecialTestChannel before Inverse can be assigned.
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        ((Data.Configuration.ISpecialTestChannel) config.SISIMeasurementSettings.Channel1).Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    if (measSettings.NewValueContinuous(Channel.Channel2))
                    {
                        ((Data.Configuration.ISpecialTestChannel) config.SISIMeasurementSettings.Channel2).Inverse = measSettings.GetValueContinuous(Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.DLI:
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        ((Data.Configuration.ISpecialTestChannel) config.DLIMeasurementSettings.Channel1).Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    if (measSettings.NewValueContinuous(Channel.Channel2))
                    {
                        ((Data.Configuration.ISpecialTestChannel) config.DLIMeasurementSettings.Channel2).Inverse = measSettings.GetValueContinuous(Channel.Channel2);
                    }

                    break;
                // Only Channel1 is saved for ABLB. This matches SetDeviceContinuous, which builds
                // the device's Channel2 from the Channel1 flag instead of a stored Channel2 value.
                case global::BriteMex.Plugin.Aud.TM.ABLB:
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        ((Data.Configuration.ISpecialTestChannel) config.ABLBMeasurementSettings.Channel1).Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    break;
                case global::BriteMex.Plugin.Aud.TM.MLD:
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        ((Data.Configuration.ISpecialTestChannel) config.MLDMeasurementSettings.Channel1).Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    if (measSettings.NewValueContinuous(Channel.Channel2))
                    {
                        ((Data.Configuration.ISpecialTestChannel) config.MLDMeasurementSettings.Channel2).Inverse = measSettings.GetValueContinuous(Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.QUIK:
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        config.QuickSINMeasurementSettings.Channel1.Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    if (measSettings.NewValueContinuous(Channel.Channel2))
                    {
                        config.QuickSINMeasurementSettings.Channel2.Inverse = measSettings.GetValueContinuous(Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.RWSL:
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        config.LipReadMeasurementSettings.Channel1.Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    if (measSettings.NewValueContinuous(Channel.Channel2))
                    {
                        config.LipReadMeasurementSettings.Channel2.Inverse = measSettings.GetValueContinuous(Channel.Channel2);
                    }
                    break;
                case global::BriteMex.Plugin.Aud.TM.BEK:
                    if (measSettings.NewValueContinuous(Channel.Channel1))
                    {
                        config.BekesyMeasurementSettings.Channel1.Inverse = measSettings.GetValueContinuous(Channel.Channel1);
                    }

                    if (measSettings.NewValueContinuous(Channel.Channel2))
                    {
                        config.BekesyMeasurementSettings.Channel2.Inverse = measSettings.GetValueContinuous(Channel.Channel2);
                    }
                    break;
                // TIN and LOUD are no-ops here, while SetDeviceContinuous always sends false for
                // them, so a continuous change made under those TMs is never stored.
                case global::BriteMex.Plugin.Aud.TM.ANL:
                case global::BriteMex.Plugin.Aud.TM.Generic:
                case global::BriteMex.Plugin.Aud.TM.NONE:
                case global::BriteMex.Plugin.Aud.TM.TIN:
                case global::BriteMex.Plugin.Aud.TM.LOUD:
                case global::BriteMex.Plugin.Aud.TM.LAST:
                case global::BriteMex.Plugin.Aud.TM.UNDEFINED:
                    break;
                // Same rule as the device side: an unlisted TM value throws instead of being
                // ignored.
                default:
                    throw new ArgumentException("Unknown TM: " + activeTM);
            }
        }

        /// <summary>
        /// Bone conductor, insert phone and patient responder come from the global
        /// AdvancedTransducerSetup, not from a per-TM section, so they are copied without a TM
        /// switch.
        /// </summary>
        private static void SetDeviceBoneConductor(MeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            measSettings.SetDeviceBoneConductorChanged(config.PluginConfiguration.AdvancedTransducerSetup.BoneConductor);
        }

        /// <summary>
        /// Stores the bone conductor choice only when the delta reports one, so other changes in
        /// the same delta leave it as it was.
        /// </summary>
        private static void SetConfigBoneConductor(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            if (measSettings.NewValueBoneConductor())
            {
                config.PluginConfiguration.AdvancedTransducerSetup.BoneConductor = measSettings.GetValueBoneConductor();
            }
        }

        /// <summary>
        /// Sends the stored insert phone selection for every TM.
        /// </summary>
        private static void SetDeviceInsertPhone(MeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            measSettings.SetDeviceInsertPhoneChanged(config.PluginConfiguration.AdvancedTransducerSetup.InsertPhone);
        }

        /// <summary>
        /// Writes InsertPhone back only on a reported change.
        /// </summary>
        private static void SetConfigInsertPhone(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            if (measSettings.NewValueInsertPhone())
            {
                config.PluginConfiguration.AdvancedTransducerSetup.InsertPhone = measSettings.GetValueInsertPhone();
            }
        }

        /// <summary>
        /// Sends the stored patient responder setting for every TM.
        /// </summary>
        private static void SetDevicePatientResponder(MeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            measSettings.SetDevicePatientResponderChanged(config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder);
        }

        /// <summary>
        /// Writes PatientResponder back only on a reported change.
        /// </summary>
        private static void SetConfigPatientResponder(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            if (measSettings.NewValuePatientResponder())
            {
                config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder = measSettings.GetValuePatientResponder();
            }
        }

        /// <summary>
        /// Every TM receives GeneralMeasurementSettings.Frequency. LOUD's separate
        /// DisconnectedFrequency is written in SetConfigFrequency but is not read here.
        /// </summary>
        private static void SetDeviceFrequency(MeasurementSettings measSettings, Data.Configuration.IConfiguration config)
        {
            measSettings.SetDeviceFrequencyChanged(config.GeneralMeasurementSettings.Frequency);
        }

        /// <summary>
        /// Keeps RuntimeState.LastFrequency as the frequency that was in effect before the most
        /// recent relevant change, then stores a new frequency if the delta has one.
        /// </summary>
        private static void SetConfigFrequency(global::BriteMex.Plugin.Aud.TM activeTm,
                                               IDeltaMeasurementSettings measSettings,
                                               Data.Configuration.IConfiguration config)
        {
            // A change of either signal output, the tone measurement type or the test mode saves
            // the current frequency as LastFrequency, even when the frequency itself does not
            // change.
            if (measSettings.MeasCond.SignalOutput1 != null ||
                measSettings.MeasCond.SignalOutput2 != null ||
                measSettings.MeasCond.ToneMeasurementType != null ||
                measSettings.MeasCond.TestMode != null)
            {
                config.RuntimeState.LastFrequency = config.GeneralMeasurementSettings.Frequency;
            }

            // Past this point the delta carries a new frequency. If it does not, the method ends
            // after the snapshot above, if that was taken.
            if (!measSettings.NewValueFrequency())
            {
                return;
            }

            // The old frequency must be captured before the assignment two steps below replaces
            // it. For example, stored 1000 with delta 2000 gives LastFrequency 1000 and Frequency
            // 2000. Swapping the order would make both values 2000.
            config.RuntimeState.LastFrequency = config.GeneralMeasurementSettings.Frequency;
            int value = measSettings.GetValueFrequency();

            config.GeneralMeasurementSettings.Frequency = value;

            // For LOUD the frequency is also kept in DisconnectedFrequency. The cast to short
            // keeps only the low 16 bits in an unchecked context, so values above 32767 do not
            // keep their value there.
            if (activeTm == global::BriteMex.Plugin.Aud.TM.LOUD)
            {
                config.LoudnessScalingMeasurementSettings.DisconnectedFrequency = (short) value;
            }
        }

        /// <summary>
        /// This method is an instance method because it needs _deviceManager to compare the
        /// device's current tone frequency against the new resolution.
        /// </summary>
        private void SetDeviceFrequencyResolution(MeasurementSettings measSettings, Data.Configuration.IConfiguration configParam,
                                                  global::BriteMex.Plugin.Aud.TM activeTmParam)
        {
            // Before the resolution is chosen, BEK's ShowFixedTest view option is set to match
            // whether FreqControl is FixedFreqMeas. This changes the configuration as a side
            // effect of a device update.
            if (activeTmParam == global::BriteMex.Plugin.Aud.TM.BEK)
            {
                configParam.BekesyViewOptions.ShowFixedTest = configParam.BekesyMeasurementSettings.FreqControl == BekesyFreqControl.FixedFreqMeas;
            }

            FrequencyResolution freqResolution = GetFrequencyResolution(activeTmParam, configParam);

            // The current device settings are cloned so that the resolution can be tried on a
            // copy. The copy is only used to compute the snapped frequency and is not itself sent
            // anywhere.
            _deviceManager.GetMeasurementSettings(out var measurementSettings);

            var tempDevSettings = (MeasurementSettings)measurementSettings.Clone();
            var devSettings = (IMeasurementSettings)tempDevSettings;

            // The new resolution is applied to the copy so that FindNearestValidFrequency uses its
            // frequency grid.
            tempDevSettings.SetDeviceFrequencyResolutionChanged(freqResolution);

            // The current Freq1 is snapped to the nearest frequency allowed by the new resolution.
            var freq = tempDevSettings.FindNearestValidFrequency(devSettings.TonePoint.Freq1);

            // If the current frequency is not valid under the new resolution, the Channel1 warble
            // parameters are updated with the snapped value first. The resolution itself then goes
            // into measSettings on the last line.
            if (freq != devSettings.TonePoint.Freq1)
            {
                SetDeviceWarbleParams(measSettings, configParam, freq, Channel.Channel1);
            }

            measSettings.SetDeviceFrequencyResolutionChanged(freqResolution);
        }

        /// <summary>
        /// Decides which resolution applies to a TM. BEK uses OneHundredth unless FreqControl is
        /// FixedFreqMeas, in which case it uses the general setting. TIN has its own stored
        /// resolution, LOUD always uses Char, and every other TM uses
        /// GeneralMeasurementSettings.FrequencyResolution.
        /// </summary>
        private static FrequencyResolution GetFrequencyResolution(global::BriteMex.Plugin.Aud.TM activeTm, Data.Configuration.IConfiguration config)
        {
            switch (activeTm)
            {
                case global::BriteMex.Plugin.Aud.TM.BEK:
                    if (config.BekesyMeasurementSettings.FreqControl != BekesyFreqControl.FixedFreqMeas)
                    {
                        return FrequencyResolution.OneHundredth;
                    }
                    else
                    {
                        return config.GeneralMeasurementSettings.FrequencyResolution;
                    }

                case global::BriteMex.Plugin.Aud.TM.TIN:
                    return config.TinnitusMeasurementSettings.FrequencyResolution;
                case global::BriteMex.Plugin.Aud.TM.LOUD:
                    return FrequencyResolution.Char;
                default:
                    return config.GeneralMeasurementSettings.FrequencyResolution;
            }
        }

        /// <summary>
        /// Stores a changed resolution in the section that GetFrequencyResolution reads for TIN and
        /// for the TMs that use the general setting.
        /// </summary>
        private static void SetConfigFrequencyResolution(IDeltaMeasurementSettings measSettings, Data.Configuration.IConfiguration config,
                                                         global::BriteMex.Plugin.Aud.TM activeTm)
        {
            if (activeTm == global::BriteMex.Plugin.Aud.TM.BEK)
            {
                //Bekesy has a divergent behaviour. Standard frequency resolution is stored elsewhere.
                return;
            }

            // A TIN change goes only to TinnitusMeasurementSettings and returns early, so the
            // general resolution used by other TMs is left alone.
            if (measSettings.NewValueFrequencyResolution())
            {
                if (activeTm == global::BriteMex.Plugin.Aud.TM.TIN)
                {
                    config.TinnitusMeasurementSettings.FrequencyResolution = measSettings.GetValueFrequencyResolution();
                    return;
                }

                config.GeneralMeasurementSettings.FrequencyResolution = measSettings.GetValueFrequencyResolution();
            }
        }

        private static void SetDeviceLevelSettingAllowStim(MeasurementSettings measSettings, Data.Configuration.IConfiguration config,
                                                           global::BriteMex.Plugin.Aud.TM activeTM)
        {
            //Allow stim on key press is forced to false for these TMs
            switch (activeTM)
            {
                case global::BriteMex.Plugin.Aud.TM.WRS:

                case global::BriteMex.Plugin.Aud.TM.QUIK:

                case global::BriteMex.Plugin.Aud.TM.RWSL:
                    measSettings.SetDeviceAllowStimChanged(false);
                    break;
                // All TMs except WRS, QUIK and RWSL take the stored InterCom.AllowToneStimulation
                // flag.
                default:
                    measSettings.SetDeviceAllowStimChanged(config.GeneralMeasurementSettings.InterCom.AllowToneStimulation);
                    break;

            }
        }

        /// <summary>
        /// Reads the instance field _activeTm instead of taking the TM as a parameter, which is why
        /// this method is not static even though it sits in the static region.
        /// </summary>
        private void SetConfigLevelSettingAllowStim(IDeltaMeasurementSettings measSettings,
                                                    Data.Configuration.IConfiguration config)
        {
            switch (_activeTm)
            {
                // WRS, QUIK and RWSL are skipped, so the false value forced onto the device for
                // them is never written back over the stored InterCom setting that other TMs use.
                case global::BriteMex.Plugin.Aud.TM.WRS:

                case global::BriteMex.Plugin.Aud.TM.QUIK:

                case global::BriteMex.Plugin.Aud.TM.RWSL:
                    break;
                default:

                    // For other TMs allow stim on keypress is available and included in audiotrail
                    if (measSettings.NewValueAllowStim())
                    {
                        config.GeneralMeasurementSettings.InterCom.AllowToneStimulation = measSettings.GetValueAllowStim();
                    }
                    break;
            }
        }

        #endregion Static Methods
    }
}
