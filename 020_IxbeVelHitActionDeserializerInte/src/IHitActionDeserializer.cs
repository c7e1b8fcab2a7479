/*
 * Declares a dependency that turns action data into a HitSession, and an abstract class that
 * implements it explicitly and returns null.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.RemHit.Hit200_2;

namespace IxbeVel.Hit.ActionDeserializer.Interface {
	public interface IHitActionDeserializer : IDependency {
		HitSession Deserialize(ISolnotiaActionData action);
	}

	[ExcludeFromCodeCoverage]
	internal abstract class IHitActionDeserializerContract : IHitActionDeserializer {
		/// <summary>
		/// Because this is an explicit implementation, Deserialize can only be called through an
		/// IHitActionDeserializer reference.
		/// </summary>
		HitSession IHitActionDeserializer.Deserialize(ISolnotiaActionData action) {
			return null;
		}
	}
}
