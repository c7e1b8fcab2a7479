using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    /// <summary>
    /// The data context of the ANL view (WpfANLView.xaml creates it): the view hands it the
    /// audiometer, the configuration, the measurement settings and the audiogram as they arrive,
    /// and answers OpenFileDialogEvent with the folder the user picks (or null). Nothing in the tree
    /// shows what raises that request; the view's XAML holds only a progress bar.
    /// </summary>
    public class WpfANLViewVM : ViewModelBase
    {
        public event EventHandler<OpenFileDialogArgs> OpenFileDialogEvent;

        public IAudioDevice Audiometer
        {
            get { return GetValue<IAudioDevice>("Audiometer"); }
            set
            {
                SetValue("Audiometer", value);
                IsConnected = value != null && value.Connected;
            }
        }

        /// <summary>True once the audiometer has reported a successful connection.</summary>
        public bool IsConnected
        {
            get { return GetValue<bool>("IsConnected"); }
            private set { SetValue("IsConnected", value); }
        }

        public IConfiguration Configuration
        {
            get { return GetValue<IConfiguration>("Configuration"); }
            private set { SetValue("Configuration", value); }
        }

        public IMeasurementSettings MeasurementSettings
        {
            get { return GetValue<IMeasurementSettings>("MeasurementSettings"); }
            private set { SetValue("MeasurementSettings", value); }
        }

        public IAudioMeasurement Audiogram
        {
            get { return GetValue<IAudioMeasurement>("Audiogram"); }
            private set { SetValue("Audiogram", value); }
        }

        public void AudiometerConnected()
        {
            IsConnected = Audiometer != null && Audiometer.Connected;
        }

        public void UpdateControl(IConfiguration config)
        {
            Configuration = config;
        }

        public void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            MeasurementSettings = meas;
        }

        public void UpdateView(IAudioMeasurement audiogram)
        {
            Audiogram = audiogram;
        }
    }
}
