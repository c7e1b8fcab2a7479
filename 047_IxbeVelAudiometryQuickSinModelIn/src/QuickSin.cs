/*
 * Data-contract model of QuickSin results, where a QuickSin holds a sequence of QuickSinTest
 * records, each capturing one test's ear, transducer, SNR loss, presentation and masking levels,
 * sentence lists and test type. Values are set through constructors and exposed through public
 * getters with non-public setters, so objects are built whole by the caller or by a serializer
 * writing the private setters.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.QuickSinModel.Interface
{
	[DataContract]
	public class QuickSin
	{
		/// <summary>
		/// Stores the caller's sequence itself rather than a copy, so a lazy query passed in is
		/// re-run each time QuickSinTests is enumerated.
		/// </summary>
		public QuickSin (IEnumerable<QuickSinTest> quickSintests)
		{
			QuickSinTests = quickSintests;
		}

		[DataMember]
		public IEnumerable<QuickSinTest> QuickSinTests { get; private set; }
	}	

	[DataContract]
	public class QuickSinTest
	{
		public QuickSinTest (int testNumber, Ears targetEar, Transducer transducer, double snrLoss, Intensity intensity, Intensity maskingIntensity,
			bool usingSeparatedLists, string comment, SentenceListCollection sentenceList, QuickSinTestType testType)
		{
			TestNumber = testNumber;
			TargetEar = targetEar;
			Transducer = transducer;
			SnrLoss = snrLoss;
			Intensity = intensity;
			MaskingIntensity = maskingIntensity;
			UsingSeparatedLists = usingSeparatedLists;
			Comment = comment;
			SentenceList = sentenceList;
			TestType = testType;
		}

		[DataMember]
		public int TestNumber { get; private set; }

		[DataMember]
		public Ears TargetEar { get; private set; }

		[DataMember]
		public Transducer Transducer { get; private set; }

		[DataMember]
		public double SnrLoss { get; private set; }

		[DataMember]
		public Intensity Intensity { get; private set; }

		[DataMember]
		public Intensity MaskingIntensity { get; private set; }

		[DataMember]
		public bool UsingSeparatedLists { get; private set; }

		[DataMember]
		public string Comment { get; private set; }

		[DataMember]
		public SentenceListCollection SentenceList { get; private set; }

		[DataMember]
		public QuickSinTestType TestType { get; private set; }
	}

	public class SentenceList
	{
		public int ListId { get; private set; }

		/// <summary>
		/// Unlike ListId, this setter is protected, so a derived list type may replace the
		/// sentences after construction.
		/// </summary>
		public IEnumerable<SentenceData> SentenceData { get; protected set; }

		public SentenceList(int listId, IEnumerable<SentenceData> sentenceData)
		{
			ListId = listId;
			SentenceData = sentenceData;
		}
	}

	public class SentenceListCollection
	{
		public IEnumerable<SentenceList> SentenceList { get; private set; } 

		public SentenceListCollection(IEnumerable<SentenceList> sentenceList)
		{
			SentenceList = sentenceList;
		}
	}
}
