/*
 * Computes dB gains for streamed tone stimuli from calibration offsets held in
 * AlligatorSharedMembers. GetToneGain_dB works at a single frequency. GetToneBandGain_dB
 * power-averages the offsets across a band when the band lies strictly inside the output socket's
 * frequency limits, and otherwise falls back to the same single-frequency terms. Both add a fixed
 * CalibrationOffset and, unless the device supports streaming with no EQ, subtract a per-frequency
 * broadband equalizing value from FixedBBEqualizing plus the speech-noise HL offset. Frequencies
 * map to table columns by their position in AlligatorSharedMembers.AllowedFreq.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud;
using BriteMex.SoundCardIO;
using BriteMex.SoundUtility;
using System.Collections.ObjectModel;
using Audiogram = BriteMex.Data.Audiogram;

namespace BriteMex.Plugin.Aud.Data
{
    public static class StreamCalibration
    {
        /// Returns noBB calibration + Answer based on boneconductor type
        public static double FixedBBEqualizing(Audiogram.AudCommon.TTransType transType, int frequencyIndex)
        {
            // frequencyIndex is a position in AlligatorSharedMembers.AllowedFreq, as the callers
            // compute it, and every table below holds 0 at index 10. TDH39 and TDH49 share one
            // table, as do the two insert types and earbuds. BCL, SOUNDFIELDLEFT and UNKNOWN
            // return 0, and any other type, including IP30 and ER2 which CalibrationOffset
            // accepts, reaches the default and throws.
            switch (transType)
            {
                case Audiogram.AudCommon.TTransType.TDH39:
                case Audiogram.AudCommon.TTransType.TDH49:
                    return bbeqTdh39[frequencyIndex];
                case Audiogram.AudCommon.TTransType.HDA200:
                    return bbeqHda200[frequencyIndex];
                case Audiogram.AudCommon.TTransType.HDA300:
                    return bbeqHda300[frequencyIndex];
                case Audiogram.AudCommon.TTransType.PREMIUM95:
                    return bbeqPd95[frequencyIndex];

                case Audiogram.AudCommon.TTransType.EARINSERTS:
                case Audiogram.AudCommon.TTransType.TIPHONEINSERTS:
                case Audiogram.AudCommon.TTransType.EARBUDS:
                    return bbeqInsert[frequencyIndex];

                case Audiogram.AudCommon.TTransType.BCL:
                case Audiogram.AudCommon.TTransType.SOUNDFIELDLEFT:
                    return 0;

                case Audiogram.AudCommon.TTransType.UNKNOWN:
                    return 0;

                default:
                    throw new Exception("Transducer type is illegal, cannot find the nominal value.");
            }
        }

        /// <summary>
        /// Entries are read by AllowedFreq position, so their order must follow that list; an index
        /// past the end of a table throws IndexOutOfRangeException.
        /// </summary>
        private readonly static double[] bbeqTdh39 = new double[] { 
            0.614359605, 0.614359605, 0.616324734, 0.608520843, 0.553279611, 0.451564122, 0.331995914,
            0.220638204, 0.087112623, 0.05308394, 0, 0.07643347, 0.273043163, 0.823006547, 1.057104807,
            1.434468153, 1.563731937, 1.213950076, 0.251946861, -1.775359068, -2.521130881, -2.625966284,
            -2.095633847, -0.666733489, 0.974993826, 1.557571757, 1.592038132, 1.215873839, 0.233032301,
            -1.528247082, -3.82572225, -2.64703275, 1.288490264, 4.777662579, 7.201959207, 7.818790179,
            7.962868376, 8.050210639, 8.049483149, 7.997040619, 7.749142208, 7.487849168, 7.24350543,
            6.948866464, 6.847845001, 6.709835267, 6.431325914, 6.145255021, 5.909899037, 5.625044651,
            5.331964225, 5.074320138, 4.825093441, 4.542324514, 4.289851933, 4.023866884, 3.736897571,
            3.467204043, 3.186167734, 2.913946162, 2.652630209, 2.35579439, 2.059131127
        };
        private readonly static double[] bbeqHda200 = new double[] { 
            -5.547942331, -5.547942331, -5.624210774, -5.649819992, -5.450357407, -4.898554894, -4.120897021,
            -3.273357985, -2.054890067, -1.662912559, 0, 1.275012782, 2.283202083, 3.177343072, 3.256635739,
            2.957191175, 2.016547251, 1.394677065, 1.788079937, 3.002095943, 3.319991542, 3.464742195,
            3.638337364, 3.454342224, 2.07978732, 1.709360579, 1.619488543, 1.675013009, 1.711497452,
            1.561099938, 1.366801936, 1.008287958, 0.789561867, 0.761318106, 0.793551686, 0.803998538,
            0.807084796, 0.809220621, 0.808925611, 0.808903928, 0.809467996, 0.808792234, 0.808955792,
            0.809418679, 0.808806869, 0.808944179, 0.808922986, 0.809308966, 0.808963062, 0.80898475,
            0.809225121, 0.80889167, 0.809022328, 0.809264985, 0.809054911, 0.809079146, 0.809170754,
            0.809050293, 0.806574036, 0.791521655, 0.776612749, 0.760254283, 0.744622129
        };
        /// <summary>
        /// Negative entries are written as -1 times a magnitude; the factor only sets the sign.
        /// </summary>
        private readonly static double[] bbeqHda300 = new double[] { 
            -1 * 6.509534, -1 * 6.916648, -1 * 7.421281, -1 * 7.993729, -1 * 8.354728, -1 * 8.081931,
            -1 * 6.997437, -1 * 5.198025, -1 * 3.457261, -1 * 2.640246, 0, 1.316571, 2.574691, 4.876026,
            5.771638,  7.439131, 8.836855, 9.35586, 9.765104, 9.966834, 10.048194, 10.355375, 11.158243,
            12.20912, 13.376757, 11.130518, 8.624076, 6.203904, 4.153947, 3.905063, 3.791519, 3.661138,
            3.334891, 2.687588, 1.849527, 1.465838, 0.693693, 0.00125, -1 * 0.047566, -1 * 0.029735,
            -1 * 0.039661, -1 * 0.041952, -1 * 0.033053, -1 * 0.039573, -1 * 0.035846, -1 * 0.040352,
            -1 * 0.034515, -1 * 0.03942, -1 * 0.039579, -1 * 0.035332, -1 * 0.039282, -1 * 0.039158,
            -1 * 0.035832, -1 * 0.039164, -1 * 0.038921, -1 * 0.036153, -1 * 0.039061, -1 * 0.038793,
            -1 * 0.036363, -1 * 0.038968, -1 * 0.038733, -1 * 0.036502, -1 * 0.038881
        };
        private readonly static double[] bbeqPd95 = new double[] { 
            1.403507, 1.403507, 1.209225, 0.992792, 0.567925, 0.247693, 0.072115,
            0.008189, -0.001128, 0.000017, 0, 0.000605, -0.000086, 0.000717, 0.000404,
            0.010688, 0.158905, 0.571971, 1.048457, 1.877037, 2.592662, 3.242939,
            4.317142, 5.967032, 7.801493, 8.308929, 8.547009, 8.782821, 9.062142,
            9.345722, 9.625867, 9.852543, 9.964979, 10.000165, 9.999939, 9.997482,
            9.984545, 9.961831, 9.72749, 9.414463, 8.802087, 8.08377, 7.750557,
            7.477123, 7.379885, 7.300476, 7.284299, 7.272327, 7.333004, 7.508327,
            7.681265, 7.807192, 7.866098, 7.93055, 7.986511, 8.000236, 8.000279,
            8.000225, 8.000226, 8.000242, 8.000242, 8.000231, 8.000277
        };
        private readonly static double[] bbeqInsert = new double[] {
            -0.701783992, -0.701783992, -0.620724712, -0.474420209, 0.001433009, 0.532325206, 0.825453979,
            0.762888379, 0.373047527, 0.282825525, 0, -0.531696979, -0.761147962, -0.425158134, -0.560815208,
            -0.838988334, -0.793829177, -0.864481532, -0.532821257, -0.704820618, -1.142314557, -1.508212861,
            -1.947315443, -2.33196164, -1.66944048, 0.279235376, 2.780240157, 6.032093619, 9.096295596, 11.98917889,
            14.00571182, 14.5564049, 14.65833453, 14.68142157, 14.68138014, 14.68177117, 14.68171342,
            14.68169142, 14.68156639, 14.68170737, 14.68158635, 14.68164999, 14.68169955, 14.68158806,
            14.68167515, 14.68163302, 14.68168027, 14.68161139, 14.68163738, 14.68166769, 14.68161205,
            14.68167773, 14.68165491, 14.68159595, 14.68165502, 14.68164433, 14.68159718, 14.68167349,
            14.6575939, 14.50744883, 14.35963873, 14.1941266, 14.03098501
        };

        /// <summary>
        /// Intermediate channel gain calculation.
        /// </summary>
        public static double GetToneGain_dB(
            int frequency,
            IMeasCond measCond,
            AlligatorSharedMembers sharedMembers,
            double fileRms_dB)
        {
            // The socket, not the transducer type, selects the row of every offset table, and it
            // depends on the bone-conductor selection as well as the stimulus output.
            var stimulusTransducer = measCond.GetStimulusTransducer();
            var socket = measCond.GetStimulusOutput().SignalOutputToSocket(measCond.BoneConductorSelection);
            int minFreq = sharedMembers.transducerMinFreq[(int)socket];
            int maxFreq = sharedMembers.transducerMaxFreq[(int)socket];
            // Here we should have merged the transducer and channel specific Freq limits. That are freq limits of the pure-tones.
            double toneSplOffset_dB = 0.1 * sharedMembers.toneSplOffset[(int)socket, AlligatorSharedMembers.AllowedFreq.ToList().IndexOf((Int16)frequency)];
            // The shared offsets are scaled by 0.1 into dB. A frequency missing from AllowedFreq
            // makes IndexOf return -1, and reading column -1 throws.
            double toneHlOffset_dB = 0.1 * sharedMembers.toneHlOffset[(int)socket, AlligatorSharedMembers.AllowedFreq.ToList().IndexOf((Int16)frequency)];
            double speechSplOffset_dB = 0.1 * sharedMembers.speechSplOffset[(int)socket];
            double speechNoiseHlOffset_dB = 0.1 * sharedMembers.speechNoiseHlOffset[(int)socket];
            // Throws unless the device streams with no EQ or the audiometer is the Equinox; see
            // CalibrationOffset.
            double calibrationOffset_dB = CalibrationOffset(stimulusTransducer, sharedMembers.Audiometer.Value, sharedMembers.SupportsStreamingWithNoEq);
            
            // Example with no EQ: offset -3.4, speech SPL 20 dB, tone SPL 7.5 dB, file RMS -20 dB
            // and tone HL 10 dB give -3.4 + 20 - 7.5 + 20 + 10 = 39.1 dB.
            double toneGain_dB = calibrationOffset_dB + speechSplOffset_dB - toneSplOffset_dB - fileRms_dB + toneHlOffset_dB;
            // With EQ streaming, the equalizing value and the speech-noise HL offset are also
            // removed. For an Equinox with TDH39 at index 10 (equalizing 0) and a 3 dB
            // speech-noise offset, the inputs above give 0.5 + 20 - 7.5 + 20 + 10 - 0 - 3 = 40 dB.
            if (sharedMembers.SupportsStreamingWithNoEq == false)
            {
                double bbeqGain = StreamCalibration.FixedBBEqualizing(stimulusTransducer, AlligatorSharedMembers.AllowedFreq.ToList().IndexOf((Int16)frequency));
                toneGain_dB -= (bbeqGain + speechNoiseHlOffset_dB);
            }

            return toneGain_dB;
        }

        public static double GetToneBandGain_dB(
            int frequency,
            Tuple<double, double> band,
            IMeasCond measCond,
            AlligatorSharedMembers sharedMembers,
            double fileRms_dB)
        {
            var stimulusTransducer = measCond.GetStimulusTransducer();
            var socket = measCond.GetStimulusOutput().SignalOutputToSocket(measCond.BoneConductorSelection);
            
            // These limits decide both which AllowedFreq points feed the interpolation and whether
            // the band branch runs at all.
            int channelMinFreq = sharedMembers.transducerMinFreq[(int)socket];
            int channelMaxFreq = sharedMembers.transducerMaxFreq[(int)socket];

            // Here we should have merged the transducer and channel specific Freq limits. That are freq limits of the pure-tones.

            // first, we get toneSplOffset and toneHlOffset for input frequency
            List<double> allowedFreqs = AlligatorSharedMembers.AllowedFreq.Where(freq => freq >= channelMinFreq && freq <= channelMaxFreq).Select(freq => (double)freq).ToList();
            // Per-frequency SPL, HL and equalizing values are gathered only for frequencies within
            // the socket's limits, so interpolation below sees only that range.
            double[] toneSplOffsets = new double[allowedFreqs.Count];
            double[] toneHlOffsets = new double[allowedFreqs.Count];
            double[] bbeqGains = new double[allowedFreqs.Count];

            for (int idx = 0; idx < allowedFreqs.Count; ++idx)
            {
                int fIdx = AlligatorSharedMembers.AllowedFreq.ToList().IndexOf((Int16)allowedFreqs[idx]);
                toneSplOffsets[idx] = 0.1 * sharedMembers.toneSplOffset[(int)socket, fIdx];
                toneHlOffsets[idx] = 0.1 * sharedMembers.toneHlOffset[(int)socket, fIdx];
                // Under no-EQ streaming the equalizing terms are 0, so the band average with
                // equalizing then equals the plain SPL average.
                bbeqGains[idx] = sharedMembers.SupportsStreamingWithNoEq ? 0 : StreamCalibration.FixedBBEqualizing(stimulusTransducer, fIdx);
            }

            double toneBB_SplOffset = 0.0; // effective offset for BB + tone
            double toneSplOffset_out, toneHlOffset_out;

            // Both band edges must lie strictly inside the limits; a band touching either limit
            // takes the single-frequency branch.
            if ((band.Item1 > channelMinFreq) && (band.Item2 < channelMaxFreq))
            {
                // within the arbitrary limit -> DSP stream says that gain is calculated on 1/3 octave signal level
                // calculate tone+bb SPL and HL offsets here                
                int fMinIdx = (int)band.Item1;
                // Item1 and Item2 are truncated to whole numbers, and the loop steps one unit at a
                // time through every value between them inclusive, so fIdx holds a frequency value
                // rather than a table position. If the truncated Item2 is below Item1, the loop
                // never runs, bandFreqCount stays 0 and the mean becomes 0 divided by 0.
                int fMaxIdx = (int)band.Item2;
                double splOffset_acc = 0;
                double hlOffset_acc = 0;
                int bandFreqCount = 0;
                for (int fIdx = fMinIdx; fIdx <= fMaxIdx; ++fIdx)
                {
                    double splOffset_dB = DspLib.LinearInterpolation(allowedFreqs, toneSplOffsets, (double)fIdx);
                    double bbEq = DspLib.LinearInterpolation(allowedFreqs, bbeqGains, (double)fIdx); 
                    // hlOffset_acc sums SPL offsets without the equalizing value and becomes
                    // toneSplOffset_out; splOffset_acc includes the equalizing value and becomes
                    // toneBB_SplOffset.
                    hlOffset_acc += DspLib.dBToAbsSq(splOffset_dB);
                    splOffset_acc += DspLib.dBToAbsSq(bbEq + splOffset_dB);
                    bandFreqCount++;
                }
                // The mean is taken over squared magnitudes rather than dB values: points at 0 dB
                // and 10 dB become 1 and 10, averaging 5.5, which is about 7.4 dB rather than 5
                // dB.
                toneBB_SplOffset = DspLib.AbsSqTodB(splOffset_acc / bandFreqCount, double.MinValue); // take mean and convert to dB
                toneSplOffset_out = DspLib.AbsSqTodB(hlOffset_acc / bandFreqCount, double.MinValue); // take mean and convert to dB
                // The HL offset is not averaged over the band; it is interpolated at the requested
                // frequency alone.
                toneHlOffset_out = DspLib.LinearInterpolation(allowedFreqs, toneHlOffsets, (double)frequency);
            }
            else
            {
                // Here frequency must be in AllowedFreq, or IndexOf gives -1 and the table reads
                // throw; the resulting terms are the same as those used by GetToneGain_dB.
                int fIdx = AlligatorSharedMembers.AllowedFreq.ToList().IndexOf((Int16)frequency);
                toneSplOffset_out = 0.1 * sharedMembers.toneSplOffset[(int)socket, fIdx];
                toneBB_SplOffset = toneSplOffset_out + (sharedMembers.SupportsStreamingWithNoEq ? 0 : StreamCalibration.FixedBBEqualizing(stimulusTransducer, fIdx));
                toneHlOffset_out = 0.1 * sharedMembers.toneHlOffset[(int)socket, fIdx];
            }

            // calculate overall gain
            double speechSplOffset_dB = 0.1 * sharedMembers.speechSplOffset[(int)socket];
            double speechNoiseHlOffset_dB = 0.1 * sharedMembers.speechNoiseHlOffset[(int)socket];
            double calibrationOffset_dB = CalibrationOffset(stimulusTransducer, sharedMembers.Audiometer.Value, sharedMembers.SupportsStreamingWithNoEq);
            double toneGain_dB;
            // Under no EQ the two SPL values coincide because the equalizing terms were 0. The EQ
            // branch also subtracts the speech-noise HL offset, matching GetToneGain_dB.
            if (sharedMembers.SupportsStreamingWithNoEq)
                toneGain_dB = calibrationOffset_dB + speechSplOffset_dB - toneSplOffset_out - fileRms_dB + toneHlOffset_out;
            else
                toneGain_dB = calibrationOffset_dB + speechSplOffset_dB - toneBB_SplOffset - fileRms_dB + toneHlOffset_out - speechNoiseHlOffset_dB;

            return toneGain_dB;
        }

        private static ReadOnlyCollection<double> allowedFrequencies = null;

        /// <summary>
        /// Built on first read from AllowedFreq converted to double, then the same read-only
        /// instance is returned on later reads.
        /// </summary>
        public static ReadOnlyCollection<double> AllowedFrequencies
        {
            get
            {
                // Create on the fly, only once, to prevent mistakes.
                if (allowedFrequencies == null)
                    allowedFrequencies = new ReadOnlyCollection<double>(AlligatorSharedMembers.AllowedFreq.Select(s => (double)s).ToList());
                return allowedFrequencies;
            }
        }

        /// <summary>
        /// With noEq the result is -3.4 dB for any transducer and audiometer. Otherwise only the
        /// Equinox has per-transducer values, and any other audiometer or unlisted type throws
        /// ArgumentException. Example: an Equinox with HDA200 and EQ gives -2.6 dB.
        /// </summary>
        public static double CalibrationOffset(Audiogram.AudCommon.TTransType transtype, Audiometers audiometer, bool noEq)
        {
            if (noEq)
            {
                return -3.4;
            }
            else if (audiometer == Audiometers.Equinox)
            {
                switch (transtype)
                {
                    case Audiogram.AudCommon.TTransType.TDH39:
                    case Audiogram.AudCommon.TTransType.TDH49:
                        return 0.5;
                    case Audiogram.AudCommon.TTransType.HDA200:
                        return -2.6;
                    case Audiogram.AudCommon.TTransType.HDA300:
                        return -1;
                    case Audiogram.AudCommon.TTransType.PREMIUM95:
                        return 3.9;

                    case Audiogram.AudCommon.TTransType.EARINSERTS:
                    case Audiogram.AudCommon.TTransType.TIPHONEINSERTS:
                    case Audiogram.AudCommon.TTransType.IP30:
                    case Audiogram.AudCommon.TTransType.ER2:
                    case Audiogram.AudCommon.TTransType.EARBUDS:
                        return 9.4;

                    case Audiogram.AudCommon.TTransType.BCL:
                    case Audiogram.AudCommon.TTransType.SOUNDFIELDLEFT:
                        return -3.4;

                    case Audiogram.AudCommon.TTransType.UNKNOWN:
                        return -3.4;

                    default:
                        throw new ArgumentException("No offset for transducer: " + transtype);
                }
            }
            else
            {
                throw new ArgumentException("No Equalizer calibration offset for: " + audiometer);
            }
        }
    }
}
