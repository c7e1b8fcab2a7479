/*
 * Turns repeated pairs of band-level arrays into probe tube positioning updates. Each
 * UpdateParkingSenor call adds one 20-band sample to a list. When the list reaches
 * Constants.DesiredNumberOfSamples, it is reshaped into two sample-by-band matrices and passed to
 * ProbeTubeParking.CalcProbeTubeDistances. The oldest Constants.NumberOfDiscardedSamples samples
 * are then dropped so the window slides, and ParkingSensorProgress is raised with the new status,
 * position and push-in distance. Reset returns the window and all results to their starting
 * values.
 */
using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Rem.Logic.ParkingSensor
{
    public class ParkingSensorHandler
    {
        private ProbeTubeParking _probeTubeParking;

        private int _sampleNumber = 1;
        /// <summary>
        /// Recent samples in arrival order; each entry is 20 bands by 2 columns, with column 0
        /// taken from input and column 1 from output.
        /// </summary>
        private List<double[,]> _samples = new List<double[,]>();

        private double _reliability; // From 0-100.
        private double _probetubePosition;
        private double _proposedPushInDistance;
        private double _p25ProbetubePosition;
        private double _p75ProbetubePosition;
        private ProbeTubePositioningStatus _status = ProbeTubePositioningStatus.UnableToDetect;

        public event EventHandler<ParkingSensorProgressArgs> ParkingSensorProgress;

        public ParkingSensorHandler()
        {
            _probeTubeParking = new ProbeTubeParking();
        }

        public void UpdateParkingSenor(int[] input, int[] output)
        {
            double[,] sample = new double[20, 2];

            for(int band = 0; band < 20; band++)
            {
                // Element 0 of each array is skipped, so both arrays need at least 21 elements;
                // values are divided by 10, e.g. 653 becomes 65.3.
                sample[band, 0] = input[band + 1] / 10d;
                sample[band, 1] = output[band + 1] / 10d;
            }

            _samples.Add(sample);
            _sampleNumber++;

            // After a computation the window shrinks by NumberOfDiscardedSamples, so the next
            // computation comes that many calls later and reuses the samples that stayed.
            if (_samples.Count == Constants.DesiredNumberOfSamples)
            {
                // Transposed so that the row is the sample index and the column is the band, the
                // layout CalcProbeTubeDistances reads refmic and mic in.
                var refmic = new double[Constants.DesiredNumberOfSamples, 20];
                var mic = new double[Constants.DesiredNumberOfSamples, 20];
                for(var sampleNum = 0; sampleNum < _samples.Count; sampleNum++)
                {
                    for(int band = 0; band < 20; band++)
                    {
                        refmic[sampleNum, band] = _samples[sampleNum][band, 0];
                        mic[sampleNum, band] = _samples[sampleNum][band, 1];
                    }
                }

                _probeTubeParking.CalcProbeTubeDistances(refmic, mic, out _reliability, out _probetubePosition, out _proposedPushInDistance, out _p25ProbetubePosition, out _p75ProbetubePosition, out _status);
                // Removal starts at the front, so the oldest samples leave first and the newest
                // stay for the next window.
                _samples.RemoveRange(0, Constants.NumberOfDiscardedSamples);

                // broadcast progress event
                if (ParkingSensorProgress != null)
                {
                    ParkingSensorProgress(this, new ParkingSensorProgressArgs(_status, _probetubePosition, _proposedPushInDistance));
                }
            }
        }

        /// <summary>
        /// Restores the same values the field initializers give, so the next computation waits for
        /// a complete new window.
        /// </summary>
        public void Reset()
        {
            _sampleNumber = 1;
            _samples = new List<double[,]>();
            _reliability = 0;
            _probetubePosition = 0;
            _proposedPushInDistance = 0;
            _p25ProbetubePosition = 0;
            _p75ProbetubePosition = 0;
            _status = ProbeTubePositioningStatus.UnableToDetect;
        }
    }

    public class ParkingSensorProgressArgs : EventArgs
    {
        public ProbeTubePositioningStatus Status { get; private set; }
        public double? ProbeTubePosition { get; private set; }
        public double? ProposedPushInDistance { get; private set; }
        public double? Reliability { get; private set; }

        public ParkingSensorProgressArgs(ProbeTubePositioningStatus status, double? probeTubePosition, double? proposedPushInDistance)
        {
            Status = status;
            ProbeTubePosition = probeTubePosition;
            ProposedPushInDistance = proposedPushInDistance;
        }
    }
}
