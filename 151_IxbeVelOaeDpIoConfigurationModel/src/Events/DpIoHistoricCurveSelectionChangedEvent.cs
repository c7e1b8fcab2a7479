/*
 * Announces that the historic curve selection changed, giving handlers the selection object they
 * query for each ear, curve index and time stamp to decide visibility and highlighting.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Events
{
  public class DpIoHistoricCurveSelectionChangedEvent: IEvent<DpIoConfigurationId>
  {
    public DpIoHistoricCurveSelectionChangedEvent(DpIoConfigurationId configurationId, IDpIoCurveSelection curveSelection)
    {
      AggregateId = configurationId;
      CurveSelection = curveSelection;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public IDpIoCurveSelection CurveSelection { get; private set; }
  }
}
