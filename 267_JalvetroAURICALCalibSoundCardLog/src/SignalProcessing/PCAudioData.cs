/*
 * Drives a sound card found by name or USB product ID to play a wave file and capture its input,
 * then turns the captured signal into levels in dB. FindStartLevel, AdjustFindSoundLevel,
 * CheckSystemAndCalibrate and PlayNrecord each build their own player and capture graph, start
 * both, hand them to a helper, and dispose capture before playback on every exit path. The level
 * helpers raise the playback gain step by step, measuring each setting with CollectData_GetRMS_dB,
 * and store the accepted gain in the persisted configuration. A separate sound-level-meter path
 * (SLM_SetUp, SLM_calcData, SLM_Dispose) and a 1 kHz tone reader (GetAmplitudeOnSoundCard) work
 * from FFT events instead. All methods share static state, including the ActionsAborted flag,
 * which each long loop polls so a UI call to AbortActions can stop it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MSVidCtlLib;
using BriteMex.Drivers;
using BriteMex.SoundCardIO;
using static BriteMex.SoundCardIO.DspLib;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using BriteMex.Utility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Diagnostics;

using Jalvetro.AURICALCalibSoundCard.Logic.Properties;

namespace Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing
{
    public class PCAudioData
    {
        /// <summary>
        /// Set by Initialize and cleared by Dispose; it is held only so the PlayStateChanged
        /// handler can be detached again.
        /// </summary>
        private static IAudSoundControl _soundControl = null;
        /// <summary>
        /// Starts true, so the first Initialize call does the setup. If GetService returns null,
        /// the flag stays true and a later Initialize call tries again.
        /// </summary>
        private static bool _disposed = true;
        
        /// <summary>
        /// Initializes the PCAudioData class. Attaches an event handler to the device IAudSoundControl
        /// </summary>
        public static void Initialize()
        {
            // Returns early when already initialized, so the handler is never attached twice.
            if (!_disposed) return;
            
            _soundControl = (IAudSoundControl)Connection.SparcDevice.GetService(typeof(IAudSoundControl));
            if (_soundControl == null) return;

            // Turns on repeat playback on the device's sound control before the state-change
            // handler is attached.
            _soundControl.RepeatPlaying = true;
            _disposed = false;
            _soundControl.PlayStateChanged += soundControl_PlayStateChanged;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~PCAudioData()
        {
            // The check reads the static _disposed flag, so it reflects the shared
            // Initialize/Dispose state rather than anything held by the instance.
            if (!_disposed) throw new Exception("Can not destruct a non-disposed object");
        }

        /// <summary>
        /// Disposes the PCAudioData class. Detaches the event handler to the device IAudSoundControl
        /// </summary>
        public static void Dispose()
        {
            // Returns early when not initialized, so calling it twice, or before Initialize, does
            // nothing.
            if (_disposed) return;
            // The handler is detached before the control is disposed and released, so no event can
            // reach a disposed control.
            _soundControl.PlayStateChanged -= soundControl_PlayStateChanged;
            _soundControl.Dispose();
            _soundControl = null;
            _disposed = true;
        }

        /// <summary>
        /// Only writes the new MeasurementState to the verbose trace; it changes no state.
        /// </summary>
        private static void soundControl_PlayStateChanged(object sender, BriteMex.Plugin.EventArgs<BriteMex.Plugin.Aud.MeasurementState> e)
        {
            OdsTrace.Instance.WriteVerbose("SoundControl_PlayStateChanged: " + e.Value);

        }

        /// <summary>
        /// Raised from Analyzer_FftEvent with per-band dB values once SLM_SetUp has subscribed to
        /// the meter's FFT events. It is null while nothing is subscribed.
        /// </summary>
        internal static event Action<double[]> SLMdata;
        static bool _actionsAborted = false;     
        /// <summary>
        /// Polled by every wait and adjustment loop in this class. AbortActions sets it, and within
        /// this class only PlayNrecord clears it again, so an abort stays in force for later calls
        /// until then.
        /// </summary>
        public static bool ActionsAborted
        {
            get { return _actionsAborted; }
            set { _actionsAborted = value; }
        }

        /// <summary>
        /// Uses the 48000 samples from index 24000 on, which skips the first 24000 samples; the
        /// list therefore needs at least 72000 samples. The RMS goes to dB via 20·log10, and the
        /// fixed 107.2 offset turns that into the SPL figure. For example, an RMS of 0.01 gives −40
        /// dB and an SPL of 67.2 dB.
        /// </summary>
        public static double Get_SPLvalue(List<double> pcm)
        {
            double rms = Functions.CalcRMS(pcm.GetRange(24000, 48000));
            double SPL = 107.2 + 20 * Math.Log10(rms);
            OdsTrace.Instance.WriteVerbose("************** RMS = " + Math.Round(20 * Math.Log10(rms),2) + " dB *** SPL = " + Math.Round(SPL,2) + " dB **************" );
            return SPL;
        }

        /// <summary>
        /// Helper function: Record while a wave file is playing
        /// </summary>
        /// <returns>Recorded samples, null on abort</returns>
        /// <param name="durationSec">Time in seconds</param>
        private static List<double> Helper_PlayNrecord(PcmInputGraph pig, int durationSec)
        {
            // The caller must already have started the player and the capture graph; this helper
            // only waits and then drains what was queued.
            OdsTrace.Instance.WriteVerbose("*************** PlayNrec starts *******************");

            var sw = Stopwatch.StartNew();

            // Polls in 100 ms steps and calls DoEvents, so the UI stays responsive and can set
            // ActionsAborted during the wait. The loop ends after durationSec seconds or on abort,
            // whichever comes first.
            while (sw.ElapsedMilliseconds < durationSec * 1000 && !ActionsAborted)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            
            if (!ActionsAborted)
            {
                // Takes channel 1 of everything queued since the caller last cleared the buffer,
                // and empties the queue as it goes.
                List<double> pcm = MakeListFromQueue(pig.Analyzer.PcmDataQueue);

                // The SPL is only computed for the trace. The guard matches the 24000 + 48000
                // samples that Get_SPLvalue reads.
                if (pcm.Count >= 72000)
                    Get_SPLvalue(pcm);
                OdsTrace.Instance.WriteVerbose("************** PlayNrec is successful! *******************");

                return pcm;
            }
            else
                return null;
        }

        /// <summary>
        /// Shared buffer that each CollectData_GetRMS_dB call overwrites. Right after each
        /// measurement, the adjust helpers read its maximum for their trace lines.
        /// </summary>
        static List<double> recDataOnMic = new List<double>();

        /// <summary>
        /// Returns the channel-1 level of a short capture in dB below full scale, or NaN if actions
        /// were aborted. The graph must already be running with PCM recording on. It throws if the
        /// queue stays empty for too long or the level shows no microphone.
        /// </summary>
        public static double CollectData_GetRMS_dB(PcmInputGraph pig, string waveFilePathDEBUG = null)
        {
            if (ActionsAborted) return double.NaN;

            double durationSec = 0.4;

            //clear buffer
            Tuple<double, double> Item;
            // Drains the queue first, so the measurement only holds audio captured after the
            // volume change that the caller just made.
            while (pig.Analyzer.PcmDataQueue.TryDequeue(out Item)) { }
            
            // Rounds the 0.4 s window down or up to a whole number of 2048-sample blocks. At 48000
            // Hz: 19200 / 2048 = 9.375, which rounds to 9 blocks, so 9 × 2048 = 18432 samples are
            // read.
            int NsamplesToCollect = Convert.ToInt32(pig.Samplerate * durationSec / 2048) * 2048;

            // Sleeps 500 ms (the 0.4 s window plus 100 ms) so the freshly drained queue has
            // refilled before reading begins.
            System.Threading.Thread.Sleep(Convert.ToInt32(durationSec * 1000 + 100));

            OdsTrace.Instance.WriteVerbose("NsamplesToCollect = " + NsamplesToCollect + " samples. pig.Analyzer.PcmDataQueue.Count = " + pig.Analyzer.PcmDataQueue.Count);

            recDataOnMic.Clear();
            // The stopwatch covers the whole read loop, not each sample. If the samples are not
            // all in within 0.8 s (twice the window), the next empty dequeue throws.
            var sw = Stopwatch.StartNew();

            for (int i = 0; i < NsamplesToCollect; i++)
            {
                Tuple<double, double> ItemCh12;

                while (!pig.Analyzer.PcmDataQueue.TryDequeue(out ItemCh12))
                {
                    System.Threading.Thread.Sleep(1);

                    if (sw.ElapsedMilliseconds >= durationSec * 2 * 1000)
                        throw new Exception(Resources.ErrorMsg_NoDataInQueue);
                }

                // Only channel 1 is kept; channel 2 of each queued pair is dropped.
                recDataOnMic.Add(ItemCh12.Item1);
            }

            double rms = Functions.CalcRMS(recDataOnMic);
            double rms_dB = 20 * Math.Log10(rms);

            // Anything below −81 dB full scale is taken as a missing microphone. The level is
            // traced and an exception is raised instead of returning a value.
            if (rms_dB < -81)
            {
                OdsTrace.Instance.WriteVerbose("*** No microphone connected : SPL level = " + Math.Round(rms_dB, 2) + " dB < " + -81);
                throw new Exception(Resources.ErrorMsg_NoMic);
            }

            return rms_dB;
        }

        /// <summary>
        /// Opens the file, player and capture graph, then lets Helper_FindStartLevel raise the gain
        /// from dBgain until the measured SPL lands near SPLgoal. The accepted gain is stored in
        /// the persisted configuration. Errors are shown to the user and reported as Unknown.
        /// </summary>
        public static SystemCheckError FindStartLevel(string playFile, double dBgain, double SPLgoal, string waveFilePathDEBUG = null)
        {
            AdjustableSoundFilePlayer sfp = null;
            PcmInputGraph pig = null;
            
            try
            {
                if (ActionsAborted) return SystemCheckError.Abort;
                
                System.Windows.Forms.Application.DoEvents();

                // Check valid file
                FileInfo sourceFileInfo = new FileInfo(playFile);
                // Checks the file exists up front, so a missing file gives a clear error instead
                // of a failure inside the player.
                if (!sourceFileInfo.Exists)
                    throw new Exception(String.Format("{0} [{1}]", Resources.ErrorMsg_FileNotExist, playFile));

                const int Samplerate = 48000;

                // Select capture device from friendly name
                DSDevice captureDevice = GetCaptureDev();
                // Select render device from friendly name
                DSDevice renderDevice = GetRenderDev();

                System.Windows.Forms.Application.DoEvents();

                // Init sound file player
                sfp = new AdjustableSoundFilePlayer(renderDevice, playFile, dBgain);

                // Init pc input graph
                pig = new PcmInputGraph(captureDevice, Samplerate, Samplerate / 10, TimeWindowType.Hann10, 2400);
                // PCM recording must be on, or the queue that CollectData_GetRMS_dB reads would
                // not fill.
                pig.Analyzer.PcmRecordActive = true;
                System.Windows.Forms.Application.DoEvents();

                sfp.Run();
                pig.Run();

                // Gives playback and capture 500 ms to settle before the first measurement.
                Common.MyThreadSleep(500);
                return Helper_FindStartLevel(sfp, pig, dBgain, SPLgoal, waveFilePathDEBUG);
            }
            catch (Exception e)
            {
                // The player is disposed here and set to null, so the finally block below does not
                // dispose it again.
                if (sfp != null)
                {
                    sfp.Dispose();
                    sfp = null;
                }
                OdsTrace.Instance.WriteError("ERROR in Adjusting to find sound level 1 : " + e.Message);
                ErrorHandling.ShowError(e.Message);
                return SystemCheckError.Unknown;
            }
            finally
            {
                // The capture graph is always disposed before the player, on success, error or
                // abort alike.
                if (pig != null)
                {
                    System.Windows.Forms.Application.DoEvents();
                    pig.Dispose();
                    pig = null;
                }

                if (sfp != null)
                {
                    System.Windows.Forms.Application.DoEvents();
                    sfp.Dispose();
                    sfp = null;
                }
            }
        }

        /// <summary>
        /// Takes one measurement, then up to 14 times adds a fixed 5 dB to the gain, waits 1.5 s
        /// and measures again. It stops at the first level strictly within ±4 dB of the goal. The
        /// change between measurements is only traced, never checked. From a starting gain g, the
        /// gains tried are g+5 up to g+70.
        /// </summary>
        private static SystemCheckError Helper_FindStartLevel(AdjustableSoundFilePlayer sfp, PcmInputGraph pig, double dBgain, double SPLgoal, string waveFilePathDEBUG = null)
        {
            double measIndBspl = double.NaN;
            double measIndBsplPrev = double.NaN;

            double startStepDB = 5;

            double acceptableDiffSPL = 4;
            int nLoop = 14;

            OdsTrace.Instance.WriteVerbose("*************** Find start level *** SPL Goal = " + Math.Round(SPLgoal) + " dB ***************");

            // This first reading at the starting gain is only used for the trace and as the
            // previous value of the first step.
            measIndBspl = CollectData_GetRMS_dB(pig, waveFilePathDEBUG);
            OdsTrace.Instance.WriteVerbose("*** Volume dB gain = " + Math.Round(dBgain, 2) + " dB *** SPL level = " + Math.Round(measIndBspl + 107.2, 2) + " dB");

            for (int i = 0; i < nLoop; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                if (ActionsAborted) return SystemCheckError.Abort;

                dBgain = dBgain + startStepDB;
                sfp.SetVolume(dBgain);

                // Waits 1.5 s after the volume change so the new level reaches the microphone
                // before the buffer is drained and measured.
                Common.MyThreadSleep(1500);

                measIndBsplPrev = measIndBspl;
                measIndBspl = CollectData_GetRMS_dB(pig, waveFilePathDEBUG);

                double measDiff = Math.Abs(measIndBsplPrev - measIndBspl);

                OdsTrace.Instance.WriteVerbose("*** Volume dB gain = " + Math.Round(dBgain, 2) + " dB *** SPL level = " + Math.Round(measIndBspl + 107.2, 2) + " dB *** diff = " + Math.Round(measDiff, 2) + " dB *** Max value = " + Math.Round(recDataOnMic.Max(),4));

                // Converts dB full scale to SPL with the same fixed 107.2 offset as Get_SPLvalue.
                double SPLmeasured = measIndBspl + 107.2;

                // Measured sound level has to be within 4 dB of goal
                if (SPLgoal - acceptableDiffSPL < SPLmeasured && SPLmeasured < SPLgoal + acceptableDiffSPL)
                {
                    // Stores the gain that produced the accepted level; any earlier persisted
                    // value is overwritten.
                    Configuration.PersistedConfiguration.VolumeGainPC = dBgain;
                    OdsTrace.Instance.WriteVerbose("*************** Start level successfully found! *********************");
                    OdsTrace.Instance.WriteVerbose("*** Volume dB gain = " + Math.Round(dBgain, 2) + " dB *** SPL level = " + Math.Round(measIndBspl + 107.2, 2) + " dB ");
                    return SystemCheckError.NoError;
                }
            }

            // Returned when none of the 14 steps came within range; the persisted gain is left
            // unchanged.
            return SystemCheckError.MaxLoop;
        }

        /// <summary>
        /// Raises the gain in steps and checks that each level change follows the step. A step
        /// within 3 dB counts as plausible, and any other change fails at once as Unknown. Once a
        /// level lies within 4 dB of the goal, that gain is kept, and one more 5 dB step must also
        /// pass the plausibility check before the kept gain is persisted. At most 6 steps are
        /// tried.
        /// </summary>
        private static SystemCheckError Helper_AdjustLevel(AdjustableSoundFilePlayer sfp, PcmInputGraph pig, double dBgain, double SPLgoal, string waveFilePathDEBUG = null)
        {
            double measIndBspl = double.NaN;
            double measIndBsplPrev = double.NaN;
            double finalVolumeGain = double.NaN;
            bool oneStepWithAcceptableDiffSPL = false;

            double startStepDB = 5;

            double acceptableDiffSPL = 4;
            double criticalHighMeasurementDiff = 3;
            // Six steps allow for the first approach steps, the correction step and the confirming
            // step.
            int nLoop = 6;

            OdsTrace.Instance.WriteVerbose("*************** Run System Check *** SPL Goal = " + Math.Round(SPLgoal) + " dB ***************");

            measIndBspl = CollectData_GetRMS_dB(pig, waveFilePathDEBUG);
            OdsTrace.Instance.WriteVerbose("*** Volume dB gain = " + Math.Round(dBgain, 2) + " dB *** SPL level = " + Math.Round(measIndBspl + 107.2, 2) + " dB");

            for (int i = 0; i < nLoop; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                if (ActionsAborted) return SystemCheckError.Abort;
                
                // The step is 5 dB at first, then becomes the remaining distance to the goal,
                // which may be negative when the level is above the goal.
                dBgain = dBgain + startStepDB;
                sfp.SetVolume(dBgain);

                Common.MyThreadSleep(1500);
                System.Windows.Forms.Application.DoEvents();

                measIndBsplPrev = measIndBspl;
                measIndBspl = CollectData_GetRMS_dB(pig, waveFilePathDEBUG);

                double measDiff = Math.Abs(measIndBsplPrev - measIndBspl);

                OdsTrace.Instance.WriteVerbose("*** Volume dB gain = " + Math.Round(dBgain, 2) + " dB *** SPL level = " + Math.Round(measIndBspl + 107.2, 2) + " dB *** diff = " + Math.Round(measDiff, 2) + " dB *** Max value = " + Math.Round(recDataOnMic.Max(),4));

                // Measured difference in measured sound level between two setting of Volume gain have to be within 3 dB of the step
                if ((Math.Abs(startStepDB) - criticalHighMeasurementDiff < measDiff) && (measDiff < Math.Abs(startStepDB) + criticalHighMeasurementDiff))
                {
                    // This branch is reached only on the confirming step that follows an accepted
                    // level. The persisted value is the gain from before that extra 5 dB step, not
                    // the current one.
                    if (oneStepWithAcceptableDiffSPL)
                    {
                        Configuration.PersistedConfiguration.VolumeGainPC = finalVolumeGain;
                        OdsTrace.Instance.WriteVerbose("*************** System Check is successful *** Volume gain = " + Math.Round(Configuration.PersistedConfiguration.VolumeGainPC, 2) + " dB ***************");
                        return SystemCheckError.NoError;
                    }
                    else
                    {
                        double SPLmeasured = measIndBspl + 107.2;
                        // Example: with a goal of 70 dB SPL and 62 measured, the next step is +8
                        // dB. Measuring 69 after it gives a step of +1, and since 69 is within 4
                        // dB of 70 that gain is kept.
                        startStepDB = SPLgoal - SPLmeasured;
                        OdsTrace.Instance.WriteVerbose("**** Difference to goal: = " + Math.Round(startStepDB, 2) + " dB SPL");
                        if (SPLgoal - acceptableDiffSPL < SPLmeasured && SPLmeasured < SPLgoal + acceptableDiffSPL) // Measured sound level (SPLmeasured) has to be within 4 dB of goal
                        {
                            finalVolumeGain = dBgain;
                            oneStepWithAcceptableDiffSPL = true;
                            // The confirming step is always +5 dB, so the player is left 5 dB
                            // above the stored gain. CheckSystemAndCalibrate sets the volume back
                            // afterwards.
                            startStepDB = 5; // We have reached SPL goal and do an extra check with a fixed step
                        }
                    }
                }
                else
                {
                    OdsTrace.Instance.WriteError("*** SYSTEM CHECK FAILED! ***");
                    OdsTrace.Instance.WriteError("*** Problem : No Sound card?, No speaker? Clipping? SNR is poor? Noise artefact? ***");
                    // The −60 dB test is only for the trace; the result is Unknown either way.
                    if (measIndBspl < -60) OdsTrace.Instance.WriteError("*** Microphone is missing *** RMS level = " + Math.Round(measIndBspl,2) + " dB");
                    return SystemCheckError.Unknown;
                }
            }
            return SystemCheckError.MaxLoop; 
        }

        /// <summary>
        /// Play via system sound card for 'durationSec'
        /// Record 'durationSec' on CCE input for 'durationSec' (if possible)
        /// </summary>
        /// <param name="playFile">Wav file to play</param>
        /// <param name="SPLgoal">Sound pressure level goal (dB)</param>  
        /// <param name="durationSec">Duration in seconds</param>
        /// <returns>Recorded samples, null on Abort or Error</returns>  
        public static List<double> CheckSystemAndCalibrate(string playFile, double SPLgoal, int durationSec, out SystemCheckError errorCode, string waveFilePathDEBUG = null)
        {
            // Flow: start 5 dB below the stored gain, let Helper_AdjustLevel find and persist a
            // new gain, set the player to it, then record durationSec seconds. The errorCode is
            // set on every path. The result is null unless the check returned NoError and no abort
            // occurred.
            AdjustableSoundFilePlayer sfp = null;
            PcmInputGraph pig = null;
            
            
            try
            {
                System.Windows.Forms.Application.DoEvents();

                // Check valid file
                FileInfo sourceFileInfo = new FileInfo(playFile);
                if (!sourceFileInfo.Exists)
                    throw new Exception(String.Format("{0} [{1}]", Resources.ErrorMsg_FileNotExist, playFile));

                const int Samplerate = 48000;

                // Select capture device from friendly name
                DSDevice captureDevice = GetCaptureDev();
                // Select render device from friendly name
                DSDevice renderDevice = GetRenderDev();

                System.Windows.Forms.Application.DoEvents();
                
                // Starting 5 dB below the stored gain means the first fixed 5 dB step in
                // Helper_AdjustLevel lands back on that stored gain.
                double volBef = Configuration.PersistedConfiguration.VolumeGainPC - 5;

                // Init sound file player
                sfp = new AdjustableSoundFilePlayer(renderDevice, playFile, volBef);

                // Init pc input graph
                pig = new PcmInputGraph(captureDevice, Samplerate, Samplerate / 10, TimeWindowType.Hann10, 2400);
                pig.Analyzer.PcmRecordActive = true;

                // This abort check comes after the devices are opened, so the finally block still
                // disposes them.
                if (ActionsAborted)
                {
                    errorCode = SystemCheckError.Abort;
                    return null;
                }

                System.Windows.Forms.Application.DoEvents();

                sfp.Run();
                pig.Run();

                Common.MyThreadSleep(500);

                errorCode = Helper_AdjustLevel(sfp, pig, volBef, SPLgoal, waveFilePathDEBUG);

                System.Windows.Forms.Application.DoEvents();

                if (errorCode == SystemCheckError.NoError && !ActionsAborted)
                {
                    // Puts the player back on the newly persisted gain, since the confirming step
                    // left it 5 dB higher.
                    sfp.SetVolume(Configuration.PersistedConfiguration.VolumeGainPC);
                    Common.MyThreadSleep(1000);
                    // The pause and buffer clear keep audio from the adjustment steps out of the
                    // recording that is returned.
                    pig.Analyzer.ClearBuffer();
                    List<double> ret = Helper_PlayNrecord(pig, durationSec);
                                        
                    return ret;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                if (sfp != null)
                {
                    sfp.Dispose();
                    sfp = null;
                }
                OdsTrace.Instance.WriteError("ERROR in Adjusting to find sound level 2 : " + e.Message);
                ErrorHandling.ShowError(e.Message);

                errorCode = SystemCheckError.Unknown;
                return null;
            }
            finally
            {
                if (pig != null)
                {
                    System.Windows.Forms.Application.DoEvents();
                    pig.Dispose();
                    pig = null;
                }

                if (sfp != null)
                {
                    System.Windows.Forms.Application.DoEvents();
                    sfp.Dispose();
                    sfp = null;
                }
            }
        }

        /// <summary>
        /// Capture graph of the sound level meter. SLM_SetUp creates it and SLM_Dispose releases
        /// it; it stays alive between those calls.
        /// </summary>
        private static PcmInputGraph pig_SLM = null;
        /// <summary>
        /// Reset by SLM_SetUp and used by SLM_calcData to trace only every tenth result.
        /// </summary>
        private static int logCnt = 0;

        /// <summary>
        /// Opens the capture device alone, with no playback, and with PCM recording off, so only
        /// FFT frames are used. A failure disposes the graph, shows the error and returns without
        /// throwing.
        /// </summary>
        internal static void SLM_SetUp()
        {
            try
            {
                const int Samplerate = 48000;
                const int NFFT = Samplerate / 2;

                DSDevice captureDevice = GetCaptureDev();
                logCnt = 0;

                // Init pc input graph
                pig_SLM = new PcmInputGraph(captureDevice, Samplerate, NFFT, TimeWindowType.Hann10, 2400);
                pig_SLM.Analyzer.PcmRecordActive = false;
                pig_SLM.Run();

                Common.MyThreadSleep(500);

                // The buffer is cleared after the 500 ms settling time, and only then is the FFT
                // handler attached. Frames from start-up therefore never reach SLMdata.
                pig_SLM.Analyzer.ClearBuffer();
                pig_SLM.Analyzer.FftEvent += Analyzer_FftEvent;
            }
            catch (Exception e)
            {
                if (pig_SLM != null)
                {
                    pig_SLM.Dispose();
                    pig_SLM = null;
                }
                OdsTrace.Instance.WriteError("ERROR during Setup : " + e.Message);
                ErrorHandling.ShowError(e.Message);
            }
        }

        /// <summary>
        /// Forwards each FFT frame as channel-1 dB values per ISO band series to SLMdata
        /// subscribers, if any.
        /// </summary>
        private static void Analyzer_FftEvent(FftData fftdata)
        {
            if (SLMdata != null)
                SLMdata(fftdata.Ch1RFft(IsoRSeries.Db, true));
        }


        /// <summary>
        /// Sums the bands at indexes 20 to 40 inclusive (21 values) as power and returns the total
        /// in dB SPL, rounded to 0.1 dB. The r10 array must have at least 41 entries. Example: two
        /// bands at −40 dB and the rest far lower give 10·log10(2·10⁻⁴) ≈ −37.0 dB, so the result
        /// is about 70.2 dB SPL.
        /// </summary>
        internal static double SLM_calcData(double[] r10, out double[] oneThirdOct)
        {
            double sum = 0;

            //index 0 = 20 Hz, index 20 = 2000 Hz
            int startIndex = 20; //2000 Hz
            int stopIndex = 40; //20 kHz
            oneThirdOct = new double[stopIndex - startIndex + 1];

            for (int i = 0; i < oneThirdOct.Length; i++)
            {
                oneThirdOct[i] = r10[i + startIndex];
                // Each band's dB value goes back to linear power before summing, since dB values
                // cannot be added directly.
                sum += Math.Pow(10, oneThirdOct[i] / 10);
            }
            double rms_dB = 10 * Math.Log10(sum);

            double Lp_dB_SPL = Math.Round(107.2 + rms_dB, 1);
            logCnt += 1;
            if (logCnt % 10 == 0)
                OdsTrace.Instance.WriteVerbose("SLM: RMS from talk-back mic = " + Math.Round(rms_dB, 1) + " dB under full scale => SPL = " + Lp_dB_SPL + " dB SPL");

            return Lp_dB_SPL;
        }

        /// <summary>
        /// Does not detach the FFT handler; it only disposes the graph, and is safe to call when no
        /// meter was set up.
        /// </summary>
        internal static void SLM_Dispose()
        {
            if (pig_SLM != null)
            {
                pig_SLM.Dispose();
                pig_SLM = null;
            }
        }

        /// <summary>
        /// Captures the sound card input for up to durationSec seconds and returns the last
        /// detected tone's amplitude in dB full scale. It returns NaN when no FFT frame arrives,
        /// when that tone does not round to 1000 Hz, or on error. If waveFilePath is given, it is
        /// passed to the analyzer's OpenRecInputFile.
        /// </summary>
        public static double GetAmplitudeOnSoundCard(int durationSec, string waveFilePath = null)
        {
            PcmInputGraph pig = null;
            try
            {
                const int Samplerate = 48000;

                List<double> fthd1Ampl = new List<double>();
                List<double> fthd1Freq = new List<double>();

                DSDevice captureDevice = GetCaptureDev();
                // A new event is made on each call. testTone_FftEvent signals it for every frame
                // and this method waits on it.
                testTone_PlayNRec_Data_Ready = new System.Threading.AutoResetEvent(false);

                // Init pc input graph
                pig = new PcmInputGraph(captureDevice, Samplerate, Samplerate / 2, TimeWindowType.Hann5, 2400);
                if (waveFilePath != null) pig.Analyzer.OpenRecInputFile(waveFilePath);

                pig.Analyzer.FftEvent += testTone_FftEvent;
                pig.Run();

                // Waits up to 1 s for the first frame, to find out whether the graph delivers data
                // at all.
                bool frameReceived = testTone_PlayNRec_Data_Ready.WaitOne(1000);

                var sw = Stopwatch.StartNew();
                
                // Runs until the duration has passed or no frame arrives within 1 s. Because the
                // event resets after each wait, several frames between two waits count as one.
                while (sw.ElapsedMilliseconds < durationSec * 1000 && testTone_PlayNRec_Data_Ready.WaitOne(1000))
                {
                    // The lock keeps the handler from swapping in a new result while both fields
                    // are read.
                    lock (testTone_fthd_Mutuex)
                    {
                        fthd1Ampl.Add(testTone_fthd1.Amplitude);
                        fthd1Freq.Add(testTone_fthd1.Frequency);
                    }
                    System.Windows.Forms.Application.DoEvents();
                }

                if (!frameReceived && fthd1Ampl.Count == 0)
                    return double.NaN;

                OdsTrace.Instance.WriteVerbose("*** Amplitude on sound card = " + Math.Round(testTone_fthd1.Amplitude,1));
                OdsTrace.Instance.WriteVerbose("*** Amplitude on sound card in dB = " + Math.Round(Functions.GainTodBFromFS(testTone_fthd1.Amplitude),1) + " dB");
                OdsTrace.Instance.WriteVerbose("*** Frequency = " + Math.Round(testTone_fthd1.Frequency,1) + " Hz");

                // Only a tone that rounds to 1000 Hz is accepted; for example, 1000.4 Hz passes
                // and 1000.6 Hz does not.
                if (Math.Round(testTone_fthd1.Frequency, 0) != 1000)
                    return double.NaN;

                return Functions.GainTodBFromFS(testTone_fthd1.Amplitude);
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("ERROR when performing absolute microphone calibration : " + e.Message);
                ErrorHandling.ShowError(e.Message);

                return double.NaN;
            }
            finally
            {
                if (pig != null)
                {
                    pig.Dispose();
                    pig = null;
                }
            }
        }

        /// <summary>
        /// Auto-reset event signalled by testTone_FftEvent for each frame and waited on by
        /// GetAmplitudeOnSoundCard.
        /// </summary>
        private static System.Threading.AutoResetEvent testTone_PlayNRec_Data_Ready;
        /// <summary>
        /// Latest tone analysis from the newest FFT frame. It is replaced under
        /// testTone_fthd_Mutuex.
        /// </summary>
        private static PureToneAnalyzation testTone_fthd1;
        private static object testTone_fthd_Mutuex = new object();

        /// <summary>
        /// Runs on the capture graph's FFT callback. It stores the tone analysis of each frame and
        /// then wakes the waiting caller.
        /// </summary>
        private static void testTone_FftEvent(FftData fftData)
        {
            lock (testTone_fthd_Mutuex)
            {
                testTone_fthd1 = DspLib.FindPureToneAnalyzation(fftData, 1);
            }
            testTone_PlayNRec_Data_Ready.Set();
        }

        //Select capture device from friendly name
        public static BriteMex.SoundUtility.DSDevice GetCaptureDev()
        {
            // Returns the first capture device whose friendly name contains the match text or
            // whose USB product ID is 0x001a. It throws when none matches.
            var captureDev = DSDev.EnumerateCaptureDevices();
            DSDevice captureDevice = null;
            foreach (var dev in captureDev)
            {
                if (dev.FriendlyName.Contains("AURICAL Aud") || (dev.USB_ID != USB_ID.Undefined && dev.USB_ID.PID == 0x001a))
                {
                    captureDevice = dev;
                    break;
                }
            }
            if (captureDevice == null)
                throw new Exception(Resources.ErrorMsg_NoSoundCard);

            return captureDevice;
        }

        public static BriteMex.SoundUtility.DSDevice GetRenderDev()
        {
            // Uses the same match as GetCaptureDev, so playback and capture are meant to go
            // through the same sound card. It throws when no render device matches.
            var renderDev = DSDev.EnumerateRenderDevices();
            DSDevice renderDevice = null;
            foreach (var dev in renderDev)
            {
                if (dev.FriendlyName.Contains("AURICAL Aud") || (dev.USB_ID != USB_ID.Undefined && dev.USB_ID.PID == 0x001a))
                {
                    renderDevice = dev;
                    break;
                }
            }
            if (renderDevice == null)
                throw new Exception(Resources.ErrorMsg_NoSoundCard);

            return renderDevice;
        }

        /// <summary>
        /// Helper function: Dequeue all elemnets in queue, store on a list, and clear queue
        /// </summary>
        /// <returns>List containing dequeued elemens</returns> 
        private static List<double> MakeListFromQueue(ConcurrentQueue<Tuple<double, double>> queue, bool ch1 = true)
        {
            // Drains the queue until it is empty, so samples queued during the drain are included
            // too. The ch1 flag picks Item1; otherwise Item2 is used.
            List<double> lt = new List<double>();
            
            Tuple<double, double> Item;
            while (queue.TryDequeue(out Item))
            {
                lt.Add(ch1 ? Item.Item1 : Item.Item2);
            }
            return lt;
        }

        /// <summary>
        /// Only sets the flag; running loops see it the next time they poll.
        /// </summary>
        public static void AbortActions()
        {
            ActionsAborted = true;
        }


        /// <summary>
        /// Play and record wave file for specific amount of time
        /// </summary>
        /// <param name="durationSec">Time in seconds</param>
        /// <returns>Recorded samples, null on abort or error</returns>
        public static List<double> PlayNrecord(string playFile, int durationSec, double dBgain, string waveFilePath = null)
        {
            // Unlike the other entry points, this one clears ActionsAborted first, so a previous
            // abort does not block a new recording. No level adjustment is made: playback uses the
            // given dBgain as is.
            AdjustableSoundFilePlayer sfp = null;
            PcmInputGraph pig = null;
            try
            {
                ActionsAborted = false;

                const int Samplerate = 48000;
                const int NFFT = Samplerate / 2;

                DSDevice captureDevice = GetCaptureDev();
                DSDevice renderDevice = GetRenderDev();

                // Check valid file
                FileInfo sourceFileInfo = new FileInfo(playFile);
                if (!sourceFileInfo.Exists)
                    throw new Exception(String.Format("{0} [{1}]", Resources.ErrorMsg_FileNotExist, playFile));

                // Init sound file player
                sfp = new AdjustableSoundFilePlayer(renderDevice, playFile, dBgain);

                // Init pc input graph
                pig = new PcmInputGraph(captureDevice, Samplerate, NFFT, TimeWindowType.Hann10, 2400);
                pig.Analyzer.PcmRecordActive = true;
                // When waveFilePath is given, it is passed to the analyzer's OpenRecInputFile
                // before the graphs start.
                if (waveFilePath != null) pig.Analyzer.OpenRecInputFile(waveFilePath);

                sfp.Run();
                pig.Run();

                // Recording starts right away, with no settling pause, so the start-up audio is
                // part of the returned samples.
                List<double> ret = Helper_PlayNrecord(pig, durationSec);

                return ret;
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("ERROR in playNrecord : " + e.Message);
                ErrorHandling.ShowError(e.Message);
                return null;
            }
            finally
            {
                if (pig != null)
                {
                    pig.Dispose();
                    pig = null;
                }

                if (sfp != null)
                {
                    sfp.Dispose();
                    sfp = null;
                }
            }
        }

        /// <summary>
        /// Same setup as FindStartLevel, but it uses Helper_AdjustLevel's checked stepping,
        /// starting at dBgain itself rather than 5 dB below a stored gain. The result is that
        /// helper's code, or Abort before any device is opened, or Unknown on error.
        /// </summary>
        public static SystemCheckError AdjustFindSoundLevel(string playFile, double dBgain, double SPLgoal, string waveFilePathDEBUG = null)
        {
            AdjustableSoundFilePlayer sfp = null;
            PcmInputGraph pig = null;
            
            try
            {
                if (ActionsAborted) return SystemCheckError.Abort;
                
                // Check valid file
                FileInfo sourceFileInfo = new FileInfo(playFile);
                if (!sourceFileInfo.Exists)
                    throw new Exception(String.Format("{0} [{1}]", Resources.ErrorMsg_FileNotExist, playFile));

                const int Samplerate = 48000;

                // Select capture device from friendly name
                DSDevice captureDevice = GetCaptureDev();
                // Select render device from friendly name
                DSDevice renderDevice = GetRenderDev();

                // Init sound file player
                sfp = new AdjustableSoundFilePlayer(renderDevice, playFile, dBgain);

                // Init pc input graph
                pig = new PcmInputGraph(captureDevice, Samplerate, Samplerate / 10, TimeWindowType.Hann10, 2400);
                pig.Analyzer.PcmRecordActive = true;

                sfp.Run();
                pig.Run();

                // Gives playback and capture 500 ms to settle before Helper_AdjustLevel takes its
                // first reading.
                Common.MyThreadSleep(500);

                SystemCheckError err = Helper_AdjustLevel(sfp, pig, dBgain, SPLgoal, waveFilePathDEBUG);

                return err;

            }
            catch (Exception e)
            {
                if (sfp != null)
                {
                    sfp.Dispose();
                    sfp = null;
                }
                OdsTrace.Instance.WriteError("ERROR in Adjusting to find sound level 3 : " + e.Message);
                ErrorHandling.ShowError(e.Message);
                return SystemCheckError.Unknown;
            }
            finally
            {
                if (pig != null)
                {
                    pig.Dispose();
                    pig = null;
                }

                if (sfp != null)
                {
                    sfp.Dispose();
                    sfp = null;
                }
            }
        }
    }
}
