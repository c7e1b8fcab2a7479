using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.TaskBar;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Base of the audiometry control panels: a task pane of expandoes that shows the connection
    /// progress while connecting and, once connected, the sections the derived panel creates.
    /// </summary>
    public abstract class ControlPanel : TaskPane, IControlPanel
    {
        private const int ExpandoGap = 15;

        private ConnectionState connectionState;
        private Expando expandoConnecting;
        private ProgressBar connectingProgress;

        protected ControlPanel(IAudioMeasurement audioMeasurement, IConfiguration config, ConnectionState connectionState, string helpKeyword)
        {
            AudioMeasurement = audioMeasurement;
            Config = config;
            HelpKeyword = helpKeyword;
            ConnectionState = connectionState;
        }

        protected IAudioMeasurement AudioMeasurement { get; private set; }

        protected IConfiguration Config { get; private set; }

        protected string HelpKeyword { get; private set; }

        public abstract string DeviceName { get; }

        public virtual bool IsEasyMode
        {
            get { return false; }
        }

        /// <summary>
        /// Setting the state clears the panel and shows what belongs to the new state.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get { return connectionState; }
            set
            {
                connectionState = value;
                SuspendLayout();
                Clear();
                switch (value)
                {
                    case ConnectionState.Connected:
                        CreateConnectedExpandoes();
                        ShowConnected();
                        break;
                    case ConnectionState.Connecting:
                        ShowConnecting();
                        break;
                    default:
                        ShowDisconnected();
                        break;
                }
                ResumeLayout();
            }
        }

        public abstract bool TestRunning { get; set; }

        public abstract bool TestPaused { get; set; }

        public abstract string TestMode { get; set; }

        public string Device { get; set; }

        public string Patient { get; set; }

        public string PatientId { get; set; }

        public bool Mismatch { get; set; }

        public abstract event EventHandler<EventArgs<CPCommandDescriptor>> Command;

        public event EventHandler<EventArgs> UICommand;

        public event EventHandler ConnectClicked;

        /// <summary>The connect and scan commands listen to it while they connect.</summary>
        public event EventHandler CancelConnectClicked;

        /// <summary>Sum of the heights of all sections expanded, with the pane's margins.</summary>
        protected int HeightAllExpanded
        {
            get
            {
                var expandoes = Controls.OfType<Expando>().ToList();
                return Padding.Top + Padding.Bottom + expandoes.Sum(e => e.ExpandedHeight) + ExpandoGap * Math.Max(0, expandoes.Count - 1);
            }
        }

        public void SetHelp(string helpKeyword)
        {
            HelpKeyword = helpKeyword;
        }

        public Control GetFormsControl()
        {
            return this;
        }

        public void ScanProgressChanged(int progressPercentage, object userState)
        {
            if (connectingProgress != null)
            {
                connectingProgress.Value = Math.Max(0, Math.Min(100, progressPercentage));
            }
        }

        public abstract void Stimulus(IMeasurementSettings measSettings);

        public virtual void SetSupportState(ControlPanelSupport supportState)
        {
            Enabled = supportState == ControlPanelSupport.Yes || supportState == ControlPanelSupport.Ok;
        }

        public virtual void UpdateViews(IAudioMeasurement audiogram)
        {
            AudioMeasurement = audiogram;
        }

        public abstract void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings);

        public virtual void UpdateControl(IConfiguration config)
        {
            Config = config;
        }

        /// <summary>Creates the sections shown while connected (once; later connects reuse them).</summary>
        protected abstract void CreateConnectedExpandoes();

        protected virtual void ShowConnected()
        {
        }

        protected virtual void ShowConnecting()
        {
            if (expandoConnecting == null)
            {
                connectingProgress = new ProgressBar { Height = 20 };
                expandoConnecting = CreateExpandoWrapper(connectingProgress);
                expandoConnecting.Text = StringResource.ExpandoConnecting;
            }
            connectingProgress.Value = 0;
            Controls.Add(expandoConnecting);
        }

        /// <summary>Disconnected, the pane is empty (the kernel's connect command connects).</summary>
        protected virtual void ShowDisconnected()
        {
        }

        /// <summary>Puts a control into a new section (not yet shown: the Show methods add it).</summary>
        protected Expando CreateExpandoWrapper(Control control)
        {
            var expando = new Expando();
            expando.Controls.Add(control);
            return expando;
        }

        protected void CollapsedNoAnimation(Expando expando, bool collapsed)
        {
            bool animate = Animate;
            Animate = false;
            expando.Collapsed = collapsed;
            Animate = animate;
        }

        /// <summary>Removes every section from the pane (the sections themselves are kept).</summary>
        protected void Clear()
        {
            Controls.Clear();
        }
    }
}
