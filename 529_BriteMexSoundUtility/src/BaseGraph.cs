using System;
using System.Runtime.InteropServices;
using DirectShowTLB;
using DirectShowWrapper;
using MSVidCtlLib;

namespace BriteMex.SoundUtility
{
    /// <summary>
    /// Where a graph is: Init until it first runs.
    /// </summary>
    public enum PlayState
    {
        Init,
        Stopped,
        Paused,
        Running,
        Playing = Running,
        Stoped = Stopped,
        // Names the audiometer driver (413) uses
        Idle = Init,
        // Names the vsm player control (523) and process (526) use (their recording state,
        // PlayState.Record/Recording, is a state of its own: not given here)
        Play = Running,
        PlayingState = Running,
        Stop = Stopped,
        StoppedState = Stopped,
        Pause = Paused,
        PausedState = Paused,
        // The vsm player's (523/526) recording state (a state of its own), and start (running)
        Recording = 24576,
        Record = Recording,
        Start = Running,
        // The IMC command handler (486) starts and stops the chirp calibration through the player (no counterpart)
        StartCalibration = 40960,
        StopCalibration = 40961,
        // The REM service interface's (489) names: measurement (running), resumed (running); the others no counterpart
        Measurement = Running,
        Resumed = Running,
        NoiseStimulusOnly = 53248,
        Paused_FFT = 53249,
        Playing_FFT = 53250,
        SnapShot = 53251,
        StopOff = 53252,
    }

    /// <summary>
    /// The format a graph plays in.
    /// </summary>
    public interface IWaveFormat
    {
        int NoOfChannels { get; }

        int SamplesPerSecond { get; }

        int BitsPerSample { get; }
    }

    /// <summary>
    /// What the sound controls see of a playing graph.
    /// </summary>
    public interface IBaseGraph
    {
        PlayState State { get; }

        bool Mute { get; set; }

        IWaveFormat WaveFormat { get; }

        /// <summary>Left and right level in dB (0 is full volume).</summary>
        Volume CurrentVolume { get; set; }

        /// <summary>How long the graph still plays from where it is.</summary>
        TimeSpan RemainingTime { get; }

        void Run();

        void Pause();

        void Stop();

        /// <summary>Seeks back to the start.</summary>
        void PositionToStart();

        event EventHandler PlayingStarted;

        event EventHandler PlayingStopped;

        event EventHandler DeviceLost;

        event EventHandler OneSecondEvent;
    }

    /// <summary>
    /// Routing of the two source channels to the speakers of a multi-channel sound card.
    /// </summary>
    public interface IMultiChannelMatrixMixer
    {
        void SetGain(SourceChannel sourceChannel, float gain);

        void ResetMixer(bool Route1to1);
    }

    /// <summary>
    /// A DirectShow filter graph that plays to one sound card: the renderer filter of the card,
    /// the card's mixer set up while the graph plays, start/stop/pause, position, volume and mute.
    /// Derived graphs add their source filters and connect them to the renderer.
    /// </summary>
    public abstract class BaseGraph : LowLevelBaseGraph, IBaseGraph
    {
        /// <summary>
        /// DirectShow's IBasicAudio volume of silence, in 1/100 dB.
        /// </summary>
        private const int Silence = -10000;

        [CLSCompliant(false)]
        protected IGraphBuilder graphBuilder;

        [CLSCompliant(false)]
        protected IBaseFilter renderFilter;

        /// <summary>The graph's volume and balance control (the filter graph manager's IBasicAudio).</summary>
        [CLSCompliant(false)]
        protected IBasicAudio basicAudio;

        /// <summary>The capture card's input mixer while a capture graph records (see GetInputMixer).</summary>
        protected MixerControl.MixerInputReference inputMixer;

        private IDirectShowWrap directShowWrap;
        private bool pausedByMute;

