using System;
using System.Runtime.InteropServices;
using DirectShowTLB;  // IAMAudioInputMixer
using MSVidCtlLib;    // IBaseFilter
using BriteMex;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Vsm.Logic.SoundControl
{
    /// <summary>
    /// Defines a graph for live capture playback.
    /// </summary>
    class LivePlayerGraph : MultiFilterBaseGraph, ISimulatorGraph, ICaptureGraph
    {
        bool disposed = false;

        DSDevice audioCapturer;
        Volume mixerLeveldB = new Volume();
        IAMAudioInputMixer mixer;
        IPin capturePin;
        IPin downStreamConnectionPin;
        IBaseFilter captureFilter;
        int bufferTime;

        #region Constructors

        public LivePlayerGraph(ciADWrapper simulatorControl, DSDevice captureId,
                               DSDevice renderId, int bufferTime,
                               MixerPreferences mixerPreferences) :
                               base(simulatorControl, null, renderId, mixerPreferences)
        {
            this.bufferTime = bufferTime;
            audioCapturer = LowLevelBaseGraph.GetCapturer(captureId);
            inputMixer = GetInputMixer(audioCapturer);
            captureFilter = CreateAndAddFilter(graphBuilder, audioCapturer);
            wrapper.SetAudioProperties(captureFilter, bufferTime);
            ConnectFilters(captureFilter);
            downStreamConnectionPin = GetDownStreamConnectionPin(captureFilter);
            capturePin = GetInput(captureFilter, audioCapturer.CapturePinIndex);
            mixer = (IAMAudioInputMixer)capturePin;
            
            // Indicate the end of cache time to simulator control, so it can
            // decide when to start playing and switch buffer.
            simulatorControl.SetBufferParameters(1000, 0);

            // IReferenceClock will not be running and provide timing
            // for the graph so we create our own audio clock.
            ((IMediaFilter)graphBuilder).SetSyncSource(null);
        }

        #endregion

        public override void PositionToStart()
        {
            // Nothing to do.
        }

        /// <summary>
        /// Start the graph.
        /// In the case of a capture graph we need to restart the 
        /// capture if the running state in the graph is paused, because the
        /// simulator need to switch buffer position when restarting the graph.
        /// The simulator need to switch buffer position in order to work
        /// with fft and indicator.
        /// </summary>
        public override void Run()
        {
            // Rebuilds the capturer, input mixer and capture filter chain only when resuming from
            // pause. Resuming from stop reuses the existing chain.
            if (State == PlayState.Paused)
            {
                // Remove current capturing.
                audioCapturer.Dispose();
                MixerControl.RestoreInputMixerStatus(inputMixer);
                MixerControl.CloseInputMixer(inputMixer);

                // Restart capture.
                audioCapturer = LowLevelBaseGraph.GetCapturer(audioCapturer);
                inputMixer = GetInputMixer(audioCapturer);
                MixerControl.SetupInputMixerToCapture(inputMixer);

                // Remove unused filters.
                IBaseFilter downStreamFilter = captureFilter;
                // Walks down from the capture filter, disconnecting both sides of each link and
                // releasing each downstream filter. The loop ends when no further downstream
                // filter is found.
                while (downStreamFilter != null)
                {
                    downStreamFilter = GetNextDownStreamFilter(downStreamFilter);
                    if (downStreamFilter != null)
                    {
                        IPin upStreamPin = GetUpStreamConnectionPin(downStreamFilter);
                        IPin pinConnectedTo = null;
                        try
                        {
                            // If ConnectedTo fails, pinConnectedTo stays null and that null is
                            // still passed to Disconnect.
                            upStreamPin.ConnectedTo(out pinConnectedTo);
                        }
                        catch
                        {
                        }
                        graphBuilder.Disconnect(upStreamPin);
                        graphBuilder.Disconnect(pinConnectedTo);
                        LowLevelBaseGraph.SafeRelease(downStreamFilter);
                    }
                }

                // Set new filters.
                IBaseFilter oldCaptureFilter = captureFilter;
                // The new capture filter is added and connected before the old one is removed from
                // the graph.
                captureFilter = CreateAndAddFilter(graphBuilder, audioCapturer);
                wrapper.SetAudioProperties(captureFilter, bufferTime);
                ConnectFilters(captureFilter);
                if (oldCaptureFilter != null)
                {
                    graphBuilder.RemoveFilter(oldCaptureFilter);
                    LowLevelBaseGraph.SafeRelease(oldCaptureFilter);
                }

                // The capture pin and mixer must be taken again from the new filter; the old
                // references belonged to the removed filter.
                capturePin = GetInput(captureFilter, audioCapturer.CapturePinIndex);
                mixer = (IAMAudioInputMixer)capturePin;
                // Indicate the end of cache time to simulator control, so it can
                // decide when to start playing.
                simulatorControl.SetBufferParameters(1000, 0);
            }
            base.Run();
            try
            {
                // Raise the mic input mix level to full.
                mixer.put_MixLevel(1.0);
            }
            catch (NotImplementedException)
            {
                // If not possible to set level, just leave it as is.
            }
        }

        /// <summary>
        /// Live capture has no end, so the remaining time is always zero.
        /// </summary>
        public override TimeSpan RemainingTime
        {
            get { return TimeSpan.Zero; }
        }

        /// <summary>
        /// Set the Mic input gain.
        /// </summary>
        public double MixerLevel
        {
            get
            {
                // Converts the stored dB back to linear gain, e.g. -6 dB gives about 0.5.
                return Math.Pow(10, mixerLeveldB.LeftVolume / 20);
            }
            set
            {
                // Accepts only 0 to 1. A value of 0 gives Log10(0), which is negative infinity dB;
                // 0.5 gives about -6.02 dB on both channels.
                if (value >= 0 && value <= 1)
                {
                    mixerLeveldB.LeftVolume = mixerLeveldB.RightVolume = (20 * Math.Log10(value));
                    SetVolume();
                }
                else
                    throw new ArgumentOutOfRangeException(OdsResourceManager.Instance.
                        GetString("strMicrophoneLevelOutOfRange"));
            }
        }

        /// <summary>
        /// Set the "speaker output" volume.
        /// </summary>
        public override Volume CurrentVolume
        {
            get
            {
                return base.CurrentVolume;
            }
            set
            {
                base.CurrentVolume = value;
                SetVolume();
            }
        }
        /// <summary>
        /// Mic gain in dB and output volume are summed per channel and applied as simulator input
        /// attenuation, so changing either property updates both channels.
        /// </summary>
        private void SetVolume()
        {
            Volume vol = mixerLeveldB + CurrentVolume;
            simulatorControl.InputAttenuationLeft = vol.LeftVolume;
            simulatorControl.InputAttenuationRight = vol.RightVolume;
        }

        public override void  Dispose()
        {
            if (!disposed)
            {
                // Base disposal runs first, and the capturer is disposed last.
                base.Dispose();
                capturePin = null;
                mixer = null;
                disposed = true;
                GC.SuppressFinalize(this);

                if (audioCapturer != null)
                {
                    audioCapturer.Dispose();
                    audioCapturer = null;
                }
            }
        }

        IMultiChannelMatrixMixer ISimulatorGraph.GetMultiChannelMatrixMixer()
        {
            return GetMultiChannelMatrixMixer();
        }
    }
}
