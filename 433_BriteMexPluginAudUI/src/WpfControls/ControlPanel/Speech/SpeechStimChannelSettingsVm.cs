/*
 * Backs the speech stimulus-channel panel. User actions become CPCommandDescriptor commands sent
 * through RaiseCommand: a signal picked for channel 1 or 2, or a sound-source selection. Its bound
 * state is refreshed in two ways. UpdateControl with a configuration sets the masking-noise text
 * and type. UpdateControl with measurement settings applies only the values the delta marks as
 * new: the sound source and each channel's signal. Sending a command does not change the view
 * model's own selections; they change only when updated settings come back through UpdateControl.
 */
using Suite = BriteMex; // the old root name of these namespaces
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using NorsaVel.CommonControls;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class SpeechStimChannelSettingsVm : UpdateControlViewModelBase
    {
        #region Member variables

        /// <summary>
        /// Backing list of the three selectable sound sources, built once in the constructor and
        /// searched when measurement settings arrive.
        /// </summary>
        private ObservableCollection<Controls.BindableEnum<SoundSource>> _soundSourceCollection;
        #endregion

        public SpeechStimChannelSettingsVm()
        {
            // Both channel commands send the same CHANGE_SIGNAL request and differ only in the
            // Channel value they attach.
            Channel1SignalClickedCommand = new DelegateCommand<Signal>(ExecuteChannel1SignalClickedCommand);
            Channel2SignalClickedCommand = new DelegateCommand<Signal>(ExecuteChannel2SignalClickedCommand);
            SoundSourceCollection =
                new ObservableCollection<Controls.BindableEnum<SoundSource>>
                    {
                        new Controls.BindableEnum<SoundSource>(SoundSource.CD, WpfStringResource.CD),
                        new Controls.BindableEnum<SoundSource>(SoundSource.File, WpfStringResource.File),
                        new Controls.BindableEnum<SoundSource>(SoundSource.LineIn, WpfStringResource.LineIn),
                    };
            // Starts on the first entry, CD, so the selector has a value before any settings
            // arrive.
            CurrentSoundSource = SoundSourceCollection.FirstOrDefault();
            // Receives the selector's raw parameter; ExecuteSelectionChanged checks its type
            // before using it.
            SoundSourceCommand = new DelegateCommand<object>(ExecuteSelectionChanged);
        }

        #region Properties

        public ObservableCollection<BriteMex.Plugin.Aud.UI.WpfControls.Controls.BindableEnum<SoundSource>> SoundSourceCollection
        {
            get { return _soundSourceCollection; }
            set { _soundSourceCollection = value; }
        }

        public BriteMex.Plugin.Aud.UI.WpfControls.Controls.BindableEnum<SoundSource> CurrentSoundSource
        {
            get { return GetValue<BriteMex.Plugin.Aud.UI.WpfControls.Controls.BindableEnum<SoundSource>>("CurrentSoundSource"); }
            set { SetValue("CurrentSoundSource", value); }
        }

        public Signal SelectedSignalChannel1
        {
            get { return GetValue<Signal>("SelectedSignalChannel1"); }
            set { SetValue("SelectedSignalChannel1", value); }
        }

        public Signal SelectedSignalChannel2
        {
            get { return GetValue<Signal>("SelectedSignalChannel2"); }
            set { SetValue("SelectedSignalChannel2", value); }
        }

        public string NoiseText
        {
            get { return GetValue<string>("NoiseText"); }
            set { SetValue("NoiseText", value); }
        }

        public MaskingNoiseType SelectedMaskingNoiseType
        {
            get { return GetValue<MaskingNoiseType>("SelectedMaskingNoiseType"); }
            set { SetValue("SelectedMaskingNoiseType", value); }
        }

        public ICommand Channel1SignalClickedCommand
        {
            get { return GetValue<ICommand>("Channel1SignalClickedCommand"); }
            set { SetValue("Channel1SignalClickedCommand", value); }
        }

        /// <summary>
        /// Sends the clicked signal for channel 1 without touching SelectedSignalChannel1, which
        /// only UpdateControl sets.
        /// </summary>
        private void ExecuteChannel1SignalClickedCommand(Signal signal)
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(
                new CPCommandDescriptor(CPCommandID.CHANGE_SIGNAL, signal, Channel.CHANNEL1)));
        }

        public ICommand Channel2SignalClickedCommand
        {
            get { return GetValue<ICommand>("Channel2SignalClickedCommand"); }
            set { SetValue("Channel2SignalClickedCommand", value); }
        }

        private void ExecuteChannel2SignalClickedCommand(Signal signal)
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(
                new CPCommandDescriptor(CPCommandID.CHANGE_SIGNAL, signal, Channel.CHANNEL2)));
        }

        #endregion

        public ICommand SoundSourceCommand
        {
            get { return GetValue<ICommand>("SoundSourceCommand"); }
            set { SetValue("SoundSourceCommand", value); }
        }

        /// <summary>
        /// A null parameter, or one that is not a BindableEnum of SoundSource, is ignored;
        /// otherwise the wrapped enum value is forwarded. Because the method is virtual, a derived
        /// class can replace this handling.
        /// </summary>
        protected virtual void ExecuteSelectionChanged(object param)
        {
            var item = param as Controls.BindableEnum<SoundSource>;
            if (item != null)
            {
                RaiseSoundChanged(item.EnumType);
            }
        }

        /// <summary>
        /// Sends SOUND_SELECTION_CHANGED carrying only the source and no channel, unlike the signal
        /// commands.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Method is not public.")]
        protected void RaiseSoundChanged(SoundSource soundSelection)
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(
                new CPCommandDescriptor(CPCommandID.SOUND_SELECTION_CHANGED, soundSelection)));
        }

        public override void UpdateControl(Suite.Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            // The base update runs first, even when config is null, before the null check below.
            base.UpdateControl(config);

            if (config != null)
            {
                // Update Noise Name from Configuration
                if (config.SpeechMeasurementSettings.MaskingNoiseType == MaskingNoiseType.SpeechNoise)
                {
                    // Only SpeechNoise and GWN produce display text. For any other noise type
                    // NoiseText keeps its previous value, while SelectedMaskingNoiseType below is
                    // still updated.
                    NoiseText =
                        new SpeechNoiseTypeEnumTypeConverter().ConvertToString(
                            typeof (MaskingNoiseType), MaskingNoiseType.SpeechNoise);
                }
                else if (config.SpeechMeasurementSettings.MaskingNoiseType == MaskingNoiseType.GWN)
                {
                    NoiseText =
                        new SpeechNoiseTypeEnumTypeConverter().ConvertToString(
                            typeof (MaskingNoiseType), MaskingNoiseType.GWN);
                }

                SelectedMaskingNoiseType = config.SpeechMeasurementSettings.MaskingNoiseType;
            }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);

            // The sound source is read from the delta, and only when the delta flags it as
            // changed.
            if (Logic.MeasurementSettingsHelper.NewValueSoundSourceSelection(deltaMeasSettings))
            {
                var item = Logic.MeasurementSettingsHelper.GetValueSoundSourceSelection(deltaMeasSettings);

                // If the delta names a source that is not in SoundSourceCollection, the match is
                // null and CurrentSoundSource stays as it was.
                var currSoundSource =
                    SoundSourceCollection.FirstOrDefault(t => t.EnumType == item);
                if (currSoundSource != null)
                {
                    CurrentSoundSource = currSoundSource;
                }
            }

            // Both channels are handled alike: the delta decides whether a signal changed, but the
            // value itself is read from the full measSettings.
            Channel channel;
            channel = Channel.CHANNEL1;
            if (Logic.MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, channel))
            {
                var value = Logic.MeasurementSettingsHelper.GetValueSignal(measSettings, channel);
                SelectedSignalChannel1 = value;
            }
            channel = Channel.CHANNEL2;
            if (Logic.MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, channel))
            {
                var value = Logic.MeasurementSettingsHelper.GetValueSignal(measSettings, channel);
                SelectedSignalChannel2 = value;
            }
        }


        /// <summary>
        /// Internal entry point that simply forwards to UpdateControl(config).
        /// </summary>
        internal void SetConfiguration(Suite.Plugin.Aud.Data.Configuration.IConfiguration value)
        {
            UpdateControl(value);
        }
    }
}
