/*
 * Estimates where a probe tube tip sits from reference-microphone and implanted-microphone band
 * levels. CalcWeightedREUG takes the per-sample, per-band difference plus a free-field correction
 * and averages it over samples. The weights come from index decay, per-band outlier damping, how
 * closely the reference spectrum matches the expected noise stimulus, and how closely the first
 * six bands match free-field values; the same factors give a 0–100 reliability. CalcLikelihoods
 * maps the averaged spectrum to a normalised distribution over 22 candidate distances. Its mean
 * and interpolated percentiles give the position and spread, from which the public method derives
 * a push-in distance and status. The class keeps no state between calls.
 */
using System;
using System.Linq;

namespace BriteMex.Plugin.Rem.Logic.ParkingSensor
{
    /// <summary>
    /// This class computes various properties of ParkingSensor.
    /// </summary>
    public class ProbeTubeParking
    {
        #region Public functions.

        /// <summary>
        /// Calculates the probe tube parking parameters.
        /// </summary>
        /// <param name="refmic">The reference micro phone (samples x 20).</param>
        /// <param name="mic">The implanted microphone (samples x 20).</param>
        /// <param name="probeTubeParkingReliability">The probe tube parking reliability [0; 100].</param>
        /// <param name="probeTubePosition">The position of the probe tube's tip (in mm).</param>
        /// <param name="proposedPushInDistance">The proposed push in distance (in mm).</param>
        /// <param name="p25ProbeTubePosition">The position of the probe tube at p25 percentile (in mm).</param>
        /// <param name="p75ProbeTubePosition">The position of the probe tube at p75 percentile (in mm).</param>
        /// <param name="probeTubeStatus">Status of the probe tube.</param>
        public void CalcProbeTubeDistances(double[,] refmic, double[,] mic, out double probeTubeParkingReliability, out double probeTubePosition, out double proposedPushInDistance, out double p25ProbeTubePosition, out double p75ProbeTubePosition, out ProbeTubePositioningStatus probeTubeStatus)
        {
            // calculate reliable equivalent unimplanted ear (reug)
            double[] reug;
            // Must run first: reug feeds the likelihood model, and the reliability decides the
            // first status branch below.
            CalcWeightedREUG(refmic, mic, out reug, out probeTubeParkingReliability);

            // calculate likelihoods
            double[] likelihood, position;
            CalcLikelihoods(reug, out likelihood, out position);

            // probeTubePosition
            probeTubePosition = CalcProbeTubePosition(likelihood, position);

            // percentiles
            p25ProbeTubePosition = CalcProbeTubePositionPercentile(likelihood, position, 0.25);
            p75ProbeTubePosition = CalcProbeTubePositionPercentile(likelihood, position, 0.75);

            // proposed push in distance
            double iqr = p75ProbeTubePosition - p25ProbeTubePosition;
            // flag is one minus the helper's value for iqr with the arguments 6 and 1.2; it scales
            // d1 and, when above 0.71, selects MustPushIn.
            double flag = 1 - HelperMethods.CumulativeNormalDistribution(iqr, 6d, 1.2);
            // 1 - 0.95 is 0.05, so p5 is the position at the fifth percentile.
            double p5 = CalcProbeTubePositionPercentile(likelihood, position, 1 - 0.95);
            // Example: position 10, p25 8, p75 13 gives max(2, 2.5) = 2.5, then 2.5 / 0.675 * 3 ≈
            // 11.11, so msd ≈ -1.11.
            double msd = probeTubePosition - Math.Max(probeTubePosition - p25ProbeTubePosition, (p75ProbeTubePosition - p25ProbeTubePosition)/2) / 0.675 * 3; //middle probe tube distance - 3 * standard deviation of middle probe tube position
            // Example: position 10 and flag 0.9 give (10 - 4.5) / 3 * 0.9 = 1.65; a position below
            // 4.5 makes d1 negative.
            double d1 = (probeTubePosition - 4.5) / 3d * flag;

            // Takes the largest of the three candidates, then caps it at four millimetres short of
            // the estimated tip and at 20; e.g. p5 3, msd -1.11, d1 1.65 gives 3, and min(3, 6)
            // keeps 3 for position 10.
            proposedPushInDistance = Math.Max(Math.Max(p5, msd), d1);
            proposedPushInDistance = Math.Min(proposedPushInDistance, probeTubePosition - 4d);
            proposedPushInDistance = Math.Min(proposedPushInDistance, 20f);

            // probe tube status
            if (probeTubeParkingReliability / 100 < 0.6)
            {
                // The branches are tested in order and the first match wins, so reliability below
                // 60 gives this status whatever the position.
                probeTubeStatus = ProbeTubePositioningStatus.UnableToDetect;
            }
            else if (probeTubePosition < 6d && p75ProbeTubePosition < 8d)
            {
                // The estimated tip must be within 6 mm and its 75th percentile below 8 mm.
                probeTubeStatus = ProbeTubePositioningStatus.ReadyToMeasure;
            }
            else if (flag > 0.71)
            {
                // Raised to at least 0.501 so that a MustPushIn result always carries a distance
                // above the threshold tested in the next branch.
                proposedPushInDistance = Math.Max(0.501, proposedPushInDistance);
                probeTubeStatus = ProbeTubePositioningStatus.MustPushIn;
            }
            else if (proposedPushInDistance > 0.501)
            {
                probeTubeStatus = ProbeTubePositioningStatus.MustPushIn_PositionInsecure;
            }
            else
            {
                // Reached when the proposed distance is 0.501 or less, including negative values.
                probeTubeStatus = ProbeTubePositioningStatus.MustPullOut_PositionInsecure;
            }
        }

