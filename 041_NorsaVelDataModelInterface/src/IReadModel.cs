namespace NorsaVel.DataModel.Interface
{
	using System;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	/// <summary>
	/// Represents generic functionality that a readmodel instance supports; providing information on Model (the thing represented by the ReadModel)
	/// </summary>
	/// <typeparam name="TModelId">The type of the model identifier.</typeparam>
	/// <typeparam name="TDataId">The type of the data identifier.</typeparam>
	public interface IReadModel<TModelId, TDataId>
		: IQueryModel<IEvent<TModelId>>
		, IQueryModel<OpenForEditUpdatedEvent<TModelId>>
		where TModelId : AggregateId
	{
		TModelId ModelId { get; }

		/// <summary>
		/// This follows the most recent OpenForEditUpdatedEvent the read model has handled.
		/// </summary>
		bool IsOpenForEdit { get; }

		/// <summary>
		/// Read-only comes from the data itself (DataModelUpdatedEvent.IsReadOnly), and it is
		/// separate from the edit state.
		/// </summary>
		bool IsReadOnly { get; }

		/// <summary>
		/// This is the data id, not the model id, so it is the key used in the repository
		/// descriptors.
		/// </summary>
		TDataId Id { get; }

		DateTime DateOfMeasurement { get; }
	}

	/// <summary>
	/// Represents generic functionality that a readmodel instance supports with
	///  a generically typed item that is the result of a query.
	/// </summary>
	/// <typeparam name="TModelId">The type of the model identifier.</typeparam>
	/// <typeparam name="TDataId">The type of the data identifier.</typeparam>
	/// <typeparam name="TIDataItem">The type of the data item.</typeparam>
	public interface IReadModel<TModelId, TDataId, TIDataItem>
		: IReadModel<TModelId, TDataId>
		, IQueryModel<DataModelUpdatedEvent<TModelId, TDataId, TIDataItem>>
		where TModelId : AggregateId
	{
		/// <summary>
		/// Gets the data set.
		/// </summary>
		/// <value>
		/// The data set.
		/// </value>
		TIDataItem DataSet { get; }
	}
}
