/*
 * Pairs an AggregateId-derived Id with a session start time, both set only by the constructor.
 * Reflect passes both values to the EquatableObject base, Id first, and Immutable reports true.
 */
using System;
using System.Collections.Generic;
using NorsaVel.Utilities;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.Interface
{
	public class Descriptor<T> : EquatableObject<Descriptor<T>> where T : AggregateId
	{
		public T             Id               { get; private set; }
		public DateTime      SessionStartTime { get; private set; }

		public Descriptor(T id, DateTime sessionStartTime)
		{
			Id = id;
			SessionStartTime = sessionStartTime;
		}

		protected override IEnumerable<Object> Reflect()
		{
			return new List<Object> {Id, SessionStartTime};
		}

		protected override bool Immutable { get { return true; } }
	}
}