        private readonly DSDevice audioRenderer;
        private readonly MixerControl.MixerPreferences mixerPreferences;
        /// <summary>The render card's output mixer while the graph plays to it.</summary>
        protected MixerControl.MixerOutputReference outputMixer;

        /// <summary>The graph's run control and its position (both the filter graph manager).</summary>
        [CLSCompliant(false)]
        protected IMediaControl mediaControl;
        [CLSCompliant(false)]
        protected IMediaSeeking mediaSeeking;
        private PlayState state = PlayState.Init;
        private readonly Volume currentVolume = new Volume();
        private bool mute;

        /// <param name="existingFilterGraph">A graph to add to, or null for a new one.</param>
        /// <param name="rendererID">The sound card to play to, or null when the graph has one.</param>
        /// <exception cref="ArgumentException">Neither a graph nor a renderer is given.</exception>
        /// <exception cref="NoHardwareException">The sound card is not there.</exception>
        [CLSCompliant(false)]
        protected BaseGraph(IGraphBuilder existingFilterGraph, DSDevice rendererID, MixerControl.MixerPreferences mixerPreferences)
        {
            if (existingFilterGraph == null && rendererID == null)
                throw new ArgumentException("Either a renderer or a filter graph has to be supplied");

            this.mixerPreferences = mixerPreferences ?? new MixerControl.MixerPreferences();
            currentVolume.CurrentVolumeChanged += currentVolume_CurrentVolumeChanged;
            graphBuilder = existingFilterGraph ?? CreateGraphBuilder();
            mediaEventEx = graphBuilder as IMediaEventEx;
            basicAudio = graphBuilder as IBasicAudio;
            mediaControl = graphBuilder as IMediaControl;
            mediaSeeking = graphBuilder as IMediaSeeking;

            if (rendererID != null)
            {
                audioRenderer = GetRender(rendererID);
                renderFilter = CreateAndAddFilter(graphBuilder, audioRenderer);
                if (audioRenderer.MmDevice != null)
                {
                    outputMixer = MixerControl.OpenOutputMixer(audioRenderer);
                    MixerControl.SaveOutputMixerStatus(outputMixer);
                    MixerControl.PrepareOutputMixerToPlay(outputMixer);
                }
            }
            StartEventThread();
        }

        public PlayState State
        {
            get { return state; }
        }

        public bool Mute
        {
            get { return mute; }
            set
            {
                mute = value;
                ApplyVolume();
                // A graph that pauses on mute stops taking its source while muted and goes on
                // where it was when unmuted.
                if (PauseOnMute)
                {
                    if (mute && state == PlayState.Running)
                    {
                        Pause();
                        pausedByMute = true;
                    }
                    else if (!mute && pausedByMute)
                    {
                        pausedByMute = false;
                        if (state == PlayState.Paused)
                            Run();
                    }
                }
            }
        }

        /// <summary>
        /// Whether muting pauses the graph (and unmuting runs it again) besides silencing it.
        /// </summary>
        public bool PauseOnMute { get; set; }

        /// <summary>
        /// The DirectShow wrapper that sets up a capture filter's buffers; created on first use.
        /// </summary>
        [CLSCompliant(false)]
        protected IDirectShowWrap wrapper
        {
            get { return directShowWrap ?? (directShowWrap = CreateDirectShowWrapper()); }
        }

        /// <summary>
        /// Opens the input mixer of the capture card, keeps its settings to restore them when the
        /// graph is done, and prepares it to record (SetupInputMixerToCapture selects the input).
        /// </summary>
        protected MixerControl.MixerInputReference GetInputMixer(DSDevice captureDevice)
        {
            MixerControl.MixerInputReference mixer = MixerControl.OpenInputMixer(captureDevice);
            MixerControl.SaveInputMixerStatus(mixer);
            MixerControl.PrepareInputMixerToCapture(mixer);
            return mixer;
        }

