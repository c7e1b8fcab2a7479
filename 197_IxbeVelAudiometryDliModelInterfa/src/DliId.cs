/*
 * Identifies an aggregate by a Guid, which is handed to the AggregateId base.
 */
namespace IxbeVel.Audiometry.DliModel.Interface {
  using System;
  using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
  
  public class DliId : AggregateId {
    #region Construction & Destruction
    public DliId() : this(Guid.NewGuid()) {
    }
    public DliId(Guid id) : base(id) {
    }
    #endregion

    #region Methods
    /// <summary>
    /// Behaves like the parameterless constructor, so each call mints a fresh random Guid.
    /// </summary>
    public static DliId CreateId() {
      return new DliId();
    }
    #endregion
  }
}
