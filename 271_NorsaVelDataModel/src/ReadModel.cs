/*
 * Base read model for one aggregate, holding the latest data set and edit flags, which change only
 * through processed events. Data events overwrite the data fields, edit-state events apply only
 * when their aggregate id matches, and Reset clears every field except ModelId.
 */
using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace NorsaVel.DataModel
{
	public abstract class ReadModel<TModelId, TDataId, TIDataItem> : IReadModel<TModelId, TDataId, TIDataItem>
		where TModelId : AggregateId
		where TIDataItem : class
	{
		public ReadModel(TModelId modelId)
		{
			ModelId = modelId;
			DateOfMeasurement = default(DateTime);
		}

		public TIDataItem DataSet { get; protected set; }

		public DateTime DateOfMeasurement { get; protected set; }

		public TDataId Id { get; private set; }

		public bool IsOpenForEdit { get; private set; }

		public bool IsReadOnly { get; private set; }

		public TModelId ModelId { get; private set; }

		public virtual void Process(DataModelUpdatedEvent<TModelId, TDataId, TIDataItem> ev)
		{
			DataSet = ev.DataSet;
			DateOfMeasurement = ev.DateOfMeasurement;
			IsReadOnly = ev.IsReadOnly;
			Id = ev.DataId;
		}

		public virtual void Process(OpenForEditUpdatedEvent<TModelId> ev)
		{
			// Events for other aggregates are ignored, so a broadcast edit-state change cannot
			// flip this model's flag.
			if (ev.AggregateId == ModelId)
			{
				IsOpenForEdit = ev.IsOpenForEdit;
			}
		}

		public virtual void Process(IEvent<TModelId> ev)
		{
			// Content-change notices are accepted and ignored; any other event type without its
			// own overload throws NotImplementedException.
			if (ev is ModelContentChangedEvent<TModelId>)
			{
				return;
			}
			throw new NotImplementedException();
		}

		public void Reset()
		{
			DataSet = null;
			DateOfMeasurement = default (DateTime);
			Id = default(TDataId);
			IsReadOnly = false;
			IsOpenForEdit = false;
		}
	}
}
