/*
 * AggregateId subtype whose parameterless constructor and CreateNew both wrap a fresh
 * Guid.NewGuid().
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.Interface
{
	public class ProbeFitRId : AggregateId
	{
		public ProbeFitRId() : base(Guid.NewGuid()) { }
		public ProbeFitRId(Guid id) : base(id) { }
		public static ProbeFitRId CreateNew() => new ProbeFitRId(Guid.NewGuid());
	}
}