        #endregion


        #region Private functions.

        /// <summary>
        /// Fills reug with a weighted mean of checkMinus per band and sets the reliability;
        /// checkMinus, the weights and the reliability all use the first
        /// Constants.DesiredNumberOfSamples rows of refmic and mic.
        /// </summary>
        private void CalcWeightedREUG(double[,] refmic, double[,] mic, out double[] reug, out double probeTubeParkingReliability)
        {
            if (Constants.DesiredNumberOfSamples < 1)
            {
                throw new ArgumentException("CalcWeightedREUG: Desired number of samles = " + Constants.DesiredNumberOfSamples + " is not allowed. It must be at least 1.");
            }


            // set up measured checkminus
            double[,] checkMinus = new double[Constants.DesiredNumberOfSamples, 20];

            for (int band = 0; band < 20; band++)
            {
                for (int sampleNum = 0; sampleNum < Constants.DesiredNumberOfSamples; sampleNum++)
                {
                    // the difference between the reference and imlanted microphone
                    // [for each sample and band]
                    checkMinus[sampleNum, band] = (mic[sampleNum, band] - refmic[sampleNum, band]) + Constants.CheckMinusFF[band];
                }
            }


            // wimeas, weight per sample decaying with the sample index (k coef below)
            double[] wimeas = new double[Constants.DesiredNumberOfSamples];
            // Weights by sample index: 1, 0.7, 0.49, 0.343, and so on.
            wimeas[0] = 1;
            for (int sampleNum = 1; sampleNum < Constants.DesiredNumberOfSamples; sampleNum++)
            {
                wimeas[sampleNum] = wimeas[sampleNum - 1] * 0.7;
            }

            double[] z = new double[Constants.DesiredNumberOfSamples];
            double[,] f1 = new double[Constants.DesiredNumberOfSamples, 20];
            double jointProbforMeasuredFF = 1;
            for (int band = 0; band < 20; band++)
            {
                double p1 = 1;
                for (int sample = 0; sample < Constants.DesiredNumberOfSamples; sample++)
                {
                    z[sample] = checkMinus[sample, band];
                }

                double mu = z.Average();
                // mu and sigma are taken over all samples of the current band only.
                double sigma = HelperMethods.CalcStandardDeviation(z, mu);

                // jz (f1)
                for (int sample = 0; sample < Constants.DesiredNumberOfSamples; sample++)
                {
                    if (sigma != 0)
                    {
                        double w = (z[sample] - mu)/sigma;
                        // Damps outliers within a band: w = 0 gives 1, w = 1 gives 0.5, w = 2
                        // gives 0.2.
                        f1[sample, band] = 1.0 / (1 + Math.Pow(w, 2));
                        p1 *= f1[sample, band];
                    }
                    else
                    {
                        // A band whose samples are all equal has sigma 0; every sample gets weight
                        // 1 and p1 stays 1.
                        f1[sample, band] = 1;
                    }
                }

                // Geometric mean of f1 over the samples of this band, multiplied across bands.
                jointProbforMeasuredFF *= Math.Pow(p1, 1.0 / Constants.DesiredNumberOfSamples);
            }


            // The 0.05 power (1/20) turns the product over 20 bands into their geometric mean.
            jointProbforMeasuredFF = Math.Pow(jointProbforMeasuredFF, 0.05);


            // calculate pw
            double[] refmicWhiteNoise = (Constants.UseWhiteNoiseStimulus) ? HelperMethods.GetWhiteNoiseSpectrum(65) : HelperMethods.GetPinkNoiseSpectrum();

            double pw = 1;
            double[] temp = new double[20];
            double[] pws = new double[Constants.DesiredNumberOfSamples];
            for (int sample = 0; sample < Constants.DesiredNumberOfSamples; sample++)
            {
                // extract pw
                for (int band = 0; band < 20; band++)
                {
                    // Deviation of each reference-microphone band from the expected stimulus
                    // spectrum.
                    temp[band] = refmic[sample, band] - refmicWhiteNoise[band];
                }

                double dist = HelperMethods.VectorMatrixVectorMultiplication(temp, Constants.InvertedCovarianceWhiteNoise, temp);
                // A distance of 0 gives 1 and a distance equal to Chi2[19] gives 0.5; index 19 is
                // used for this 20-band vector, while 5 is used for the six-band one below.
                pws[sample] = 1.0 / (1 + (dist / Constants.Chi2[19]));
                pw *= pws[sample];
            }

            // Geometric mean of the per-sample stimulus factors.
            pw = Math.Pow(pw, 1.0 / Constants.DesiredNumberOfSamples);


            double[] a = new double[20];
            for (int band = 0; band < 20; band++)
            {
                a[band] = Constants.REUGAtFreeField[band];
            }

            double[,] invCov = Constants.InvertedCovarianceREUG;
            double jointProbforFF = 1;
            double[] f3 = new double[Constants.DesiredNumberOfSamples];
            double[] temp6 = new double[6];

            double[,] invCov6 = new double[6, 6];
            for (int sampleNum = 0; sampleNum < Constants.DesiredNumberOfSamples; sampleNum++)
            {
                for (int band = 0; band < 6; band++)
                {
                    // Only bands 0 to 5 take part in this check.
                    temp6[band] = checkMinus[sampleNum, band] - a[band];
                }

                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        // invCov6 is the top-left 6×6 block of InvertedCovarianceREUG, matching
                        // the six-band vector.
                        invCov6[i, j] = invCov[i, j];
                    }
                }

