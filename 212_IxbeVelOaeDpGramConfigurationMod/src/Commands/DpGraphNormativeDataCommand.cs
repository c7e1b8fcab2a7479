/*
 * Carries a request to replace the normative data shown on the DP-gram, together with the target
 * configuration aggregate and the transaction it belongs to.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// Describes data required to update NormativeData
    /// </summary>
    public class DpGraphNormativeDataCommand : IDomainCommand<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }
        public TransactionId TransactionId { get; private set; }
        /// <summary>
        /// Holds a name and a list of norm areas, each area having two levels and a list of
        /// frequency and level points; the object is stored as given, not copied.
        /// </summary>
        public NormativeData NormativeData { get; private set; }

        public DpGraphNormativeDataCommand(TransactionId transactionId, DpGramConfigurationId configurationId, NormativeData normativeData)
        {
            this.TransactionId = transactionId;
            this.AggregateId = configurationId;
            this.NormativeData = normativeData;
        }
    }

}
