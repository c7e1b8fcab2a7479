/*
 * Carries a replacement set of severity bands to the single global configuration aggregate and
 * tags it with the transaction it belongs to. All three values are fixed at construction and can
 * only be read afterwards.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface.Commands
{
    public class SeverityOverlayConfigurationCommand : IDomainCommand<GlobalConfigurationId>
    {
        #region Properties
        public GlobalConfigurationId AggregateId { get; private set; }
        public TransactionId TransactionId { get; private set; }
        public ISeverityPoints Configuration { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// No argument is checked, so any of them can arrive as null.
        /// </summary>
        public SeverityOverlayConfigurationCommand(TransactionId transactionId, GlobalConfigurationId configurationId, ISeverityPoints configuration)
        {
            TransactionId = transactionId;
            AggregateId = configurationId;
            Configuration = configuration;
        }

        #endregion
    }
}
