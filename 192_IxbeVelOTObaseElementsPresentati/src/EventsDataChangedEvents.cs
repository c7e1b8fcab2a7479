/*
 * Pairs a message carrying a controller Guid with a controller interface exposing the same kind of
 * Guid and its ElementData, letting receivers compare ids to find the matching controller.
 */
using System;
using NorsaVel.DataModel.Interface;
using IxbeVel.OTObaseElements.Model.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.OTObaseElements.Presentation.Interface
{
    public class CurrentElementsDataChangedEvent
    {
        /// <summary>
        /// Only the constructor assigns this; the private setter keeps it fixed afterwards.
        /// </summary>
        public Guid ControllerId { get; private set; }

        public CurrentElementsDataChangedEvent(Guid controllerId)
        {
            ControllerId = controllerId;
        }
    }

	public interface ICurrentElementDataController : IModelController<ElementId>, IGlobalSingletonDependency
	{
		Guid ControllerId { get; }

		ElementData ElementData { get; }
	}
}
