using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.LipReadModel.Interface;
using IxbeVel.Audiometry.LipReadModel.Interface.Enums;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Aud.Logic;
using LipReadDisplayMode = IxbeVel.Audiometry.LipReadModel.Interface.Enums.LipReadDisplayMode;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    using System;

    using NorsaVel.BinarySerializer;

    using SentenceData = IxbeVel.Audiometry.Interface.SentenceData;

    /// <summary>
    /// The lip read measurement parser.
    /// </summary>
    internal static class LipReadParser
    {
        /// <summary>
        /// The parse LRT data.
        /// </summary>
        /// <param name="measurementData">
        /// The measurement data.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="LipRead"/>.
        /// </returns>
        internal static LipRead ParseLipRead(IAudioMeasurement measurementData, IDebug debug)
        {
            // Builds one report lip-read test per stored entry; the stored list must not be null.
            return new LipRead(ParseLipReadTests(measurementData.LipReadList, debug));
        }

        /// <summary>
        /// The parse lip read tests.
        /// </summary>
        /// <param name="lipReadList">
        /// The lip read list.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        private static IEnumerable<LipReadTest> ParseLipReadTests(List<BriteMex.Plugin.Aud.LipReadTestData> lipReadList, IDebug debug)
        {
            var lipReadTests = new List<LipReadTest>();
            foreach (var item in lipReadList)
            {
                lipReadTests.Add(ParseLipReadTest(item, debug));
            }
            return lipReadTests;
        }

        /// <summary>
        /// The parse lip read test.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="LipReadTest"/>.
        /// </returns>
        private static LipReadTest ParseLipReadTest(BriteMex.Plugin.Aud.LipReadTestData item, IDebug debug)
        {
            // Both the transducer and the ear are derived from the first signal output, so they
            // always describe the same channel.
            return new LipReadTest(ParseDisplayMode(item.DisplayMode, debug),
                                    item.Masked,
                                    item.IsStimulusOn,
                                    item.Comment,
                                    item.MaterialName,
                                    item.DateTime,
                                    new Intensity(ParserHelper.GetIntensityInDb(item.Intensity1), Intensity.IntensityUnit.Db),
                                    new Intensity(ParserHelper.GetIntensityInDb(item.Intensity2), Intensity.IntensityUnit.Db),
                                    item.UseMultiSpeaker,
                                    ParserHelper.GetTransducer(item.SignalOutput1),
                                    ParsePotentialSentenceList(item.SentencesList.ListId, item.SentencesList.RawSentenceList),
                                    item.ListName,
                                    ParserHelper.GetEar(item.SignalOutput1));
        }

        /// <summary>
        /// The parse potential sentence list.
        /// </summary>
        /// <param name="listId">
        /// The list id.
        /// </param>
        /// <param name="rawSentenceList">
        /// The raw sentence list.
        /// </param>
        /// <returns>
        /// The <see cref="PotentialSentenceList"/>.
        /// </returns>
        private static PotentialSentenceList ParsePotentialSentenceList(int listId, VarList<BriteMex.Data.Audiogram.Aud200_8.PotentialSentenceData> rawSentenceList)
        {
            return new PotentialSentenceList(listId, ParseSentenceData(rawSentenceList));
        }

        /// <summary>
        /// The parse display mode.
        /// </summary>
        /// <param name="lipReadDisplayMode">
        /// The lip read display mode.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="LipReadDisplayMode"/>.
        /// </returns>
        private static LipReadModel.Interface.Enums.LipReadDisplayMode ParseDisplayMode(BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode lipReadDisplayMode, IDebug debug)
        {
            // Each stored display mode maps onto the report mode of the same name.
            switch (lipReadDisplayMode)
            {
                case BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode.PotentialDisplay:
                    return LipReadModel.Interface.Enums.LipReadDisplayMode.PotentialDisplay;
                case BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode.PotentialDisplayRestart:
                    return LipReadModel.Interface.Enums.LipReadDisplayMode.PotentialDisplayRestart;
                case BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode.PotentialStimulus:
                    return LipReadModel.Interface.Enums.LipReadDisplayMode.PotentialStimulus;
                case BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode.RealValue:
                    return LipReadModel.Interface.Enums.LipReadDisplayMode.RealValue;
                default:
                    // Unknown display modes are reported through the debug service and fall back
                    // to PotentialStimulus so the test is still produced.
                    debug.Fail("Unexpected value of lipReadDisplayMode : " + lipReadDisplayMode);
                    return LipReadModel.Interface.Enums.LipReadDisplayMode.PotentialStimulus;
            }
        }

        private static IEnumerable<Interface.SentenceData> ParseSentenceData(VarList<BriteMex.Data.Audiogram.Aud200_8.PotentialSentenceData> varList)
        {
            var sentenseDataList = new List<Interface.SentenceData>();
            for (int i = 0; i < varList.Count; i++)
            {
                sentenseDataList.Add(ParseSentenseData(varList[i]));
            }
            return sentenseDataList;
        }

        private static Interface.SentenceData ParseSentenseData(BriteMex.Data.Audiogram.Aud200_8.PotentialSentenceData sourceData)
        {
            var scoreAbleWords = sourceData.ScoreAbleWords.Select(x => (int)x);
            var scoredWords = sourceData.ScoredWords.Select(x => (int)x);
            // Unlike QuickSin, the SNR is passed without the dB conversion, and the stored
            // IsDefined flag is kept, so potential sentences that were not defined stay marked
            // that way.
            return new Interface.SentenceData(sourceData.Sentence, sourceData.Snr, scoreAbleWords.ToArray(), scoredWords.ToArray(), sourceData.IsDefined);
        }
    }
}
