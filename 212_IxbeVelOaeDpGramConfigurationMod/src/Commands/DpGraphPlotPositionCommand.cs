/*
 * Carries a request to change the plot position of the DP-gram, addressed to the configuration
 * aggregate within a transaction.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// Describes data required to update PlotPosition
    /// </summary>
    public class DpGraphPlotPositionCommand : IDomainCommand<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }
        public TransactionId TransactionId { get; private set; }
        /// <summary>
        /// Alias members share values, for example Dp equals DP and GeoMean equals GM, so commands
        /// built with either name hold the same value.
        /// </summary>
        public DpPlotPosition DpPlotPosition { get; private set; }

        public DpGraphPlotPositionCommand(TransactionId transactionId, DpGramConfigurationId configurationId, DpPlotPosition dpPlotPosition)
        {
            this.TransactionId = transactionId;
            this.AggregateId =configurationId;
            this.DpPlotPosition = dpPlotPosition;
        }
    }
}
