using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.ManualTymp
{
    /// <summary>
    /// Read model of the manual tymp view options (the manual tymp screen and the menu): binaural
    /// view and curve presentation, each kept until an update names it.
    /// </summary>
    public sealed class ManualTympViewOptionsQueryModel : IQueryModel<ManualTympViewOptionsUpdatedEvent>, IQueryModel<IEvent<SettingsModelId>>, IManualTympViewOptions, IExpectsSettingsProvider
    {
        public bool UseBinauralView { get; private set; }
        public TympCurvePresentation TympCurvePresentation { get; private set; }
        public bool InitializedFromProvider { get; private set; }

        public void Process(ManualTympViewOptionsUpdatedEvent ev)
        {
            UseBinauralView = ev.GetUseBinauralView() ?? UseBinauralView;
            TympCurvePresentation = ev.GetTympCurvePresentation() ?? TympCurvePresentation;
            InitializedFromProvider = true;
        }

        public void Process(IEvent<SettingsModelId> ev)
        {
        }

        public void Reset()
        {
            throw new NotImplementedException("ManualTympViewOptionsQueryModel.Reset()");
        }
    }
}
