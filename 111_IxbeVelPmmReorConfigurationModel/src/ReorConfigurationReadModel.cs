/*
 * Read model that turns Reor curve-color events into a nullable CurveColor and exposes it with its
 * id as the view-settings configuration. Only CurveColorChangedEvent changes state; Reset and the
 * general event handler do nothing.
 */
using System.Windows.Media;
using IxbeVel.Pmm.ReorConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReorConfigurationModel
{
    public class ReorConfigurationReadModel :
        IReorConfiguration,
        IConfiguration<ViewSettingsCategory>,
        IQueryModel<IEvent<ReorConfigurationId>>,
        IQueryModel<CurveColorChangedEvent<ReorConfigurationId>>
    {
        public ReorConfigurationId Id { get; private set; }

        public Color? CurveColor { get; private set; }

        public ReorConfigurationReadModel(ReorConfigurationId id)
        {
            Id = id;
        }

        public void Process(CurveColorChangedEvent<ReorConfigurationId> ev)
        {
            var curveColors = ev?.CurveColors;
            // A null event or a null color collection both leave CurveColor null, as with the
            // initial event the model pushes.
            CurveColor = curveColors?[Curves.Reor];
        }

        public void Reset()
        {
        }

        public void Process(IEvent<ReorConfigurationId> ev)
        {
        }
    }
}
