/*
 * Plays sound through a simulation filter (the ciADWrapper) and records it, to a headphone or
 * speaker renderer, and feeds live FFT and VU data back to the user interface. Each sound source
 * gets its own graph: a file or video player, a CD player, a live microphone player, a recorder,
 * or a player for the recording. A talk-over graph is added where a microphone exists. Most
 * setters store a value and call SetupGraphs, which rebuilds at once only for the Recorded source.
 * For other sources the rebuild waits until Play calls SetupGraphsForReal, which pushes
 * attenuation, calibration, compensation, volume, microphone level and mixer gains into the new
 * graphs. Three thread-pool timers run beside the caller's thread: FFT, VU and CD polling. Dispose
 * sets the disposed flag under filterLock, which the FFT and VU callbacks also take before they
 * read the filter.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;

using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Data.StateStore;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using WarningEventArgs = BriteMex.Plugin.Shared.Vsm.Types.WarningEventArgs;

namespace BriteMex.Plugin.Vsm.Logic.SoundControl
{
	//-------------------------
	#region VsmSoundControl
	//-------------------------
	public class VsmSoundControl : SoundControlBase, IDisposable
	{
		//-------------------------
		#region Instance data
		//-------------------------
		private bool disposed;
		/// <summary>
		/// While true, SetCalibrationOffset and SetOutputCompensationHls both push zero volumes
		/// instead of the stored offsets and compensation.
		/// </summary>
		private bool calibrating;

		/// <summary>
		/// Applied by SetOutputCompensationHls, and only in RealtimeImpairmentTransformation mode
		/// when not calibrating, to each ear picked by simulationEarSelection.
		/// </summary>
		private double outputCompensationHls = 0.0;

		/// <summary>
		/// Span of the microphone level scale: an external level of 0..1 maps linearly onto -50..0
		/// dB before conversion to a linear gain.
		/// </summary>
		const double microphoneLevelDbRange = 50.0; // dB

		/// <summary>
		/// Each CheckAudioCdSetup failure passes its own id to GiveWarning, so a Warning listener
		/// can tell the three cases apart.
		/// </summary>
		private static readonly Guid noCdDriveSelectedWarning = new Guid("ba4d1e6c-f8b6-4daa-96f2-8fd9f6373bb3");
		private static readonly Guid noAudioCdInDriveWarning = new Guid("91ef06ce-d107-4736-90da-dcc8e3196c53");
		private static readonly Guid trackNotExistOrNotAudioWarning = new Guid("ebbc59a1-f4ce-4a03-be46-fc7692ba82f9");

		/// <summary>
		/// Stored offsets for each output, filled ear by ear through the public
		/// SetCalibrationOffset; currentCalibrationOffset is picked from them, or zeroed while
		/// calibrating.
		/// </summary>
		private Volume headphoneCalibrationOffset = new Volume();
		private Volume speakerCalibrationOffset = new Volume();
		private Volume currentCalibrationOffset = new Volume();
		/// <summary>
		/// Recomputed by SetOutputCompensationHls and pushed into the simulator graph whenever
		/// mode, ear selection, calibration or the compensation value changes.
		/// </summary>
		private Volume currentOutputCompensation = new Volume(0, 0);

		/// <summary>
		/// Delivery delay of the FFT and VU queues, in timer ticks: a sample is handed out only
		/// once the queue holds more than this many. The setters clamp values below 1 to 1.
		/// </summary>
		private int fftAdjust = 1;
		private int vuAdjust = 1;

		/// <summary>
		/// Mirrored into all three MixerPreferences objects by the ControlUnusedMixerLines setter,
		/// and copied into the per-output ones in the constructor.
		/// </summary>
		private bool controlUnusedMixerLines = false;
		/// <summary>
		/// Picked by SetInputAttenuation from the file or CD value for those sources; 0.0 for any
		/// other source.
		/// </summary>
		private double currentInputAttenuation;
		private double inputAttenuationCd;
		private double inputAttenuationFile;
		/// <summary>
		/// Remaining time captured by Pause while recording; assigned to the new recorder's
		/// RemainingTime when the recorder graph is rebuilt. It starts as TimeSpan.Zero.
		/// </summary>
		private TimeSpan recordingLength;
		/// <summary>
		/// Kept so the SimulationEarSelection setter can resend them to the filter for a new ear;
		/// null until SetAudiogram or SetInstrumentSettings is called.
		/// </summary>
		private SimulatorAudiogram audiogram;
		private InstrumentSettings settings;
		/// <summary>
		/// Passed to the filter's EnableSimulation both by its setter and on every
		/// SetupGraphsForReal.
		/// </summary>
		private bool simulationEnable;
		/// <summary>
		/// Effective value after the debug overrides in the SimulatedFft setter; it decides whether
		/// UpdateFft offsets FFT curves by the filter's output boost.
		/// </summary>
		private bool simulatedFft;
		/// <summary>
		/// Set through the ForceMono property, which also forwards the value to the filter.
		/// </summary>
		private bool forceMono;
		private bool singleSpeaker;

		private const EarStates speakerChannel = EarStates.Left;

		/// <summary>
		/// Ear that simulation applies to; the setter accepts only Left, Right or Both, so None and
		/// LeftSpeaker are never stored here through it.
		/// </summary>
		private EarStates simulationEarSelection = EarStates.Both;

		/// <summary>
		/// Consumers of FFT and VU data, set from outside; when all are null, the timer callbacks
		/// skip reading the filter.
		/// </summary>
		private ISetLiveFftData liveFftInterface;
		private ISetVuData inputVuInterface;
		private ISetVuData outputVuInterface;
		/// <summary>
		/// fftQueue holds FftSpectra taken from fftPool, and the spectra return to the pool after
		/// delivery; vuQueue holds VuValues. The queues hold samples waiting out the fftAdjust or
		/// vuAdjust delay.
		/// </summary>
		private Queue fftQueue = new Queue();
		private Pool fftPool = new Pool();
		private Queue vuQueue = new Queue();
		/// <summary>
		/// Taken by UpdateFft and UpdateVu around every filter read, and by Dispose around setting
		/// disposed, so that no callback reads the filter once Dispose moves on to release it.
		/// </summary>
		private object filterLock = new object();

        /// <summary>
        /// Monitor held around every call into the FFT and VU interfaces, so an FFT delivery and a
        /// VU delivery never run at the same time.
        /// </summary>
        private object fftAndVuReentrant = new object();
        
        /// <summary>
        /// Decides the graph for the Recorded source: Record builds a FileRecorderGraph on
        /// recordingFile, and Play builds a FilePlayerGraph on it.
        /// </summary>
        private RecordMode recordMode = RecordMode.Record;
		/// <summary>
		/// Per-output mixer settings; SetupGraphsForReal makes currentMixerPreferences the one for
		/// the selected output and hands it to every graph it builds.
		/// </summary>
		private MixerPreferences speakerMixerPreferences = new MixerPreferences();
		private MixerPreferences headphoneMixerPreferences = new MixerPreferences();
		private MixerPreferences currentMixerPreferences = new MixerPreferences();

        private OutputSelection outputSelector = OutputSelection.Headphone;
        private LiveDataSet liveFftData;
        /// <summary>
        /// Period of the FFT timer in milliseconds; StartFft does not start a timer when it is zero
        /// or negative.
        /// </summary>
        private int fftRate;
        private Timer fftTimer;
        /// <summary>
        /// The same instance stays for the object's whole life, because the constructor subscribes
        /// to its CurrentVolumeChanged event and the setter copies into it instead of replacing it.
        /// </summary>
        private Volume currentVolume = new Volume(-100, -100);
        /// <summary>
        /// Buffer length in milliseconds, kept in 5..1000 by the BufferTime setter, for the
        /// talk-over, live player and recorder graphs.
        /// </summary>
        private int bufferTime = 50;
        /// <summary>
        /// Both delays reach the filter only through SetBufferParameters at the start of
        /// SetupGraphsForReal.
        /// </summary>
        private int simulationDelay = 100;
		private int throughputDelay = 10;
		private VuData inputVuData;
        private VuData outputVuData;
        /// <summary>
        /// Period of the VU timer in milliseconds.
        /// </summary>
        private const int vuRate = 64;
        private Timer vuTimer;
        /// <summary>
        /// Flags swapped with Interlocked.Exchange: 1 while a delivery is in progress, so a timer
        /// tick that overlaps the previous one skips delivery instead of running it twice.
        /// </summary>
        private int fftReentrant;
        private int vuReentrant;
        /// <summary>
        /// Sent to the filter only when the SimulatorFullScale setter runs; until then the filter
        /// keeps whatever value it had.
        /// </summary>
        private double simulatorFullScale = 113;
        private IDebugValidation debugValidationConstants;
        private SoundSource soundSourceSelection = SoundSource.File;
        /// <summary>
        /// captureGraph points at whichever graph takes the microphone: the talk-over graph for the
        /// file, CD and playback sources, or the simulator graph itself for live audio and
        /// recording.
        /// </summary>
        private ITalkOverGraph talkOverGraph;
        private DirectShowTLB.IMultiChannelMixer multiChannelOutputMixer;
        private DSDevice speakerRenderer;
        private DSDevice headphoneRenderer;
        /// <summary>
        /// Either headphoneRenderer or speakerRenderer, picked on each SetupGraphsForReal from the
        /// output selection.
        /// </summary>
        private DSDevice currentRenderer;
        private DSDevice microphoneCapturer;
        /// <summary>
        /// Stored as a linear gain produced by ToInternalMicrophoneLevel; it starts at 0.0, which
        /// the MicrophoneLevel getter reports as 0.
        /// </summary>
        private double microphoneLevel;
        private string fileSelection;
		/// <summary>
		/// Zero-based index among the CD's audio tracks; CdTrackNo turns it into the track number
		/// the CD player graph needs.
		/// </summary>
		private int cdTrackIndex;
		/// <summary>
		/// Drive letter, with the value 0 meaning that no drive is selected.
		/// </summary>
		private char cdDriveSelection;
		private string recordingFile;
		private SimulationMode simulationMode = SimulationMode.NoSimulation;
		private bool repeatPlaying;
		private ISimulatorGraph simulatorGraph;
		private ICaptureGraph captureGraph;
		/// <summary>
		/// Taken from the simulator graph after a rebuild; while it is null, SetupMultiChannelMixer
		/// does nothing.
		/// </summary>
		private IMultiChannelMatrixMixer multiChannelMatrixMixer;
		private ciADWrapper ciADFilter;
		private AudioCD audioCD;
		private Timer audioCdSurveilanceTimer;
		/// <summary>
		/// Interlocked guard that makes a CD poll return at once while the previous poll is still
		/// running.
		/// </summary>
		private int insideCdIsPresentChanged = 0;
		/// <summary>
		/// Last CD state sent to listeners; OnCdIsPresentChanged updates it only while
		/// CdIsPresentChanged has a subscriber.
		/// </summary>
		private bool cdIsPresent;
        /// <summary>
        /// Recording stops in simulatorGraph_OneSecondEvent once the graph's RemainingTime reaches
        /// this value; the default is three minutes.
        /// </summary>
        private TimeSpan maxRecordingTime = new TimeSpan(0, 3, 0);
        /// <summary>
        /// Play state as set by Play, Stop and Pause. It can differ from the graph's own State: a
        /// graph muted for talk-over is not counted as paused by the user, and ClearGraphs leaves
        /// this field unchanged.
        /// </summary>
        private PlayState localPlayState = PlayState.Stopped;
		#endregion

		//-------------------------
		#region events
		//-------------------------
        public event PlayStateChangedEventHandler PlayStateChanged;
        public event BoolEventHandler TalkOverStateChanged;
        public event SimulationModeChangedEventHandler SimulationModeChanged;
        public event BoolEventHandler RepeatPlayingChanged;
        public event EventHandler DeviceLost;
        public event EventHandler PlayingAutoStopped;
        public event BoolEventHandler CdIsPresentChanged;
        public event TimeSpanChangedEventHandler RemainingTimeChanged;
        /// <summary>
        /// Raised through GiveWarning by the CD checks when they are not silent.
        /// </summary>
        public event WarningEventHandler Warning;
        #endregion


        //-------------------------
        #region Construction
        //-------------------------
        public VsmSoundControl(DeviceConfiguration deviceConfiguration, IDebugValidation debugValidationConstants, WarningEventHandler warningDelegate)
		{
			// The caller's handler is attached before anything else, so it receives any Warning
			// raised from here on.
			this.Warning += warningDelegate;
			OdsTrace.Instance.WriteVerbose("Constructing VsmSoundControl");

			this.microphoneCapturer = deviceConfiguration.MicrophoneDevice;
			this.speakerRenderer = deviceConfiguration.SpeakerDevice;
			this.headphoneRenderer = deviceConfiguration.HeadphoneDevice;

			// The filter is given a subfolder next to the executing assembly; SetupGraphsForReal
			// passes the filter to every simulator graph it builds.
			string assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			this.ciADFilter = new ciADWrapper(Path.Combine(assemblyFolder, "ciADDeliveries"));

			string tempFolder = Path.GetTempPath();
			// Default path in the temp folder; the RecordingFile setter can replace it.
			this.recordingFile = Path.Combine(tempFolder, "JALVETRORecording.wav");

			// Insert and remove notices from the CD object take the same route as the polling
			// timer, through OnCdIsPresentChanged.
			this.audioCD = new AudioCD();
			this.audioCD.CDInserted += new EventHandler(audioCD_CDInserted);
			this.audioCD.CDRemoved += new EventHandler(audioCD_CDRemoved);

			OdsTrace.Instance.WriteVerbose("VsmSoundControl Constructed Successfully");

            // Any change to currentVolume is pushed into the current graphs through SetVolume.
            currentVolume.CurrentVolumeChanged += new EventHandler<EventArgs<Volume>>(currentVolume_CurrentVolumeChanged);

            this.debugValidationConstants = debugValidationConstants;
			// The timer's due time is 0, so the first poll runs on a pool thread while this
			// constructor is still running; with no CdIsPresentChanged subscriber yet, that poll
			// changes nothing.
			this.StartAudioCdSurveilanceTimer();
			// Copies the default setting of false into both per-output preferences until the
			// ControlUnusedMixerLines setter is used.
			this.speakerMixerPreferences.ControlUnusedMixerLines = this.ControlUnusedMixerLines;
			this.headphoneMixerPreferences.ControlUnusedMixerLines = this.ControlUnusedMixerLines;
			// When the microphone and the renderer share a device, the microphone input line is
			// muted on that mixer to avoid feedback. A renderer that is not configured is
			// skipped.
			if (this.microphoneCapturer != null && this.speakerRenderer != null && String.Compare(this.microphoneCapturer.FriendlyName, this.speakerRenderer.FriendlyName, true) == 0)
			{
				this.speakerMixerPreferences.InputsToMute = new List<string>(new string[] {deviceConfiguration.MicrophonePin.FriendlyName});
			}
			if (this.microphoneCapturer != null && this.headphoneRenderer != null && String.Compare(this.microphoneCapturer.FriendlyName, this.headphoneRenderer.FriendlyName, true) == 0)
			{
				this.headphoneMixerPreferences.InputsToMute = new List<string>(new string[] {deviceConfiguration.MicrophonePin.FriendlyName});
			}
			// Goes through the setter so that SetSignalRouting sets the filter's mono mode for the
			// current output.
			this.SingleSpeaker = deviceConfiguration.SingleSpeaker;
		}

        #endregion


        //-------------------------
        #region Implementation of IDisposable
        //-------------------------
        public void Dispose()
		{
			if(disposed == false)
			{
				// Fence off audio CD surveilance.
				//
				// It is important that this call comes first in Dispose, because the surveilance thread calls OnCdIsPresentChanged
				// in turn inokes the CdIsPresentChanged event. It is a callback to the front end, and if the front end hasn't been
				// disposed or is in the process, we will get an exception.
				//
				this.StopAudioCdSurveilanceTimer();

				// Terminate and join FFT and VU threads
				//
				StopFft();
				// Both stop methods dispose their timers and clear the queues; a callback that has
				// already started can still be running after this.
				StopVu();
				// A callback still running reads ciADFilter under filterLock, so disposed is set
				// under it: later callbacks return before they reach ciADFilter once it is released.
				// Waiting for the callbacks instead could deadlock, as they Invoke on the UI thread.
				lock (this.filterLock)
				{
					disposed = true;
				}

				// dispose of audiograph
				this.ClearGraphs();
				// The filter is released only after disposed is set under the lock and the graphs
				// that were built on it are disposed.
				this.ciADFilter.Dispose();

				this.audioCD.Dispose();

				// The device objects come from the configuration; they are only dropped here, not
				// disposed.
				if(this.microphoneCapturer != null)
				{
					this.microphoneCapturer = null;
				}

				if(this.currentRenderer != null)
				{
					this.currentRenderer = null;
				}

				if(this.headphoneRenderer != null)
				{
					this.headphoneRenderer = null;
				}

				if(this.speakerRenderer != null)
				{
					this.speakerRenderer = null;
				}

				this.liveFftInterface = null;

				// Called only on the first Dispose; a second call skips the whole block.
				GC.SuppressFinalize(this);
			}
		}
		#endregion


        //-------------------------
        #region external interface
        //-------------------------
        //-------------------------
        #region Setup

		private void TestConsistency()
		{
			// Runs before ClearGraphs in SetupGraphsForReal, so a missing device throws and leaves
			// the existing graphs untouched.
			if (this.outputSelector == OutputSelection.Headphone && this.headphoneRenderer == null)
			{
				OdsTrace.Instance.WriteError("No Headphone Device Selected");
				throw new InformativeException(OdsResourceManager.Instance.GetString("strNoHeadphoneDeviceSelected"));
			}
			if (this.outputSelector == OutputSelection.Speakers && this.speakerRenderer == null)
			{
				OdsTrace.Instance.WriteError("No Speaker Device Selected");
				throw new InformativeException(OdsResourceManager.Instance.GetString("strNoSpeakerDeviceSelected"));
			}
		}
		/// <summary>
		/// Check availability of Audio CD before playing.
		/// 
		/// Audio CD informative messages: 
		/// 1. No CD drive selected
		///		"Vælg et CD drev i indstillingerne."
		///		(Select a CD drive among Settigs)
		/// 
		/// 2. No Audio CD in CD drive
		///		"Indsæt en Audio CD i drevet."
		///		(Insert an audio CD in the CD drive.)
		/// 
		/// 3. Track not exists / not audio track
		///		"Lydprøven findes ikke på den valgte Audio CD. Vælg en anden lydprøve eller en anden Audio CD."
		///		(The audio clip/measurement does not exist on the selected Audio CD. Select a different audio clip/measurement or another Audio CD.)
		/// 
		/// </summary>
		private bool CheckAudioCdSetup(bool silent)
		{
			// No CD drive selected
			if (this.cdDriveSelection == 0)
			{
				// Each failure below is logged even when silent; silent only suppresses the
				// Warning event. The method returns true only when a drive is set, a CD is ready
				// with audio tracks, and the index is valid.
				OdsTrace.Instance.WriteError("No CD drive selected when attempting to play");
				if (!silent)
				{
					GiveWarning(noCdDriveSelectedWarning, OdsResourceManager.Instance.GetString("strNoCdDriveSelected"));
				}
				return false;
			}

			// No Audio CD in CD drive
			if (!this.audioCD.IsCDReady())
			{
				OdsTrace.Instance.WriteVerbose("CD Drive not open, Open Drive");
				// Selects the drive again when the CD is not ready, and the next check tests
				// readiness once more.
				this.audioCD.SelectCDDrive(this.cdDriveSelection);
			}
			if (!this.audioCD.IsCDReady() || this.audioCD.GetNumAudioTracks() == 0) // This check assumes that the CD is an Audio CD
			{
				if(!this.audioCD.IsCDReady())
				{
					OdsTrace.Instance.WriteError("CD not opened when attempting to play");
				}
				else
				{
					OdsTrace.Instance.WriteError("CD contains no audio tracks when attempting to play");
				}
				if (!silent)
				{
					GiveWarning(noAudioCdInDriveWarning, OdsResourceManager.Instance.GetString("strNoAudioCdInDrive"));
				}
				return false;
			}

			// Track not exists / not audio track
            if(this.cdTrackIndex < 0 || this.cdTrackIndex >= this.audioCD.GetNumAudioTracks())
			{
				OdsTrace.Instance.WriteError("Selected track does not exist when attempting to play");
				if (!silent)
				{
					GiveWarning(trackNotExistOrNotAudioWarning, OdsResourceManager.Instance.GetString("strTrackNotExistOrnotAudio"));
				}
				return false;
			}
			return true;
		}

		private void SetupGraphs()
		{
			// Only the Recorded source is rebuilt at once; for the other sources Play calls
			// SetupGraphsForReal.
			if (soundSourceSelection != SoundSource.Recorded)
			{
				// A paused graph is dropped, so Play builds one with the changed setup instead of
				// resuming the old one.
				if (this.IsPausedByUser())
				{
					ClearGraphs();
				}
				return;
			}

			SetupGraphsForReal();
		}

		private void SetupGraphsForReal()
		{
			// Validation comes before ClearGraphs, so a rejected setup keeps the old graphs.
			this.TestConsistency();

			ClearGraphs();

			// Cleared here and set again only when a simulator graph is built, so
			// SetupMultiChannelMixer never works on a mixer from a disposed graph.
			multiChannelMatrixMixer = null;
			try
			{
				// ciADFilter need to know the buffer size to prepare its internals
				ciADFilter.SetBufferParameters(simulationDelay, throughputDelay);

				ciADFilter.EnableSimulation(simulationEnable);

				// Any selection other than Headphone uses the speaker renderer and preferences.
				if(OutputSelector == OutputSelection.Headphone)
				{
					currentRenderer = headphoneRenderer;
					currentMixerPreferences = headphoneMixerPreferences;
				}
				else
				{
					currentRenderer = speakerRenderer;
					currentMixerPreferences = speakerMixerPreferences;
				}
				// Sets mono from singleSpeaker and the output. The LiveAudio and recording
				// branches below then force mono on afterwards.
				SetSignalRouting();

                switch(this.soundSourceSelection)
                {
                    case SoundSource.File	:
                        OdsTrace.Instance.WriteVerbose("Setup Filter for SoundFile");
                        // With no file selected, no simulator graph is built and Play throws its
                        // no-valid-sound message; a talk-over graph can still be built.
                        if(fileSelection != null)
                        {
                            string extension = Path.GetExtension(fileSelection);
                            // The extension test ignores case, so "clip.AVI" and "clip.mpg" both
                            // go to the video graph and anything else to the file graph.
                            if(String.Compare(extension, ".avi", true) == 0 || String.Compare(extension, ".mpg", true) == 0)
                            {
                                OdsTrace.Instance.WriteVerbose($"Setup Filter for Video File = {fileSelection}");
                                simulatorGraph = new VideoPlayerGraph(ciADFilter, fileSelection, currentRenderer, currentMixerPreferences);
                                OdsTrace.Instance.WriteVerbose("Setup Filter Succeeded");
                            }
                            else
                            {
                                OdsTrace.Instance.WriteVerbose($"Setup Filter for Sound File = {fileSelection}");
                                simulatorGraph = new FilePlayerGraph(ciADFilter, fileSelection, currentRenderer, currentMixerPreferences);
                                OdsTrace.Instance.WriteVerbose("Setup Filter Succeeded");
                            }
                        }
                        else
                        {
                            OdsTrace.Instance.WriteVerbose("No Sound file selected");
                        }

                        if(this.microphoneCapturer != null)
                        {
                            OdsTrace.Instance.WriteVerbose("Setup TalkOverGraph");
                            this.talkOverGraph = new TalkOverGraph(this.microphoneCapturer, this.currentRenderer, this.bufferTime, this.currentMixerPreferences);
                            this.captureGraph = this.talkOverGraph;
                            OdsTrace.Instance.WriteVerbose("Setup TalkOverGraph Succeeded");
                        }
                        break;

                    case SoundSource.AudioCD:
                        OdsTrace.Instance.WriteVerbose("Setup Filter for Audio CD");
                        // When the silent CD check fails, no CD graph is built, but the talk-over
                        // graph still is; Play then runs the check again with warnings.
                        if(this.cdDriveSelection != 0)
                        {
                            if(this.CheckAudioCdSetup(true))
                            {
                                OdsTrace.Instance.WriteVerbose($"Creating CD Player Graph. Drive = {this.cdDriveSelection}, TrackNo = {this.CdTrackNo(this.cdTrackIndex)}");
                                this.simulatorGraph = new CdPlayerGraph(this.ciADFilter, this.cdDriveSelection, this.CdTrackNo(this.cdTrackIndex), this.currentRenderer, this.currentMixerPreferences);
                                OdsTrace.Instance.WriteVerbose("Creating CD Player Graph Created Successfully");
                            }
						
                            if(this.microphoneCapturer != null)
                            {
                                OdsTrace.Instance.WriteVerbose("Setup TalkOverGraph");
                                this.talkOverGraph = new TalkOverGraph(this.microphoneCapturer, this.currentRenderer, this.bufferTime, this.currentMixerPreferences);
                                this.captureGraph = this.talkOverGraph;
                                OdsTrace.Instance.WriteVerbose("Setup TalkOverGraph Succeeded");
                            }
                        }
                        else
                        {
                            OdsTrace.Instance.WriteVerbose("No CD Drive Selected");
                        }
                        break;

                    case SoundSource.LiveAudio:
                        if(this.microphoneCapturer != null)
                        {
                            // Live microphone input is forced to mono on the filter before the
                            // graph is built.
                            this.ForceMono = true;
                            OdsTrace.Instance.WriteVerbose("Setup Filter for live simulation");
                            this.simulatorGraph = new LivePlayerGraph(this.ciADFilter, this.microphoneCapturer, this.currentRenderer, this.bufferTime, this.currentMixerPreferences);
                            // The live player graph is also the capture graph, so the microphone
                            // level applies to it.
                            this.captureGraph = (ICaptureGraph)this.simulatorGraph;
                            OdsTrace.Instance.WriteVerbose("Setup Filter for live simulation Succeeded");
                        }
                        break;

                    case SoundSource.Recorded:
                        if(this.recordMode == RecordMode.Play)
                        {
                            OdsTrace.Instance.WriteVerbose("Setup Filter for SoundFile (play recording)");
                            // Without a recording the method returns here with no graphs, skipping
                            // the level setup, the event wiring and the mixer setup below.
                            if(!FileRecorderGraph.RecordingExists(this.recordingFile))
                            {
                                return;
                            }
                            this.simulatorGraph = new FilePlayerGraph(this.ciADFilter, this.recordingFile, this.currentRenderer, this.currentMixerPreferences);
                            OdsTrace.Instance.WriteVerbose("Setup Filter for SoundFile (play recording) Succeeded");
						
                            if(microphoneCapturer != null)
                            {
                                OdsTrace.Instance.WriteVerbose("Setup TalkOverGraph");
                                this.talkOverGraph = new TalkOverGraph(this.microphoneCapturer, this.currentRenderer, this.bufferTime, this.currentMixerPreferences);
                                this.captureGraph = this.talkOverGraph;
                                OdsTrace.Instance.WriteVerbose("Setup TalkOverGraph Succeeded");
                            }
                        }
                        else
                        {
                            if(this.microphoneCapturer != null)
                            {
                                this.ForceMono = true;
                                OdsTrace.Instance.WriteVerbose("Setup Filter for Recording");
                                this.simulatorGraph = new FileRecorderGraph(this.ciADFilter, this.microphoneCapturer, this.recordingFile, this.bufferTime);
                                ((FileRecorderGraph)this.simulatorGraph).RemainingTime = this.recordingLength;
                                this.captureGraph = (ICaptureGraph)this.simulatorGraph;
                                OdsTrace.Instance.WriteVerbose("Setup Filter for Recording Succeeded");
                            }
                        }
                        break;

                    default			:
                        OdsTrace.Instance.WriteError($"SoundSourceSelection : {(int)this.soundSourceSelection}( = {this.soundSourceSelection.ToString()}) not supported");
                        // Thrown inside the try, so it leaves through the catch below as it is.
                        throw new System.NotSupportedException(OdsResourceManager.Instance.GetString("strSoundSourceSelectionNotSupported"));
                }

                // These calls push their values into the graphs just built; they must follow graph
                // creation, as before it they only update fields.
                this.SetInputAttenuation();
                this.SetCalibrationOffset();
                this.SetOutputCompensationHls();
                this.SetVolume();

                // The event subscriptions are made only on fresh graphs, so each graph has exactly
                // one handler of each kind.
                if(this.simulatorGraph != null)
                {
                    this.simulatorGraph.PlayingStopped += new EventHandler(this.simulatorGraph_PlayingStopped);

                    this.simulatorGraph.DeviceLost += new EventHandler(DeviceLostHandler);

                    this.simulatorGraph.OneSecondEvent += new EventHandler(this.simulatorGraph_OneSecondEvent);
                }

                if(this.talkOverGraph != null)
                {
                    this.talkOverGraph.DeviceLost += new EventHandler(DeviceLostHandler);
                }

                if(this.captureGraph != null)
                {
                    // Applies the stored linear microphone gain to the new capture graph.
                    this.captureGraph.MixerLevel = this.microphoneLevel;
                }

                // Every source except Recorded must deliver 44100 Hz, 2-channel, 16-bit audio; any
                // other format throws with the offending value in the message.
                if(this.simulatorGraph != null && this.soundSourceSelection != SoundSource.Recorded)
                {
                    if(this.simulatorGraph.WaveFormat.SamplesPerSecond != 44100)
                        throw new InformativeException(String.Format(OdsResourceManager.Instance.GetString("strInvalidSampleRate"), this.simulatorGraph.WaveFormat.SamplesPerSecond));

                    if(this.simulatorGraph.WaveFormat.NoOfChannels != 2)
                        throw new InformativeException(String.Format(OdsResourceManager.Instance.GetString("strInvalidNoOfChannels"), this.simulatorGraph.WaveFormat.NoOfChannels));

                    if(this.simulatorGraph.WaveFormat.BitsPerSample != 16)
                        throw new InformativeException(String.Format(OdsResourceManager.Instance.GetString("strInvalidNoOfBitsPerSample"), this.simulatorGraph.WaveFormat.BitsPerSample));
                }

                if(this.simulatorGraph != null)
                {
                    // The mixer gains depend on the mode, the ear and the single-speaker routing,
                    // so they are set again for each new graph.
                    this.multiChannelMatrixMixer = this.simulatorGraph.GetMultiChannelMatrixMixer();
                    this.SetupMultiChannelMixer(this.simulationMode);
                }
            }
            catch(Exception e)
            {
                string message = String.Empty;
                // These four exception types become an InformativeException with the inner
                // exception kept; every other exception propagates unchanged.
                if(e is System.IO.FileNotFoundException || e is BriteMex.SoundUtility.LicenseException || e is SoundFormatException || e is BriteMex.SoundUtility.NoHardwareException)
                {
                    if(e is System.IO.FileNotFoundException)
                    {
                        // For a missing file the message is built from a resource format with the
                        // exception's message and the file name, and inner details are appended
                        // when present.
                        message = String.Format(OdsResourceManager.Instance.GetString("strFileNotFoundMessage"), e.Message, ((System.IO.FileNotFoundException)e).FileName);
                        if(e.InnerException != null && e.InnerException.Message != null)
                        {
                            message = message + "\n\nDetails: " + e.InnerException.Message;
                        }
                    }
                    else
                    {
                        message = e.Message;
                    }
                    throw new InformativeException(message, e.InnerException);
                }
                throw e;
            }
		}


		public void ClearGraphs()
		{
			// Listeners hear Stopped before a running or paused graph is disposed, and talk-over
			// off if it was active; localPlayState is left unchanged.
			if ( this.simulatorGraph != null && this.simulatorGraph.State != PlayState.Stopped	&& this.PlayStateChanged != null)
			{
				PlayStateChanged(this, new PlayStateEventArgs(PlayState.Stopped));
			}
			if (this.talkOverGraph != null && this.talkOverGraph.GetTalkOver() == true && this.TalkOverStateChanged != null)
			{
				this.TalkOverStateChanged(this, new BoolEventArgs(false));
			}
			// captureGraph only aliases one of the two graphs below, so it is dropped without its
			// own dispose.
			this.captureGraph = null;

			if(this.simulatorGraph != null)
			{
				this.simulatorGraph.Dispose();
				this.simulatorGraph = null;
			}
            if(this.talkOverGraph != null)
			{
                this.talkOverGraph.Dispose();
				this.talkOverGraph = null;
			}
			if (this.multiChannelOutputMixer != null)
			{
				this.multiChannelOutputMixer = null;
			}
        }
		
		public void ChangeSetup(SoundSource soundSource, OutputSelection outputSelector, string fileSelection, int cdTrackIndex)
		{
			// A recording left over from the Recorded source is cleaned up before the switch.
			if (this.soundSourceSelection == SoundSource.Recorded)
			{
				FileRecorderGraph.CleanUp(this.recordingFile);
			}
			this.soundSourceSelection = soundSource;
			this.outputSelector = outputSelector;
			this.fileSelection = fileSelection;
			this.cdTrackIndex = cdTrackIndex;

			// Unlike the single-field setters, this method does not roll back on failure; the new
			// values stay stored.
			try
			{
				this.SetupGraphs();
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Example: with data track 1 and audio tracks 2 and 3, GetCDContent lists only the audio
		/// tracks, so index 0 maps to track 2 and index 1 to track 3.
		/// </summary>
		private int CdTrackNo(int cdTrackIndex)
		{
			// Map cdTrackIndex to true track no.
			ICdContent cdContent = this.GetCDContent();
			if (cdContent == null || cdContent.TrackCount == 0)
			{	// Should never occur as no audio CD must be selectable when this function is being called.
				// Returns 0 when the CD has no readable content or no audio tracks.
				return 0;
			}
			// An index past the last audio track falls back to index 0.
			if (cdTrackIndex >= cdContent.TrackCount)
			{	// According to original VSM implementation bad trackIndex will default to 0 rather than
				// return a bad track no.
				cdTrackIndex = 0;
			}
			return cdContent[cdTrackIndex].TrackIndex;
		}

		public void SoundSourceSelection(SoundSource soundSource)
		{
			// The previous source is restored if setup throws, and the old recording is cleaned up
			// only after the switch has succeeded.
			bool wasRecord = (this.soundSourceSelection == SoundSource.Recorded);
			SoundSource soundSourceSelectionOld = this.soundSourceSelection;
			this.soundSourceSelection = soundSource;
			try
			{
				this.SetupGraphs();
			}
			catch
			{
				this.soundSourceSelection = soundSourceSelectionOld;
				throw;
			}
			if (wasRecord)
			{
				FileRecorderGraph.CleanUp(this.recordingFile);
			}
		}

        public OutputSelection OutputSelector
        {
            set
            {
                // The old selection is restored if setup throws.
                OutputSelection oldValue = this.outputSelector;
                this.outputSelector = value;
                try
                {
                    this.SetupGraphs();
                }
                catch
                {
                    this.outputSelector = oldValue;
                    throw;
                }
                // For sources other than Recorded, SetupGraphs does not reroute, so the mono
                // setting for the new output is applied here.
                this.SetSignalRouting();
            }
            get
            {
                return this.outputSelector;
            }
        }

		public string FileSelection 
		{
			set
			{
				// On failure the old file is restored and set up again, any error from that
				// attempt is ignored, and the first exception is rethrown.
				string fileSelectionOld = this.fileSelection;
				this.fileSelection = value;
				try
				{
					this.SetupGraphs();
				}
				catch (Exception e)
				{
					this.fileSelection = fileSelectionOld;
					try
					{
						this.SetupGraphs();
					}
					catch
					{
					}
					throw e;
				}
			}
			get
			{
				return this.fileSelection;
			}
		}

		public bool Calibrating
		{
			set
			{
				// Both the offset and the compensation are forced to zero while calibrating and
				// restored afterwards.
				this.calibrating = value;
				this.SetCalibrationOffset();
				this.SetOutputCompensationHls();
			}
			get
			{
				return this.calibrating;
			}
		}

		private void SetCalibrationOffset()
		{
			// Calibration mode comes first and sets zero; otherwise the offset for the current
			// output is used. An unknown output throws.
			if (this.calibrating)
			{
				this.currentCalibrationOffset = new Volume(0,0);
			}
			else if (this.outputSelector == OutputSelection.Headphone)
			{
				this.currentCalibrationOffset = this.headphoneCalibrationOffset;
			}
			else if (this.outputSelector == OutputSelection.Speakers)
			{
				this.currentCalibrationOffset = this.speakerCalibrationOffset;
			}
			else
			{
				throw new ArgumentOutOfRangeException();
			}

			// Pushed to both graphs so that talk-over speech is calibrated the same way as the
			// simulation signal.
			if (this.simulatorGraph != null )
			{
				this.simulatorGraph.CalibrationOffset = this.currentCalibrationOffset;
			}
            if(this.talkOverGraph != null)
			{
                this.talkOverGraph.CalibrationOffset = this.currentCalibrationOffset;
			}
		}
		/// <summary>
		/// Stores the offset for one ear of one output; it reaches the graphs only when that output
		/// is currently selected, or later on a switch or rebuild.
		/// </summary>
		public void SetCalibrationOffset(OutputSelection outputSelection, EarStates earState, double offset)
		{
			if (outputSelection == OutputSelection.Headphone)
			{
				this.headphoneCalibrationOffset[earState] = offset;
			}
			else if (outputSelection == OutputSelection.Speakers)
			{
				this.speakerCalibrationOffset[earState] = offset;
			}
			else
			{
				throw new ArgumentOutOfRangeException();
			}

			if (this.outputSelector == outputSelection)
			{
				this.SetCalibrationOffset();
			}
		}

		private void SetOutputCompensationHls()
		{
			// Zero whenever calibrating or when not in RealtimeImpairmentTransformation mode.
			if (this.calibrating || this.simulationMode != SimulationMode.RealtimeImpairmentTransformation)
			{
				this.currentOutputCompensation = new Volume(0,0);
			}
			else
			{
				// Example: with a compensation of 10 and ear Left, left becomes 10 and right 0;
				// with ear Both, both become 10.
				this.currentOutputCompensation.LeftVolume  = (this.simulationMode == SimulationMode.RealtimeImpairmentTransformation && (this.simulationEarSelection == EarStates.Left || this.simulationEarSelection == EarStates.Both)) ? outputCompensationHls : 0.0;
				this.currentOutputCompensation.RightVolume = (this.simulationMode == SimulationMode.RealtimeImpairmentTransformation && (this.simulationEarSelection == EarStates.Right || this.simulationEarSelection == EarStates.Both)) ? outputCompensationHls : 0.0;
			}
			if (this.simulatorGraph != null)
			{
				this.simulatorGraph.OutputCompensation = currentOutputCompensation;
			}
		}

		public double OutputCompensationHls
		{
			set
			{
				this.outputCompensationHls = value;
				this.SetOutputCompensationHls();
			}
			get
			{
                return this.outputCompensationHls;
			}
		}

		private void SetVolume()
		{
			// Called after each rebuild and on every CurrentVolumeChanged event.
			if (this.simulatorGraph != null)
			{
				this.simulatorGraph.CurrentVolume = this.currentVolume;
			}
            if(this.talkOverGraph != null)
			{
                this.talkOverGraph.CurrentVolume = this.currentVolume;
			}
		}

		public Volume CurrentVolume
		{
			set
			{
				// Copies into the existing instance instead of replacing it, so the change
				// subscription made in the constructor stays attached.
				this.currentVolume.Initialize(value);
			}
			get
			{
				return this.currentVolume;
			}
		}

		//-------------------------
		#region Applicationsettings
		//-------------------------

		private double ToInternalMicrophoneLevel(double externalLevel)
		{
			// Clamps to 0..1, maps to -50..0 dB and converts to amplitude. Example: 0.5 gives -25
			// dB, which is 10^(-1.25), about 0.056; 1 gives 1.0; 0 gives about 0.0032.
			externalLevel = externalLevel > 1.0 ? 1.0 : externalLevel < 0.0 ? 0.0 : externalLevel;
			double levelInDecibel = -microphoneLevelDbRange + microphoneLevelDbRange * externalLevel;

			return Math.Pow(10, levelInDecibel/20);
		}
		private double ToExternalMicrophoneLevel(double internalLevel)
		{
			// The inverse of ToInternalMicrophoneLevel. Log10(0) is negative infinity, so the
			// starting internal level of 0 clamps to 0, and gains above 1 clamp to 1.
			double externalLevel = (20.0 * Math.Log10(internalLevel) + microphoneLevelDbRange) / microphoneLevelDbRange;
			return externalLevel > 1.0 ? 1.0 : externalLevel < 0.0 ? 0.0 : externalLevel;
		}
        public double MicrophoneLevel
        {
            get
            {
                return ToExternalMicrophoneLevel(this.microphoneLevel);
            }
            set
            {
                // Reaches the capture graph at once if one exists; otherwise it is applied on the
                // next rebuild.
                this.microphoneLevel = ToInternalMicrophoneLevel(value);
                if(this.captureGraph != null)
                {
                    this.captureGraph.MixerLevel = this.microphoneLevel;
                }
            }
        }
        public bool ControlUnusedMixerLines
        {
            set
            {
                this.controlUnusedMixerLines = value;
                this.speakerMixerPreferences.ControlUnusedMixerLines = this.controlUnusedMixerLines;
                this.headphoneMixerPreferences.ControlUnusedMixerLines = this.controlUnusedMixerLines;
                // currentMixerPreferences is a separate object until the first SetupGraphsForReal,
                // so it is updated too.
                this.currentMixerPreferences.ControlUnusedMixerLines = this.controlUnusedMixerLines;
            }
            get
            {
                return this.controlUnusedMixerLines;
            }
        }

		public int BufferTime 
		{
			set
			{
				// The range 5..1000 is inclusive; out-of-range values throw and keep the old
				// value. In range, the value is stored before SetupGraphs runs, so it stays even
				// if setup throws.
				if (value >= 5  && value <= 1000 )
				{
					this.bufferTime = value;
					this.SetupGraphs();
				}
				else
				{
					OdsTrace.Instance.WriteError($"Buffer time out of range. Value = {value}");
					throw new ArgumentOutOfRangeException(OdsResourceManager.Instance.GetString("StrBuffertime"));
				}
			}
			get
			{
				return this.bufferTime;
			}
		}

		public int SimulationDelay 
		{
			set
			{
				// No range check; the delay reaches the filter only through SetupGraphsForReal.
				this.simulationDelay = value;
				// full re-initialization is maybe superfluos, but it is at least safe
				this.SetupGraphs();
			}
			get
			{
				return this.simulationDelay;
			}
		}

		public int ThroughputDelay
		{
			set
			{
				this.throughputDelay = value;
				// full re-initialization is maybe superfluos, but it is at least safe
				this.SetupGraphs();
			}
			get
			{
				return this.throughputDelay;
			}
		}

		public int FftAdjust
		{
			set
			{
				// Clamps to at least 1, so a queued sample always waits at least one extra tick
				// before delivery.
				if (value < 1)
				{
					value = 1;
				}
				this.fftAdjust = value;
			}
			get
			{
				return this.fftAdjust;
			}
		}

		public int VuAdjust 
		{
			set
			{
				if (value < 1)
				{
					value = 1;
				}
				this.vuAdjust = value;
			}
			get
			{
				return this.vuAdjust;
			}
		}

		public double SimulatorFullScale
		{
			set
			{
				// Stored and sent to the filter at once.
				this.simulatorFullScale = value;
				ciADFilter.SetFullScale(simulatorFullScale);
			}
			get
			{
				return this.simulatorFullScale;
			}
		}


		public double HearinglossAdaptation
		{
			set
			{
				// Pass-through: no local copy is kept, so the getter reads back whatever the
				// filter reports.
				ciADFilter.HearingLossAdaptation = value;
			}
			get
			{
				return ciADFilter.HearingLossAdaptation;
			}
		}
		#endregion

		private void SetInputAttenuation()
		{
			// File and CD sources use their own stored attenuation; live audio and recording get
			// 0.0.
			switch(this.soundSourceSelection)
			{
                case SoundSource.File:
				    this.currentInputAttenuation = this.inputAttenuationFile;
				    break;
                case SoundSource.AudioCD:
				    this.currentInputAttenuation = this.inputAttenuationCd;
				    break;
                default:
				    this.currentInputAttenuation = 0.0;
				    break;
			}

			if (this.simulatorGraph != null)
			{
				this.simulatorGraph.InputAttenuation = this.currentInputAttenuation;
			}
		}

		public double InputAttenuationCd
		{
			set
			{
				// Only stored; it takes effect on the next SetupGraphsForReal, which calls
				// SetInputAttenuation.
				this.inputAttenuationCd = value;
			}
			get
			{
				return this.inputAttenuationCd;
			}
		}

		public double InputAttenuationFile 
		{
			set
			{
				this.inputAttenuationFile = value;
			}
			get
			{
				return this.inputAttenuationFile;
			}
		}
		#endregion
		

		//-------------------------
		#region Simulation control interface
		//-------------------------

		public void Play()
		{
			// A graph the user paused resumes where it stopped; a setup change while paused has
			// already dropped it (SetupGraphs). The recorder is rebuilt from recordingLength.
			if (!this.IsPausedByUser()
				|| (this.soundSourceSelection == SoundSource.Recorded && this.recordMode == RecordMode.Record))
			{
				this.SetupGraphsForReal();
			}
			OdsTrace.Instance.WriteVerbose("Entered Play");

			// SetupGraphsForReal returns with no graph when the recording is missing; this turns
			// that case into an informative error.
			if (this.soundSourceSelection == SoundSource.Recorded && recordMode == RecordMode.Play && !this.RecordingExists)
			{
				throw new InformativeException(OdsResourceManager.Instance.GetString("strNoSoundRecorded"));
			}
			if (this.soundSourceSelection == SoundSource.AudioCD)
			{
				// A failed CD check warns listeners and returns without throwing or starting
				// playback.
				if (!CheckAudioCdSetup(false))
				{
					return;
				}

				// When the silent check in SetupGraphsForReal left no CD graph, SetupGraphs is
				// tried once more, and the method throws if the graph is still missing.
				if (this.simulatorGraph == null)
				{
					OdsTrace.Instance.WriteVerbose("In Play SimulatorGraph not setup");
					this.SetupGraphs();
					if (this.simulatorGraph == null)
					{
						OdsTrace.Instance.WriteError("Unknown error occurred Unable to play create CdPlayerGraph.");
						throw new InformativeException(OdsResourceManager.Instance.GetString("strUnknownCdPlayerError"));
					}
				}
			}

			// Live audio and recording both need a microphone; the file and CD sources can play
			// without one.
			if (this.microphoneCapturer == null)
			{
				if (this.soundSourceSelection == SoundSource.LiveAudio ||
					this.soundSourceSelection == SoundSource.Recorded)
				{
					throw new InformativeException(OdsResourceManager.Instance.GetString("strMicrophoneUndefined"));
				}
			}
			if (this.simulatorGraph == null)
			{
				throw new InformativeException(OdsResourceManager.Instance.GetString("strUnableToPlayNoValidSoundSelection"));
			}
			this.simulatorGraph.Run();

			OdsTrace.Instance.WriteVerbose("In Play: SimulatorGraph.Run called successfully");

			// Marks a user-started play, which DeliverFftAndVu and RecordingExists read.
			this.localPlayState = PlayState.Playing;
			OdsTrace.Instance.WriteVerbose("In Play: FFT and VU started");

			if (this.PlayStateChanged != null)
			{
                // Listeners get the graph's own state after Run, not a fixed Playing value.
                this.PlayStateChanged(this, new PlayStateEventArgs(this.simulatorGraph.State));
			}
		}


		// Paused by Pause, not by the mute of a talk-over.
		private bool IsPausedByUser()
		{
			// Both conditions are needed: the graph reports Paused and Pause was what set
			// localPlayState.
			return this.simulatorGraph != null && this.simulatorGraph.State == PlayState.Paused && this.localPlayState == PlayState.Paused;
		}

		public void Stop()
		{
			OdsTrace.Instance.WriteVerbose("Entered VsmSoundControl.Stop");
			if(this.simulatorGraph == null)
			{
				OdsTrace.Instance.WriteWarning("simulatorGraph is null");
				return;
			}

			// Returns at once without a graph, so no PlayStateChanged is raised in that case.
			this.simulatorGraph.Stop();
			this.localPlayState = PlayState.Stopped;
			
            if(this.PlayStateChanged != null)
			{
                this.PlayStateChanged(this, new PlayStateEventArgs(this.simulatorGraph.State));
			}
		}

		public void Pause()
		{
			OdsTrace.Instance.WriteVerbose("Entered Pause");
			if(this.simulatorGraph == null)
				return;

            // Repeated calls while paused do nothing and raise no event.
            if(this.simulatorGraph.State != PlayState.Paused)
			{
                this.simulatorGraph.Pause();
				this.localPlayState = PlayState.Paused;
				if (this.soundSourceSelection == SoundSource.Recorded && this.recordMode == RecordMode.Record)
				{
                    // Saves the recorder's remaining time so that Play, which rebuilds the
                    // recorder, continues with it.
                    this.recordingLength = simulatorGraph.RemainingTime;
				}
				if (this.PlayStateChanged != null)
				{
					this.PlayStateChanged(this, new PlayStateEventArgs(PlayState.Paused));
				}
			}
		}

		public PlayState State 
		{
            get
            {
                if(this.simulatorGraph == null)
                {
                    return PlayState.Stopped;
                }
                return this.simulatorGraph.State;
            }
		}

		public RecordMode CurrentRecordMode
		{
			set
			{
				// Only a real change does anything, and only the Recorded source is rebuilt.
				if (value != this.recordMode)
				{
					this.recordMode = value;
					if (this.soundSourceSelection == SoundSource.Recorded)
					{
						this.SetupGraphs();
					}
				}
			}
			get
			{
				return this.recordMode;
			}
		}

		public bool RecordingExists
		{
			get
			{
				if (this.localPlayState == PlayState.Playing && this.soundSourceSelection == SoundSource.Recorded && this.recordMode == RecordMode.Record)
				{
					// We need to force false in this context as clean up code is in progress, and File operations are time consuming....
					return false;
				}
				// Outside an active recording, the answer comes from whether the recording file
				// exists.
				return FileRecorderGraph.RecordingExists(this.recordingFile);
			}
		}

		public string RecordingFile
		{
			set
			{
				string recordingFileOld = this.recordingFile;
				this.recordingFile = value;
				// Only recording mode rebuilds on a path change; on failure the old path is
				// restored. In playback mode the new path is used on the next rebuild.
				if (soundSourceSelection == SoundSource.Recorded && recordMode == RecordMode.Record)
				{
					try
					{
						this.SetupGraphs();
					}
					catch
					{
						this.recordingFile = recordingFileOld;
						throw;
					}
				}
			}
			get
			{
				return this.recordingFile;
			}
		}

		public void DeleteRecording()
		{
			bool wasRecording = false;
			// While the recording is playing back, the graphs are dropped first and rebuilt in the
			// finally block.
			if (this.localPlayState == PlayState.Playing && this.soundSourceSelection == SoundSource.Recorded && this.recordMode == RecordMode.Play)
			{
				this.ClearGraphs();
				wasRecording = true;
			}

			try
			{
				FileRecorderGraph.CleanUp(this.recordingFile);
				if (File.Exists(this.recordingFile))
				{
					try
					{
						File.Delete(this.recordingFile);
					}
					catch (Exception e)
					{
						// Access and IO errors are logged and swallowed; any other exception is
						// rethrown.
						if (e is UnauthorizedAccessException || e is IOException)
						{
							OdsTrace.Instance.WriteError($"File '{this.recordingFile}' could not be deleted or renamed");
						}
						else
						{ 
							throw e;
						}
					}
				}
			}
			finally
			{
				if (wasRecording)
				{
					this.SetupGraphs();
				}
			}
		}

		public void TalkOver(bool on)
		{
			// With no talk-over graph and talk-over requested, the graphs are built immediately.
			if (this.talkOverGraph == null & on == true)
			{	// We need to set up the TalkOverGraph outside the context of SetupGraphs.
				this.SetupGraphsForReal();
			}

			// If there is still no graph, switching off just returns, and switching on throws a
			// microphone or not-possible error; in both cases the finally block reports talk-over
			// as off.
			if (this.talkOverGraph == null)
			{
				try
				{
					if (on == false)
					{
						return;
					}
					{
						OdsTrace.Instance.WriteError("No Talkover graph when attempting to talkover");
						if (this.microphoneCapturer == null)
						{
							throw new InformativeException(OdsResourceManager.Instance.GetString("strMicrophoneUndefined"));
						}
						else
						{
							throw new InformativeException(OdsResourceManager.Instance.GetString("strTalkOverNotPossible"));
						}
					}
				}
				finally
				{
					if (this.TalkOverStateChanged != null)
					{
						this.TalkOverStateChanged(this, new BoolEventArgs(false));
					}
				}
			}

            // On, the simulation is muted before talk-over starts; off, talk-over stops before the
            // unmute, so the two signals are never live together.
            if(on)
            {
                if(this.simulatorGraph != null)
                {
                    this.simulatorGraph.Mute = true;
                }
                this.talkOverGraph.SetTalkOver(on);
            }
            else
            {
                this.talkOverGraph.SetTalkOver(on);
                if(this.simulatorGraph != null)
                {
                    this.simulatorGraph.Mute = false;
                }
            }

			if (this.TalkOverStateChanged != null)
			{
				this.TalkOverStateChanged(this, new BoolEventArgs(on));
			}
		}

		public bool RepeatPlaying
		{
			set
			{
				// The event fires on every assignment, even when the value is unchanged.
				this.repeatPlaying = value;
				if (this.RepeatPlayingChanged != null)
				{
					this.RepeatPlayingChanged(this, new BoolEventArgs(value));
				}
			}
			get
			{
				return this.repeatPlaying;
			}
		}


		public void SetAudiogram(SimulatorAudiogram audiogram)
		{
			this.audiogram = audiogram;
			// Sent with the current ear selection; the SimulationEarSelection setter resends it
			// when the ear changes.
			this.ciADFilter.SetAudiogram(audiogram,this.simulationEarSelection);
		}

		public void SetInstrumentSettings(InstrumentSettings settings)
		{
			this.settings = settings;
			this.ciADFilter.SetInstrumentSettings(settings,this.simulationEarSelection);
		}

		public EarStates SimulationEarSelection
		{
			set
			{
				// Values other than Left, Right and Both are ignored without error.
				switch (value)
				{
					case EarStates.Left:
					case EarStates.Right:
					case EarStates.Both:
						this.simulationEarSelection = value;
						// Compensation and mixer gains depend on the ear, so both are set again
						// before the audiogram and settings are resent.
						this.SetOutputCompensationHls();
						this.SetupMultiChannelMixer(this.simulationMode);
						if(this.audiogram != null )
						{
							this.ciADFilter.SetAudiogram(this.audiogram, this.simulationEarSelection);
						}
						if (this.settings != null)
						{
							this.ciADFilter.SetInstrumentSettings(this.settings, this.simulationEarSelection);
						}
						break;
				}
			}
		}

		public SimulationMode CurrentSimulationMode
		{
			set
			{
				// The old mode is restored if anything below throws, and SimulationModeChanged
				// fires only on a real change.
				SimulationMode simulationModeOld = this.simulationMode;
				this.simulationMode = value;
				try
				{
					this.SetOutputCompensationHls();
					// Each mode switches on at most one of the filter's two simulations.
					switch (value)
					{
						case SimulationMode.NoSimulation:
							this.ciADFilter.HearImpSimOn = false;
							this.ciADFilter.HearInstSimOn(false);
							break;
						case SimulationMode.RealtimeImpairmentTransformation:
							this.ciADFilter.HearImpSimOn = true;
							this.ciADFilter.HearInstSimOn(false);
							break;
						case SimulationMode.HearingInstrumentTransformation:
							this.ciADFilter.HearImpSimOn = false;
							this.ciADFilter.HearInstSimOn(true);
							break;
					}
					this.SetupMultiChannelMixer(value);
					if	(	SimulationModeChanged != null
						&&	this.simulationMode != simulationModeOld
						)
					{
						SimulationModeChanged(this, new SimulationModeEventArgs(value));
					}
				}
				catch
				{
					this.simulationMode = simulationModeOld;
					throw;
				}
			}
			get
			{
				return this.simulationMode;
			}
		}
		private void SetupMultiChannelMixer(SimulationMode simulationMode)
		{
			// Does nothing until a simulator graph has supplied a mixer.
			if (this.multiChannelMatrixMixer == null)
			{
				return;
			}
			switch (simulationMode)
			{
				case SimulationMode.NoSimulation:
					// With a single speaker on the speaker output, only the left source channel is
					// passed in this mode.
					if (SingleSpeaker == true && OutputSelector == OutputSelection.Speakers)
					{
						this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, 1);
						this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, 0);
						break;
					}
					this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, 1);
					this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, 1);
					break;


				case SimulationMode.RealtimeImpairmentTransformation:
				    if(SingleSpeaker == true && OutputSelector == OutputSelection.Speakers)
				    {
						// With a single speaker, the simulated ear picks the source: Left, None or
						// LeftSpeaker passes the left channel, Right passes the right, and Both
						// mixes each at 0.5.
						if (this.simulationEarSelection == EarStates.Left || this.simulationEarSelection == EarStates.None || this.simulationEarSelection == EarStates.LeftSpeaker)
						{
							this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, 1);
							this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, 0);
							break;
						}
						if (this.simulationEarSelection == EarStates.Right)
						{
							this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, 0);
							this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, 1);
							break;
						}
					
						if (this.simulationEarSelection == EarStates.Both)
						{
							this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, (float)0.5);
							this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, (float)0.5);
							break;
						}
				    }
				    else
				    {
						// Headphones, or speakers with two channels, get both source channels at
						// full gain.
						this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, 1);
						this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, 1);
				    }
					break;

				// Uses the same ear-to-gain mapping as RealtimeImpairmentTransformation.
				case SimulationMode.HearingInstrumentTransformation:
				    if(SingleSpeaker == true && OutputSelector == OutputSelection.Speakers)
				    {
				        if(this.simulationEarSelection == EarStates.Left || this.simulationEarSelection == EarStates.None || this.simulationEarSelection == EarStates.LeftSpeaker)
				        {
				            this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, 1);
				            this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, 0);
				            break;
				        }
				        if(this.simulationEarSelection == EarStates.Right)
				        {
				            this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, 0);
				            this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, 1);
				            break;
				        }

				        if(this.simulationEarSelection == EarStates.Both)
				        {
				            this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, (float)0.5);
				            this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, (float)0.5);
				            break;
				        }
				    }
				    else
				    {
				        this.multiChannelMatrixMixer.SetGain(SourceChannel.Left, 1);
				        this.multiChannelMatrixMixer.SetGain(SourceChannel.Right, 1);
				    }
					break;

				// Any other mode leaves the gains as they were.
				default:
					break;
			}
		}

		public bool SimulationEnable 
		{
			set
			{
				this.simulationEnable = value;
				if (this.ciADFilter != null)
				{
					this.ciADFilter.EnableSimulation(value);
				}

				// Routes the current volume back through the CurrentVolume setter after the
				// filter's simulation state changes.
				this.CurrentVolume = this.CurrentVolume;
			}
			get
			{
				return this.simulationEnable;
			}
		}
		#endregion

               
		//-------------------------
		#region CD functions
		//-------------------------

		public static char[] AvailableCDDrives()
		{
			return AudioCD.GetCDDriveLetters();
		}

		public void SelectDrive(char drive)
		{
			// Stored before any check, so a drive that cannot be opened stays selected; 0 clears
			// the selection.
			this.cdDriveSelection = drive;
			if (drive == 0)
			{
				// No need to diagnose anything but that the "no drive selected is selected".
				return;
			}

			if (!this.audioCD.SelectCDDrive(drive))
			{
				OdsTrace.Instance.WriteError("Trying to select a CD drive that cannot be opened");
			}
			ICdContent cdContent = this.GetCDContent();

			// For the CD source this passes through SetupGraphs, which only drops a paused graph
			// so that the next Play builds on the new drive.
			if (this.soundSourceSelection == SoundSource.AudioCD)
			{
				SetupGraphs();
			}
		}
		/// <returns>Returns null if drive has no medium or content cannot be determined.</returns>
		public ICdContent GetCDContent()
		{
			// Returns null when the refresh fails or no audio track is found. Tracks are numbered
			// from 1, and only audio tracks are added, so a list position is the zero-based audio
			// index and TrackIndex keeps the real number.
			CdContent cdContent = null;
			if (this.audioCD.RefreshContent())
			{
				int numTracks = this.audioCD.GetNumTracks();
				if (numTracks > 0)
				{
					for (int trackIndex = 1 ; trackIndex <= numTracks ; ++trackIndex)
					{
						if (this.audioCD.IsAudioTrack(trackIndex))
						{
							if (cdContent == null)
							{
								cdContent = new CdContent();
							}
							TimeSpan length = AudioCD.GetLength(this.audioCD.TrackSize(trackIndex));
							CdTrack cdTrack = new CdTrack(null, length, trackIndex);
							cdContent.Add(cdTrack);
						}
					}
				}
			}
			return cdContent;
		}

		public void SelectTrackIndex(int trackIndex)
		{
			// Stored before validation; it is checked and applied only when a CD is ready, and an
			// invalid index then throws with the bad index already stored.
			this.cdTrackIndex = trackIndex;
			if (this.audioCD.IsCDReady())
			{
				if (trackIndex < 0 || trackIndex >= this.audioCD.GetNumAudioTracks())
				{
					OdsTrace.Instance.WriteWarning("An illegal track has been selected.");
					throw new InformativeException(OdsResourceManager.Instance.GetString("strTrackDoesNotExist"));
				}
				SetupGraphs();
			}
		}
		#endregion

		private void GiveWarning(Guid id, string text)
		{
			// Does nothing when no Warning handler is attached.
			if (this.Warning != null)
				this.Warning(this, new WarningEventArgs(id, text));

		}
		#endregion



		//-------------------------
		#region Fft and Vu
		//-------------------------
		#region Fft and VU

		public void GenerateFftAndVu(bool on) 
		{
			// Debug settings can suppress either stream when starting; stopping always stops both.
			if (on) 
			{
				if (!debugValidationConstants.GenerateNoFft) 
				{
					StartFft();
				}
				if (!debugValidationConstants.GenerateNoVu) 
				{
					StartVu();
				}
			} 
			else 
			{
				StopFft();
				StopVu();
			}
		}

		public ISetLiveFftData LiveFftInterface 
		{
			set
			{
				liveFftInterface = value;
			}
			get 
			{
				return liveFftInterface;
			}
		}

		public ISetVuData OutputVuInterface 
		{ 
			set 
			{
				outputVuInterface = value;
			} 
			get 
			{
				return outputVuInterface;
			}
		}

		public ISetVuData InputVuInterface 
		{ 
			set 
			{
				inputVuInterface = value;
			} 
			get 
			{
				return inputVuInterface;
			}
		}

		public int FftRate 
		{
			set 
			{
				// A running timer is restarted with the new period and no delay;
				// System.Threading.Timer treats a period of 0 as a single firing.
				fftRate = value;
				if (fftTimer != null) 
				{
					fftTimer.Change(0,fftRate);
				}
			}
			get 
			{
				return fftRate;
			}
		}

		public bool SimulatedFft 
		{
			set 
			{
				// ForceFftAfterSimulator wins and gives true, ForceFftBeforeSimulator then gives
				// false, and only without either does the requested value apply.
				simulatedFft = (debugValidationConstants.ForceFftAfterSimulator
					? true
					: (debugValidationConstants.ForceFftBeforeSimulator
						? false
						: value));
				if (ciADFilter != null) 
				{
					ciADFilter.SetupFft(simulatedFft);
				}
			}
			get 
			{
				return simulatedFft;
			}
		}

		private bool ForceMono
		{
			get
			{
				return forceMono;
			}
			set
			{
				// Forwards the setting to the filter at once.
				forceMono = value;
				this.ciADFilter.ForceMono(value);
			}
		}

		public bool SingleSpeaker
		{
			get
			{
				return this.singleSpeaker;
			}
			set
			{
				// Changes mono routing at once; the mixer gains follow on the next
				// SetupMultiChannelMixer.
				this.singleSpeaker = value;
				this.SetSignalRouting();
			}
		}

		private void SetSignalRouting()
		{
			// Mono is used when a single speaker is in use and the output is not the headphones.
			if (singleSpeaker == true && this.outputSelector != OutputSelection.Headphone)
			{
				this.ForceMono = true;
			}
			else
			{
				this.ForceMono = false;
			}
		}

		private bool DeliverFftAndVu() 
		{
			// Data flows while playing, and while a recording is paused, but not while playback is
			// paused.
			return (this.localPlayState == PlayState.Playing
					|| (this.localPlayState == PlayState.Paused
						&& (this.soundSourceSelection == SoundSource.Recorded
							&& this.recordMode == RecordMode.Record)));
		}

		internal void StartFft() 
		{
			if (fftTimer != null) 
			{
				StopFft();
			}
			// A rate of 0 or less leaves the FFT stopped.
			if (fftRate <= 0) 
			{
				return;
			}

			// The filter is told again before each start whether the FFT is taken after the
			// simulator.
			ciADFilter.SetupFft(simulatedFft);

			liveFftData = new LiveDataSet();

			liveFftData.AverageCurveLeft = new FftCurve();
			liveFftData.AverageCurveRight = new FftCurve();

			lock (this.fftQueue)
			{
				fftQueue.Clear();
			}
			// A due time of 0 makes the first tick run at once on a pool thread.
			fftTimer = new Timer(new TimerCallback(UpdateFft), null, 0, fftRate);
		}

		internal void StopFft() 
		{
			if (fftTimer != null) 
			{
				// Clearing the queue drops pending samples, so a restart delivers fresh data after
				// the fftAdjust delay.
				fftTimer.Dispose();
			}
			fftTimer = null;
			lock (this.fftQueue)
			{
				fftQueue.Clear();
			}
		}

		internal class FftSpectra
		{
			public FftCurve left = new FftCurve();
			public FftCurve right = new FftCurve();
		}

		/// <summary>
		/// Recycles FftSpectra objects: Pull hands out the oldest returned one or allocates a new
		/// one, counted by debugCnt, and Return puts one back.
		/// </summary>
		internal class Pool
		{
			ArrayList pool = new ArrayList();
			public FftSpectra Pull()
			{
				lock (this.pool)
				{
					if (this.pool.Count == 0)
					{
						this.debugCnt += 1;
						return new FftSpectra();
					}
					FftSpectra firstElement = (FftSpectra)this.pool[0];
					this.pool.RemoveAt(0);
					return firstElement;
				}
			}

			public void Return(FftSpectra fftSpectra)
			{
				lock (this.pool)
				{
					this.pool.Add(fftSpectra);
				}
			}

			private int debugCnt = 0;
		}


		public void UpdateFft(object stateInfo) 
		{
			// Does nothing until a simulator graph exists.
			if (this.simulatorGraph == null)
			{
				return;
			}
			// Pulled before the lock; it is queued only when the filter has a new FFT and the
			// queue has room.
			FftSpectra freshFft = this.fftPool.Pull();
			// ciADFilter is read under filterLock, which Dispose takes before releasing it.
			lock (this.filterLock)
			{
				if (this.disposed)
				{
					return;
				}
				if(liveFftInterface != null && ciADFilter.GetNewFft(freshFft.left,freshFft.right)) 
				{
					// QUICKFIX FOR FFT PAUSE
					freshFft.left.CalibrationOffset = this.simulatedFft == true ? -TonePoint.IntLevel(ciADFilter.OutputBoostLeft) : 0;
					// For an FFT taken after the simulator, each curve is offset by minus the
					// filter's output boost for that side.
					freshFft.right.CalibrationOffset = this.simulatedFft == true ? -TonePoint.IntLevel(ciADFilter.OutputBoostRight) : 0;
					lock (this.fftQueue)
					{
						// Queued only while the queue holds at most fftAdjust items, which keeps
						// its length at fftAdjust + 1 at most.
						if (!(debugValidationConstants.DontSignalFft) && fftQueue.Count <= fftAdjust) {
							fftQueue.Enqueue(freshFft);
						}
					}
					if (this.localPlayState == PlayState.Paused && recordMode == RecordMode.Play) 
					{
						OdsTrace.Instance.WriteVerbose($"Queuing up during pause. Queue Count = {fftQueue.Count}");
					}
				} 
				else 
				{
					OdsTrace.Instance.WriteVerbose("FFT not ready");
				}
			}
			// Example with fftAdjust 1: the first tick queues one sample and delivers nothing; the
			// second queues a second sample, then dequeues and delivers the first. Each sample
			// therefore reaches the UI one tick late.
			if (DeliverFftAndVu() && fftQueue.Count > fftAdjust) 
			{
				FftSpectra oldFftSpectra;
				lock (this.fftQueue)
				{
					if (fftQueue.Count == 0)
					{
						return;
					}
					oldFftSpectra = (FftSpectra)fftQueue.Dequeue();
				}
				if (fftQueue.Count > fftAdjust) 
				{
					OdsTrace.Instance.WriteVerbose($"Queing off during run. Queue Count = {fftQueue.Count}");
				}
				// A tick that overlaps a delivery still in progress logs a warning and skips
				// delivery; the dequeued sample then goes back to the pool.
				if (Interlocked.Exchange(ref fftReentrant, 1) == 0) 
				{
					try 
					{
						liveFftData.AverageCurveLeft = oldFftSpectra.left;
						liveFftData.AverageCurveRight = oldFftSpectra.right;

						// Data is always reported as valid for both ears.
						liveFftData.ValidEars = EarStates.Both;

                        // This monitor is shared with UpdateVu, so FFT and VU calls into the UI
                        // never overlap.
                        Monitor.Enter(this.fftAndVuReentrant);
                        try
						{
							if (liveFftInterface != null) 
							{
								liveFftInterface.UpdateLiveData(liveFftData);
							}
						}
						finally
						{
							Monitor.Exit(fftAndVuReentrant);
						}
					} 
					finally 
					{
						fftReentrant = 0;
					}
				} 
                else 
				{
					OdsTrace.Instance.WriteWarning("SoundControl.UpdateFft became entrant. This indicates heavy CPU load, or error in FFT handling routines");
				}

				// Returned after delivery or skip, so the pool regains the sample either way.
				fftPool.Return(oldFftSpectra);
			}
		}

		internal void StartVu() 
		{
			if (vuTimer != null) 
			{
				StopVu();
			}
			// Fresh VU objects and an empty queue for each start, ticking every vuRate
			// milliseconds from now.
			inputVuData = new VuData();
			outputVuData = new VuData();

			vuQueue.Clear();
			vuTimer = new Timer(new TimerCallback(UpdateVu), null, 0, vuRate);
		}

		/// <summary>
		/// One timer tick's input and output readings, queued together.
		/// </summary>
		private class VuValues {
			public VuData Input = new VuData();
			public VuData Output = new VuData();
		}

		internal void StopVu() 
		{
			if (vuTimer != null) 
			{
				vuTimer.Dispose();
			}
			vuTimer = null;
			vuQueue.Clear();
		}

		public void UpdateVu(object stateInfo) 
		{
			// Allocated on every tick; it is queued only when both readings succeed.
			VuValues vuValues = new VuValues();

			lock (this.filterLock)
			{
				if (this.disposed)
				{
					return;
				}
				// Both input and output readings must succeed, the queue must have room, and at
				// least one VU consumer must exist; otherwise nothing is queued.
				if ((this.outputVuInterface != null || this.inputVuInterface != null) &&  
					ciADFilter.GetNewInputVu(vuValues.Input) && 
					ciADFilter.GetNewOutputVu(vuValues.Output) &&
					!debugValidationConstants.DontSignalVu && vuQueue.Count <= vuAdjust) {
					// QUICKFIX FOR VU PAUSE
					vuValues.Output.VuLeft  -= TonePoint.IntLevel(ciADFilter.OutputBoostLeft);
					// Output VU is lowered by the filter's output boost on each side, as the
					// simulated FFT curves are.
					vuValues.Output.VuRight -= TonePoint.IntLevel(ciADFilter.OutputBoostRight);
					vuQueue.Enqueue(vuValues);
				}
			}
			// Same delivery rule and one-tick-per-vuAdjust delay as UpdateFft.
			if (DeliverFftAndVu() && vuQueue.Count > vuAdjust) 
			{
				VuValues oldVu = (VuValues)vuQueue.Dequeue();
				// An overlapping tick skips delivery; unlike FFT data, the dequeued values are
				// dropped without a warning.
				if (Interlocked.Exchange(ref vuReentrant, 1) == 0) 
				{
					try
					{
						if (this.inputVuInterface != null)
						{
							Monitor.Enter(this.fftAndVuReentrant);
							try
							{
								inputVuInterface.UpdateVuData(oldVu.Input);
							}
							finally
							{
								Monitor.Exit(fftAndVuReentrant);
							}
						}
						if (this.outputVuInterface != null)
						{
							Monitor.Enter(this.fftAndVuReentrant);
							try
							{
								outputVuInterface.UpdateVuData(oldVu.Output);
							}
							finally
							{
								Monitor.Exit(fftAndVuReentrant);
							}
						}
					} 
					finally 
					{
						vuReentrant = 0;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// MaximumRecordingTime
		/// Getter-Setter to access MaximumRecordingTime functionality. 
		/// </summary>
		public TimeSpan MaxRecordingTime
		{
			// Read by simulatorGraph_OneSecondEvent on every tick of a recording.
			set { this.maxRecordingTime = value; }
			get { return this.maxRecordingTime; }
		}

        #region Events routing

        private void DeviceLostHandler(object sender, EventArgs e)
		{
			// Both graphs report device loss here, and listeners get this object as the sender.
			if (this.DeviceLost != null)
			{
				this.DeviceLost(this, e);
			}
		}
		#endregion


		#region Audio CD Surveillance
		private void audioCD_CDInserted(object sender, EventArgs e)
		{

			this.OnCdIsPresentChanged(true);
		}

		private void audioCD_CDRemoved(object sender, EventArgs e)
		{

			this.OnCdIsPresentChanged(false);
		}

		private void OnCdIsPresentChanged(bool newState)
		{
			// State is tracked only while a subscriber exists. Example: with cdIsPresent false, a
			// poll that finds a ready CD sets it true and raises the event once; later polls with
			// the same result raise nothing.
			if (this.CdIsPresentChanged != null && this.cdIsPresent != newState)
			{
				this.cdIsPresent = newState;
				this.CdIsPresentChanged(this, new BoolEventArgs(this.cdIsPresent));
			}
		}

		private void StartAudioCdSurveilanceTimer()
		{
			// Polls every 3000 ms, starting at once.
			this.audioCdSurveilanceTimer = new Timer(new TimerCallback(this.AudioCdSurveilance), null, 0, 3000);
		}

        
		private void StopAudioCdSurveilanceTimer()
		{
			if(this.audioCdSurveilanceTimer != null)
			{
				this.audioCdSurveilanceTimer.Dispose();
			}
			this.audioCdSurveilanceTimer = null;
		}

		public void AudioCdSurveilance(object stateInfo)
		{
			// A poll that starts while the previous one is still running returns at once.
			if(Interlocked.Exchange(ref this.insideCdIsPresentChanged, 1) > 0)
				return;

			try
			{
				this.OnCdIsPresentChanged(this.audioCD.IsCDReady());
			}
			finally
			{
				this.insideCdIsPresentChanged = 0;
			}
		}
		#endregion

        #region Playstate changed events
        private void currentVolume_CurrentVolumeChanged(object sender, EventArgs<BriteMex.SoundUtility.Volume> e)
        {
            // Every change to the shared volume object is pushed into the current graphs.
            this.SetVolume();
        }

        public delegate void SimulationModeChangedEventHandler(object sender, SimulationModeEventArgs e);

        private void simulatorGraph_OneSecondEvent(object sender, EventArgs e)
        {
			if (this.simulatorGraph != null)
			{
				TimeSpan remainingTime = this.simulatorGraph.RemainingTime;
				// A recording is stopped once the graph's RemainingTime reaches maxRecordingTime,
				// and only while a user-started recording is playing.
				if(	this.soundSourceSelection == SoundSource.Recorded
					&& this.recordMode == RecordMode.Record
					&& remainingTime >= this.maxRecordingTime
					&& this.localPlayState == PlayState.Playing
					)
				{
					this.Stop();
				}

				if (this.RemainingTimeChanged != null)
				{
					// Listeners receive the time on every one-second tick, even after the stop
					// above.
					this.RemainingTimeChanged(this, new TimeSpanEventArgs(remainingTime));
				}
			}
        }
        private void simulatorGraph_PlayingStopped(object sender, EventArgs e)
        {
            // Repeat rewinds and runs the graph again for any source except an active recording,
            // which always stops.
            if (this.repeatPlaying
				&& (	this.soundSourceSelection != SoundSource.Recorded
						|| this.recordMode != RecordMode.Record))
            {	// Play and stop should not be mixed.
                if(this.simulatorGraph != null)
                {
                    this.simulatorGraph.PositionToStart();
                    this.simulatorGraph.Run();
                }
            }
            else
            {
                try
                {
                    // PlayingAutoStopped is raised even if Stop throws.
                    this.Stop();
                }
                finally
                {
                    if(this.PlayingAutoStopped != null)
                    {
                        this.PlayingAutoStopped(this, new EventArgs());
                    }
                }
            }
        }
        #endregion
		#endregion
	}

	//-------------------------
	#endregion
	//-------------------------
}
