/*
 * Turns control panel command descriptors into command objects and runs them against the
 * audiometer. AudiometerControlCommands holds the device, the configuration and the active TM
 * mode; Execute asks ProvideCommand for a command, which switches on the CommandID, converts the
 * untyped Argument to the type that command expects and constructs it. Execute then runs the
 * command and copies its result into the descriptor's Succeeded flag. When ProvideCommand returns
 * null, Succeeded is left untouched: this happens for an unknown ID or for the monitor request it
 * drops in BekesyX95 mode. The command classes at the end derive from CPCommandBase<T> and
 * override GetMeasurementSettings, building their settings with MeasurementSettingsCalculator,
 * MeasurementSettingsFactory or MeasurementSettingsHelper.
 */
using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using System.Linq;
using CALCULATOR = BriteMex.Plugin.Aud.Logic.MeasurementSettingsCalculator;

namespace BriteMex.Plugin.Aud.UI
{
    // argument of type object. It is up to implementors of this command to verify the type of the 
    // argument that is to be executed. 
    
    // NOTE: The "CommandID"s that can be found in the "CPCommand..." base types refer to the type of
    // Control Panel (CP) command that the command object should represent due to convenience. It is
    // NOT a full list of all the Control Panel Commands in Aud so don't get confused.
    internal class AudiometerControlCommands
    {
        /// <summary>
        /// The device handed as the first constructor argument to every command that ProvideCommand
        /// creates, so all commands from one instance act on the same audiometer.
        /// </summary>
        private readonly IAudioDevice _audiometer;        
        /// <summary>
        /// Configuration forwarded to most commands; several constructors, such as the toggles and
        /// the store commands, do not take it.
        /// </summary>
        private readonly IConfiguration _config;
        /// <summary>
        /// Mode fixed for the lifetime of this object. ProvideCommand uses it to drop one monitor
        /// request and forwards it to the commands whose settings depend on the mode.
        /// </summary>
        private readonly BriteMex.Plugin.Aud.TM _activeTm;
       
      /// <summary>
        /// This class organizes the supplied audiometer, configuration
        /// and (possibly) valid CommandID into a set of new classes 
        /// that inherit from CPCommandBase.
        /// </summary>
        /// <param name="audiometer"></param>
        /// <param name="config"></param>
        /// <param name="command"></param>

        // This is the constructor to use if you need to execute commands.
        
       
        internal AudiometerControlCommands(IAudioDevice audiometer, IConfiguration config, 
            BriteMex.Plugin.Aud.TM activeTM = BriteMex.Plugin.Aud.TM.AppSpecific)
        {
            // Fields are readonly, so a change of mode or device needs a new
            // AudiometerControlCommands instance. When the caller omits the mode, it defaults to
            // TM.AppSpecific.
            _audiometer = audiometer;            
            _config = config;
            _activeTm = activeTM;
        }

        
        /// <summary>
        /// Any cast or Channel.Value failure inside ProvideCommand is thrown out of this method
        /// before anything is sent, and Succeeded keeps its previous value in that case too.
        /// </summary>
        internal void Execute(BriteMex.Plugin.Aud.CPCommandDescriptor cpCommand)
        {
            // Builds the command only; nothing reaches the device until ExecuteCommand is called
            // below.
            var commandBase = ProvideCommand(cpCommand);

            // A null command means either an unknown CommandID or the suppressed BekesyX95 monitor
            // request. Neither case touches Succeeded, so callers see whatever value the
            // descriptor already held.
            if (commandBase != null)
            {
                // Talk to audiometer if device dependent commands succeeded, if not cp command failed too.
                cpCommand.Succeeded = commandBase.ExecuteCommand();
            }
        }

        /// <summary>
        /// This method is provided rather than a direct cast simply because the exception provided when
        /// you cannot safely cast the object is quite terse and doesn't reveal the source of the problem
        /// (we get an Invalid CastException and can't tell where it is from).  At least with this method
        /// we can determine that the object being cast is what we sent, and it can be used to verify that
        /// all objects sent into the CPCommand are safely cast.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private T SafeCast<T>(object value)
        {
            // The is-test accepts the exact type T, a type derived from it, or an implementer when
            // T is an interface. For value types, the boxed value must be of type T itself for the
            // unboxing cast on the next line to succeed.
            if (value is T)
            {
                return (T)value;
            }
            else
            {
                // The message reports the runtime type that was actually received, not the type T
                // that was expected, so the log shows what the sender put into the descriptor.
                throw new InvalidCastException("The supplied value is not of type: " +
                    value.GetType().ToString());
            }
        }

