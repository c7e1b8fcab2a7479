/*
 * The left-ear identifier: every constructor passes Ear.Left to the base, and the parameterless
 * forms create a fresh Guid.
 */
using IxbeVel.Pmm.Interface;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RearModel.Interface
{
	[DataContract]
	public sealed class RearLId : ModelIdWithEarSide
	{
		public RearLId() : this(Guid.NewGuid()) { }

		public RearLId(Guid Id) : base(Id, Ear.Left) { }

		/// <summary>
		/// Does the same as the parameterless constructor.
		/// </summary>
		public static RearLId CreateId()
		{
			return new RearLId(Guid.NewGuid());
		}
	}
}
