namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// The control panel of a test screen as the audiometry processes use it: the device and
    /// patient it shows, the state of the connection and of the test, the stimulus, and the
    /// commands and connect requests it raises. Its Forms control is what the screen shows.
    /// </summary>
    public interface IControlPanel : IUpdateControl, IDisposable
    {
        /// <summary>
        /// The name of the device the panel is made for.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Whether this is an easy (simplified) control panel.
        /// </summary>
        bool IsEasyMode { get; }

        ConnectionState ConnectionState { get; set; }

        bool TestRunning { get; set; }

        bool TestPaused { get; set; }

        string TestMode { get; set; }

        /// <summary>
        /// The device, patient and patient id shown, and whether the patient of the device
        /// differs from the current one.
        /// </summary>
        string Device { get; set; }

        string Patient { get; set; }

        string PatientId { get; set; }

        bool Mismatch { get; set; }

        /// <summary>
        /// Raised with a command for the audiometer.
        /// </summary>
        event EventHandler<EventArgs<CPCommandDescriptor>> Command;

        /// <summary>
        /// Raised with a command for the screen itself.
        /// </summary>
        event EventHandler<EventArgs> UICommand;

        event EventHandler ConnectClicked;

        void SetHelp(string helpKeyword);

        System.Windows.Forms.Control GetFormsControl();

        void ScanProgressChanged(int progressPercentage, object userState);

        void Stimulus(IMeasurementSettings measSettings);

        void SetSupportState(ControlPanelSupport supportState);

        void UpdateViews(IAudioMeasurement audiogram);
    }
}
