/*
 * Contract for a controller of QuickSin models keyed by QuickSinId, exposing its Guid identity and
 * the QuickSin it currently holds.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using System;

namespace IxbeVel.Audiometry.SentenceTestPresentation.Interface
{
	public interface ICurrentQuickSinController : IModelController<QuickSinId>, IGlobalSingletonDependency
	{
		Guid ControllerId { get; }
		QuickSin CurrentAudiogram { get; }
	}
}
