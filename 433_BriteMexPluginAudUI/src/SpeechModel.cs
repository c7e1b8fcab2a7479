/*
 * Connects speech-test subviews with the code that drives them. Callers use its public methods and
 * setters, and each one wraps its arguments in an event-args object and raises the matching event
 * to its subscribers. Views such as SpeechSubViewBase subscribe to these events, so callers need
 * no reference to any view. The model keeps the selected ear and the configuration itself, but the
 * audiometer lives on the shared SpeechTestHandler instance. Command requests go the other way:
 * views pass them in through OnCommandRequest and OnCommand, and the model raises them to its own
 * subscribers.
 */
using System;

using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{  
    public class SpeechModel

    {
        EarStates selectedEar;
        IConfiguration configuration;

        public event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;
        public event EventHandler<CommandEventArgs> Command;

        public void OnCommandRequest(EventArgs<CPCommandDescriptor> eventArgs)
        {
            // Re-raises a view's request with this model as sender, so subscribers see one source
            // whichever subview asked. With no subscribers the request is dropped.
            if (CommandRequest != null) { CommandRequest(this, eventArgs); }
        }

        public void OnCommand(object sender, CommandEventArgs eventArgs)
        {
            // The incoming sender is discarded and this model is sent in its place.
            if (Command != null) { Command(this, eventArgs); }
        }

        public event EventHandler<EventArgs> SelectedEarChanged;

        public EarStates SelectedEar
        {
            get
            {
                return this.selectedEar;
            }
            set
            {
                this.selectedEar = value;
                // Raised on every set, even when the value does not change, so assigning the same
                // ear again still notifies listeners.
                RaiseEvent(this.SelectedEarChanged, EventArgs.Empty);

            }
        }

        public event EventHandler<EventArgs> AudiometerChanged;
        public BriteMex.Plugin.Aud.Logic.IAudioDevice Audiometer
        {
            // Nothing is stored on the model: reads and writes go to the SpeechTestHandler
            // instance, so every SpeechModel sees and changes the same audiometer.
            get { return Plugin.Aud.Logic.SpeechTestHandler.Instance.Audiometer; }
            set 
            { 
                Plugin.Aud.Logic.SpeechTestHandler.Instance.Audiometer = value;
                RaiseEvent(this.AudiometerChanged, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> ConfigurationChanged;
        public IConfiguration Configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                configuration = value;
                // Raised on every assignment, null included. SpeechSubViewBase responds by reading
                // Configuration back from this model.
                RaiseEvent(ConfigurationChanged, EventArgs.Empty);
            }
        }

        public event EventHandler<Plugin.EventArgs<Plugin.Aud.Logic.IAudioMeasurement>> UpdateViewEvent;
        public void UpdateView(Plugin.Aud.Logic.IAudioMeasurement audiogram)
        {
            Plugin.EventArgs<Plugin.Aud.Logic.IAudioMeasurement> args = new Plugin.EventArgs<Plugin.Aud.Logic.IAudioMeasurement>(audiogram);
            RaiseEvent(UpdateViewEvent, args);
        }

        //Update controls in current view with information stored in config file.
        public event EventHandler<Plugin.EventArgs<IConfiguration>> UpdateControlsConfigEvent;

        public void UpdateControl(IConfiguration config)
        {
            EventArgs<IConfiguration> args = new EventArgs<IConfiguration>(config);
            RaiseEvent(UpdateControlsConfigEvent, args);
        }

        public event EventHandler<Plugin.EventArgs<IMeasurementSettings, IDeltaMeasurementSettings>> MeasurementSettingsChanged;
        /// <summary>
        /// Overload that packs both settings objects into one args object, with meas as Value and
        /// deltaMeas as Value1.
        /// </summary>
        public void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            EventArgs<IMeasurementSettings, IDeltaMeasurementSettings> args =
                new EventArgs<IMeasurementSettings, IDeltaMeasurementSettings>(meas, deltaMeas);

            RaiseEvent(MeasurementSettingsChanged, args);
        }

        public event EventHandler<Plugin.EventArgs<Plugin.Aud.Logic.IAudioMeasurement>> UpdateReadonlyPartOfViewEvent;
        public void UpdateReadonlyPartOfView(Aud.Logic.IAudioMeasurement audiogram)
        {
            RaiseEvent(UpdateReadonlyPartOfViewEvent, new EventArgs<Plugin.Aud.Logic.IAudioMeasurement>(audiogram));
        }

        public event EventHandler<EventArgs<bool>> ActivateEvent;
        public void Activate(bool activate)
        {
            EventArgs<bool> args = new EventArgs<bool>(activate);
            RaiseEvent(ActivateEvent, args);
        }

        public event EventHandler<SetPTAEventArgs> SetPtaEvent;

        public void SetPta(PtaInfo ptaInfo)
        {
            SetPTAEventArgs args = new SetPTAEventArgs(ptaInfo);
            RaiseEvent(SetPtaEvent, args);
        }

        public event EventHandler<EventArgs<int, int>> SetSiiEvent;

        /// <summary>
        /// The left value becomes Value and the right becomes Value1, which is how
        /// SpeechSubViewBase unpacks them.
        /// </summary>
        public void SetSii(int siiLeft, int siiRight)
        {
            EventArgs<int, int> args = new EventArgs<int, int>(siiLeft, siiRight);
            RaiseEvent(SetSiiEvent, args);
        }

        /// <summary>
        /// The delegate is passed as a parameter, so the null check and the call use the same
        /// snapshot even if a handler is removed in between.
        /// </summary>
        void RaiseEvent<T>(EventHandler<T> eventHandler, T Args) where T : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(this, Args);
            }
        }
    }

    /// <summary>
    /// Carries one PtaInfo to SetPtaEvent subscribers. The private setter means it can only be set
    /// from inside this class.
    /// </summary>
    public class SetPTAEventArgs : EventArgs
    {
        public PtaInfo ThePtaInfo { get; private set; }

        public SetPTAEventArgs(PtaInfo ptaInfo)
        {
            ThePtaInfo = ptaInfo;
        }
    }
}
