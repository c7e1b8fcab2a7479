using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Immittance.DataStorage.Interface
{
  /// <summary>
  /// Data storage for any measurements
  /// </summary>
  /// <typeparam name="TKey">Data significance: screening, diagnostics, etc.</typeparam>
  /// <typeparam name="TId">Type of the aggregate Id</typeparam>
  public interface IDataStorage<TKey, TId> : IGlobalSingletonDependency where TId : AggregateId
  {
    /// <summary>
    /// Returns all available significances (Diagnostics, Screening, Custom *Patient X*) for all 
    /// immittance sessions that are currently opened in the software. A dictionary of local persistent IDs that contain immittance and the session ID.
    /// </summary>
    System.Collections.Generic.IDictionary<TKey, TId> GetDescriptors();

    /// <summary>
    /// Returns a specific model Id or null if it's not found
    /// </summary>
    TId GetModelId(TKey dataSignificance);

    /// <summary>
    /// Checks if model exists with the specified Id
    /// </summary>
    /// <returns>True if the model is found in storage</returns>
    bool ContainsModel(TId modelId);

    /// <summary>
    /// Restores previously deleted model
    /// </summary>
    void Restore(TId modelId);


    /// <summary>
    /// Creates new immittance model
    /// </summary>
    /// <returns>True if new immittance was created</returns>
    bool CreateNew(TKey dataSignificance);

    /// <summary>
    /// Opens a model that was previously closed with close command
    /// </summary>
    bool Open(TId modelId);

    /// <summary>
    /// Clears data for the specified model Id
    /// </summary>
    /// <returns>End editing status</returns>
    EndEditingStatus Close(TId modelId);

    /// <summary>
    /// Removes model from the storage
    /// </summary>
    void Remove(TId modelId);
  }

  /// <summary>
  /// Data storage for any measurements
  /// </summary>
  /// <typeparam name="TId">Type of the aggregate Id</typeparam>
  public interface IDataStorage<TId> : NorsaVel.DataStorage.Interface.IDataStorage<TId, DateTime>, IGlobalSingletonDependency where TId : AggregateId
  {
    /// <summary>
    /// Removes model from the storage
    /// </summary>
    void Remove(TId modelId);

    /// <summary>
    /// Closes the immittance model with the specified Id
    /// </summary>
    /// <returns>End editing status</returns>
    EndEditingStatus CloseImmittance(TId modelId);
  }
}
