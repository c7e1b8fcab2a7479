using System;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneModel.Interface
{
	/// <summary>
	/// Identifier for a recorded tone audiogram.
	/// </summary>
	[DataContract]
	public class ToneId : AggregateId
	{
		public ToneId()
			: this(Guid.NewGuid())
		{
		}

		public ToneId(Guid id) : base(id)
		{
		}
	}
}
