using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorsaVel.BinarySerializer;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Aud.Logic;
using SentenceData = IxbeVel.Audiometry.Interface.SentenceData;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// The quick sin parser.
    /// </summary>
    internal static class QuickSinParser
    {
        /// <summary>
        /// The parse quick sin.
        /// </summary>
        /// <param name="measurementData">
        /// The measurement data.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="QuickSin"/>.
        /// </returns>
        internal static QuickSin ParseQuickSin(IAudioMeasurement measurementData, IDebug debug)
        {
            // Builds one report QuickSin test per stored entry; the stored list must not be null.
            return new QuickSin(ParseQuickSinTests(measurementData.QuickSinList, debug));
        }

        /// <summary>
        /// The parse quick sin tests.
        /// </summary>
        /// <param name="list">
        /// The list.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        private static IEnumerable<QuickSinTest> ParseQuickSinTests(System.Collections.Generic.List<BriteMex.Plugin.Aud.QuickSINTestData> list, IDebug debug)
        {
            var quicksinTests = new List<QuickSinTest>();
            foreach (var item in list)
            {
                quicksinTests.Add(ParseQuickSINTestData(item, debug));
            }
            return quicksinTests;
        }

        /// <summary>
        /// The parse QuickSIN test data.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="debug">
        /// The debug.
        /// </param>
        /// <returns>
        /// The <see cref="QuickSinTest"/>.
        /// </returns>
        private static QuickSinTest ParseQuickSINTestData(BriteMex.Plugin.Aud.QuickSINTestData item, IDebug debug)
        {            
            // The SNR loss is taken already rounded from the stored data, and both channel
            // intensities are converted to dB.
            return new QuickSinTest(
                item.TestNumber,
                ParserHelper.GetEar(item.GetSide(),debug),
                ParserHelper.GetTransducer(item.SignalOutput1),
                item.GetRoundedSNRLoss(),
                new Intensity(ParserHelper.GetIntensityInDb(item.Intensity1), Intensity.IntensityUnit.Db),
                new Intensity(ParserHelper.GetIntensityInDb(item.Intensity2), Intensity.IntensityUnit.Db),
                item.UsingSeparatedLists,
                item.Comment,
                new SentenceListCollection(ParseSentenseListList(item.SentencesListList)),
                ParserHelper.Convert(item.TestType)
                );
        }

        /// <summary>
        /// The parse sentense list list.
        /// </summary>
        /// <param name="sentencesListList">
        /// The sentences list list.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        private static IEnumerable<SentenceList> ParseSentenseListList(VarList<BriteMex.Data.Audiogram.Aud200_7.SentenceList> sentencesListList)
        {
            var listSentenseList = new List<SentenceList>();
            // Sentence lists keep their stored order, so list positions match between source and
            // report.
            for (int i = 0; i < sentencesListList.Count; i++)
            {
                listSentenseList.Add(ParseSentenseList(sentencesListList[i]));
            }
            return listSentenseList;
        }

        private static SentenceList ParseSentenseList(BriteMex.Data.Audiogram.Aud200_7.SentenceList sentenceList)
        {
            return new SentenceList(sentenceList.ListId, ParseSentenseData(sentenceList.RawSentenceList));
        }

        private static IEnumerable<SentenceData> ParseSentenseData(VarList<BriteMex.Data.Audiogram.Aud200_7.SentenceData> varList)
        {
            var sentenseDataList = new List<SentenceData>();
            for (int i = 0; i < varList.Count; i++)
            {
                var sourceData = varList[i];
                // Word indexes are cast to int and copied into arrays, so the report data does not
                // depend on the lazy source sequence.
                var scoreAbleWords = sourceData.ScoreAbleWords.Select(x => (int)x);
                var scoredWords = sourceData.ScoredWords.Select(x => (int)x);
                // The SNR goes through the dB intensity conversion, and every QuickSin sentence is
                // marked as defined (true), unlike lip-read sentences, which keep their stored
                // flag.
                sentenseDataList.Add(new SentenceData(sourceData.Sentence ,ParserHelper.GetIntensityInDb(sourceData.Snr), scoreAbleWords.ToArray(),
                                                      scoredWords.ToArray(), true));
            }
            return sentenseDataList;
        }

    }
}
