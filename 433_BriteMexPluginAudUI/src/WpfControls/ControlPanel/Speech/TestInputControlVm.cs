/*
 * Supplies the two selection lists of the speech test's input panel: the sound source (file, CD or
 * line-in) and the speech signal type, whose choices depend on the current speech stimulus source.
 * Choices made in the view are sent out as commands through one shared command. The selected items
 * are set only from measurement-settings updates, by looking up the list entry whose enum value
 * matches the reported value. When a delta reports a different stimulus source, the signal-type
 * list is rebuilt before the selection is restored from the full settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.Controls;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    public class TestInputControlVm : UpdateControlViewModelBase
    {
        #region Fields

        /// <summary>
        /// Holds the stimulus source that the signal-type list was last built for. It starts at the
        /// enum's default value, and the constructor builds the first list from that value.
        /// </summary>
        SpeechStimulusSource speechStimulusSource;

        #endregion
        #region Constructor
        public TestInputControlVm(bool showMe = true)
        {
            ShowInputControls = showMe;

            // This list is fixed, so the sound-source selection can only land on one of these
            // three values.
            SoundSourceCollection = new ObservableCollection<BindableEnum<SoundSource>>
                                    {
                                         new BindableEnum<SoundSource>(SoundSource.File,WpfStringResource.File),
                                         new BindableEnum<SoundSource>(SoundSource.CD, WpfStringResource.CD),
                                         new BindableEnum<SoundSource>(SoundSource.LineIn, WpfStringResource.LineIn)
                                    };

            SourceTypeCollection = new ObservableCollection<BindableEnum<SparcSpeechSignal>>();

            UpdateComboBoxWithStimulusSource();

            TestInputCommand = new DelegateCommand<Object>(ExecuteSoundSourceCommand);
        }

        #endregion
        #region Properties
        public bool ShowInputControls
        {
            get { return GetValue<bool>("ShowInputControls"); }
            private set { SetValue<bool>("ShowInputControls", value); }
        }

        public ObservableCollection<BindableEnum<SoundSource>> SoundSourceCollection { get; set; }

        public ObservableCollection<BindableEnum<SparcSpeechSignal>> SourceTypeCollection { get; set; }

        #region Binding Properties
        /// <summary>
        /// Only UpdateControl sets this property; choices made by the user travel through
        /// TestInputCommand instead.
        /// </summary>
        public BindableEnum<SoundSource> SelectedSoundSource
        {
            get { return GetValue<BindableEnum<SoundSource>>("SelectedSoundSource"); }
            private set { SetValue<BindableEnum<SoundSource>>("SelectedSoundSource", value); }
        }

        public BindableEnum<SparcSpeechSignal> SelectedSourceType
        {
            get { return GetValue<BindableEnum<SparcSpeechSignal>>("SelectedSourceType"); }
            private set { SetValue<BindableEnum<SparcSpeechSignal>>("SelectedSourceType", value); }
        }

        #endregion
        #endregion

        #region Commands

        public System.Windows.Input.ICommand TestInputCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("TestInputCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("TestInputCommand", value); }
        }

        /// <summary>
        /// Serves both combo boxes. The parameter's runtime type chooses between ChangeSoundSource
        /// and SparcSpeechSelected, and its enum value is sent as the command parameter. A null
        /// parameter or one of any other type raises nothing.
        /// </summary>
        void ExecuteSoundSourceCommand(Object bindedEnum)
        {
            if(bindedEnum is BindableEnum<SoundSource>)
            {
                RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.ChangeSoundSource, ((BindableEnum<SoundSource>)bindedEnum).EnumType)));
            }
            else if (bindedEnum is BindableEnum<SparcSpeechSignal>)
            {
                RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SparcSpeechSelected, ((BindableEnum<SparcSpeechSignal>)bindedEnum).EnumType)));
            }
        }

        #endregion
        #region Implementation
        /// <summary>
        /// A null configuration is ignored instead of being passed to the base class.
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            if (config != null)
            {
                base.UpdateControl(config);
            }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            if (MeasurementSettingsHelper.NewValueSoundSourceSelection(deltaMeasSettings))
            {
                SoundSource val = MeasurementSettingsHelper.GetValueSoundSourceSelection(deltaMeasSettings);

                // The entry is matched by enum value; a value missing from the list leaves the
                // previous selection in place.
                BindableEnum<SoundSource> item = SoundSourceCollection.FirstOrDefault(a => a.EnumType == val);

                if (item != null)
                {
                    SelectedSoundSource = item;
                }
            }

            if(deltaMeasSettings.MeasCond.SpeechStimulusSourceSelection.HasValue)
            {
                SpeechStimulusSource val = deltaMeasSettings.MeasCond.SpeechStimulusSourceSelection.Value;

                // The list is rebuilt only on an actual change, so reporting the same source again
                // does not clear the list and the item currently bound as the selection.
                if(speechStimulusSource != val)
                {
                    speechStimulusSource = deltaMeasSettings.MeasCond.SpeechStimulusSourceSelection.Value;
                    UpdateComboBoxWithStimulusSource();
                }
            }

            // This step must run after any rebuild above, because a rebuild creates new items and
            // the old selected item is no longer in the list. The signal is read from the full
            // settings rather than the delta, so a stimulus-source change alone still restores the
            // selection. For example, with source A and a settings signal of A1_B2, the new A1_B2
            // item is selected.
            if (MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, Channel.Left) || MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, Channel.Right) ||
                deltaMeasSettings.MeasCond.SpeechStimulusSourceSelection.HasValue)
            {
                SparcSpeechSignal val = MeasurementSettingsHelper.GetValueSparcSignal(measSettings);

                BindableEnum<SparcSpeechSignal> item = SourceTypeCollection.FirstOrDefault(a => a.EnumType == val);

                if (item != null)
                {
                    SelectedSourceType = item;
                }
            }

            // The base update runs after this class's own selections are set.
            base.UpdateControl(measSettings, deltaMeasSettings);
        }
        #endregion
        #region helper
        /// <summary>
        /// Mic and AC_BC are always offered. Source A adds A, A1_A2 and A1_B2; source B adds B,
        /// B1_A2 and B1_B2; any other source leaves just the first two. For example, source B gives
        /// five entries: Mic, AC_BC, B, B1_A2 and B1_B2.
        /// </summary>
        void UpdateComboBoxWithStimulusSource()
        {
            SourceTypeCollection.Clear();
            SourceTypeCollection.Add(new BindableEnum<SparcSpeechSignal>(SparcSpeechSignal.Mic, WpfStringResource.Microphone));
            SourceTypeCollection.Add(new BindableEnum<SparcSpeechSignal>(SparcSpeechSignal.AC_BC, WpfStringResource.MicMic));

            if (speechStimulusSource == SpeechStimulusSource.A)
            {
                SourceTypeCollection.Add(new BindableEnum<SparcSpeechSignal>(SparcSpeechSignal.A, WpfStringResource.SourceA));
                SourceTypeCollection.Add(new BindableEnum<SparcSpeechSignal>(SparcSpeechSignal.A1_A2, WpfStringResource.SourceASourceA));
                SourceTypeCollection.Add(new BindableEnum<SparcSpeechSignal>(SparcSpeechSignal.A1_B2, WpfStringResource.SourceASourceB));
            }
            if (speechStimulusSource == SpeechStimulusSource.B)
            {
                SourceTypeCollection.Add(new BindableEnum<SparcSpeechSignal>(SparcSpeechSignal.B, WpfStringResource.SourceB));
                SourceTypeCollection.Add(new BindableEnum<SparcSpeechSignal>(SparcSpeechSignal.B1_A2, WpfStringResource.SourceBSourceA));
                SourceTypeCollection.Add(new BindableEnum<SparcSpeechSignal>(SparcSpeechSignal.B1_B2, WpfStringResource.SourceBSourceB));
            }
        }
        #endregion
    }
}
