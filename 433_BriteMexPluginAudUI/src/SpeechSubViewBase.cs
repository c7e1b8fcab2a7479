/*
 * Base for the speech subviews. It attaches to a SpeechModel, turns the model's events into calls
 * to protected virtual methods that derived views override, and passes the views' command requests
 * back to the model. UpdateControl(IConfiguration) is the only hook that does work in the base
 * class: it sets visibility flags from the configuration, the device capabilities and the feature
 * license. These flags are WPF dependency properties, so markup can bind to them. Store requests
 * and score changes go out through two internal events, which derived views raise with the Fire
 * methods.
 */
using System;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Class for all speech subviews.
    /// </summary>
    public class SpeechSubViewBase : MeasureControl.MeasureControl
    {
        #region Fields
        /// <summary>
        /// Written only through the Model setter, which keeps the event subscriptions in step with
        /// this field.
        /// </summary>
        SpeechModel model;

        /// <summary>
        /// Registered without metadata, so each flag starts as false until UpdateControl or a
        /// caller sets it.
        /// </summary>
        readonly private static System.Windows.DependencyProperty ShowStengerProperty = System.Windows.DependencyProperty.Register("ShowStenger", typeof(bool), typeof(SpeechSubViewBase));
        readonly private static System.Windows.DependencyProperty IsManualEntryProperty = System.Windows.DependencyProperty.Register("IsManualEntry", typeof(bool), typeof(SpeechSubViewBase));
        readonly private static System.Windows.DependencyProperty ShowWordListsProperty = System.Windows.DependencyProperty.Register("ShowWordLists", typeof(bool), typeof(SpeechSubViewBase));
        readonly private static System.Windows.DependencyProperty ShowSpinSpiqProperty = System.Windows.DependencyProperty.Register("ShowSpinSpiq", typeof(bool), typeof(SpeechSubViewBase));
        readonly private static System.Windows.DependencyProperty ShowAudiogramInSelectedForPlayProperty = System.Windows.DependencyProperty.Register("ShowAudiogramInSelectedForPlay", typeof(bool), typeof(SpeechSubViewBase));
        readonly private static System.Windows.DependencyProperty ShowSpinInSelectedForPlayProperty = System.Windows.DependencyProperty.Register("ShowSpinInSelectedForPlay", typeof(bool), typeof(SpeechSubViewBase));
        readonly private static System.Windows.DependencyProperty ShowSpiqInSelectedForPlayProperty = System.Windows.DependencyProperty.Register("ShowSpiqInSelectedForPlay", typeof(bool), typeof(SpeechSubViewBase));

        /// <summary>
        /// Starting with an empty delegate lets FireStoreRequested and FireScoreChanged invoke
        /// these events without a null check, even when nothing is subscribed.
        /// </summary>
        internal event EventHandler<Plugin.EventArgs<bool>> StoreRequested = delegate { };
        internal event EventHandler ScoreChanged = delegate { };
        #endregion Fields

        public virtual SpeechModel Model
        {
            get { return model; }
            set
            {
                // Handlers are detached from the previous model first, so a view moved to another
                // model no longer reacts to the old one. Assigning the same model again removes
                // each handler and then adds it back, so no handler is ever attached twice.
                if (model != null)
                {
                    model.ConfigurationChanged -= new EventHandler<EventArgs>(model_ConfigurationChanged);
                    model.UpdateControlsConfigEvent -= new EventHandler<Plugin.EventArgs<IConfiguration>>(model_UpdateControlsConfigEvent);
                    model.MeasurementSettingsChanged -= model_MeasurementSettingsChanged;
                    model.UpdateViewEvent -= new EventHandler<Plugin.EventArgs<Aud.Logic.IAudioMeasurement>>(model_UpdateViewEvent);
                    model.SetPtaEvent -= model_SetPtaEvent;
                    model.SetSiiEvent -= model_SetSiiEvent;
                }

                model = value;

                // Null is allowed and leaves the view detached. Only six model events are wired
                // here, so ActivateEvent, SelectedEarChanged and the other events reach a view
                // only if a derived class subscribes to them itself.
                if (model != null)
                {
                    model.ConfigurationChanged += new EventHandler<EventArgs>(model_ConfigurationChanged);
                    model.UpdateControlsConfigEvent += new EventHandler<Plugin.EventArgs<IConfiguration>>(model_UpdateControlsConfigEvent);
                    model.MeasurementSettingsChanged += model_MeasurementSettingsChanged;
                    model.UpdateViewEvent += new EventHandler<Plugin.EventArgs<Aud.Logic.IAudioMeasurement>>(model_UpdateViewEvent);
                    model.SetPtaEvent += model_SetPtaEvent;
                    model.SetSiiEvent += model_SetSiiEvent;
                }

            }
        }

        void model_ConfigurationChanged(object sender, EventArgs e)
        {
            // Reads the configuration back from the model, because the event args carry no data.
            ConfigurationChanged(model.Configuration);
        }

        void model_UpdateControlsConfigEvent(object sender, Plugin.EventArgs<IConfiguration> e)
        {
            UpdateControl(e.Value);
        }

        void model_MeasurementSettingsChanged(object sender, Plugin.EventArgs<IMeasurementSettings, IDeltaMeasurementSettings> e)
        {
            // Value is the measurement settings and Value1 the delta settings, as
            // SpeechModel.UpdateControl packs them.
            UpdateControl(e.Value, e.Value1);
        }

        // Updates the views shown information.
        void model_UpdateViewEvent(object sender, Plugin.EventArgs<Aud.Logic.IAudioMeasurement> e)
        {
            this.UpdateView(e.Value);
        }

        void model_SetPtaEvent(object sender, SetPTAEventArgs e)
        {
            SetPta(e.ThePtaInfo);
        }

        void model_SetSiiEvent(object sender, Plugin.EventArgs<int, int> e)
        {
            SetSii(e.Value, e.Value1);
        }

        internal virtual void OnPlayStarting(object sender, EventArgs e)
        {
        }

        protected virtual void ConfigurationChanged(IConfiguration configuration)
        {
        }

        /// <summary>
        /// config, its RuntimeState and each settings group it uses must be non-null, because all
        /// of them are dereferenced. Word lists stay visible unless both conditions fail. For
        /// example, being connected to a BaseErsBcb audiometer gives false, while a disconnected
        /// state shows word lists whatever the capabilities say.
        /// </summary>
        protected virtual void UpdateControl(IConfiguration config)
        {
            //Word lists or SPIN + SPIQ
            ShowWordLists = config.RuntimeState.ConnectionState != ConnectionState.Connected ||
                config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.BaseErsBcb;

            ShowStenger = config.SpeechViewOptions.ShowStenger;

            IsManualEntry = config.GeneralMeasurementSettings.ManualEntry;

            // Comparing with true means that any result other than an exact true hides the SPIN
            // and SPIQ controls.
            ShowSpinSpiq = AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.SpeechReception) == true;

            ToggleGraphInSelectedForPlay(config.SpeechMeasurementSettings.Method);
        }

        /// <summary>
        /// At most one flag ends up true: presented shows the audiogram, snr shows SPIN and none
        /// shows SPIQ. Any other method value hides all three.
        /// </summary>
        protected void ToggleGraphInSelectedForPlay(SpeechPointMethod method)
        {
            ShowAudiogramInSelectedForPlay = method == SpeechPointMethod.presented;
            ShowSpinInSelectedForPlay = method == SpeechPointMethod.snr;
            ShowSpiqInSelectedForPlay = method == SpeechPointMethod.none;
        }

        protected virtual void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
        }

        // update control values that concern the shown subview.
        protected virtual void UpdateView(Aud.Logic.IAudioMeasurement audiogram)
        {
            // empty
        }

        // update control values that concern all views.
        public virtual void UpdateFromKernel(NotificationId notification)
        {
            // empty
        }

        protected virtual void SetPta(PtaInfo ptaInfo)
        {
            // empty
        }

        protected virtual void SetSii(int siiLeft, int siiRight)
        {
            // empty
        }

        /// <summary>
        /// Both overloads need Model to be set, because it is dereferenced without a check. The
        /// second overload ignores its sender so it can be attached directly as an event handler.
        /// </summary>
        protected virtual void OnCommandRequest(EventArgs<CPCommandDescriptor> eventArgs)
        {
            Model.OnCommandRequest(eventArgs);
        }

        protected virtual void OnCommandRequest(object sender, EventArgs<CPCommandDescriptor> eventArgs)
        {
            Model.OnCommandRequest(eventArgs);
        }

        protected virtual void OnCommand(object sender, CommandEventArgs eventArgs)
        {
            // Sends this view as sender, but SpeechModel.OnCommand replaces it with the model when
            // it raises Command.
            Model.OnCommand(this, eventArgs);
        }

        /// <summary>
        /// The same null-checked raise as in SpeechModel, but with this view as sender. Derived
        /// views can use it for their own events.
        /// </summary>
        protected void RaiseEvent<T>(EventHandler<T> eventHandler, T Args) where T : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(this, Args);
            }
        }

        #region events
        internal void FireStoreRequested(bool value)
        {
            StoreRequested(this, new Plugin.EventArgs<bool>(value));
        }

        internal void FireScoreChanged()
        {
            ScoreChanged(this, EventArgs.Empty);
        }
        #endregion Events

        /// <summary>
        /// This property and the three below throw unless a derived view overrides them. Callers
        /// must only use them on subviews that supply these score controls.
        /// </summary>
        internal virtual SpeechScoreControl SelectedScoreControl
        {
            get { throw new NotImplementedException("SpeechSubViewBase.SelectedScoreControl."); }
        }

        internal virtual SpeechScoreControl PlayScoreControl
        {
            get { throw new NotImplementedException("SpeechSubViewBase.PlayScoreControl."); }
        }

        internal virtual SpeechScoreControl ShowTestedListsScoreControl
        {
            get { throw new NotImplementedException("SpeechSubViewBase.ShowTestedListsScoreControl."); }
        }

        internal virtual bool PlayScoreControlIsSelected
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Wrappers over the registered dependency properties. Going through SetValue lets bindings
        /// see each change.
        /// </summary>
        public bool ShowStenger
        {
            set { SetValue(ShowStengerProperty, value); }
            get { return (bool)GetValue(ShowStengerProperty); }
        }
        public bool IsManualEntry
        {
            set { SetValue(IsManualEntryProperty, value); }
            get { return (bool)GetValue(IsManualEntryProperty); }
        }
        public bool ShowWordLists
        {
            set { SetValue(ShowWordListsProperty, value); }
            get { return (bool)GetValue(ShowWordListsProperty); }
        }
        public bool ShowSpinSpiq
        {
            set { SetValue(ShowSpinSpiqProperty, value); }
            get { return (bool)GetValue(ShowSpinSpiqProperty); }
        }

        public bool ShowAudiogramInSelectedForPlay
        {
            set { SetValue(ShowAudiogramInSelectedForPlayProperty, value); }
            get { return (bool)GetValue(ShowAudiogramInSelectedForPlayProperty); }
        }
        public bool ShowSpinInSelectedForPlay
        {
            set { SetValue(ShowSpinInSelectedForPlayProperty, value); }
            get { return (bool)GetValue(ShowSpinInSelectedForPlayProperty); }
        }
        public bool ShowSpiqInSelectedForPlay
        {
            set { SetValue(ShowSpiqInSelectedForPlayProperty, value); }
            get { return (bool)GetValue(ShowSpiqInSelectedForPlayProperty); }
        }
    }
}
