/*
 * Builds and runs one audio graph at a time, taking sound from a file, an audio CD, live input, a
 * microphone recording or a probe presenter and sending it to a headphone, speaker or hitbox
 * device, and routes the graph's events to listeners grouped by context. The setters for source,
 * output, file, buffer time, record mode and CD selection call SetupGraphs. SetupGraphs disposes
 * the previous graph, builds a new one, and pushes attenuation, calibration offset, volume and
 * mono settings into the shared EqualizerWrapper inside a BeginUpdate/EndUpdate pair. Play, Pause
 * and Stop act on that graph. Its started, stopped, one-second and warning events return to
 * handlers here, which raise events on the EventSet of CurrentContext and on
 * PlayStateChangedCommon. A timer started through GenerateFftAndVu polls VU levels from a lazily
 * created MultiFilterWrapper, delays them in a queue and passes them to the VU interfaces while
 * playing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Collections;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using BriteMex.Utility;
using Volume=BriteMex.SoundUtility.Volume ;
using InformativeException = BriteMex.Plugin.Shared.Vsm.Types.InformativeException;
using IxbeVel.MediaConfiguration;
using WarningEventHandler = BriteMex.Plugin.Rem.Types.WarningEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{	
	/// <summary>
	/// Holds at most one active graph, in equalizerGraph, plus captureGraph while recording. Most
	/// state changes rebuild that graph, and several setters put their field back to its old value
	/// when the rebuild throws.
	/// </summary>
	public class RemSoundControl : SoundControlBase, IDisposable
    {	
		/// <summary>
		/// Starts at the enum default, PlayerControl. That is also the context whose EventSet the
		/// constructor gives the warning delegate.
		/// </summary>
		private Context currentContext;

		/// <summary>
		/// Keys of contextEvents. Calibration and OtherMeasurement share their values with
		/// CalibrationPlayer and Temporary, so each pair addresses one and the same EventSet.
		/// </summary>
		public enum Context
		{
			PlayerControl = 0,
			Temporary = 1,
			// The context the REM calibrations (481) play their stimulus in
			CalibrationPlayer = 32768,
			// The REM service interface's (489) names: calibration, other (temporary) measurements
			Calibration = CalibrationPlayer,
			OtherMeasurement = Temporary,
			// The probe-tube monitoring's (500) own context, so its playback events stay apart from
			// the player control's (which plays in Temporary as OtherMeasurement)
			Probetube = 32769,
		}

		/// <summary>
		/// One group of listener events per context. The owning control raises them through the
		/// internal Send methods, and each Send method does nothing when its event has no
		/// subscribers.
		/// </summary>
		public class EventSet
		{
			public event EventHandler<EventArgs<PlayState>> PlayStateChanged;

			public event EventHandler<EventArgs<bool>> RepeatPlayingChanged;

			public event EventHandler PlayingAutoStopped;

			public event EventHandler<EventArgs<TimeSpan>> RemainingTimeChanged;

			public event WarningEventHandler Warning;

			public event EventHandler<EventArgs<bool>> CdIsPresentChanged;

			internal void SendPlayStateChanged(object sender, PlayState state)
			{
				if (PlayStateChanged != null)
				{
					PlayStateChanged(sender, new EventArgs<PlayState>(state));
				}
			}

			internal void SendRepeatPlayingChanged(object sender, bool state)
			{
				if (RepeatPlayingChanged != null)
				{
					RepeatPlayingChanged(sender, new EventArgs<bool>(state));
				}
			}

			/// <summary>
			/// Subscribers receive null instead of an EventArgs instance, so handlers must not read
			/// the args.
			/// </summary>
			internal void SendPlayingAutoStopped(object sender)
			{
				if (PlayingAutoStopped != null)
				{
					PlayingAutoStopped(sender, null);
				}
			}

			internal void SendRemainingTimeChanged(object sender, TimeSpan span)
			{
				if (RemainingTimeChanged != null)
				{
					RemainingTimeChanged(sender, new EventArgs<TimeSpan>(span));
				}
			}

			internal void SendWarning(object sender, ErrorCode errorCode, Guid warningId, string warningText)
			{
				if (Warning != null)
				{
					Warning(sender, new WarningEventArgs(errorCode, warningId, warningText));
				}
			}

			internal void SendCdIsPresentChanged(object sender, bool state)
			{
				if (CdIsPresentChanged != null)
				{
					CdIsPresentChanged(sender, new EventArgs<bool>(state));
				}
			}
		}

     	/// <summary>
     	/// Filled by the constructor with one EventSet per distinct Context value. Any Context
     	/// value cast from an integer outside the enum is not a key, so its lookup throws
     	/// KeyNotFoundException.
     	/// </summary>
     	private Dictionary<Context, EventSet> contextEvents = new Dictionary<Context, EventSet>(); 

        private const bool FORCE_MONO = true;
        
		private const SignalRouting SIGNAL_ROUTING = SignalRouting.BothSpeakersDoubleMono;

		/// <summary>
		/// Fires for play-state changes and auto-stops from every context, not only the current
		/// one, because the constructor attaches forwarding handlers to each EventSet.
		/// </summary>
		public event EventHandler<EventArgs<PlayState>> PlayStateChangedCommon;
		public event EventHandler DeviceLost;

    	private int fftAdjust = 1;
      	private int vuAdjust = 1;
        /// <summary>
        /// Holds VuValues between timer ticks so that delivered VU readings trail the polled ones
        /// by VuAdjust ticks; see UpdateVu.
        /// </summary>
        private Queue vuQueue = new Queue();
        /// <summary>
        /// Lock held around each call into a VU interface in UpdateVu.
        /// </summary>
        private object fftAndVuReentrant = new object();

        private bool forceMono;
        /// <summary>
        /// This single instance is kept for the object's whole life. CurrentVolume and ChangeSetup
        /// copy values into it with Initialize, so the CurrentVolumeChanged subscription made in
        /// the constructor stays attached.
        /// </summary>
        private Volume currentVolume = new Volume(-100, -100);

        private Volume headphoneCalibrationOffset = new Volume();
        private Volume speakerCalibrationOffset = new Volume();
        /// <summary>
        /// Unlike the headphone and speaker offsets, starts at 10 per side; SetCalibration adds the
        /// mono correction on top of it.
        /// </summary>
        private Volume hitBoxCalibrationOffset = new Volume(10, 10);
        /// <summary>
        /// Recomputed by SetCalibration from the offset of whichever output is selected.
        /// </summary>
        private Volume currentCalibrationOffset = new Volume();

		/// <summary>
		/// Starts as Headphone, so TestConsistency needs a headphone device unless the output or
		/// source is changed first.
		/// </summary>
		private OutputSelection outputSelector = OutputSelection.Headphone;

        private MixerPreferences speakerMixerPreferences = new MixerPreferences();
        private MixerPreferences headphoneMixerPreferences = new MixerPreferences();
        private MixerPreferences hitBoxMixerPreferences = new MixerPreferences();
        /// <summary>
        /// After SetupGraphs this refers to one of the three per-output instances above, so changes
        /// made to that instance show up here as well.
        /// </summary>
        private MixerPreferences currentMixerPreferences = new MixerPreferences();
        private ISoundPresenter probePresenter = null;

        private IDebugValidation debugValidationConstants;
        private SoundSource soundSourceSelection;

        private DSDevice speakerRenderer;
        private DSDevice headphoneRenderer;
        private DSDevice hitboxRenderer;
        /// <summary>
        /// The system default render device, used in place of hitboxRenderer whenever
        /// UseAuricalHitDemo is true.
        /// </summary>
        private DSDevice hitboxDemoRenderer;
        private DSDevice currentRenderer;
        private DSDevice microphoneCapturer;

        private const uint fixedBufferTimeOut_ms = 0;

        /// <summary>
        /// Zero-based index into the audio-only track list built by GetCDContent; CdTrackNo turns
        /// it into the value passed to the CD graph.
        /// </summary>
        private int cdTrackIndex;
        /// <summary>
        /// The character '\0' means no drive is selected; CheckAudioCdSetup and the AudioCD branch
        /// of SetupGraphs test for it.
        /// </summary>
        private char cdDriveSelection;
        private AudioCD audioCD;
        /// <summary>
        /// Starts false and only changes through OnCdIsPresentChanged, which raises an event only
        /// on a real change.
        /// </summary>
        private bool cdIsPresent;

        private IGraphControl equalizerGraph;
        /// <summary>
        /// Set only when recording; it is then the same object as equalizerGraph, cast to
        /// FileRecorderGraph.
        /// </summary>
        private ICaptureGraph captureGraph;
        private EqualizerWrapper equalizerWrapper;

        /// <summary>
        /// Set by Play, Pause and Stop, apart from the graph's own State. RecordingExists,
        /// DeliverFftAndVu, DeleteRecording and the one-second handler read it.
        /// </summary>
        private PlayState localPlayState = PlayState.Stopped;

        /// <summary>
        /// Takes the devices from a DeviceConfiguration. The microphone pin name is passed as null
        /// when the configuration has no microphone pin.
        /// </summary>
        public RemSoundControl(DeviceConfiguration deviceConfiguration,
                IDebugValidation debugValidationConstants,
                WarningEventHandler warningDelegate,
                ISoundPresenter probePresenter)
            : this(
                   deviceConfiguration.MicrophoneDevice,
                   deviceConfiguration.MicrophonePin != null?
                        deviceConfiguration.MicrophonePin.FriendlyName : null,
                   deviceConfiguration.SpeakerDevice,
                   deviceConfiguration.HeadphoneDevice,
                   deviceConfiguration.AuricalHitSpeakerDevice,
                   debugValidationConstants, warningDelegate, probePresenter)
        {
        }

        /// <summary>
        /// Supplies only speaker and hitbox devices. With no headphone device and the output
        /// starting as Headphone, any SetupGraphs call throws in TestConsistency until
        /// OutputSelector is set to Speaker or Hitbox, unless the source is Probe. With no
        /// microphone, Play refuses to record.
        /// </summary>
        public RemSoundControl(DSDevice speakerDevice, DSDevice hitboxDevice,  IDebugValidation debugValidationConstants, WarningEventHandler warningDelegate)
            : this(
                null, // microphone
                null, // microphone pin name
                speakerDevice,
                null, // headphone
                hitboxDevice,
                debugValidationConstants, warningDelegate, null)
        {
        }

        /// <summary>
        /// Every device argument may be null. The hitbox demo renderer is the only device not
        /// passed in; it is looked up here.
        /// </summary>
        private RemSoundControl(
			DSDevice microphoneCapturer,
		    String microphonePinFriendlyName,
			DSDevice speakerRenderer,
			DSDevice headphoneRenderer,
			DSDevice hitboxRenderer,
            IDebugValidation debugValidationConstants,
            WarningEventHandler warningDelegate,
            ISoundPresenter probePresenter
            )
        {

            OdsTrace.Instance.WriteVerbose(String.Format("RemSoundControl constructor ObjectId = {0}",
            ObjectId.Instance.GetObjectId(this)));

            // Each context gets its own EventSet, and the auto-stop and play-state events of every
            // set are forwarded to PlayStateChangedCommon. Aliased names map to the same key, so
            // each distinct value ends with one EventSet.
            foreach (Context context in Enum.GetValues(typeof(Context)))
            {
                contextEvents[context] = new EventSet();
                contextEvents[context].PlayingAutoStopped += contextEvents_PlayingAutoStopped;
                contextEvents[context].PlayStateChanged += contextEvents_PlayStateChanged;
            }
            // currentContext still holds its default here, so only the PlayerControl EventSet
            // receives the warning delegate. Warnings raised while another context is current
            // reach only the subscribers of that context's set.
            contextEvents[currentContext].Warning += warningDelegate;

            OdsTrace.Instance.WriteVerbose(String.Format("Constructing RemSoundControl. ID = {0}", ObjectId.Instance.GetObjectId(this)));
			this.microphoneCapturer = microphoneCapturer;
			this.speakerRenderer = speakerRenderer;
			this.headphoneRenderer = headphoneRenderer;
			this.hitboxRenderer = hitboxRenderer;
         
            hitboxDemoRenderer = DSDev.GetDefaultRenderDevice();
            if (hitboxDemoRenderer != null)
            {
                // A device offering all speaker channels is narrowed to Ls_Rs; otherwise whatever
                // channels it offers are selected.
                hitboxDemoRenderer.SelectedSpeakerChannels =
                    hitboxDemoRenderer.AvailableSpeakerChannels == SpeakerChannels.All ?
                      SpeakerChannels.Ls_Rs : hitboxDemoRenderer.AvailableSpeakerChannels;
            }


			equalizerWrapper = new EqualizerWrapper();
			// Assigning through the property, not the field, sends the mono setting to the wrapper
			// before any graph exists.
			ForceMono = FORCE_MONO;

			string tempPath = System.IO.Path.GetTempPath();
			// The default recording target is a fixed file name in the user's temp folder;
			// RecordingFile can replace it.
			recordingFile = System.IO.Path.Combine(tempPath, "JALVETRORecording.wav");

			audioCD = new AudioCD();
            // CD insert and remove notices become CdIsPresentChanged events on the current
            // context.
            audioCD.CDInserted += audioCD_CDInserted;
            audioCD.CDRemoved += audioCD_CDRemoved;

			OdsTrace.Instance.WriteVerbose("RemSoundControl Constructed Successfully");
			// Any change to the shared Volume instance is passed on to the current graph through
			// SetVolume.
			currentVolume.CurrentVolumeChanged += currentVolume_Changed;
            this.debugValidationConstants = debugValidationConstants;

            // When the microphone and a renderer report the same friendly name, compared ignoring
            // case, that renderer's mixer preferences list the microphone pin as an input to mute.
            // The hitbox preferences get no such list here.
            if (microphoneCapturer != null
                && speakerRenderer != null 
                && String.Compare(microphoneCapturer.FriendlyName, speakerRenderer.FriendlyName, true) == 0)
                speakerMixerPreferences.InputsToMute = new List<string>() { microphonePinFriendlyName };

            if (microphoneCapturer != null
                && headphoneRenderer != null
                && String.Compare(microphoneCapturer.FriendlyName, headphoneRenderer.FriendlyName, true) == 0)
                headphoneMixerPreferences.InputsToMute = new List<string>() { microphonePinFriendlyName };
            
			// The room calibration starts as a newly constructed RoomCalibration; the hitbox
			// calibration starts null.
			roomCalibration = new RoomCalibration();
			vocalEffortCorrectionValues = new IntVector21();
			this.probePresenter = probePresenter;
        }

        private bool disposed;

        /// <summary>
        /// The body runs once only. The VU timer is disposed before multiFilterWrapper, so no new
        /// tick starts against a disposed wrapper. The graph is cleared before the equalizer
        /// wrapper it was built with is disposed. Device references are only cleared, not disposed.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                OdsTrace.Instance.WriteVerbose(String.Format("Disposing RemSoundControl. ID = {0}", ObjectId.Instance.GetObjectId(this)));
                GC.SuppressFinalize(this);
                StopVu();
                disposed = true;
                ClearGraphs();
                equalizerWrapper.Dispose();
                audioCD.Dispose();

                if (multiFilterWrapper != null)
                    multiFilterWrapper.Dispose();

                multiFilterWrapper = null;

                if (microphoneCapturer != null)
                {
                    microphoneCapturer = null;
                }
                if (currentRenderer != null)
                {
                    currentRenderer = null;
                }
                if (headphoneRenderer != null)
                {
                    headphoneRenderer = null;
                }
                if (speakerRenderer != null)
                {
                    speakerRenderer = null;
                }
            }
        }

        /// <summary>
        /// Throws InformativeException when the selected headphone or speaker output has no device.
        /// Probe playback skips the check, and a null hitbox device is not caught here. SetupGraphs
        /// calls this before clearing the old graph, so a throw here leaves the existing graph in
        /// place.
        /// </summary>
        private void TestConsistency()
        {
			if (soundSourceSelection == SoundSource.Probe)
			{ // no need to check if we don't use the device renderers.
				return;
			}
            if (outputSelector == OutputSelection.Headphone && headphoneRenderer == null)
            {
                OdsTrace.Instance.WriteError("No Headphone Device Selected");
                throw new InformativeException(ResourceStrings.strNoHeadphoneDeviceSelected);
            }

            if (outputSelector == OutputSelection.Speaker && speakerRenderer == null)
            {
                OdsTrace.Instance.WriteError("No Speaker Device Selected");
                throw new InformativeException(ResourceStrings.strNoSpeakerDeviceSelected);
            }

        }

        /// <summary>
        /// Returns false in four cases: no drive is selected; the drive is still not ready after
        /// one attempt to reopen it; the disc has no audio tracks; or the track index exceeds the
        /// audio-track count. Each failure sends a warning through the current context unless
        /// silent is true. SetupGraphs calls this silently and Play calls it with warnings.
        /// </summary>
        private bool CheckAudioCdSetup(bool silent)
        {
            if (cdDriveSelection == '\0')
            {
                OdsTrace.Instance.WriteError("No CD drive selected when attempting to play");
                if (!silent)
                    GiveWarning(ErrorCode.NoAudioCDSelected, Guid.Empty, ResourceStrings.strNoCdDriveSelected);
                return false;
            }
            if (!audioCD.IsCDReady()) 
            {
                OdsTrace.Instance.WriteVerbose("CD Drive not open, Open Drive");
                audioCD.SelectCDDrive(cdDriveSelection);
            }

            if (!audioCD.IsCDReady() || audioCD.GetNumAudioTracks() == 0)
            {
                if (!audioCD.IsCDReady())
                {
                    OdsTrace.Instance.WriteError("CD not opened when attempting to play");
                }
                else
                {
                    OdsTrace.Instance.WriteError("CD contains no audio tracks when attempting to play");
                }
                if (!silent)
                    GiveWarning(ErrorCode.NoAudioCDInDrive, Guid.Empty, ResourceStrings.strNoAudioCdInDrive);
                return false;
            }

            // An index equal to the audio-track count passes this test; CdTrackNo then falls back
            // to index 0.
            if (cdTrackIndex > audioCD.GetNumAudioTracks())
            {
                OdsTrace.Instance.WriteError("Selected track does not exist when attempting to play");
                if (!silent)
                    GiveWarning(ErrorCode.TrackNotExist, Guid.Empty, ResourceStrings.strTrackNotExistOrnotAudio);
                return false;
            }
            return true;
        }

        private static bool? useAuricalHitDemo = null;
        /// <summary>
        /// Checked once per process and cached in a static. It is true when a file named
        /// PmmAuricalHitDemo exists in the install base directory, with or without a .txt
        /// extension, so adding or removing that file later has no effect until restart.
        /// </summary>
        public static bool UseAuricalHitDemo
        {
            get
            {
                if (!useAuricalHitDemo.HasValue)
                {
                    string pmmPath = System.IO.Path.Combine(InstalledInfo.BaseDirectory, "PmmAuricalHitDemo");
                    useAuricalHitDemo = File.Exists(pmmPath) || File.Exists(pmmPath + ".txt");
                }
                return useAuricalHitDemo.Value;
            }
        }

        /// <summary>
        /// Rebuilds the graph from the current source, output and settings, in this order: check
        /// devices, clear the old graph, choose the renderer and mixer preferences that the graph
        /// constructors take, build the graph, then push settings. SetInputAttenuation and
        /// SetVolume do nothing without a graph, so they must come after it is built.
        /// </summary>
        private void SetupGraphs()
        {
            TestConsistency();
            ClearGraphs();
            
            try
            {
                // The buffer size and the equalizer parameter set are reapplied on every rebuild:
                // HitBox for the hitbox output, PowerLab for the others.
                equalizerWrapper.SetBufferParameters(bufferSize_ms, 0);
                equalizerWrapper.SetEqualizerParameters(
                    outputSelector == OutputSelection.Hitbox ? EqualizerParameterSet.HitBox : EqualizerParameterSet.PowerLab);
			
                switch (outputSelector)
                {
                    case OutputSelection.Headphone:
                        currentRenderer = headphoneRenderer;
                        currentMixerPreferences = headphoneMixerPreferences;
                        break;
                    case OutputSelection.Speaker:
                        currentRenderer = speakerRenderer;
                        currentMixerPreferences = speakerMixerPreferences;
                        break;
                    case OutputSelection.Hitbox:
                        // The demo renderer is chosen when the demo marker file exists, with the
                        // hitbox mixer preferences either way.
                        currentRenderer = UseAuricalHitDemo ? hitboxDemoRenderer : hitboxRenderer;
                        currentMixerPreferences = hitBoxMixerPreferences;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("OutputSelector");
                }


                switch (soundSourceSelection)
                {
                    case SoundSource.SoundFile:
                        OdsTrace.Instance.WriteVerbose("Setup Filter for SoundFile");
                        if (fileSelection != null)
                        {
                            string fileExt = Path.GetExtension(fileSelection);
                            // For .avi and .mpg files, compared ignoring case, only trace lines
                            // are written and no graph is built. equalizerGraph stays null, and
                            // Play then throws the no-valid-sound-selection exception.
                            if (String.Compare(fileExt, ".avi", true) == 0
                                || String.Compare(fileExt, ".mpg", true) == 0)
                            {
                                OdsTrace.Instance.WriteVerbose(String.Format("Setup Filter for VideoFile = {0}", fileSelection));
                                OdsTrace.Instance.WriteVerbose("Setup Filter Succeeded");
                            }
                            else
                            {
                                OdsTrace.Instance.WriteVerbose(String.Format("Setup Filter for soundfile = {0}", fileSelection));
                                equalizerGraph = new FilePlayerGraph(equalizerWrapper, fileSelection, currentRenderer, currentMixerPreferences);
                                OdsTrace.Instance.WriteVerbose("Setup Filter Succeeded");
                            }
                        }
                        else
                        {
                            OdsTrace.Instance.WriteVerbose("No Sound file selected");
                        }
                        break;
                    case SoundSource.AudioCD:
                        OdsTrace.Instance.WriteVerbose("Setup Filter for Audio CD");
                        // With no drive, or when the silent check fails, no graph is built and no
                        // warning is raised. Play repeats the check with warnings and retries this
                        // setup.
                        if (cdDriveSelection != '\0')
                        {
                            if (CheckAudioCdSetup(true))
                            {
                                OdsTrace.Instance.WriteVerbose(String.Format("Creating CD Player Graph. Drive = {0}, TrackNo = {1}",
												cdDriveSelection, CdTrackNo(cdTrackIndex)));
                                equalizerGraph = new CdPlayerGraph(equalizerWrapper, cdDriveSelection,
                                                CdTrackNo(cdTrackIndex), currentRenderer, currentMixerPreferences);
                                OdsTrace.Instance.WriteVerbose("Creating CD Player Graph Created Successfully");
                            }
                        }
                        else
                        {
                            OdsTrace.Instance.WriteVerbose("No CD Drive Selected");
                        }
                        break;
                    case SoundSource.Live:
                        equalizerGraph = new LivePlayerGraph();
                        break;
                    case SoundSource.Recording:
                        if (recordMode == RecordMode.Play)
                        {
                            OdsTrace.Instance.WriteVerbose("Setup Filter for SoundFile (play recording)");
                            // Without an existing recording the method returns at once, before any
                            // settings reach the wrapper and before the sample-format check.
                            if (!FileRecorderGraph.RecordingExists(recordingFile))
                            {
                                return;
                            }
                            equalizerGraph = new FilePlayerGraph(equalizerWrapper, recordingFile, currentRenderer, currentMixerPreferences);
                            OdsTrace.Instance.WriteVerbose("Setup Filter for SoundFile (play recording) Succeeded");
                        }
                        else
                        {
                            // In Record mode with no microphone device, no graph is built and
                            // equalizerGraph stays null.
                            if (microphoneCapturer != null)
                            {
                                OdsTrace.Instance.WriteVerbose("Setup Filter for Recording");
                                // Reading the MultiFilterWrapper property creates the multi-filter
                                // wrapper on first use; the recorder receives the current
                                // BufferTime.
                                equalizerGraph =
                                    new FileRecorderGraph(MultiFilterWrapper, microphoneCapturer, recordingFile, bufferTime_ms);
                                captureGraph = (FileRecorderGraph)equalizerGraph;
                                OdsTrace.Instance.WriteVerbose("Setup Filter for Recording Succeeded");
                            }
                        }
                        break;
					case SoundSource.Probe:
						// The probe graph is built with the ear last set through MeasurementEar.
						equalizerGraph = new ProbePlayerGraph(probePresenter, measurementEar);
						OdsTrace.Instance.WriteVerbose("Setup Grahp for ProbePlaying Succeeded");
						break;
                    default:
                        OdsTrace.Instance.WriteError(String.Format("SoundSourceSelection : {0}( = {1}) not supported", 
												(int)soundSourceSelection, soundSourceSelection.ToString()));
                        throw new NotSupportedException(ResourceStrings.strSoundSourceSelectionNotSupported);
                }

                // Settings are grouped between BeginUpdate and EndUpdate, and EndUpdate runs even
                // if a setter throws. Clearing calibrating here means every rebuild leaves
                // calibration off and applies the selected output's offset.
                equalizerWrapper.BeginUpdate();
                try
                {
                    calibrating = false;
                    SetInputAttenuation();
                    SetCalibration();
                    SetVolume();
                    // Assigning the field back through the property resends the mono flag to the
                    // wrapper.
                    ForceMono = forceMono;
                }
                finally
                {
                    equalizerWrapper.EndUpdate();
                }


                if (equalizerGraph != null)
                {
                    // Handlers are attached only to a newly built graph; without a graph, none of
                    // these events will fire.
                    equalizerGraph.DeviceLost += DeviceLostHandler;
                    equalizerGraph.PlayingStopped += equalizerGraph_PlayingStopped;
                    equalizerGraph.PlayingStarted += equalizerGraph_PlayingStarted;
                    equalizerGraph.OneSecondEvent += equalizerGraph_OneSecondEvent;
                    equalizerGraph.Warning += equalizerGraph_Warning;
                }

                if (captureGraph != null)
                {
                    // The stored microphone gain is applied to a new recorder so that it matches
                    // the last MicrophoneLevel setting.
                    captureGraph.MixerLevel = microphoneLevel;
                }
                // Graphs other than the recorder must deliver 44100 Hz, 2-channel, 16-bit audio;
                // for example, a 48000 Hz file throws with 48000 in the message. The graph stays
                // assigned to equalizerGraph when this throws.
                if (equalizerGraph != null && soundSourceSelection != SoundSource.Recording)
                {
                    if (equalizerGraph.WaveFormat.SamplesPerSecond != 44100)
                    {
                        throw new InformativeException(String.Format(ResourceStrings.strInvalidSampleRate, equalizerGraph.WaveFormat.SamplesPerSecond));
                    }
                    if (equalizerGraph.WaveFormat.NoOfChannels != 2)
                    {
                        throw new InformativeException(String.Format(ResourceStrings.strInvalidNoOfChannels, equalizerGraph.WaveFormat.NoOfChannels));
                    }
                    if (equalizerGraph.WaveFormat.BitsPerSample != 16)
                    {
                        throw new InformativeException(String.Format(ResourceStrings.strInvalidNoOfBitsPerSample, equalizerGraph.WaveFormat.BitsPerSample));
                    }
                }
            }
            catch (Exception e)
            {
                // File-not-found, license, sound-format and no-hardware errors become
                // InformativeException with a readable message; for a missing file, that message
                // also carries the file name. Other exceptions are rethrown.
                string warningText = String.Empty;
                if ((e is System.IO.FileNotFoundException)
                   || (e is LicenseException)
                     || (e is SoundFormatException)
                    || (e is NoHardwareException))
                {
                    if (e is System.IO.FileNotFoundException)
                    {
                        warningText =
                            string.Format(ResourceStrings.strFileNotFoundMessage, e.Message, ((FileNotFoundException)e).FileName);
                    }
                    else
                    {
                        warningText = e.Message;
                    }
                    throw new InformativeException(warningText);
                }
                throw e;
            }
        }

        private void equalizerGraph_Warning(object sender, EventArgs<string> e)
        {
            // Graph warnings are reported as BufferingProblem with an empty id, through the
            // current context.
            GiveWarning(ErrorCode.BufferingProblem, Guid.Empty, e.Value);
        }

        /// <summary>
        /// Reports the graph's state at the time the event arrives to the current context's
        /// listeners.
        /// </summary>
        void equalizerGraph_PlayingStarted(object sender, EventArgs e)
        {
            contextEvents[currentContext].SendPlayStateChanged(this, equalizerGraph.State);
        }

        /// <summary>
        /// If the old graph is not stopped, its current state is reported before disposal. The
        /// Warning handler is detached, then the graph is disposed and both graph fields are set to
        /// null.
        /// </summary>
        public void ClearGraphs()
        {
            if (equalizerGraph != null && equalizerGraph.State != PlayState.Stopped)
            {
                contextEvents[currentContext].SendPlayStateChanged(this, equalizerGraph.State);
            }
			captureGraph = null;
			if (equalizerGraph != null)
			{
                equalizerGraph.Warning -= equalizerGraph_Warning;
				equalizerGraph.Dispose();
				equalizerGraph = null;
			}
        }

        /// <summary>
        /// Applies source, output, file, volume and track together and rebuilds once, rather than
        /// once per property setter. A recording is cleaned up before switching away from
        /// Recording. If the rebuild throws, the new field values are kept.
        /// </summary>
        public void ChangeSetup(SoundSource soundSource, OutputSelection outputSelector, string fileSelection, Volume volume, int cdTrackIndex)
        {
            if (soundSourceSelection == SoundSource.Recording && soundSource != SoundSource.Recording)
            {
                FileRecorderGraph.CleanUp(recordingFile);
            }
            this.soundSourceSelection = soundSource;
            this.outputSelector = outputSelector;
            this.fileSelection = fileSelection;
            currentVolume.Initialize(volume);
            this.cdTrackIndex = cdTrackIndex;
            SetupGraphs();
        }

		/// <summary>
		/// Maps a zero-based index into the audio-only list from GetCDContent to the TrackIndex of
		/// that entry. It returns 0 when there is no content or no tracks, and an index at or past
		/// the end falls back to the first entry.
		/// </summary>
		private int CdTrackNo(int cdTrackIndex)
        {
			ICdContent cdContent = GetCDContent();
			if (cdContent == null || cdContent.TrackCount == 0) 
			{
				return 0;
			} 
			else 
			{
				if (cdTrackIndex >= cdContent.TrackCount)
					cdTrackIndex = 0;
				return cdContent[cdTrackIndex].TrackIndex;
			}
		}

		public SoundSource SoundSourceSelection
		{
			get
			{
				return soundSourceSelection;
			}

			// The old recording is cleaned up only after the new setup succeeds. If SetupGraphs
			// throws, the previous source is restored and the exception rethrown, with no further
			// rebuild.
			set
			{
				bool tryDelete = (soundSourceSelection == SoundSource.Recording && value != SoundSource.Recording);
                SoundSource oldSelection = soundSourceSelection;

				soundSourceSelection = value;

				try
				{
					SetupGraphs();
				}
                catch
				{
					soundSourceSelection = oldSelection;
					throw;
				}

				if (tryDelete)
				{
					FileRecorderGraph.CleanUp(recordingFile);
				}
			}
		}

		public OutputSelection OutputSelector
		{
			get
			{
				return outputSelector;
			}
            // Rebuilds only when the output really changes; if the rebuild throws, the previous
            // output is restored and the exception rethrown.
            set
            {
                OutputSelection oldSelection = outputSelector;
				bool neededChange = (outputSelector != value);
                outputSelector = value;
                try
                {
					if (neededChange)
					{
						SetupGraphs();
					}
                }
                catch
                {
                    outputSelector = oldSelection;
                    throw;
                }
            }
        }

        private SignalType signalType;
        public SignalType SignalType
        {
            get { return signalType; }
            set { signalType = value; }
        }

        private string fileSelection;
        public string FileSelection
        {
			get
			{
				return fileSelection;
			}
			// Always rebuilds, even for the same file. On failure the old file is restored and a
			// second rebuild is tried, so a graph for the previous file can exist again. Any error
			// from that retry is swallowed and the first error is rethrown.
			set
			{
                var oldFile = fileSelection;
				fileSelection = value;
				try
				{
					SetupGraphs();
				}
				catch (Exception e)
				{
                    fileSelection = oldFile;
					try
					{
						SetupGraphs();
					}
					catch
					{}
					throw e;
				}
			}
        }

		bool calibrating;
        /// <summary>
        /// Setting true makes SetCalibration use a zero offset. Any later SetupGraphs sets it back
        /// to false.
        /// </summary>
        public bool Calibrating
        {
			get
			{
				return calibrating;
			}
            set
            {
                calibrating = value;
                SetCalibration();
            }
        }

		bool calibrationModeActive;
		public bool CalibrationModeActive
		{
			get
			{
				return calibrationModeActive;
			}

			// A separate flag from Calibrating. It goes to the graph when one exists, otherwise
			// straight to the equalizer wrapper.
			set
			{
				calibrationModeActive = value;
                if (equalizerGraph != null)
                {
                    equalizerGraph.Calibrating = value;
                }
                else if (equalizerWrapper != null)
				{
					equalizerWrapper.Calibrating = value;
				}
			}
		}

        /// <summary>
        /// Chooses the offset of the selected output and adds a mono correction: 0 when mono, -3.5
        /// otherwise. Example: a headphone offset of 2.0 per side with mono off gives -1.5, sent to
        /// the wrapper in tenths as -15; the default hitbox offset of 10 with mono on gives 100.
        /// The int cast truncates toward zero, so -1.55 becomes -15.
        /// </summary>
        private void SetCalibration()
        {
			if (calibrating)
			{
				currentCalibrationOffset = new Volume(0, 0);
			}
			else
			{
				double forceMonoValue = (Mono) ? 0 : -3.5;
				switch(outputSelector)
				{
					case OutputSelection.Headphone:
                        currentCalibrationOffset = new Volume(headphoneCalibrationOffset.LeftVolume + forceMonoValue,
                                                              headphoneCalibrationOffset.RightVolume + forceMonoValue);
						break;
					case OutputSelection.Speaker:
                        currentCalibrationOffset = new Volume(speakerCalibrationOffset.LeftVolume + forceMonoValue,
                                     speakerCalibrationOffset.RightVolume + forceMonoValue);
						break;
                    case OutputSelection.Hitbox:
                        currentCalibrationOffset = new Volume(hitBoxCalibrationOffset.LeftVolume + forceMonoValue,
                             hitBoxCalibrationOffset.RightVolume + forceMonoValue);
                        OdsTrace.Instance.WriteVerbose(String.Format("SetCalibration() (Hitbox) objectId = {0}, currentCalibrationOffset = {1}" ,
                             ObjectId.Instance.GetObjectId(this), currentCalibrationOffset));
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
			// The graph receives the offset as a Volume, while the wrapper always receives it in
			// tenths, with or without a graph.
			if (equalizerGraph != null)
            {
                equalizerGraph.CalibrationOffset = currentCalibrationOffset;
            }
            equalizerWrapper.SetSpeakerCalibration((int)(currentCalibrationOffset.LeftVolume * 10), (int)(currentCalibrationOffset.RightVolume * 10));

            // Outside calibration, the room calibration follows the output. Headphone gets a newly
            // constructed RoomCalibration, Speaker the stored room calibration, and Hitbox the
            // stored hitbox calibration only if one was set. Assigning through the RoomCalibration
            // property forwards the value to the wrapper.
            if (!calibrating)
			{
				switch (outputSelector)
				{
					case OutputSelection.Headphone:
						RoomCalibration = new RoomCalibration();
						break;
					case OutputSelection.Speaker:
						RoomCalibration = roomCalibration;
						break;
					case OutputSelection.Hitbox:
						if (hitBoxCalibration != null)
						{
							RoomCalibration = hitBoxCalibration;
						}
						OdsTrace.Instance.WriteVerbose(String.Format("SetCalibration()  (Hitbox) objectId = {0}, left hitBoxCalibration[80] = {1}" ,
                            ObjectId.Instance.GetObjectId(this), hitBoxCalibration != null ? hitBoxCalibration[EarStates.Left][80].ToString() : "Null" ));
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
        }

        /// <summary>
        /// Stores a one-ear offset for any output. It takes effect at once only when that output is
        /// the selected one; otherwise it waits for the next SetCalibration. Ears other than Left
        /// and Right throw in EarStatesFrom.
        /// </summary>
        public void SetCalibrationOffset(OutputSelection outputSelection, Ear ear, double offset)
        {
            switch (outputSelection)
            {
                case OutputSelection.Headphone:
                    headphoneCalibrationOffset[EarStatesFrom(ear)] = offset;
                    break;
                case OutputSelection.Speaker:
                    OdsTrace.Instance.WriteVerbose(String.Format("SetCalibrationOffset (Speaker) objectId = {0}, Ear = {1}, offset = {2}",
                        ObjectId.Instance.GetObjectId(this),  ear , offset));
                    speakerCalibrationOffset[EarStatesFrom(ear)] = offset;
                    break;
                case OutputSelection.Hitbox:
                    OdsTrace.Instance.WriteVerbose(String.Format("SetCalibrationOffset (Hitbox) objectId = {0}, Ear = {1}, offset = {2}",
                        ObjectId.Instance.GetObjectId(this), ear, offset));
                    hitBoxCalibrationOffset[EarStatesFrom(ear)] = offset;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            if (outputSelector == outputSelection)
            {
                SetCalibration();
            }
        }


        /// <summary>
        /// Every assignment is sent to the wrapper. SetCalibration reads the flag through Mono, so
        /// changing it alone does not reapply the -3.5 correction until the next SetCalibration or
        /// SetupGraphs.
        /// </summary>
        public bool ForceMono
        {
            get
            {
                return forceMono;
            }
            set
            {
                forceMono = value;
                equalizerWrapper.SetForceMono(forceMono);
            }
        }


        private double recordingRms;

        /// <summary>
        /// Updated only by Stop, after a recording made in Record mode.
        /// </summary>
        public double RecordingRms
        {
            get { return recordingRms; }
        }

        public bool Mono
        {
            get
            {
                return ForceMono;
            }
        }

        /// <summary>
        /// When the current renderer has only the right channel selected, every ear maps to Right.
        /// Otherwise the ear is returned unchanged, including before any renderer is chosen.
        /// </summary>
        public Ear LogicEarToSignalEar(Ear ear)
        {
            if (currentRenderer != null && currentRenderer.SelectedSpeakerChannels == SpeakerChannels.Right)
            {
                return Ear.Right;
            }
            else
            {
                return ear;
            }
        }

        /// <summary>
        /// Only Left and Right are accepted; any other Ear value throws NotSupportedException.
        /// </summary>
        public static EarStates EarStatesFrom(Ear ear)
        {
            switch (ear)
            {
                case Ear.Left:
                    return EarStates.Left;
                case Ear.Right:
                    return EarStates.Right;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Hands the shared Volume instance to the graph. Without a graph it does nothing;
        /// SetupGraphs calls it again once a graph exists.
        /// </summary>
        private void SetVolume()
        {
            if (equalizerGraph != null)
            {
                equalizerGraph.CurrentVolume = currentVolume;
                OdsTrace.Instance.WriteVerbose(String.Format("SetVolume() {0} ObjectId = {1}", currentVolume, ObjectId.Instance.GetObjectId(this)));
            }
        }

        public Volume CurrentVolume
        {
            get
            {
                return currentVolume;
            }

            // Copies the new values into the existing instance instead of replacing it, which
            // keeps the change subscription working.
            set
            {
                currentVolume.Initialize(value);
            }
        }


		/// <summary>
		/// Width of the microphone level scale: external values 0 to 1 map linearly onto -50 to 0
		/// dB.
		/// </summary>
		private const double microphoneLevelDbRange = 50.0;

		/// <summary>
		/// Clamps to 0..1, then converts dB to a linear gain. Example: 0.5 gives -25 dB and a gain
		/// of 10^(-1.25), about 0.056; 0 gives about 0.0032 and 1 gives 1.
		/// </summary>
		private double ToInternalMicrophoneLevel(double externalLevel)
        {
			externalLevel = externalLevel > 1 ? 1 : externalLevel < 0 ? 0 : externalLevel;
			double levelDb = -microphoneLevelDbRange + microphoneLevelDbRange * externalLevel;
			return Math.Pow(10, levelDb / 20);
		}

		/// <summary>
		/// Inverse of ToInternalMicrophoneLevel, clamped to 0..1: a gain of 0.056 gives
		/// (20*log10(0.056)+50)/50, about 0.5. A gain of 0, the field's initial value, makes Log10
		/// return negative infinity, which clamps to 0.
		/// </summary>
		private double ToExternalMicrophoneLevel(double internalLevel)
        {
			double result = (20 * Math.Log10(internalLevel) + microphoneLevelDbRange) / microphoneLevelDbRange;
			return result > 1 ? 1 : result < 0 ? 0 : result;
		}

		private double microphoneLevel;
		public double MicrophoneLevel
		{
			get
			{
				return ToExternalMicrophoneLevel(microphoneLevel);
			}
			// Stores the linear gain. It reaches a recorder at once if one exists, and otherwise
			// when SetupGraphs next builds one.
			set
			{
				microphoneLevel = ToInternalMicrophoneLevel(value);
				if (captureGraph != null)
				{
					captureGraph.MixerLevel = microphoneLevel;
				}
			}
		}

        private bool controlUnusedMixerLines;

		/// <summary>
		/// Written into all three per-output preferences and the current one, so the setting holds
		/// whichever output is chosen later.
		/// </summary>
		public bool ControlUnusedMixerLines
		{
			get
			{
				return controlUnusedMixerLines;
			}
			set
			{
				controlUnusedMixerLines = value;
                speakerMixerPreferences.ControlUnusedMixerLines = controlUnusedMixerLines;
                headphoneMixerPreferences.ControlUnusedMixerLines = controlUnusedMixerLines;
                hitBoxMixerPreferences.ControlUnusedMixerLines = controlUnusedMixerLines;
                currentMixerPreferences.ControlUnusedMixerLines = controlUnusedMixerLines;
			}
		}

        private int bufferTime_ms = 50;

		public int BufferTime
		{
			get
			{
				return bufferTime_ms;
			}
            // Accepts 5 to 1000 ms inclusive and rebuilds the graph on every valid assignment,
            // even an unchanged one. An out-of-range value is traced and throws, and the old value
            // is kept.
            set
            {
                if (value >= 5 && value <= 1000)
                {
                    bufferTime_ms = value;
                    // To make sure that the soundcontrol object is primed with the new
                    // value when becoming busy again (play), we re-setup
                    // all filters which is quite drastic but should only happend
                    // if the user has changed the 'verbose' span of a recording
                    SetupGraphs();
                }
                else
                {
                    OdsTrace.Instance.WriteError(String.Format("Buffer time out of range. Value = {0}", value));            
                    throw new ArgumentOutOfRangeException(ResourceStrings.StrBuffertime);
                }
            }
        }

        private uint bufferSize_ms = 24;

        public uint BufferSize
        {
            get
            {
                return bufferSize_ms;
            }

            // Pushed to the wrapper only when the value changes; SetupGraphs also reapplies it on
            // every rebuild.
            set
            {
                if (bufferSize_ms != value)
                {
                    bufferSize_ms = value;
                    equalizerWrapper.SetBufferParameters(bufferSize_ms, 0);
                }
            }
        }


        /// <summary>
        /// Values below 1 are stored as 1.
        /// </summary>
        public int FftAdjust
        {
            get
            {
                return fftAdjust;
            }
            set
            {
                if (value < 1)
                {
                    value = 1;
                }

                fftAdjust = value;
            }
        }

		/// <summary>
		/// Values below 1 are stored as 1. UpdateVu uses this as the queue depth, so readings reach
		/// the VU interfaces VuAdjust ticks after they are polled.
		/// </summary>
		public int VuAdjust
		{
			get
			{
				return vuAdjust;
			}
			set
			{
				if (value < 1)
				{
					value = 1;
				}
				vuAdjust = value;
			}
		}

        double inputAttenuationCd_dB;

        /// <summary>
        /// Only an AudioCD source with UseInputAttenuation on receives InputAttenuationCd; every
        /// other case sends 0. Before a graph exists nothing is sent, and SetupGraphs calls this
        /// again after building one.
        /// </summary>
        private void SetInputAttenuation()
        {
            if (equalizerGraph != null)
            {
                double attenuation = 0;
                if (useInputAttenuation)
                {
                    switch (soundSourceSelection)
                    {
                        case SoundSource.AudioCD:
                            attenuation = inputAttenuationCd_dB;
                            break;
                    
                    }
                }
                if (equalizerGraph != null)
                {
                    equalizerGraph.InputAttenuation = attenuation;
                }
            }
        }


        public double InputAttenuationCd
        {
            get
            {
                return inputAttenuationCd_dB;
            }

            set
            {
                inputAttenuationCd_dB = value;
                SetInputAttenuation();
            }
        }

        bool useInputAttenuation;
        public bool UseInputAttenuation
        {
            get
            {
                return useInputAttenuation;
            }

            set
            {
                useInputAttenuation = value;
                SetInputAttenuation();
            }
        }

        public void Play()
        {
            // Passes -1 for both start position and duration.
            Play(-1,-1);
        }

        /// <summary>
        /// Checks preconditions in this order before running the graph. Recording needs a
        /// microphone, and playing back a recording needs an existing recording. For CD,
        /// CheckAudioCdSetup must pass (it warns through the current context), and a graph is
        /// rebuilt if none exists yet. Any source still without a graph ends in
        /// InformativeException.
        /// </summary>
        public void Play(int startPosmSec, int durationmSec)
        {
            OdsTrace.Instance.WriteVerbose("Entered Play");

            if (soundSourceSelection == SoundSource.Recording
                && recordMode == RecordMode.Record
                && microphoneCapturer ==  null)
            {
                throw new InformativeException(ResourceStrings.strNoMicrophoneDeviceSelected);
            }

            if (soundSourceSelection == SoundSource.Recording
                && recordMode == RecordMode.Play
                && !RecordingExists)
            {
                throw new InformativeException(ResourceStrings.strNoSoundRecorded);
            }

            if (soundSourceSelection == SoundSource.AudioCD)
            {
                if (!CheckAudioCdSetup(false))
                {
                    throw new InformativeException();
                }
                if (equalizerGraph == null)
                {
                    OdsTrace.Instance.WriteVerbose("In Play SimulatorGraph not setup");
                    SetupGraphs();
                    if (equalizerGraph == null)
                    {
                        OdsTrace.Instance.WriteError("Unknown error occurred Unable to play create CdPlayerGraph.");
                        throw new InformativeException(ResourceStrings.strUnknownCdPlayerError);
                    }
                }
            }

            if (equalizerGraph == null)
            {
                throw new InformativeException(ResourceStrings.strUnableToPlayNoValidSoundSelection);
            }

            equalizerGraph.Run(startPosmSec, durationmSec);
            
            OdsTrace.Instance.WriteVerbose("In Play: SimulatorGraph.Run called successfully");
            // Set only after Run returns, so a throwing Run leaves the local state unchanged.
            localPlayState = PlayState.Running;

            OdsTrace.Instance.WriteVerbose("In Play: FFT and VU started");
        }

		/// <summary>
		/// Returns quietly when there is no graph. After a recording in Record mode, it keeps the
		/// graph's RemainingTime as the recording length and reads the RMS from multiFilterWrapper,
		/// which was created when SetupGraphs built the recorder graph.
		/// </summary>
		public void Stop()
		{
			OdsTrace.Instance.WriteVerbose("Entered Rem.Logic.SoundControl.Stop()");
            if (equalizerGraph == null)
            {
                OdsTrace.Instance.WriteWarning("simulatorGraph is null");
                return;
            }

			equalizerGraph.Stop();

			localPlayState = PlayState.Stopped;
			if (soundSourceSelection == SoundSource.Recording && recordMode == RecordMode.Record)
			{
				recordingLength = equalizerGraph.RemainingTime;	
				recordingRms = multiFilterWrapper.GetNewRecordingRms;
			}
			contextEvents[currentContext].SendPlayStateChanged(this, equalizerGraph.State);
		}
        
        /// <summary>
        /// Pauses and reports only when the graph is not already paused, so repeated calls raise no
        /// further events.
        /// </summary>
        public void Pause()
        {
            OdsTrace.Instance.WriteVerbose("Entered Pause");
            if (equalizerGraph == null)
            {
                return;
            }

            if (equalizerGraph.State != PlayState.Paused)
            {
                equalizerGraph.Pause();
                localPlayState = PlayState.Paused;
                contextEvents[currentContext].SendPlayStateChanged(this, equalizerGraph.State);
            }
        }

		public Context CurrentContext
		{
			get
			{
				return currentContext;
			}

			// Redirects every later event and warning to the EventSet for the new value. Listeners
			// on other contexts receive nothing until the context is switched back.
			set
			{
				currentContext = value;
			}
		}

		/// <summary>
		/// Returns the set for the context current at the time of the call, so listeners must
		/// subscribe after switching to the context they want.
		/// </summary>
		public EventSet ContextEvents
		{
			get
			{
				return contextEvents[currentContext];
			}
		}

        /// <summary>
        /// Reports Stopped when no graph exists, for example after a video file was selected or
        /// setup returned early.
        /// </summary>
        public PlayState State
        {
            get
            {
				if (equalizerGraph == null)
				{
					return PlayState.Stopped;
				}
                return equalizerGraph.State;
            }
        }

        private RecordMode recordMode;
        public RecordMode CurrentRecordMode
        {
            get
            {
               return recordMode;
            }

            // Rebuilds only when the mode changes while the source is Recording; otherwise the new
            // mode is used at the next setup.
            set
            {
                if (value != recordMode)
                {
                    recordMode = value;
                    if (soundSourceSelection == SoundSource.Recording)
                    {
                        SetupGraphs();
                    }
                }
            }
        }

        /// <summary>
        /// False while a recording is in progress, since the file is still being written; otherwise
        /// FileRecorderGraph decides from the file itself.
        /// </summary>
        public bool RecordingExists
        {
            get
            {
                if (localPlayState == PlayState.Running
                    && soundSourceSelection == SoundSource.Recording
                    && recordMode == RecordMode.Record)
                {
                    return false;
                }
                return FileRecorderGraph.RecordingExists(recordingFile);
            }
        }

		private TimeSpan recordingLength;
		/// <summary>
		/// Gives zero whenever RecordingExists is false, even if an older length is still stored.
		/// </summary>
		public TimeSpan RecordingLength
		{
			get
			{
				if (!RecordingExists)
				{
					return TimeSpan.Zero;
				}
				return recordingLength;
			}
		}

        private string recordingFile;
        public string RecordingFile
        {
            get
            {
                return recordingFile;
            }
            // Rebuilds only while in Record mode, restoring the old path if that rebuild throws.
            // In Play mode the new path is used at the next setup.
            set
            {
                var oldFile = recordingFile;
                recordingFile = value;
                if (soundSourceSelection == SoundSource.Recording
                    && recordMode == RecordMode.Record)
                {
                    try
                    {
                        SetupGraphs();
                    }
                    catch
                    {
                        recordingFile = oldFile;
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// When the recording is being played back, the graph is torn down first so the file is no
        /// longer held by it, and the finally block rebuilds it even if deletion throws. Access and
        /// IO errors from the delete are only traced; other exceptions propagate.
        /// </summary>
        public void DeleteRecording()
        {
            // we are involved in a thread no return scenario
            // if the recording file is being used by a running equalizerGraph (RecordMode.Play).

            bool renewGraph = false;
            if (localPlayState == PlayState.Running
                && soundSourceSelection == SoundSource.Recording
                && recordMode == RecordMode.Play)
            {
                ClearGraphs();
                renewGraph = true;
            }
            try
            {
                FileRecorderGraph.CleanUp(recordingFile);
                if (File.Exists(recordingFile))
                {
                    try
                    {
                        File.Delete(recordingFile);
                    }
                    catch (Exception e)
                    {
                        if (e is UnauthorizedAccessException || e is IOException)
                        {
                            OdsTrace.Instance.WriteError(string.Format("File '{0}' could not be deleted or renamed", recordingFile));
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
                if (renewGraph)
                {
                    SetupGraphs();
                }
            }
        }

		private bool repeatPlaying;

		/// <summary>
		/// Raises the change event on every assignment, even an unchanged one. The stopped handler
		/// reads it to decide whether to restart playback.
		/// </summary>
		public bool RepeatPlaying
		{
			get
			{
				return repeatPlaying;
			}
			set
			{
				repeatPlaying = value;
				contextEvents[currentContext].SendRepeatPlayingChanged(this, value);
			}
		}

		private FftCurve audiogram;

		/// <summary>
		/// Only stores the curve.
		/// </summary>
		public void SetAudiogram(FftCurve audiogram)
		{
			this.audiogram = audiogram;
		}

		public static char[] AvailableCDDrives()
		{
			return AudioCD.GetCDDriveLetters();
		}


		/// <summary>
		/// The drive is stored before it is opened, so a drive that cannot be opened stays selected
		/// after the exception. On success the disc's track table is read, and the graph is rebuilt
		/// only when the source is AudioCD.
		/// </summary>
		public void SelectDrive(char drive)
		{
			cdDriveSelection = drive;
			if (drive == '\0')
			// if /drive/ is '\0', we don't have to open a drive
				return;
			
			if (!audioCD.SelectCDDrive(drive))
			{
                OdsTrace.Instance.WriteError("Trying to select a CD drive that cannot be opened");
				throw new InformativeException(ResourceStrings.strSelectedDriveNotACdDrive);
			}

			GetCDContent(); // Force load content
            if (soundSourceSelection == SoundSource.AudioCD)
            {
                SetupGraphs();
			}
        }

		/// <summary>
		/// Walks disc tracks 1 to N and keeps only audio tracks, each built with its disc track
		/// number and length. A failed refresh, or a disc with no audio tracks, yields null instead
		/// of an empty list. Example: tracks 1 (data), 2 and 3 (audio) give two entries, and entry
		/// 0 is the one built from disc track 2.
		/// </summary>
		public ICdContent GetCDContent()
		{
           	CdContent result = null;
            if (audioCD.RefreshContent())
			{
				int noTracks = audioCD.GetNumTracks();
				if (noTracks > 0)
				{
					for (int i = 1; i <= noTracks; i++)
					{
						if (audioCD.IsAudioTrack(i))
						{
							if (result == null)
							{
								result = new CdContent();
							}
							TimeSpan length = AudioCD.GetLength(audioCD.TrackSize(i));
							CdTrack cdTrack = new CdTrack(null, length, i);
							result.Add(cdTrack);

						}
					}
				}
			}

            if (result != null)
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// The index is stored before it is validated, so a rejected index stays in cdTrackIndex.
        /// It is checked against the zero-based audio-track range and the graph rebuilt only when
        /// the CD is ready; otherwise it is stored unchecked.
        /// </summary>
        public void SelectTrackIndex(int trackIndex)
        {
            // we only need to set the current player
            cdTrackIndex = trackIndex;
			if (audioCD.IsCDReady())
			{
				if (trackIndex < 0 || trackIndex >= audioCD.GetNumAudioTracks())
				{
                    OdsTrace.Instance.WriteWarning("An illegal track has been selected.");
					throw new InformativeException(ResourceStrings.strTrackDoesNotExist);
				}
				SetupGraphs();
			}
        }

		/// <summary>
		/// Sends through the EventSet of the current context only.
		/// </summary>
		private void GiveWarning(ErrorCode errorCode, Guid id, string text)
		{
			contextEvents[currentContext].SendWarning(this, errorCode, id, text);
		}

		/// <summary>
		/// On starts the VU timer unless the debug constants suppress VU; off stops it.
		/// </summary>
		public void GenerateFftAndVu(bool on)
		{
			if (on)
			{
				if (!debugValidationConstants.GenerateNoVu)
				{
					StartVu();
				}
			}
			else
			{
				StopVu();
			}
		}

        private ISetVuData outputVuInterface;

		public ISetVuData OutputVuInterface
        {
            get
            {
                return outputVuInterface;
            }

            set
            {
                outputVuInterface = value;
            }
        }

		private ISetVuData inputVuInterface;
		public ISetVuData InputVuInterface
		{
			get
			{
				return inputVuInterface;
			}

			set
			{
				inputVuInterface = value;
			}
		}

        /// <summary>
        /// VU values flow while playing, and also while paused during a recording in Record mode.
        /// </summary>
        private bool DeliverFftAndVu()
        {
			return localPlayState == PlayState.Running
				|| (localPlayState == PlayState.Paused
					&& soundSourceSelection == SoundSource.Recording
					&& recordMode == RecordMode.Record);
        }

		/// <summary>
		/// One input and one output reading taken on the same tick.
		/// </summary>
		private class VuValues
		{
			public VuData Input = new VuData();
			public VuData Output = new VuData();
		}

		/// <summary>
		/// Restarting discards the old timer and any queued readings. The new timer fires at once
		/// and then repeats every vuRate.
		/// </summary>
		internal void StartVu()
		{
			if (vuTimer != null)
			{
				StopVu();
			}
			inputVuData = new VuData();
			outputVuData = new VuData();
			vuQueue.Clear();
			vuTimer = new Timer(UpdateVu, null, 0, vuRate);
		}

		/// <summary>
		/// Safe to call with no timer running; queued readings are dropped either way.
		/// </summary>
		internal void StopVu()
		{
            if (vuTimer != null)
                vuTimer.Dispose();
			vuTimer = null;
			vuQueue.Clear();
		}

		private VuData inputVuData;
		private VuData outputVuData;
		private const int vuRate = 64; // Hz

		private Timer vuTimer;
		private int vuReentrant;

		/// <summary>
		/// Runs on timer threads. A tick polls both VU readings only when an interface is attached,
		/// the multi-filter wrapper exists, both reads report new data, the debug switch allows it,
		/// and the queue holds at most VuAdjust entries. Output levels are reduced by the wrapper's
		/// output boost before queuing. Example with VuAdjust 1: the queue fills to 2, then each
		/// tick removes the oldest reading, so delivered readings trail by one tick.
		/// </summary>
		public void UpdateVu(object stateInfo)
		{
			VuValues vuValues = new VuValues();

			if (outputVuInterface != null || inputVuInterface != null)
			{
				if (multiFilterWrapper != null
					&& multiFilterWrapper.GetNewInputVu(vuValues.Input)
					&& multiFilterWrapper.GetNewOutputVu(vuValues.Output)
					&& !debugValidationConstants.DontSignalVu
					&& (vuQueue.Count <= vuAdjust))
				{
					vuValues.Output.VuLeft -= TonePoint.IntLevel(MultiFilterWrapper.OutputBoostLeft);
					vuValues.Output.VuRight -= TonePoint.IntLevel(MultiFilterWrapper.OutputBoostRight);
					vuQueue.Enqueue(vuValues);
				}
			}

			if (DeliverFftAndVu() && vuQueue.Count > vuAdjust)
			{
				VuValues values = (VuValues)vuQueue.Dequeue();
				// If a previous tick is still inside the delivery block, this tick's dequeued pair
				// is dropped instead of delivered.
				if (Interlocked.Exchange(ref vuReentrant, 1) == 0)
				{
					try
					{
						if (inputVuInterface != null)
						{
							lock (fftAndVuReentrant)
							{
								inputVuInterface.UpdateVuData(values.Input);
							}
						}

						if (outputVuInterface != null)
						{
							lock (fftAndVuReentrant)
							{
								outputVuInterface.UpdateVuData(values.Output);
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
        
		/// <summary>
		/// Defaults to 3 minutes; the one-second handler stops a recording once the reported time
		/// reaches it.
		/// </summary>
		private TimeSpan maxRecordingTime = new TimeSpan(0, 3, 0);
		public TimeSpan MaxRecordingTime
		{
			get
			{
				return maxRecordingTime;
			}
			set
			{
				maxRecordingTime = value;
			}
		}

		private EarStates measurementEar;
		/// <summary>
		/// Write-only. The ear goes to the wrapper at once and is kept for the next
		/// ProbePlayerGraph.
		/// </summary>
		public EarStates MeasurementEar
		{
			set
			{
				measurementEar = value;
				equalizerWrapper.SetMeasurementEar(value);
			}
		}
		private RoomCalibration roomCalibration;
		private RoomCalibration hitBoxCalibration;

		/// <summary>
		/// Reads and writes the hitbox calibration while the output is Hitbox, and the room
		/// calibration otherwise. Every assignment also goes to the wrapper, null included.
		/// </summary>
		public RoomCalibration RoomCalibration
		{
			get
			{
				return (outputSelector == OutputSelection.Hitbox) ? hitBoxCalibration : roomCalibration;
			}
			set
			{
				if (outputSelector == OutputSelection.Hitbox)
				{
					hitBoxCalibration = value;
				}
				else
				{
					roomCalibration = value;
				}
				equalizerWrapper.SetRoomCalibration(value);
			}
		}

		private IntVector21 vocalEffortCorrectionValues;

		public IntVector21 VocalEffortCorrectionValues
		{
			get
			{
				return vocalEffortCorrectionValues;
			}
			// Sent to the wrapper only when the != comparison with the stored value reports a
			// difference.
			set
			{
				if (vocalEffortCorrectionValues != value)
				{
					vocalEffortCorrectionValues = value;
					equalizerWrapper.SetVocalEffort(value);
				}
			}
		}

		private IntVector161 offsetValues;

		public IntVector161 OffsetValues
		{
			get
			{
				return offsetValues;
			}
			// Sent to the wrapper only when the != comparison with the stored value reports a
			// difference.
			set
			{
				if (offsetValues != value)
				{
					offsetValues = value;
					equalizerWrapper.SetOffset(value);
				}
			}
		}

		/// <summary>
		/// Exposes the wrapper's batching. Pair each call with EndUpdate, as SetupGraphs does
		/// inside try/finally.
		/// </summary>
		public void BeginUpdate()
		{
			equalizerWrapper.BeginUpdate();
		}

		public void EndUpdate()
		{
			equalizerWrapper.EndUpdate();
		}

		private int durationTime;

		public int DurationTime
		{
			get
			{
				return durationTime;
			}
			set
			{
                if (durationTime != value)
                {
                    durationTime = value * 1000;
                }
			}
		}

        #region Handlers

        /// <summary>
        /// Forwards the graph's device-lost notice with this control as sender.
        /// </summary>
        private void DeviceLostHandler(object sender, EventArgs e)
        {
            if (DeviceLost != null)
            {
                DeviceLost(this, e);
            }
        }

        #endregion


        #region Events

		void audioCD_CDInserted(object sender, EventArgs e)
		{
			OnCdIsPresentChanged(true);
		}

		void audioCD_CDRemoved(object sender, EventArgs e)
		{
			OnCdIsPresentChanged(false);
		}

        private MultiFilterWrapper multiFilterWrapper;
        /// <summary>
        /// Created on first use, from the directory part of InstalledInfo.BaseDirectory combined
        /// with ciADDeliveries, and given its full-scale setting right away. Dispose releases it
        /// and clears the field so it is not reused.
        /// </summary>
        private MultiFilterWrapper MultiFilterWrapper
        {
            get
            {
                if (multiFilterWrapper == null)
                {
                    string parentPath = System.IO.Path.GetDirectoryName(InstalledInfo.BaseDirectory);
                    multiFilterWrapper = new MultiFilterWrapper(Path.Combine(parentPath, "ciADDeliveries"));
                    multiFilterWrapper.SetFullScale(110);
                }
                return multiFilterWrapper;
            }
        }
        public EqualizerWrapper EQWrapper { get { return equalizerWrapper; } }

        /// <summary>
        /// Ignores repeats of the current state, so only real presence changes reach the current
        /// context.
        /// </summary>
        private void OnCdIsPresentChanged(bool newState)
        {
            if (cdIsPresent != newState)
            {
                cdIsPresent = newState;
                contextEvents[currentContext].SendCdIsPresentChanged(this, cdIsPresent);
            }
        }


		/// <summary>
		/// Fires when the shared Volume instance changes and pushes it to the graph.
		/// </summary>
		private void currentVolume_Changed(object sender, EventArgs<BriteMex.SoundUtility.Volume> e)
        {
            SetVolume();
        }

        /// <summary>
        /// Sends RemainingTime to the current context every second. While a recording is running in
        /// Record mode, reaching MaxRecordingTime calls Stop, which also stores the length. With
        /// the default 3 minutes, recording stops at the first tick that reports 3:00 or more.
        /// </summary>
        private void equalizerGraph_OneSecondEvent(object sender, EventArgs e)
        {
            if (equalizerGraph != null)
            {
                TimeSpan span = equalizerGraph.RemainingTime;
                if (soundSourceSelection == SoundSource.Recording
                    && recordMode == RecordMode.Record
                    && span >= maxRecordingTime
                    && localPlayState == PlayState.Running)
                {
					OdsTrace.Instance.WriteVerbose("equalizerGraph_OneSecondEvent");
                    Stop();
                }
                contextEvents[currentContext].SendRemainingTimeChanged(this, span);
            }
        }

		/// <summary>
		/// With RepeatPlaying on, file, CD, probe and recording playback restart from the
		/// beginning; live input and recording in Record mode never repeat. Otherwise the graph is
		/// stopped, any error from that is only traced, and PlayingAutoStopped is raised on the
		/// current context in all cases.
		/// </summary>
		private void equalizerGraph_PlayingStopped(object sender, EventArgs e)
        {
			if (repeatPlaying
                && soundSourceSelection != SoundSource.Live
                && (soundSourceSelection != SoundSource.Recording || recordMode != RecordMode.Record))
			{
				if (equalizerGraph != null)
				{
					equalizerGraph.PositionToStart();
					equalizerGraph.Run();
				}
			}
			else
			{
                try
                {
                    OdsTrace.Instance.WriteInfo("equalizerGraph_PlayingStopped");
                    equalizerGraph.Stop();
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError(ex.ToString());
                }
                finally
                {
                    OnAutoPlayingStopped();
                }
					
			}
        }

		/// <summary>
		/// Turns an auto-stop from any context into a Stopped state on the common event.
		/// </summary>
		private void contextEvents_PlayingAutoStopped(object sender, EventArgs e)
		{
			if (PlayStateChangedCommon != null)
			{
                PlayStateChangedCommon(this, new EventArgs<PlayState>(PlayState.Stopped));
			}
		}

		/// <summary>
		/// Passes play-state changes from any context to the common event unchanged.
		/// </summary>
		private void contextEvents_PlayStateChanged(object sender, EventArgs<PlayState> e)
		{
			if (PlayStateChangedCommon != null)
			{
				PlayStateChangedCommon(this, e);
			}
		}

		/// <summary>
		/// Raised only on the current context's EventSet; its forwarding handler then raises the
		/// common event.
		/// </summary>
		private void OnAutoPlayingStopped()
		{
            OdsTrace.Instance.WriteVerbose("Possible AutoPlayingStopped event");
			contextEvents[currentContext].SendPlayingAutoStopped(this);
		}

        #endregion
    }
}
