/*
 * Holds the bindable state of a speech player: item list, selected item, play state and four
 * commands. Play, Pause and Stop do not change PlayState themselves. Each raises
 * RequestPlayStateChange with the wanted state, and a subscriber decides whether to assign
 * PlayState. Their enablement follows PlayState, so the buttons reflect whatever state was last
 * assigned. The drop-down command only forwards to DropDownOpendEvent. All properties are kept in
 * the base class's name-keyed store through GetValue and SetValue.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.UI.AudiometerPanel;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Aud.UI.ANL
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class ANLPlayerVM : ViewModelBase
    {
        /// <summary>
        /// Carries the requested state, not the current one; the subscriber compares it with
        /// PlayState if it needs to.
        /// </summary>
        public class PlayStateArgs : EventArgs
        {
            public PlayStateArgs(PlayStates newPlayState)
            {
                NewPlayState = newPlayState;
            }

            public PlayStates NewPlayState { get; set; }
        }

        /// <summary>
        /// Nothing in this class assigns PlayState after raising this, so without a subscriber the
        /// commands have no visible effect.
        /// </summary>
        public event EventHandler<PlayStateArgs> RequestPlayStateChange;

        public event EventHandler<EventArgs> DropDownOpendEvent;

        public ANLPlayerVM()
        {
            // Play is enabled in any state but Playing, Pause only while Playing, and Stop in any
            // state but Stopped; from Paused, for example, both Play and Stop are enabled.
            PlayCommand = new DelegateCommand<Object>(null, obj => {
                NewState(PlayStates.Playing); }, obj => PlayState != PlayStates.Playing);
            PauseCommand = new DelegateCommand<Object>(null, obj => {
                NewState(PlayStates.Paused); }, obj => PlayState == PlayStates.Playing);
            StopCommand = new DelegateCommand<Object>(null, obj => {
                NewState(PlayStates.Stopped); }, obj => PlayState != PlayStates.Stopped);

            DropDownOpendCommand = new DelegateCommand<Object>(obj => {
                // The opening of the drop-down is ignored when no handler is attached.
                if (DropDownOpendEvent != null)
                {
                    DropDownOpendEvent(this, EventArgs.Empty);
                }
            });
        }

        private void NewState(PlayStates newState)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var changeEvent = RequestPlayStateChange;
            if (changeEvent != null)
            {
                changeEvent(this, new PlayStateArgs(newState));
            }
        }

        public ObservableCollection<SpeechPlayerItem> PlayerItems
        {
            get
            {
                return GetValue<ObservableCollection<SpeechPlayerItem>>("PlayerItems");
            }

            set
            {
                SetValue<ObservableCollection<SpeechPlayerItem>>("PlayerItems", value);
            }
        }

        public SpeechPlayerItem SelectedPlayerItem
        {
            get
            {
                return GetValue<SpeechPlayerItem>("SelectedPlayerItem");
            }
            set
            {
                SetValue<SpeechPlayerItem>("SelectedPlayerItem", value);
            }
        }

        /// <summary>
        /// Drives the CanExecute checks of the Play, Pause and Stop commands set up in the
        /// constructor.
        /// </summary>
        public PlayStates PlayState
        {
            get { return GetValue<PlayStates>("PlayState"); }
            set { SetValue<PlayStates>("PlayState", value); }
        }

        public ICommand PlayCommand
        {
            get
            {
                return GetValue<ICommand>("PlayCommand");
            }

            set
            {
                SetValue<ICommand>("PlayCommand", value);
            }
        }

        public ICommand PauseCommand
        {
            get
            {
                return GetValue<ICommand>("PauseCommand");
            }

            set
            {
                SetValue<ICommand>("PauseCommand", value);
            }
        }

        public ICommand StopCommand
        {
            get
            {
                return GetValue<ICommand>("StopCommand");
            }

            set
            {
                SetValue<ICommand>("StopCommand", value);
            }
        }
        
        public ICommand DropDownOpendCommand
        {
            get
            {
                return GetValue<ICommand>("OpenFileDialogCommand");
            }

            set
            {
                SetValue<ICommand>("OpenFileDialogCommand", value);
            }
        }
    }
}
