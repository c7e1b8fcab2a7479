/*
 * Records a change to the criteria value of the SE configuration aggregate.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class SeOaeCriteriaUpdatedEvent : IEvent<SeConfigurationId>
    {
        public SeConfigurationId AggregateId { get; private set; }

        public double? SeOaeCriteria { get; private set; }

        /// <summary>
        /// Unlike SeOaeCriteriaCommand, this constructor takes a nullable double, so an event built
        /// here can hold null.
        /// </summary>
        public SeOaeCriteriaUpdatedEvent(SeConfigurationId configurationId, double? seOaeCriteria)
        {
            this.AggregateId = configurationId;
            this.SeOaeCriteria = seOaeCriteria;
        }
    }
}
