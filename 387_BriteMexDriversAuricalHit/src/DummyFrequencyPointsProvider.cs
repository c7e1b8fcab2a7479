/*
 * Produces simulated frequency-response points for the demo device. The constructor chooses, once
 * per instance, a level table and a dB offset from the signal level, transducer and validation
 * flag. GetFrequencyPoint maps a requested frequency to the nearest entry of a fixed frequency
 * grid, reads that table entry and adds the offset plus fresh random noise. GetFrequencyPoints
 * does the same over a range of FrequenciesPerOctave indices. The tables and the Random are static
 * and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Drivers.AuricalHit {
    public class DummyFrequencyPointsProvider {

        //frequencyPoints may not be bigger than 256 (different code relies on this assumption)
        private static readonly double[] frequencies = new double[] {

		    200, 206, 212, 218, 224, 230, 236, 243, 250, 258, 265, 272, 280, 290, 300, 307, 315,
		    325, 335, 345, 355, 365, 375, 387, 400, 412, 425, 437, 450, 462, 475, 487, 500, 515,
		    530, 545, 580, 560, 600, 615, 630, 650, 670, 690, 710, 730, 750, 775, 800, 825, 850,
		    875, 900, 925, 950, 975, 1000, 1030, 1060, 1090, 1120, 1150, 1180, 1220, 1250, 1280,
		    1320, 1360, 1400, 1450, 1500, 1550, 1600, 1650, 1700, 1750, 1800, 1850, 1900, 1950,
		    2000, 2060, 2120, 2180, 2240, 2300, 2360, 2430, 2500, 2580, 2650, 2720, 2800, 2900,
		    3000, 3070, 3150, 3250, 3350, 3450, 3550, 3650, 3750, 3870, 4000, 4120, 4250, 4370,
		    4500, 4620, 4750, 4870, 5000, 5150, 5300, 5450, 5600, 5800, 6000, 6150, 6300, 6500,
		    6700, 6900, 7100, 7300, 7500, 7750, 8000};

        /// <summary>
        /// Front-speaker table for levels above 60 dB, shifted by signalLevel - 90 when used.
        /// </summary>
        private static readonly double[] outputDBs_Ospl = new double[] {

		    //DEMO Values for OutpuLevel=90dB
		    104.2, 104.6, 104.6, 104.9, 104.8, 105.1, 105.4, 105.7, 105.8, 106.1, 106.1, 106.0, 106.2, 106.6, 106.9, 107.0,
		    107.0, 107.3, 107.4, 107.8, 107.4, 108.0, 108.3, 108.4, 108.6, 108.6, 108.8, 109.2,
		    109.5, 109.4, 110.1, 110.1, 110.5, 110.5, 110.8, 111.1, 111.2, 111.8, 112.0, 112.6,
		    112.3, 113.1, 113.7, 114.3, 114.8, 115.3, 115.7, 116.3, 117.0, 117.3, 118.0, 118.6,
		    119.3, 120.1, 121.0, 122.0, 122.7, 124.1, 125.3, 126.7, 127.3, 128.3, 128.4, 127.1,
		    125.2, 124.0, 122.0, 121.2, 119.9, 118.5, 117.5, 116.6, 115.8, 115.2, 114.7, 114.2,
		    113.9, 113.7, 113.6, 113.6, 113.8, 114.1, 114.4, 115.0, 115.8, 116.6, 117.8, 119.4,
		    121.5, 124.0, 125.1, 124.4, 122.3, 119.8, 118.4, 117.7, 117.3, 117.6, 118.3, 119.8,
		    120.6, 119.8, 117.2, 114.1, 111.5, 110.1, 108.9, 107.9, 107.2, 107.1, 108.0, 110.1,
		    109.2, 104.8, 103.4, 103.2, 102.0, 101.5, 102.8, 104.9, 104.5, 93.6, 83.4, 73.7,
		    67.2, 62.6, 67.7, 73.5, 66.0
	    };



        private static readonly double[] outputDBs_Fog_Gain_50 = new double[] {

		    //DEMO Values for OutpuLevel=50dB 
		    23.2, 23.6, 23.9, 24.0, 24.1, 24.3, 24.9, 25.0, 24.8, 25.0, 25.4, 25.7, 25.7, 26.3,
		    26.2, 26.6, 26.9, 27.1, 27.4, 27.5, 27.5, 28.0, 28.4, 28.5, 28.8, 29.0, 29.1, 29.3,
		    29.7, 29.7, 30.2, 30.2, 30.8, 30.7, 30.8, 30.8, 30.8, 31.0, 31.2, 31.6, 31.4, 31.8,
		    31.7, 32.4, 32.8, 33.0, 33.6, 34.1, 35.0, 35.6, 36.3, 36.7, 37.3, 38.2, 39.4, 40.6,
		    41.2, 42.4, 43.6, 45.2, 46.6, 47.6, 48.0, 46.6, 44.5, 43.3, 41.6, 40.3, 39.2, 37.9,
		    37.0, 36.3, 35.7, 35.3, 35.7, 35.5, 35.5, 35.5, 35.8, 36.5, 36.4, 37.0, 37.1, 37.5,
		    38.2, 39.0, 39.6, 40.4, 42.2, 44.4, 46.2, 44.7, 42.7, 40.8, 39.3, 38.6, 37.8, 38.7,
		    40.0, 42.0, 43.5, 42.6, 39.0, 35.7, 32.5, 29.9, 27.9, 26.5, 25.5, 26.0, 26.5, 28.6,
		    27.9, 23.8, 22.8, 22.6, 23.6, 26.8, 26.8, 28.1, 24.9, 12.7, 2.2, -7.0, -14.0, -17.2,
		    -11.9, -5.6, -18.0, };

        /// <summary>
        /// These values are used when the demo Value has been set to 50dB
        /// </summary>
        private static double[] outputDBs_Fog_Data = null;
        /// <summary>
        /// Built on first access by adding 60 dB to each outputDBs_Fog_Gain_50 entry, then cached;
        /// the first entry 23.2 becomes 83.2.
        /// </summary>
        private static double[] outputDBs_Fog {
            get {
                if (outputDBs_Fog_Data == null) {
                    outputDBs_Fog_Data = new double[outputDBs_Fog_Gain_50.Length];
                    for (int index = 0; index < outputDBs_Fog_Data.Length; index++) {
                        outputDBs_Fog_Data[index] = outputDBs_Fog_Gain_50[index] + 60;
                    }
                }
                return outputDBs_Fog_Data;
            }
        }

        private static readonly double[] outputDBs_FreqSweep_Gain_60 = new double[] {

            //DEMO Values for the other values of OutputLevel
            23.40, 23.50, 23.60, 24.10, 24.40, 24.70, 24.80, 24.90, 25.20, 24.90, 25.30, 25.40,
            25.80, 26.10, 26.50, 26.60, 26.80, 27.30, 27.30, 27.60, 28.00, 28.00, 28.40, 27.90,
            28.60, 29.00, 29.20, 29.40, 29.60, 30.00, 30.10, 30.30, 30.40, 30.70, 30.80, 31.20,
            31.40, 31.60, 31.90, 31.90, 32.60, 32.60, 32.90, 33.00, 33.40, 33.50, 33.90, 34.70,
            35.20, 35.90, 36.30, 36.80, 37.40, 38.40, 39.40, 40.40, 41.20, 42.30, 43.60, 44.90,
            46.60, 47.90, 48.10, 46.10, 44.50, 42.80, 41.70, 40.20, 39.10, 37.80, 36.90, 36.20,
            35.60, 35.40, 35.60, 35.60, 35.40, 35.60, 35.80, 36.40, 36.40, 36.90, 37.00, 37.50,
            38.00, 38.70, 39.60, 40.60, 42.30, 44.50, 46.50, 44.90, 43.00, 40.90, 39.40, 38.80,
            38.50, 39.00, 40.40, 42.20, 43.90, 43.10, 39.40, 36.60, 32.60, 30.10, 28.20, 27.00,
            26.10, 26.10, 27.00, 28.70, 28.40, 24.40, 23.00, 23.00, 24.10, 26.20, 27.80, 28.30,
            25.30, 13.20, 2.50, -6.8, -13.2, -17.0, -11.5, -4.1, -17.8 };

        /// <summary>
        /// outputDBs_FreqSweep_Data are used for the other demoValues
        /// </summary>
        private static double[] outputDBs_FreqSweep_Data = null;
        /// <summary>
        /// Same cached +60 dB construction, taken from outputDBs_FreqSweep_Gain_60.
        /// </summary>
        private static double[] outputDBs_FreqSweep {
            get {
                if (outputDBs_FreqSweep_Data == null) {
                    outputDBs_FreqSweep_Data = new double[outputDBs_FreqSweep_Gain_60.Length];
                    for (int index = 0; index < outputDBs_FreqSweep_Data.Length; index++) {
                        outputDBs_FreqSweep_Data[index] = outputDBs_FreqSweep_Gain_60[index] + 60;
                    }
                }
                return outputDBs_FreqSweep_Data;
            }
        }

        private readonly double[] outputDBs;
        private readonly double inputDB;
        private double outputOffset;
        private bool validationMode;
        private static Random rnd = new Random();

        public DummyFrequencyPointsProvider (double signalLevel, HitBoxTransducer transducer, bool validationMode = false)
        {
            outputDBs = transducerType2DummyData (signalLevel, transducer, out outputOffset, validationMode);
            inputDB = signalLevel;
            this.validationMode = validationMode;
        }

        /// <summary>
        /// Validation mode returns the signal level at every grid point with no offset. For the
        /// front speaker, a level above 60 dB uses outputDBs_Ospl shifted by level - 90 (80 dB
        /// gives -10), exactly 50 dB uses outputDBs_Fog unshifted, and any other level uses
        /// outputDBs_FreqSweep shifted by level - 60 (55 dB gives -5). The tele coil gets a new
        /// random walk on each call. The back speaker adds a random transfer curve with no offset.
        /// Any other enum value throws.
        /// </summary>
        private static double[] transducerType2DummyData (double signalLevel, HitBoxTransducer transducer,
                                                          out double outputOffset, bool validationMode)
        {
            outputOffset = 0.0;
            if (validationMode) {
                return getConstValues (signalLevel, frequencies.Length);
            }

            switch (transducer) {

            case HitBoxTransducer.FrontSpeaker:
                // Levels at or below 60 other than exactly 50 fall through to the frequency-sweep
                // table; the test is exact equality, so 50.1 does not select outputDBs_Fog.
                if (signalLevel > 60) {
                    outputOffset = signalLevel - 90.0;
                    return outputDBs_Ospl;
                }
                else if (signalLevel == 50) {
                    return outputDBs_Fog;
                }
                outputOffset = signalLevel - 60;
                return outputDBs_FreqSweep;

            case HitBoxTransducer.TeleCoil:
                outputOffset = signalLevel - 31.6;
                // Random walk starting at 90 dB and kept within 80 to 120 dB, then shifted by
                // level - 31.6.
                return getRandomValues (90, 80, 120, frequencies.Length);

            case HitBoxTransducer.BackSpeaker:
                // Transfer curve starting at -10 dB and kept within -20 to +10 dB; Zip adds it
                // entry by entry and stops at the shorter sequence.
                double[] listener2CouplerTransfer = getRandomValues (-10, -20, 10, frequencies.Length);
                return outputDBs_FreqSweep.Zip (listener2CouplerTransfer, (d1, d2) => d1 + d2).ToArray ();

            default:
                throw new ArgumentOutOfRangeException ("HitBoxTransducer");
            }
        }

        private static double[] getConstValues (double value, int numberOfValues)
        {
            double[] retValues = new double[numberOfValues];
            for (int index = 0; index < retValues.Length; index++) {
                retValues [index] = value;
            }
            return retValues;
        }

        /// <summary>
        /// Each entry is the previous one plus a uniform step in [-2.5, 2.5) (NextDouble minus 0.5,
        /// times 5), clamped to [minValue, maxValue]. Entry 0 is always written, so numberOfValues
        /// must be at least 1, and startValue itself is not clamped.
        /// </summary>
        private static double[] getRandomValues (double startValue, double minValue, double maxValue, int numberOfValues)
        {
            double step = 5;
            double[] retValues = new double[numberOfValues];
            retValues [0] = startValue;
            for (int index = 1; index < retValues.Length; index++) {
                retValues [index] = retValues [index - 1] + (rnd.NextDouble() - 0.5) * step;
                if (retValues [index] < minValue) {
                    retValues [index] = minValue;
                }
                if (retValues [index] > maxValue) {
                    retValues [index] = maxValue;
                }
            }
            return retValues;
        }

        /// <summary>
        /// Noise is uniform in [-0.25, 0.25) in validation mode and in [-1, 1) otherwise, drawn
        /// anew on each call. Example: front speaker at 80 dB and 1000 Hz gives grid index 56,
        /// where outputDBs_Ospl holds 122.7, so the output is 112.7 plus noise. The point carries
        /// the requested frequency, not the grid frequency.
        /// </summary>
        public FrequencyPoint GetFrequencyPoint (double freq)
        {
            int closestFreqIndex = getClosestIndex (freq);
            double noise = (validationMode) ? ((rnd.NextDouble() - 0.5) * 0.5) : (rnd.NextDouble() - 0.5) * 2.0;
            return new FrequencyPoint (freq, inputDB, outputDBs [closestFreqIndex] + outputOffset + noise);
        }

        /// <summary>
        /// Maps each index from start to stop inclusive to its grid frequency and then to a point.
        /// The query is deferred, so every enumeration draws new noise. A stop index below start -
        /// 1 gives Range a negative count, which throws.
        /// </summary>
        internal IEnumerable<FrequencyPoint> GetFrequencyPoints(int freqSweepStartIndex, int freqSweepStopIndex,
            FrequenciesPerOctave frequenciesPerOctave) {
            return from index in Enumerable.Range(freqSweepStartIndex, 1 + freqSweepStopIndex - freqSweepStartIndex) 
            select frequenciesPerOctave[index] into frequency select GetFrequencyPoint(frequency);
        }

        /// <summary>
        /// Frequencies at or below 100 Hz map to index 0, and those at or above 10000 Hz map to the
        /// last index. Otherwise the scan from index 1 finds the first entry not below freq,
        /// stopping at the last index, and the nearer of that entry and its predecessor wins, with
        /// the lower one taken on a tie. Example: 203 Hz is 3 Hz from both 200 and 206 and returns
        /// 0, while 204 Hz returns 1.
        /// </summary>
        private int getClosestIndex (double freq)
        {
            int lastIndex = frequencies.GetLength (0) - 1;

            if (freq <= 100) {
                return 0;
            }

            if (freq >= 10000) {
                return lastIndex;
            }

            int higheIndex = 1;
            while (frequencies [higheIndex] < freq && higheIndex < lastIndex)
                higheIndex++;
            int lowIndex = higheIndex - 1;

            // When freq lies above the last grid entry, the right-hand difference is negative, so
            // the upper (last) index always wins.
            return (Math.Abs (frequencies [lowIndex] - freq) <= (frequencies [higheIndex] - freq)) ? lowIndex : higheIndex;
        }
    }
}
