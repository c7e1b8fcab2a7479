/*
 * An immutable command reporting one updated data item of an aggregate: its measurement ID, data
 * set, measurement date and read-only flag.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace NorsaVel.DataStorage.Interface
{
    public sealed class DataUpdatedInDataStorageCommand<TModelId, TDataId, TDataItem> : CommandBase<TModelId> where TModelId : AggregateId
    {
        /// <summary>
        /// The transaction and aggregate IDs go to CommandBase, and the other four arguments are
        /// stored as given, without null or range checks.
        /// </summary>
        public DataUpdatedInDataStorageCommand(TransactionId transactionId, TModelId aggregateId, TDataId measurementId, TDataItem dataSet, DateTime dateOfMeasurement, bool readOnly)
            : base(transactionId, aggregateId)
        {
            MeasurementId = measurementId;
            DataSet = dataSet;
            DateOfMeasurement = dateOfMeasurement;
            ReadOnly = readOnly;
        }

        public DateTime DateOfMeasurement { get; private set; }
        public TDataId MeasurementId { get; private set; }
        public TDataItem DataSet { get; private set; }
        public bool ReadOnly { get; private set; }
    }
}