                double mdist = HelperMethods.VectorMatrixVectorMultiplication(temp6, invCov6, temp6);
                f3[sampleNum] = 1.0 / (1.0 + (mdist / Constants.Chi2[5]));
                jointProbforFF *= f3[sampleNum];
            }


            // Geometric mean of the per-sample free-field factors.
            jointProbforFF = Math.Pow(jointProbforFF, 1.0 / Constants.DesiredNumberOfSamples);


            // calculate weighted reliable equivalent unimplanted ear
            reug = new double[20];
            double num;
            double denom;
            for (int band = 0; band < 20; band++)
            {
                num = 0;
                denom = 0;
                for (int sampleNum = 0; sampleNum < Constants.DesiredNumberOfSamples; sampleNum++)
                {
                    // total weight: k(i) * b4_01(w_, i, j) * ppw(i) * jpa(i);
                    num += checkMinus[sampleNum, band]*(wimeas[sampleNum]*f1[sampleNum, band]*pws[sampleNum]*f3[sampleNum]);
                    // Each weight is the product of index decay, the band's outlier factor, the
                    // stimulus factor and the free-field factor for that sample.
                    denom += wimeas[sampleNum]*f1[sampleNum, band]*pws[sampleNum]*f3[sampleNum];
                }

                // If every combined weight is zero, the band falls back to the index-decay weights
                // alone, whose sum is at least 1.
                if (denom != 0)
                {
                    reug[band] = num/denom;
                }
                else
                {
                    // fall-back
                    num = 0;
                    denom = 0;
                    for (int sampleNum = 0; sampleNum < Constants.DesiredNumberOfSamples; sampleNum++)
                    {
                        num += checkMinus[sampleNum, band]*wimeas[sampleNum];
                        denom += wimeas[sampleNum];
                    }

                    reug[band] = num / denom;
                }
            }


            // scale measurements for PWL for probe tube problem
            probeTubeParkingReliability = jointProbforMeasuredFF*pw*jointProbforFF;


