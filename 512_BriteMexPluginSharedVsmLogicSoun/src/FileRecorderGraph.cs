/*
 * Records audio from a capture device to a file after it passes through the simulator filter that
 * the base class adds to the DirectShow graph. The constructor connects the capture filter to the
 * simulator input once. Each Run and Pause call goes through Capture, which rebuilds the whole
 * capture side and then routes the simulator output either through the WavDest and File Writer
 * filters or into a Null Renderer. Each Pin wrapper records whether its pin is connected, so
 * DisconnectAll touches only linked pins. localPlayState, startTime and stopTime drive the elapsed
 * time shown by RemainingTime.
 */
namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
    using System;
    using System.Runtime.InteropServices;
    using System.IO;
    using BriteMex.SoundUtility;
    using BriteMex.Diagnostics;
    using DirectShowTLB;

    /// <summary>
    /// FileRecorderGraph records the output of the simulator to a file
    /// </summary>
    public class FileRecorderGraph : MultiFilterBaseGraph, ISimulatorGraph, ICalibration, ICaptureGraph
    {
        #region fields

        /// <summary>
        /// Checked only by Run before it raises OnPlayingStarted; Dispose sets it around its
        /// stop-and-disconnect step and clears it in a finally block.
        /// </summary>
        private bool suppressEvent;

        private bool disposed;
        
        /// <summary>
        /// Linear level from 0 to 1 stored by MixerLevel; the simulator receives its dB equivalent.
        /// </summary>
        double mixerLevel;

        /// <summary>
        /// Buffer duration in ms, passed to SetAudioProperties every time Capture recreates the
        /// capture filter.
        /// </summary>
        int bufferTime;
        
        /// <summary>
        /// The capture device and the four fields below it are disposed or released and then
        /// rebuilt on every Capture call.
        /// </summary>
        DSDevice audioCapturer;
        MSVidCtlLib.IBaseFilter captureFilter;
        DirectShowTLB.IAMAudioInputMixer mixer;
        /// <summary>
        /// Input pin of the capture filter; mixer is the same COM object cast to
        /// IAMAudioInputMixer.
        /// </summary>
        MSVidCtlLib.IPin capturePin;
        /// <summary>
        /// Returned by CurrentVolume; that property's setter ignores assignments, so this stays at
        /// its initial value.
        /// </summary>
        private Volume localVolume = new Volume(0, 0, 0);

        /// <summary>
        /// Target file used when Capture receives a null or empty file name.
        /// </summary>
        string destinationFile;
        
        /// <summary>
        /// Created on the first recording and then reused; later recordings only change its file
        /// name.
        /// </summary>
        MSVidCtlLib.IBaseFilter fileWriter;
        Pin simulatorOutPin;
        Pin wavDestInPin;
        Pin wavDestOutPin;
        Pin fileWriterInPin;
        Pin renderFilterInPin;

        /// <summary>
        /// Temp-folder path that the writer is pointed at while recording is off, so the real
        /// destination file is no longer the target.
        /// </summary>
        private static readonly string dummyFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Dummy");

        /// <summary>
        /// Both start at construction time; Run resets them together so the elapsed time begins at
        /// zero.
        /// </summary>
        private DateTime startTime = DateTime.Now;
        private DateTime stopTime = DateTime.Now;
        private PlayState localPlayState = PlayState.Stopped;
        /// <summary>
        /// Value type holding a pin and its connection flag; Connect and Disconnect take it by ref
        /// so the flag change reaches the field and not a copy.
        /// </summary>
        private struct Pin
        {
            internal MSVidCtlLib.IPin ThePin;
            internal bool ConnectionState;

            internal Pin(MSVidCtlLib.IPin pin)
            {
                ThePin = pin;
                ConnectionState = false;
            }
        }
        #endregion

        #region construction

        /// <summary>
        /// FileRecorderGraph constructor
        /// </summary>
        /// <param name="simulatorControl">MultiFilterWrapper</param>
        /// <param name="captureId">DSDevice</param>
        /// <param name="destinationFile">string, file name</param>
        /// <param name="bufferTime">int, buffer duration in ms</param>
        public FileRecorderGraph(MultiFilterWrapper simulatorControl, DSDevice captureId, string destinationFile, int bufferTime)
            : base(simulatorControl, null, null, new MixerControl.MixerPreferences())
        {
            this.destinationFile = destinationFile;
            this.bufferTime = bufferTime;
            audioCapturer = LowLevelBaseGraph.GetCapturer(captureId);
            inputMixer = this.GetInputMixer(audioCapturer);
            captureFilter = LowLevelBaseGraph.CreateAndAddFilter(graphBuilder, audioCapturer);
            wrapper.SetAudioProperties(captureFilter, bufferTime);

            capturePin = LowLevelBaseGraph.GetInput(captureFilter, audioCapturer.CapturePinIndex);
            // The pin is queried for the mixer interface; Run and Pause set its mix level.
            mixer = (DirectShowTLB.IAMAudioInputMixer)capturePin;

            // Capture output pin 0 feeds simulator input pin 0; Capture repeats this after each
            // rebuild.
            ConnectFilters(captureFilter, 0, simFilter, 0, false);
            
            renderFilter = LowLevelBaseGraph.CreateAndAddFilter(graphBuilder, Clsid.NullRenderer, "Null Renderer");
            // Only the WavDest filter's pins are kept, so the filter is reached afterwards only
            // through the graph and those pins.
            MSVidCtlLib.IBaseFilter tempFilter = LowLevelBaseGraph.CreateAndAddFilter(graphBuilder, Clsid.WavDest, "Recorder");

            MSVidCtlLib.IPin tempPin;

            Utils.GetPin(simFilter, MSVidCtlLib._PinDirection.PINDIR_OUTPUT, 0, out tempPin);
            simulatorOutPin = new Pin(tempPin);

            Utils.GetPin(tempFilter, MSVidCtlLib._PinDirection.PINDIR_INPUT, 0, out tempPin);
            wavDestInPin = new Pin(tempPin);

            Utils.GetPin(tempFilter, MSVidCtlLib._PinDirection.PINDIR_OUTPUT, 0, out tempPin);
            wavDestOutPin = new Pin(tempPin);

            Utils.GetPin(renderFilter, MSVidCtlLib._PinDirection.PINDIR_INPUT, 0, out tempPin);
            renderFilterInPin = new Pin(tempPin);

            simulatorControl.OutputBoostLeft = 0;
            simulatorControl.OutputBoostRight = 0;
            simulatorControl.EnableSimulation(false);

            StartOneSecondTimerEvents();
        }

        #endregion

        #region file writer

        /// <summary>
        /// Adds a File Writer sink for filename and stores its input pin; Capture calls this only
        /// while fileWriterInPin has no pin.
        /// </summary>
        private void CreateFileWriter(string filename)
        {
            fileWriter = LowLevelBaseGraph.CreateAndAddFileSinkFilter(graphBuilder, Clsid.FileWriter, "File Writer", filename);
            MSVidCtlLib.IPin tempPin;
            Utils.GetPin(fileWriter, MSVidCtlLib._PinDirection.PINDIR_INPUT, 0, out tempPin);
            fileWriterInPin = new Pin(tempPin);
        }

        #endregion


        #region IBaseGraph

        /// <summary>
        /// Both arguments are ignored. A call while already Playing returns at once. Otherwise the
        /// graph is stopped, rebuilt by Capture(true) with the file branch connected, and run
        /// again.
        /// </summary>
        public override void Run(int startPosmSec, int durationmSec)
        {
            if (localPlayState == PlayState.Playing)
            {
                return;
            }

            this.stopTime = this.startTime = DateTime.Now;
            base.Stop();
            Capture(true);
            try
            {
                // Some devices reject the mix level with NotImplementedException or an E_FAIL
                // COMException; those two are ignored and any other error propagates.
                mixer.put_MixLevel(1.0);
            }
            catch (Exception e)
            {
                if (!(e is NotImplementedException) && !IsE_FailComException(e))
                    throw;
            }
            // The base Run starts the simulator wrapper only if the graph state is Stopped.
            base.Run(-1, -1);
            localPlayState = PlayState.Playing;

            if (!suppressEvent)
                OnPlayingStarted();
        }

        /// <summary>
        /// True only for a COMException whose ErrorCode equals WinErr.E_FAIL.
        /// </summary>
        private bool IsE_FailComException(Exception e)
        {
            COMException comEx = e as COMException;
            if (comEx != null && comEx.ErrorCode == WinErr.E_FAIL)
            {
                return true;
            }
            return false;
        }

        public override void Run()
        {
            this.Run(-1, -1);
        }

        /// <summary>
        /// Pause keeps the graph running, but its output goes to the Null Renderer. Coming from
        /// Playing, stopTime freezes the elapsed time before the early return check.
        /// </summary>
        public override void Pause()
        {
            if (localPlayState == PlayState.Playing)
            {
                this.stopTime = DateTime.Now;
            }

            // A second Pause returns here; stopTime was already left untouched because the state
            // is not Playing.
            if (localPlayState == PlayState.Paused)
            {
                return;
            }

            base.Stop();
            Capture(false);

            try
            {
                mixer.put_MixLevel(1.0);
            }
            catch (Exception e)
            {
                if (!(e is NotImplementedException) && !IsE_FailComException(e))
                    throw;
            }
            base.Run();
            localPlayState = PlayState.Paused;
        }

        /// <summary>
        /// Freezes elapsed time only when leaving Playing, so a Stop after Pause keeps the stopTime
        /// set by Pause.
        /// </summary>
        public override void Stop()
        {
            if (localPlayState == PlayState.Playing)
            {
                this.stopTime = DateTime.Now;
            }

            base.Stop();
            localPlayState = PlayState.Stopped;
        }

        public override void PositionToStart()
        {
        }

        public event EventHandler<EventArgs<string>> Warning;

        #endregion

        #region calibration

        /// <summary>
        /// The recorder renders nothing, so calibration mode only keeps the flag.
        /// </summary>
        public bool Calibrating { get; set; }

        /// <summary>
        /// Empty override: calibration offset changes do not reach UpdateOutputVolume, so the
        /// simulator output boosts keep the zero set in the constructor.
        /// </summary>
        protected internal override void calibrationOffset_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
        {
        }

        #endregion

        #region capture on/off
        private void Capture(bool on)
        {
            this.Capture(on, null);
        }

        /// <summary>
        /// The order matters: pins are disconnected before the old device and filter are released,
        /// and a new filter is added and connected to the simulator before the output branch is
        /// chosen. The on flag selects the branch: simulator, WavDest and File Writer, or simulator
        /// and Null Renderer.
        /// </summary>
        private void Capture(bool on, string fileName)
        {
            DisconnectAll();
            audioCapturer.Dispose();
            MixerControl.RestoreInputMixerStatus(this.inputMixer);
            MixerControl.CloseInputMixer(this.inputMixer);

            // The new capturer is resolved from the device object that was just disposed.
            audioCapturer = LowLevelBaseGraph.GetCapturer(audioCapturer);
            inputMixer = this.GetInputMixer(audioCapturer);

            LowLevelBaseGraph.SafeRelease(capturePin);
            capturePin = null;
            LowLevelBaseGraph.SafeRelease(mixer);
            mixer = null;

            // The old filter is removed from the graph before release, so the graph never holds
            // two capture filters.
            if (captureFilter != null)
            {
                graphBuilder.RemoveFilter(captureFilter);
                LowLevelBaseGraph.SafeRelease(captureFilter);
            }
            captureFilter = LowLevelBaseGraph.CreateAndAddFilter(graphBuilder, audioCapturer);
            wrapper.SetAudioProperties(captureFilter, bufferTime);

            capturePin = LowLevelBaseGraph.GetInput(captureFilter, audioCapturer.CapturePinIndex);
            mixer = (DirectShowTLB.IAMAudioInputMixer)capturePin;
            ConnectFilters(captureFilter, 0, simFilter, 0, false);
            MixerControl.SetupInputMixerToCapture(inputMixer);

            if (on)
            {
                // Capture(bool) passes null, so Run always records to destinationFile.
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = destinationFile;
                }

                Connect(ref simulatorOutPin, ref wavDestInPin);

                // The first recording creates the writer with the file name; later ones retarget
                // the existing writer through IFileSinkFilter2.
                if (fileWriterInPin.ThePin == null)
                {
                    CreateFileWriter(fileName);
                }
                else
                {
                    ((IFileSinkFilter2)fileWriter).SetFileName(fileName, null);
                }
                Connect(ref wavDestOutPin, ref fileWriterInPin);
            }
            else
            {
                // Null when no recording has happened yet, so there is nothing to retarget.
                if (fileWriter != null)
                {
                    // if recording was turned off, re-target recording to dummy file
                    // and render the data to Null Render filter instead
                    ((IFileSinkFilter2)fileWriter).SetFileName(dummyFile, null);
                }

                // WavDest and the File Writer stay disconnected on this branch.
                Connect(ref simulatorOutPin, ref renderFilterInPin);
            }
        }

        #endregion

        #region connection helper methods

        /// <summary>
        /// Visits both ends of every possible link, because Disconnect breaks only the end it is
        /// given.
        /// </summary>
        private void DisconnectAll()
        {
            Disconnect(ref simulatorOutPin);
            Disconnect(ref wavDestInPin);
            Disconnect(ref wavDestOutPin);
            Disconnect(ref fileWriterInPin);
            Disconnect(ref renderFilterInPin);
        }

        /// <summary>
        /// Pins with no interface are skipped, such as the File Writer input before the first
        /// recording. The flag is cleared only after a disconnect on a connected pin.
        /// </summary>
        private void Disconnect(ref Pin pin)
        {
            if (pin.ThePin == null)
            {
                return;
            }
            if (pin.ConnectionState)
            {
                graphBuilder.Disconnect(pin.ThePin);
                pin.ConnectionState = false;
            }
        }

        /// <summary>
        /// Both flags are set only after a successful connect, so a failed connect leaves them
        /// false.
        /// </summary>
        private void Connect(ref Pin outPin, ref Pin inPin)
        {
            try
            {
                graphBuilder.Connect(outPin.ThePin, inPin.ThePin);
                outPin.ConnectionState = true;
                inPin.ConnectionState = true;
            }
            catch (COMException e)
            {
                // This HRESULT is reported as a NoHardwareException naming the capture device; any
                // other COMException is rethrown.
                if (e.ErrorCode == unchecked((int)0x80040217))
                {
                    throw new NoHardwareException(audioCapturer.FriendlyNameExtended);
                }
                else
                {
                    throw e;
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Runs only once. When a writer exists, it is retargeted first, then the graph is stopped
        /// and unlinked with suppressEvent set. Afterwards the device, the COM interfaces and the
        /// pins are released, and the base class releases the simulator filter.
        /// </summary>
        public override void Dispose()
        {
            if (!disposed)
            {
                if (fileWriter != null)
                {
                    ((IFileSinkFilter2)fileWriter).SetFileName("Dummy", null);
                    try
                    {
                        suppressEvent = true;
                        base.Stop();
                        DisconnectAll();
                    }
                    finally
                    {
                        suppressEvent = false;
                    }
                }
                if (audioCapturer != null)
                {
                    audioCapturer.Dispose();
                    audioCapturer = null;
                }

                // release loosely held COM objects
                LowLevelBaseGraph.SafeRelease(fileWriter);
                fileWriter = null;

                LowLevelBaseGraph.SafeRelease(capturePin);
                capturePin = null;
                LowLevelBaseGraph.SafeRelease(mixer);
                mixer = null;

                // Pin interfaces are released and set to null, so a later Disconnect treats these
                // pins as absent.
                LowLevelBaseGraph.SafeRelease(simulatorOutPin.ThePin);
                simulatorOutPin.ThePin = null;

                LowLevelBaseGraph.SafeRelease(wavDestInPin.ThePin);
                wavDestInPin.ThePin = null;

                LowLevelBaseGraph.SafeRelease(wavDestOutPin.ThePin);
                wavDestOutPin.ThePin = null;

                LowLevelBaseGraph.SafeRelease(fileWriterInPin.ThePin);
                fileWriterInPin.ThePin = null;

                LowLevelBaseGraph.SafeRelease(renderFilterInPin.ThePin);
                renderFilterInPin.ThePin = null;

                base.Dispose();
                disposed = true;
                GC.SuppressFinalize(this);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Returns elapsed time. While Playing it is now minus startTime; otherwise it is the
        /// frozen stopTime minus startTime. The setter makes the getter return the given value
        /// while not playing. For example, setting 30 s gives 30 s until Run resets both times.
        /// </summary>
        public TimeSpan RemainingTime
        {
            get
            {
                if (localPlayState == PlayState.Playing)
                {
                    return DateTime.Now - startTime;
                }
                else
                {
                    return stopTime - startTime;
                } 
            }
            set
            {
                this.stopTime = DateTime.Now;
                this.startTime = stopTime - value;
            }
        }

        public override Volume CurrentVolume
        {
            get { return localVolume; }
            // Assignments are ignored, so the base volume event never fires from here.
            set {  }
        }

        /// <summary>
        /// Overridden attenuation property
        /// NOTE: not applicable in this context.
        /// </summary>
        public override double InputAttenuation
        {
            // The empty setter keeps the base from pushing inputAttenuation to the simulator,
            // which would overwrite the value set by MixerLevel.
            get { return base.InputAttenuation; }
            set { }
        }

        /// <summary>
        /// Mixer level of Simulator device -- this is a linear scale value; if the caller needs it in dB,
        /// performing the proper conversion is her responsibility
        /// </summary>
        public double MixerLevel
        {
            get
            {
                return this.mixerLevel;
            }
            // The value is converted to dB by 20*log10 and applied to both input channels. For
            // example, 0.5 gives about -6.02 dB, 1 gives 0 dB, and 0 gives negative infinity.
            // Values outside 0 to 1, and NaN, throw.
            set
            {
                if (value >= 0 && value <= 1)
                {
                    mixerLevel = value;
                    simulatorControl.InputAttenuationLeft = 20 * Math.Log10(value);
                    simulatorControl.InputAttenuationRight = 20 * Math.Log10(value);
                }
                else
                {
                    throw new ArgumentOutOfRangeException(StringResource.strMicrophoneLevelOutOfRange);
                }
            }
        }

        #endregion

        #region Clean up test artifacts

        public static bool RecordingExists(string fileName)
        {
            return System.IO.File.Exists(fileName);
        }

        /// <summary>
        /// Deletes only the temp dummy file; fileName appears only in the error trace. Access and
        /// IO errors are logged and swallowed, and all other errors are rethrown.
        /// </summary>
        public static void CleanUp(string fileName)
        {
            try
            {
                if (System.IO.File.Exists(dummyFile))
                    System.IO.File.Delete(dummyFile);
            }
            catch (Exception e)
            {
                if ((e is System.UnauthorizedAccessException) || (e is System.IO.IOException))
                {
                    OdsTrace.Instance.WriteError(string.Format("File '{0}' could not be deleted or renamed", fileName));
                    return;
                }
                else
                    throw e;
            }
        }
        #endregion
    }
}
