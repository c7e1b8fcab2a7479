using System.Collections.Generic;
using System.Runtime.Serialization;
using NorsaVel.Utilities;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.ToneModel.Interface.Measurements
{
	/// <summary>
	/// What a tone curve was measured under: the test ear, the transducer, the hearing aid (null
	/// when unaided) and the level measured.
	/// </summary>
	[DataContract]
	public class MeasurementConditions : EquatableObject<MeasurementConditions>
	{
		[DataMember]
		public Ears TargetEar { get; private set; }
		[DataMember]
		public Transducer Transducer { get; private set; }
		[DataMember]
		public Aid Aid { get; private set; }
		[DataMember]
		public LevelType LevelType { get; private set; }

		public Transducer.TransducerType TransducerType
		{
			get { return Transducer == null ? IxbeVel.Audiometry.Interface.Transducer.TransducerType.Unknown : Transducer.Type; }
		}

		public MeasurementConditions(Ears targetEar, Transducer transducer, Aid aid, LevelType levelType)
		{
			TargetEar = targetEar;
			Transducer = transducer;
			Aid = aid;
			LevelType = levelType;
		}

		protected override IEnumerable<object> Reflect()
		{
			return new List<object> { TargetEar, Transducer, Aid, LevelType };
		}

		protected override bool Immutable
		{
			get { return true; }
		}
	}
}
