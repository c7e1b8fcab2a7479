/*
 * Holds the conditions under which a speech test was measured as a data contract value: the
 * constructor sets every property once, and the protected setters keep them read-only to outside
 * callers. Reflect hands the base class six of the ten properties, and Immutable reports true.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorsaVel.Utilities;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
	[DataContract]
	public class MeasurementConditions : EquatableObject<MeasurementConditions>
	{
		[DataMember]
		public Ears TargetEar { get; protected set; }
		[DataMember]
		public Ears MaskedEar { get; protected set; }
		[DataMember]
		public Transducer Transducer { get; protected set; }
		[DataMember]
		public Aid Aid { get; protected set; }
		[DataMember]
		public double SignalNoiseRatio { get; protected set; }
		[DataMember]
		public SpeechTestType SpeechTestType { get; protected set; }
		[DataMember]
		public string Description { get; protected set; }
		[DataMember]
		public StimulusSource StimulusSource { get; protected set; }
		[DataMember]
		public int Index { get; protected set; }
		[DataMember]
		public string WordListName { get; protected set; }

		public MeasurementConditions()
		{
		}

		/// <summary>
		/// wordListName is optional and stays null when omitted; every other argument is stored
		/// exactly as given.
		/// </summary>
		public MeasurementConditions(
			int index,
			Ears targetEar,
			Ears maskedEar, 
			Transducer transducer,
			Aid aid,
			double signalNoiseRatio,
			SpeechTestType speechTestType,
			string description,
			StimulusSource stimulusSource,
			string wordListName = null)
		{
			Index = index;
			TargetEar = targetEar;
			MaskedEar = maskedEar;
			Transducer = transducer;
			Aid = aid;
			SignalNoiseRatio = signalNoiseRatio;
			SpeechTestType = speechTestType;
			Description = description;
			StimulusSource = stimulusSource;
			WordListName = wordListName;
		}


		protected override IEnumerable<object> Reflect()
		{
			// MaskedEar, Description, StimulusSource and WordListName are left out, so two
			// instances that differ only in those give the same list here.
			return new List<object> { TargetEar, Transducer, Aid, SignalNoiseRatio, SpeechTestType, Index };
		}

		protected override bool Immutable
		{
			get
			{
				return true;
			}
		}
	}
}
