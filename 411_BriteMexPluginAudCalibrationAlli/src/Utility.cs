/*
 * Builds empty sensitivity data for calibrated transducers from one ascending frequency grid. Each
 * transducer category maps to a frequency range. Index lookups find the ends of that range in the
 * grid and cache them per category. CreateSensitivityCurve turns the range into CalPoints that all
 * hold one starting value, and the InitializeToGarnotiaStandard overloads apply this across a
 * whole transducer set at level 80.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;

namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer {
  // the calibration data's signal, not the plug-in's
  using Signal = BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal.Signal;

  public static class Utility {
    /// <summary>
    /// Must stay ascending: CreateCurve stops at the first value above its maximum, and the index
    /// scans stop at the first value at or above their target.
    /// </summary>
    public static readonly int[] Frequencies = new int[] { 125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1125, 1250, 1500, 1600, 1800, 2000, 2250, 2500, 2800, 3000, 3150, 3350, 3600, 4000, 4250, 4500, 4750, 5000, 5300, 5600, 6000, 6300, 6600, 7000, 7200, 7600, 8000, 8500, 9000, 9500, 10000, 10500, 11000, 11200, 11500, 12000, 12500, 13000, 13500, 14000, 14500, 15000, 15500, 16000, 16500, 17000, 17500, 18000, 18500, 19000, 19500, 20000 };
    public static readonly int[] StdFrequencies = new int[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000 };

    static Dictionary<TransducerCategory, int> _minFrequencyIndexes = new Dictionary<TransducerCategory, int>();
    static Dictionary<TransducerCategory, int> _maxFrequencyIndexes = new Dictionary<TransducerCategory, int>();

    public const string Unit = "dBSPL re 1 V RMS";

    public static int MinFrequency(TransducerCategory tt) {
      return 125;
    }

    /// <summary>
    /// A category without a case here, TC_Count included, throws, and so do MaxFrequencyIndex and
    /// CreateSensitivityCurve for it.
    /// </summary>
    public static int MaxFrequency(TransducerCategory tt) {
      switch(tt) {
      case TransducerCategory.TC_TDH39:
        return 12500;
      case TransducerCategory.TC_EarTone5A:
        return 12500;
      case TransducerCategory.TC_FurnessFP180:
        return 20000;
      case TransducerCategory.TC_FurnessFP581:
        return 20000;
      case TransducerCategory.TC_AudiometerEar:
        return 8000;
      
      default:
        throw new ArgumentException("Unknown transducer: " + tt);
      }
    }

    /// <summary>
    /// Finds the first grid position at or above the minimum, so 125 Hz gives index 0.
    /// </summary>
    public static int MinFrequencyIndex(TransducerCategory tt) {
      if(_minFrequencyIndexes.ContainsKey(tt))
        return _minFrequencyIndexes[tt];
      int ret = 0;
      int minf = MinFrequency(tt);
      while(Frequencies[ret] < minf && ret < Frequencies.Length) ret++;
      _minFrequencyIndexes.Add(tt, ret);
      return ret;
    }

    /// <summary>
    /// The result is inclusive: TC_TDH39's 12500 Hz gives index 47, and TC_AudiometerEar's 8000 Hz
    /// gives 37.
    /// </summary>
    public static int MaxFrequencyIndex(TransducerCategory tt) {
      if(_maxFrequencyIndexes.ContainsKey(tt))
        return _maxFrequencyIndexes[tt];
      int ret = 0;
      int maxf = MaxFrequency(tt);
      while(Frequencies[ret] < maxf && ret < Frequencies.Length) ret++;
      _maxFrequencyIndexes.Add(tt, ret);
      return ret;
    }

    public static SensitivityCurve CreateSensitivityCurve(TransducerCategory tt, Signal signal, double level, double initvalue) {
      SensitivityCurve ret = new SensitivityCurve();
      ret.Signal = signal;
      ret.SignalLevel = level;
      ret.Unit = Unit;
      ret.Curve = CreateCurve(MinFrequency(tt), MaxFrequency(tt), initvalue);
      return ret;
    }

    public static List<CalPoint> CreateCurve(int minfreq, int maxfreq, double initvalue) {
      var ret = new List<CalPoint>();
      for(int i = 0; i < Frequencies.Length; i++) {
        int f = Frequencies[i];
        // Bounds need not lie on the grid; only grid frequencies between them are kept, so 125 to
        // 12500 Hz yields 48 points.
        if(f >= minfreq) {
          if(f > maxfreq) break;
          ret.Add(new CalPoint(f, initvalue));
        }
      }
      return ret;
    }

    /// <summary>
    /// Every calibration gets NaN values and the given date, which defaults to DateTime.MinValue.
    /// </summary>
    public static void InitializeToGarnotiaStandard(CalibratedTransducerSet ts, DateTime date = default(DateTime)) {
      foreach(var tc in ts.Transducers) {
        InitializeToGarnotiaStandard(tc, double.NaN);
        tc.CalibrationDate = date;
      }
    }

    /// <summary>
    /// Appends rather than replaces, so a second call leaves duplicate curves and sensitivities.
    /// </summary>
    public static void InitializeToGarnotiaStandard(TransducerCalibration tc, double initvalue) {
      foreach(var sig in DataUtility.Signals) {
        tc.SensitivityCurves.Add(CreateSensitivityCurve(tc.Transducer, sig, 80, initvalue));
      }
      foreach(var bs in DataUtility.BroadbandSignals) {
        tc.SignalSensitivities.Add(new SignalSensitivity(bs, Unit, 80, initvalue));
      }
    }
  }
}
