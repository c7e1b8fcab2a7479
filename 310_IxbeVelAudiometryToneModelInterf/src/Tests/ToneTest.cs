using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using TransducerType = IxbeVel.Audiometry.Interface.Transducer.TransducerType;

namespace IxbeVel.Audiometry.ToneModel.Interface.Tests
{
	/// <summary>
	/// One curve of the audiogram: its measurement conditions and its points.
	/// </summary>
	[DataContract]
	public class ToneTest
	{
		private readonly List<TonePoint> _points;

		[DataMember]
		public MeasurementConditions Conditions { get; private set; }

		[DataMember]
		public IEnumerable<TonePoint> Points { get { return _points; } }

		[DataMember]
		public TransducerType TransducerType { get; private set; }

		public ToneTest(MeasurementConditions conditions, IEnumerable<TonePoint> points)
			: this(conditions, points, conditions == null ? TransducerType.Unknown : conditions.TransducerType)
		{
		}

		public ToneTest(MeasurementConditions conditions, IEnumerable<TonePoint> points, TransducerType transducerType)
		{
			Conditions = conditions;
			// The points are copied, so later changes to the caller's collection do not show here.
			_points = points == null ? new List<TonePoint>() : new List<TonePoint>(points);
			TransducerType = transducerType;
		}

		/// <summary>
		/// An empty test, filled point by point through AddPoint.
		/// </summary>
		public ToneTest(TransducerType transducerType, MeasurementConditions conditions)
			: this(conditions, null, transducerType)
		{
		}

		public void AddPoint(TonePoint point)
		{
			_points.Add(point);
		}
	}
}
