/*
 * Carries the overlay flags to the DpIo configuration aggregate, tagged with its transaction id.
 * The flags cover normative data, noise floor, one and two standard deviation bands, internal
 * noise level and historic data.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands
{
  public class DpIoOverlayCommand: IDomainCommand<DpIoConfigurationId>
  {
    public DpIoOverlayCommand(TransactionId transactionId, DpIoConfigurationId configurationId, IDpIoOverlayConfiguration overlayConfiguration)
    {
      TransactionId = transactionId;
      AggregateId = configurationId;
      OverlayConfiguration = overlayConfiguration;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public TransactionId TransactionId { get; private set; }
    public IDpIoOverlayConfiguration OverlayConfiguration { get; private set; }
  }
}