        /// <summary>
        /// Left and right level in dB (0 is full volume); kept while muted.
        /// </summary>
        public virtual Volume CurrentVolume
        {
            get { return currentVolume; }
            set
            {
                currentVolume.Initialize(value);
            }
        }

        /// <summary>
        /// The format the renderer was connected with, or null before the graph is connected.
        /// </summary>
        public IWaveFormat WaveFormat
        {
            get
            {
                if (renderFilter == null)
                    return null;
                IPin input;
                Utils.GetPin(renderFilter, _PinDirection.PINDIR_INPUT, 0, out input);
                if (input == null)
                    return null;
                try
                {
                    _AMMediaType mediaType;
                    input.ConnectionMediaType(out mediaType);
                    if (mediaType.pbFormat == IntPtr.Zero || mediaType.cbFormat < Marshal.SizeOf(typeof(WaveFormatEx)) - 2)
                        return null;
                    var format = new WaveFormatEx();
                    Marshal.PtrToStructure(mediaType.pbFormat, format);
                    return new GraphWaveFormat(format.nChannels, (int)format.nSamplesPerSec, format.wBitsPerSample);
                }
                finally
                {
                    SafeRelease(input);
                }
            }
        }

        /// <summary>
        /// The position of the stream in milliseconds.
        /// </summary>
        public int PositionmSec
        {
            get
            {
                var seeking = graphBuilder as IMediaSeeking;
                if (seeking == null)
                    return 0;
                long position;
                seeking.GetCurrentPosition(out position);
                return (int)(position / 10000);
            }
        }

        /// <summary>
        /// The time from the current position to the end of the source; zero for a source that
        /// cannot seek.
        /// </summary>
        public virtual TimeSpan RemainingTime
        {
            get
            {
                var seeking = graphBuilder as IMediaSeeking;
                if (seeking == null)
                    return TimeSpan.Zero;
                long duration, position;
                seeking.GetDuration(out duration);
                seeking.GetCurrentPosition(out position);
                return duration > position ? TimeSpan.FromTicks(duration - position) : TimeSpan.Zero;
            }
        }

        public virtual void Run()
        {
            SoundcardHandler.RegisterGraphToMixer(this, audioRenderer, outputMixer);
            TriggerStartEvent();
            ((IMediaControl)graphBuilder).Run();
            state = PlayState.Running;
            StartOneSecondTimerEvents();
        }

        /// <summary>
        /// Seeks back to the start; the stop position is kept.
        /// </summary>
        public virtual void PositionToStart()
        {
            var seeking = graphBuilder as IMediaSeeking;
            if (seeking != null)
            {
                long position = 0;
                seeking.SetPositions(ref position, 0x1, ref position, 0x0);
            }
        }

        /// <summary>
        /// Plays from startPosmSec for durationmSec; a negative duration plays to the end.
        /// </summary>
        public virtual void Run(int startPosmSec, int durationmSec)
        {
            var seeking = graphBuilder as IMediaSeeking;
            if (seeking != null)
            {
                const uint AbsolutePositioning = 0x1, NoPositioning = 0x0;
                long start = startPosmSec * 10000L;
                long stop = durationmSec < 0 ? 0 : (startPosmSec + (long)durationmSec) * 10000L;
                seeking.SetPositions(ref start, AbsolutePositioning, ref stop, durationmSec < 0 ? NoPositioning : AbsolutePositioning);
            }
            Run();
        }

        public virtual void Pause()
        {
            ((IMediaControl)graphBuilder).Pause();
            state = PlayState.Paused;
        }

        public virtual void Stop()
        {
            if (state == PlayState.Stopped || state == PlayState.Init)
                return;
            ((IMediaControl)graphBuilder).Stop();
            state = PlayState.Stopped;
            StopOneSecondTimerEvents();
            if (audioRenderer != null)
                SoundcardHandler.UnregisterGraphToMixer(this, audioRenderer);
        }

