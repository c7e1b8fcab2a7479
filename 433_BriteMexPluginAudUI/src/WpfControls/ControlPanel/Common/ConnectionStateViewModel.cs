using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    /// <summary>
    /// The view model of a whole control panel: it holds the panel (its event raiser) and the
    /// connection state the panel's sections show.
    /// </summary>
    public abstract class ConnectionStateViewModel : UpdateControlViewModelBase
    {
        protected ConnectionStateViewModel(IEventRaiser eventRaiser)
        {
            EventRaiser = eventRaiser;
        }

        /// <summary>The control panel that raises this view model's commands.</summary>
        protected IEventRaiser EventRaiser { get; private set; }

        public ConnectionState TheConnectionState
        {
            get { return GetValue<ConnectionState>("TheConnectionState"); }
            set { SetValue<ConnectionState>("TheConnectionState", value); }
        }
    }
}
