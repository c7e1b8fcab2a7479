/*
 * Wraps one transducer's calibration for one audiometer and answers maximum-SPL queries. The
 * constructor splits each sensitivity curve into frequency and value lists keyed by signal. A
 * per-frequency query interpolates the stored curve, while a broadband query reads a single stored
 * sensitivity. Both results then go through MaxSPLConverter.SPLre1V_To_MaxSPL to become maximum
 * SPL.
 */
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;
using NorsaVel.NumLib;
using Interpolation = NorsaVel.NumLib.Interpolation;

namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer
{
    // the calibration data's signal, not the plug-in's
    using Signal = BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal.Signal;

    public class ConverterForUpload
    {
        private readonly Audiometers _audiometer;
        private readonly TransducerCalibration _cal;
        private readonly bool _isBone;

        /// <summary>
        /// Each signal's value list runs parallel to its frequency list in _freqs, index for index,
        /// in the curve's original point order.
        /// </summary>
        private readonly Dictionary<Signal, IList<double>> _values;
        private readonly Dictionary<Signal, IList<double>> _freqs;

        public ConverterForUpload(Audiometers audiometer,
            TransducerCalibration cal)
        {
            _audiometer = audiometer;
            _cal = cal;
            _isBone = _cal.Transducer == TransducerCategory.Bone;

            _values = new Dictionary<Signal, IList<double>>();
            _freqs = new Dictionary<Signal, IList<double>>();
            // If two curves share a Signal, Dictionary.Add throws ArgumentException and
            // construction fails.
            foreach (SensitivityCurve i in cal.SensitivityCurves)
            {
                _freqs.Add(i.Signal, (from p in i.Curve select p.Frequency).ToList());
                _values.Add(i.Signal, (from p in i.Curve select p.Value).ToList());
            }
        }

        public double GetMaxSPL(Signal signal, int frequency)
        {
            // A signal with no curve throws KeyNotFoundException from the dictionary lookup.
            double outputDBre1V = Interpolation.Linear.Interpolate(_freqs[signal], _values[signal], frequency);
            return MaxSPLConverter.SPLre1V_To_MaxSPL(_audiometer, _cal.Transducer, signal, frequency, outputDBre1V);
        }

        public double GetMaxSPL(BroadbandSignal signal)
        {
            // First throws InvalidOperationException if the calibration has no sensitivity for
            // this broadband signal; if there are several, the first one wins.
            double dBre1V = _cal.SignalSensitivities.Where(s => s.Signal == signal).First().Value;
            return MaxSPLConverter.SPLre1V_To_MaxSPL(_audiometer, _cal.Transducer, signal, dBre1V);
        }
    }
}
