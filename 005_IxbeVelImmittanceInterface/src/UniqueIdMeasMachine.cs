using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Immittance.Interface
{
  #region AggregateId

  /// <summary>
  /// A unique aggreatge id that only has one class instance at any given time
  /// </summary>
  public abstract class UniqueAggregateId<T> : AggregateId 
    where T : AggregateId,new()
  {
    /// <summary>
    /// Lazy&lt;T&gt; builds the instance once, on first read, thread-safely by default, so every
    /// caller in the process gets the same T and so the same Guid.
    /// </summary>
    public static T UniqueId
    {
      get { return _theId.Value; }
    }
    /// <summary>
    /// The unique Id.
    /// </summary>
    private static readonly Lazy<T> _theId 
      = new Lazy<T>(() => new T());

    /// <summary>
    /// Only way to create new instance is thru UniqueId property or subclass
    /// </summary>
    protected UniqueAggregateId(Guid guid) : base(guid)
    {
    }
  }
  #endregion

  #region Event
  /// <summary>
  /// Creates an event where the aggregate id is 
  /// always the same value for the given type
  /// </summary>
  public class UniqueIdEvent<T> : IEvent<T> where T : UniqueAggregateId<T>, new()
  {
    /// <summary>
    /// Each event reads the shared instance, so all events of one T report the same aggregate.
    /// </summary>
    public T AggregateId => UniqueAggregateId<T>.UniqueId;
   
  }
  #endregion

  #region Command
  /// <summary>
  /// Commands built from this base always target the single UniqueId instance, so callers never
  /// pass an aggregate id.
  /// </summary>
  public abstract class UniqueIdCommandBase<T> 
    : CommandBase<T> where T : UniqueAggregateId<T>, new()
  {
    /// <summary>
    /// Each parameterless construction starts a new TransactionId; pass one in to join an existing
    /// transaction.
    /// </summary>
    public UniqueIdCommandBase() : this(new TransactionId())
    {
    }

    public UniqueIdCommandBase(TransactionId transactionId) :
      base(transactionId, UniqueAggregateId<T>.UniqueId)
    {
    }
  }
  #endregion
}