            // Product of the three geometric means, scaled by 100 into the range
            // CalcProbeTubeDistances compares against 60.
            probeTubeParkingReliability = probeTubeParkingReliability*100;
        }

        /// <summary>
        /// Calculates the likelihoods of probetube position.
        /// </summary>
        /// <param name="reug"></param>
        /// <param name="likelihood"></param>
        /// <param name="position"></param>
        private void CalcLikelihoods(double[] reug, out double[] likelihood, out double[] position)
        {
            // Each of the 22 distances gets a linear score over the 20 bands plus the constant in
            // coefficient column 20. The scores are exponentiated and divided by their total, so
            // the likelihoods sum to 1.
            double likelihoodSum = 0;

            likelihood = new double[22];
            position = Constants.ProbeTubeParkingDistanceInMilimeter;

            for (int distanceIndex = 0; distanceIndex < 22; distanceIndex++)
            {
                for (int band = 0; band < 20; band++)
                {
                    likelihood[distanceIndex] = likelihood[distanceIndex] + (reug[band] * Constants.ProbeTubeParkingCoefficients[distanceIndex, band]);
                }

                likelihood[distanceIndex] = likelihood[distanceIndex] + Constants.ProbeTubeParkingCoefficients[distanceIndex, 20];

                likelihood[distanceIndex] = Math.Exp(likelihood[distanceIndex]);

                likelihoodSum += likelihood[distanceIndex];
            }

            for (int i = 0; i < 22; i++)
            {
                likelihood[i] = likelihood[i]/likelihoodSum;
            }
        }

        /// <summary>
        /// Calculates the probe tub position.
        /// </summary>
        /// <param name="likelihood"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        private double CalcProbeTubePosition(double[] likelihood, double[] position)
        {
            // Likelihood-weighted mean of the positions, clamped at 0. Example: positions 4 and 8
            // with likelihoods 0.25 and 0.75 give 7.
            double likelihoodSum = 0;
            double mult = 0;
            double probetubeposition;

            for (int i = 0; i < 22; i++)
            {
                mult += (likelihood[i] * position[i]);
                likelihoodSum += likelihood[i];
            }

            probetubeposition = mult / likelihoodSum;
            probetubeposition = Math.Max(0, probetubeposition);

            return probetubeposition;
        }

        /// <summary>
        /// Calculates the percentiles of probe tub position.
        /// </summary>
        /// <param name="likelihood"></param>
        /// <param name="position"></param>
        /// <param name="percentile"></param>
        /// <returns></returns>
        private double CalcProbeTubePositionPercentile(double[] likelihood, double[] position, double percentile)
        {
            // Each step adds the average of the previous and current likelihood to cumsum, so the
            // first step adds half of likelihood[0]. The search stops at the first index where
            // cumsum exceeds percentile, and the result is interpolated between that position and
            // the one before. Example: likelihoods 0.2, 0.4 at positions 0, 2 and percentile 0.25
            // give cumsum 0.1, then 0.4 at index 1, and 0 + 2 / 0.3 * 0.15 = 1.
            double cumsum = 0;
            double x1 = 0;
            double likelihoodAtNumIndex = 0;
            int numIndex = -1;
            double retVal;

            // An upper bound below 1 means fewer than two positions, too few to interpolate.
            if (position.GetUpperBound(0) < 1)
            {
                throw new ArgumentException(String.Format("CalcProbeTubePositionPercentile: Not enough positions: {0}", position.GetUpperBound(0)));
            }

            // search for the percentile
            do
            {
                numIndex++;
                // Because the steps total only 1 - likelihood[21] / 2, a high percentile can run
                // past the last index and is then handled as an extrapolation.
                if (numIndex >= 22)
                {
                    break;
                }

                x1 = cumsum;
                cumsum += (likelihoodAtNumIndex + likelihood[numIndex])/2;
                likelihoodAtNumIndex = likelihood[numIndex];
            }
            while (cumsum <= percentile);

            // interpolation
            double y1, y2;
            if (numIndex >= 22)
            {
                // last value
                y2 = position[21];
                // Past the end, the interval reaches half a spacing beyond the last position, and
                // cumsum is extended by the remaining half of the last likelihood.
                y1 = y2 + (y2 - position[20])/2;
                x1 = cumsum;
                cumsum = x1 + likelihood[21]/2;
            }
            else if (numIndex <= 0)
            {
                // first value
                y1 = position[0];
                // Found at the first step, so x1 is 0 and the interval starts half a spacing
                // before the first position.
                y2 = y1 - (position[1] - y1)/2;
            }
            else
            {
                // normal case
                y1 = position[numIndex];
                y2 = position[numIndex - 1];
            }

            // A zero-width step happens when the likelihoods involved are zero; the midpoint of
            // the interval is returned instead.
            if ((cumsum - x1) != 0)
            {
                // interpolate
                retVal = y2 + (y1 - y2)/(cumsum - x1)*(percentile - x1);
            }
            else
            {
                // division by zero!
                retVal = (y1 + y2)/2;
            }

            return retVal;
        }

        #endregion
    }

    /// <summary>
    /// Labels for the status of the probe tube.
    /// </summary>
    public enum ProbeTubePositioningStatus
    {
        ReadyToMeasure = 0,
        MustPushIn = 1,
        MustPushIn_PositionInsecure = 2,
        MustPullOut_PositionInsecure = 3,
        UnableToDetect = 4,
        Unknown = 5,
        // the names the parking sensor dialog (254) shows these states by
        None = Unknown,
        /// <summary>
        /// These aliases share values with the names above, e.g. PushInProbe equals
        /// MustPushIn_PositionInsecure, so comparisons treat them as the same status.
        /// </summary>
        HearingAidAndProbeIsInSoundField = ReadyToMeasure,
        PushInHearingAid = MustPushIn,
        PushInProbe = MustPushIn_PositionInsecure,
        PullOutPositionNotSafeOrHearingAid = MustPullOut_PositionInsecure,
        TooDeepForHearingAid = UnableToDetect
    }
}
