/*
 * Event carrying a data item, its identifier, measurement date and read-only flag for one model
 * aggregate; IReadModel with a data item type accepts it as a query model.
 */
namespace NorsaVel.DataModel.Interface
{
	using System;
	using System.Runtime.Serialization;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling; 


	[DataContract]
	public sealed class DataModelUpdatedEvent<TModelId , TDataId, TDataItem>
		: EventBase<TModelId> 
		where TModelId : AggregateId
	{
		public DataModelUpdatedEvent(TModelId aggregateId
			, TDataId measurementId
			, TDataItem data
			, DateTime dateOfMeasurement
			, bool isReadOnly
			)
			: base(aggregateId)
		{
			// The measurementId argument is stored as DataId and data as DataSet, so constructor
			// and property names differ.
			DataId = measurementId;
			DateOfMeasurement = dateOfMeasurement;
			DataSet = data;
			IsReadOnly = isReadOnly;
		}

		[DataMember]
		public DateTime DateOfMeasurement { get; private set;}
		
		[DataMember]
		public TDataId DataId {get; private set; }

		[DataMember]
		public TDataItem DataSet { get; private set; }
		
		[DataMember]
		public bool IsReadOnly { get; private set; }
	}
}