        /// <summary>
        /// Argument conversion comes in three forms. SafeCast throws InvalidCastException naming
        /// the received type. A direct cast such as (bool) or (int) throws the runtime's own cast
        /// exception. A few commands receive the raw object unconverted. Cases that read
        /// command.Channel.Value throw InvalidOperationException when the descriptor carries no
        /// channel. Other cases pass the nullable Channel on as it is, or pass null.
        /// </summary>
        private IAudiometerControlCommand ProvideCommand(BriteMex.Plugin.Aud.CPCommandDescriptor command)
        {

            // If the stenger button panel is being shown the bottom channel is hide and on.
            // If the phones button panel is being shown the top channel is hide and on.
            if (_activeTm == BriteMex.Plugin.Aud.TM.BekesyX95 &&
                command.Channel is {} chan &&
                command.CommandID == BriteMex.Plugin.Aud.CPCommandID.MonitorChannelOn &&
                (chan== BriteMex.Plugin.Aud.VirtualChannel.Top || chan == BriteMex.Plugin.Aud.VirtualChannel.Bot) &&
                (bool)command.Argument == true)
            {
                // In BekesyX95 mode, a MonitorChannelOn request that turns the Top or Bot virtual
                // channel on is dropped, and no command is created. The condition is checked left
                // to right, so the (bool) cast of Argument runs only after the mode, a non-null
                // channel, the ID and the channel have all matched. A request with Argument false,
                // or one for any other channel, falls through to the MonitorChannelOn case below.
                return null;
            }
            // Each CommandID maps to exactly one command class. Any ID not listed reaches the
            // default branch and yields null.
            switch (command.CommandID)
            {
                case BriteMex.Plugin.Aud.CPCommandID.Stimulus:
                    // Needs a channel: Channel.Value throws when the descriptor has none.
                    return new StimulusCommand(_audiometer, SafeCast<Signal>(command.Argument),
                                                         command.Channel.Value, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.Routing:
                    // Same shape as Stimulus, with a RoutingSelection argument and a required
                    // channel.
                    return new RoutingCommand(_audiometer,
                                              SafeCast<RoutingSelection>(command.Argument),
                                              command.Channel.Value, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.IpsiChange:
                    // Built with a null channel; IpsiChange works on fixed channels, Chan1 and
                    // Chan2, rather than on the descriptor's channel.
                    return new IpsiChange(_audiometer,
                                              (bool)command.Argument, null, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.StengerChange:
                    // Direct cast rather than SafeCast, so a wrong argument type gives the
                    // runtime's less specific cast message. The channel is passed as null, as for
                    // IpsiChange.
                    return new StengerChange(_audiometer,
                        (BriteMex.Plugin.Aud.StengerChangeCommand)command.Argument, null, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.TransducerSelection:
                    // TransducerSelection is also the argument type of ACTransducerSelection
                    // below; the two IDs differ only in the command class they create.
                    return new TransducerCommand(_audiometer,
                                              SafeCast<TransducerSelection>(command.Argument),
                                              command.Channel.Value, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.SelectedERATransducer:
                    // The three ERA commands take neither a channel nor the mode, only the device,
                    // the value and the configuration.
                    return new ERATypeCommand(_audiometer, SafeCast<BriteMex.Data.Audiogram.Aud200_5.ERAType>(command.Argument), _config);
                case BriteMex.Plugin.Aud.CPCommandID.ERATransducerChange:
                    return new ERATransducerSelectionCommand(_audiometer, SafeCast<ERATransducer>(command.Argument), _config);
                case BriteMex.Plugin.Aud.CPCommandID.ERAConversionSelectionChange:
                    return new ERAConversionSelectionCommand(_audiometer, SafeCast<BriteMex.Data.Audiogram.Aud200_5.ERAConversionSelection>(command.Argument), _config);
                case BriteMex.Plugin.Aud.CPCommandID.ACTransducerSelection:
                    // Same argument type and channel requirement as TransducerSelection, but
                    // creates ACTransducerCommand.
                    return new ACTransducerCommand(_audiometer,
                                              SafeCast<TransducerSelection>(command.Argument),
                                              command.Channel.Value, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.Pulse:
                    // Pulse passes a null channel, while Continuous on the next case requires one
                    // through Channel.Value.
                    return new PulseCommand(_audiometer, (bool)command.Argument, null, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.Continuous:
                    return new ContinuousCommand(_audiometer, (bool)command.Argument, command.Channel.Value, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.ChannelOnOff:
                    return new ChannelOnOffCommand(_audiometer, (bool)command.Argument, command.Channel.Value, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.ToggleContinuous:
                    // The toggle takes no argument and no configuration, only the device, the
                    // channel and the mode.
                    return new ToggleContinuosCommand(_audiometer, command.Channel.Value, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.ToneMeasurementType:
                    // From here on, several commands take command.Channel as a nullable value, so
                    // a missing channel does not throw here.
                    return new ToneMeasurementTypeCommand(
                        _audiometer, SafeCast<BriteMex.Plugin.Aud.ToneMeasurementType>(command.Argument),
                        command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SpecifyFrequencyChange:
                    // Convert.ToInt16 accepts any convertible value, for example a boxed int 1000
                    // or the string "1000". A value outside -32768..32767, such as 40000, throws
                    // OverflowException.
                    return new ChangeToSpecifiedFrequencyCommand(_audiometer, _config, System.Convert.ToInt16(command.Argument));
                case BriteMex.Plugin.Aud.CPCommandID.SpeechMeasurementType:
                    return new SpeechMeasurementTypeCommand(
                        _audiometer, SafeCast<BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType>(command.Argument),
                        command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.FieldChanged:
                    return new SpeechFieldChangedCommand(_audiometer, SafeCast<FieldSettings>(command.Argument), command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SnrInDBChange:
                    // Unlike the Convert call above, the (short) unboxing cast needs the boxed
                    // value to be exactly a short. A boxed int 5 throws InvalidCastException.
                    return new SpeechMeasurementSNRinDBCommand(_audiometer, (short)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SNRModeSelection:
                    return new SpeechMeasurementSnrModeCommand(_audiometer, SafeCast<BriteMex.Plugin.Aud.SnrMode>(command.Argument),
                        command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.StimLock:
                    return new StimLockCommand(_audiometer, (bool)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.ToggleStimLock:
                    // Toggle commands like this one ignore Argument and Channel entirely.
                    return new ToggleStimLockCommand(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.Tracking:
                    return new TrackingCommand(_audiometer, (bool)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.ToggleTracking:
                    return new ToggleTrackingCommand(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.AidedCondition:
                    return new AidedConditionCommand(_audiometer, SafeCast<BriteMex.Plugin.Aud.AidedCondition>(command.Argument),
                                                     command.Channel, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.StepSize:
                    return new StepSizeCommand(_audiometer, SafeCast<BriteMex.Plugin.Aud.StepSize>(command.Argument), command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SpeechSrtMethod:
                    return new SpeechSrtMethodCommand(_audiometer, SafeCast<BriteMex.Plugin.Aud.SpeechPointMethod>(command.Argument),
                          command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SpeechRequiredResponses:
                    // Same exact-short unboxing rule as the SNR case.
                    return new SpeechRequiredResponsesCommand(_audiometer, (short)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.FiveUpTenDownTone:
                    return new FiveUpTenDownToneCommand(_audiometer, (bool)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.FiveUpTenDownSpeech:
                    return new FiveUpTenDownSpeechCommand(_audiometer, (bool)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.FrequencyResolution:
                    return new FrequencyResolutionCommand(_audiometer,
                        SafeCast<BriteMex.Plugin.Aud.FrequencyResolution>(command.Argument), command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.Stepsize_Special:
                    // Shares the StepSize argument type with the StepSize case, but this command
                    // also receives the mode.
                    return new StepSizeSpecialTestCommand(_audiometer, SafeCast<BriteMex.Plugin.Aud.StepSize>(command.Argument), command.Channel, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.ModulationSizeDLI:
                    return new DLIModSizeCommand(_audiometer, SafeCast<BriteMex.Plugin.Aud.DLIModSize>(command.Argument), command.Channel, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.MicrophoneChange:
                    return new MicrophoneSelectionChange(_audiometer, SafeCast<BriteMex.Plugin.Aud.MicrophoneSelection>(command.Argument));
                case BriteMex.Plugin.Aud.CPCommandID.ToggleMicTypes:
                    return new ToggleMicTypesCommand(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.MonitorChannelOn:
                    // Reached in BekesyX95 mode only when the suppression check above did not
                    // match, for example when Argument is false.
                    return new MonitorChannelOnChange(_audiometer, (bool)command.Argument, command.Channel.Value, _config);
                case BriteMex.Plugin.Aud.CPCommandID.ToggleMonitorChannel:
                    return new ToggleMonitorChannel(_audiometer, command.Channel);
                case BriteMex.Plugin.Aud.CPCommandID.MonitoringChange:
                    // The argument order differs from most constructors here: the mode comes
                    // before the configuration.
                    return new MonitorChannelChange(_audiometer, (int)command.Argument, command.Channel, _activeTm, _config);
                case BriteMex.Plugin.Aud.CPCommandID.TalkbackChange:
                    return new TalkbackOnChange(_audiometer, (bool)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.ToggleTalkback:
                    return new ToggleTalkback(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.UseMultiSpeakerToggle:
                    return new UseMultiSpeakerChange(_audiometer,
                                                     (bool)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.MultiSpeakerSaveAs:
                    // Direct cast to EarStates.
                    return new MultiSpeakerSaveAsChange(_audiometer, (BriteMex.Plugin.EarStates)(command.Argument),
                                                        command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SpeakerConfigSelection:
                    return new SpeakerConfigurationChange(_audiometer, SafeCast<BriteMex.Plugin.Aud.SpeakerSelection>(command.Argument),
                                                          command.Channel);
                case BriteMex.Plugin.Aud.CPCommandID.TalkbackLevelChange:
                    // The level and volume cases below all unbox a boxed int; a boxed short or
                    // long throws InvalidCastException.
                    return new TalkbackLevelChange(_audiometer, (int)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.HeadsetMicvolumeChange:
                    return new HeadsetMicLevelChange(_audiometer, (int)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.DesktopMicVolumeChange:
                    return new DesktopMicLevelChange(_audiometer, (int)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SourceAChange:
                    return new SourceALevelChange(_audiometer, (int)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SourceBChange:
                    return new SourceBLevelChange(_audiometer, (int)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.TalkForwardSetOutputLevel:
                    return new TalkForwardSetOutputLevel(_audiometer, (int)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.TalkForwardOutputLevelChange:
                    return new TalkForwardOutputLevelChange(_audiometer, (int)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.MicSensitivityChange:
                    return new MicSensitivityChange(_audiometer, (int)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.AllowToneStim:
                    return new AllowToneStim(_audiometer, (bool)command.Argument, command.Channel, _config);
                case BriteMex.Plugin.Aud.CPCommandID.ToggleTalkToAssistant:
                    return new ToggleTalkToAssistant(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.ToggleMonitorSpeaker:
                    return new ToggleMonitorSpeaker(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.ToggleTalkForward:
                    return new ToggleTalkForward(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.TalkForwardChange:
                    return new TalkForwardChange(_audiometer, (bool)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.SFExpertChoice:
                    // Receives the raw, uncast Argument, so any type checking is left to
                    // SoundFileSelection. CdTrackIndex, SisiScoreCounterChange and
                    // InputConditionSelection below receive Argument in the same way.
                    return new SoundFileSelection(_audiometer, command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SFSoundSource:
                    return new SoundSourceSelection(_audiometer, SafeCast<BriteMex.Plugin.Aud.SoundSource>(command.Argument),
                                                    command.Channel, _activeTm, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SFCDDrive:
                    // Needs a boxed char.
                    return new CdDrive(_audiometer, (char)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.SFCDTrackIndex:
                    return new CdTrackIndex(_audiometer, command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.WordListName:
                    // A reference conversion: a null Argument passes through as a null string
                    // instead of throwing.
                    return new WordListNameChange(_audiometer, (string)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.UsingWordList:
                    return new UsingWordListChange(_audiometer, (bool)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.PlayFile:
                    return new PlayFileChange(_audiometer, (BriteMex.Plugin.Aud.PlaySoundFile)command.Argument, _activeTm, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SiSiScore:
                    return new SisiScoreCounterChange(_audiometer, command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.ArrowKeyFunction:
                    return new ChangeLevelOnArrowKey(_audiometer, (bool)command.Argument, command.Channel, _activeTm, _config);
                case BriteMex.Plugin.Aud.CPCommandID.ToolbarScore:
                    return new TotalWordCount(_audiometer, (int)command.Argument, _config);                
                case BriteMex.Plugin.Aud.CPCommandID.StoreToneTrackPrimary: 
                    // The primary and secondary store IDs create the same class; only the final
                    // flag differs, false here and true for the secondary case.
                    return new StoreToneData(_audiometer, SafeCast<BriteMex.Data.Audiogram.AudCommon.TPointStatus>(command.Argument), _config, false);
                case BriteMex.Plugin.Aud.CPCommandID.StoreToneTrackSecondary:
                    return new StoreToneData(_audiometer, SafeCast<BriteMex.Data.Audiogram.AudCommon.TPointStatus>(command.Argument),_config, true);
                case BriteMex.Plugin.Aud.CPCommandID.StoreABR:
                    return new StoreABRData(_audiometer, SafeCast<BriteMex.Plugin.Aud.ABRCommand>(command.Argument),
                        _config);
                case BriteMex.Plugin.Aud.CPCommandID.StoreSisi:
                    return new StoreSisiData(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.StoreDLI:
                    return new StoreDLIData(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.StoreMLD:
                    return new StoreMLDData(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.StoreSpeechData:
                    return new StoreSpeechData(_audiometer);

                case BriteMex.Plugin.Aud.CPCommandID.MldPointSelectionChange:
                    return new MLDDataChange(_audiometer, (BriteMex.Plugin.Aud.MldPoint)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.MldPresentationModeChange:
                    return new MLDPresentationModeChange(_audiometer, (BriteMex.Data.Audiogram.AudCommon.MldPresentationMode)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.DliFlashColorChange:
                    // The three flash-colour IDs share the MeasurementState argument type and
                    // differ only in the command class they create.
                    return new DliStateCommand(_audiometer, (BriteMex.Plugin.Aud.MeasurementState)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.SisiFlashColorChange:
                    return new SiSiStateCommand(_audiometer, (BriteMex.Plugin.Aud.MeasurementState)command.Argument);                
                case BriteMex.Plugin.Aud.CPCommandID.PlayFlashColorChange:
                    return new PlayStateCommand(_audiometer, (BriteMex.Plugin.Aud.MeasurementState)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.DeleteCurve:
                    // The same DeleteData class serves both delete IDs: false for DeleteCurve,
                    // true for DeleteBothCurves.
                    return new DeleteData(_audiometer, false);
                case BriteMex.Plugin.Aud.CPCommandID.DeleteBothCurves:
                    return new DeleteData(_audiometer, true);

                case BriteMex.Plugin.Aud.CPCommandID.DeleteMldPoint:
                    return new DeleteMldPoint(_audiometer, (BriteMex.Plugin.Aud.MldPoint)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.DeleteMLDCurve:
                    // Unboxes a short, with the same exact-type rule as the other short arguments.
                    return new DeleteMldCurve(_audiometer, (short)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.StoreSpecificPoint:
                    // An interface cast, so any implementer of IMeasurementSettings is accepted
                    // and a null Argument passes through.
                    return new StoreSpecificPoint(_audiometer, (BriteMex.Plugin.Aud.IMeasurementSettings)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.DeleteSpecificPoint:
                    return new DeleteSpecificPoint(_audiometer, (BriteMex.Plugin.Aud.IMeasurementSettings) command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.DeleteTonePoint:
                    return new DeleteTonePoint(_audiometer, (BriteMex.Plugin.Aud.TonePoint)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.DeleteEraTonePoint:
                    return new DeleteEraTonePoint(_audiometer, (BriteMex.Plugin.Aud.TonePoint)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.WrsIndex:
                    return new WrsIndex(_audiometer, (int)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.AidStatus:
                    return new ToggleAided(_audiometer);
                case BriteMex.Plugin.Aud.CPCommandID.PulseToggle:
                    return new TogglePulse(_audiometer, command.Channel, _config,_activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.FrequencyChange:
                    // FrequencyChange and StimulusOnOffChange both take a
                    // MeasurementSettingsChange; only FrequencyChange also gets the configuration
                    // and the mode.
                    return new FrequencyChange(_audiometer, (BriteMex.Plugin.Aud.MeasurementSettingsChange)command.Argument, _config, _activeTm);
                case BriteMex.Plugin.Aud.CPCommandID.StimulusOnOffChange:
                    return new StimulusOnOffChange(_audiometer, (BriteMex.Plugin.Aud.MeasurementSettingsChange)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.CalibrationValuesChange: 
                    // Argument must be a Tuple<int, int>. A Tuple<short, short> or Tuple<long,
                    // long> throws InvalidCastException, because the cast checks the constructed
                    // generic type.
                    return new CalibrationValuesChange(_audiometer, (Tuple<int, int>)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.WordListSettingsChange:
                    return new WordListSettingsChange(_audiometer, (BriteMex.Plugin.Aud.WordListSettings)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.WordSettingsChange:
                    return new WordSettingsChange(_audiometer, (BriteMex.Plugin.Aud.WordSettings)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.ToneQuickSelectCheckChange:
                    return new ToneQuickSelectChange(_audiometer, (BriteMex.Plugin.Aud.CPCommandDescriptorArgument<Object>)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.InputConditionChange:
                    return new InputConditionSelection(_audiometer, command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SparcSignalSelection:
                    return new SparcSignalSelection(_audiometer, (BriteMex.Plugin.Aud.SparcSpeechSignal)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.QuickSinTestTypeSelectionChange:
                    return new QuickSinTestTypeSelectionCommand(_audiometer, (BriteMex.Plugin.Aud.QuickSinTestType)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.ContPlayback:
                    return new ContPlaybackCommand(_audiometer, (bool)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SrtDesignation:
                    return new SrtDesignationCommand(_audiometer, (BriteMex.Data.Audiogram.AudCommon.TAUXParm)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.PlayCalibration:
                    return new PlayCalibrationToneCommand(_audiometer, (BriteMex.Plugin.Aud.CalibrationSettings)command.Argument,
                        command.Channel);
                case BriteMex.Plugin.Aud.CPCommandID.CalibrationLevelChange:
                    // Casts Argument to the same tuple type twice. Item1 is the level as a double
                    // and Item2 the calibration type. For example, Tuple.Create(70.0, someType)
                    // passes 70.0 and someType.
                    return new SetCalibrationLevelCommand(_audiometer, ((Tuple<double, BriteMex.Plugin.Aud.CalibrationType>)command.Argument).Item1, ((Tuple<double, BriteMex.Plugin.Aud.CalibrationType>)command.Argument).Item2, command.Channel);
                case BriteMex.Plugin.Aud.CPCommandID.StoreMeasurementSettings:
                    return new StoreMeasurementSettings(_audiometer, (BriteMex.Plugin.Aud.StoreOption)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.StorePortableSpeechConfiguration:
                    return new StorePortableSpeechConfigurationCommand(_audiometer, (BriteMex.Plugin.Aud.Data.Configuration.IPortableSpeechConfiguration)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.SetupAudioForPortableSpeech:
                    return new SetupAudiometerForPortableSpeechCommand(_audiometer, (bool)command.Argument, _config);
                case BriteMex.Plugin.Aud.CPCommandID.GetRetSplStandard:
                    return new GetRetSplStandardCommand(_audiometer, (BriteMex.Plugin.Aud.Data.Configuration.IPortableSpeechConfiguration)command.Argument);
                case BriteMex.Plugin.Aud.CPCommandID.IntensityChange:
                    // Built with a null channel, so IntensityCommand never receives the
                    // descriptor's channel from this path.
                    return new IntensityCommand(_audiometer, (int)command.Argument, null, _config, _activeTm);        
                default:
                    // Unknown IDs return null, which Execute treats as nothing to run.
                    return null;
            }
        }

    }



    /// <summary>
    /// Command for a new Signal on a channel. It keeps the mode because the calculator needs it to
    /// derive the resulting settings.
    /// </summary>
    internal class StimulusCommand : CPCommandBase<BriteMex.Plugin.Aud.Signal>
    {

        /// <summary>
        /// Mode captured at construction and used only by GetMeasurementSettings.
        /// </summary>
        BriteMex.Plugin.Aud.TM activeTM;
        /// <summary>
        /// This is a command to execute a possible Control Panel event telling us that the user
        /// has changed the Audiometer's Signal source on the control panel.
        /// </summary>
        /// <param name="audiometer"></param>
        /// <param name="signal"></param>
        /// <param name="channel"></param>
        internal StimulusCommand(
            IAudioDevice audiometer, 
            BriteMex.Plugin.Aud.Signal signal,
            BriteMex.Plugin.Aud.VirtualChannel? channel, IConfiguration config, BriteMex.Plugin.Aud.TM activeTM)
            : base(audiometer, signal, channel, config)
        {
            // The base constructor receives the device, value, channel and configuration; only the
            // mode is stored here.
            this.activeTM = activeTM;
        }

        protected override BriteMex.Plugin.Aud.MeasurementSettings GetMeasurementSettings()
        {
            // A new calculator is built from the current Config, mode and device on each call, so
            // it sees the device state at the moment the settings are requested. It then derives
            // the settings from the new signal and the channel.
            return new CALCULATOR(Config, activeTM, Audiometer).GetFrom(TheNewValue, Channel);
        }
    }

    internal class IntensityCommand : CPCommandBase<int>
    {

        /// <summary>
        /// Mode captured at construction; it decides below whether the intensity produces any
        /// settings at all.
        /// </summary>
        BriteMex.Plugin.Aud.TM activeTM;
        /// <summary>
        /// This is a command to execute a possible Control Panel event telling us that the user
        /// has changed the Audiometer's intensity on the control panel.
        /// </summary>
        /// <param name="audiometer"></param>
        /// <param name="intensity"></param>
        /// <param name="channel"></param>
        internal IntensityCommand(
            IAudioDevice audiometer,
            int intensity,
            BriteMex.Plugin.Aud.VirtualChannel? channel, IConfiguration config, BriteMex.Plugin.Aud.TM activeTM)
            : base(audiometer, intensity, channel, config)
        {
            // Stores the mode only; the intensity itself is held by the base as TheNewValue.
            this.activeTM = activeTM;
        }

        protected override BriteMex.Plugin.Aud.MeasurementSettings GetMeasurementSettings()
        {
            // Outside TM.SpeechTest this returns null settings. In SpeechTest mode the factory
            // builds settings from the intensity value and Channel; from ProvideCommand that
            // channel was passed as null.
            return activeTM != BriteMex.Plugin.Aud.TM.SpeechTest ? null 
                : BriteMex.Plugin.Aud.MeasurementSettingsFactory.GetFromIntensity(
                TheNewValue, Channel);
        }
    }

    internal class RoutingCommand : CPCommandBase<BriteMex.Plugin.Aud.RoutingSelection>
    {
        /// <summary>
        /// Mode captured at construction for the calculator call below.
        /// </summary>
        BriteMex.Plugin.Aud.TM activeTM;

        /// <summary>
        /// This is a command to execute a possible Control Panel event telling us that the user
        /// has changed the Audiometer's Routing source on the control panel.
        /// </summary>
        /// <param name="audiometer"></param>
        /// <param name="routing"></param>
        /// <param name="channel"></param>
        internal RoutingCommand(
            IAudioDevice audiometer,
            BriteMex.Plugin.Aud.RoutingSelection routing,
            BriteMex.Plugin.Aud.VirtualChannel? channel, IConfiguration config, BriteMex.Plugin.Aud.TM activeTM)
            : base(audiometer, routing, channel, config)
        {
            // Stores the mode only; the routing value and channel go to the base.
            this.activeTM = activeTM;
        }

        protected override BriteMex.Plugin.Aud.MeasurementSettings GetMeasurementSettings()
        {
            // Unlike the Stimulus case, the calculator also receives the device's current stimulus
            // channel, read from Audiometer on each call, alongside the new routing and the
            // command's channel.
            return new CALCULATOR(Config, activeTM, Audiometer).GetFrom(
            TheNewValue, Channel, Audiometer.GetStimulusChannel());
        }
    }

    internal class IpsiChange : CPCommandBase<bool>
    {
        /// <summary>
        /// Mode captured at construction and passed to the helper that applies the routing change.
        /// </summary>
        BriteMex.Plugin.Aud.TM activeTM;

        /// <summary>
        /// This is a command to execute a possible Control Panel event telling us that the user
        /// has changed the Routing (using ipsi/contra from contra to inpsi or vice versa) on the
        /// control panel.        
        /// </summary>
        /// <param name="audiometer"></param>
        /// <param name="isIpsi"></param>
        internal IpsiChange(IAudioDevice audiometer, bool isIpsi, BriteMex.Plugin.Aud.VirtualChannel? channel, IConfiguration config, BriteMex.Plugin.Aud.TM activeTM) 
            : base(audiometer, isIpsi, channel, config)
        {
            // The channel handed to the base is unused by GetMeasurementSettings below, which
            // always targets Chan2.
            this.activeTM = activeTM;
        }

        protected override BriteMex.Plugin.Aud.MeasurementSettings GetMeasurementSettings()
        {            
            // Reads the device's current settings, so Chan1's routing is known before Chan2 is
            // derived from it.
            Audiometer.GetMeasurementSettings(out var ms);
            // When TheNewValue is true, Chan2 takes the same routing side as Chan1's current
            // routing. When it is false, it takes the side returned by GetOtherRoutingSide for
            // Chan1's routing. So, for Chan1 routed to one side, true yields that side and false
            // yields the other.
            var routing = TheNewValue ? BriteMex.Plugin.Aud.Logic.MeasurementSettingsHelper.GetValueRouting(ms, BriteMex.Plugin.Aud.Channel.Chan1) : BriteMex.Plugin.Aud.MeasCondHelper.GetOtherRoutingSide(BriteMex.Plugin.Aud.Logic.MeasurementSettingsHelper.GetValueRouting(ms, BriteMex.Plugin.Aud.Channel.Chan1));


            // Starts a fresh settings object, constructed with false as in StengerChange. Only the
            // change applied next goes into it.
            var newMsChanges = new BriteMex.Plugin.Aud.MeasurementSettings(false);
            // Applies the derived routing to Chan2 with a null transducer, the mode, the
            // configuration and the feature license controller from the AudService singleton.
            BriteMex.Plugin.Aud.Logic.MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(newMsChanges, null, routing, BriteMex.Plugin.Aud.Channel.Chan2, activeTM, Config, BriteMex.Plugin.Aud.Logic.AudService.Instance.FeatureLicenseCntrl);

            // Returns only the change for Chan2; Chan1's settings are read, not changed.
            return newMsChanges;
        }
    }

    internal class StengerChange : CPCommandBase<BriteMex.Plugin.Aud.StengerChangeCommand>
    {
        /// <summary>
        /// Mode captured at construction and forwarded to the signal helper.
        /// </summary>
        BriteMex.Plugin.Aud.TM activeTM;
        internal StengerChange(IAudioDevice audiometer, BriteMex.Plugin.Aud.StengerChangeCommand stenger, BriteMex.Plugin.Aud.VirtualChannel? channel, IConfiguration config, BriteMex.Plugin.Aud.TM activeTM)
            : base(audiometer, stenger, channel, config)
        {
            // Stores the mode only; the StengerChangeCommand value becomes TheNewValue in the
            // base.
            this.activeTM = activeTM;
        }

        protected override BriteMex.Plugin.Aud.MeasurementSettings GetMeasurementSettings()
        {
            // Fresh settings object, constructed with false, that collects only the Chan2 changes
            // made below.
            var msChanges = new BriteMex.Plugin.Aud.MeasurementSettings(false);
            var stenger = TheNewValue;
            // Both branches set Chan2's signal, using the configured speech sound source. Only the
            // enabled branch also sets continuous to false, so disabling leaves Chan2's continuous
            // setting out of the changes.
            if (stenger.EnableStenger)
            {
                // When enabled, Chan2 takes the signal configured for tone channel 1 in Config,
                // not the SignalType carried by the command.
                BriteMex.Plugin.Aud.Logic.MeasurementSettingsHelper.SetDeviceSignalChanged(msChanges,
                    Config.ToneMeasurementSettings.Channel1.Signal, Config.SpeechMeasurementSettings.SoundSourceSelection, 
                    BriteMex.Plugin.Aud.Channel.Chan2, activeTM, Config, Audiometer);
                // Turns continuous off on Chan2 while the feature is enabled.
                BriteMex.Plugin.Aud.Logic.MeasurementSettingsHelper.SetDeviceContinuousChanged(msChanges, false, BriteMex.Plugin.Aud.Channel.Chan2);
            }
            else
            {
                // When disabled, Chan2 takes the SignalType carried in the command.
                BriteMex.Plugin.Aud.Logic.MeasurementSettingsHelper.SetDeviceSignalChanged(msChanges,
                    stenger.SignalType, Config.SpeechMeasurementSettings.SoundSourceSelection,
                    BriteMex.Plugin.Aud.Channel.Chan2, activeTM, Config, Audiometer);
            }

            // Returns the collected Chan2 changes; no other channel is touched.
            return msChanges;
        }
    }

}
