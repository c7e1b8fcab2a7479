using System;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.MeasureControl;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// GUI des Plugins PAD
    /// </summary>
    public partial class PediatricTestModality : MeasureFormControl
    {
        private readonly TestModalityHelpProvider testModalityHelpProvider;

        /// <summary>
        /// Command Event
        /// </summary>
        public event EventHandler<EventArgs> Command;

        private IConfiguration _config;
        private WPFHostView<WPFPediatricView> pediatricView;

        /// <summary>
        /// Initializes a new instance of the <see cref="PediatricTestModality"/> class.
        /// </summary>
        public PediatricTestModality(IConfiguration config, IAudioDevice audiometer)
        {
            InitializeComponent();

            // The WPF view is docked to fill containsView.
            pediatricView = new WPFHostView<WPFPediatricView>(audiometer, config) { Dock = System.Windows.Forms.DockStyle.Fill };
            // Commands from the WPF view are passed on through Command, keeping the view as
            // sender.
            pediatricView.CommandRequest += pediatricView_CommandRequest;

            // The configuration is kept so the ShowMeasurementStatusPanel setter can refresh the
            // view with it.
            _config = config;
            containsView.Controls.Add(pediatricView);

            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.PEDIATRIC, audiometer);
            testModalityHelpProvider.SetHelp(Controls);
        }

        /// <summary>
        /// The event is raised only when there is a subscriber. The args are passed on unchanged,
        /// still typed as EventArgs&lt;CPCommandDescriptor&gt;.
        /// </summary>
        private void pediatricView_CommandRequest(object sender, EventArgs<CPCommandDescriptor> e)
        {
            if (Command != null)
            {
                Command(sender, e);
            }
        }

        /// <summary>
        /// The WPFHostView of the PediatricView
        /// </summary>
        public WPFHostView<WPFPediatricView> PediatricView
        {
            get
            {
                return pediatricView;
            }
        }

        /// <summary>
        /// Verbirgt Stimuluspanel
        /// </summary>
        public bool ShowMeasurementStatusPanel
        {
            // The getter always returns true.
            get { return true; }

            set
            {
                // The assigned value is ignored. Setting the property only refreshes the view from
                // the stored configuration.
                pediatricView.UpdateControl(_config);
            }
        }

        /// <summary>
        /// Updates the views.
        /// </summary>
        /// <param name="audiogram">The audiogram.</param>
        public void UpdateViews(IAudioMeasurement audiogram)
        {
            if (null != pediatricView)
                pediatricView.UpdateView(audiogram);
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        /// <param name="config">Geänderte Config.</param>
        public void UpdateControl(IConfiguration config)
        {
            pediatricView.UpdateControl(config);
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        /// <param name="measSettings">The measurement settings received from the external measurement service.</param>
        /// <param name="deltaMeasSettings">The delta measurement settings received from the external measurement service.</param>
        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            pediatricView.UpdateControl(measSettings, deltaMeasSettings);
        }

        /// <summary>
        /// SetStimulusDescription
        /// </summary>
        /// <param name="description">description text</param>
        public void SetStimulusDescription(string description)
        {
            pediatricView.SetStimulusDescription(description);
        }
    }
}
