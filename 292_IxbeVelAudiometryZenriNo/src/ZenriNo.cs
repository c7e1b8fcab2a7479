/*
 * Turns a stored audiogram session into a QuickSin result. ZenriNo is registered as the
 * IQuickSinDataStorage and its Parse override hands each TAudioSession to a fresh QuickSinParser.
 * The parser walks the session's QuickSin list and builds one QuickSinTest per entry from the
 * entry's ear, transducer, test type, intensities and converted sentence lists. It also computes
 * an SNR loss for each entry from the scored words. Each call to ParseQuickSinResult appends to
 * the same internal list, so one parser serves one session.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.BinarySerializer;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.TaldaLia;
using IxbeVel.Audiometry.ZenriNo.Interface;
using IxbeVel.Audiometry.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Audiogram.Aud200_11;
using BriteMex.Data.Audiogram.Aud200_12XML;
using TAudioSession = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;
using BriteMex.Data.Audiogram.Aud200_7;
using QuickSin = IxbeVel.Audiometry.QuickSinModel.Interface.QuickSin;
using QuickSinTest = IxbeVel.Audiometry.QuickSinModel.Interface.QuickSinTest;
using QuickSinId = IxbeVel.Audiometry.QuickSinModel.Interface.QuickSinId;
using SentenceData = IxbeVel.Audiometry.Interface.SentenceData;
using SentenceList = IxbeVel.Audiometry.QuickSinModel.Interface.SentenceList;
using System;
using IxbeVel.Audiometry.QuickSinModel.Interface;

namespace IxbeVel.Audiometry.ZenriNo
{
    /// <summary>
    /// Class which implements <see cref="IQuickSinDataStorage"/>
    /// </summary>
    [RegisterType(typeof(IQuickSinDataStorage))]
    public class ZenriNo : AudiometryDataStorageBase<QuickSinId, QuickSin>, IQuickSinDataStorage
    {
        public ZenriNo(ISolnotiaAudActionSupplier dataSupplier, IAudiometryActionDeserializer actionDeserializer, IMessenger messenger, ILogger logger) : 
            base(messenger, actionDeserializer, dataSupplier, logger)
        {

        }

        /// <summary>
        /// Parses TAudioSession to QuickSin object
        /// </summary>
        /// <param name="audSession"><see cref="TAudioSession"/></param>
        /// <returns></returns>
        protected override QuickSin Parse(TAudioSession audSession)
        {
            // A new parser is created on each call because the parser accumulates tests in an
            // instance field.
            var parser = new QuickSinParser(audSession);
            return parser.ParseQuickSinResult();
        }
    }

    public class QuickSinParser
    {
        #region Constants
        /// <summary>
        /// The baseline from which a list's count of scored words is subtracted to give that list's
        /// SNR loss.
        /// </summary>
        private const double SNR_LOSS_VALUE = 25.5;
        #endregion

        #region Fields
        /// <summary>
        /// Collects the tests in the same order as the session's QuickSin list; nothing in this
        /// class clears it.
        /// </summary>
        private readonly List<QuickSinTest> _internalQuickSinTest;
        private readonly TAudioSession _audSession;
        #endregion

        #region Constructor

        public QuickSinParser(TAudioSession audSession)
        {
            _audSession = audSession;
            _internalQuickSinTest = new List<QuickSinTest>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Parse QuickSinTest object
        /// </summary>
        public QuickSin ParseQuickSinResult()
        {
            ParseQuickSinTest(_audSession.QuickSinList);
            return new QuickSin(_internalQuickSinTest);
        }

        /// <summary>
        /// Parse quick Sin Test result from audiogram
        /// </summary>
        /// <param name="quickSinList"></param>
        private void ParseQuickSinTest(VarList<QuickSinExt> quickSinList)
        {
            foreach (QuickSinExt quickSinData in quickSinList)
            {
                // The ear and the transducer are both read from the same SignalOutput1 value.
                var transducer = ParserHelpers.GetTransducer(quickSinData.SignalOutput1);
                var quickSinTestType = ParserHelpers.Convert(quickSinData.TestType);
                var ear = ParserHelpers.GetEar(quickSinData.SignalOutput1);
                var sentenseList = GetSentenseList(quickSinData.SentencesListList);
                var intensity1 = GetIntensity(quickSinData.Intensity1);
                var intensity2 = GetIntensity(quickSinData.Intensity2);
                // The loss is computed from the converted collection, so sentence lists that
                // GetSentenseList skipped do not count.
                var snrLoss = CalculateSnrLoss(sentenseList);
                var test = new QuickSinTest(quickSinData.TestNumber, ear, transducer, snrLoss, intensity1, intensity2, quickSinData.UsingSeparatedLists, quickSinData.Comment,sentenseList, quickSinTestType);
                _internalQuickSinTest.Add(test);
            }
        }

        private int CalculateSnrLoss(SentenceListCollection sentenceListCollection)
        {
            // A missing collection, a missing inner list or an empty one yields an SNR loss of 0.
            if (sentenceListCollection == null || sentenceListCollection.SentenceList == null || !sentenceListCollection.SentenceList.Any())
            {
                return 0;
            }

            var snrExpectedSum= new List<int>(sentenceListCollection.SentenceList.Count());
            foreach (var sentenceList in sentenceListCollection.SentenceList)
            {
                var sum =0;
                // This counts array lengths, not element values. For example, five sentences whose
                // ScoredWords arrays have lengths 4, 5, 3, 5 and 5 give a sum of 22.
                sum += sentenceList.SentenceData.Sum(data => data.ScoredWords.Length);
                // Continuing the example, 25.5 - 22 = 3.5, which rounds away from zero to 4. A sum
                // of 26 gives -0.5, which rounds to -1.
                var expectedValue = (int)Math.Round(SNR_LOSS_VALUE - sum, MidpointRounding.AwayFromZero);
                snrExpectedSum.Add(expectedValue);
            }
            
            // Average returns a double and the cast truncates toward zero. For example, two lists
            // scoring 4 and 3 average 3.5, which becomes 3.
            return (int)snrExpectedSum.Average();
        }

        /// <summary>
        /// Converts sentence lists
        /// </summary>
        /// <param name="sentenceLists"></param>
        /// <returns></returns>
        private SentenceListCollection GetSentenseList(VarList<BriteMex.Data.Audiogram.Aud200_7.SentenceList> sentenceLists)
        {
            var sentenceListNew = new List<SentenceList>();
            foreach (BriteMex.Data.Audiogram.Aud200_7.SentenceList sentenceList in sentenceLists)
            {
                // Null lists and lists without raw sentence data are dropped silently, so the
                // result may hold fewer lists than the input.
                if (sentenceList != null && sentenceList.RawSentenceList != null)
                {
                    List<SentenceData> sentneceDataList = new List<SentenceData>();
                    foreach (BriteMex.Data.Audiogram.Aud200_7.SentenceData data in sentenceList.RawSentenceList)
                    {
                        // Every converted sentence gets true as its final argument. The byte
                        // arrays of word indexes or scores are widened to int arrays.
                        var sentenceData = new SentenceData(data.Sentence, data.Snr,
                            ConvertToIntArray(data.ScoreAbleWords.ToArray()),
                            ConvertToIntArray(data.ScoredWords.ToArray()),
                            true);
                        sentneceDataList.Add(sentenceData);
                    }
                    sentenceListNew.Add(new SentenceList(sentenceList.ListId, sentneceDataList));
                }
            }

            return new SentenceListCollection(sentenceListNew);
        }

        private static Intensity GetIntensity(short value)
        {
            // The value -32767 becomes NaN. Any other short is passed through unchanged as a value
            // in dB HL.
            return new Intensity(value != -32767 ? value : double.NaN, Intensity.IntensityUnit.HearingLevel_dBHL);
        }

        #endregion

        /// <summary>
        /// Copies each byte, which ranges from 0 to 255, into an int at the same position. An empty
        /// input gives an empty array.
        /// </summary>
        private static int[] ConvertToIntArray(byte[] data)
        {
            int[] intData = new int[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                intData[i] = data[i];
            }

            return intData;
        }
    }
}
