using System;
using System.Collections.Generic;

using BriteMex.Drivers.PortTypes;

namespace BriteMex.Drivers.AuricalHit
{
    public interface IAuricalHitMeasuring
    {
        // input>output measurements
        void StartFrequencySweep(double startFreq, double stopFreq, double signalLevel,
           HitBoxTransducer transducer, int pointsPerOctave);

        void StartBroadbandPinkNoise(double startFreq, double stopFreq, double signalLevel,
           HitBoxTransducer transducer, int pointsPerOctave, double adaptationTime_sec, double measureTime_sec);

        // This comes in a vector with the correct data types.
        // Hz, dBSPL, phase + dBTHD, disttype, disorder
        // Symmetric / Asymmetric 1-2 harmonic distortion.
        // Symmetric 3rd.order.
        event Action<FrequencyPoint> NewFrequencyPoint;
        /// <summary>
        /// Points may arrive singly or in batches, so handle both events.
        /// </summary>
        event Action<IEnumerable<FrequencyPoint>> NewFrequencyPoints;

        // This should only be carried out at 100.0, 500.0, 1.0e3 and 5.0e3 Hz. 100.0, 500 Hz for lev 10 pwr
        void StartThdMeasurements(double signalLevel, HitBoxTransducer transducer, List<double> frequencies);
        // The final data turns up with the event, which must be handled.
        event Action<DistortionPoint> NewDistortionPoint;
        
        // This measurement increments the output level by stepSize at the given frequency.
        void StartInputOutputSweep(double startLevel, double stopLevel, double stepSize, double frequency);

        // The returned type defines Input and Output signal levels.
        event Action<InputOutputPoint> NewInputOutputPoint;

        // for "Display the maximum output level at 500 the frequencies given in the list."
        // and now also for "Accurately determine the maximum output level at 500 Hz 
        void StartSweepAvg(double level, HitBoxTransducer transducer, List<double> frequencies, bool repeat);
        /// <summary>
        /// When repeat is true, values keep arriving until StopSweepAvg is called.
        /// </summary>
        event Action<double> NewSweepAvgValue;
        void StopSweepAvg();

        // For battery drain measurement
        void StartBatteryDrainMeasurement(double level, HitBoxTransducer transducer, double frequency);
        event Action<double> NewBatteryDrainValue;

        // EIN Measurement
        void StartEINMeasurement(int averageTimeMilliSec);
        // The returned type defines Linear and A-weighted EIN
        event Action<double, double> NewEINValue;

        // Attack/release measurement
        void StartAttackReleaseMeasurement(double lowLevel, double highLevel, double frequency);
        /// <summary>
        /// Attack and release results come on separate events, and each carries one double.
        /// </summary>
        event Action<double> NewAttackValue;
        event Action<double> NewReleaseValue;

        /// <summary>
        /// This fires when the value returned by BatterySimulator changes.
        /// </summary>
        event Action<Battery> BatterySimulatorChanged;
        Battery BatterySimulator { get; }
    }
}
