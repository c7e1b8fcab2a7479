/*
 * Turns audiometry session records into a lip-reading result model. LipReadDataStore is registered
 * as the ILipReadDataStorage implementation, and its Parse override hands each session to a new
 * LipReadParser. The parser walks every LipReadExt entry in the session. For each entry it
 * resolves transducer and ear from the first signal output and converts the raw tenth-dB channel
 * intensities to dB. It exchanges masking and signal levels for masked entries and converts the
 * raw sentence list. Each entry becomes one LipReadTest, and all of them are collected into a
 * LipRead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.BinarySerializer;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.TaldaLia;
using IxbeVel.Audiometry.GndLipReadDataStore.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LipReadModel.Interface;
using IxbeVel.Audiometry.LipReadModel.Interface.Enums;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Audiogram.Aud200_10XML;
using BriteMex.Data.Audiogram.Aud200_12XML;
using TAudioSession = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;
using BriteMex.Data.Audiogram.Aud200_8;
using LipRead = IxbeVel.Audiometry.LipReadModel.Interface.LipRead;
using PotentialSentenceList = IxbeVel.Audiometry.LipReadModel.Interface.PotentialSentenceList;
using SentenceData = IxbeVel.Audiometry.Interface.SentenceData;

namespace IxbeVel.Audiometry.GndLipReadDataStore
{
    [RegisterType(typeof(ILipReadDataStorage))]
    public class LipReadDataStore : AudiometryDataStorageBase<LipReadId, LipRead>, ILipReadDataStorage
    {
        public LipReadDataStore(ISolnotiaAudActionSupplier dataSupplier, IAudiometryActionDeserializer actionDeserializer, IMessenger messenger, ILogger logger)
            : base(messenger, actionDeserializer, dataSupplier, logger)
        {
        }

        /// <summary>
        /// A fresh parser is created for every session, so no parsing state carries over from one
        /// session to the next.
        /// </summary>
        protected override LipRead Parse(TAudioSession audSession)
        {
            var parser = new LipReadParser(audSession);
            return parser.ParseLipReadResult();
        }
    }

    public class LipReadParser
    {
        /// <summary>
        /// Sentinel for a channel with no level; both intensity getters map it to double.NaN
        /// instead of dividing it.
        /// </summary>
        private const short UnspecifiedLevel = -32767;
        /// <summary>
        /// Raw intensities are stored in tenths of a dB, for example 655 / 10 = 65.5 dB.
        /// </summary>
        private const double TenthConversion = 10d;

        private readonly TAudioSession _audioSession;
        private readonly List<LipReadTest> _internalTestList;
        private IEnumerable<LipReadTest> _tests;

        public LipReadParser(TAudioSession audioSession)
        {
            _audioSession = audioSession;
            _internalTestList = new List<LipReadTest>();
            _tests = new List<LipReadTest>(_internalTestList);
        }

        public LipRead ParseLipReadResult()
        {
            var tests = new List<LipReadTest>();
            // An empty LipReadExtList yields a LipRead with no tests.
            foreach (LipReadExt lipReadExt in _audioSession.LipReadExtList)
            {
                var transducer = ParserHelpers.GetTransducer(lipReadExt.SignalOutput1);
                var ear = ParserHelpers.GetEar(lipReadExt.SignalOutput1);
                var sentencesList = GetSentencesList(lipReadExt);
                // The display mode is matched by member name against the BriteMex enum, so
                // Enum.Parse throws if the name has no member there.
                var displayMode = (LipReadDisplayMode)Enum.Parse(typeof(BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode), lipReadExt.DisplayMode.ToString());

                // Example: with IsStimulusOn true, Intensity1 = 600 and Intensity2 = -32767,
                // signal becomes 60 dB and masking becomes NaN.
                Intensity maskingIntensity = GetMaskingIntensity(lipReadExt.Intensity1, lipReadExt.Intensity2, lipReadExt.IsStimulusOn);
                Intensity signalIntensity = GetSignalIntensity(lipReadExt.Intensity1, lipReadExt.Intensity2, lipReadExt.IsStimulusOn);

                // For masked entries the two levels are exchanged; both rebuilt intensities are in
                // dB, and a NaN level moves with its value.
                if (lipReadExt.Masked)
                {
                    double maskingLevel = maskingIntensity.Level;
                    maskingIntensity = new Intensity(signalIntensity.Level, Intensity.IntensityUnit.dB);
                    signalIntensity = new Intensity(maskingLevel, Intensity.IntensityUnit.dB);
                }

                var test = new LipReadTest(displayMode, lipReadExt.Masked, lipReadExt.IsStimulusOn, lipReadExt.Comment, lipReadExt.MaterialName,
                    lipReadExt.DateTime, maskingIntensity, signalIntensity, lipReadExt.UseMultiSpeaker, transducer, sentencesList, lipReadExt.ListName, ear);
                tests.Add(test);
            }
            return new LipRead(tests);
        }

        //has to be swapped as  first channel 1 stumulus and second channel 1 masking
        private Intensity GetMaskingIntensity(short intensity1, short intensity2, bool channel1IsStimulus)
        {
            // When channel 1 carries the stimulus, masking comes from channel 2; otherwise it
            // comes from channel 1.
            var rawIntensity = channel1IsStimulus ? (intensity2 != UnspecifiedLevel ? intensity2 / TenthConversion : double.NaN) : (intensity1 != UnspecifiedLevel ? intensity1 / TenthConversion : double.NaN);

            return new Intensity(rawIntensity, Intensity.IntensityUnit.dB);
        }

        //has to be swapped as  first channel 1 stumulus and second channel 1 masking
        private Intensity GetSignalIntensity(short intensity1, short intensity2, bool channel1IsStimulus)
        {
            // Mirror of GetMaskingIntensity: the stimulus channel is channel 1 when
            // channel1IsStimulus is true, otherwise channel 2.
            var rawIntensity = channel1IsStimulus ? (intensity1 != UnspecifiedLevel ? intensity1 / TenthConversion : double.NaN) : (intensity2 != UnspecifiedLevel ? intensity2 / TenthConversion : double.NaN);

            return new Intensity(rawIntensity, Intensity.IntensityUnit.dB);
        }

        /// <summary>
        /// Returns null when the entry has no sentences list or no raw sentence list, and that null
        /// is passed straight into the LipReadTest.
        /// </summary>
        private static PotentialSentenceList GetSentencesList(LipReadExt lipReadExt)
        {
            var result = lipReadExt.SentencesList;
            PotentialSentenceList parsedLipReadResult = null;
            if (result != null && result.RawSentenceList != null)
            {
                var sentenceDataList = new List<SentenceData>();
                foreach (BriteMex.Data.Audiogram.Aud200_7.SentenceData frame in result.RawSentenceList)
                {
                    // This cast throws InvalidCastException if a frame is not a
                    // PotentialSentenceData.
                    var potentialSentenceData = (PotentialSentenceData)frame;
                    // Sentence text and SNR are copied as they are; the scorable and scored word
                    // byte sequences are widened to int arrays.
                    var sentenceData = new SentenceData(frame.Sentence, frame.Snr, ConvertToIntArray(frame.ScoreAbleWords.ToArray()),
                                                        ConvertToIntArray(frame.ScoredWords.ToArray()), potentialSentenceData.IsDefined);
                    sentenceDataList.Add(sentenceData);
                }
                // The list keeps the source ListId and holds the sentences in their original
                // order.
                parsedLipReadResult = new PotentialSentenceList(result.ListId, sentenceDataList);
            }
            return parsedLipReadResult;
        }

        /// <summary>
        /// Each byte is copied to an int in the range 0 to 255; an empty array gives an empty
        /// result.
        /// </summary>
        private static int[] ConvertToIntArray(byte[] data)
        {
            var result = new int[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = data[i];
            }
            return result;
        }
    }
}
