/*
 * Measurement makers for the demo device. Each call to MakeSingleMeasurement performs one step and
 * passes its result to the owning AuricalHitDemoDevice through an On... callback, and IsFinished
 * reports whether any steps remain. The sweep and average makers draw simulated levels from
 * DummyFrequencyPointsProvider or DummyInputOutputPointProvider. The distortion, attack/release,
 * battery and EIN makers send fixed values. ValueMaker gives single-result makers a shared
 * finished flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Drivers;
using BriteMex.Drivers.AuricalHit;

namespace BriteMex.Drivers.AuricalHit {
    /// <summary>
    /// Only counts calls and sends nothing; it is finished after count calls, or at once if count
    /// is zero or negative.
    /// </summary>
    internal class DummyMeasurementMaker : IMeasurementMaker {

        private int count;
        private int counter;

        public DummyMeasurementMaker (int count)
        {
            counter = 0;
            this.count = count;
        }

        public void MakeSingleMeasurement ()
        {
            counter++;
        }

        public bool IsFinished ()
        {
            return counter >= count;
        }
    }

    /// <summary>
    /// Sends one point per call, walking grid indices from the start index to the stop index
    /// inclusive.
    /// </summary>
    internal class FrequencySweepMaker : IMeasurementMaker {

        private int freqSweepIndex;
        private readonly int freqSweepStopIndex;
        private readonly FrequenciesPerOctave frequenciesPerOctave;
        private readonly DummyFrequencyPointsProvider freqPointprovider;
        private readonly AuricalHitDemoDevice owner;

        internal FrequencySweepMaker (AuricalHitDemoDevice owner, double startFreq, double stopFreq,
                                      double signalLevel, HitBoxTransducer transducer, int pointsPerOctave, bool validationMode)
        {
            this.owner = owner;

            frequenciesPerOctave = new FrequenciesPerOctave(pointsPerOctave);

            freqSweepIndex = frequenciesPerOctave.IndexFromFrequency(startFreq, true);
            freqSweepStopIndex = frequenciesPerOctave.IndexFromFrequency(stopFreq, false);

            freqPointprovider = new DummyFrequencyPointsProvider (signalLevel, transducer, validationMode);
        }

        public void MakeSingleMeasurement ()
        {
            // Uses the grid frequency, so the first point can lie below startFreq.
            FrequencyPoint fp = freqPointprovider.GetFrequencyPoint (frequenciesPerOctave[freqSweepIndex]);
            owner.OnNewFrequencyPoint (fp);
            freqSweepIndex++;
        }

        public bool IsFinished ()
        {
            return freqSweepIndex > freqSweepStopIndex;
        }
    }


    /// <summary>
    /// Produces the whole sweep in a single delivery, held back until duration has passed since
    /// construction.
    /// </summary>
    internal class BroadbandFrequencySweepMaker : IMeasurementMaker {
        private readonly int freqSweepStartIndex;
        private readonly int freqSweepStopIndex;
        private readonly FrequenciesPerOctave frequenciesPerOctave;
        private readonly DummyFrequencyPointsProvider freqPointprovider;
        private readonly AuricalHitDemoDevice owner;
        private readonly TimeSpan duration;
        private readonly DateTime timeOfCreation;
        private bool measurementsHaveBeenSent;
        /// <summary>
        /// Holds the deferred query from GetFrequencyPoints, so noise is drawn each time the owner
        /// enumerates it, not when it is stored.
        /// </summary>
        private IEnumerable<FrequencyPoint> measurement;

        internal BroadbandFrequencySweepMaker (AuricalHitDemoDevice owner, double startFreq, double stopFreq,
                                               double signalLevel, HitBoxTransducer transducer, int pointsPerOctave, TimeSpan duration)
        {
            this.owner = owner;

            frequenciesPerOctave = new FrequenciesPerOctave(pointsPerOctave);

            freqSweepStartIndex = frequenciesPerOctave.IndexFromFrequency(startFreq, true);
            freqSweepStopIndex = frequenciesPerOctave.IndexFromFrequency(stopFreq, false);

            // No validation flag is passed, so this maker always uses the provider's
            // non-validation data.
            freqPointprovider = new DummyFrequencyPointsProvider (signalLevel, transducer);
            timeOfCreation = DateTime.Now;
            this.duration = duration;
        }

        /// <summary>
        /// By the time the points are sent the duration has already elapsed, so from then on this
        /// returns true.
        /// </summary>
        public bool IsFinished ()
        {
           if (! measurementsHaveBeenSent) {
         return false;
           }
           return HasDurationElapsed();
        }

        /// <summary>
        /// Calls made before the duration elapses only build the query, on the first call, and send
        /// nothing; the first call after it sends all points.
        /// </summary>
        public void MakeSingleMeasurement ()
        {
          if (measurement == null) {
            measurement = freqPointprovider.GetFrequencyPoints(freqSweepStartIndex, freqSweepStopIndex, frequenciesPerOctave);
          }
          if (HasDurationElapsed()) {
              owner.OnNewFrequencyPoints(measurement);
              measurementsHaveBeenSent = true;
          }
        }

        private bool HasDurationElapsed() {
            return TimeSpan.Compare(DateTime.Now.Subtract(timeOfCreation), duration) >= 0;        
        }
    }


    /// <summary>
    /// Sends the mean output level over a fixed list of frequencies on each call.
    /// </summary>
    internal class SweepAvgMaker : IMeasurementMaker {
        private readonly DummyFrequencyPointsProvider freqPointprovider;
        private readonly AuricalHitDemoDevice owner;
        private List<double> frequencies;
        private bool repeat;
        private Random rnd = new Random();

        internal SweepAvgMaker (AuricalHitDemoDevice owner, double level, HitBoxTransducer transducer, List<double> frequencies, bool repeat)
        {
            this.owner = owner;
            this.repeat = repeat;
            this.frequencies = frequencies;
            freqPointprovider = new DummyFrequencyPointsProvider (level, transducer);
        }

        public void MakeSingleMeasurement ()
        {
            double sum = 0.0;
            foreach (double freq in frequencies) {
                // Each point already carries up to ±1 dB of provider noise, and the step below
                // adds up to ±1.5 dB more to the mean.
                sum += freqPointprovider.GetFrequencyPoint (freq).Output;
            }
            // An empty frequency list gives 0.0 / 0, which is NaN.
            double value = sum / frequencies.Count;
            value += 2.0 * (rnd.NextDouble() - 0.5) * 1.5;


            owner.OnNewSweepAvgValue (value);
        }

        /// <summary>
        /// Does not depend on how many calls were made. With repeat false the maker counts as
        /// finished before any call; with repeat true it never finishes.
        /// </summary>
        public bool IsFinished ()
        {
            return repeat == false;
        }
    }

    /// <summary>
    /// Steps the input level by stepSize and sends one point per call until the level exceeds
    /// stopLevel; 50 to 85 in steps of 5 gives 8 points. With a zero or negative step, IsFinished
    /// stays false.
    /// </summary>
    internal class InputOutputSweepMaker : IMeasurementMaker {
        private readonly AuricalHitDemoDevice owner;
        private double currentDB;
        private readonly DummyInputOutputPointProvider ioPointprovider = new DummyInputOutputPointProvider();

        /// <summary>
        /// values are set to the deault values of the Demo-Interface
        /// they may be overridden
        /// </summary>
        private double startDB = 50;
        private double endDB = 85;
        private double stepDB = 5;
        private double frequencyHz = 2000;

        internal InputOutputSweepMaker (AuricalHitDemoDevice owner, double startLevel, double stopLevel,
                                        double stepSize, double frequency)
        {
            // The constructor assigns all four, so the initial values above never reach a
            // measurement.
            startDB = startLevel;
            endDB = stopLevel;
            stepDB = stepSize;
            frequencyHz = frequency;


            this.owner = owner;
            currentDB = startDB;
        }

        public void MakeSingleMeasurement ()
        {
            // Validation mode is read from the owner on every call, not fixed at construction.
            InputOutputPoint iop = ioPointprovider.GetInputOutputPoint (currentDB, owner.ValidationMode);
            owner.OnNewInputOutputPoint (iop);
            currentDB += stepDB;
        }

        public bool IsFinished ()
        {
            return currentDB > endDB;
        }
    }

    /// <summary>
    /// Sends three fixed distortion points, one per call, for keys 0, 1 and 2 in order.
    /// </summary>
    internal class ThdMeasurementMaker : IMeasurementMaker {
        private int numberOfMeasurementsMade;
        private Dictionary<int, DistortionPoint> distortionPoints;
        private readonly AuricalHitDemoDevice owner;

        internal ThdMeasurementMaker (AuricalHitDemoDevice owner)
        {
            this.owner = owner;
            distortionPoints = new Dictionary<int, DistortionPoint>();


            // Both sets share the same frequencies and levels; the other four values differ.
            if (owner.ValidationMode) {
                distortionPoints.Add (0, new DistortionPoint (500, 49.3, 6.52, 6.69, 8.73, 0.49));
                distortionPoints.Add (1, new DistortionPoint (800, 49.7, 4.38, 4.77, 4.92, 0.26));
                distortionPoints.Add (2, new DistortionPoint (1600, 50.3, 2.55, 2.8, 3.14, 0.19));
                return;
            } else {
                //THD options: F0: 500.0Hz F: (500.0, 800.0, 1600.0)Hz  L: 50.0dB


                distortionPoints.Add (0, new DistortionPoint (500, 49.3, 65.2, 66.9, 87.3, 5.2));
                distortionPoints.Add (1, new DistortionPoint (800, 49.7, 43.8, 47.7, 49.2, 2.6));
                distortionPoints.Add (2, new DistortionPoint (1600, 50.3, 25.5, 28.0, 31.4, 1.9));
            }
        }

        public void MakeSingleMeasurement ()
        {
            DistortionPoint dp = GetDistortionPoint (numberOfMeasurementsMade);
            owner.OnNewDistortionPoint (dp);
            numberOfMeasurementsMade++;
        }

        /// <summary>
        /// Keys are the consecutive integers 0 to Count - 1, so within bounds TryGetValue finds the
        /// entry. A call after the third point throws IndexOutOfRangeException.
        /// </summary>
        private DistortionPoint GetDistortionPoint (int index)
        {
            if (index < 0) {
                throw new IndexOutOfRangeException ("Negative index!");
            }
            if (index >= distortionPoints.Count) {
                throw new IndexOutOfRangeException ("Index is too big!");
            }

            DistortionPoint dp;
            distortionPoints.TryGetValue (index, out dp);
            return dp;
        }

        public bool IsFinished ()
        {
            return numberOfMeasurementsMade >= distortionPoints.Count;
        }
    }

    /// <summary>
    /// The first call sends an attack value of 20.0 and the second a release value of 850.0; the
    /// maker is finished after the second.
    /// </summary>
    internal class AttackReleaseMaker : ValueMaker, IMeasurementMaker {
        private int valuesSend;

        internal AttackReleaseMaker (AuricalHitDemoDevice owner, double lowLevel, double highLevel, double frequency)
            : base (owner)
        {
        }

        public override void MakeSingleMeasurement ()
        {
            // The post-increment compares the count from before this call, so only the first call
            // takes the attack branch.
            if (valuesSend++ == 0) {
                owner.OnNewAttackValue (20.0);
            } else {
                owner.OnNewReleaseValue (850.0);
            }
            isFinished = (valuesSend == 2);
        }
    }

    /// <summary>
    /// Sends a fixed battery drain value of 5.67 and finishes on its single call.
    /// </summary>
    internal class BatteryDrainValueMaker : ValueMaker, IMeasurementMaker {

        internal BatteryDrainValueMaker (AuricalHitDemoDevice owner)
            : base (owner)
        {
        }

        public override void MakeSingleMeasurement ()
        {
            double value = 5.67;
        
            owner.OnNewBatteryDrainValue (value);
            isFinished = true;
        }
    }

    /// <summary>
    /// Sends the fixed EIN values 7.8 and 12.3 and finishes on its single call.
    /// </summary>
    internal class EINValueMaker : ValueMaker, IMeasurementMaker {
        internal EINValueMaker (AuricalHitDemoDevice owner)
            : base (owner)
        {
        }

        public override void MakeSingleMeasurement ()
        {
            owner.OnNewEINValue (7.8, 12.3);
            isFinished = true;
        }
    }

    /// <summary>
    /// Base for makers that end by setting isFinished inside MakeSingleMeasurement; IsFinished only
    /// reads it, so it stays false until a subclass sets it.
    /// </summary>
    internal abstract class ValueMaker : IMeasurementMaker {
        protected bool isFinished;
        protected readonly AuricalHitDemoDevice owner;

        public abstract void MakeSingleMeasurement ();

        internal ValueMaker (AuricalHitDemoDevice owner)
        {
            this.owner = owner;
        }

        public bool IsFinished ()
        {
            return isFinished;
        }
    }
}
