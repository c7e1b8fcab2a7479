using System;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// Probe-tube monitoring (written from IProbeTubeMonitoring and its callers): the
    /// probe microphone of one ear (the HIT-Box coupler microphone on a coupler fitting) is
    /// streamed by the device to the monitoring output, live, or a recording of it is played
    /// back. Opened, the handler starts and stops that stream on the device; a live run leaves
    /// a recording, which a run with the recorder source plays (its end is told by
    /// OnPlaybackStopped) until it is deleted. The audio itself is routed by the device.
    /// </summary>
    internal class ProbeTubeMonitoring : ProtocolHandler, IProbeTubeMonitoring
    {
        private readonly DeviceControlHitBox dcHitBox;
        private FittingMode fittingMode;
        private bool paused;
        private bool recordingAvailable;

        public event EventHandler OnPlaybackStopped;

        internal ProbeTubeMonitoring(DeviceControl dc, DeviceControlHitBox dcHitBox)
            : base(dc)
        {
            this.dcHitBox = dcHitBox;
            DerivedClassName = "ProbeTubeMonitoring";
            Side = Ear.Left;
            SoundSource = SoundSource.Live;
            objectState = ObjectState.Closed;
        }

        public SoundSource SoundSource { get; set; }

        public Ear Side { get; set; }

        public int Volume { get; set; }

        public bool IsRecordingAvailable
        {
            get { return recordingAvailable; }
        }

        public DeviceConfiguration DeviceConfiguration { get; set; }

        /// <summary>Opens the handler for the fitting (Coupler: the HIT-Box measures).</summary>
        public bool Open(FittingMode fittingMode)
        {
            this.fittingMode = fittingMode;
            if (!Open())
                return false;
            objectState = ObjectState.Open;
            return true;
        }

        private DeviceControl MeasuringDevice
        {
            get { return fittingMode == FittingMode.Coupler && dcHitBox != null ? dcHitBox : dc; }
        }

        /// <summary>Starts the monitoring stream of the side; false when not open or not connected.</summary>
        public bool Start()
        {
            if (objectState != ObjectState.Open || activity != Activity.Idle)
                return false;
            DeviceControl device = MeasuringDevice;
            if (!device.IsConnected(false))
                return false;
            var parameters = new FftParameters(Side == Ear.Left ? EarStates.Left : EarStates.Right, FftRate.FullSpeed,
                AveragingLevel.NoAveraging, Microphones.Probe, Microphones.Probe, 0, 0, 0, MeasurementPacketStyle.Probe);
            activity = Activity.Starting;
            dc.OnFWEvent += onFWEvent;
            ProbeStatus status = device.StartMeasurementFFT(parameters, DeviceGainSetting.Normal);
            bool missing = status == ProbeStatus.Both
                || (Side == Ear.Left && status == ProbeStatus.Left)
                || (Side == Ear.Right && status == ProbeStatus.Right);
            if (missing)
            {
                dc.OnFWEvent -= onFWEvent;
                activity = Activity.Idle;
                return false;
            }
            connected = true;
            paused = false;
            activity = Activity.Running;
            if (SoundSource != SoundSource.Record)
                recordingAvailable = true;
            return true;
        }

        public override void Stop()
        {
            bool playingRecording = activity == Activity.Running && SoundSource == SoundSource.Record;
            if (MeasuringDevice != dc && activity == Activity.Running)
                MeasuringDevice.StopMeasurement();
            base.Stop();
            paused = false;
            if (playingRecording && OnPlaybackStopped != null)
                OnPlaybackStopped(this, EventArgs.Empty);
        }

        public void Pause()
        {
            if (activity == Activity.Running)
                paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        public void DeleteRecording()
        {
            recordingAvailable = false;
        }

        /// <summary>The device routes the monitored signal itself; its spectra are not used here.</summary>
        protected override void OnFWEvent(object garbage, DevicePacketEventArgs packetArg)
        {
        }

        public override void Dispose()
        {
            Close();
            base.Dispose();
        }
    }
}
