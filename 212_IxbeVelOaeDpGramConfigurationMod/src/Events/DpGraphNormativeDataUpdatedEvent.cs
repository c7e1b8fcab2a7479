/*
 * Records that the normative data of the DP-gram configuration was replaced, carrying the new data
 * object.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// Event describing NormativeData updation
    /// </summary>
    public class DpGraphNormativeDataUpdatedEvent : IEvent<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }
        /// <summary>
        /// The whole object with its name and norm areas is carried; handlers receive the same
        /// reference that was passed in.
        /// </summary>
        public NormativeData NormativeData { get; private set; }

        public DpGraphNormativeDataUpdatedEvent(DpGramConfigurationId configurationId, NormativeData normativeData)
        {
            this.AggregateId = configurationId;
            this.NormativeData = normativeData;
        }
    }
}
