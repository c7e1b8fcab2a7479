/*
 * Builds a capture graph for a single input channel. The capture filter feeds an infinite tee. The
 * base class's multichannel mixer routes the chosen channel to the render device's left and right
 * outputs. A second mixer on the tee's second output copies the channel to stereo for a WavDest
 * filter and a file writer on destinationFile. Run and Stop keep a local play state with start and
 * stop times, which RemainingTime turns into an elapsed duration. Dispose releases the capture
 * device, pin and mixer before the base graph.
 */
#region Using directives

using System;
using System.IO;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using DirectShowTLB;
using MSVidCtlLib;

#endregion Main Imports

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    public class ListenToHitboxGraph : RemMultiChannelBaseGraph, ICaptureGraph, IInputListener
    {
        /// <summary>
        /// Pairs a pin with a connection flag that starts out false.
        /// </summary>
        private struct Pin
        {
            internal IPin ThePin;
            internal bool ConnectionState;

            internal Pin(IPin pin)
            {
                ThePin = pin;
                ConnectionState = false;
            }
        }

        private bool suppressEvent;
        private bool disposed;
        private DSDevice audioCapturer;
        private IBaseFilter captureFilter;
        private IAMAudioInputMixer mixer;
        private Volume localVolume = new Volume(0, 0, 0);
        private DateTime startTime = DateTime.Now;
        private DateTime stopTime = DateTime.Now;
        private Volume mixerLeveldB = new Volume();
        private PlayState localPlayState = PlayState.Stoped;
        private IPin capturePin;
        private string destinationFile;

        /// <summary>
        /// The capture pin is chosen by the device's CapturePinIndex and cast to
        /// IAMAudioInputMixer. This cast must succeed before the rest of the graph is built.
        /// </summary>
        public ListenToHitboxGraph(DSDevice captureId, int captureChannelMask, DSDevice renderId, string destinationFile, int bufferTime, MixerPreferences mixerPreferences)
            : base(null, renderId, mixerPreferences)
        {
            this.destinationFile = destinationFile;
            audioCapturer = BriteMex.SoundUtility.LowLevelBaseGraph.GetCapturer(captureId);
            captureFilter = CreateAndAddFilter(graphBuilder, audioCapturer);
            wrapper.SetAudioProperties(captureFilter, bufferTime);
            capturePin = GetInput(captureFilter, audioCapturer.CapturePinIndex);
            mixer = (IAMAudioInputMixer)capturePin;
            IBaseFilter infTee = CreateAndAddFilter(graphBuilder, Clsid.InfTee, "InfiniteTee");
            multiChannelMixer.SetToDefault(1);
            ConnectFilters(captureFilter, 0, infTee, 0, 0);
            // The first mixer maps the source channel to the output indices of the render device's
            // selected left and right speakers.
            SetupChannelMixer(multiChannelMixer, Mask2Channel(captureChannelMask), renderId.SelectedSpeakerChannels);
            IBaseFilter multiChannelMixerFilter2 = CreateAndAddFilter(graphBuilder, jalvetroMultiChannelMixerFilterId, jalvetroMultiChannelMixerFilterName + " Record");
            var multiChannelMixer2 = multiChannelMixerFilter2 as IMultiChannelMixer;
            SetupChannelMixer(multiChannelMixer2, Mask2Channel(captureChannelMask), SpeakerChannels.Stereo);
            base.ConnectFilters(infTee, 1, multiChannelMixerFilter2, 0);
            IBaseFilter wavDest = CreateAndAddFilter(graphBuilder, Clsid.WavDest, "Recorder");
            base.ConnectFilters(multiChannelMixerFilter2, 0, wavDest, 0);
            IBaseFilter fileWriter = CreateAndAddFileSinkFilter(graphBuilder, Clsid.FileWriter, "File Writer", destinationFile);
            base.ConnectFilters(wavDest, 0, fileWriter, 0);
            // The graph is run for 100 ms and stopped once during construction. The timer is then
            // started, and the sync source is cleared, so DirectShow runs the graph without a
            // reference clock.
            base.Run();
            System.Threading.Thread.Sleep(100);
            base.Stop();

            StartOneSecondTimerEvents();
            ((IMediaFilter)graphBuilder).SetSyncSource(null);
        }

        private void SetupChannelMixer(IMultiChannelMixer mixer, SourceChannel sourceChannel, OutputChannelIndex destChannels)
        {
            mixer.SetToDefault(1);
            mixer.SetMixerGain(1.0f, (int)sourceChannel, destChannels[SpeakerChannels.Left]);
            mixer.SetMixerGain(1.0f, (int)sourceChannel, destChannels[SpeakerChannels.Right]);
        }


        /// <summary>
        /// Each set bit n in the mask routes the source to output n at gain 1.0. For example, a
        /// mask of 5 (binary 101) routes the source to outputs 0 and 2. A mask of zero or a
        /// negative one leaves only the default mix.
        /// </summary>
        private void SetupChannelMixer(IMultiChannelMixer mixer, SourceChannel sourceChannel, SpeakerChannels destChannelMask)
        {
            mixer.SetToDefault(1);

            var bitChannel = 0;
            while (destChannelMask > 0)
            {
                if ((((int)destChannelMask) & 1) > 0)
                    mixer.SetMixerGain(1.0f, (int)sourceChannel, bitChannel);
                destChannelMask = (SpeakerChannels)(((int)destChannelMask) >> 1);
                bitChannel++;
            }
        }

        /// <summary>
        /// Mask 1 gives Left and mask 2 gives Right; any other value, including 0 or 3, falls back
        /// to Left.
        /// </summary>
        private SourceChannel Mask2Channel(int mask)
        {
            switch (mask)
            {
                case 1: return SourceChannel.Left;
                case 2: return SourceChannel.Right;
                default: return SourceChannel.Left;
            }
        }

        public int Volume
        {
            set
            {
                IBasicAudio basicAudio = graphBuilder as IBasicAudio;
                // IBasicAudio volume is in hundredths of a decibel, with 0 as full level. Value 10
                // gives 0, value 5 gives -1000 (-10 dB) and value 0 gives -2000.
                basicAudio.Volume = (-10 + value) * 200;
            }
        }

        public event EventHandler<BriteMex.Plugin.EventArgs<string>> Warning;

        public override void Run(int startPosmSec, int durationmSec)
        {

            // A Run call while already playing is ignored, so the start time is not reset.
            if (localPlayState == PlayState.Playing)
                return;
            stopTime = startTime = DateTime.Now;

            // turn of any currently playing buffers
            base.Stop();

            // Set mixer levels:
            try
            {
                // A pin without mix level support reports it as NotImplementedException, which is
                // swallowed so capture still starts.
                mixer.put_MixLevel(1);
            }
            catch (NotImplementedException)
            {
            }

            // The base graph is always started with -1, -1, whatever start and duration were
            // passed in.
            base.Run(-1, -1);
            localPlayState = PlayState.Playing;

            if (!suppressEvent)
            {
                OnPlayingStarted();
            }
        }

        public override void Run()
        {
            Run(-1, -1);
        }

        public override void Stop()
        {
            if (localPlayState == PlayState.Playing)
                stopTime = DateTime.Now;
            base.Stop();
            localPlayState = PlayState.Stoped;
        }

        public override void PositionToStart()
        {
        }

        public TimeSpan RemainingTime
        {
            get
            {
                // Returns the time since startTime while playing, and otherwise the span between
                // start and stop.
                if (localPlayState == PlayState.Playing)
                    return DateTime.Now - startTime;
                return stopTime - startTime;
            }
            set
            {
                // Setting the property back-dates startTime by the value. For example, after
                // setting 5 s while playing, a read 2 s later returns 7 s; while stopped, a read
                // returns the 5 s.
                stopTime = DateTime.Now;
                startTime = stopTime - value;
            }
        }

        public override Volume CurrentVolume
        {
            get
            {
                return localVolume;
            }
            set
            {
            }
        }

        public double MixerLevel
        {
            set
            {
                // A linear level from 0 to 1 is stored as dB. 0.5 gives about -6.02 and 1 gives 0,
                // while 0 yields negative infinity and the getter turns that back into 0.
                if (value >= 0 && value <= 1)
                    mixerLeveldB.LeftVolume = mixerLeveldB.RightVolume = 20 * Math.Log10(value);
                else
                    throw new ArgumentOutOfRangeException(ResourceStrings.strMicrophoneLevelOutOfRange);
            }
            get
            {
                return Math.Pow(10, mixerLeveldB.LeftVolume / 20);
            }
        }

        public override void Dispose()
        {
            // The disposed flag makes repeated calls do nothing. Each reference is nulled after
            // release, and the base graph is disposed last.
            if (!disposed)
            {
                if (audioCapturer != null)
                {
                    audioCapturer.Dispose();
                    audioCapturer = null;
                }

                SafeRelease(capturePin);
                capturePin = null;

                SafeRelease(mixer);
                mixer = null;

                base.Dispose();
                disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Does the file exist?
        /// </summary>
        /// <param name="fileName">Name of file</param>
        /// <returns></returns>
        public static bool RecordingExists(string fileName)
        {
            return File.Exists(fileName);
        }

        public static void CleanUp(string fileName)
        {
            try
            {
                // Deleting a file that is missing is skipped without error.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (Exception exception)
            {
                // Access and I/O failures are logged and swallowed, while any other exception
                // propagates to the caller.
                if (exception is UnauthorizedAccessException || exception is IOException)
                {
                    OdsTrace.Instance.WriteError(
                        String.Format("File '{0}' could not be deleted or renamed", fileName));
                }
                else
                {
                    throw exception;
                }
            }
        }

        #region IBaseGraph Members

        /// <summary>
        /// These explicit IBaseGraph members forward directly to the base class's state, mute, wave
        /// format and events.
        /// </summary>
        PlayState IBaseGraph.State
        {
            get { return State; }
        }

        bool IBaseGraph.Mute
        {
            get { return Mute; }
            set { Mute = value; }
        }

        IWaveFormat IBaseGraph.WaveFormat
        {
            get { return WaveFormat; }
        }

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
    }
}
