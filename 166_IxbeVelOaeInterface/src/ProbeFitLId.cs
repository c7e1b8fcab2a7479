/*
 * AggregateId subtype whose parameterless constructor and CreateId both wrap a fresh
 * Guid.NewGuid().
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.Interface
{
	public class ProbeFitLId : AggregateId
	{
		public ProbeFitLId() : base(Guid.NewGuid()) { }
		public ProbeFitLId(Guid id) : base(id) { }
		public static ProbeFitLId CreateId() => new ProbeFitLId(Guid.NewGuid());
	}
}
