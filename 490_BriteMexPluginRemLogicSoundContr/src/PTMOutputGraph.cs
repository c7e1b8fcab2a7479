using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;


using MSVidCtlLib;

using BriteMex.Diagnostics;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using BriteMex.Plugin.Shared.Vsm;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    /// <summary>
    /// Output graph that either feeds delivered samples through the speech link input filter
    /// or plays back the recorded sound file.
    /// </summary>
    public class PTMOutputGraph : MultiChannelBaseGraph, IInputListener, IBaseGraph
    {
        //
        // Constants
        //

        private const uint SAMPLE_RATE = 24000;
        private const ushort CHANNELS = 2;
        private const ushort BITS_PER_SAMPLE = 16;

        /// <summary>
        /// This is fixed at construction. It decides the graph's source and whether Deliver, Run
        /// and Stop talk to the input filter.
        /// </summary>
        private bool recordedPlayback;

        private List<short[]> record;

        //
        // Class methods
        //

        #region Constructor, Destructor and Dispose Methods...

        protected override System.Collections.Generic.List<DSDevice> GetRenderList()
        {
            // Render devices come from RemDSDev rather than the base class's own list.
            return RemDSDev.EnumerateRenderDevices();
        }

        /// <summary>
        /// playRecordedData chooses the graph source. When true, the graph plays the file at
        /// RecordedFileName. When false, it takes samples through Deliver and records them to that
        /// same file.
        /// </summary>
        public PTMOutputGraph(bool playRecordedData, DSDevice audioRenderer, MixerPreferences mixerPreferences)
            : base(null, audioRenderer, mixerPreferences)
        {
            OdsTrace.Instance.WriteVerbose("Constructing PTMOutputGraph");
            record = new List<short[]>();

            recordedPlayback = playRecordedData;

            string recordedFilename = RecordedFileName;
            
            try
            {
                IBaseFilter newFilter;

                if (!recordedPlayback)
                {
                    // Live mode uses the input filter as the graph's source.
                    newFilter = CreateAndAddFilter(graphBuilder, speechLinkInputId, speechLinkInputName);
                }
                else
                {
                    // Playback mode lets DirectShow build a source for the WAV file. The file path
                    // also serves as the filter name.
                    graphBuilder.AddSourceFilter(recordedFilename, recordedFilename, out newFilter);
                }

                // This connects the new source towards the renderer chosen in the base class. The
                // local reference is then released, because the graph keeps its own.
                ConnectFilters(newFilter, 0, false);
                SafeRelease(newFilter);
            }
            catch (Exception e)
            {
                // The partly built graph is torn down before any exception leaves the constructor.
                Dispose();

                if (e is SoundFormatException)
                {
                    throw e;
                }
                else if (e is NoHardwareException)
                {
                    throw e;
                }
                else if (e is COMException)
                {
#pragma warning disable 0618
                    COMException ce = e as COMException;
                    switch ((uint)ce.ErrorCode)
                    {
                        // A licence error from DirectShow becomes a LicenseException. Every other
                        // COMException falls through to FileNotFoundException below.
                        case (uint)Ns.E_LICENSE_REQUIRED:
                            throw new LicenseException();
                    }
#pragma warning restore 0618
                }

                // Any failure not rethrown above is reported as a missing sound file, with the
                // original exception kept as the inner exception.
                throw new FileNotFoundException(ResourceStrings.strSelectedSoundFileNotFound, "", e);
            }

            // Configure the callback so that we can handle PlayStop events
            StartEventThread();

            // Configure the timer to get one second updates
            StartOneSecondTimerEvents();

            OdsTrace.Instance.WriteVerbose("PTMOutputGraph Constructed successfully");
        }

        #endregion

        #region Public Methods...
        private readonly Guid speechLinkInputId = new Guid("79A98DE0-BC00-11ce-AC2E-444553542112");//CLSID_SpeechLinkInput
        private readonly string speechLinkInputName = "SpeechLink Input";//SpeechLinkInput
        private void SetSpeechLinkInputFilter()
        {
            try
            {
                // Takes the lock on this instance, which ClearSpeechLinkInputFilter releases.
                // Every call must be paired with ClearSpeechLinkInputFilter in a finally block, or
                // the lock stays held by this thread.
                System.Threading.Monitor.Enter(this);
                // The lookup uses the filter name with a leading '+'. This must match the name
                // under which the filter sits in the graph, or inputFilter stays null.
                graphBuilder.FindFilterByName("+" + speechLinkInputName, out inputFilter);
                // The cast throws if the found filter does not expose ISpeechLinkInput. The catch
                // below only logs this, so callers must cope with a null speechLinkInput.
                speechLinkInput = (ISpeechLinkInput)inputFilter;
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("Failed to obtain the input filter instance: " + e.Message);
            }
        }

        /// <summary>
        /// Releases the COM references taken by SetSpeechLinkInputFilter and then exits the
        /// monitor. Both fields are nulled, so the next call must look the filter up again.
        /// </summary>
        private void ClearSpeechLinkInputFilter()
        {
            SafeRelease(speechLinkInput);
            SafeRelease(inputFilter);

            speechLinkInput = null;
            inputFilter = null;

            System.Threading.Monitor.Exit(this);
        }

        private ISpeechLinkInput speechLinkInput;
        private IBaseFilter inputFilter;

        /// <summary>
        /// Pushes one block of samples into the input filter. It only works in live mode and only
        /// while the graph reports PlayState.Init.
        /// </summary>
        public void Deliver(short[] samples)
        {
            if (recordedPlayback)
            {
                // In recorded playback mode there is no input filter in the graph, because the
                // source is the WAV file.
                throw new Exception("PTM Output filter is in recorded playback mode - can't deliver custom data!");
            }

            // Samples delivered in any other state are dropped without error.
            if (State != PlayState.Init)
            {
                return;
            }

            SetSpeechLinkInputFilter();

            try
            {
                // A null reference means the lookup failed and was already logged. The block is
                // then skipped.
                if (speechLinkInput != null)
                {
                    speechLinkInput.Deliver(samples);
                }
            }
            finally
            {
                ClearSpeechLinkInputFilter();
            }
        }

        /// <summary>
        /// Starts the graph and, unless playing back a recording, starts recording to the WAV file
        /// </summary>
        public override void Run()
        {
            // The graph is started first. The input filter is then told to open the WAV file at
            // RecordedFileName, so recording begins once the graph runs.
            base.Run();

            if (!recordedPlayback)
            {
                SetSpeechLinkInputFilter();

                try
                {
                    // Unlike Deliver, this call has no null check. A failed lookup surfaces here
                    // as a NullReferenceException, after the finally block has released the lock.
                    speechLinkInput.InitWav(RecordedFileName);
                }
                finally
                {
                    ClearSpeechLinkInputFilter();
                }
            }
        }

        public override void Stop()
        {
            // The WAV file is finalized while the graph is still running and before base.Stop.
            // This lets the filter close the file it opened in Run.
            if (!recordedPlayback)
            {
                SetSpeechLinkInputFilter();
                try
                {
                    speechLinkInput.FinalizeWav();
                }
                finally
                {
                    ClearSpeechLinkInputFilter();
                }
            }
            base.Stop();
        }

        public int Volume
        {
            set
            {
                (graphBuilder as IBasicAudio).Volume = (-10 + value) * 200;
            }
        }

        #endregion

        #region Implementation of IBaseGraph

        PlayState IBaseGraph.State { get { return State; } }
        bool IBaseGraph.Mute { get { return Mute; } set { Mute = value; } }
        IWaveFormat IBaseGraph.WaveFormat { get { return WaveFormat; } }

        event EventHandler IBaseGraph.PlayingStarted
        {

            add { PlayingStarted += value; }
            remove { PlayingStarted -= value; }
        }

        event EventHandler IBaseGraph.PlayingStopped
        {

            add { PlayingStopped += value; }
            remove { PlayingStopped -= value; }
        }

        event EventHandler IBaseGraph.DeviceLost
        {

            add { DeviceLost += value; }
            remove { DeviceLost -= value; }
        }

        event EventHandler IBaseGraph.OneSecondEvent
        {

            add { OneSecondEvent += value; }
            remove { OneSecondEvent -= value; }
        }
        #endregion

        #region WAV Recording...


        /// <summary>
        /// This writes a complete PCM WAV file from the buffered sample blocks. The field is set to
        /// null first, so a second call returns at once without writing.
        /// </summary>
        private void WriteWavFile()
        {
            if (record == null)
                return;

            List<short[]> wav = record;
            record = null;

            FileStream fo = null;
            BinaryWriter bw = null;

            // The file is opened with FileMode.Create, so any earlier recording is truncated.
            OpenWavFile(out bw, out fo);

            WriteWavHeader(bw);
            WriteWavDataChunk(bw, wav);

            FinalizeWavFile(ref bw, ref fo);

            wav.Clear();
        }

        public static string RecordedFileName
        {
            get
            {
                // This is a fixed name in the user's temp folder. Every instance, in both modes,
                // reads or writes the same file, and a new recording replaces the last one.
                return Path.Combine(Path.GetTempPath(), "PTMrecording.wav");
            }
        }

        private void OpenWavFile(out BinaryWriter bw, out FileStream fo)
        {
            fo = new FileStream(RecordedFileName, FileMode.Create, FileAccess.Write);
            bw = new BinaryWriter(fo);
        }

        private void FinalizeWavFile(ref BinaryWriter bw, ref FileStream fo)
        {
            // Length of File - 8 bytes
            bw.Seek(4, SeekOrigin.Begin);
            // The RIFF size field at offset 4 counts every byte after the first 8. For one second
            // of 24 kHz stereo 16-bit audio, the data is 96000 bytes and the file is 96044, so
            // 96036 is written. The uint cast limits this to files under 4 GiB.
            uint filelength = (uint)bw.BaseStream.Length;
            bw.Write(filelength - 8);

            bw.Close();
            fo.Close();

            bw = null;
            fo = null;
        }

        private void WriteWavHeader(BinaryWriter bw)
        {
            if (bw == null) return;

            // Calculate header details
            char[] fmtid = { 'f', 'm', 't', ' ' };
            // For PCM, the fmt chunk body is 16 bytes and the compression code is 1.
            uint fmtlength = 16;
            ushort bCompression = 1;
            ushort bChannels = CHANNELS;
            uint dwSample = SAMPLE_RATE;
            ushort bSample = BITS_PER_SAMPLE;

            // Bytes per sample frame: 2 channels times 16/8 bytes gives 4.
            ushort bBlockAlign = (ushort)(bChannels * (bSample / 8));
            // Bytes per second: 24000 frames times 4 bytes gives 96000.
            uint dwAverageByte = (uint)(dwSample * bBlockAlign);

            // RIFF Header
            bw.Write(new char[] { 'R', 'I', 'F', 'F' });
            // A placeholder that FinalizeWavFile overwrites once the final length is known.
            bw.Write((int)0);   // Filled in later
            bw.Write(new char[] { 'W', 'A', 'V', 'E' });

            // fmt Header
            bw.Write(fmtid);
            bw.Write(fmtlength);
            bw.Write(bCompression);
            bw.Write(bChannels);
            bw.Write(dwSample);
            bw.Write(dwAverageByte);
            bw.Write(bBlockAlign);
            bw.Write(bSample);

        }

        /// <summary>
        /// The data chunk size is in bytes. Each short is 2 bytes, so 48000 shorts (one second of
        /// stereo) give 96000. Samples are written in list order, and each array holds interleaved
        /// left and right values.
        /// </summary>
        private void WriteWavDataChunk(BinaryWriter bw, List<short[]> samples)
        {
            if (bw == null) return;

            bw.Write(new char[] { 'd', 'a', 't', 'a' });

            uint totalsampleslen = 0;
            foreach (short[] s in samples)
            {
                totalsampleslen += (uint)s.Length;
            }
            // The size is written before the samples, so it must be counted from the same list in
            // a first pass.
            bw.Write(totalsampleslen * 2);

            foreach (short[] s in samples)
            {
                foreach (short s2 in s)
                {
                    bw.Write(s2);
                }
            }

        }
        #endregion

    }

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourceStrings
    {
        #region Properties...
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        #endregion

        #region Constructor/Destructor...
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceStrings()
        {
        }
        #endregion

        #region Methods...
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and cached afterwards. Two threads racing
                // here just create one each, and either result works.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Rem.Logic.SoundControl.ResourceStrings", typeof(ResourceStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                // When this is null, lookups use the current thread's UI culture.
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Low latency..
        /// </summary>
        internal static string StrBuffertime
        {
            get
            {
                return ResourceManager.GetString("StrBuffertime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error loading media file '{0}'.
        ///
        ///{1}.
        /// </summary>
        internal static string strFileNotFoundMessage
        {
            get
            {
                return ResourceManager.GetString("strFileNotFoundMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid no of bits per sample specified..
        /// </summary>
        internal static string strInvalidNoOfBitsPerSample
        {
            get
            {
                return ResourceManager.GetString("strInvalidNoOfBitsPerSample", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid no of channels specified..
        /// </summary>
        internal static string strInvalidNoOfChannels
        {
            get
            {
                return ResourceManager.GetString("strInvalidNoOfChannels", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid sample rate specified..
        /// </summary>
        internal static string strInvalidSampleRate
        {
            get
            {
                return ResourceManager.GetString("strInvalidSampleRate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected file requires a valid Media Player licence..
        /// </summary>
        internal static string strLicenseProtectedSoundFile
        {
            get
            {
                return ResourceManager.GetString("strLicenseProtectedSoundFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The microphone level is out of range..
        /// </summary>
        internal static string strMicrophoneLevelOutOfRange
        {
            get
            {
                return ResourceManager.GetString("strMicrophoneLevelOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No audio cd in drive {0}..
        /// </summary>
        internal static string strNoAudioCdInDrive
        {
            get
            {
                return ResourceManager.GetString("strNoAudioCdInDrive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No CD drive has been selected..
        /// </summary>
        internal static string strNoCdDriveSelected
        {
            get
            {
                return ResourceManager.GetString("strNoCdDriveSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Hardware!!!.
        /// </summary>
        internal static string strNoHardware
        {
            get
            {
                return ResourceManager.GetString("strNoHardware", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Headphone device has been selected..
        /// </summary>
        internal static string strNoHeadphoneDeviceSelected
        {
            get
            {
                return ResourceManager.GetString("strNoHeadphoneDeviceSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Microphone device has been selected..
        /// </summary>
        internal static string strNoMicrophoneDeviceSelected
        {
            get
            {
                return ResourceManager.GetString("strNoMicrophoneDeviceSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Render Devices...
        /// </summary>
        internal static string strNoRenderDevices
        {
            get
            {
                return ResourceManager.GetString("strNoRenderDevices", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No sound was recorded..
        /// </summary>
        internal static string strNoSoundRecorded
        {
            get
            {
                return ResourceManager.GetString("strNoSoundRecorded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Speaker device has been selected..
        /// </summary>
        internal static string strNoSpeakerDeviceSelected
        {
            get
            {
                return ResourceManager.GetString("strNoSpeakerDeviceSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An error has occured while loading the sound file..
        /// </summary>
        internal static string strPlayerNotStarted
        {
            get
            {
                return ResourceManager.GetString("strPlayerNotStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Presentation Failed..
        /// </summary>
        internal static string strProbePresentationFailed
        {
            get
            {
                return ResourceManager.GetString("strProbePresentationFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Left probe.
        /// </summary>
        internal static string strProbePresentationLeft
        {
            get
            {
                return ResourceManager.GetString("strProbePresentationLeft", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Probe level too high.
        ///
        ///Check your settings on the mixer control..
        /// </summary>
        internal static string strProbePresentationLevelTooHigh
        {
            get
            {
                return ResourceManager.GetString("strProbePresentationLevelTooHigh", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Probe level too low.
        ///
        ///Check your settings on the mixer control..
        /// </summary>
        internal static string strProbePresentationLevelTooLow
        {
            get
            {
                return ResourceManager.GetString("strProbePresentationLevelTooLow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Probe level unstable.
        ///
        ///Check your settings on the mixer control..
        /// </summary>
        internal static string strProbePresentationLevelUnstable
        {
            get
            {
                return ResourceManager.GetString("strProbePresentationLevelUnstable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Right probe.
        /// </summary>
        internal static string strProbePresentationRight
        {
            get
            {
                return ResourceManager.GetString("strProbePresentationRight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected drive is not a cd drive!!!
        /// </summary>
        internal static string strSelectedDriveNotACdDrive
        {
            get
            {
                return ResourceManager.GetString("strSelectedDriveNotACdDrive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected sound file cannot be found..
        /// </summary>
        internal static string strSelectedSoundFileNotFound
        {
            get
            {
                return ResourceManager.GetString("strSelectedSoundFileNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This feature requires a converter to play back sound files correctly. Please contact Technical Service for further information on this matter..
        /// </summary>
        internal static string strSoundSimulatorComponentNotFound
        {
            get
            {
                return ResourceManager.GetString("strSoundSimulatorComponentNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Only MP3 format is supported..
        /// </summary>
        internal static string strSoundSourceSelectionNotSupported
        {
            get
            {
                return ResourceManager.GetString("strSoundSourceSelectionNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Track doesn&apos;t exist, or doesn&apos;t contain a audio clip that can be converted to sound..
        /// </summary>
        internal static string strTrackDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("strTrackDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected file is either not an audio file or doesn&apos;t exist..
        /// </summary>
        internal static string strTrackNotExistOrnotAudio
        {
            get
            {
                return ResourceManager.GetString("strTrackNotExistOrnotAudio", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to play sound, because a sound type or line has not been selected properly. Open the &quot;Select Sound Source&quot; dialog box and select a sound type and value, or select a valid Line Select option..
        /// </summary>
        internal static string strUnableToPlayNoValidSoundSelection
        {
            get
            {
                return ResourceManager.GetString("strUnableToPlayNoValidSoundSelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to play - Audio CD not present, but expected..
        /// </summary>
        internal static string strUnableToPlaySelectedTrack
        {
            get
            {
                return ResourceManager.GetString("strUnableToPlaySelectedTrack", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unknown error while trying to playing the cd track....
        /// </summary>
        internal static string strUnknownCdPlayerError
        {
            get
            {
                return ResourceManager.GetString("strUnknownCdPlayerError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unsupported sound format..
        /// </summary>
        internal static string strUnsupportedSoundFormat
        {
            get
            {
                return ResourceManager.GetString("strUnsupportedSoundFormat", resourceCulture);
            }
        }
        #endregion
    }
}
