/*
 * Contract for a controller of LipRead models keyed by LipReadId, exposing its Guid identity and
 * the LipRead it currently holds.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.LipReadModel.Interface;
using System;

namespace IxbeVel.Audiometry.SentenceTestPresentation.Interface
{
	public interface ICurrentLipReadController : IModelController<LipReadId>, IGlobalSingletonDependency
	{
		Guid ControllerId { get; }
		LipRead CurrentAudiogram { get; }
	}
}
