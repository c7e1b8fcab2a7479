/*
 * Carries the sentence material of a speech test: SpeechSentence names the material and word list
 * and holds one SpeechSentenceData per sentence, recording its text, presentation, identification
 * and unit scoring flags, and its score and total counts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
	[DataContract]
	public class SpeechSentence
	{
		[DataMember]
		public string MaterialName { get; protected set; }
		[DataMember]
		public string WordListName { get; protected set; }
		[DataMember]

		public IEnumerable<SpeechSentenceData> SentenseList { get; protected set; }

		public SpeechSentence()
		{
		}

		public SpeechSentence(string materialName, string wordListName, IEnumerable<SpeechSentenceData> sentenseList)
		{

			MaterialName = materialName;
			WordListName = wordListName;
			// The sequence is kept as passed, so null stays null and later changes to a caller's
			// list show through.
			SentenseList = sentenseList;
		}
	}

	[DataContract]
	public class SpeechSentenceData
	{
		/// <summary>
		/// Unlike SpeechSentence, these setters are public, so callers can update a sentence's
		/// state after construction.
		/// </summary>
		[DataMember]
		public bool HasBeenPresented { get; set; }
		[DataMember]
		public bool AreItemsIdentified { get; set; }
		[DataMember]
		public bool IsScoredAsUnit { get; set; }
		[DataMember]
		public string Sentence { get; set; }
		[DataMember]
		public int ScoreCount { get; set; }
		[DataMember]
		public int TotalCount { get; set; }

		public SpeechSentenceData()
		{
		}

		public SpeechSentenceData(bool hasBeenPresented, bool areItemsIdentified, bool isScoredAsUnit, string sentence, int scoreCount, int totalCount)
		{
			HasBeenPresented = hasBeenPresented;
			AreItemsIdentified = areItemsIdentified;
			IsScoredAsUnit = isScoredAsUnit;
			Sentence = sentence;
			ScoreCount = scoreCount;
			TotalCount = totalCount;
		}
	}

}
