/*
 * Plays a sound file or an audio CD track on one named sound card through a player graph built
 * from the current setup. Setup calls only record choices in the state object. Play builds the
 * graph from that state the first time and reuses it afterwards, so a new source, file or
 * equalizer takes effect only after Stop(true), or ChangeSetup with stopPlayback, has dropped the
 * graph. Play state changes go out as MeasurementState events, and a static keyed registry lets
 * any code fetch a control once it has been registered.
 */
using System;
using System.Collections.Generic;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Plays the speech material (sound file or audio CD track) through one sound card for the
    /// audiometer. Instances are kept by key (e.g. "Device") so that the views reach the one the
    /// device uses.
    /// </summary>
    public partial class AudSoundControl : IAudSoundControl, IDisposable
    {
        /// <summary>
        /// Shared by all instances and guarded by locking the dictionary itself; Register,
        /// DisposeAllInstances and Instance all take that lock.
        /// </summary>
        private static readonly Dictionary<string, AudSoundControl> instances = new Dictionary<string, AudSoundControl>();

        /// <summary>
        /// Holds the source, file, CD, timing and equalizer choices that CreateGraph and the
        /// position properties read.
        /// </summary>
        private readonly AudSoundControlState state = new AudSoundControlState();
        private readonly string owner;
        private IAudPlayerGraph graph;
        private Tuple<double, double, double> equalizerBandpass;

        /// <summary>
        /// Private, so controls come only from GetNewAudSoundControl. A new control starts stopped
        /// with a file source, and its MixA and MixB start as Mix00 and Mix11, which are handed to
        /// the file player.
        /// </summary>
        private AudSoundControl(string soundDevice, bool controlMixer, string owner)
        {
            SoundDevice = soundDevice;
            ControlMixer = controlMixer;
            this.owner = owner;
            state.PlayState = PlayState.Stopped;
            state.SoundSourceSelection = SoundSource.File;
            MixA = StereoMix.Mix00;
            MixB = StereoMix.Mix11;
        }

        /// <summary>A new sound control for the sound card with the given id.</summary>
        public static AudSoundControl GetNewAudSoundControl(string soundDevice, string key, bool controlMixer, string owner)
        {
            OdsTrace.Instance.WriteVerbose(string.Format("New sound control {0} for {1} on {2}", key, owner, soundDevice));
            // The control is not registered here; the caller must call Register to make it
            // reachable by key.
            return new AudSoundControl(soundDevice, controlMixer, owner);
        }

        /// <summary>Makes the control the one found under the key.</summary>
        public static void Register(string key, AudSoundControl audSoundControl)
        {
            lock (instances)
            {
                // The indexer replaces any control already under the key, without disposing it.
                instances[key] = audSoundControl;
            }
        }

        public static void DisposeAllInstances()
        {
            lock (instances)
            {
                // A control registered under two keys is disposed twice; the second time only
                // stops a player that is already cleared, which sends no event.
                foreach (var control in instances.Values)
                {
                    control.Dispose();
                }
                instances.Clear();
            }
        }

        public IAudSoundControl Instance(string key)
        {
            lock (instances)
            {
                AudSoundControl control;
                // An instance method that reads the static registry, so any control can look up
                // any other. An unknown key gives null, not an exception.
                return instances.TryGetValue(key, out control) ? control : null;
            }
        }

        /// <summary>The system default sound card may be used when the card asked for is missing.</summary>
        public bool AllowDefaultSoundCard { get; set; }

        /// <summary>Whether the sound card's mixer lines are set up by the player.</summary>
        public bool ControlMixer { get; set; }

        public string SoundDevice { get; private set; }

        public USB_ID UsbId { get; private set; }

        public object Tag { get; set; }

        public bool DefaultSoundCardConflict
        {
            // True when this control's card is the system default and using the default card is
            // not allowed.
            get { return !AllowDefaultSoundCard && SoundDevice == DSDevice.GetSystemDefaultSoundCard(); }
        }

        public char[] AvailableCDDrives
        {
            get { return AudioCD.GetCDDriveLetters(); }
        }

        public bool AudioCdIsPresent
        {
            get { return GetCDContent() != null; }
        }

        public ICdContent GetCDContent()
        {
            return null;
        }

        public string FileSelection
        {
            get { return state.FileSelection; }
            set { state.FileSelection = value; }
        }

        public void ChangeSetup(SoundSource soundSource, string fileSelection, char cdDrive, int cdTrackIndex, bool stopPlayback)
        {
            // With stopPlayback the graph is also disposed, so the next Play builds one for the
            // new source; without it, an existing graph keeps the source it was built with.
            if (stopPlayback)
            {
                Stop(true);
            }
            state.SoundSourceSelection = soundSource;
            state.FileSelection = fileSelection;
            state.CdDrive = cdDrive;
            state.CdTrackIndex = cdTrackIndex;
        }

        public void SoundSourceSelection(SoundSource soundSource)
        {
            state.SoundSourceSelection = soundSource;
        }

        public void SelectDrive(char drive)
        {
            state.CdDrive = drive;
        }

        public void SelectTrackIndex(int trackIndex)
        {
            state.CdTrackIndex = trackIndex;
        }

        public bool RepeatPlaying
        {
            get { return state.RepeatPlaying; }
            set { state.RepeatPlaying = value; }
        }

        public bool PlayToEndOfStream
        {
            get { return state.PlayToEndOfStream; }
            set
            {
                state.PlayToEndOfStream = value;
                if (graph != null)
                {
                    // Passed on to a live graph as well, unlike the other setup values, which
                    // reach a graph only when it is built.
                    graph.PlayToEndOfStream = value;
                }
            }
        }

        public bool EqualizerOn
        {
            get { return state.EqualizerOn; }
            set { state.EqualizerOn = value; }
        }

        public void SetEqualizer(double[] frequencies, double[] equalizerValues_dB)
        {
            state.EqualizerFrequencies = frequencies;
            state.EqualizerValues_dB = equalizerValues_dB;
            // A full equalizer curve clears any bandpass set earlier. SetEqualizerBandpass does
            // not clear the curve, so both can reach the file player together.
            equalizerBandpass = null;
        }

        public void SetEqualizerBandpass(double f0, double f1, double gain_dB)
        {
            equalizerBandpass = Tuple.Create(f0, f1, gain_dB);
        }

        public StereoMix MixA { get; set; }

        public StereoMix MixB { get; set; }

        public int? SamplerateRequest
        {
            get { return state.SamplerateRequest; }
            set { state.SamplerateRequest = value; }
        }

        public PlayState State
        {
            get { return state.PlayState; }
        }

        public int StartMsec
        {
            get { return state.PlayStartPosmSec; }
            set { state.PlayStartPosmSec = value; }
        }

        public int DurationMsec
        {
            get { return state.PlayDurationmSec; }
        }

        public int StopMsec
        {
            // Example: start 1000 ms and duration 5000 ms give 6000 ms. With duration 0, which
            // means play to the end, this equals the start.
            get { return state.PlayStartPosmSec + state.PlayDurationmSec; }
        }

        public int PositionMsec
        {
            get { return graph == null ? 0 : graph.PositionMsec; }
        }

        public TimeSpan RemainingTime
        {
            // With a duration of 0 or less the result is zero, since the end is not known here.
            // Otherwise it is the stop position minus the current position, floored at zero: start
            // 1000, duration 5000 and position 4500 give 1.5 s, and position 6500 gives zero.
            get { return state.PlayDurationmSec <= 0 ? TimeSpan.Zero : TimeSpan.FromMilliseconds(Math.Max(0, StopMsec - PositionMsec)); }
        }

        public void Play()
        {
            Play(0, 0);
        }

        /// <summary>Plays to the end and returns then; Pause ends it early.</summary>
        public void PlaySync()
        {
            Play();
            // Polls every 20 ms and raises PulsingDuringBlockingMethods on each pass. The loop
            // ends once the graph leaves Playing, for example after Pause.
            while (graph != null && graph.State == PlayState.Playing)
            {
                System.Threading.Thread.Sleep(20);
                PulsingDuringBlockingMethods?.Invoke(this, EventArgs.Empty);
            }
        }

        public void PlayWithCurrentStartAndDuration()
        {
            Play(state.PlayStartPosmSec, state.PlayDurationmSec);
        }

        /// <summary>
        /// Builds the player of the selected source on the sound card and runs it from the start
        /// position for the duration (0 = to the end).
        /// </summary>
        public void Play(int startPosmSec, int durationmSec)
        {
            state.PlayStartPosmSec = startPosmSec;
            state.PlayDurationmSec = durationmSec;
            // A graph is built only when none exists; an existing one keeps the source and
            // settings it was built with.
            if (graph == null)
            {
                graph = CreateGraph();
                graph.Presenting += Graph_Presenting;
            }
            graph.Run(startPosmSec, durationmSec);
            // Set after Run, so if building or running throws, the play state stays as it was and
            // no event is sent.
            SetPlayState(PlayState.Playing);
        }

        public void Pause()
        {
            if (graph != null)
            {
                graph.Pause();
            }
            // The state becomes Paused even when no graph exists.
            SetPlayState(PlayState.Paused);
        }

        public void Stop(bool clearGraphs = false)
        {
            if (graph != null)
            {
                graph.Stop();
                // Without clearGraphs the graph is only stopped and kept, and the next Play reuses
                // it. With clearGraphs the handler is removed before disposing, so the old graph
                // can no longer raise Presenting on this control.
                if (clearGraphs)
                {
                    graph.Presenting -= Graph_Presenting;
                    graph.Dispose();
                    graph = null;
                }
            }
            SetPlayState(PlayState.Stopped);
        }

        public void Dispose()
        {
            Stop(true);
        }

        private IAudPlayerGraph CreateGraph()
        {
            DSDevice renderer = FindRenderer();
            var mixerPreferences = new MixerControl.MixerPreferences { ControlUnusedMixerLines = ControlMixer };
            switch (state.SoundSourceSelection)
            {
                case SoundSource.AudioCD:
                    // The graph gets the stored track index plus one, so index 0 is passed as 1.
                    return new CdPlayerGraph(state.CdDrive, state.CdTrackIndex + 1, renderer, mixerPreferences, state.PlayToEndOfStream);
                case SoundSource.File:
                    return new FilePlayerGraph(state.FileSelection, renderer, mixerPreferences, state.PlayToEndOfStream, state.RepeatPlaying,
                        state.EqualizerOn, state.EqualizerFrequencies, state.EqualizerValues_dB, equalizerBandpass, MixA, MixB, state.SamplerateRequest);
                default:
                    // Any other source throws before a graph exists, so graph stays null and Play
                    // fails without changing the play state.
                    throw new NotSupportedException("The sound control plays files and audio CDs, not " + state.SoundSourceSelection);
            }
        }

        /// <summary>The sound card of this control, else (when allowed) the system default one.</summary>
        private DSDevice FindRenderer()
        {
            List<DSDevice> devices = DSDev.EnumerateRenderDevices();
            // A card matches by device name or by description, so SoundDevice may hold either.
            DSDevice device = devices.Find(d => d.DeviceName == SoundDevice || d.DeviceDescription == SoundDevice);
            if (device == null && AllowDefaultSoundCard)
            {
                string defaultCard = DSDevice.GetSystemDefaultSoundCard();
                device = devices.Find(d => d.DeviceName == defaultCard || d.DeviceDescription == defaultCard);
            }
            if (device == null)
            {
                // DeviceLost is raised before the exception, so listeners hear of the lost card
                // even when the caller catches the error.
                DeviceLost?.Invoke(this, EventArgs.Empty);
                throw new NoHardwareException(SoundDevice);
            }
            return device;
        }

        private void Graph_Presenting(object sender, EventArgs<bool> e)
        {
            Presenting?.Invoke(this, e);
            // A false value means the graph stopped presenting. Only with PlayToEndOfStream on
            // does that count as the end: the state goes to Stopped and PlayingAutoStopped
            // follows, while the graph is kept for the next Play.
            if (!e.Value && state.PlayToEndOfStream)
            {
                SetPlayState(PlayState.Stopped);
                PlayingAutoStopped?.Invoke(this, EventArgs.Empty);
            }
        }

        private void SetPlayState(PlayState playState)
        {
            // A repeated state sends nothing, so Stop on a control that is already stopped is
            // silent.
            if (state.PlayState == playState)
            {
                return;
            }
            state.PlayState = playState;
            // Playing maps to Run, Paused to Pause, and any other state to Stop.
            var measurementState = playState == PlayState.Playing ? MeasurementState.Run
                : playState == PlayState.Paused ? MeasurementState.Pause : MeasurementState.Stop;
            PlayStateChanged?.Invoke(this, new EventArgs<MeasurementState>(measurementState));
        }

        public event EventHandler<EventArgs<bool>> CdIsPresentChanged;
        public event EventHandler DeviceLost;
        public event EventHandler PlayingAutoStopped;
        public event EventHandler<EventArgs<bool>> Presenting;
        public event EventHandler<EventArgs<MeasurementState>> PlayStateChanged;
        public event EventHandler<EventArgs<TimeSpan>> RemainingTimeChanged;
        public event EventHandler<EventArgs<TimeSpan>> TimePositionChanged;
        public event EventHandler<WarningEventArgs> Warning;
    }
}
