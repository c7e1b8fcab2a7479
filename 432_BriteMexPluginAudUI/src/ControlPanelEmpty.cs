/*
 * A control panel for a test with no device to drive. The fourth base argument is null. Running,
 * paused and mode are kept only as plain properties. Stimulus, control updates and expando
 * creation do nothing, so nothing set here ever reaches a device.
 */
using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>The control panel of a test without device controls (manual entry, no device): it shows only the connection state.</summary>
    public class ControlPanelEmpty : ControlPanel
    {
        public ControlPanelEmpty(IAudioMeasurement audioMeasurement, IConfiguration config, ConnectionState connectionState)
            : base(audioMeasurement, config, connectionState, null)
        {
        }

        public override string DeviceName { get { return Device; } }
        public override bool TestRunning { get; set; }
        public override bool TestPaused { get; set; }
        public override string TestMode { get; set; }
        /// <summary>
        /// Handlers added to Command are thrown away, so subscribers never get a command from this
        /// panel.
        /// </summary>
        public override event EventHandler<EventArgs<CPCommandDescriptor>> Command { add { } remove { } }
        public override void Stimulus(IMeasurementSettings measSettings) { }
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings) { }
        protected override void CreateConnectedExpandoes() { }
    }
}
