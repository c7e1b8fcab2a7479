/*
 * Identifies a QuickSin aggregate by a Guid, generating a fresh random one when none is supplied.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.QuickSinModel.Interface
{
	public class QuickSinId : AggregateId
	{
		public QuickSinId() 
			: this(Guid.NewGuid())
		{
		}

		public QuickSinId(Guid id)
			: base(id)
		{
		}

		public static QuickSinId CreateId()
		{
			return new QuickSinId(Guid.NewGuid());
		}
	}
}
