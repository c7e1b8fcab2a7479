/*
 * Identifies a speech aggregate by a Guid: the parameterless constructor and CreateId both draw a
 * new one.
 */
using System;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
	[DataContract]
	public class SpeechId : AggregateId
	{
		public SpeechId()
			: this(Guid.NewGuid())
		{
		}

		public SpeechId(Guid id): base(id)
		{
		}

		public static SpeechId CreateId()
		{
			return new SpeechId(Guid.NewGuid());
		}
	}
}
