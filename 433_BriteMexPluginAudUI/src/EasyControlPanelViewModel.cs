/*
 * Backs a WPF audiometer control panel. Getters derive button and checkbox states from the current
 * measurement settings, the panel setup and the configuration. Setters never change the settings
 * themselves; instead they raise CommandRequest with a command id, an argument and a channel. New
 * state arrives only when a caller assigns a fresh object to MeasurementSettings, whose setter
 * reads every derived value first, swaps the object, and raises PropertyChanged just for the
 * values that differ. The Enabled setters grow or shrink the panel setup's selectable lists and
 * refuse to remove the last usable entry. Stimulus and masking channels are recomputed on each
 * call.
 */
using System;
using System.ComponentModel;
using System.Windows;
using NorsaVel.CommonControls;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.GuiTools.WpfControls;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    using Config = Plugin.Aud.Data.Configuration;
    
    /// <summary>
    /// Getters recompute from the current objects on every read. Only the two remembered masking
    /// transducers and the cycle flag are kept between assignments, so every other getter reflects
    /// whatever object was last assigned to MeasurementSettings.
    /// </summary>
    public class EasyControlPanelViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// This event is fired when change to property is done
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every user action on the panel leaves through this event. OnCommand throws a plain
        /// Exception when the event has no subscriber, so a listener must be attached before any
        /// command-issuing setter runs, including setters that bindings push at load time.
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<CPCommandDescriptor>> CommandRequest;

        /// <summary>
        /// Replaced as a whole through PanelSetup. Its selectable lists are changed in place by the
        /// AddRemove helpers, and that change raises no notification from this class.
        /// </summary>
        private EasyControlPanelBaseSetup _panelSetup;
        /// <summary>
        /// Read by nearly every getter. Only the MeasurementSettings setter replaces it, and that
        /// setter depends on reading the derived values both before and after the swap.
        /// </summary>
        private IMeasurementSettings _measurementSettings;

        private readonly IConfiguration _config;
        private readonly TM _tm;

        /// <summary>
        /// Copies the multi-speaker flag of the settings at the end of every MeasurementSettings
        /// assignment. ShowConfigMaskingRadioButton reads it directly instead of going through the
        /// property.
        /// </summary>
        private bool _weMustCycleSignalType;

        public EasyControlPanelViewModel(IConfiguration config, TM tm)
        {
            // Both start as fresh default objects instead of null, so getters that bindings
            // evaluate before the first real assignment have an object to read.
            _measurementSettings = new MeasurementSettings();
            _panelSetup = new EasyControlPanelBaseSetup();

            // Config and modality stay fixed for the life of the view model. The config supplies
            // the masking noise defaults, the transducer checks, the pediatric and VRA options,
            // and the shared runtime state.
            _config = config;
            _tm = tm;
        }

        /// <summary>
        /// Swapping the setup replaces every selectable list at once. Only the names announced in
        /// the setter are refreshed for bindings.
        /// </summary>
        public EasyControlPanelBaseSetup PanelSetup
        {
            get
            {
                return _panelSetup;
            }
            set
            {
                // The new setup is stored without comparison and the names below are raised
                // unconditionally, so assigning the same object still refreshes these bindings.
                // The list covers properties that read the setup's cycle flags, the config, the
                // runtime state or the transducer checks.
                _panelSetup = value;

                OnPropertyChanged("IsRoutingCycleButtonEnabled");
                OnPropertyChanged("IsTestCycleButtonEnabled");
                OnPropertyChanged("IsSignalTypeCycleButtonEnabled");
                OnPropertyChanged("IsMultiSpeakerOrSignalTypeCycle");
                OnPropertyChanged("VraPattern");
                OnPropertyChanged("VraEffect");
                OnPropertyChanged("ShowRoutingAsSpeakers");
                OnPropertyChanged("MonitorAndLevelDialogOpen");
                OnPropertyChanged("AllowMultiSpeaker");
                OnPropertyChanged("IsPhoneSelectable");
                OnPropertyChanged("IsHfPhoneSelectable");
                OnPropertyChanged("IsInsertSelectable");
                OnPropertyChanged("IsBoneSelectable");
                OnPropertyChanged("IsSoundFieldSelectable");
                OnPropertyChanged("EffectsVisibility");
                OnPropertyChanged("VDS1500EffectsVisibility");
            }
        }

        #region MeasurementSettings
        /// <summary>
        /// This is the only way the view model learns about new state. A listener handling
        /// CommandRequest is expected to assign the resulting settings here, and the setter then
        /// works out which bound values moved.
        /// </summary>
        public IMeasurementSettings MeasurementSettings
        {
            get
            {
                return _measurementSettings;
            }
            set
            {
                // Snapshot phase: every derived value is read from the old settings object before
                // the swap. The getters read through _measurementSettings, so moving any of these
                // reads below the assignment would compare the new object with itself and raise
                // nothing.
                var testMode = TestMode;
                var left = IsLeft;
                var right = IsRight;
                var binaural = IsBinaural;
                var showRoutingAsSpeakers = ShowRoutingAsSpeakers;
                var phoneTransducer = IsPhone;
                var hfPhoneTransducer = IsHfPhone;
                var insertTransducer = IsInsert;
                var boneTransducer = IsBone;
                var soundField = IsSoundFieldUnaided;
                var aided1 = IsSoundFieldAided1;
                var aided2 = IsSoundFieldAided2;
                var multiSpeaker = IsMultiSpeaker;
                var phoneMaskingTransducer = IsPhoneMasking;
                var hfPhoneMaskingTransducer = IsHfPhoneMasking;
                var insertMaskingTransducer = IsInsertMasking;
                var boneMaskingTransducer = IsBoneMasking;
                var soundFieldMaskingTransducer = IsSoundFieldMasking;
                // Not announced as a change itself. The snapshot is kept only to detect a
                // masking-transducer switch for the remembered-transducer updates at the end of
                // the setter.
                var maskingTransducer = MaskingTransducer;
                var ipsi = IsIpsiMasking;
                var contra = IsContraMasking;
                var bin = IsBinauralMasking;
                var maskingSignalNBN = IsMaskingSignalNBN;
                var maskingSignalWN = IsMaskingSignalWN;
                var maskingSignalTEN = IsMaskingSignalTEN;
                var maskingSignalTone = IsMaskingSignalTone;
                var maskingSignalWarble = IsMaskingSignalWarble;
                var maskingSignalFresh = IsMaskingSignalFresh;
                var maskingConfigMasking = IsMaskingConfigMasking;
                var maskingSignalSWN = IsMaskingSignalSWN;
                var maskingSignalMic = IsMaskingSignalMic;
                var maskingSignalSourceA = IsMaskingSignalSourceA;
                var maskingSignalSourceB = IsMaskingSignalSourceB;

                // MaskingSignal is snapshotted in addition to the individual masking-signal flags
                // because EmptyHyperlinks depends on it.
                var maskingSignal = MaskingSignal;
                var dualStimulus = IsDualStimulus;

                var stimulusSignalTone = IsToneSignal;
                var stimulusSignalWarble = IsWarbleSignal;
                var stimulusSignalFresh = IsFreshSignal;
                var stimulusConfigMaskingSignal = IsConfigMaskingSignal;
                var configMaskingText = ConfigMaskingText;
                var stimulusSignalMic = IsMicSignal;                
                var stimulusSignalSourceA = IsSourceASignal;
                var stimulusSignalSourceB = IsSourceBSignal;

                var inputCD = IsInputCD;
                var inputFile = IsInputFile;
                var inputLineIn = IsInputLineIn;

                var pulsed = IsPulsed;
                var stimLock = IsStimLock;
                var tracking = IsTracking;

                var is1dBStep = Is1dBStep;
                var is2dBStep = Is2dBStep;
                var is5dBStep = Is5dBStep;
                var stepSize = StepSize;

                var microphoneSelection = MicrophoneSelection;

                var threshold = IsThreshold;
                var mcl = IsMcl;
                var ucl = IsUcl;

                var sdt = IsSdt;
                var srt = IsSrt;
                var wrsSrs = IsWrsSrs;

                var snrOff = IsSnrOff;
                var snrAutomatic = IsSnrAutomatic;
                var snrManual = IsSnrManual;
                var snrInDb = SnrInDb;

                var sp1ToCh1 = IsSp1MappedToCh1;
                var sp2ToCh1 = IsSp2MappedToCh1;
                var sp3ToCh1 = IsSp3MappedToCh1;
                var sp4ToCh1 = IsSp4MappedToCh1;
                var sp5ToCh1 = IsSp5MappedToCh1;

                var sp1ToCh2 = IsSp1MappedToCh2;
                var sp2ToCh2 = IsSp2MappedToCh2;
                var sp3ToCh2 = IsSp3MappedToCh2;
                var sp4ToCh2 = IsSp4MappedToCh2;
                var sp5ToCh2 = IsSp5MappedToCh2;

                var sp1ToTF = IsSp1MappedToTF;
                var sp2ToTF = IsSp2MappedToTF;
                var sp3ToTF = IsSp3MappedToTF;
                var sp4ToTF = IsSp4MappedToTF;
                var sp5ToTF = IsSp5MappedToTF;

                // Swap point. From here on the same getters return values for the new settings.
                // Each comparison below raises PropertyChanged only when a value really differs,
                // so bindings are not refreshed needlessly on every assignment.
                _measurementSettings = value;

                if (testMode != TestMode)
                    OnPropertyChanged("TestMode");

                if (left != IsLeft)
                    OnPropertyChanged("IsLeft");

                if (right != IsRight)
                    OnPropertyChanged("IsRight");

                if (binaural != IsBinaural)
                    OnPropertyChanged("IsBinaural");

                // ShowRoutingAsSpeakers also depends on a config option, but only its
                // settings-derived part can move here, since the config is not replaced.
                if (showRoutingAsSpeakers != ShowRoutingAsSpeakers)
                    OnPropertyChanged("ShowRoutingAsSpeakers");

                if (phoneTransducer != IsPhone)
                    OnPropertyChanged("IsPhone");

                if (hfPhoneTransducer != IsHfPhone)
                    OnPropertyChanged("IsHfPhone");

                if (insertTransducer != IsInsert)
                    OnPropertyChanged("IsInsert");

                if (boneTransducer != IsBone)
                    OnPropertyChanged("IsBone");

                if (soundField != IsSoundFieldUnaided)
                    OnPropertyChanged("IsSoundFieldUnaided");

                if (aided1 != IsSoundFieldAided1)
                    OnPropertyChanged("IsSoundFieldAided1");

                if (aided2 != IsSoundFieldAided2)
                    OnPropertyChanged("IsSoundFieldAided2");

                if (multiSpeaker != IsMultiSpeaker)
                    OnPropertyChanged("IsMultiSpeaker");

                if (phoneMaskingTransducer != IsPhoneMasking)
                    OnPropertyChanged("IsPhoneMasking");

                if (hfPhoneMaskingTransducer != IsHfPhoneMasking)
                    OnPropertyChanged("IsHfPhoneMasking");

                if (insertMaskingTransducer != IsInsertMasking)
                    OnPropertyChanged("IsInsertMasking");

                if (boneMaskingTransducer != IsBoneMasking)
                    OnPropertyChanged("IsBoneMasking");

                if (soundFieldMaskingTransducer != IsSoundFieldMasking)
                    OnPropertyChanged("IsSoundFieldMasking");

                if (ipsi != IsIpsiMasking)
                    OnPropertyChanged("IsIpsiMasking");

                if (contra != IsContraMasking)
                    OnPropertyChanged("IsContraMasking");

                if (bin != IsBinauralMasking)
                    OnPropertyChanged("IsBinauralMasking");

                if (maskingSignalNBN != IsMaskingSignalNBN)
                    OnPropertyChanged("IsMaskingSignalNBN");

                if (maskingSignalWN != IsMaskingSignalWN)
                    OnPropertyChanged("IsMaskingSignalWN");

                if (maskingSignalTEN != IsMaskingSignalTEN)
                    OnPropertyChanged("IsMaskingSignalTEN");

                if (maskingSignalTone != IsMaskingSignalTone)
                    OnPropertyChanged("IsMaskingSignalTone");

                if (maskingSignalWarble != IsMaskingSignalWarble)
                    OnPropertyChanged("IsMaskingSignalWarble");

                if (maskingSignalFresh != IsMaskingSignalFresh)
                    OnPropertyChanged("IsMaskingSignalFresh");

                if (maskingConfigMasking != IsMaskingConfigMasking)
                    OnPropertyChanged("IsMaskingConfigMasking");

                if (maskingSignalSWN != IsMaskingSignalSWN)
                    OnPropertyChanged("IsMaskingSignalSWN");

                if (maskingSignalMic != IsMaskingSignalMic)
                    OnPropertyChanged("IsMaskingSignalMic");

                if (maskingSignalSourceA != IsMaskingSignalSourceA)
                    OnPropertyChanged("IsMaskingSignalSourceA");

                if (maskingSignalSourceB != IsMaskingSignalSourceB)
                    OnPropertyChanged("IsMaskingSignalSourceB");

                if (MaskingSignal != maskingSignal)
                    OnPropertyChanged("MaskingSignal");

                if (IsDualStimulus != dualStimulus)
                    OnPropertyChanged("IsDualStimulus");

                //Stimulus signals
                if (IsToneSignal != stimulusSignalTone)
                    OnPropertyChanged("IsToneSignal");

                if (IsWarbleSignal != stimulusSignalWarble)
                    OnPropertyChanged("IsWarbleSignal");

                if (IsFreshSignal != stimulusSignalFresh)
                    OnPropertyChanged("IsFreshSignal");

                if (IsConfigMaskingSignal != stimulusConfigMaskingSignal)
                    OnPropertyChanged("IsConfigMaskingSignal");

                // Compared as strings by value. The text can change only when the test mode
                // switches between speech and tone and the two configured noise types differ.
                if (ConfigMaskingText != configMaskingText)
                    OnPropertyChanged("ConfigMaskingText");

                if (IsMicSignal != stimulusSignalMic)
                    OnPropertyChanged("IsMicSignal");

                if (IsSourceASignal != stimulusSignalSourceA)
                    OnPropertyChanged("IsSourceASignal");

                if (IsSourceBSignal != stimulusSignalSourceB)
                    OnPropertyChanged("IsSourceBSignal");

                if (IsInputCD != inputCD)
                    OnPropertyChanged("IsInputCD");

                if (IsInputFile != inputFile)
                    OnPropertyChanged("IsInputFile");

                if (IsInputLineIn != inputLineIn)
                    OnPropertyChanged("IsInputLineIn");

                if (IsPulsed != pulsed)
                    OnPropertyChanged("IsPulsed");

                if (IsStimLock != stimLock)
                    OnPropertyChanged("IsStimLock");

                if (IsTracking != tracking)
                    OnPropertyChanged("IsTracking");

                if (Is1dBStep != is1dBStep)
                    OnPropertyChanged("Is1dBStep");

                if (Is2dBStep != is2dBStep)
                    OnPropertyChanged("Is2dBStep");

                if (Is5dBStep != is5dBStep)
                    OnPropertyChanged("Is5dBStep");

                if (StepSize != stepSize)
                    OnPropertyChanged("StepSize");

                if (MicrophoneSelection != microphoneSelection)
                    OnPropertyChanged("MicrophoneSelection");

                // EmptyHyperlinks has no snapshot of its own. It is raised when any input its
                // getter reads has changed. Example: pulsed goes from false to true while the
                // other seven inputs stay the same, and it is still raised.
                if (maskingSignal != MaskingSignal 
                    || is5dBStep != Is5dBStep  
                    || pulsed != IsPulsed 
                    || stimLock != IsStimLock 
                    || tracking != IsTracking 
                    || inputFile != IsInputFile 
                    || contra != IsContraMasking 
                    || testMode != TestMode)
                    OnPropertyChanged("EmptyHyperlinks");

                if (IsThreshold != threshold)
                    OnPropertyChanged("IsThreshold");

                if (IsMcl != mcl)
                    OnPropertyChanged("IsMcl");

                if (IsUcl != ucl)
                    OnPropertyChanged("IsUcl");

                if (IsSdt != sdt)
                    OnPropertyChanged("IsSdt");

                if (IsSrt != srt)
                    OnPropertyChanged("IsSrt");

                if (IsWrsSrs != wrsSrs)
                    OnPropertyChanged("IsWrsSrs");

                if (IsSnrOff != snrOff)
                    OnPropertyChanged("IsSnrOff");

                if (IsSnrAutomatic != snrAutomatic)
                    OnPropertyChanged("IsSnrAutomatic");

                if (IsSnrManual != snrManual)
                    OnPropertyChanged("IsSnrManual");

                if (SnrInDb != snrInDb)
                    OnPropertyChanged("SnrInDb");

                if (IsSp1MappedToCh1 != sp1ToCh1)
                    OnPropertyChanged("IsSp1MappedToCh1");

                if (IsSp2MappedToCh1 != sp2ToCh1)
                    OnPropertyChanged("IsSp2MappedToCh1");

                if (IsSp3MappedToCh1 != sp3ToCh1)
                    OnPropertyChanged("IsSp3MappedToCh1");

                if (IsSp4MappedToCh1 != sp4ToCh1)
                    OnPropertyChanged("IsSp4MappedToCh1");

                if (IsSp5MappedToCh1 != sp5ToCh1)
                    OnPropertyChanged("IsSp5MappedToCh1");

                if (IsSp1MappedToCh2 != sp1ToCh2)
                    OnPropertyChanged("IsSp1MappedToCh2");

                if (IsSp2MappedToCh2 != sp2ToCh2)
                    OnPropertyChanged("IsSp2MappedToCh2");

                if (IsSp3MappedToCh2 != sp3ToCh2)
                    OnPropertyChanged("IsSp3MappedToCh2");

                if (IsSp4MappedToCh2 != sp4ToCh2)
                    OnPropertyChanged("IsSp4MappedToCh2");

                if (IsSp5MappedToCh2 != sp5ToCh2)
                    OnPropertyChanged("IsSp5MappedToCh2");

                if (IsSp1MappedToTF != sp1ToTF)
                    OnPropertyChanged("IsSp1MappedToTF");

                if (IsSp2MappedToTF != sp2ToTF)
                    OnPropertyChanged("IsSp2MappedToTF");

                if (IsSp3MappedToTF != sp3ToTF)
                    OnPropertyChanged("IsSp3MappedToTF");

                if (IsSp4MappedToTF != sp4ToTF)
                    OnPropertyChanged("IsSp4MappedToTF");

                if (IsSp5MappedToTF != sp5ToTF)
                    OnPropertyChanged("IsSp5MappedToTF");

                //Allow cycling until signal type is selected
                WeMustCycleSignalType = _measurementSettings.MeasCond.UseMultiSpeaker;

                //Update latest masking bone and free field transducers
                if (LastBoneMaskingTransducer == null || (IsBone && MaskingTransducer != maskingTransducer))
                {
                    // Seeds the remembered bone masking transducer on the first assignment. It is
                    // also updated when the masking transducer changes while the stimulus is bone.
                    // With an insert, phone or HF-phone stimulus the stimulus transducer itself is
                    // remembered; with a bone stimulus the current masking transducer is. Any
                    // other stimulus, such as free field, seeds insert, as for sound field below.
                    switch (StimulusTransducer)
                    {
                        case TransducerSelection.insert:
                        case TransducerSelection.phone:
                        case TransducerSelection.hfPhone:
                            LastBoneMaskingTransducer = StimulusTransducer;
                            break;
                        case TransducerSelection.bone:
                            // Takes the masking transducer of the new settings, not the snapshot,
                            // so the remembered value follows the switch that was just made.
                            LastBoneMaskingTransducer = MaskingTransducer;
                            break;
                        default:
                            LastBoneMaskingTransducer = TransducerSelection.insert;
                            break;
                    }
                }
                // Same pattern for free field: seeded on the first assignment, then refreshed when
                // the masking transducer changes while the stimulus is free field. Example: with a
                // free-field stimulus, masking moves from insert to phone, so phone is remembered.
                // A first assignment with any other stimulus seeds insert.
                if (LastSoundFieldMaskingTransducer == null || (IsSoundField && MaskingTransducer != maskingTransducer))
                {
                    switch (StimulusTransducer)
                    {
                        case TransducerSelection.freeField:
                            LastSoundFieldMaskingTransducer = MaskingTransducer;
                            break;
                        default:
                            LastSoundFieldMaskingTransducer = TransducerSelection.insert;
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the modality passed to the constructor. AllowMultiSpeaker reads the runtime
        /// state's current modality instead, so the two can differ.
        /// </summary>
        internal TM TestModality { get { return _tm; } }

        /// <summary>
        /// Wraps the id, the argument and the physical channel into a descriptor and raises
        /// CommandRequest synchronously, so the listener runs before this method returns.
        /// </summary>
        private void OnCommand(CPCommandID commandId, object argument, Channel channel)
        {
            if (CommandRequest == null)
            {
                // A missing listener stops the calling setter here, before the command is built.
                throw new Exception("No listener for CommandRequest");
            }
            CommandRequest(this, new BriteMex.Plugin.EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(commandId, argument, channel)));
        }

        /// <summary>
        /// Same as the Channel overload but for virtual channels. UpdateRouting uses it so that
        /// talk-over can be addressed as well as ch1 and ch2.
        /// </summary>
        private void OnCommand(CPCommandID commandId, object argument, VirtualChannel channel)
        {
            if (CommandRequest == null)
            {
                throw new Exception("No listener for CommandRequest");
            }
            CommandRequest(this, new BriteMex.Plugin.EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(commandId, argument, channel)));
        }

        private THICondition Condition
        {
            get
            {
                // Reads the condition of whichever channel carries the stimulus. Any value other
                // than unaided, aided1 or aided2 is reported as unaided, so IsSoundFieldUnaided
                // can be true for such a value while both aided flags are false.
                THICondition cond = StimulusChannel == Channel.ch1 ? MeasurementSettings.MeasCond.Condition1 : MeasurementSettings.MeasCond.Condition2;
                if (cond != THICondition.unaided && cond != THICondition.aided1 && cond != THICondition.aided2)
                {
                    return THICondition.unaided;
                }
                return cond;
            }
        }

        private Channel StimulusChannel
        {
            get
            {
                // Multi-speaker mode pins the stimulus to ch1 whatever the measurement condition
                // says. Otherwise the helper decides from the condition.
                if (IsMultiSpeaker)
                {
                    return Channel.ch1;
                }

                // Recomputed on every call, so setters issuing several commands get the same
                // channel only because the settings don't change between those calls.
                return MeasCondHelper.GetStimulusChannel(MeasurementSettings.MeasCond);
            }
        }

        private Channel MaskingChannel
        {
            get
            {
                // Masking is always the other physical channel: a stimulus on ch1 gives ch2, and
                // anything else gives ch1.
                if (StimulusChannel == Channel.ch1)
                {
                    return Channel.ch2;
                }
                return Channel.ch1;
            }
        }

        /// <summary>
        /// Adds or removes one stimulus transducer in the setup's selectable list. Adding skips
        /// duplicates. Removing is refused unless at least one other listed entry maps to a
        /// transducer that passes the configuration and licence check, so this method never takes
        /// away the last usable transducer.
        /// </summary>
        private void AddRemoveStimulusTransducer(Config.TransducerSelectionWithAided transducer, bool add)
        {
            if (add)
            {
                if (!PanelSetup.SelectableStimulusTransducers.Contains(transducer))
                {
                    PanelSetup.SelectableStimulusTransducers.Add(transducer);
                }
            }
            else
            {
                // Counts the listed entries, other than the one being removed, whose transducer
                // passes VerifyTransducer. Example: for the list {bone, insert}, removing bone
                // with insert verified gives a count of 1, so bone is removed. For the list {bone}
                // the count is 0 and nothing is removed.
                var i = 0;
                foreach (var enabledTransducers in _panelSetup.SelectableStimulusTransducers)
                {
                    switch (enabledTransducers)
                    {
                        case Config.TransducerSelectionWithAided.insert:
                            TransducerSelection transducerSelection = TransducerSelection.insert;
                            // The check works on the plain transducer mapped from the list entry,
                            // not on the list entry itself.
                            if (enabledTransducers != transducer  && MeasurementSettingsHelper.VerifyTransducer(transducerSelection,_config,AudService.Instance.FeatureLicenseCntrl))
                            {
                                i++;
                            }
                            break;
                        case Config.TransducerSelectionWithAided.phone:
                            transducerSelection = TransducerSelection.phone;
                            if (enabledTransducers != transducer  && MeasurementSettingsHelper.VerifyTransducer(transducerSelection,_config,AudService.Instance.FeatureLicenseCntrl))
                            {
                                i++;
                            }
                            break;
                        case Config.TransducerSelectionWithAided.hfPhone:
                            transducerSelection = TransducerSelection.hfPhone;
                            if (enabledTransducers != transducer  && MeasurementSettingsHelper.VerifyTransducer(transducerSelection,_config,AudService.Instance.FeatureLicenseCntrl))
                            {
                                i++;
                            }
                            break;
                        case Config.TransducerSelectionWithAided.bone:
                            transducerSelection = TransducerSelection.bone;
                            if (enabledTransducers != transducer  && MeasurementSettingsHelper.VerifyTransducer(transducerSelection,_config,AudService.Instance.FeatureLicenseCntrl))
                            {
                                i++;
                            }
                            break;
                        // The three free-field entries all verify as free field. So when removing
                        // freeField, a listed freeFieldAided1 still counts as another usable
                        // entry.
                        case Config.TransducerSelectionWithAided.freeField:
                        case Config.TransducerSelectionWithAided.freeFieldAided1:
                        case Config.TransducerSelectionWithAided.freeFieldAided2:
                            transducerSelection = TransducerSelection.freeField;
                            if (enabledTransducers != transducer  && MeasurementSettingsHelper.VerifyTransducer(transducerSelection,_config,AudService.Instance.FeatureLicenseCntrl))
                            {
                                i++;
                            }
                            break;
                        default:
                            // An entry outside the five known values stops the method with an
                            // exception, before any removal happens.
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // Removal happens after the loop ends, so the collection isn't modified while it
                // is being enumerated.
                if (i > 0)
                {
                    // The Contains check makes removing an absent transducer do nothing.
                    if(_panelSetup.SelectableStimulusTransducers.Contains(transducer))
                        _panelSetup.SelectableStimulusTransducers.Remove(transducer);
                }
            }
        }

        /// <summary>
        /// Masking counterpart of AddRemoveStimulusTransducer. It needs no mapping because the list
        /// already holds TransducerSelection values, and the same rule guards removal: at least one
        /// other verified entry must remain.
        /// </summary>
        private void AddRemoveMaskingTransducer(TransducerSelection transducer, bool add)
        {
            if (add)
            {
                if (!PanelSetup.SelectableMaskingTransducers.Contains(transducer))
                {
                    PanelSetup.SelectableMaskingTransducers.Add(transducer);
                }
            }
            else
            {
                var i = 0;
                foreach (var enabledTransducers in _panelSetup.SelectableMaskingTransducers)
                {
                    // Example: for the masking list {insert, bone}, removing insert counts bone if
                    // it verifies. An unverified bone leaves the count at 0 and insert stays.
                    if (enabledTransducers != transducer  && MeasurementSettingsHelper.VerifyTransducer(enabledTransducers,_config,AudService.Instance.FeatureLicenseCntrl))
                    {
                        i++;
                    }
                    
                }
                if (i > 0)
                {
                    if(_panelSetup.SelectableMaskingTransducers.Contains(transducer))
                        _panelSetup.SelectableMaskingTransducers.Remove(transducer);
                }
            }
        }

        /// <summary>
        /// Adds a signal if it is absent. Removes it only when the list holds more than one entry,
        /// so the last selectable signal type can't be removed. Example: {tone, warble} minus tone
        /// leaves {warble}, and {warble} minus warble leaves it unchanged.
        /// </summary>
        private void AddRemoveSignalType(Signal signal, bool add)
        {
            if (add)
            {
                if (!PanelSetup.SelectableSignalTypes.Contains(signal))
                {
                    PanelSetup.SelectableSignalTypes.Add(signal);
                }
            }
            else
            {
                // No licence check counts here, only the list size and membership.
                if (PanelSetup.SelectableSignalTypes.Count > 1 && PanelSetup.SelectableSignalTypes.Contains(signal))
                {
                    PanelSetup.SelectableSignalTypes.Remove(signal);
                }
            }
        }

        /// <summary>
        /// Same add-if-absent and keep-one-entry rule for tone tests: removal needs a count above 1
        /// and the test to be present.
        /// </summary>
        private void AddRemoveToneTests(ToneMeasurementType toneMeasurementType, bool add)
        {
            if (add)
            {
                if (!PanelSetup.SelectableToneTests.Contains(toneMeasurementType))
                {
                    PanelSetup.SelectableToneTests.Add(toneMeasurementType);
                }
            }
            else
            {
                if (PanelSetup.SelectableToneTests.Count > 1 && PanelSetup.SelectableToneTests.Contains(toneMeasurementType))
                {
                    PanelSetup.SelectableToneTests.Remove(toneMeasurementType);
                }
            }
        }

        /// <summary>
        /// Speech-test version of the same rule. IsMclEnabled and IsUclEnabled route here only in
        /// speech mode.
        /// </summary>
        private void AddRemoveSpeechTests(SpeechMeasurementType speechMeasurementType, bool add)
        {
            if (add)
            {
                if (!PanelSetup.SelectableSpeechTests.Contains(speechMeasurementType))
                {
                    PanelSetup.SelectableSpeechTests.Add(speechMeasurementType);
                }
            }
            else
            {
                if (PanelSetup.SelectableSpeechTests.Count > 1 && PanelSetup.SelectableSpeechTests.Contains(speechMeasurementType))
                {
                    PanelSetup.SelectableSpeechTests.Remove(speechMeasurementType);
                }
            }
        }

        /// <summary>
        /// Picks the configured masking noise for the current test mode, converted to a Signal: the
        /// speech settings in speech mode and the tone settings in every other mode. It reads
        /// _config directly; only ConfigMaskingText guards against a null config.
        /// </summary>
        private Signal GetConfigMaskingSignal()
        {
            Signal cfgMasking;
            
            if (TestMode == AudiometerTestMode.Speech)
            {
                cfgMasking = EnumUtil.GetSignalFrom(_config.SpeechMeasurementSettings.MaskingNoiseType);
            }
            else
            {
                cfgMasking = EnumUtil.GetSignalFrom(_config.ToneMeasurementSettings.MaskingNoiseType);
            }
            return cfgMasking;
        }

        #region Get/Set Properties called via MeasurementSettings property 

        /// <summary>
        /// Read-only. The mode changes only when new settings are assigned, and it selects which
        /// config noise and which test lists apply.
        /// </summary>
        public AudiometerTestMode TestMode
        {
            get
            {
                return MeasurementSettings.MeasCond.TestMode;
            }
        }

        /// <summary>
        /// left
        /// </summary>
        public bool IsLeft
        {
            get
            {
                // The helper derives the ear from the measurement condition. Left, right and
                // binaural are meant to behave as one radio group.
                return MeasCondHelper.IsLeft(MeasurementSettings.MeasCond);
            }
            set
            {
                // Radio-button rule shared by the routing, transducer, signal, test and SNR
                // setters. A false value, sent when another button of the group is chosen, is
                // ignored, and choosing the option that is already active sends nothing. The
                // getter changes only after the listener supplies new settings.
                if (!value || IsLeft)
                {
                    return;
                }

                // Routes the stimulus channel. Left, right and binaural all target the channel
                // that StimulusChannel resolves when the call is made.
                OnCommand(CPCommandID.SetRouting,RoutingSelection.left, StimulusChannel);
            }
        }

        /// <summary>
        /// right
        /// </summary>
        public bool IsRight
        {
            get
            {
                return MeasCondHelper.IsRight(MeasurementSettings.MeasCond);
            }
            set
            {
                if (!value || IsRight)
                {
                    return;
                }
                OnCommand(CPCommandID.SetRouting,RoutingSelection.right, StimulusChannel);
            }
        }

        /// <summary>
        /// binaural
        /// </summary>
        public bool IsBinaural
        {
            get
            {
                return MeasCondHelper.IsBinaural(MeasurementSettings.MeasCond);
            }
            set
            {
                if (!value || IsBinaural)
                {
                    return;
                }
                OnCommand(CPCommandID.SetRouting,RoutingSelection.binaural, StimulusChannel);
            }
        }

        /// <summary>
        /// IsBinauralEnabled
        /// </summary>
        public bool IsBinauralEnabled
        {
            get
            {
                // Plain pass-through to the setup flag. No change notification is raised, so
                // bindings see the new value only on their own next read or when PanelSetup is
                // reassigned.
                return PanelSetup.SelectableBinaural;
            }
            set
            {
                PanelSetup.SelectableBinaural = value;
            }
        }


        /// <summary>
        /// IsRoutingCycleButtonEnabled
        /// </summary>
        public bool IsRoutingCycleButtonEnabled
        {
            get
            {
                return PanelSetup.CycleRouting;
            }
            set
            {
                // Same pass-through pattern as the binaural flag. It is re-announced when
                // PanelSetup is assigned.
                PanelSetup.CycleRouting = value;
            }

        }

        public bool ShowRoutingAsSpeakers
        {
            get
            {
                // True only when the pediatric option to store unmasked sound field as unspecified
                // ear is on and the stimulus channel is free field. The setter discards its value,
                // so the state comes only from config and settings.
                return _config.PluginConfiguration.PediatricConfiguration.StoreUnmaskedSfAsUnspecifiedEar && MeasCondHelper.IsStimulusChannelFreeField(MeasurementSettings.MeasCond);
            }
            set
            {
            }
        }

        public bool AllowMultiSpeaker
        {
            get
            {
                // Checks the runtime state's current modality against Play and PlayEI. This is a
                // live read, not the modality fixed at construction.
                return _config.RuntimeState.CurrentTM == TM.Play || _config.RuntimeState.CurrentTM == TM.PlayEI;
            }
        }

        public bool IsPhoneSelectable
        {
            // Each Selectable property asks the helper whether that transducer passes the
            // configuration and feature-licence checks. They are recomputed on every read but
            // re-announced only when PanelSetup is assigned.
            get { return MeasurementSettingsHelper.VerifyTransducer(TransducerSelection.phone, _config, AudService.Instance.FeatureLicenseCntrl); }
        }

        public bool IsHfPhoneSelectable
        {
            get { return MeasurementSettingsHelper.VerifyTransducer(TransducerSelection.hfPhone, _config, AudService.Instance.FeatureLicenseCntrl); }
        }

        public bool IsInsertSelectable
        {
            get { return MeasurementSettingsHelper.VerifyTransducer(TransducerSelection.insert, _config, AudService.Instance.FeatureLicenseCntrl); }
        }

        public bool IsBoneSelectable
        {
            get { return MeasurementSettingsHelper.VerifyTransducer(TransducerSelection.bone, _config, AudService.Instance.FeatureLicenseCntrl); }
        }

        public bool IsSoundFieldSelectable
        {
            get { return MeasurementSettingsHelper.VerifyTransducer(TransducerSelection.freeField, _config, AudService.Instance.FeatureLicenseCntrl); }
        }


        /// <summary>
        /// Phone
        /// </summary>
        public bool IsPhone
        {
            get
            {

                // Takes the stimulus output from the measurement condition and tests it as the
                // first phone type. IsHfPhone tests the same output as the second phone type.
                return MeasCondHelper.IsPhone1(MeasCondHelper.GetStimulusOutput(MeasurementSettings.MeasCond));
            }
            set
            {
                if (!value || IsPhone)
                {
                    return;
                }
                // Three steps in order: change the stimulus transducer, reset the recorder to
                // unaided, then leave multi-speaker mode. StimulusChannel is evaluated per call
                // from unchanged settings, so all commands target the same channel, which is ch1
                // whenever multi-speaker mode is on.
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.phone, StimulusChannel);

                OnCommand(CPCommandID.SetRecorderAidedCondition,AidedCondition.Unaided, StimulusChannel);

                // Sends SetMultiSpeakerStatus only when multi-speaker mode is currently on.
                // Otherwise that setter returns without a command.
                IsMultiSpeaker = false;
            }
        }
        /// <summary>
        /// HfPhone
        /// </summary>
        public bool IsHfPhone
        {
            get
            {
                return MeasCondHelper.IsPhone2(MeasCondHelper.GetStimulusOutput(MeasurementSettings.MeasCond));
            }
            set
            {
                if (!value || IsHfPhone)
                {
                    return;
                }
                // Same three-step sequence as the phone button, with the HF phone transducer.
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.hfPhone, StimulusChannel);

                OnCommand(CPCommandID.SetRecorderAidedCondition,AidedCondition.Unaided, StimulusChannel);

                IsMultiSpeaker = false;
            }
        }

        /// <summary>
        /// Insert
        /// </summary>
        public bool IsInsert
        {
            get
            {
                return MeasCondHelper.IsInsert(MeasCondHelper.GetStimulusOutput(MeasurementSettings.MeasCond));
            }
            set
            {
                if (!value || IsInsert)
                {
                    return;
                }
                // Same sequence for the insert transducer. Unlike bone and sound field, these
                // air-conduction choices leave the masking channel's transducer alone.
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.insert, StimulusChannel);

                OnCommand(CPCommandID.SetRecorderAidedCondition,AidedCondition.Unaided, StimulusChannel);

                IsMultiSpeaker = false;
            }
        }

        /// <summary>
        /// Bone
        /// </summary>
        public bool IsBone
        {
            get
            {
                // Bone is detected from the stimulus channel, not from the output value that the
                // phone and insert getters test.
                return MeasCondHelper.IsStimulusChannelBone(MeasurementSettings.MeasCond);
            }
            set
            {
                if (!value || IsBone)
                {
                    return;
                }

                // A bone stimulus also moves the masking channel to the remembered bone masking
                // transducer. It is null only before the first settings assignment.
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.bone, StimulusChannel);
                OnCommand(CPCommandID.ChangeTransducerStimulus,LastBoneMaskingTransducer, MaskingChannel);
                // The aided condition is reset to unaided after both transducer commands, so the
                // recorder ends unaided for every stimulus choice except the two aided sound-field
                // buttons.
                OnCommand(CPCommandID.SetRecorderAidedCondition,AidedCondition.Unaided, StimulusChannel);

                IsMultiSpeaker = false;
            }
        }

        /// <summary>
        /// Latest selected masking transducer IF stim is BC and masking is either insert, phone or HF-phone
        /// </summary>
        public TransducerSelection? LastBoneMaskingTransducer { get; set; }

        /// <summary>
        /// Latest selected masking transducer IF stim is soundfield and masking is not soundfield
        /// </summary>
        public TransducerSelection? LastSoundFieldMaskingTransducer { get; set; }

        /// <summary>
        /// IsSoundField
        /// </summary>
        public bool IsSoundField
        {
            get
            {
                // Read-only base flag for the three sound-field buttons and for the free-field
                // update of the remembered masking transducer.
                return MeasCondHelper.IsStimulusChannelFreeField(MeasurementSettings.MeasCond);
            }
        }

        /// <summary>
        /// SoundFieldUnaided
        /// </summary>
        public bool IsSoundFieldUnaided
        {
            get
            {
                // The sound-field buttons split one transducer by aided condition. Each is true
                // only when the stimulus is free field and Condition matches.
                return IsSoundField && Condition == THICondition.unaided;
            }
            set
            {
                if (!value || IsSoundFieldUnaided)
                {
                    return;
                }

                // As in the bone case, the masking channel moves to the remembered sound-field
                // masking transducer. The settings setter seeds that value to insert unless the
                // stimulus was free field.
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.freeField, StimulusChannel);
                OnCommand(CPCommandID.ChangeTransducerStimulus,LastSoundFieldMaskingTransducer, MaskingChannel);
                OnCommand(CPCommandID.SetRecorderAidedCondition,AidedCondition.Unaided, StimulusChannel);

                IsMultiSpeaker = false;
            }
        }
        /// <summary>
        /// SoundFieldAided1
        /// </summary>
        public bool IsSoundFieldAided1
        {
            get
            {
                return IsSoundField && Condition == THICondition.aided1;
            }
            set
            {
                if (!value ||  IsSoundFieldAided1)
                {
                    return;
                }

                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.freeField, StimulusChannel);
                OnCommand(CPCommandID.ChangeTransducerStimulus,LastSoundFieldMaskingTransducer, MaskingChannel);
                // This button differs from the unaided one only in the recorder condition sent
                // here.
                OnCommand(CPCommandID.SetRecorderAidedCondition,AidedCondition.Aided1, StimulusChannel);

                IsMultiSpeaker = false;
            }
        }
        /// <summary>
        /// SoundFieldAided2
        /// </summary>
        public bool IsSoundFieldAided2
        {
            get
            {
                return IsSoundField && Condition == THICondition.aided2;
            }
            set
            {
                if (!value || IsSoundFieldAided2)
                {
                    return;
                }

                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.freeField, StimulusChannel);
                OnCommand(CPCommandID.ChangeTransducerStimulus,LastSoundFieldMaskingTransducer, MaskingChannel);
                // Aided2 variant: the same transducer commands, with the second aided condition
                // for the recorder.
                OnCommand(CPCommandID.SetRecorderAidedCondition,AidedCondition.Aided2, StimulusChannel);

                IsMultiSpeaker = false;
            }
        }

        /// <summary>
        /// IsMultiSpeaker
        /// </summary>
        public bool IsMultiSpeaker
        {
            get
            {
                // Reads the flag from the measurement condition. This same flag pins
                // StimulusChannel to ch1 and seeds the cycle flag.
                return MeasurementSettings.MeasCond.UseMultiSpeaker;
            }
            set
            {
                // Unlike the radio-button setters, both true and false are forwarded, but only
                // when they differ from the current state.
                if (value == IsMultiSpeaker)
                {
                    return;
                }
                // The channel is computed before the mode changes, so switching mode on targets
                // the channel the condition chose, while switching it off targets ch1.
                OnCommand(CPCommandID.SetMultiSpeakerStatus,value, StimulusChannel);
            }
        }

        /// <summary>
        /// IsPhoneEnabled
        /// </summary>
        public bool IsPhoneEnabled
        {
            get
            {
                // The Enabled properties report membership in the setup's selectable lists. Their
                // setters go through the helper, which may refuse a removal and leave the getter
                // true.
                return PanelSetup.SelectableStimulusTransducers.Contains(Config.TransducerSelectionWithAided.phone);
            }
            set
            {
                AddRemoveStimulusTransducer(Config.TransducerSelectionWithAided.phone, value);
            }
        }

        /// <summary>
        /// IsHfPhoneEnabled
        /// </summary>
        public bool IsHfPhoneEnabled
        {
            get
            {
                return PanelSetup.SelectableStimulusTransducers.Contains(Config.TransducerSelectionWithAided.hfPhone);
            }
            set
            {
                AddRemoveStimulusTransducer(Config.TransducerSelectionWithAided.hfPhone, value);
            }
        }

        /// <summary>
        /// IsInsertEnabled
        /// </summary>
        public bool IsInsertEnabled
        {
            get
            {
                return PanelSetup.SelectableStimulusTransducers.Contains(Config.TransducerSelectionWithAided.insert);
            }
            set
            {
                AddRemoveStimulusTransducer(Config.TransducerSelectionWithAided.insert, value);
            }
        }

        /// <summary>
        /// IsBoneEnabled
        /// </summary>
        public bool IsBoneEnabled
        {
            get
            {
                // Removal through this setter is refused when bone is the only listed entry that
                // passes the transducer checks.
                return PanelSetup.SelectableStimulusTransducers.Contains(Config.TransducerSelectionWithAided.bone);
            }
            set
            {
                AddRemoveStimulusTransducer(Config.TransducerSelectionWithAided.bone, value);
            }
        }

        /// <summary>
        /// IsSoundFieldEnabled
        /// </summary>
        public bool IsSoundFieldEnabled
        {
            get
            {
                // Only the unaided free-field entry is tested here. The two aided entries are
                // separate list members with their own properties.
                return PanelSetup.SelectableStimulusTransducers.Contains(Config.TransducerSelectionWithAided.freeField);
            }
            set
            {
                AddRemoveStimulusTransducer(Config.TransducerSelectionWithAided.freeField, value);
            }
        }
        /// <summary>
        /// IsSoundFieldEnabled 1
        /// </summary>
        public bool IsSoundFieldAided1Enabled
        {
            get
            {
                // Aided entries verify as plain free field when the helper counts the other usable
                // entries.
                return PanelSetup.SelectableStimulusTransducers.Contains(Config.TransducerSelectionWithAided.freeFieldAided1);
            }
            set
            {
                AddRemoveStimulusTransducer(Config.TransducerSelectionWithAided.freeFieldAided1, value);
            }
        }

        /// <summary>
        /// IsSoundFieldEnabled 2
        /// </summary>
        public bool IsSoundFieldAided2Enabled
        {
            get
            {
                return PanelSetup.SelectableStimulusTransducers.Contains(Config.TransducerSelectionWithAided.freeFieldAided2);
            }
            set
            {
                AddRemoveStimulusTransducer(Config.TransducerSelectionWithAided.freeFieldAided2, value);
            }
        }

        /// <summary>
        /// StimulusTransducer
        /// </summary>
        public TransducerSelection StimulusTransducer
        {
            get
            {
                // Resolves the transducer of whichever channel carries the stimulus, through the
                // helper.
                return MeasurementSettingsHelper.GetValueTransducer(MeasurementSettings, StimulusChannel);
            }
            set
            {
                if (value != StimulusTransducer)
                {
                    // Sends a transducer change only when the value differs. Unlike IsPhone and
                    // its siblings, this path doesn't reset the aided condition or leave
                    // multi-speaker mode.
                    OnCommand(CPCommandID.ChangeTransducerStimulus,value, StimulusChannel);
                }
            }
        }

        public bool IsPhoneMasking
        {
            get
            {
                // The masking getters mirror the stimulus ones but test the masking output of the
                // measurement condition.
                return MeasCondHelper.IsPhone1(MeasCondHelper.GetMaskingOutput(MeasurementSettings.MeasCond));
            }
            set
            {
                if (!value || IsPhoneMasking)
                {
                    return;
                }
                // Masking transducer changes reuse ChangeTransducerStimulus. The channel argument,
                // MaskingChannel, is what directs them to masking.
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.phone, MaskingChannel);
            }
        }
        public bool IsHfPhoneMasking
        {
            get
            {
                return MeasCondHelper.IsPhone2(MeasCondHelper.GetMaskingOutput(MeasurementSettings.MeasCond));
            }
            set
            {
                if (!value || IsHfPhoneMasking)
                {
                    return;
                }
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.hfPhone, MaskingChannel);
            }
        }
        public bool IsInsertMasking
        {
            get
            {
                return MeasCondHelper.IsInsert(MeasCondHelper.GetMaskingOutput(MeasurementSettings.MeasCond));
            }
            set
            {
                if (!value || IsInsertMasking)
                {
                    return;
                }
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.insert, MaskingChannel);
            }
        }
        public bool IsBoneMasking
        {
            get
            {
                return MeasCondHelper.IsBone(MeasCondHelper.GetMaskingOutput(MeasurementSettings.MeasCond));
            }
            set
            {
                if (!value || IsBoneMasking)
                {
                    return;
                }
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.bone, MaskingChannel);
            }
        }
        public bool IsSoundFieldMasking
        {
            get
            {
                return MeasCondHelper.IsFreeField(MeasCondHelper.GetMaskingOutput(MeasurementSettings.MeasCond));
            }
            set
            {
                if (!value || IsSoundFieldMasking)
                {
                    return;
                }
                // Free-field masking is set on the masking channel only; the stimulus transducer
                // is not touched.
                OnCommand(CPCommandID.ChangeTransducerStimulus,TransducerSelection.freeField, MaskingChannel);
            }
        }

        /// <summary>
        /// MaskingTransducer
        /// </summary>
        public TransducerSelection MaskingTransducer
        {
            get
            {
                // Also snapshotted by the settings setter, which compares it after the swap to
                // decide whether to refresh the remembered bone and sound-field masking
                // transducers.
                return MeasurementSettingsHelper.GetValueTransducer(MeasurementSettings, MaskingChannel);
            }
            set 
            {
                if (value != MaskingTransducer)
                {
                    // A forwarded change only takes effect, and only updates the remembered
                    // transducers, once the listener assigns new settings.
                    OnCommand(CPCommandID.ChangeTransducerStimulus,value, MaskingChannel);
                }
            }
        }

        /// <summary>
        /// IsInsertMaskingEnabled
        /// </summary>
        public bool IsInsertMaskingEnabled
        {
            get
            {
                // The Enabled masking flags mirror the stimulus ones over the masking list, with
                // the same removal guard.
                return PanelSetup.SelectableMaskingTransducers.Contains(TransducerSelection.insert);
            }
            set
            {
                AddRemoveMaskingTransducer(TransducerSelection.insert, value);
            }
        }

        /// <summary>
        /// IsPhoneMaskingEnabled
        /// </summary>
        public bool IsPhoneMaskingEnabled
        {
            get
            {
                return PanelSetup.SelectableMaskingTransducers.Contains(TransducerSelection.phone);
            }
            set
            {
                AddRemoveMaskingTransducer(TransducerSelection.phone, value);
            }
        }

        /// <summary>
        /// IsHfPhoneMaskinEnabled
        /// </summary>
        public bool IsHfPhoneMaskingEnabled
        {
            get
            {
                return PanelSetup.SelectableMaskingTransducers.Contains(TransducerSelection.hfPhone);
            }
            set
            {
                AddRemoveMaskingTransducer(TransducerSelection.hfPhone, value);
            }
        }

        /// <summary>
        /// IsBoneMaskinEnabled
        /// </summary>
        public bool IsBoneMaskingEnabled
        {
            get
            {
                // Bone can appear in the masking list and in the stimulus list independently; each
                // property touches only its own list.
                return PanelSetup.SelectableMaskingTransducers.Contains(TransducerSelection.bone);
            }
            set
            {
                AddRemoveMaskingTransducer(TransducerSelection.bone, value);
            }
        }

        /// <summary>
        /// IsSoundFieldMaskinEnabled
        /// </summary>
        public bool IsSoundFieldMaskingEnabled
        {
            get
            {
                return PanelSetup.SelectableMaskingTransducers.Contains(TransducerSelection.freeField);
            }
            set
            {
                AddRemoveMaskingTransducer(TransducerSelection.freeField, value);
            }
        }

        /// <summary>
        /// Contra
        /// </summary>
        public bool IsContraMasking
        {
            get
            {
                // The helper decides contralateral routing from the measurement condition.
                return MeasCondHelper.IsContralateralRouting(MeasurementSettings.MeasCond);
            }
            set
            {
                if (!value || IsContraMasking)
                {
                    return;
                }

                // Contra sends the masking channel to the same routing label as the stimulus side:
                // a left side routes masking left and a right side routes masking right. A side
                // that is neither sends no command. The side is read twice from unchanged
                // settings, so at most one command goes out.
                if (MeasCondHelper.GetSide(MeasurementSettings.MeasCond) == EarStates.Left)
                {
                    OnCommand(CPCommandID.SetRouting,RoutingSelection.left, MaskingChannel);
                }

                if (MeasCondHelper.GetSide(MeasurementSettings.MeasCond) == EarStates.Right)
                {
                    OnCommand(CPCommandID.SetRouting,RoutingSelection.right, MaskingChannel);
                }
            }
        }

        /// <summary>
        /// Ipsi
        /// </summary>
        public  bool IsIpsiMasking
        {
            get
            {
                // Ipsi is reported false when either the masking or the stimulus is binaural, even
                // if the helper reports ipsilateral routing.
                return MeasCondHelper.IsIpsilateralRouting(MeasurementSettings.MeasCond) && !IsBinauralMasking && !IsBinaural;
            }
            set
            {
                if (!value || IsIpsiMasking)
                {
                    return;
                }

                // Ipsi takes the opposite label from the stimulus side: a left side routes masking
                // right and a right side routes masking left.
                if (MeasCondHelper.GetSide(MeasurementSettings.MeasCond) == EarStates.Left)
                {
                    OnCommand(CPCommandID.SetRouting,RoutingSelection.right, MaskingChannel);
                }

                if (MeasCondHelper.GetSide(MeasurementSettings.MeasCond) == EarStates.Right)
                {
                    OnCommand(CPCommandID.SetRouting,RoutingSelection.left, MaskingChannel);
                }
            }
        }

        /// <summary>
        /// Bin
        /// </summary>
        public bool IsBinauralMasking
        {
            get
            {
                return MeasCondHelper.IsBinauralMasking(MeasurementSettings.MeasCond);
            }
            set
            {
                if (!value || IsBinauralMasking)
                {
                    return;
                }
                // Binaural masking needs no side lookup and goes straight to the masking channel.
                OnCommand(CPCommandID.SetRouting,RoutingSelection.binaural, MaskingChannel);
            }
        }

        /// <summary>
        /// NBN
        /// </summary>
        public bool IsMaskingSignalNBN
        {
            get
            { 
                // These masking getters compare MaskingSignal. The mic and source getters ask the
                // helper with MaskingChannel directly, which resolves to the same channel from the
                // same settings.
                return MaskingSignal == Signal.nbn;
            }
            set
            {
                if (!value || IsMaskingSignalNBN)
                {
                    return;
                }
                // Signal-type commands carry the Signal value and the channel it applies to. The
                // same command id serves both stimulus and masking.
                OnCommand(CPCommandID.SetSignalType,Signal.nbn, MaskingChannel);
            }
        }
        /// <summary>
        /// WN
        /// </summary>
        public bool IsMaskingSignalWN
        {
            get 
            { 
                return MaskingSignal == Signal.wn;
            }
            set
            {
                if (!value || IsMaskingSignalWN)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.wn, MaskingChannel);
            }
        }
        /// <summary>
        /// TEN
        /// </summary>
        public bool IsMaskingSignalTEN
        {
            get { return MaskingSignal == Signal.ten; }
            set
            {
                if (!value || IsMaskingSignalTEN)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.ten, MaskingChannel);
            }
        }
        /// <summary>
        /// Tone
        /// </summary>
        public bool IsMaskingSignalTone
        {
            get { return MaskingSignal == Signal.tone; }
            set
            {
                if (!value || IsMaskingSignalTone)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.tone, MaskingChannel);
            }
        }

        /// <summary>
        /// IsMaskingSignalWarble
        /// </summary>
        public bool IsMaskingSignalWarble
        {
            get { return MaskingSignal == Signal.warble; }
            set
            {
                if (!value || IsMaskingSignalWarble)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.warble, MaskingChannel);
            }
        }

        /// <summary>
        /// IsMaskingSignalFresh
        /// </summary>
        public bool IsMaskingSignalFresh
        {
            get { return MaskingSignal == Signal.fresh; }
            set
            {
                if (!value || IsMaskingSignalFresh)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.fresh, MaskingChannel);
            }
        }

        public bool IsMaskingConfigMasking
        {
            // True when the current masking signal equals the configured default noise for the
            // current test mode. It can be true together with a fixed-signal flag, for example NBN
            // when the config noise converts to nbn.
            get { return GetConfigMaskingSignal() == MaskingSignal; }
            set
            {
                if (!value || IsMaskingConfigMasking)
                {
                    return;
                }
                // Recomputes the configured signal when sending, so the command follows the
                // current test mode.
                OnCommand(CPCommandID.SetSignalType, GetConfigMaskingSignal(), MaskingChannel);
            }
        }

        public bool IsMaskingSignalSWN
        {
            get { return MaskingSignal == Signal.swn; }
            set
            {
                
                if (!value || IsMaskingSignalSWN)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.swn, MaskingChannel);
            }
        }

        public bool IsMaskingSignalMic
        {
            // Mic, source A and source B are read through the helper with the masking channel
            // instead of through MaskingSignal.
            get { return MeasurementSettingsHelper.GetValueSignal(MeasurementSettings, MaskingChannel) == Signal.mic; }
            set
            {
                if (!value || IsMaskingSignalMic)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.mic, MaskingChannel);
            }
        }

        public bool IsMaskingSignalSourceA
        {
            get { return MeasurementSettingsHelper.GetValueSignal(MeasurementSettings, MaskingChannel) == Signal.sourceA; }
            set
            {
                if (!value || IsMaskingSignalSourceA)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.sourceA, MaskingChannel);
            }
        }

        public bool IsMaskingSignalSourceB
        {
            get { return MeasurementSettingsHelper.GetValueSignal(MeasurementSettings, MaskingChannel) == Signal.sourceB; }
            set
            {
                if (!value || IsMaskingSignalSourceB)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.sourceB, MaskingChannel);
            }
        }

        public bool IsToneSignal
        {
            // The stimulus-signal getters read StimulusSignal, which resolves the stimulus channel
            // through GetStimulusChannel.
            get { return StimulusSignal == Signal.tone; }
            set
            {
                if (!value || IsToneSignal)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.tone, StimulusChannel);
            }
        }

        /// <summary>
        /// IsWarbleSignal
        /// </summary>
        public bool IsWarbleSignal
        {
            get { return StimulusSignal == Signal.warble; }
            set
            {
                if (!value || IsWarbleSignal)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.warble, StimulusChannel);
            }
        }

        /// <summary>
        /// IsFreshSignal
        /// </summary>
        public bool IsFreshSignal
        {
            get { return StimulusSignal == Signal.fresh; }
            set
            {
                if (!value || IsFreshSignal)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType, Signal.fresh, StimulusChannel);
            }
        }

        public bool IsConfigMaskingSignal
        {
            // Offers the configured masking noise as a stimulus signal choice by comparing it with
            // the stimulus channel's signal.
            get { return GetConfigMaskingSignal() == StimulusSignal; }
            set
            {
                if (!value || IsConfigMaskingSignal)
                {
                    return;
                }
                Signal s = GetConfigMaskingSignal();
                // The signal is computed once for this send. In speech mode it comes from the
                // speech masking setting, otherwise from the tone one.
                OnCommand(CPCommandID.SetSignalType, s, StimulusChannel);
            }
        }

        /// <summary>
        /// ConfigMaskingText
        /// </summary>
        public string ConfigMaskingText
        {
            get
            {
                if(_config == null)
                    return null;

                // Display text for the configured noise, or null when there is no config.
                return EnumUtil.Signal2String(GetConfigMaskingSignal());
            }
        }
        /// <summary>
        /// IsMicSignal
        /// </summary>
        public bool IsMicSignal
        {
            get { return StimulusSignal == Signal.mic; }
            set
            {
                if (!value || IsMicSignal)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.mic, StimulusChannel);
            }
        }

        /// <summary>
        /// IsSourceASignal
        /// </summary>
        public bool IsSourceASignal
        {
            // Like the masking source getters, it reads the channel signal through the helper
            // rather than through StimulusSignal.
            get { return MeasurementSettingsHelper.GetValueSignal(MeasurementSettings, StimulusChannel) == Signal.sourceA; }
            set
            {
                if (!value || IsSourceASignal)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSignalType,Signal.sourceA, StimulusChannel);
            }
        }

        /// <summary>
        /// IsSourceBSignal
        /// </summary>
        public bool IsSourceBSignal
        {
            get { return MeasurementSettingsHelper.GetValueSignal(MeasurementSettings, StimulusChannel) == Signal.sourceB; }
            set
            {
                if (!value || IsSourceBSignal)
                {
                    return;
                }
                 OnCommand(CPCommandID.SetSignalType,Signal.sourceB, StimulusChannel);
            }
        }

        /// <summary>
        /// IsInputCD
        /// </summary>
        public bool IsInputCD
        {
            // Casts the settings to IDeltaMeasurementSettings. An object that doesn't implement
            // that interface makes the cast throw InvalidCastException on read, including during
            // the snapshot in the settings setter.
            get { return MeasurementSettingsHelper.GetValueSoundSourceSelection((IDeltaMeasurementSettings)MeasurementSettings) == SoundSource.Cd; }
            set
            {
                if (!value || IsInputCD)
                {
                    return;
                }
                // The sound-source selection goes to the stimulus channel. CD, file and line-in
                // act as one radio group over a single helper value.
                OnCommand(CPCommandID.SetSoundSourceSelection,SoundSource.Cd, StimulusChannel);
            }
        }

        /// <summary>
        /// IsInputFile
        /// </summary>
        public bool IsInputFile
        {
            // File input also feeds EmptyHyperlinks, which counts it only in speech mode.
            get { return MeasurementSettingsHelper.GetValueSoundSourceSelection((IDeltaMeasurementSettings)MeasurementSettings) == SoundSource.File; }
            set
            {
                if (!value || IsInputFile)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSoundSourceSelection,SoundSource.File, StimulusChannel);
            }
        }

        /// <summary>
        /// IsInputLineIn
        /// </summary>
        public bool IsInputLineIn
        {
            get { return MeasurementSettingsHelper.GetValueSoundSourceSelection((IDeltaMeasurementSettings)MeasurementSettings) == SoundSource.LineIn; }
            set
            {
                if (!value || IsInputLineIn)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSoundSourceSelection,SoundSource.LineIn, StimulusChannel);
            }
        }
        #endregion

        #region complex settings enabled

        /// <summary>
        /// IsToneSignalEnabled
        /// </summary>
        public bool IsToneSignalEnabled
        {
            get
            {
                return PanelSetup.SelectableSignalTypes.Contains(Signal.tone);
            }
            set
            {
                // The signal-type lists always keep at least one entry; see AddRemoveSignalType.
                AddRemoveSignalType(Signal.tone, value);
            }
        }

        /// <summary>
        /// IsWarbleSignalEnabled
        /// </summary>
        public bool IsWarbleSignalEnabled
        {
            get
            {
                return PanelSetup.SelectableSignalTypes.Contains(Signal.warble);
            }
            set
            {
                // A refused removal leaves warble listed, and the getter stays true.
                AddRemoveSignalType(Signal.warble, value);
            }
        }

        /// <summary>
        /// IsFreshSignalEnabled
        /// </summary>
        public bool IsFreshSignalEnabled
        {
            get
            {
                return PanelSetup.SelectableSignalTypes.Contains(Signal.fresh);
            }
            set
            {
                AddRemoveSignalType(Signal.fresh, value);
            }
        }

        public bool WeMustCycleSignalType
        {
            get
            {
                return _weMustCycleSignalType;
            }
            set
            {
                // Skips redundant assignments. Neither path raises PropertyChanged, so
                // ShowConfigMaskingRadioButton is not re-announced when this flag changes.
                if (value == _weMustCycleSignalType)
                {
                    return;
                }
                _weMustCycleSignalType = value;
            }
        }

        /// <summary>
        /// ShowConfigurationMaskingSignalRadioButton
        /// </summary>
        public bool ShowConfigMaskingRadioButton
        {
            get
            {
                // Reads the backing field, which equals the multi-speaker flag as of the last
                // settings assignment.
                return _weMustCycleSignalType;
            }
        }

        /// <summary>
        /// MicSignal
        /// </summary>
        public bool IsMicSignalEnabled
        {
            get
            {
                return PanelSetup.SelectableSignalTypes.Contains(Signal.mic);
            }
            set
            {
                AddRemoveSignalType(Signal.mic, value);
            }
        }

        /// <summary>
        /// SignalSourceA
        /// </summary>
        public bool IsSourceASignalEnabled
        {
            get
            {
                return PanelSetup.SelectableSignalTypes.Contains(Signal.sourceA);
            }
            set
            {
                AddRemoveSignalType(Signal.sourceA, value);
            }
        }

        /// <summary>
        /// SignalSourceB
        /// </summary>
        public bool IsSourceBSignalEnabled
        {
            get
            {
                return PanelSetup.SelectableSignalTypes.Contains(Signal.sourceB);
            }
            set
            {
                AddRemoveSignalType(Signal.sourceB, value);
            }
        }

        /// <summary>
        /// IsSignalTypeCycleButtonEnabled
        /// </summary>
        public bool IsSignalTypeCycleButtonEnabled
        {
            get
            {
                // Pass-through to the setup's cycle flag, which is also read by
                // IsMultiSpeakerOrSignalTypeCycle.
                return PanelSetup.CycleSignalType;
            }
            set
            {
                PanelSetup.CycleSignalType = value;
            }
        }

        /// <summary>
        /// We may need to show signal type radio buttons
        /// </summary>
        public bool IsMultiSpeakerOrSignalTypeCycle
        {
            get
            {
                // True whenever the setup cycles signal types or multi-speaker mode is on. It is
                // announced only from the PanelSetup setter.
                return _panelSetup.CycleSignalType || IsMultiSpeaker;
            }
        }

        /// <summary>
        /// IsPulsed
        /// </summary>
        public bool IsPulsed
        {
            get
            {
                // Pulsed is one value of the present type for the stimulus channel; any other
                // present type reads as false.
                return MeasCondHelper.GetPresentType(MeasurementSettings.MeasCond,StimulusChannel) == TPresentType.pulsed;
            }
            set
            {
                // Sends the boolean itself, both for switching on and for switching off, but only
                // when it differs from the current state.
                if (value != IsPulsed)
                {
                    OnCommand(CPCommandID.SetPresentType,value, StimulusChannel);
                }
            }
        }

        /// <summary>
        /// IsStimLock
        /// </summary>
        public bool IsStimLock
        {
            get
            {
                return MeasurementSettings.StimLock;
            }
            set
            {
                if (value != IsStimLock)
                {
                    // The command carries no argument, so it doesn't say which state is wanted.
                    // The equality check means it is sent only when the requested value differs
                    // from the current lock state.
                    OnCommand(CPCommandID.SetStimLock,null, StimulusChannel);
                }
            }
        }

        /// <summary>
        /// IsTracking
        /// </summary>
        public bool IsTracking
        {
            get
            {
                return MeasurementSettings.LevelLock;
            }
            set
            {
                if (value != IsTracking)
                {
                    // Same no-argument pattern for the level lock, guarded by the same equality
                    // check.
                    OnCommand(CPCommandID.SetLevelLock,null, StimulusChannel);
                }
            }
        }

        /// <summary>
        /// Is1dBStep
        /// </summary>
        public bool Is1dBStep
        {
            get
            {
                // The three step flags compare LevelStep with exactly 10, 20 and 50. Any other
                // value leaves all three false, while StepSize converts the raw value through the
                // helper.
                return MeasurementSettings.LevelStep == 10;
            }
            set
            {
                if (!value || Is1dBStep)
                {
                    return;
                }

                // The step commands send a StepSize enum value, not the raw LevelStep number the
                // getters compare.
                OnCommand(CPCommandID.SetLevelStep, StepSize.OneDb, StimulusChannel);
            }
        }

        /// <summary>
        /// Is2dBStep
        /// </summary>
        public bool Is2dBStep
        {
            get
            {
                return MeasurementSettings.LevelStep == 20;
            }
            set
            {
                if (!value || Is2dBStep)
                {
                    return;
                }
                OnCommand(CPCommandID.SetLevelStep, StepSize.TwoDb, StimulusChannel);
            }
        }

        /// <summary>
        /// Is5dBStep
        /// </summary>
        public bool Is5dBStep
        {
            get
            {
                return MeasurementSettings.LevelStep == 50;
            }
            set
            {
                if (!value || Is5dBStep)
                {
                    return;
                }
                OnCommand(CPCommandID.SetLevelStep, StepSize.FiveDb, StimulusChannel);
            }
        }

        /// <summary>
        /// StepSize
        /// </summary>
        public StepSize StepSize
        {
            get
            {
                // The conversion of the raw level step is left to the helper, so values the three
                // flags don't match still yield a StepSize.
                return MeasurementSettingsHelper.ToStepSize(MeasurementSettings.LevelStep);
            }
            set
            {
                if (value == StepSize)
                {
                    return;
                }
                // Forwarded for any differing value. The flags update once the listener assigns
                // settings with the new raw step.
                OnCommand(CPCommandID.SetLevelStep,value, StimulusChannel);
            }
        }

        /// <summary>
        /// EmptyHyperlinks
        /// </summary>
        public bool EmptyHyperlinks
        {
            get
            {
                // True only when all listed conditions hold at once: the step flag for 50 is on;
                // pulsed, stim lock and tracking are all off; the masking signal is nbn; routing
                // is contra; and either the input is a file or the test mode is not speech. In
                // tone mode the input source doesn't matter. The setter discards its value.
                if (Is5dBStep == true
                    && IsPulsed == false
                    && IsStimLock == false
                    && IsTracking == false
                    && IsMaskingSignalNBN == true
                    && IsContraMasking == true
                    && (IsInputFile == true || TestMode != AudiometerTestMode.Speech))
                {
                    return true;
                }
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// MicrophoneSelection
        /// </summary>
        public MicrophoneSelection MicrophoneSelection
        {
            get
            {
                // Read-only, taken from the settings' intercom section, and announced by the
                // settings setter when it changes.
                return MeasurementSettings.InterCom.MicrophoneSelection;
            }
        }

        /// <summary>
        /// Dual stimulus
        /// </summary>
        public bool IsDualStimulus
        {
            get
            {
                // True when both physical channels carry a stimulus. The setter discards its
                // value.
                return MeasurementSettings.IsCh1Stimulus() && MeasurementSettings.IsCh2Stimulus();
            }
            set
            {
            }
        }
        #region Measurement type: Tone

        /// <summary>
        /// IsThreshold
        /// </summary>
        public bool IsThreshold
        {
            get
            {
                // Threshold exists only as a tone test, so this getter ignores the test mode.
                return MeasurementSettings.MeasCond.ToneMeasurementType == ToneMeasurementType.threshold;
            }
            set
            {
                if (!value || IsThreshold)
                {
                    return;
                }
                OnCommand(CPCommandID.SetTestType,ToneMeasurementType.threshold, StimulusChannel);
            }
        }

        /// <summary>
        /// IsMcl
        /// </summary>
        public bool IsMcl
        {
            get
            {
                // MCL and UCL exist in both test types. The test mode decides which field is read
                // and which command is sent.
                if (TestMode == AudiometerTestMode.Speech)
                {
                    return MeasurementSettings.MeasCond.SpeechMeasurementType == SpeechMeasurementType.mcl;
                }
                return MeasurementSettings.MeasCond.ToneMeasurementType == ToneMeasurementType.mcl;
            }
            set
            {
                if (!value || IsMcl)
                {
                    return;
                }

                if (TestMode == AudiometerTestMode.Speech)
                {
                    // Speech mode uses SetTestTypeSpeech with the speech enum, and tone mode uses
                    // SetTestType with the tone enum.
                    OnCommand(CPCommandID.SetTestTypeSpeech,SpeechMeasurementType.mcl, StimulusChannel);
                }
                else
                {
                    OnCommand(CPCommandID.SetTestType,ToneMeasurementType.mcl, StimulusChannel);
                }
            }
        }

        /// <summary>
        /// IsUcl
        /// </summary>
        public bool IsUcl
        {
            get
            {
                if (TestMode == AudiometerTestMode.Speech)
                {
                    return MeasurementSettings.MeasCond.SpeechMeasurementType == SpeechMeasurementType.ucl;
                }
                return MeasurementSettings.MeasCond.ToneMeasurementType == ToneMeasurementType.ucl;
            }
            set
            {
                if (!value || IsUcl)
                {
                    return;
                }
                if (TestMode == AudiometerTestMode.Speech)
                {
                    OnCommand(CPCommandID.SetTestTypeSpeech,SpeechMeasurementType.ucl, StimulusChannel);
                }
                else
                {
                    OnCommand(CPCommandID.SetTestType,ToneMeasurementType.ucl, StimulusChannel);
                }
            }
        }

        #endregion Measurement type: Tone

        #region Measurement type: Speech

        /// <summary>
        /// IsSdt
        /// </summary>
        public bool IsSdt
        {
            get
            {
                // The speech-only test types read the speech field regardless of test mode.
                return MeasurementSettings.MeasCond.SpeechMeasurementType == SpeechMeasurementType.sdt;
            }
            set
            {
                if (!value || IsSdt)
                {
                    return;
                }
                // Sent with the speech command id, even when the current mode isn't speech.
                OnCommand(CPCommandID.SetTestTypeSpeech,SpeechMeasurementType.sdt, StimulusChannel);
            }
        }

        /// <summary>
        /// IsSrt
        /// </summary>
        public bool IsSrt
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeechMeasurementType == SpeechMeasurementType.srt;
            }
            set
            {
                if (!value || IsSrt)
                {
                    return;
                }
                OnCommand(CPCommandID.SetTestTypeSpeech,SpeechMeasurementType.srt, StimulusChannel);
            }
        }

        /// <summary>
        /// IsWrsSrs
        /// </summary>
        public bool IsWrsSrs
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeechMeasurementType == SpeechMeasurementType.wrsSrs;
            }
            set
            {
                if (!value || IsWrsSrs)
                {
                    return;
                }
                OnCommand(CPCommandID.SetTestTypeSpeech,SpeechMeasurementType.wrsSrs, StimulusChannel);
            }
        }

        #endregion Measurement type: Speech

        #region SNR mode and value
        /// <summary>
        /// IsSnrOff
        /// </summary>
        public bool IsSnrOff
        {
            get
            {
                // The SNR modes are speech settings: three radio flags over one enum field of the
                // measurement condition.
                return MeasurementSettings.MeasCond.SpeechMeasurementSnrMode == SnrMode.Off;
            }
            set
            {
                if (!value || IsSnrOff)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSnrMode,SnrMode.Off, StimulusChannel);
            }
        }

        /// <summary>
        /// IsSnrAutomatic
        /// </summary>
        public bool IsSnrAutomatic
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeechMeasurementSnrMode == SnrMode.Automatic;
            }
            set
            {
                if (!value || IsSnrAutomatic)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSnrMode,SnrMode.Automatic, StimulusChannel);
            }
        }

        /// <summary>
        /// IsSnrManual
        /// </summary>
        public bool IsSnrManual
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeechMeasurementSnrMode == SnrMode.Manual;
            }
            set
            {
                if (!value || IsSnrManual)
                {
                    return;
                }
                // Choosing manual doesn't send a value. SnrInDb is set separately through its own
                // command.
                OnCommand(CPCommandID.SetSnrMode,SnrMode.Manual, StimulusChannel);
            }
        }

        /// <summary>
        /// SnrInDb
        /// </summary>
        public short SnrInDb
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeechMeasurementSNRinDB;
            }
            set
            {
                // Any differing value is forwarded; no range check happens in this class.
                if (value == SnrInDb)
                {
                    return;
                }
                OnCommand(CPCommandID.SetSnrInDB,value, StimulusChannel);
            }
        }
        #endregion SNR mode and value

        /// <summary>
        /// The tests that are enabled when having Tone as Measurement type
        /// </summary>
        #region Tests Enabled: Tone 

        /// <summary>
        /// IsThresholdEnabled
        /// </summary>
        public bool IsThresholdEnabled
        {
            get
            {
                // Threshold appears only in the tone test list.
                return PanelSetup.SelectableToneTests.Contains(ToneMeasurementType.threshold);
            }
            set
            {
                AddRemoveToneTests(ToneMeasurementType.threshold, value);
            }
        }

        /// <summary>
        /// IsMclEnabled
        /// </summary>
        public bool IsMclEnabled
        {
            get
            {
                // Chooses the list by test mode, so the same checkbox reflects the speech list in
                // speech mode and the tone list otherwise.
                return TestMode == AudiometerTestMode.Speech
                    ? PanelSetup.SelectableSpeechTests.Contains(SpeechMeasurementType.mcl)
                    : PanelSetup.SelectableToneTests.Contains(ToneMeasurementType.mcl);
            }
            set
            {
                // Adds or removes only in the list of the current mode; the other mode's list is
                // left untouched.
                if (TestMode == AudiometerTestMode.Speech)
                {
                    AddRemoveSpeechTests(SpeechMeasurementType.mcl, value);
                }
                else
                {
                    AddRemoveToneTests(ToneMeasurementType.mcl, value);
                }
            }
        }

        /// <summary>
        /// IsUclEnabled
        /// </summary>
        public bool IsUclEnabled
        {
            get
            {
                // Same mode switch as for MCL, so toggling the mode can flip this getter without
                // any change to either list.
                return TestMode == AudiometerTestMode.Speech
                    ? PanelSetup.SelectableSpeechTests.Contains(SpeechMeasurementType.ucl)
                    : PanelSetup.SelectableToneTests.Contains(ToneMeasurementType.ucl);
            }
            set
            {
                if (TestMode == AudiometerTestMode.Speech)
                {
                    AddRemoveSpeechTests(SpeechMeasurementType.ucl, value);
                }
                else
                {
                    AddRemoveToneTests(ToneMeasurementType.ucl, value);
                }
            }
        }

        #endregion Tests Enabled: Tone 

        /// <summary>
        /// The tests that are enabled when having speech as Measurement type 
        /// </summary>
        #region Tests Enabled: Speech


        /// <summary>
        /// IsSdtEnabled
        /// </summary>
        public bool IsSdtEnabled
        {
            get
            {
                // The speech tests read only the speech list, whatever the test mode.
                return PanelSetup.SelectableSpeechTests.Contains(SpeechMeasurementType.sdt);
            }
            set
            {
                AddRemoveSpeechTests(SpeechMeasurementType.sdt, value);
            }
        }

        /// <summary>
        /// IsSrtEnabled
        /// </summary>
        public bool IsSrtEnabled
        {
            get
            {
                return PanelSetup.SelectableSpeechTests.Contains(SpeechMeasurementType.srt);
            }
            set
            {
                AddRemoveSpeechTests(SpeechMeasurementType.srt, value);
            }
        }

        /// <summary>
        /// IsWrsSrsEnabled
        /// </summary>
        public bool IsWrsSrsEnabled
        {
            get
            {
                return PanelSetup.SelectableSpeechTests.Contains(SpeechMeasurementType.wrsSrs);
            }
            set
            {
                AddRemoveSpeechTests(SpeechMeasurementType.wrsSrs, value);
            }
        }

        #endregion Tests Enabled: Speech

        /// <summary>
        /// IsTestCycleButtonEnabled
        /// </summary>
        public bool IsTestCycleButtonEnabled
        {
            get
            {
                return PanelSetup.CycleTests;
            }
            set
            {
                // Pass-through to the setup flag, re-announced only when PanelSetup is assigned.
                PanelSetup.CycleTests = value;
            }
        }
        #endregion

        #region Dual Speakers

        /// <summary>
        /// Sub function to control sp1, sp2, sp3, sp4 and sp5 for channels 1,2 or talk over
        /// </summary>
        private void UpdateRouting(SpeakerSelection speakerSelection, VirtualChannel channel, bool value)
        {
            // Reads the speaker bit mask of the target channel, then sets or clears one bit and
            // sends the whole mask. Example: ch1 holds Sp1|Sp3; enabling Sp2 sends Sp1|Sp2|Sp3,
            // and disabling Sp3 sends Sp1. Clearing a bit that isn't set sends the mask unchanged.
            SpeakerSelection ss;

            if (channel == VirtualChannel.ch1)
            {
                ss = MeasurementSettings.MeasCond.SpeakerSelection1;
            }
            else if (channel == VirtualChannel.ch2)
            {
                ss = MeasurementSettings.MeasCond.SpeakerSelection2;
            }
            else
            {
                // Any virtual channel other than ch1 and ch2 addresses the talk-over mask.
                ss = MeasurementSettings.MeasCond.SpeakerSelectionTalkOver;
            }

            if (value)
            {
                ss |= speakerSelection;
            }
            else
            {
                ss &= ~speakerSelection;
            }
            // Sent on every call, even when the mask didn't change, because the speaker setters
            // have no equality check.
            OnCommand(CPCommandID.SetSpeakerSelection, ss, channel);
        }

        /// <summary>
        /// IsSp1MappedToCh1
        /// </summary>
        public bool IsSp1MappedToCh1
        {
            get
            {
                // Each speaker flag tests one bit of its channel's mask with HasFlag. Each setter
                // hands the same bit and channel to UpdateRouting, so checking and unchecking map
                // to setting and clearing that bit.
                return MeasurementSettings.MeasCond.SpeakerSelection1.HasFlag(SpeakerSelection.Sp1);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp1, VirtualChannel.ch1, value);
            }
        }

        /// <summary>
        /// IsSp2MappedToCh1
        /// </summary>
        public bool IsSp2MappedToCh1
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelection1.HasFlag(SpeakerSelection.Sp2);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp2, VirtualChannel.ch1, value);
            }
        }

        /// <summary>
        /// IsSp3MappedToCh1
        /// </summary>
        public bool IsSp3MappedToCh1
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelection1.HasFlag(SpeakerSelection.Sp3);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp3, VirtualChannel.ch1, value);
            }
        }

        /// <summary>
        /// IsSp4MappedToCh1
        /// </summary>
        public bool IsSp4MappedToCh1
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelection1.HasFlag(SpeakerSelection.Sp4);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp4, VirtualChannel.ch1, value);
            }
        }

        /// <summary>
        /// IsSp5MappedToCh1
        /// </summary>
        public bool IsSp5MappedToCh1
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelection1.HasFlag(SpeakerSelection.Sp5);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp5, VirtualChannel.ch1, value);
            }
        }

        /// <summary>
        /// IsSp1MappedToCh2
        /// </summary>
        public bool IsSp1MappedToCh2
        {
            get
            {
                // The ch2 properties work on the second mask and are independent of the ch1 bits,
                // so one speaker can be set in both masks.
                return MeasurementSettings.MeasCond.SpeakerSelection2.HasFlag(SpeakerSelection.Sp1);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp1, VirtualChannel.ch2, value);              
            }
        }

        /// <summary>
        /// IsSp2MappedToCh2
        /// </summary>
        public bool IsSp2MappedToCh2
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelection2.HasFlag(SpeakerSelection.Sp2);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp2, VirtualChannel.ch2, value);
            }
        }

        /// <summary>
        /// IsSp3MappedToCh2
        /// </summary>
        public bool IsSp3MappedToCh2
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelection2.HasFlag(SpeakerSelection.Sp3);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp3, VirtualChannel.ch2, value);
            }
        }

        /// <summary>
        /// IsSp4MappedToCh2
        /// </summary>
        public bool IsSp4MappedToCh2
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelection2.HasFlag(SpeakerSelection.Sp4);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp4, VirtualChannel.ch2, value);
            }
        }

        /// <summary>
        /// IsSp5MappedToCh2
        /// </summary>
        public bool IsSp5MappedToCh2
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelection2.HasFlag(SpeakerSelection.Sp5);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp5, VirtualChannel.ch2, value);
            }
        }

        /// <summary>
        /// IsSp1MappedToTF
        /// </summary>
        public bool IsSp1MappedToTF
        {
            get
            {
                // The TF properties work on the talk-over mask and send with the talk-over virtual
                // channel.
                return MeasurementSettings.MeasCond.SpeakerSelectionTalkOver.HasFlag(SpeakerSelection.Sp1);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp1, VirtualChannel.talkOver, value);
            }
        }

        /// <summary>
        /// IsSp2MappedToTF
        /// </summary>
        public bool IsSp2MappedToTF
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelectionTalkOver.HasFlag(SpeakerSelection.Sp2);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp2, VirtualChannel.talkOver, value);
            }
        }

        /// <summary>
        /// IsSp3MappedToTF
        /// </summary>
        public bool IsSp3MappedToTF
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelectionTalkOver.HasFlag(SpeakerSelection.Sp3);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp3, VirtualChannel.talkOver, value);
            }
        }

        /// <summary>
        /// IsSp4MappedToTF
        /// </summary>
        public bool IsSp4MappedToTF
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelectionTalkOver.HasFlag(SpeakerSelection.Sp4);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp4, VirtualChannel.talkOver, value);
            }
        }

        /// <summary>
        /// IsSp5MappedToTF
        /// </summary>
        public bool IsSp5MappedToTF
        {
            get
            {
                return MeasurementSettings.MeasCond.SpeakerSelectionTalkOver.HasFlag(SpeakerSelection.Sp5);
            }
            set
            {
                UpdateRouting(SpeakerSelection.Sp5, VirtualChannel.talkOver, value);
            }
        }
        #endregion Dual Speakers

        /// <summary>
        /// VraEffect
        /// </summary>
        public int VraEffect
        {
            get
            {
                // The VRA effect and pattern come straight from the pediatric settings in config,
                // and their setters discard values. Both are re-announced only when PanelSetup is
                // assigned.
                return _config.PediatricMeasurementSettings.VraConfiguration.Effect;
            }
            set
            {
            }
        }

        /// <summary>
        /// VraPattern
        /// </summary>
        public int VraPattern
        {
            get
            {
                return _config.PediatricMeasurementSettings.VraConfiguration.Pattern;
            }
            set
            {
            }
        }

        /// <summary>
        /// Effects are only to be shown if we are using a VDS
        /// </summary>
        public Visibility VDS1500EffectsVisibility
        {
            get
            {
                // This property is the inverse of PatternVisibility and EffectsVisibility: visible
                // only for the VDS1500 device, while the other two collapse for it.
                VraDeviceType type = _config.PluginConfiguration.PediatricConfiguration.VraDevice;
                if (type ==  VraDeviceType.VDS1500)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Pattern will not be shown if VDS1500 is active
        /// </summary>
        public Visibility PatternVisibility
        {
            get
            {
                // PatternVisibility is not among the names the PanelSetup setter announces;
                // bindings read it when they first evaluate or refresh.
                VraDeviceType type =  _config.PluginConfiguration.PediatricConfiguration.VraDevice;
                if (type == VraDeviceType.VDS1500)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Effects on trackball will show unless VDS1500 is active
        /// </summary>
        public Visibility EffectsVisibility
        {
            get
            {
                VraDeviceType type = _config.PluginConfiguration.PediatricConfiguration.VraDevice;
                if (type == VraDeviceType.VDS1500)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public bool MonitorAndLevelDialogOpen
        {
            get
            {
                // Stored in the config's shared runtime state, so other holders of the same config
                // see this flag. The setter raises no PropertyChanged of its own.
                return _config.RuntimeState.MonitorAndLevelDialogOpen;
            }
            set
            {
                _config.RuntimeState.MonitorAndLevelDialogOpen = value;
            }
        }

        /// <summary>
        /// Same rule as StimulusChannel but takes the settings explicitly. The multi-speaker check
        /// still reads the view model's current settings; only the fallback uses the argument.
        /// </summary>
        internal Channel GetStimulusChannel(IMeasurementSettings measSettings)
        {
            if (IsMultiSpeaker)
            {
                return Channel.ch1;
            }

            return MeasCondHelper.GetStimulusChannel(measSettings.MeasCond);
        }

        /// <summary>
        /// Returns the channel opposite GetStimulusChannel for the given settings: ch1 gives ch2,
        /// anything else gives ch1.
        /// </summary>
        internal Channel GetMaskingChannel(IMeasurementSettings measSettings)
        {
            if (GetStimulusChannel(measSettings) == Channel.ch1)
            {
                return Channel.ch2;
            }
            return Channel.ch1;
        }

        internal Signal StimulusSignal
        {
            get
            {
                // Resolves the stimulus channel, then reads that channel's signal through the
                // helper. The stimulus-signal getters use this value.
                var channel = GetStimulusChannel(MeasurementSettings);
                return MeasurementSettingsHelper.GetValueSignal(MeasurementSettings, channel);
            }
        }

        public Signal MaskingSignal
        {
            get
            {
                // Public and snapshotted in the settings setter, which announces its change and
                // also uses it to decide on EmptyHyperlinks.
                var channel = GetMaskingChannel(MeasurementSettings);
                return MeasurementSettingsHelper.GetValueSignal(MeasurementSettings, channel);
            }
        }

        /// <summary>
        /// Raises PropertyChanged for the given property
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // Does nothing when no one has subscribed, unlike OnCommand, which throws in that
            // case.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