        [CLSCompliant(false)]
        protected void AddSourceFilter(string fileName, string filterName, out IBaseFilter sourceFilter)
        {
            graphBuilder.AddSourceFilter(fileName, filterName, out sourceFilter);
        }

        /// <summary>
        /// Connects the source's output pin to the renderer.
        /// </summary>
        [CLSCompliant(false)]
        protected virtual void ConnectFilters(IBaseFilter sourceFilter, int outPinIndex, bool checkConnection = false)
        {
            ConnectFilters(sourceFilter, outPinIndex, renderFilter, 0, checkConnection);
        }

        /// <summary>
        /// Connects the source through an intermediate filter (e.g. a compressor) to the renderer.
        /// </summary>
        [CLSCompliant(false)]
        protected virtual void ConnectFilters(IBaseFilter sourceFilter, int sourceOutPinIndex, IBaseFilter intermediateFilter, int middleInPinIndex, int middleOutPinIndex)
        {
            ConnectFilters(sourceFilter, sourceOutPinIndex, intermediateFilter, middleInPinIndex, false);
            ConnectFilters(intermediateFilter, middleOutPinIndex, renderFilter, 0, false);
        }

        /// <summary>
        /// Connects one output pin to one input pin; with checkConnection the output pin must be
        /// connected afterwards.
        /// </summary>
        [CLSCompliant(false)]
        protected void ConnectFilters(IBaseFilter outFilter, int outPinIndex, IBaseFilter inFilter, int inPinIndex, bool checkConnection = false)
        {
            IPin outPin, inPin;
            Utils.GetPin(outFilter, _PinDirection.PINDIR_OUTPUT, outPinIndex, out outPin);
            Utils.GetPin(inFilter, _PinDirection.PINDIR_INPUT, inPinIndex, out inPin);
            try
            {
                if (outPin == null || inPin == null)
                    throw new ArgumentException("The filters have no such pins");
                graphBuilder.Connect(outPin, inPin);
                if (checkConnection)
                {
                    IPin connectedTo;
                    outPin.ConnectedTo(out connectedTo);
                    if (connectedTo == null)
                        throw new InvalidOperationException("The filters could not be connected");
                    SafeRelease(connectedTo);
                }
            }
            finally
            {
                SafeRelease(outPin);
                SafeRelease(inPin);
            }
        }

        public override void Dispose()
        {
            Stop();
            if (outputMixer != null)
            {
                MixerControl.RestoreOutputMixerStatus(outputMixer);
                MixerControl.CloseOutputMixer(outputMixer);
                outputMixer = null;
            }
            if (inputMixer != null)
            {
                MixerControl.RestoreInputMixerStatus(inputMixer);
                MixerControl.CloseInputMixer(inputMixer);
                inputMixer = null;
            }
            base.Dispose();
            SafeRelease(renderFilter);
            renderFilter = null;
            if (audioRenderer != null)
                audioRenderer.Dispose();
        }

        /// <summary>A change of the current volume reaches the graph; derived graphs add their own levels.</summary>
        protected virtual void currentVolume_CurrentVolumeChanged(object sender, BriteMex.Plugin.EventArgs<Volume> e)
        {
            ApplyVolume();
        }

        private void ApplyVolume()
        {
            if (basicAudio == null)
                return;
            int volume, balance;
            VolumeWithBalance(currentVolume, out volume, out balance);
            basicAudio.Volume = mute ? Silence : volume;
            basicAudio.Balance = balance;
        }

        private sealed class GraphWaveFormat : IWaveFormat
        {
            public GraphWaveFormat(int noOfChannels, int samplesPerSecond, int bitsPerSample)
            {
                NoOfChannels = noOfChannels;
                SamplesPerSecond = samplesPerSecond;
                BitsPerSample = bitsPerSample;
            }

            public int NoOfChannels { get; private set; }

            public int SamplesPerSecond { get; private set; }

            public int BitsPerSample { get; private set; }
        }
    }
}
