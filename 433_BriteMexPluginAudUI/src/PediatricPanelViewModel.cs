/*
 * Shows audiometer measurement settings to a WPF view and turns the user's toggles into command
 * requests. Almost every displayed value is computed on each read from the current settings
 * object, the channel layout, the shared PediatricResponseDataHandler and the configuration.
 * Assigning MeasurementSettings wraps the new value in a fresh MeasurementSettings, then raises
 * PropertyChanged only for values that differ from before. The writable toggles (IsMultiSpeaker,
 * StimulusOn, MaskingOn) change nothing locally: they raise CommandRequest, and the new state is
 * seen only once the host assigns new settings. Sound status is pushed in through
 * UpdateSoundStatus, and VRA visibility through OnConfigChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI
{
    public class PediatricPanelViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The settings snapshot that every derived property reads. It starts as a
        /// default-constructed instance and is replaced as a whole by the MeasurementSettings
        /// setter.
        /// </summary>
        private IMeasurementSettings measurementSettings;
        private readonly IConfiguration config;
        private bool showVraCenter;
        private bool showVraLeftRight;
        private bool vraLeftOn;
        private bool vraRightOn;
        private bool vraCenterOn;
        /// <summary>
        /// The ResponseRouting value last announced to bindings, starting at default(EarStates). It
        /// is kept because ResponseRouting also depends on config and the handler singleton, so it
        /// cannot be snapshotted like the other values.
        /// </summary>
        private EarStates lastResponseRouting;
        private bool isSoundStatus1On;
        private bool isSoundStatus2On;
        private UIElement currentSymbol;

        /// <summary>
        /// The config may be left null here, but OnConfigChanged and ResponseRouting dereference
        /// it, so both need a non-null config.
        /// </summary>
        public PediatricPanelViewModel(IConfiguration config = null)
        {
            measurementSettings = new MeasurementSettings();
            this.config = config;
        }

        /// <summary>
        /// A subscriber must be attached before any toggle setter changes a value, because
        /// OnCommand throws when this event has no listener.
        /// </summary>
        public event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;

        public IMeasurementSettings MeasurementSettings
        {
            get { return measurementSettings; }
            set
            {
                // Every derived value is captured before the swap so that only real changes are
                // announced. For example, if StimLevel reads "45" both before and after, its
                // binding is not notified.
                string oldStimLevel = StimLevel;
                string oldMaskLevel = MaskLevel;
                bool oldStimulusOn = StimulusOn;
                bool oldMaskingOn = MaskingOn;
                EarStates oldStimulusRouting = StimulusRouting;
                EarStates oldMaskingRouting = MaskingRouting;
                bool oldIsDualStimulus = IsDualStimulus;
                bool oldIsDualMasking = IsDualMasking;
                bool oldIsMaskingOn = IsMaskingOn;
                bool oldShowVuMeter1 = ShowVuMeter1;
                bool oldShowVuMeter2 = ShowVuMeter2;
                Channel oldStimulusChannel = StimulusChannel;

                measurementSettings = new MeasurementSettings(value);

                if (oldStimLevel != StimLevel)
                    OnPropertyChanged("StimLevel");
                if (oldMaskLevel != MaskLevel)
                    OnPropertyChanged("MaskLevel");
                if (oldMaskingOn != MaskingOn)
                    OnPropertyChanged("MaskingOn");
                if (oldStimulusOn != StimulusOn)
                    OnPropertyChanged("StimulusOn");
                if (oldStimulusRouting != StimulusRouting)
                    OnPropertyChanged("StimulusRouting");
                if (oldMaskingRouting != MaskingRouting)
                    OnPropertyChanged("MaskingRouting");
                if (oldIsDualStimulus != IsDualStimulus)
                    OnPropertyChanged("IsDualStimulus");
                if (oldIsDualMasking != IsDualMasking)
                    OnPropertyChanged("IsDualMasking");
                if (oldIsMaskingOn != IsMaskingOn)
                    OnPropertyChanged("IsMaskingOn");
                if (oldShowVuMeter1 != ShowVuMeter1)
                    OnPropertyChanged("ShowVuMeter1");
                if (oldShowVuMeter2 != ShowVuMeter2)
                    OnPropertyChanged("ShowVuMeter2");
                if (oldStimulusChannel != StimulusChannel)
                    OnPropertyChanged("StimulusChannel");

                // The symbols depend on IsMaskingOn, passed to CreateUIElement, and on
                // ResponseBrush, which follows ResponseRouting, so a change in either refreshes
                // all three symbols.
                if (oldIsMaskingOn != IsMaskingOn || lastResponseRouting != ResponseRouting)
                {
                    OnPropertyChanged("PositiveSymbol");
                    OnPropertyChanged("NegativeSymbol");
                    OnPropertyChanged("UncertainSymbol");
                }
                // lastResponseRouting is updated only here, after the symbol check above has used
                // the old value.
                if (lastResponseRouting != ResponseRouting)
                {
                    OnPropertyChanged("ResponseRouting");
                    lastResponseRouting = ResponseRouting;
                }
            }
        }

        /// <summary>
        /// The center device is shown only when it is enabled and a VRA device type other than None
        /// is configured. Left and right need only the device type. Each setter notifies only on a
        /// real change.
        /// </summary>
        public void OnConfigChanged()
        {
            ShowVraCenter = config.PluginConfiguration.PediatricConfiguration.EnableCenterDevice
                && config.PluginConfiguration.PediatricConfiguration.VraDevice != VraDeviceType.None;
            ShowVraLeftRight = config.PluginConfiguration.PediatricConfiguration.VraDevice != VraDeviceType.None;
        }

        /// <summary>
        /// Wraps the request in a CPCommandDescriptor and raises CommandRequest synchronously on
        /// the calling thread.
        /// </summary>
        private void OnCommand(CPCommandID commandId, object argument, Channel channel)
        {
            if (CommandRequest == null)
                throw new Exception("No listener for CommandRequest");
            CommandRequest(this, new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(commandId, argument, channel)));
        }

        /// <summary>
        /// In multi-speaker mode the stimulus is always on Channel1. Otherwise the channel is
        /// derived from the measurement condition.
        /// </summary>
        public Channel StimulusChannel
        {
            get
            {
                if (!IsMultiSpeaker)
                    return MeasCondHelper.GetStimulusChannel(this.MeasurementSettings.MeasCond);
                return Channel.Channel1;
            }
        }

        /// <summary>
        /// Masking always uses the channel the stimulus does not: Channel2 when the stimulus is on
        /// Channel1, and Channel1 otherwise.
        /// </summary>
        public Channel MaskingChannel
        {
            get
            {
                if (StimulusChannel != Channel.Channel1)
                    return Channel.Channel1;
                return Channel.Channel2;
            }
        }

        public bool ShowVraCenter
        {
            get { return showVraCenter; }
            set
            {
                if (showVraCenter != value)
                {
                    showVraCenter = value;
                    OnPropertyChanged("ShowVraCenter");
                }
            }
        }

        public bool ShowVraLeftRight
        {
            get { return showVraLeftRight; }
            set
            {
                if (showVraLeftRight != value)
                {
                    showVraLeftRight = value;
                    OnPropertyChanged("ShowVraLeftRight");
                }
            }
        }

        /// <summary>
        /// Each of the three VRA lamp flags raises PropertyChanged and writes a verbose trace line
        /// only when its value actually changes.
        /// </summary>
        public bool VraLeftOn
        {
            get { return vraLeftOn; }
            set
            {
                if (vraLeftOn != value)
                {
                    vraLeftOn = value;
                    OnPropertyChanged("VraLeftOn");
                    OdsTrace.Instance.WriteVerbose("VraLeftOn: " + value.ToString());
                }
            }
        }

        public bool VraRightOn
        {
            get { return vraRightOn; }
            set
            {
                if (vraRightOn != value)
                {
                    vraRightOn = value;
                    OnPropertyChanged("VraRightOn");
                    OdsTrace.Instance.WriteVerbose("VraRightOn: " + value.ToString());
                }
            }
        }

        public bool VraCenterOn
        {
            get { return vraCenterOn; }
            set
            {
                if (vraCenterOn != value)
                {
                    vraCenterOn = value;
                    OnPropertyChanged("VraCenterOn");
                    OdsTrace.Instance.WriteVerbose("VraCenterOn: " + value.ToString());
                }
            }
        }

        /// <summary>
        /// Reads Intensity1 or Intensity2 depending on which channel carries the stimulus. -32767
        /// is shown as "--". Any other value is divided by 10 with integer division, which
        /// truncates toward zero: 455 gives "45" and -55 gives "-5". Assigned values are ignored.
        /// </summary>
        public string StimLevel
        {
            get
            {
                int intensity = StimulusChannel == Channel.Channel1 ? measurementSettings.TonePoint.Intensity1 : measurementSettings.TonePoint.Intensity2;
                if (intensity == -32767)
                    return "--";
                return (intensity / 10).ToString();
            }
            set { }
        }

        public string MaskLevel
        {
            get
            {
                // This is the mirror of StimLevel: it reads the intensity of the channel that
                // StimLevel does not.
                int intensity = StimulusChannel == Channel.Channel1 ? measurementSettings.TonePoint.Intensity2 : measurementSettings.TonePoint.Intensity1;
                if (intensity == -32767)
                    return "--";
                return (intensity / 10).ToString();
            }
            set { }
        }

        public bool IsMultiSpeaker
        {
            get { return this.MeasurementSettings.MeasCond.UseMultiSpeaker; }
            set
            {
                // Assigning the current value sends nothing. Otherwise the flag itself stays
                // unchanged until the host answers the UseMultiSpeaker command with new settings.
                if (value == IsMultiSpeaker)
                    return;
                OnCommand(CPCommandID.UseMultiSpeaker, value, StimulusChannel);
            }
        }

        public bool StimulusOn
        {
            get { return MeasCondHelper.IsChannelOn(measurementSettings, StimulusChannel); }
            set
            {
                if (value == StimulusOn)
                    return;
                // The requested state is XORed with the channel's reverse flag before it is sent.
                // On a reversed channel, asking for true sends false (true ^ true), and asking for
                // false sends true.
                bool reverse = measurementSettings.IsChannelReverse(StimulusChannel);
                OnCommand(CPCommandID.ChannelOn, value ^ reverse, StimulusChannel);
            }
        }

        public bool MaskingOn
        {
            get { return MeasCondHelper.IsChannelOn(measurementSettings, MaskingChannel); }
            set
            {
                if (value == MaskingOn)
                    return;
                // The same XOR with the reverse flag is applied as for StimulusOn, but to the
                // masking channel.
                bool reverse = measurementSettings.IsChannelReverse(MaskingChannel);
                OnCommand(CPCommandID.ChannelOn, value ^ reverse, MaskingChannel);
            }
        }

        public EarStates ResponseRouting
        {
            get
            {
                // The handler singleton decides whether responses follow the stimulus side or the
                // masking side. The two checks below can then override that choice with
                // Unspecified.
                EarStates routing = PediatricResponseDataHandler.Instance.UseStimulusRouting ? StimulusRouting : MaskingRouting;
                // When the config asks for it, unmasked sound-field results and unmasked bone
                // results are stored with an unspecified ear. Either check alone is enough to
                // force Unspecified.
                if (config.PluginConfiguration.PediatricConfiguration.StoreUnmaskedSfAsUnspecifiedEar
                    && MeasCondHelper.IsStimulusChannelFreeField(measurementSettings.MeasCond)
                    && !MeasCondHelper.IsMaskingOn(measurementSettings))
                {
                    routing = EarStates.Unspecified;
                }
                if (config.PluginConfiguration.PediatricConfiguration.StoreUnmaskedBcAsUnspecifiedEar
                    && MeasCondHelper.IsBone(measurementSettings.MeasCond)
                    && !MeasCondHelper.IsMaskingOn(measurementSettings))
                {
                    routing = EarStates.Unspecified;
                }
                return routing;
            }
            set { }
        }

        public UIElement PositiveSymbol
        {
            // Each read builds a new element. The colour comes from ResponseBrush, the masked look
            // comes from IsMaskingOn, and true and 2 are passed unchanged to CreateUIElement; the
            // other two symbols differ only in response type.
            get { return PediatricResponseShape.CreateUIElement(UiPediatricResponse.ResponseType.Positive, ResponseBrush, IsMaskingOn, true, 2); }
            set { }
        }

        public UIElement NegativeSymbol
        {
            get { return PediatricResponseShape.CreateUIElement(UiPediatricResponse.ResponseType.Negative, ResponseBrush, IsMaskingOn, true, 2); }
            set { }
        }

        public UIElement UncertainSymbol
        {
            get { return PediatricResponseShape.CreateUIElement(UiPediatricResponse.ResponseType.Uncertain, ResponseBrush, IsMaskingOn, true, 2); }
            set { }
        }

        public Brush ResponseBrush
        {
            // The brush is derived from ResponseRouting, so the symbol colour follows the ear that
            // responses are stored under.
            get { return WpfUtil.ToBrush(ResponseRouting); }
            set { }
        }

        public EarStates StimulusRouting
        {
            get { return MeasCondHelper.GetSide(measurementSettings.MeasCond); }
            set { }
        }

        public EarStates MaskingRouting
        {
            get { return MeasCondHelper.GetOtherSide(measurementSettings.MeasCond); }
            set { }
        }

        public bool IsDualStimulus
        {
            // Dual stimulus means both channels carry stimulus; dual masking (next property) means
            // neither does.
            get { return measurementSettings.IsCh1Stimulus() && measurementSettings.IsCh2Stimulus(); }
            set { }
        }

        public bool IsDualMasking
        {
            get { return !measurementSettings.IsCh1Stimulus() && !measurementSettings.IsCh2Stimulus(); }
            set { }
        }

        /// <summary>
        /// Follows the sound status of whichever channel currently carries the stimulus; its change
        /// notification is raised by the IsSoundStatus1On and IsSoundStatus2On setters.
        /// </summary>
        public bool IsStimulusOn
        {
            get
            {
                if (StimulusChannel != Channel.Channel1)
                    return IsSoundStatus2On;
                return IsSoundStatus1On;
            }
            set { }
        }

        public bool IsSoundStatus1On
        {
            get { return isSoundStatus1On; }
            set
            {
                if (isSoundStatus1On == value)
                    return;
                isSoundStatus1On = value;
                // IsStimulusOn is announced only when the channel that changed is the current
                // stimulus channel; a change on the masking channel stays silent.
                if (StimulusChannel == Channel.Channel1)
                    OnPropertyChanged("IsStimulusOn");
            }
        }

        public bool IsSoundStatus2On
        {
            get { return isSoundStatus2On; }
            set
            {
                if (isSoundStatus2On == value)
                    return;
                isSoundStatus2On = value;
                if (StimulusChannel == Channel.Channel2)
                    OnPropertyChanged("IsStimulusOn");
            }
        }

        public bool IsMaskingOn
        {
            // Masking is reported as off during dual stimulus, even when the masking channel
            // itself is on.
            get { return MeasCondHelper.IsMaskingChannelOn(measurementSettings) && !IsDualStimulus; }
            set { }
        }

        public bool ShowVuMeter1
        {
            // Meter 1 is shown when the stimulus channel's signal is Microphone; meter 2, below,
            // makes the same check for the masking channel.
            get { return MeasurementSettingsHelper.GetValueSignal(this.MeasurementSettings, StimulusChannel) == Signal.Microphone; }
            set { }
        }

        public bool ShowVuMeter2
        {
            get { return MeasurementSettingsHelper.GetValueSignal(this.MeasurementSettings, MaskingChannel) == Signal.Microphone; }
            set { }
        }

        public UIElement CurrentSymbol
        {
            get { return currentSymbol; }
            set
            {
                // Unlike the other setters, this one notifies on every assignment, even when the
                // value is the same.
                currentSymbol = value;
                OnPropertyChanged("CurrentSymbol");
            }
        }

        /// <summary>
        /// Only SoundStatus.On counts as on; any other status maps to false. Each setter ignores an
        /// unchanged value.
        /// </summary>
        internal void UpdateSoundStatus(SoundStatusEventArgs status)
        {
            IsSoundStatus1On = status.SoundStatus1 == SoundStatus.On;
            IsSoundStatus2On = status.SoundStatus2 == SoundStatus.On;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
