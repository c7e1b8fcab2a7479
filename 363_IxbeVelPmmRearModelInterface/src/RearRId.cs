/*
 * The right-ear identifier: every constructor passes Ear.Right to the base, and the parameterless
 * forms create a fresh Guid.
 */
using IxbeVel.Pmm.Interface;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RearModel.Interface
{
	[DataContract]
	public sealed class RearRId : ModelIdWithEarSide
	{
		public RearRId() : this(Guid.NewGuid()) { }

		public RearRId(Guid id) : base(id, Ear.Right) { }

		/// <summary>
		/// Does the same as the parameterless constructor.
		/// </summary>
		public static RearRId CreateId()
		{
			return new RearRId(Guid.NewGuid());
		}
	}
}
