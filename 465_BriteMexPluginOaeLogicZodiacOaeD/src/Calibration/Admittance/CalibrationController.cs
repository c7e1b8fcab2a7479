/*
 * Runs an admittance calibration across four reference cavities from one streaming log sweep.
 * Start resets state, requests the first cavity and starts the sweep, whose frames arrive at
 * HandleFrame. A frame is used only when the cavity the user reports in CavityUser matches
 * CavityRequest and the sweep's average deviation from 200 to 1000 Hz is at most 1 dB. An accepted
 * frame's 200–2000 Hz bins become a cavity measurement for the calibrator, and UpdateState then
 * moves the request through 0.5 cc, 2.0 cc, 5.0 cc and the HF resistor. After the resistor it
 * stops streaming and runs the fit; GetError then checks a stored measurement against that fit.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using NorsaVel.NumLib;
using NorsaVel.SignalProcessing;
using NorsaVel.WAICalculation;
using NorsaVel.WAICalculation.Cavities;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors;
using Complex = System.Numerics.Complex;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration.Admittance
{
    public class CalibrationController
    {
        // Variables
        public CavityType CavityRequest;
        /// <summary>
        /// Frequencies of bins _index0 up to _index1 - 1, built once per run from the first
        /// accepted frame and shared by the calibrator and every cavity measurement.
        /// </summary>
        private double[] _frequenciesSubSet;
        /// <summary>
        /// Inclusive start bin of the subset within a frame's H array.
        /// </summary>
        private int _index0;
        /// <summary>
        /// Exclusive end bin, so the subset holds _index1 - _index0 points.
        /// </summary>
        private int _index1;
        private double _frequencyResolution;
        private readonly StreamingControl _streamingControl;
        public CavityType CavityUser { get; set; }
        public Status CurrentStatus { get; private set; }

        private List<ICalibrationCavity> _cavities;

        public event Action<Status, CavityType> CurrentStatusChanged;

        /// <summary>
        /// Status and cavity are stored before the event fires, so handlers that read CurrentStatus
        /// or CavityRequest see the new values.
        /// </summary>
        private void OnCurrentStatusChanged(Status status, CavityType cavity)
        {
            CurrentStatus = status;
            CavityRequest = cavity;
            CurrentStatusChanged?.Invoke(status, cavity);
        }

        public IList<ICalibrationCavity> CalibrationCavities { get; private set; }
        public IList<double> H0 { get; private set; }
        public IList<double> Y0 { get; private set; }
        public AdmittanceCalibrator Calibrator { get; private set; }


        // c'tor
        public CalibrationController(StreamingControl streamingControl)
        {
            _streamingControl = streamingControl;
            CurrentStatus = Status.None;
            CalibrationCavities = new List<ICalibrationCavity>
            {
                new SimpleVolumeCavity(0.5),
                new SimpleVolumeCavity(2.0),
                new SimpleVolumeCavity(5.0),
                new AdjustedConstantCavity(200.0, 500.0, 500.0, 2000.0)
            };
        }

        // Functions
        private void UpdateState()
        {
            // Reports CavityDone for the cavity just measured; CavityRequest is passed back
            // unchanged, so the switch below still sees that cavity.
            OnCurrentStatusChanged(Status.CavityDone, CavityRequest);
            switch (CavityRequest)
            {
                case CavityType.Volume_0_5_cc:
                    OnCurrentStatusChanged(Status.WaitingForUserCavity, CavityType.Volume_2_0_cc);
                    break;
                case CavityType.Volume_2_0_cc:
                    OnCurrentStatusChanged(Status.WaitingForUserCavity, CavityType.Volume_5_0_cc);
                    break;
                case CavityType.Volume_5_0_cc:
                    OnCurrentStatusChanged(Status.WaitingForUserCavity, CavityType.HF_Resistor);
                    break;
                // The last cavity ends the sequence: streaming stops, the fit runs over all added
                // measurements, and the request becomes None.
                case CavityType.HF_Resistor:
                    _streamingControl.Stop();
                    Calibrator.Calculate(FitMethod.MolerOneCavity_Real);
                    OnCurrentStatusChanged(Status.Calculated, CavityType.None);
                    break;
            }
        }

        /// <summary>
        /// Copies bins [_index0, _index1) so that element k lines up with _frequenciesSubSet[k]; h
        /// must hold at least _index1 values.
        /// </summary>
        private Complex[] GetHSubSet(Complex[] h)
        {
            Complex[] retval = new Complex[_index1 - _index0];
            for (var i = _index0; i < _index1; i++)
            {
                retval[i - _index0] = h[i];
            }
            return retval;
        }

        /// <summary>
        /// Example with fres = 4.88 Hz: _index0 = floor(40.98) = 40 and _index1 = round(409.84) + 1
        /// = 411, which gives 371 frequencies from 195.2 Hz to 2000.8 Hz. Rounding down at the
        /// start and adding one at the end keeps both 200 Hz and 2000 Hz inside the span.
        /// </summary>
        private void CreateFrequencies(double fres)
        {
            _index0 = (200.0 / fres).FloorToInt();
            _index1 = ((2000.0 / fres).RoundToInt() + 1);
            _frequenciesSubSet = new double[_index1 - _index0];
            _frequencyResolution = fres;
            for (var i = _index0; i < _index1; i++)
            {
                _frequenciesSubSet[i - _index0] = fres * i;
            }
        }


        public enum Status
        {
            None,
            Measuring,
            WaitingForUserCavity,
            Failed_Inconsistency,
            CavityDone,
            Calculated,
        }

        /// <summary>
        /// Clears the previous run's measurements. Setting Calibrator to null makes the next
        /// accepted frame rebuild the frequency grid from its own resolution. CavityUser goes back
        /// to None, so frames are ignored until the caller reports the 0.5 cc cavity.
        /// </summary>
        public void Start()
        {
            _cavities = new List<ICalibrationCavity>();
            Calibrator = null;
            CavityUser = CavityType.None;
            OnCurrentStatusChanged(Status.WaitingForUserCavity, CavityType.Volume_0_5_cc);
            _streamingControl.StartLogSweep(true, MeasurementConstants.ProbeFit.FramePeriod,
                MeasurementConstants.ProbeFit.LogSweep_dBSPL, HandleFrame, MeasurementConstants.ProbeFit.NFramesAvg);
        }

        public void Stop()
        {
            _streamingControl.Stop();
        }

        private void HandleFrame(LogSweepResponse ir)
        {
            Complex[] hplot = ir.H;

            // Frames that arrive while the reported cavity differs from the requested one are
            // dropped without changing the status.
            if (CavityRequest != CavityUser)
            {
                Logging.Instance.WriteVerbose("Admittance CalibrationController says not in correct cavity");
                return;
            }

            OnCurrentStatusChanged(Status.Measuring, CavityRequest);

            var avgDeviation = ir.AvgDeviation_dB(200.0, 1000.0);
            Logging.Instance.WriteVerbose(
                "Admittance CalibrationController average error [dB] = " +
                avgDeviation.ToString("F1"));

            // A frame that deviates too much is dropped. The status stays Measuring, and a later
            // frame gets another chance.
            if (avgDeviation > 1.0) return;

            // The grid and the calibrator are made only on the first accepted frame. Later frames
            // are cut with the same indices.
            if (Calibrator == null)
            {
                CreateFrequencies(ir.FrequencyResolution);
                Calibrator = new AdmittanceCalibrator(_frequenciesSubSet);
            }

            // Each accepted frame gets a new cavity object, and UpdateState moves the request on
            // right after it. So each cavity is measured from one accepted frame.
            var c = CavityTypeUtil.Create(CavityRequest);
            var hSubSet = GetHSubSet(hplot);
            c.SetMeasurement(_frequenciesSubSet, hSubSet);
            Calibrator.AddMeasurement(c);
            _cavities.Add(c);
            UpdateState();
        }

        /// <summary>
        /// i indexes the measurements in the order they were taken, from 0 for 0.5 cc to 3 for the
        /// resistor. It needs Calibrator.Calibration from the fit. With 4.88 Hz bins, 226 Hz lands
        /// nearest bin 46 (224.5 Hz), which is subset index 6. There the calibration predicts Y
        /// from the measured H, and the error is the magnitude of its difference from the measured
        /// Y.
        /// </summary>
        public double GetError(int i)
        {
            var c = _cavities[i];
            var index = ListAlgorithms.ClosestIndexOf(_frequenciesSubSet, 226.0, true);
            var f = _frequenciesSubSet[index];

            var hy = c.HY(index);
            var ycalibrated = Calibrator.Calibration.Y(f, hy.Item1);
            var err = (hy.Item2 - ycalibrated).Magnitude;
            Logging.Instance.WriteVerbose("Admittance CalibrationController GetError @ " + f.ToString("F0") + " Hz : " +
                                          ycalibrated.ToStringIngineer("F4") + " vs " +
                                          hy.Item2.ToStringIngineer("F4") + " = " + err.ToString("F4") + " mmho");
            return err;
        }
    }
}
