/*
 * Declares placeholder domain types: an empty class, a Guid-based aggregate id and an event keyed
 * by that id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Interface
{
    #region Dummy BuildingBlocks

    public class DummyClasses
    {
    }

    public class SettingsModelId : AggregateId
    {
        public SettingsModelId(System.Guid id) : base(id)
        {
        }
    }

    public class DummyResetEvent : EventBase<SettingsModelId>
    {
        /// <summary>
        /// Every instance gets a fresh random aggregate id.
        /// </summary>
        public DummyResetEvent() : base(new SettingsModelId(System.Guid.NewGuid()))
        {
            
        }
    }

    #endregion
}
