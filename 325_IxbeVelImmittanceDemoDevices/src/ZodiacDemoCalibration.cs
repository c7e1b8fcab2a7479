/*
 * Simulates the calibration side of a demo immittance device: instead of driving hardware, it
 * reports scripted progress and results to a sink given through SetCalibrationSink. Probe check
 * and admittance calibration each run once on a new background task and pace themselves with the
 * device's MySleep. The manual pressure test runs a loop that keeps reporting until its running
 * flag is cleared by AbortCalibration or by the next start. The sink must be set before any of
 * these start, because only MakeAdmittanceCalibration checks it for null. Many remaining interface
 * members throw NotSupportedException or do nothing.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;

namespace IxbeVel.Immittance.DemoDevices
{
    public class ZodiacDemoCalibration : IZodiacCalibration
    {
         /// <summary>
         /// Supplies the delay helper and the HardwareInfo whose probe calibration dates the
         /// admittance run stamps.
         /// </summary>
         ZodiacDemoDevice _dev;
        /// <summary>
        /// Receives every progress callback; stays null until SetCalibrationSink is called.
        /// </summary>
        IZodiacCalibrationSink _calibrationSink;
        string _calibrationPassword = "demo";
        /// <summary>
        /// Remembers the probe of the latest admittance run so AbortCalibration can report the
        /// abort against it; it holds the enum default until a run starts.
        /// </summary>
        ProbeType _calibrationProbe;

        public ZodiacDemoCalibration(ZodiacDemoDevice dev)
        {
            _dev = dev;
        }

        
        /// <summary>
        /// Does nothing, so a probe check that has started always runs to its result.
        /// </summary>
        public void AbortProbeCheck()
        {}

        /// <summary>
        /// forceStart is ignored; after about 1 s the sink hears that the check started, and about
        /// 2 s later it gets a fixed passing result.
        /// </summary>
        public void StartProbeCheck(bool forceStart)
        {
            // The task is started but not awaited, so the call returns at once and the sink
            // callbacks arrive on a pool thread.
            Task t = new Task(() =>
            {
                // simulate
                _dev.MySleep(1000);
                _calibrationSink.ProbeCheckStarted();

                _dev.MySleep(2000);
                _calibrationSink.ProbeCheckResult(new ProbeCheckResult(2.07994, AdmittanceError.None,
                    IpsiCheckResult.Passed, LeakCheckResult.None));
            });
            t.Start();
        }

        /// <summary>
        /// Only the probe is used; the dynamic probe tone and autosave flags have no effect.
        /// </summary>
        public void StartAdmittanceCalibration(ProbeType probe, bool calibrateDynamicProbetone, bool autosave)
        {
            Task t = new Task(() =>
            {
                MakeAdmittanceCalibration(probe);
            });
            t.Start();
        }

        /// <summary>
        /// Walks the four cavities in a fixed order, moving each through Required, Measuring and
        /// Complete, so a full run takes about 4 × 3 s = 12 s before the results are sent.
        /// </summary>
        internal void MakeAdmittanceCalibration(ProbeType probe)
        {
            // Without a sink nothing happens at all, not even the calibration date stamp.
            if (_calibrationSink == null) return;

            _calibrationProbe = probe;
            var caviList = new List<CalibrationCavity>();
            caviList.Add(CalibrationCavity.ENS8);
            caviList.Add(CalibrationCavity.Small);
            caviList.Add(CalibrationCavity.Large);
            caviList.Add(CalibrationCavity.Neonate);
            foreach(CalibrationCavity cavi in caviList)
            {
                _calibrationSink.AdmittanceCalibrationCavityStatus(_calibrationProbe, cavi, CalibrationCavityStatus.Required);
                _dev.MySleep(1000);

                _calibrationSink.AdmittanceCalibrationCavityStatus(_calibrationProbe, cavi, CalibrationCavityStatus.Measuring);
                _dev.MySleep(2000);

                _calibrationSink.AdmittanceCalibrationCavityStatus(_calibrationProbe, cavi, CalibrationCavityStatus.Complete);
            }
            // Any probe value other than Diagnostic stamps the screener probe.
            if (probe == ProbeType.Diagnostic)
            {
                _dev.HardwareInfo.DiagnosticProbe.AdmittanceCalibrationDate = DateTime.Now;
            }
            else
            {
                _dev.HardwareInfo.ScreenerProbe.AdmittanceCalibrationDate = DateTime.Now;
            }
            // Sends one fixed tolerance per cavity, then Complete with a null payload ends the
            // sequence.
            _calibrationSink.CalibrationInfo(_calibrationProbe, CalibrationInfo.ToleranceUpdate, new Tuple<CalibrationCavity, double>(CalibrationCavity.ENS8, 0.000324));
            _calibrationSink.CalibrationInfo(_calibrationProbe, CalibrationInfo.ToleranceUpdate, new Tuple<CalibrationCavity, double>(CalibrationCavity.Small, 0.007734));
            _calibrationSink.CalibrationInfo(_calibrationProbe, CalibrationInfo.ToleranceUpdate, new Tuple<CalibrationCavity, double>(CalibrationCavity.Large, 0.015970));
            _calibrationSink.CalibrationInfo(_calibrationProbe, CalibrationInfo.ToleranceUpdate, new Tuple<CalibrationCavity, double>(CalibrationCavity.Neonate, 0.003950));
            _calibrationSink.CalibrationInfo(_calibrationProbe, CalibrationInfo.Complete, null);
        }

        /// <summary>
        /// Stops the pressure loop and reports Aborted, but does not stop a running admittance or
        /// probe check task; it returns false in every case.
        /// </summary>
        public bool AbortCalibration()
        {
            _pressureCalRunning = false;
            _calibrationSink.CalibrationInfo(_calibrationProbe, CalibrationInfo.Aborted, null);
            return false;
        }

        public void SetCalibrationSink(IZodiacCalibrationSink sink)
        {
            _calibrationSink = sink;
        }

               
        // Pressure Calibration Test
        
        Task _pressureCalDemoTask;
        /// <summary>
        /// Polled by PressureCalDemo on each pass; clearing it ends the loop after the current
        /// sleep.
        /// </summary>
        bool _pressureCalRunning;
        /// <summary>
        /// Written by SetTargetPressure and read on each loop pass, so a new target takes effect
        /// within about 100 ms.
        /// </summary>
        double _pressureCalTarget;

        /// <summary>
        /// A loop still running is first told to stop and given up to 1 s to finish before a fresh
        /// loop replaces it.
        /// </summary>
        public void StartManualPressureTest()
        {
            if (_pressureCalDemoTask != null && !_pressureCalDemoTask.IsCompleted)
            {
                _pressureCalRunning = false;
                _pressureCalDemoTask.Wait(1000); // give it time to terminate, but then we just ignore it, it will die eventually...
                _pressureCalDemoTask.Dispose();
            }
            // Set only after the old loop has been signalled, so the new task starts in the
            // running state.
            _pressureCalRunning = true;
            _pressureCalDemoTask = new Task(PressureCalDemo);
            _pressureCalDemoTask.Start();
        }

        /// <summary>
        /// activeRegulation is ignored; only the target value is stored.
        /// </summary>
        public void SetTargetPressure(double p, bool activeRegulation)
        {
            _pressureCalTarget = p;
        }

        private void PressureCalDemo()
        {
            // Any exception, for example from the sink, ends the loop silently.
            try
            {
                var gp = 0.0;
                var dp = 0.0;

                Stopwatch sw = Stopwatch.StartNew();
                while (_pressureCalRunning)
                {
                    // Two first-order lags in series: with target 100, gp goes 0, 20, 36, 48.8 and
                    // dp trails it as 0, 4, 10.4, so both approach the target.
                    gp = gp + (_pressureCalTarget - gp) * 0.2;
                    dp = dp + (gp - dp) * 0.2;
                    // Reports seconds since the loop began, then the target, dp and gp in that
                    // order.
                    _calibrationSink.PressureReading(0.001 * sw.ElapsedMilliseconds, _pressureCalTarget, dp, gp);
                    // Gives roughly ten readings per second.
                    Thread.Sleep(100);
                }
            }
            catch { }
        }

        #region unused methods

        /// <summary>
        /// Returns false for every probe type.
        /// </summary>
        public bool AnyPressureCalibrationToStore(ProbeType probetype)
        {
            return false;
        }

        /// <summary>
        /// Returns "demo" until SetCalibrationPassword replaces it.
        /// </summary>
        public string GetCalibrationPassword()
        {
            return _calibrationPassword;
        }

        public void SetCalibrationPassword(string pw)
        {
            _calibrationPassword = pw;
        }

        public ILevelCalibration GetLevelCalibration()
        {
            return DemoLevelCalibrationFactory.GetCalibration();
        }

        public void SaveAdmittanceCalibration(ProbeType probe)
        {
            throw new NotSupportedException();
        }

        public void StartPressureSensorCalibration()
        {
            throw new NotSupportedException();
        }

        public void PressureCalibrationSave(ProbeType probetype, string operatorid)
        {
            throw new NotSupportedException();
        }

        public void PressureGaugeReading(double pressure)
        {
            throw new NotSupportedException();
        }

        public void LevelStopOutput()
        {
            throw new NotSupportedException();
        }

        public void LevelStartReflexStimulus(ProbeType probe, bool contra, ReflexSignalType signal, double level_dBHL)
        {
            throw new NotSupportedException();
        }

        public void LevelSetSensitivityReflexStimulus(ProbeType probe, bool contra, ReflexSignalType signal, double sens)
        {
            throw new NotSupportedException();
        }

        public void LevelSaveReflexStimulusSensitivities(ProbeType probe, bool contra, string operatorid)
        {
            throw new NotSupportedException();
        }

        public void LevelStartProbeTone(ProbeType probe, int frequency, double level_dBSPL)
        {
            throw new NotSupportedException();
        }

        public void LevelSetSensitivityProbeTone(ProbeType probe, int frequency, double sens)
        {
            throw new NotSupportedException();
        }

        public void LevelSaveProbeToneSensitivities(ProbeType probe, string operatorid)
        {
            throw new NotSupportedException();
        }

        public void StartPressureSafetyTest(ProbeType probetype, bool negative)
        {
            throw new NotSupportedException();
        }        

        #endregion



        /// <summary>
        /// Accepts any coupler and does nothing.
        /// </summary>
        public void LevelChangeContraPhoneCalibrationCoupler(CalibrationCoupler coupler)
        {
        }

        /// <summary>
        /// Returns the factory's data no matter which probe is asked for.
        /// </summary>
        public IList<Tuple<int, Complex, Complex, double, double>> GetAdmittanceCalibrationData(ProbeType probe)
        {
            return DemoAdmittanceCalibrationFactory.GetData();
        }
    }
}
