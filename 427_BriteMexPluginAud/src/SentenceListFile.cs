/*
 * Holds the metadata for sentence lists (wave file names and per-sentence timings), a
 * configuration that filters those lists and fills in missing end times, and a test result that
 * adds a test type to QuickSin and turns its list scores into an SNR loss. SentenceListFile
 * objects live in QuickSinConfiguration.SentenceListList. QuickSINTestData averages the GetScore
 * of each entry in SentencesListList, rounds the average and maps it to text bands. It uses
 * SignalOutput1 to pick a prefix and an ear side.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

using NorsaVel.BinarySerializer;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using BriteMex.License;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud
{
	[DebuggerDisplay("StandardWaveFile: {StandardWaveFile}")]
	public class SentenceListFile : ICloneable
	{
		/// <summary>
		/// Subtracted from ListId for practice lists, so practice ids become negative and never
		/// collide with regular ones. For example, practice list 3 gives 3 - 1000000 = -999997.
		/// </summary>
		private const int QuickSinPracticeTestOffset = 1000000;
	    private VarList<SentenceDataTime> rawSentenceList = new VarList<SentenceDataTime>();

		public SentenceListFile()
        {
            RawSentenceList = new VarList<SentenceDataTime>();
        }

		public VarList<SentenceDataTime> RawSentenceList
		{
			get { return rawSentenceList; }
            set { rawSentenceList = value; }
		}

		public byte ListId { get; set; }

		public bool IsPracticeList { get; set; }

		/// <summary>
		/// Regular lists give 0..255. Practice lists give -1000000..-999745.
		/// </summary>
		public int SignedListId
		{
			get
			{
			  return ListId - (IsPracticeList ? QuickSinPracticeTestOffset : 0);
			}
		}

		public string StandardWaveFile { get; set; }

		public string SeparatedWaveFile { get; set; }

		public string HfeWaveFile { get; set; }

		public string HfeLpWaveFile { get; set; }

		public double Version { get; set; }

		#region ICloneable Members
		
		/// <summary>
		/// Copies all eight values. The sentence list goes through VarList.Clone rather than being
		/// shared by reference. The field is set directly, which has the same effect as the setter.
		/// </summary>
		public object Clone()
		{
		    var obj = new SentenceListFile
                {
                    ListId = this.ListId,
                    rawSentenceList = (VarList<SentenceDataTime>)this.RawSentenceList.Clone(),
                    SeparatedWaveFile = this.SeparatedWaveFile,
                    StandardWaveFile = this.StandardWaveFile,
                    IsPracticeList = this.IsPracticeList,
                    HfeWaveFile = this.HfeWaveFile,
                    HfeLpWaveFile = this.HfeLpWaveFile,
                    Version = this.Version
                };

		    return obj;
		}

		#endregion
	}

	public class QuickSinConfiguration : IQuickSinConfiguration
	{
		/// <summary>
		/// Not initialised here, so it must be assigned before ListCount, GetFile or any filter is
		/// used.
		/// </summary>
		public VarList<SentenceListFile> SentenceListList { get; set; }

		public int ListCount
		{
			get { return SentenceListList.Count; }
		}

		public SentenceListFile GetFile(int index)
		{
			return SentenceListList[index];
		}

		public short StreamingLevel { get; set; }

		/// <summary>
		/// Keeps each list whose ListId occurs in listIds and that passes the predicate. Results
		/// follow the order of SentenceListList, not listIds. Duplicate ids do not duplicate
		/// results, and empty listIds gives an empty list.
		/// </summary>
		public System.Collections.Generic.List<SentenceListFile> GetMatchingSentenceListsFrom(ByteList listIds, Func<SentenceListFile, bool> predicate)
		{
            var listIdArray = listIds.ToArray();
            return SentenceListList.ToArray().Where(sentenceListFile => IsMatch(listIdArray, predicate, sentenceListFile)).ToList();
		}

	    private bool IsMatch(byte[] listIdArray, Func<SentenceListFile, bool> predicate, SentenceListFile file)
	    {
	        // The predicate runs first for every file, so the id scan runs only for files that
	        // pass it.
	        if (!predicate(file)) return false;
	        return listIdArray.Any(byteId => file.ListId == byteId);
	    }

        /// <summary>
        /// Same filtering as GetMatchingSentenceListsFrom, with IsPracticeList used as a fixed
        /// predicate.
        /// </summary>
        public System.Collections.Generic.List<SentenceListFile> GetPracticeSentenceListsFrom(ByteList listIds)
        {
            var listIdArray = listIds.ToArray();
            return SentenceListList.ToArray().Where(sentenceListFile => sentenceListFile.IsPracticeList && listIdArray.Any(byteId => sentenceListFile.ListId == byteId)).ToList();
        }

		public bool IsHfeSupported()
		{
			// True when at least one list has a non-empty HFE wave file. A configuration with no
			// lists gives false.
			return SentenceListList.Any(x => string.IsNullOrEmpty(x.HfeWaveFile) == false);
		}

        /// <summary>
        /// Treats an end time of zero as missing and sets it to start plus 6000, in place. For
        /// example, StartStandard 12000 with EndStandard 0 becomes 18000. The separated and
        /// standard times are patched independently.
        /// </summary>
        public void CorrectEndTimeValues()
        {
            for (int list = 0; list < ListCount; list++)
            {
                VarList<SentenceDataTime> sentences = GetFile(list).RawSentenceList;
                for (int sentence = 0; sentence < sentences.Count; sentence++)
                {
                    if (sentences[sentence].EndSeparated == 0)
                        sentences[sentence].EndSeparated = sentences[sentence].StartSeparated + 6000;
                    if (sentences[sentence].EndStandard == 0)
                        sentences[sentence].EndStandard = sentences[sentence].StartStandard + 6000;
                }
            }
        }
	}

    public class QuickSINTestData : QuickSin, IPluginMeasurementData, ICloneable
    {
        public QuickSinTestType TestType { get; set; }

        public QuickSINTestData()
        {
        }

        /// <summary>
        /// Passes quickSin's SentencesListList on as is, with no Clone call, unlike Clone and
        /// ToExternalFormat.
        /// </summary>
        public QuickSINTestData(QuickSin quickSin, QuickSinTestType testType)
	    {
            TestNumber = quickSin.TestNumber;
            Comment = quickSin.Comment;
            Intensity1 = quickSin.Intensity1;
            Intensity2 = quickSin.Intensity2;
            SignalOutput1 = quickSin.SignalOutput1;
            SignalOutput2 = quickSin.SignalOutput2;
            SentencesListList = quickSin.SentencesListList;
            TestType = testType;
	    }

        public bool IsEmpty
        {
            // Throws if SentencesListList is null; GetNumberOfLists returns 0 in that case.
            get { return SentencesListList.Count == 0; }
        }

        #region ICloneable Members

        public object Clone()
        {
            var obj = new QuickSINTestData
                {
                    TestNumber = this.TestNumber,
                    Intensity1 = this.Intensity1,
                    Intensity2 = this.Intensity2,
                    SignalOutput1 = this.SignalOutput1,
                    SignalOutput2 = this.SignalOutput2,
                    Comment = this.Comment,
                    SentencesListList = (VarList<SentenceList>)this.SentencesListList.Clone(),
                    TestType = this.TestType
                };

            return obj;
        }

        #endregion

        /// <summary>
        /// Drops TestType and gives a plain QuickSin with a cloned sentence list.
        /// </summary>
        public QuickSin ToExternalFormat()
        {
            var obj = new QuickSin
            {
                TestNumber = this.TestNumber,
                Intensity1 = this.Intensity1,
                Intensity2 = this.Intensity2,
                SignalOutput1 = this.SignalOutput1,
                SignalOutput2 = this.SignalOutput2,
                Comment = this.Comment,
                SentencesListList = (VarList<SentenceList>)this.SentencesListList.Clone(),
            };

            return obj;

        }

        /// <summary>
        /// Averages the scores of all lists; scores 5 and 8 give 6.5. A null or empty list throws
        /// before Average is reached.
        /// </summary>
        private double GetSNRLoss()
        {
            if (SentencesListList == null)
                throw new System.NullReferenceException("QuickSINTestData.GetSNRLoss says: SentencesListList is null!");
            if (SentencesListList.Count == 0)
                throw new System.FieldAccessException("QuickSINTestData.GetSNRLoss says: SentencesListList is empty!");

            var avg = SentencesListList.ToArray().Average(sentenceList => sentenceList.GetScore());

            return avg;
        }

        public int GetRoundedSNRLoss()
        {
            // Uses AwayFromZero, so 6.5 gives 7. GetSNRDescription and GetDefaultText call
            // Math.Round with its default to-even rounding, which gives 6. The two modes differ
            // only at .5 on an even integer, and since every band limit is odd, the chosen band is
            // the same.
            return (int)Math.Round(GetSNRLoss(), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Normal covers 3 and below, including negative values. Mild covers 4 to 7, moderate 8 to
        /// 15, and severe anything above 15.
        /// </summary>
        private static string GetDescriptionOf(int roundedSNRLoss)
        {
            if (roundedSNRLoss <= 3)
                return AudStringResources.NormalSNRLoss;
            if (roundedSNRLoss <= 7)
                return AudStringResources.MildSNRLoss;
            return roundedSNRLoss <= 15 ? AudStringResources.ModerateSNRLoss : AudStringResources.SevereSNRLoss;
        }

        public string GetSNRDescription()
        {
            var stringBuilder = new System.Text.StringBuilder();

            // Headphone, insert and external air outputs get the AC prefix, and bone outputs get
            // SF. Any other value throws before the loss is computed.
            switch (SignalOutput1)
            {
                case TSignalOutput.Right:
                case TSignalOutput.Left:
                case TSignalOutput.Both:
                case TSignalOutput.InsertRight:
                case TSignalOutput.InsertLeft:
                case TSignalOutput.InsertBoth:
                case TSignalOutput.ExtRight:
                case TSignalOutput.ExtLeft:
                case TSignalOutput.ExtBoth:
                case TSignalOutput.ExtInsertRight:
                case TSignalOutput.ExtInsertLeft:
                case TSignalOutput.ExtInsertBoth:
                    stringBuilder.Append(AudStringResources.AC);
                    break;
                case TSignalOutput.BoneRight:
                case TSignalOutput.BoneLeft:
                case TSignalOutput.BoneBoth:
                case TSignalOutput.BoneBothInSeries:
                    stringBuilder.Append(AudStringResources.SF);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("Bad SignalOutput1: " + SignalOutput1);
            }

            stringBuilder.Append(AudStringResources.SpaceHyphenSpace);

            // Result looks like prefix, separator, band. Rounding here is to-even, not the
            // AwayFromZero used by GetRoundedSNRLoss.
            var description = GetDescriptionOf((int)Math.Round(GetSNRLoss()));
            stringBuilder.Append(description);

            return stringBuilder.ToString();
        }

	    /// <summary>
	    /// Uses the same bands as GetDescriptionOf but returns the matching Text resources.
	    /// </summary>
	    public string GetDefaultText()
	    {
            int rounded = (int)Math.Round(GetSNRLoss());
            if (rounded <= 3)
                return AudStringResources.NormalSNRLossText;
            if (rounded <= 7)
                return AudStringResources.MildSNRLossText;
            return rounded <= 15 ? AudStringResources.ModerateSNRLossText : AudStringResources.SevereSNRLossText;
	    }

        public int GetNumberOfLists()
        {
            if (SentencesListList != null)
                return SentencesListList.Count;

            return 0;
        }

        public EarStates GetSide()
        {
            int earsCounter = 0;
            var isRight = MeasCondHelper.IsRight(SignalOutput1);
            if (isRight)
                earsCounter++;
            var isLeft = MeasCondHelper.IsLeft(SignalOutput1);
            if (isLeft)
                earsCounter++;
            var isBinaural = MeasCondHelper.IsBinaural(SignalOutput1);
            if (isBinaural)
                earsCounter++;

            // Exactly one of the three checks must hold for SignalOutput1. Zero or several matches
            // throw, and the message reports all three flags.
            if (earsCounter != 1)
                throw new System.FieldAccessException(String.Format("QuickSINData.GetSide says: Bad ear state. IsRight = {0}. IsLeft = {1}. IsBinaural = {2}.", isRight, isLeft, isBinaural));

            if (isRight)
                return EarStates.Right;
            if (isLeft)
                return EarStates.Left;
            return EarStates.Binaural;
        }

        /// <summary>
        /// Copies only outputs and intensities. TestNumber, Comment, TestType and the sentence
        /// lists keep their values.
        /// </summary>
        public void UpdateWith(IMeasurementSettings measSettings)
        {
            SignalOutput1 = measSettings.MeasCond.SignalOutput1;
            SignalOutput2 = measSettings.MeasCond.SignalOutput2;
            Intensity1 = measSettings.SpeechPoint.Intensity1;
            Intensity2 = measSettings.SpeechPoint.Intensity2;
        }

        /// <summary>
        /// After removal, renumbers from the end down to the deleted position so that TestNumber
        /// equals index plus one; entries before it keep their numbers. For example, deleting index
        /// 1 of four leaves three, and i=2 becomes 3 and i=1 becomes 2. Deleting the last entry
        /// renumbers nothing.
        /// </summary>
        public static void DeleteFrom(System.Collections.Generic.List<QuickSINTestData> list, int indexToBeDeleted)
        {
            list.RemoveAt(indexToBeDeleted);
            for (int i = list.Count - 1; i > -1; --i)
            {
                if (i < indexToBeDeleted)
                    break;

                list[i].TestNumber = i + 1;
            }
        }
    }
}
