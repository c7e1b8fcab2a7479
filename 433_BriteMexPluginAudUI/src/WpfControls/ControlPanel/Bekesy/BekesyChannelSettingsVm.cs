/*
 * Backs the Bekesy channel panel. It owns transducer, routing and continuous-settings child view
 * models, passes their commands upward, and sends the play and minus-20 button presses out as UI
 * commands through the injected event raiser. Settings updates arrive through UpdateControl or
 * SetConfiguration, reach the children in the order they were registered, and then refresh
 * UseMultiSpeaker. UpdateState maps the test state onto the enabled and ready flags the two play
 * buttons bind to, so it must run on each state change for the buttons to stay in step.
 */
using System;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class BekesyChannelSettingsVm : UpdateControlViewModelBase
    {
        /// <summary>
        /// Receives every command the play and minus-20 buttons produce, and is called without a
        /// null check.
        /// </summary>
        private IEventRaiser _eventRaiser;

        #region Properties

        public RoutingSettingsVm RoutingSettingsViewModel { get; set; }
        public TransducerSettingsVm TransducerSettingsViewModel { get; set; }
        public ContinuousSettingsVm ContinuousSettingsViewModel { get; set; }
        public bool UseMultiSpeaker { get { return GetValue<bool>("UseMultiSpeaker"); } set { SetValue("UseMultiSpeaker", value); } }
     
        public ICommand PlayCommand { get; set; }
        public ICommand Minus20Command { get; set; }

        /// <summary>
        /// All four play flags start true and are changed only by the two SetPlay...ButtonState
        /// helpers that UpdateState calls.
        /// </summary>
        public bool PlayOneEnabled { get { return GetValue<bool>("PlayOneEnabled"); } private set { SetValue("PlayOneEnabled", value); } }
        public bool PlayManyEnabled { get { return GetValue<bool>("PlayManyEnabled"); } private set { SetValue("PlayManyEnabled", value); } }
        public bool PlayOneReadyToPlay { get { return GetValue<bool>("PlayOneReadyToPlay"); } private set { SetValue("PlayOneReadyToPlay", value); } }
        public bool PlayManyReadyToPlay { get { return GetValue<bool>("PlayManyReadyToPlay"); } private set { SetValue("PlayManyReadyToPlay", value); } }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BekesyChannelSettingsVm"/> class.
        /// </summary>
        /// <param name="eventRaiser">The event raiser.</param>
        public BekesyChannelSettingsVm(IEventRaiser eventRaiser)
        {
            _eventRaiser = eventRaiser;
            // Each child is subscribed, so its commands flow through ExecuteCommand, and
            // registered, so it receives every settings update. Updates reach the children in
            // registration order: continuous, transducer, routing.
            ContinuousSettingsViewModel = new ContinuousSettingsVm();
            ContinuousSettingsViewModel.Command += ExecuteCommand;
            AddUpdateControlViewModel(ContinuousSettingsViewModel);

            // Hides the bone-conductor option and turns on special-test mode, which keeps the
            // multi-speaker check box hidden.
            TransducerSettingsViewModel = new TransducerSettingsVm(false, true);
            TransducerSettingsViewModel.Command += ExecuteCommand;
            AddUpdateControlViewModel(TransducerSettingsViewModel);

            RoutingSettingsViewModel = new RoutingSettingsVm(false);
            RoutingSettingsViewModel.Command += ExecuteCommand;
            AddUpdateControlViewModel(RoutingSettingsViewModel);

            PlayCommand = new DelegateCommand<string>(ExecutePlayCommand);
            Minus20Command = new DelegateCommand<string>(ExecuteMinus20Command);

            PlayOneEnabled = true;
            PlayManyEnabled = true;
            PlayOneReadyToPlay = true;
            PlayManyReadyToPlay = true;
        }

        /// <summary>
        /// Executes the minus20 command.
        /// </summary>
        private void ExecuteMinus20Command(string parameter)
        {
            _eventRaiser.OnUICommand(new CommandEventArgs(CommandNames.BekesyDrop20dB, null));
        }

        /// <summary>
        /// Executes the play command.
        /// </summary>
        private void ExecutePlayCommand(string parameter)
        {
            // bool.Parse accepts only "True" or "False" in any case and throws FormatException
            // otherwise: "true" gives true, "1" throws.
            bool playOne = bool.Parse(parameter);
            // The parsed flag is the command argument; no play state is kept here, so the buttons
            // change only when UpdateState is called.
            _eventRaiser.OnUICommand(new CommandEventArgs(CommandNames.StartStopBekesy, playOne));
        }
        
        /// <summary>
        /// Updates the state.
        /// </summary>
        /// <param name="state">The active state.</param>
        public void UpdateState(BekesyTestState state)
        {
            // Update state of buttons.

            switch (state)
            {
                // Idle and Paused leave both buttons enabled and ready. While one kind is playing,
                // its own button is disabled with ready true, and the other button is enabled but
                // not ready.
                case BekesyTestState.Idle:
                    SetPlayOneButtonState(true);
                    SetPlayManyButtonState(true);
                    break;
                case BekesyTestState.PlayingOne:
                    SetPlayOneButtonState(null);
                    SetPlayManyButtonState(false);
                    break;
                case BekesyTestState.PlayingMany:
                    SetPlayOneButtonState(false);
                    SetPlayManyButtonState(null);
                    break;
                case BekesyTestState.Paused:
                    SetPlayOneButtonState(true);
                    SetPlayManyButtonState(true);
                    break;
                // Running, like any unlisted state, leaves both buttons as they were.
                case BekesyTestState.Running:
                    break;
            }
        }

        /// <summary>
        /// A null input disables the button and forces the ready flag to true. True or false
        /// enables the button and copies the value into the ready flag; for example, PlayingMany
        /// passes false, giving Enabled=true and ReadyToPlay=false.
        /// </summary>
        private void SetPlayOneButtonState(bool? readyToPlay)
        {
            if (readyToPlay == null)
            {
                PlayOneEnabled = false;
                PlayOneReadyToPlay = true;
            }
            else
            {
                PlayOneEnabled = true;
                PlayOneReadyToPlay = (bool)readyToPlay;
            }
        }

        private void SetPlayManyButtonState(bool? readyToPlay)
        {
            if (readyToPlay == null)
            {
                PlayManyEnabled = false;
                PlayManyReadyToPlay = true;
            }
            else
            {
                PlayManyEnabled = true;
                PlayManyReadyToPlay = (bool)readyToPlay;
            }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // The base call updates all three children first; measSettings must not be null,
            // because MeasCond is read afterwards.
            base.UpdateControl(measSettings, deltaMeasSettings);
            UseMultiSpeaker = measSettings.MeasCond.UseMultiSpeaker;
        }

        internal void SetConfiguration(IConfiguration value)
        {
            // Uses the inherited configuration overload, which only forwards the configuration to
            // the children.
            UpdateControl(value);
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            // Raises the child's command again from this instance, so listeners on Command see
            // this view model as the sender.
            RaiseCommand(e);
        }

        public event EventHandler<CommandEventArgs> CommandUI;
        protected void RaiseCommandUI(CommandEventArgs ev)
        {
            // Copying the delegate first keeps an unsubscribe between the null check and the call
            // from invoking null.
            EventHandler<CommandEventArgs> handler = CommandUI;
            if (handler != null)
            {
                handler(this, ev);
            }
        }

    }

}
