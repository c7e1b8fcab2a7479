/*
 * Event carrying a model id together with a controller Guid, so selection changes from several
 * controllers can be told apart.
 */
namespace NorsaVel.DataModel.Interface
{
	using System;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling; 

	public class SelectedModelChangedEvent<TModelId>
		: EventBase<TModelId> 
		where TModelId : AggregateId
	{
		public SelectedModelChangedEvent(Guid controllerId, TModelId modelId)
			: base(modelId)
		{
			ControllerId = controllerId;
		}

		public Guid ControllerId { get; private set; }
	}
}
