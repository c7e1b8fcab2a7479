/*
 * Turns key presses and encoder turns from an ACP panel into commands for the rest of the plugin,
 * and keeps the panel LEDs in step with the audiometer's measurement settings. Each key event
 * passes several gates: runtime state, device type, licensing and a per-device key validator. It
 * is then dispatched by key id and active test modality to the CommandRequest or
 * SpeechPlayerRequest events, to direct handler calls, or to audiometer setting changes. LED
 * updates are driven by audiometer, configuration, modality and VRA events, and each requested LED
 * goes through a channel swap and a per-device, per-modality mask before it reaches the panel. One
 * threading timer repeats held frequency keys and cycles the store key through its point states,
 * sharing timedKey and storeState with the key handlers.
 */
using System;

using System.Collections.Generic;
using System.Threading;

using BriteMex.Diagnostics;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Subscribes to audiometer, configuration, service and VRA events in its constructor.
    /// HandleKeyEvent and HandleEncoderEvent are the entry points for panel input. activeTM changes
    /// only through the ActiveTM setter, and almost every key mapping, LED mask and play/stop rule
    /// branches on it.
    /// </summary>
    internal class ACPHandler : IDisposable
    {
        /// <summary>
        /// Capability level of the connected device. It is the key under which LED masks and key
        /// validators are cached, and GetDeviciceSignificance picks it from the runtime device
        /// capabilities.
        /// </summary>
        private enum DeviceSignificance
        {
            Controllable,
            SpeechControllable,
            NotControllable
        };

        /// <summary>
        /// Keys whose LEDs show the active VRA location: VraCh1KeyId lights for a right-hand
        /// stimulus and VraCh2KeyId for a left-hand one. The three ids are the same keys that
        /// vraIsLocationKey accepts.
        /// </summary>
        private const AcpKeyId VraCh1KeyId = AcpKeyId.Ach3;
        private const AcpKeyId VraCh2KeyId = AcpKeyId.Ach4;
        private const AcpKeyId VraCenterKeyId = AcpKeyId.Ach17;

        /// <summary>
        /// Last seen ACPActive value. It is null until the first RuntimeState options change, so
        /// that first notification always counts as a change.
        /// </summary>
        private Boolean? cachedACPActive;
        /// <summary>
        /// Last seen PlaceStimulusToLeft. While it is null, the first check always refreshes the
        /// LEDs.
        /// </summary>
        private Boolean? cachedPlaceStimulusToLeft;
        private TM activeTM;
        /// <summary>
        /// Set when the next measurement-settings event should redraw every LED instead of only the
        /// changed ones. The ActiveTM setter raises it and deviceManager_MeasurementSettingsChanged
        /// consumes it.
        /// </summary>
        private Boolean updateAllLEDs;
        /// <summary>
        /// Latest full settings. It is filled in the constructor when the audiometer is connected,
        /// on reconnection and on every settings event. StoreHandler reads MeasCond from it in
        /// VRA2D2, so it must be filled by then.
        /// </summary>
        private IMeasurementSettings measSettings;
        private readonly IConfiguration config;
        private readonly IAudioDevice audiometer;
        private readonly IACP acp;
        /// <summary>
        /// Holds one mask object and one validator per DeviceSignificance. The LEDMask and
        /// KeyValidator properties create them on first use and reuse them afterwards.
        /// </summary>
        private readonly Dictionary<DeviceSignificance, DeviceLEDMask> deviceLEDMasks = new Dictionary<DeviceSignificance, DeviceLEDMask>();
        private readonly Dictionary<DeviceSignificance, KeyValidator> keyValidators = new Dictionary<DeviceSignificance, KeyValidator>();
        /// <summary>
        /// Stimulus position seen on the previous UpdateLEDs call. Because it starts at
        /// Tonotopical, the first update counts as a change unless the configured position is also
        /// Tonotopical.
        /// </summary>
        private StimulusPosition lastStimulusPosition = StimulusPosition.Tonotopical;

        internal ACPHandler(IConfiguration config, IAudioDevice audiometer, IACP acp)
        {
            this.config = config;
            this.audiometer = audiometer;
            this.acp = acp;

            // All subscriptions are made before settings are read. If the audiometer is not
            // connected, measSettings stays unset until it connects or sends a settings event.
            audiometer.MeasurementSettingsChanged += deviceManager_MeasurementSettingsChanged;
            audiometer.ConnectedChanged += audiometer_ConnectedChanged;
            config.RuntimeState.OptionsChanged += RuntimeState_OptionsChanged;
            // Three option sources share one handler. That handler only compares
            // config.PlaceStimulusToLeft with the cache, so unrelated option changes cost just a
            // comparison.
            config.PluginConfiguration.OptionsChanged += PlaceStimulusToLeft_MayHaveChanged;
            config.SISIMeasurementSettings.OptionsChanged += PlaceStimulusToLeft_MayHaveChanged;
            config.GeneralMeasurementSettings.OptionsChanged += PlaceStimulusToLeft_MayHaveChanged;

            AudService.Instance.ActiveTestModalityChanged += Service_ActiveTestModalityChanged;

            VraDevices.Instance.Started += vra_Started;            
            VraDevices.Instance.Stopped += vra_Stopped;

            if (audiometer.Connected)
            {
                audiometer.GetMeasurementSettings(out measSettings);
            }
        }

        private void Service_ActiveTestModalityChanged(object sender, EventArgs<string> e)
        {
            // A licensed modality gets a full LED redraw and an unlicensed one blanks the panel.
            // enableACP applies the same licence check, so later SetLED calls stay silent while
            // the modality is unlicensed.
            if (AudService.Instance.IsActiveTMLicensed)
            {
                UpdateAllLeds();
            }
            else
            {
                acp.ClearAllLEDs();
            }
        }

        private void RuntimeState_OptionsChanged(object sender, EventArgs e)
        {
            // Acts only on a real change of ACPActive, or on the first notification. Switching ACP
            // off blanks the panel. Switching it on leaves the panel as it is until another event
            // redraws it.
            if (!cachedACPActive.HasValue || cachedACPActive.Value != config.RuntimeState.ACPActive)
            {
                cachedACPActive = config.RuntimeState.ACPActive;
                if (!config.RuntimeState.ACPActive)
                {
                    acp.ClearAllLEDs();
                }
            }                
        }

        private void PlaceStimulusToLeft_MayHaveChanged(object sender, EventArgs e)
        {
            // A null cache never equals the current value, so the first call always refreshes.
            // After that, a refresh happens only when the stimulus side really flips, because the
            // flip moves every channel-specific LED to the other physical channel (see
            // GetEffectiveChannel).
            if (!cachedPlaceStimulusToLeft.HasValue || config.PlaceStimulusToLeft != cachedPlaceStimulusToLeft)
            {
                cachedPlaceStimulusToLeft = config.PlaceStimulusToLeft;
                UpdateAllLeds();
            }
        }

        private void audiometer_ConnectedChanged(object sender, EventArgs e)
        {
            // Does nothing unless the panel is connected and ACP is active. If enableACP accepts
            // the audiometer, the settings cache is refreshed before the LED redraw; otherwise the
            // panel is blanked.
            if (!acp.Connected) return;
            if (!config.RuntimeState.ACPActive) return;
            if (this.enableACP)
            {
                audiometer.GetMeasurementSettings(out measSettings);
                UpdateAllLeds();
            }
            else
            {
                acp.ClearAllLEDs();
            }
        }

        private void vra_Stopped()
        {
            // These keys act as VRA location indicators only in VRA2D2. In other modalities the
            // same keys show stim-lock and tracking state (see UpdateLEDs), so they are left alone
            // there.
            if (this.ActiveTM == TM.VRA2D2)
            {
                // These direct acp.SetLED calls skip everything SetLED applies: the ACPActive and
                // enableACP checks, the channel swap and the LED mask.
                acp.SetLED(VraCh1KeyId, Channel.Left, AcpLedAction.SwitchOff);
                acp.SetLED(VraCh2KeyId, Channel.Left, AcpLedAction.SwitchOff);
            }
        }

        private void vra_Started(VraAction vraAction)
        {
            if (this.ActiveTM == TM.VRA2D2)
            {            
                // A center location lights no LED. Right lights Ach3 and Left lights Ach4, the
                // reverse of vraGetLocation.
                switch (vraAction.Location)
                {
                    case VraLocation.Center:
                        break;
                    case VraLocation.Right:
                        acp.SetLED(VraCh1KeyId, Channel.Left, AcpLedAction.SwitchOn);
                        break;
                    case VraLocation.Left:
                        acp.SetLED(VraCh2KeyId, Channel.Left, AcpLedAction.SwitchOn);
                        break;
                }            
            }
        }

        private Boolean vraIsLocationKey(AcpKeyId key)
        {
            // True exactly for the three keys vraGetLocation maps. Callers check this first
            // because vraGetLocation throws for any other key.
            if (key == AcpKeyId.Ach3 || key == AcpKeyId.Ach4 || key == AcpKeyId.Ach17)
            {
                return true;
            }
            return false;
        }

        private VraLocation vraGetLocation(AcpKeyId key)
        {
            // Example: Ach3 maps to Right, so pressing Ach3 in VRA2D2 starts a right-hand VRA, and
            // vra_Started then lights Ach3.
            switch (key)
            {
                case AcpKeyId.Ach3:
                    return VraLocation.Right;
                case AcpKeyId.Ach4:
                    return VraLocation.Left;
                case AcpKeyId.Ach17:
                    return VraLocation.Center;
                default:
                    throw new ArgumentException("ACPHandler.vraGetLocation failed - not an vrakey: " + key);
            }
        }

        internal TM ActiveTM
        {
            get { return activeTM; }
            set
            {
                // Any change of modality runs the stimulus-side check. It redraws only if
                // PlaceStimulusToLeft differs from the cache, and it runs before activeTM is
                // assigned, so such a redraw still sees the previous modality.
                if (value != activeTM)
                {
                    PlaceStimulusToLeft_MayHaveChanged(this, EventArgs.Empty);
                }

                // Moving from Nothing to a real modality flags a full redraw for the next settings
                // event and shows the stopped state: play off, stop on. The mask lookup inside
                // SetLED still sees activeTM as Nothing at this point.
                if (value != TM.Nothing && activeTM == TM.Nothing)
                {
                    updateAllLEDs = true;
                    SetLED(AcpKeyId.Achc5, AcpLedAction.SwitchOff);
                    SetLED(AcpKeyId.Ach16, AcpLedAction.SwitchOn);
                }

                activeTM = value;

                // Returning to Nothing blanks the panel and leaves the flag set.
                // deviceManager_MeasurementSettingsChanged ignores events while activeTM is
                // Nothing, so the full redraw waits until a modality is active again.
                if (value == TM.Nothing && acp.Connected)
                {
                    acp.ClearAllLEDs();
                    updateAllLEDs = true;
                }
            }
        }

        /// <summary>
        /// Sets the LED to the desired state
        /// </summary>
        /// <param name="ledId"></param>
        /// <param name="action"></param>
        private void SetLED(AcpKeyId ledId, AcpLedAction action)
        {
            // LEDs without a channel are addressed through Left; GetEffectiveChannel may still
            // move them to the Right panel channel.
            SetLED(ledId, Channel.Left, action);
        }

        /// <summary>
        /// Sets the LED of the desired channe to the desired state
        /// </summary>
        /// <param name="ledId"></param>
        /// <param name="action"></param>
        /// <param name="channel"></param>
        private void SetLED(AcpKeyId ledId, Channel channel, AcpLedAction action)
        {
            // Both gates drop the request silently, so LED calls have no effect while ACP is off,
            // during manual entry, on an unaccepted device or for an unlicensed modality.
            if (!config.RuntimeState.ACPActive) return;
            if (!enableACP) return;

            // The channel is swapped for the panel, but the mask is checked against the caller's
            // channel. Example: with PlaceStimulusToLeft false, SetLED(DecTone, Left, SwitchOn)
            // goes to the Right panel channel. It is sent as SwitchOn if the mask allows DecTone
            // on Left, and as LEDOff otherwise.
            Channel effectiveChannel = GetEffectiveChannel(channel);
            AcpLedAction effectiveAction = GetEffectiveAction(ledId, channel, action);
            acp.SetLED(ledId, effectiveChannel, effectiveAction);
        }

        private Channel GetEffectiveChannel(Channel channel)
        {
            // With PlaceStimulusToLeft true, channels pass through unchanged; otherwise Left and
            // Right swap. HandleKeyEvent applies the same swap in the other direction, from panel
            // to UI.
            return config.PlaceStimulusToLeft ? channel : MeasCondHelper.GetOtherChannel(channel);
        }

        private AcpLedAction GetEffectiveAction(AcpKeyId ledId, Channel channel, AcpLedAction action)
        {
            // A masked LED is forced to LEDOff whatever action was requested, so a key that has no
            // meaning for this device or modality is never lit.
            return !LEDMask.Mask(ledId, channel) 
                ? AcpLedAction.LEDOff 
                : action;
        }

        private DeviceSignificance GetDeviciceSignificance()
        {
            // Checks run in priority order, so a controllable device counts as Controllable even
            // if it can also set the speech measurement type. The capabilities are read from
            // config.RuntimeState, not from the audiometer object.
            if (config.RuntimeState.DeviceCapabilities.CanBeControlled) return DeviceSignificance.Controllable;
            if (config.RuntimeState.DeviceCapabilities.CanSetSpeechMeasurementType) return DeviceSignificance.SpeechControllable;
            return DeviceSignificance.NotControllable;
        }
        
        /// <summary>
        /// Produce the proper LedMask object, given the state of the
        /// hosting object (wrt audiometer connected, manual entry, etc).
        /// </summary>
        private LEDMask LEDMask
        {
            get
            {
                DeviceLEDMask mask;
                DeviceSignificance significance = GetDeviciceSignificance();

                // The mask object is cached per significance, but it is asked for a mask with the
                // current activeTM on every call. A modality change therefore takes effect at
                // once, while a capability change selects a different cached object.
                if (deviceLEDMasks.TryGetValue(significance, out mask)) 
                    return mask.LEDMask(activeTM);

                if (significance == DeviceSignificance.Controllable)
                {
                    mask = new ControllableLEDMask();
                } 
                else
                {
                    if (significance == DeviceSignificance.SpeechControllable)
                    {
                        mask = new SpeechControllableLEDMask();
                    }
                    else
                    {
                        // Example: a device with neither capability gets DeviceNoLEDMask, which is
                        // created once and stored under NotControllable.
                        mask = new DeviceNoLEDMask();
                    }
                }

                deviceLEDMasks.Add(significance, mask);
                return mask.LEDMask(activeTM);
            }
        }

        /// <summary>
        /// Called when an ACP key has been pushed that belongs to the 
        /// selected test modality.
        /// </summary>
        public event EventHandler CommandRequest;

        /// <summary>
        /// Called when an ACP key s pushed for a non-controllable device.
        /// </summary>
        public event EventHandler<EventArgs<PlayerButtonID>> SpeechPlayerRequest;

        private void OnACPCommand(CPCommandDescriptor descriptor)
        {
            // CommandRequest is declared with plain EventArgs but raised with EventArgs<T>. T is
            // CPCommandDescriptor, DialogOnOffControlCommand, String or OsdControlCommand, so
            // subscribers must inspect the argument type to tell which command arrived.
            if (CommandRequest != null)
            {
                CommandRequest(this, new EventArgs<CPCommandDescriptor>(descriptor));
            }
        }

        private void OnDialogCommand(UI.DialogOnOffControlCommand descriptor)
        {
            if (CommandRequest != null)
            {
                CommandRequest(this, new EventArgs<UI.DialogOnOffControlCommand>(descriptor));
            }
        }

        private void OnUICommand(String command)
        {
            if (CommandRequest != null)
            {
                CommandRequest(this, new EventArgs<String>(command));
            }
        }

        private void OnSpeechPlayerRequest(PlayerButtonID buttonID)
        {
            if (SpeechPlayerRequest != null)
            {
                // Raised only for Ach14 in modalities other than Speech and VRA2D2.
                SpeechPlayerRequest(this, new EventArgs<PlayerButtonID>(buttonID));
            }
        }

        private void OnOsdCommand(OsdControlCommand osdCommand)
        {
            if (CommandRequest != null)
            {
                CommandRequest(this, new EventArgs<OsdControlCommand>(osdCommand));
            }
        }

        private KeyValidator KeyValidator
        {
            get
            {
                KeyValidator validator;

                DeviceSignificance significance = GetDeviciceSignificance();

                // Uses the same per-significance lazy caching as LEDMask. HandleKeyEvent asks the
                // validator about each key together with the modality and channel.
                if (keyValidators.TryGetValue(significance, out validator)) return validator;

                if (significance == DeviceSignificance.Controllable)
                {
                    validator = new ControllableKeyValidator();
                }
                else
                {
                    if (significance == DeviceSignificance.SpeechControllable)
                    {
                        validator = new SpeechControllableKeyValidator();
                    }
                    else
                    {
                        // A device that is neither controllable nor speech-controllable gets a
                        // validator named NoKeysValid.
                        validator = new NoKeysValid();                        
                    }
                }

                keyValidators.Add(significance, validator);
                return validator;
            }
        }

        private Boolean enableACP
        {
            get
            {
                // Returns false during manual entry, for any audiometer type other than the two
                // accepted here, and for an unlicensed active modality. Otherwise the result
                // follows the service-wide DisableAcp switch.
                if (audiometer.ManualEntry) return false;
                if (audiometer.DeviceCapabilities.Audiometer != Audiometers.Jaltatec_MADSystem && 
                    audiometer.DeviceCapabilities.Audiometer != Audiometers.None) return false;
                if (!AudService.Instance.IsActiveTMLicensed) return false;
                return !AudService.Instance.DisableAcp;
            }
        }

        /// <summary>
        /// Handles AcpKeyEvents. This method is called in a worker 
        /// thread so it might take some time before the event is
        /// invoked.
        /// </summary>
        /// <param name="e">The event</param>
        public void HandleKeyEvent(AcpKeyEventArgs e)
        {
            // The gates run in order: ACP active, device and licence accepted, then the key valid
            // for this modality and channel. A failing gate drops the event, key-up events
            // included, so the key timer is not stopped by a release that is dropped here.
            if (!config.RuntimeState.ACPActive) return;
            if (!enableACP) return;
            if (!KeyValidator.Validate(e.KeyId, activeTM, e.Channel)) return;

            // Every accepted key event cancels the pending timed action. timedKey becomes None, so
            // a timer tick that still arrives runs the None case and disables the timer.
            // StoreHandler and FrequencyHandler set timedKey again afterwards. timedKeyChannel
            // keeps the raw panel channel, and HandleToneStoreFromTimer applies the swap itself.
            timedKey = AcpKeyId.None;
            timedKeyChannel = e.Channel;

            // press down
            if (e.KeyAction == AcpKeyAction.Down)
            {
                // Translates the panel channel into the UI's stimulus channel. With
                // PlaceStimulusToLeft false, a press on the Left side is reported as Right.
                Channel stimulusChannelToUI = config.PlaceStimulusToLeft ? e.Channel : MeasCondHelper.GetOtherChannel(e.Channel);

                /* VRA keys */
                if (activeTM == TM.VRA2D2)
                {
                    // In VRA2D2 a location key starts a VRA at its location unless one is already
                    // running there. It always returns, so Ach3, Ach4 and Ach17 never reach the
                    // general switch below in this modality.
                    if (this.vraIsLocationKey(e.KeyId))
                    {
                        VraLocation loc = this.vraGetLocation(e.KeyId);
                        if (!VraDevices.Instance.IsActive || VraDevices.Instance.ActiveVra.Location != loc)
                        {
                            VraDevices.Instance.Start(config.PediatricMeasurementSettings.VraConfiguration.Effect,
                                                       config.PediatricMeasurementSettings.VraConfiguration.Pattern,
                                                       loc);
                        }
                        return;
                    }
                    // In VRA2D2 these keys record pediatric responses and return early, so they
                    // skip their general meanings below: stop, scoring, and the SISI next
                    // stimulus.
                    switch (e.KeyId)
                    {
                        case AcpKeyId.Ach16:
                            {
                                PediatricResponseDataHandler.Instance.StoreResponse(PediatricResponseType.StorePresentatedNoResponse);
                                return;
                            }
                        case AcpKeyId.Ach14:
                            {
                                PediatricResponseDataHandler.Instance.StoreResponse(PediatricResponseType.StorePresentatedResponse);
                                return;
                            }
                        case AcpKeyId.Ach15:
                            {
                                PediatricResponseDataHandler.Instance.StoreResponse(PediatricResponseType.DeletePoint);
                                return;
                            }
                    }
                }

                switch (e.KeyId)
                {
                    // StoreHandler acts per modality and may start the repeating store timer;
                    // releasing the key runs OnSignalStoreKeyUp.
                    case AcpKeyId.Achc4: StoreHandler(e); break;
                    case AcpKeyId.DecIt: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSignal, Signal.ContSinus, stimulusChannelToUI)); break;
                    case AcpKeyId.DecCh1: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSignal, Signal.Ipsilateral, stimulusChannelToUI)); break;
                    case AcpKeyId.DecCh2: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSignal, Signal.Contralateral, stimulusChannelToUI)); break;
                    case AcpKeyId.DecWn: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSignal, Signal.ActiveNoise, stimulusChannelToUI)); break;
                    case AcpKeyId.DecSp: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSignal, Signal.Speech, stimulusChannelToUI)); break;
                    case AcpKeyId.DecCf: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSignal, Signal.CalibrationFile, stimulusChannelToUI)); break;
                    case AcpKeyId.DecTone:
                        // Tone can be selected only in PTA, SmallCalibration and VRA2D2, Tone2
                        // only in Speech, and narrowband in every modality except SISI, ABLB, RBLD
                        // and DLI.
                        if (activeTM == TM.PTA || activeTM == TM.SmallCalibration || activeTM == TM.VRA2D2)
                        {
                            OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSignal, Signal.Tone, stimulusChannelToUI));
                        }
                        break;
                    case AcpKeyId.DecTone2:
                        if (activeTM == TM.Speech)
                        {
                            OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSignal, Signal.Tone2, stimulusChannelToUI));
                        }
                        break;
                    case AcpKeyId.DecNb:
                        if (activeTM != TM.SISI && activeTM != TM.ABLB && activeTM != TM.RBLD && activeTM != TM.DLI)
                        {
                            OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSignal, Signal.Narrowband, stimulusChannelToUI));
                        }
                        break;
                    case AcpKeyId.BoneTransducer: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetTransducer, TransducerSelection.Bone, stimulusChannelToUI)); break;
                    case AcpKeyId.EarTransducer: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetTransducer, TransducerSelection.Ear, stimulusChannelToUI)); break;
                    case AcpKeyId.SoundField: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetTransducer, TransducerSelection.SoundField, stimulusChannelToUI)); break;
                    case AcpKeyId.SoundFieldLeft: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetTransducer, TransducerSelection.SoundFieldLeft, stimulusChannelToUI)); break;
                    case AcpKeyId.SoundFieldRight: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetTransducer, TransducerSelection.SoundFieldRight, stimulusChannelToUI)); break;
                    case AcpKeyId.SpeakerIt: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetRouting, RoutingSelection.SpeakerIT, stimulusChannelToUI)); break;
                    case AcpKeyId.SpeakerCh1: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetRouting, RoutingSelection.SpeakerCh1, stimulusChannelToUI)); break;
                    case AcpKeyId.SpeakerCh2: OnACPCommand(new CPCommandDescriptor(CPCommandID.SetRouting, RoutingSelection.SpeakerCh2, stimulusChannelToUI)); break;
                    // DbStepHandler chooses the command by modality. LED(StepSize) maps the
                    // resulting setting back to these same three keys.
                    case AcpKeyId.StepUp5: DbStepHandler(StepSize.dB5); break;
                    case AcpKeyId.StepUp2: DbStepHandler(StepSize.dB2); break;
                    case AcpKeyId.StepUp10: DbStepHandler(StepSize.dB10); break;
                    case AcpKeyId.Hibernate: OnACPCommand(new CPCommandDescriptor(CPCommandID.ShowHideHibernate, (object)null)); break;
                    // These key ids are also the LEDs that LED(tone, speech, testMode) lights for
                    // the Air test modes, so the lit key shows the tone measurement type last
                    // chosen.
                    case AcpKeyId.DecPNarroband: OnACPCommand(new CPCommandDescriptor(CPCommandID.MasterVolumeUp, ToneMeasurementType.Normal)); break;
                    case AcpKeyId.DecPTone: OnACPCommand(new CPCommandDescriptor(CPCommandID.MasterVolumeUp, ToneMeasurementType.Pulsed)); break;
                    case AcpKeyId.DecPSpeech: OnACPCommand(new CPCommandDescriptor(CPCommandID.MasterVolumeUp, ToneMeasurementType.Speech)); break;
                    // Ach9 to Ach13 choose the speech measurement type. In the Speech test mode
                    // the LED mapping lights the same key for each type.
                    case AcpKeyId.Ach9: OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeSpeechRecordingType, SpeechMeasurementType.Recording)); break;
                    case AcpKeyId.Ach10: OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeSpeechRecordingType, SpeechMeasurementType.Standard)); break;
                    case AcpKeyId.Ach11: OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeSpeechRecordingType, SpeechMeasurementType.S2_13Percent)); break;
                    case AcpKeyId.Ach12: OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeSpeechRecordingType, SpeechMeasurementType.S3_23Percent)); break;
                    case AcpKeyId.Ach13: OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeSpeechRecordingType, SpeechMeasurementType.S4_36Percent)); break;
                    case AcpKeyId.Ach18: OnACPCommand(new CPCommandDescriptor(CPCommandID.ShowHideExternalSpeechDevice)); break;
                    // Achc5 and Ach16 are the play and stop keys, and UpdatePlayAndStopLEDs drives
                    // their LEDs.
                    case AcpKeyId.Achc5:
                        HandlePlay();
                        break;
                    case AcpKeyId.Ach16:
                        HandleStop();
                        break;
                    case AcpKeyId.Ach17:
                        HandleReset();
                        break;
                    #region PBK_1012
                    case AcpKeyId.Ach15:
                        // Ach15 scores plus in Speech and requests the next stimulus in SISI;
                        // other modalities ignore it here.
                        if (activeTM == TM.Speech)
                        {
                            SpeechTestHandler.Instance.ScorePlus();
                        }
                        else if (activeTM == TM.SISI)
                        {
                            OnACPCommand(new CPCommandDescriptor(CPCommandID.SingelStimulus, PlayerButtonID.NextStimulus, Channel.Left));
                        }
                        break;
                    case AcpKeyId.Ach14:
                        // Ach14 scores minus in Speech. In any other modality that reaches this
                        // point, it asks the speech player for the previous word.
                        if (activeTM == TM.Speech)
                        {
                            SpeechTestHandler.Instance.ScoreMinus();
                        }
                        else
                        {
                            OnSpeechPlayerRequest(PlayerButtonID.PrevWord);
                        }

                        break;
                    #endregion
                    case AcpKeyId.Ach1:
                        // In SmallCalibration the right UI channel gets no masker dialog, so the
                        // press is dropped.
                        if (activeTM == TM.SmallCalibration && stimulusChannelToUI == Channel.Right) return;
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.ShowHideMaskerDialog, (object)null, stimulusChannelToUI));
                        break;
                    case AcpKeyId.Ach3:
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.LoadDefaultSettings_VraRight, (object)null));
                        break;
                    case AcpKeyId.Ach4:
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.LoadDefaultSettings_VraLeft, (object)null));
                        break;
                    case AcpKeyId.Ach6:
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.ShowHideMikcalDialog, true));
                        break;
                    case AcpKeyId.Ach2:
                        // Ach2 is a press-and-hold key: pressing it switches the stimulus channel
                        // on, and OnSignalCommutatorKeyUp switches it off on release.
                        // SmallCalibration always uses Left.
                        if (activeTM == TM.SmallCalibration)
                        {
                            stimulusChannelToUI = Channel.Left;
                        }
                        MeasurementSettingsChange change = EnumUtil.Channel2MeasurementSettingsChange_On(stimulusChannelToUI);
                        ChangeMeasurementSetting(change);
                        break;
                    case AcpKeyId.FrequencyUp:
                        // Frequency keys repeat while held (see FrequencyHandler); Speech has no
                        // frequency stepping.
                        if (activeTM != TM.Speech) FrequencyHandler(e.KeyId);
                        break;
                    case AcpKeyId.FrequencyDown:
                        if (activeTM != TM.Speech) FrequencyHandler(e.KeyId);
                        break;
                    case AcpKeyId.Ach21:
                        // Unlike the signal commands above, ClosePC carries the raw panel channel.
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.ClosePC, (object)null, e.Channel));
                        break;
                    case AcpKeyId.Ach23:
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.Ach23_Broadband, (object)null));
                        break;
                    case AcpKeyId.Ach25:
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.Ach25_Narrowband, (object)null));
                        break;
                    case AcpKeyId.Ach27:
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.DbDown, (object)null));
                        break;
                    case AcpKeyId.Ach5:
                        // Ach5, Ach22, AchOsdMic and AchOsdRouting show an on-screen view while
                        // held: pressing sends true here and release sends false. Ach5 picks the
                        // HL view from the raw panel channel, without the stimulus swap.
                        OnOsdCommand(new OsdControlCommand(e.Channel == Channel.Left ? OsdViewID.HL_Left : OsdViewID.HL_Right, true));
                        break;
                    case AcpKeyId.Ach22:
                        OnOsdCommand(new OsdControlCommand(OsdViewID.PC, true));
                        break;
                    case AcpKeyId.AchOsdMic:
                        OnOsdCommand(new OsdControlCommand(OsdViewID.Mic, true));
                        break;
                    case AcpKeyId.AchOsdRouting:
                        OnOsdCommand(new OsdControlCommand(OsdViewID.Routing, true));
                        break;
                    case AcpKeyId.AchMikFaster:
                        // The microphone LED mapping lights one of these two keys, depending on
                        // the current selection.
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeMicrophoneSelection, MicrophoneSelection.Faster, null));
                        break;
                    case AcpKeyId.AchMikSlower:
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeMicrophoneSelection, MicrophoneSelection.Slower, null));
                        break;
                    case AcpKeyId.Ach26:
                        // Pressing Ach26 opens the masker dialog. Turning the encoder with Ach26
                        // sends counts to the same dialog, and release closes it.
                        OnDialogCommand(new UI.DialogOnOffControlCommand(DialogID.Masker, true, null));
                        break;
                    default:
                        break;
                }
            }
             // key up
            else if (e.KeyAction == AcpKeyAction.Up)
            {
                // Releasing any key stops repetition. Change(-1, -1) disables the timer without
                // disposing it, so StoreHandler and FrequencyHandler can reuse it.
                if (keyTimer != null) keyTimer.Change(-1, -1); // stop key timer.

                /* VRA keys */
                if (activeTM == TM.VRA2D2)
                {
                    // Releasing a location key stops the VRA only if it is running at that
                    // location. Otherwise the event falls through to the switch, which has no case
                    // for these keys.
                    if (vraIsLocationKey(e.KeyId))
                    {
                        VraLocation loc = this.vraGetLocation(e.KeyId);
                        if (VraDevices.Instance.IsActive && VraDevices.Instance.ActiveVra.Location == loc)
                        {
                            VraDevices.Instance.Stop(true);
                            return;
                        }                        
                    }
                }     

                switch (e.KeyId)
                {
                    case AcpKeyId.Ach2:
                        OnSignalCommutatorKeyUp(e);
                        break;
                    case AcpKeyId.Ach26:
                        OnSignalDialogKeyUp();
                        break;
                    case AcpKeyId.Ach5:
                        OnSignalDeltaPlayerKeyUp(e);
                        break;
                    case AcpKeyId.Ach22:
                        OnOsdCommand(new OsdControlCommand(OsdViewID.PC, false));
                        break;
                    case AcpKeyId.AchOsdMic:
                        OnOsdCommand(new OsdControlCommand(OsdViewID.Mic, false));
                        break;
                    case AcpKeyId.AchOsdRouting:
                        OnOsdCommand(new OsdControlCommand(OsdViewID.Routing, false));
                        break;
                    case AcpKeyId.Ach6:
                        OnACPCommand(new CPCommandDescriptor(CPCommandID.ShowHideMikcalDialog, false));
                        break;
                    case AcpKeyId.Achc4:
                        OnSignalStoreKeyUp(e);
                        break;
                }
            }
        }

        private void HandleReset()
        {
            // In Speech, Ach17 resets the score. DPOAE, RBLD, DLI and SOAE send reset commands,
            // and Nothing, PTA, ABLB and SISI abort the single stimulus. Any other modality
            // ignores the key.
            switch (activeTM)
            {
                case TM.Speech:
                    SpeechTestHandler.Instance.ResetScore(true);
                    break;
                case TM.DPOAE:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ResetTestsSpeechAbove, null));
                    break;
                case TM.Nothing:
                case TM.PTA:
                case TM.ABLB:
                case TM.SISI:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.SingelStimulus, PlayerButtonID.Abort, Channel.Left));
                    break;
                case TM.RBLD:
                case TM.DLI:
                case TM.SOAE:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ResetTests, null));
                    break;
            }
        }

        private void HandlePlay()
        {
            // In Speech, play toggles between pause and play according to the player's current
            // state. Bekesy starts only if no test is running and then sets the play LED directly.
            // Modalities not listed ignore the key.
            switch (activeTM)
            {
                case TM.Speech:
                    if (SpeechTestHandler.Instance.SoundControlState == PauseStopPlay.Play)
                    {
                        SpeechTestHandler.Instance.Pause();
                    }
                    else
                    {

                        SpeechTestHandler.Instance.Play();
                    }
                    break;

                case TM.SOAE:
                case TM.DPOAE:                    
                case TM.SmallCalibration:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.SetSmallCalibrationPlayStopState, MeasurementState.Play, Channel.Left));
                    break;

                case TM.Nothing:
                case TM.PTA:
                case TM.ABLB:
                case TM.SISI:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ProcedureActivate, MeasurementState.Play, Channel.Left));
                    break;

                case TM.DLI:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.DLIMeasureState, MeasurementState.Play, Channel.Left));
                    break;

                case TM.Bekesy:
                    if (!AudService.Instance.BekesyTestHandler.IsTestRunning)
                    {
                        OnUICommand(CommandNames.StartStopBekesy);
                        UpdatePlayAndStopLEDs(true);
                    }
                    break;
            }          
        }

        private void HandleStop()
        {
            // Bekesy stops only when a test is running, and then sets the stop LED directly.
            // Modalities not listed, such as PTA or ABLB, ignore the key.
            switch (activeTM)
            {
                case TM.Speech:
                    SpeechTestHandler.Instance.Stop();
                    break;
                case TM.SISI:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ProcedureActivate, MeasurementState.Stop, Channel.Left));
                    break;
                case TM.DLI:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.DLIMeasureState, MeasurementState.Stop, Channel.Left));
                    break;
                case TM.SOAE:
                case TM.DPOAE:
                case TM.SmallCalibration:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.SmallCalibrationAbortStop));
                    break;
                case TM.Bekesy:
                    if (AudService.Instance.BekesyTestHandler.IsTestRunning)
                    {
                        OnUICommand(CommandNames.StartStopBekesy);
                        UpdatePlayAndStopLEDs(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Change the measurement settings of the device. 
        /// </summary>
        /// <param name="step">The number of LevelSteps to change the settings
        /// with. Positive number means increase level, negative decrease.</param>
        /// <param name="acpSide">The RightLeft side the change affects.</param>
        private void ChangeMeasurementSettingLvl(Int32 step, RightLeft acpSide)
        {
            // Encoder level changes need a connected, controllable audiometer; otherwise turns are
            // ignored.
            if (!audiometer.Connected || !audiometer.DeviceCapabilities.CanBeControlled) return;

            IMeasurementSettings settings;
            MeasurementSettings newSettings = new MeasurementSettings(false);
            audiometer.GetMeasurementSettings(out settings);

            // Which correspond to the physical channel where to step level
            Channel channel = config.PlaceStimulusToLeft
                                  ? EnumUtil.RightLeft2Channel(acpSide)
                                  : MeasCondHelper.GetOtherChannel(EnumUtil.RightLeft2Channel(acpSide));

            // Example: if GetLevelStep returns 5 for the channel and the encoder reports step -3,
            // overallStep is -15. The DLI branch does not use this value; HandleDliStimulus works
            // from step directly.
            int overallStep = MeasurementSettingsHelper.GetLevelStep(settings, channel) * step;

            // In DLI the left channel goes through HandleDliStimulus, which may change the
            // modulation size instead of the level.
            if (channel == Channel.Left && settings.MeasCond.TestMode == AudiometerTestMode.DLI)
            {
                HandleDliStimulus(settings, step, newSettings, Channel.Left);
                audiometer.SetMeasurementSettings(newSettings);
                return;
            }

            // In SmallCalibration the encoder cannot step the right channel's level.
            if (channel == Channel.Right && activeTM == TM.SmallCalibration) return;

            newSettings.SetTonePointIntensity(channel, settings, overallStep);
            audiometer.SetMeasurementSettings(newSettings);
        }

        /// <summary>
        /// Step the intensity in the TM DLI according to requirements in 
        /// DLI4000-824 RevA. 
        /// When turning the encoder clockwise, the two stimuli intensities 
        /// should move together in decending order. 
        /// When turning the encoder counter clockwise, the two stimuli 
        /// intensities should move together in ascending order. 
        /// Once the level cannot increase anymore, further turning the 
        /// encoder clockwise should decrease the pedastal level until it 
        /// cannot anymore change.
        /// Also updates other parameters of the newSettings.
        /// </summary>
        /// <param name="currentSettings">The current settings</param>
        /// <param name="step">Step Steps should be changed by.</param>
        /// <param name="newSettings">The settingsstructure to be updated.</param>
        /// <param name="stimulusChannel">The channel to step.</param>
        private void HandleDliStimulus(IMeasurementSettings currentSettings, Int32 step,
            MeasurementSettings newSettings, Channel stimulusChannel)
        {
         
            // If the channel is on or reversed, the encoder moves the DLI modulation size one
            // table step per count; otherwise it falls back to an ordinary intensity step.
            // Example: step 3 calls GetNextModSize_dB10 three times from the current size, step -2
            // calls GetPreviousModSize_dB10 twice, and step 0 copies the size unchanged.
            if (currentSettings.IsChannelOn(stimulusChannel) || currentSettings.IsChannelReverse(stimulusChannel))
            {
                // Calculate new modsize
                newSettings.DLIPoint.ModSize = currentSettings.DLIPoint.ModSize;
                
                // Positive step, moving clockwise, stepping increases intensity. 
                for (int i = 0; i < step; i++)
                {
                    // Using .Value requires the current DLI point to carry a modulation size
                    // whenever step is nonzero.
                    newSettings.DLIPoint.ModSize = MeasurementSettingsHelper.GetNextModSize_dB10(newSettings.DLIPoint.ModSize.Value);  
                }

                // Negative step, moving counter-clockwise, step decreases intensity.
                for (int i = 0; i > step; i--)
                {
                    newSettings.DLIPoint.ModSize = MeasurementSettingsHelper.GetPreviousModSize_dB10(newSettings.DLIPoint.ModSize.Value);  
                }
            }
            else
            {
                // Normal step
                Int32 overallStep = MeasurementSettingsHelper.GetLevelStep(currentSettings, stimulusChannel) * step;
                // Same intensity step as ChangeMeasurementSettingLvl, written into newSettings for
                // the caller to send.
                newSettings.SetTonePointIntensity(stimulusChannel, currentSettings, overallStep);
            }
        }

        /// <summary>
        /// Handles AcpEncoderEvents
        /// </summary>
        /// <param name="e"></param>
        public void HandleEncoderEvent(AcpEncoderEventArgs e)
        {
            // Encoder input has its own gates. An unset modality, ACP switched off, manual entry
            // or one of the listed device types drops the event. Unlike HandleKeyEvent, it does
            // not consult enableACP or the key validator.
            if (activeTM == TM.Nothing) return;
            if (!config.RuntimeState.ACPActive) return;

            if (audiometer.ManualEntry ||
                audiometer.DeviceCapabilities.Audiometer == Audiometers.SystemONE ||
                audiometer.DeviceCapabilities.Audiometer == Audiometers.Tympanometer2 ||
                audiometer.DeviceCapabilities.Audiometer == Audiometers.Tympanometer3 ||
                audiometer.DeviceCapabilities.Audiometer == Audiometers.Tympanometer)
            {
                return;
            }

            AcpKeyId keyId = e.KeyId;
            switch (keyId)
            {
                case AcpKeyId.None:
                case AcpKeyId.Ach2:
                    // With no key, or with Ach2, the encoder steps the level on its side of the
                    // panel. e.Count is the signed number of steps passed on to
                    // ChangeMeasurementSettingLvl.
                    RightLeft rightLeft = EnumUtil.Channel2RightLeft(e.Channel);
                    ChangeMeasurementSettingLvl(e.Count, rightLeft);
                    break;
                case AcpKeyId.Ach26:
                    // Other keys send the encoder count to a setting tied to that key; Ach21 and
                    // the two microphone speed keys ignore the encoder.
                    OnDialogCommand(new UI.DialogOnOffControlCommand(DialogID.Masker, null, e.Count));
                    break;
                case AcpKeyId.Ach5:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeVraDuration, e.Count, e.Channel));
                    break;
                case AcpKeyId.Ach22:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeMikcalDuration, e.Count, null));
                    break;
                case AcpKeyId.AchOsdMic:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeMikcalMovingDuration, e.Count, null));
                    break;
                case AcpKeyId.AchOsdRouting:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeArrowButtonsDuration, e.Count, null));
                    break;
                case AcpKeyId.Ach6:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeArrowButtonsDuration, e.Count, null));
                    break;
                case AcpKeyId.Ach21:
                case AcpKeyId.AchMikFaster:
                case AcpKeyId.AchMikSlower:
                    break;
            }
        }

        // Updates all LEDs
        internal void UpdateAllLeds()
        {
            // Full redraw, timed and logged through OdsTrace. The local measSettings hides the
            // field, so the cached field is not updated here.
            HiPerfTimer updateLedTimer = new HiPerfTimer();
            updateLedTimer.Start();
            {
                if (audiometer.Connected)
                {
                    IMeasurementSettings measSettings;
                    audiometer.GetMeasurementSettings(out measSettings);
                    
                    // Play and stop are set later on
                    UpdateLEDs(measSettings);
                }
            }
            updateLedTimer.Stop();
            OdsTrace.Instance.WriteInfo("UpdateAllLeds takes " + updateLedTimer.DurationMs + " mSec");
        }

        private void UpdateLEDs(IMeasurementSettings measSettings)
        {
            IDeltaMeasurementSettings deltaMeasSet;
            // A settings object that already implements the delta interface serves as both full
            // and delta. Otherwise a MeasurementSettings is built from the full settings so the
            // delta-driven UpdateLEDs can run on it.
            if (measSettings is IDeltaMeasurementSettings)
            {
                deltaMeasSet = (IDeltaMeasurementSettings)measSettings;
            }
            else
            {
                deltaMeasSet = new MeasurementSettings(measSettings);
            }
            
            // play and stop are set later on
            UpdateLEDs(measSettings, deltaMeasSet);
        }

        private void deviceManager_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            // The field is refreshed before any gate, so it stays current even while ACP is off or
            // no modality is active.
            measSettings = e.Full; // This is the only place we have access to the full meassettings

            if (activeTM == TM.Nothing) return;
            if (!config.RuntimeState.ACPActive) return;
            if (!enableACP) return;
            // A pending full redraw replaces this one delta update and clears the flag.
            if (updateAllLEDs)
            {
                updateAllLEDs = false;
                UpdateAllLeds();
                return;
            }

            UpdateLEDs(e.Full, e.Delta);
        }

        private void UpdateLEDs(IMeasurementSettings full, IDeltaMeasurementSettings delta)
        {
            if (!acp.Connected) return;
            // Detects a change of the configured stimulus position since the last call. On such a
            // change the per-channel routing LEDs are redrawn even if routing itself is unchanged.
            bool newStimulusPosition = !(config.PluginConfiguration.StimulusPosition == lastStimulusPosition);
            lastStimulusPosition = config.PluginConfiguration.StimulusPosition;

            UpdateChannelSpecificLEDs(full, delta, newStimulusPosition, Channel.Left);
            UpdateChannelSpecificLEDs(full, delta, newStimulusPosition, Channel.Right);

            Boolean toneType = MeasurementSettingsHelper.NewValueToneMeasurementType(delta);
            Boolean speechType = MeasurementSettingsHelper.NewValueSpeechMeasurementType(delta);
            Boolean testMode = MeasurementSettingsHelper.NewValue(delta.MeasCond.TestMode);
            if (toneType || speechType || testMode)
            {
                // The test-type LED is redrawn when the tone type, speech type or test mode
                // changed, but only modes with a mapped LED light one.
                if (LEDSupportedTest(full.MeasCond.TestMode))
                {
                    SetLED(LED(full.MeasCond.ToneMeasurementType, full.MeasCond.SpeechMeasurementType, full.MeasCond.TestMode), Channel.Left, AcpLedAction.SwitchOn);
                }
                else
                {
                    // Modes without a mapped LED switch DecPNarroband off on the panel directly,
                    // without gating, channel swap or mask.
                    acp.SetLED(AcpKeyId.DecPNarroband, Channel.Left, AcpLedAction.LEDOff);
                }
            }

            if (MeasurementSettingsHelper.NewValueAidedCondition(delta))
            {
                // LED(AidedCondition) is inverted: an aided condition of On switches the Hibernate
                // LED off, and any other value switches it on.
                SetLED(AcpKeyId.Hibernate, Channel.Left, LED(MeasurementSettingsHelper.GetValueAidedCondition(delta)));
            }

            // ABLB and SISI keep their own step size setting, so the lit step key is read from the
            // matching field.
            switch (activeTM)
            {
                case TM.ABLB:
                    if (MeasurementSettingsHelper.NewValueStepSizeABLB(delta))
                    {
                        SetLED(LED(MeasurementSettingsHelper.GetValueStepSizeABLB(delta)), Channel.Left, AcpLedAction.SwitchOn);
                    }
                    break;
                case TM.SISI:
                    if (MeasurementSettingsHelper.NewValueStepSizeSiSi(delta))
                    {
                        SetLED(LED(MeasurementSettingsHelper.GetValueStepSizeSiSi(delta)), Channel.Left, AcpLedAction.SwitchOn);
                    }
                    break;
                default:
                    if (MeasurementSettingsHelper.NewValueStepSize(delta))
                    {
                        SetLED(LED(MeasurementSettingsHelper.GetValueStepSize(delta)), Channel.Left, AcpLedAction.SwitchOn);
                    }
                    break;
            }

            if (MeasurementSettingsHelper.NewValueTalkbackOn(delta))
            {
                // Each of these boolean settings lights its key when true and switches it off when
                // false.
                SetLED(AcpKeyId.Ach23, Channel.Left, LED(MeasurementSettingsHelper.GetValueTalkbackOn(delta)));
            }

            if (MeasurementSettingsHelper.NewValueMonitorSpeaker(delta))
            {
                SetLED(AcpKeyId.Ach25, Channel.Left, LED(MeasurementSettingsHelper.GetValueMonitorSpeaker(delta)));
            }

            if (MeasurementSettingsHelper.NewValueTalkToAssistant(delta))
            {
                SetLED(AcpKeyId.Ach27, Channel.Left, LED(MeasurementSettingsHelper.GetValueTalkToAssistant(delta)));
            }

            if (MeasurementSettingsHelper.NewValueMicrophoneSelection(delta))
            {
                SetLED(LED(MeasurementSettingsHelper.GetValueMicrophoneSelection(delta)), Channel.Left, AcpLedAction.SwitchOn);
            }

            if (MeasurementSettingsHelper.NewValuePulsed(delta))
            {
                SetLED(AcpKeyId.Ach18, Channel.Left, LED(MeasurementSettingsHelper.GetValuePulsed(delta)));
            }

            if (MeasurementSettingsHelper.NewValueStimLock(delta))
            {
                // Outside VRA2D2, Ach3 and Ach4 show stim lock and tracking. In VRA2D2 the block
                // at the end writes over them with the VRA location state.
                SetLED(AcpKeyId.Ach3, Channel.Left, LED(MeasurementSettingsHelper.GetValueStimLock(delta)));
            }

            if (MeasurementSettingsHelper.NewValueTracking(delta))
            {
                SetLED(AcpKeyId.Ach4, Channel.Left, LED(MeasurementSettingsHelper.GetValueTracking(delta)));
            }

            if (MeasurementSettingsHelper.NewValueTalkForwardOn(delta))
            {
                SetLED(AcpKeyId.Ach6, Channel.Left, LED(MeasurementSettingsHelper.GetValueTalkForwardOn(delta)));
            }

            // Check play/Stop states
            UpdatePlayAndStopLEDs(full, delta);


            // Runs last so that in VRA2D2 the location LEDs win over the stim-lock and tracking
            // writes above.
            if (this.activeTM == TM.VRA2D2)
            {
                if (VraDevices.Instance.IsActive)
                {
                    this.vra_Started(VraDevices.Instance.ActiveVra);
                }
                else
                {
                    this.vra_Stopped();
                }
            }
        }

        private void UpdatePlayAndStopLEDs(PauseStopPlay pauseStopPlay)
        {        
            // Pause makes the play LED blink. A value outside the three handled cases leaves both
            // LEDs unchanged.
            switch (pauseStopPlay)
            {
                case PauseStopPlay.Pause:                   
                    SetLED(AcpKeyId.Ach16, AcpLedAction.SwitchOff);
                    SetLED(AcpKeyId.Achc5, AcpLedAction.Blink);
                    break;
                case PauseStopPlay.Stop:
                    SetLED(AcpKeyId.Ach16, AcpLedAction.SwitchOn);
                    SetLED(AcpKeyId.Achc5, AcpLedAction.SwitchOff);
                    break;
                case PauseStopPlay.Play:
                    SetLED(AcpKeyId.Ach16, AcpLedAction.SwitchOff);
                    SetLED(AcpKeyId.Achc5, AcpLedAction.SwitchOn);
                    break;
                default:
                    break;
                }
            }

        private void UpdatePlayAndStopLEDs(bool isPlaying)
        {
            // true shows the playing state and false the stopped state.
            UpdatePlayAndStopLEDs(isPlaying ? PauseStopPlay.Play : PauseStopPlay.Stop);            
        }

        /// <summary>
        /// Updates the "play" and "stop" leds according to the IMeasurementSettings
        /// and IDeltaMeasurementSettings.
        /// </summary>
        /// <param name="full">The full measurement settings.</param>
        /// <param name="delta">The delta measuremenet setting.</param> 
        private void UpdatePlayAndStopLEDs(IMeasurementSettings full, IDeltaMeasurementSettings delta)
        {
            // Only these modalities take play/stop state from the settings, and Bekesy reads its
            // test handler. Any other modality leaves the two LEDs as they were set elsewhere.
            switch (activeTM)
            {
                case TM.Speech:
                case TM.SISI:
                case TM.DLI:
                case TM.SOAE:
                case TM.DPOAE:
                case TM.SmallCalibration:
                    UpdatePlayAndStopLEDs(delta.PlayState, delta.State, full.UsingWordLists);                    
                    break;                
                case TM.Bekesy:
                    UpdatePlayAndStopLEDs(AudService.Instance.BekesyTestHandler.IsTestRunning);
                    break;
            }
        }

        /// <summary>
        /// Updates LED for play and stop according to the player states. 
        /// Will also update for Speech depending on the Wordlist mode.
        /// </summary>
        /// <param name="playState">The "attention nessesary" state.</param>
        /// <param name="state">The "information" state</param>
        /// <param name="usingWordLists">If purpose of current player is to play wordlists.</param>
        private void UpdatePlayAndStopLEDs(MeasurementState? playState, MeasurementState? state, Boolean usingWordLists)
        {
            // Rules apply in priority order. Any Play state shows playing, and a Pause state in
            // Speech makes play blink. Otherwise a Stop or Pause state, or use of word lists,
            // shows stopped, but only in Normal word-list play mode. If nothing matches, the LEDs
            // are left as they were. Example: SOAE with playState Pause and state null in a
            // non-Normal mode matches none of these, and the override below then shows stopped.
            if (playState == MeasurementState.Play || state == MeasurementState.Play)
            {
                UpdatePlayAndStopLEDs(true);
            }
            else if (activeTM == TM.Speech && (playState == MeasurementState.Pause || state == MeasurementState.Pause))
            {
                UpdatePlayAndStopLEDs(PauseStopPlay.Pause);
            }
            else if ((playState == MeasurementState.Stop || state == MeasurementState.Stop ||
                (playState == MeasurementState.Pause || state == MeasurementState.Pause) ||
                usingWordLists) && config.RuntimeState.WordListPlayMode == WordListPlayMode.Normal)
            {
                UpdatePlayAndStopLEDs(false);
            }

            // for soae tests (both soae and dp soae..)
            // If the bekesy graph is not showing the player gets to the continue state, which
            // causes its LEDs to light play and stop and therefore confusing the user.
            // So if soae or dpsoae is running then override and make sure all is stopped.
            if ((activeTM == TM.DPOAE || activeTM == TM.SOAE) && playState == MeasurementState.Pause)
            {
                UpdatePlayAndStopLEDs(false);
            }
        }

        /// <summary>
        /// Updates the channel spesific values.
        /// </summary>
        /// <param name="full">The full measurement settings.</param>
        /// <param name="delta">The changes in measurement settings.</param>
        /// <param name="channel">The channel to update.</param>
        private void UpdateChannelSpecificLEDs(IMeasurementSettings full, IDeltaMeasurementSettings delta, Boolean newStimulusPosition, Channel channel)
        {

            // Signal and transducer LEDs are triggered by delta changes but read their values from
            // full. Monitor and continuous LEDs read their values from delta.
            Boolean newSignal = MeasurementSettingsHelper.NewValueSignal(delta, channel);
            if (newSignal)
            {
                Signal value = MeasurementSettingsHelper.GetValueSignal(full, channel);
                SetLED(LED(value), channel, AcpLedAction.SwitchOn);
            }

            if (MeasurementSettingsHelper.NewValueTransducer(delta, channel))
            {
                SetLED(LED(MeasurementSettingsHelper.GetValueTransducer(full, channel)), channel, AcpLedAction.SwitchOn);
            }

            // Routing is also redrawn on a signal change or a stimulus position change, because
            // its on/off state depends on both.
            if (MeasurementSettingsHelper.NewValueRouting(delta, channel) || newSignal || newStimulusPosition)
            {
                RoutingSelection value = MeasurementSettingsHelper.GetValueRouting(full, channel);
                AcpKeyId keyId = LED(value);
                // The LED is lit when this channel carries the stimulus signal or the stimulus
                // position is anything but Normal, and is LEDOff otherwise. Example: with Normal
                // position on a channel that does not carry the stimulus, the routing key goes
                // dark.
                AcpLedAction bilateralState = MeasCondHelper.IsChannelStimulusSignal(channel, full.MeasCond) ||
                    (config.PluginConfiguration.StimulusPosition != StimulusPosition.Normal)
                        ? AcpLedAction.SwitchOn
                        : AcpLedAction.LEDOff;
                SetLED(keyId, channel, bilateralState);
            }

            if (MeasurementSettingsHelper.NewValueMonitorOnChannel(delta, channel))
            {
                SetLED(AcpKeyId.Ach21, channel, LED(MeasurementSettingsHelper.GetValueMonitorOnChannel(delta, channel)));
            }

            if (MeasurementSettingsHelper.NewValueContinuous(delta, channel))
            {
                SetLED(AcpKeyId.Ach1, channel, LED(MeasurementSettingsHelper.GetValueContinuous(delta, channel)));
            }
        }

        private static AcpKeyId LED(Signal signal)
        {
            switch (signal)
            {
                case Signal.ContSinus: return AcpKeyId.DecIt;
                case Signal.Ipsilateral: return AcpKeyId.DecCh1;
                case Signal.Contralateral: return AcpKeyId.DecCh2;
                case Signal.ActiveNoise: return AcpKeyId.DecWn;
                case Signal.Speech: return AcpKeyId.DecSp;
                case Signal.CalibrationFile: return AcpKeyId.DecCf;
                case Signal.Tone: return AcpKeyId.DecTone;
                case Signal.Tone2: return AcpKeyId.DecTone2;
                case Signal.Narrowband: return AcpKeyId.DecNb;
                case Signal.Noise:
                // Noise, and any value not listed, maps to DecIt.
                default: return AcpKeyId.DecIt; // We shouldn't get here, really
            }
        }

        private AcpKeyId LED(TransducerSelection transducer)
        {
            switch (transducer)
            {
                case TransducerSelection.Bone: return AcpKeyId.BoneTransducer;
                case TransducerSelection.Ear: return AcpKeyId.EarTransducer;
                case TransducerSelection.SoundField: return AcpKeyId.SoundField;
                case TransducerSelection.SoundFieldLeft: return AcpKeyId.SoundFieldLeft;
                case TransducerSelection.SoundFieldRight: return AcpKeyId.SoundFieldRight;
                // Any transducer not listed maps to the ear key.
                default: return AcpKeyId.EarTransducer;
            }
        }

        private AcpKeyId LED(RoutingSelection routing)
        {
            switch (routing)
            {
                case RoutingSelection.SpeakerIT: return AcpKeyId.SpeakerIt;
                case RoutingSelection.SpeakerCh1: return AcpKeyId.SpeakerCh1;
                case RoutingSelection.SpeakerCh2: return AcpKeyId.SpeakerCh2;
                case RoutingSelection.Invalid:
                // Invalid, and any other unlisted value, maps to SpeakerCh2.
                default: return AcpKeyId.SpeakerCh2;
            }
        }

        private AcpKeyId LED(
            ToneMeasurementType toneMeasurementType,
            SpeechMeasurementType speechMeasurementType,
            AudiometerTestMode testMode)
        {
            // Air modes are mapped by tone type, the two speech-masking modes have fixed keys, and
            // Speech is mapped by speech type. Anything else gives DecPNarroband, though
            // UpdateLEDs calls this only for modes LEDSupportedTest accepts.
            switch (testMode)
            {
                case AudiometerTestMode.Air:
                case AudiometerTestMode.AirLeftMasking:
                case AudiometerTestMode.AirRightMasking:
                    switch (toneMeasurementType)
                    {
                        case ToneMeasurementType.Normal: return AcpKeyId.DecPNarroband;
                        case ToneMeasurementType.Pulsed: return AcpKeyId.DecPTone;
                        case ToneMeasurementType.Speech: return AcpKeyId.DecPSpeech;
                        default: return AcpKeyId.DecPNarroband;
                    }
                case AudiometerTestMode.SpeechLeftMasking:
                    return AcpKeyId.DecPTone;
                case AudiometerTestMode.SpeechRightMasking:
                    return AcpKeyId.DecPSpeech;
                case AudiometerTestMode.Speech:
                    // return "traditional" pedvocal wordlist
                    switch (speechMeasurementType)
                    {
                        case SpeechMeasurementType.Recording:
                            return AcpKeyId.Ach9;
                        case SpeechMeasurementType.Standard:
                            return AcpKeyId.Ach10;
                        case SpeechMeasurementType.S2_13Percent:
                            return AcpKeyId.Ach11;
                        case SpeechMeasurementType.S3_23Percent:
                            return AcpKeyId.Ach12;
                        case SpeechMeasurementType.S4_36Percent:
                            return AcpKeyId.Ach13;
                        default:
                            return AcpKeyId.Ach9;
                    }
                default:
                    return AcpKeyId.DecPNarroband;
            }
        }

        /// <summary>
        /// Based on aidedCondition selects proper led action.
        /// </summary>
        /// <param name="aidedCondition">The aided condition</param>
        /// <returns>The LED action to use.</returns>
        private AcpLedAction LED(AidedCondition aidedCondition)
        {
            return aidedCondition == AidedCondition.On ? AcpLedAction.SwitchOff : AcpLedAction.SwitchOn;
        }
        private AcpKeyId LED(StepSize stepSize)
        {
            switch (stepSize)
            {
                case StepSize.dB5: return AcpKeyId.StepUp5;
                case StepSize.dB2: return AcpKeyId.StepUp2;
                case StepSize.dB10: return AcpKeyId.StepUp10;
                // Any step size not listed maps to StepUp5.
                default: return AcpKeyId.StepUp5;
            }
        }

        /// <summary>
        /// Based on boolean value returns proper the proper led action.
        /// </summary>
        private AcpLedAction LED(Boolean value)
        {
            return value ? AcpLedAction.SwitchOn : AcpLedAction.SwitchOff;
        }

        private AcpKeyId LED(MicrophoneSelection microphoneSelection)
        {
            // Any value other than Faster maps to AchMikSlower.
            return microphoneSelection == MicrophoneSelection.Faster ? AcpKeyId.AchMikFaster : AcpKeyId.AchMikSlower;
        }

        private void ChangeMeasurementSetting(MeasurementSettingsChange change)
        {
            // Without a connected, controllable audiometer the change is dropped silently.
            if (audiometer.Connected && audiometer.DeviceCapabilities.CanBeControlled)
            {
                audiometer.ChangeMeasurementSetting(change);
            }
        }

        /// <summary>
        /// Indicates if device knows of this test and has LED mapped.
        /// </summary>
        /// <param name="testMode">The test mode to evaluate.</param>
        /// <returns>True if the test mode is known, else false.</returns>
        private Boolean LEDSupportedTest(AudiometerTestMode testMode)
        {
            // Accepts exactly the six modes that LED(tone, speech, testMode) maps explicitly.
            switch (testMode)
            {
                case AudiometerTestMode.Air:
                case AudiometerTestMode.Speech:
                case AudiometerTestMode.AirLeftMasking:
                case AudiometerTestMode.AirRightMasking:
                case AudiometerTestMode.SpeechRightMasking:
                case AudiometerTestMode.SpeechLeftMasking:                    
                    return true;
                default:
                    return false;
            }            
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            if (audiometer != null)
            {
                // Detaches the measurement-settings handler from the audiometer, so settings
                // events no longer reach this instance.
                audiometer.MeasurementSettingsChanged -= deviceManager_MeasurementSettingsChanged;
            }
        }

        /// <summary>
        /// Handles the signal commutator key (encoder of magnitude 'vol') up or down. 
        /// Provides actual functionality.
        /// </summary>
        /// <param name="stepSize">The step size the key indicates.</param>
        private void DbStepHandler(StepSize stepSize)
        {
            // ABLB and SISI treat the step keys as their step-size setting; every other modality
            // gets LevelStep1 with the chosen size.
            switch (this.activeTM)
            {
                case TM.ABLB:
                case TM.SISI:
                    this.OnACPCommand(new CPCommandDescriptor(CPCommandID.StepSize, stepSize));
                    break;
                default:
                    this.OnACPCommand(new CPCommandDescriptor(CPCommandID.LevelStep1, stepSize));
                    break;
            }
        }

        #region Key Handler Helpers
        private void OnSignalCommutatorKeyUp(AcpKeyEventArgs e)
        {
            // Applies the same panel-to-UI swap as the press path, so release switches off the
            // channel the press switched on.
            Channel stimulusChannelToUI = config.PlaceStimulusToLeft ? e.Channel : MeasCondHelper.GetOtherChannel(e.Channel);

            if (activeTM == TM.SmallCalibration)
            {
                stimulusChannelToUI = Channel.Left;
            }

            MeasurementSettingsChange change = EnumUtil.Channel2MeasurementSettingsChange_Off(stimulusChannelToUI);
            ChangeMeasurementSetting(change);
        }

        private void OnSignalDialogKeyUp()
        {
            OnDialogCommand(new UI.DialogOnOffControlCommand(DialogID.Masker, false, null));
        }

        private void OnSignalDeltaPlayerKeyUp(AcpKeyEventArgs e)
        {
            OnOsdCommand(new OsdControlCommand(e.Channel == Channel.Left ? OsdViewID.HL_Left : OsdViewID.HL_Right, false));
        }

        private void OnSignalStoreKeyUp(AcpKeyEventArgs e)
        {
            // Releasing the store key always sends this UI command. In PTA and VRA2D2, with
            // TurnMaskingOffOnStore set, it also turns the masker off on Channel2.
            OnUICommand("FrequencyChangeOnStoreCommand");
            if (config.ToneMeasurementSettings.TurnMaskingOffOnStore && (activeTM == TM.PTA || activeTM == TM.VRA2D2))
            {
                OnACPCommand(new CPCommandDescriptor(CPCommandID.SetMaskerOnOff, false, VirtualChannel.Channel2));
            }
        }
        #endregion
        #region Timer Handling
        /// <summary>
        /// States of the store-key cycle. HandleToneStoreFromTimer walks them in declaration order
        /// and wraps back to StoreNormal.
        /// </summary>
        private enum StoreState
        {
            StoreNormal,
            StoreNoRespons,
            DeletePoint,
            StoreAlwaysResponse
        };
        private void TimerHandlerWorkerThread(object stateInfo)
        {
            try
            {
                // Timer callbacks arrive on a thread-pool thread. The work is marshalled through
                // the Synchronizer as a repeated tick, and any exception from that call is
                // swallowed here.
                Synchronizer.GetInstance(null).Invoke(new ThreadStart(()=>TimerHandler(true)));
            }
            catch
            {
            }
        }
        private StoreState storeState;
        /// <summary>
        /// System.Threading.Timer periods in milliseconds. The store cycle steps every 1000.
        /// Frequency keys repeat first after 300 and then every 100.
        /// </summary>
        private const int StoreToggleTime = 1000;
        private const int FrequencyFirstRepeatTime = 300;
        private const int FrequencyRepeatTime = 100;
        /// <summary>
        /// Shared between key handlers and timer ticks: the action the next tick performs and the
        /// raw panel channel it applies to.
        /// </summary>
        private AcpKeyId timedKey;
        private Channel timedKeyChannel;
        private System.Threading.Timer keyTimer;

        private void TimerHandler(Boolean repeated)
        {
            try
            {
                // repeated is false only for the immediate call from FrequencyHandler, which runs
                // on the caller's thread; timer ticks pass true. A held frequency key therefore
                // sends one First change and then Repeat changes.
                switch (timedKey)
                {
                    case AcpKeyId.FrequencyUp:
                        if (repeated)
                        {
                            OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeMeasurementSetting, MeasurementSettingsChange.ManualFreqChangeRepeatUp_Frequency)); //SWMAXFUNC
                        }
                        else
                        {
                            OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeMeasurementSetting, MeasurementSettingsChange.ManualFreqChangeFirstUp_Frequency)); //SWUPDOWN
                        }
                        break;

                    case AcpKeyId.FrequencyDown:
                        if (repeated)
                        {
                            OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeMeasurementSetting, MeasurementSettingsChange.ManualFreqChangeRepeatDown_Frequency)); //SWMAXFUNC
                        }
                        else
                        {
                            OnACPCommand(new CPCommandDescriptor(CPCommandID.ChangeMeasurementSetting, MeasurementSettingsChange.ManualFreqChangeFirstDown_Frequency)); //SWUPDOWN
                        }
                        break;

                    case AcpKeyId.Achc4:
                        HandleStoreFromTimer();
                        break;

                    case AcpKeyId.None:
                        // None means a later key event has cancelled the action, so the timer
                        // disables itself.
                        keyTimer.Change(-1, -1);
                        break;

                }
            }
            catch (Exception e)
            {
                // On failure the timer is disabled before the dialog, so it stops firing into the
                // same error.
                keyTimer.Change(-1, -1);
                ExceptionHandler.ShowExceptionDialog(e, true, null);
            }
        }
        private void HandleStoreFromTimer()
        {
            // Only PTA and VRA2D2 cycle the store state. SetHearingTesterLevel and
            // CalibrationWarbleTone leave the timer running with no action, and every other
            // modality stops it.
            switch (this.activeTM)
            {
                case TM.PTA:
                case TM.VRA2D2:
                    HandleToneStoreFromTimer();
                    break;
                case TM.SetHearingTesterLevel:
                case TM.CalibrationWarbleTone:
                    break;
                default:
                    keyTimer.Change(-1, -1); // stop key timer.
                    break;
            }
        }
        private void HandleToneStoreFromTimer()
        {
            // Applies the stimulus swap to the panel channel, then picks the per-channel store and
            // delete commands.
            Channel channelToHandle = config.PlaceStimulusToLeft
                ? timedKeyChannel : MeasCondHelper.GetOtherChannel(timedKeyChannel);

            CPCommandID cpCommandStore = EnumUtil.Channel2StoreCommand(channelToHandle);
            CPCommandID cpCommandDelete = EnumUtil.Channel2DeleteCommand(channelToHandle);
            // Each tick sends one command and advances the state. Example in PTA, with the timer
            // started at 0 and a 1000 ms period: the tick at 0 stores PresentedNoResponse, at 1000
            // IgnorePresentation, at 2000 deletes the point, at 3000 stores PresentedResponse, and
            // at 4000 starts over. Releasing the key leaves the last command sent in effect.
            switch (storeState)
            {
                case StoreState.StoreNormal:
                    storeState = StoreState.StoreNoRespons;
                    OnACPCommand(new CPCommandDescriptor(cpCommandStore, TPointStatus.PresentedNoResponse));
                    break;
                case StoreState.StoreNoRespons:
                    storeState = StoreState.DeletePoint;
                    OnACPCommand(new CPCommandDescriptor(cpCommandStore, TPointStatus.IgnorePresentation));
                    break;
                case StoreState.DeletePoint:
                    storeState = StoreState.StoreAlwaysResponse;
                    OnACPCommand(new CPCommandDescriptor(cpCommandDelete, 0));
                    break;
                case StoreState.StoreAlwaysResponse:
                    storeState = StoreState.StoreNormal;
                    OnACPCommand(new CPCommandDescriptor(cpCommandStore, TPointStatus.PresentedResponse));
                    break;
            }
        }
        private void StoreHandler(AcpKeyEventArgs e)
        {
            if (keyTimer == null)
                keyTimer = new System.Threading.Timer(new TimerCallback(TimerHandlerWorkerThread));
            // The timer is created without a schedule, so it stays idle until Change is called.
            // Every store press restarts the cycle at StoreNormal.
            timedKey = AcpKeyId.Achc4;
            storeState = StoreState.StoreNormal;
            switch (activeTM)
            {
                case TM.PTA:
                    // A due time of 0 runs the first store step at once on the pool thread, and
                    // then every StoreToggleTime while the key is held.
                    keyTimer.Change(0, StoreToggleTime);
                    break;
                case TM.Speech:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.StoreSpeechPointAndProceed));
                    break;
                case TM.ABLB:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.ABStoreTPoint, TPointStatus.PresentedNoResponse));
                    break;
                case TM.SISI:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.SISIStorePointAndProceed, 0));
                    break;
                case TM.RBLD:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.RBLDStoreTPoint));
                    break;
                case TM.DLI:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.DliStoreTPoint, 0));
                    break;
                case TM.SOAE:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.SOAEStoreTPoint));
                    break;
                case TM.DPOAE:
                    OnACPCommand(new CPCommandDescriptor(CPCommandID.DLPOAEStoreTPoint));
                    break;

                case TM.VRA2D2:
                    {
                        // Takes the signal of the pressed side: Right reads SignalType2 and Left
                        // reads SignalType1, and the other side is the opposite.
                        TSignalType ownSignal = e.Channel == Channel.Right
                                        ? measSettings.MeasCond.SignalType2 : measSettings.MeasCond.SignalType1;
                        TSignalType otherSignal = e.Channel == Channel.Right
                                        ? measSettings.MeasCond.SignalType1 : measSettings.MeasCond.SignalType2;

                        // Checks run in order. If the own side carries speech, the SDT is stored
                        // for it. A stimulus signal on the own side starts the store timer. Speech
                        // on the other side stores the SDT for that side. Anything else starts the
                        // timer.
                        if (ownSignal == TSignalType.Speech)
                        {
                            // Do via speech list selection
                            SpeechDataHandler.Instance.StoreSdt(e.Channel == Channel.Right, true, false, true);
                            break;
                        }

                        if (MeasCondHelper.IsStimulusSignal(ownSignal))
                        {
                            keyTimer.Change(0, StoreToggleTime);
                            break;
                        }

                        if (otherSignal == TSignalType.Speech)
                        {
                            // Do via speech list selection
                            SpeechDataHandler.Instance.StoreSdt(!(e.Channel == Channel.Right), true, false, true);
                            break;
                        }

                        keyTimer.Change(0, StoreToggleTime);
                        break;
                    }
                case TM.Bekesy:
                case TM.SmallCalibration:
                case TM.SetHearingTesterLevel:
                case TM.CalibrationWarbleTone:
                    // These modalities have no store action on key press.
                    break;
            }
        }
        private void FrequencyHandler(AcpKeyId key)
        {
            if (keyTimer == null)
                keyTimer = new System.Threading.Timer(new TimerCallback(TimerHandlerWorkerThread));
            // Sets the key, makes the first change at once, then schedules the repeats.
            timedKey = key;

            // make first change instantly
            TimerHandler(false);

            // Example: a frequency key held for 550 ms makes its first change at 0, then repeated
            // changes at 300, 400 and 500 until release stops the timer.
            keyTimer.Change(FrequencyFirstRepeatTime, FrequencyRepeatTime);
        }
        #endregion
    }
}
