/*
 * Defines two commands built on the shared CommandBase. One carries a measurement of any data type
 * for an aggregate; the other only sets the data origin. Both pass the transaction and aggregate
 * ids to the base, and their properties have private setters.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Immittance.DataStorage.Interface
{
  public sealed class DataUpdatedInDataStorageCommand<TID, TDATA> : IxbeVel.Immittance.Interface.CommandBase<TID>
  {
    /// <summary>
    /// When origin is left out it is DataOrigin.None, and the measurement is keyed by a DateTime
    /// that is passed separately from the date of measurement.
    /// </summary>
    public DataUpdatedInDataStorageCommand(TransactionId transactionId, TID aggregateId, DateTime measurementId,
      TDATA data, DateTime dateOfMeasurement, bool writeProtected, DataOrigin origin = DataOrigin.None) : base(transactionId, aggregateId)
    {
      MeasurementId = measurementId;
      Data = data;
      Origin = origin;
      DateOfMeasurement = dateOfMeasurement;
      WriteProtected = writeProtected;
    }

    public DateTime DateOfMeasurement { get; private set; }
    public DateTime MeasurementId { get; private set; }
    public TDATA Data { get; private set; }
    public DataOrigin Origin { get; private set; }
    public bool WriteProtected { get; private set; }
  }

  public class SetDataOriginCommand<T> : IxbeVel.Immittance.Interface.CommandBase<T>
  {
    public SetDataOriginCommand(TransactionId transactionId, T aggregateId, DataOrigin dataOrigin) : base(transactionId, aggregateId)
    {
      DataOrigin = dataOrigin;
    }
    public DataOrigin DataOrigin { get; private set; }
  }
}
