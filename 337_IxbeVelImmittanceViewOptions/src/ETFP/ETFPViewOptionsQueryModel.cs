/*
 * Keeps the ETFP pressure scale from update events. Until an event lists PressureScale among its
 * updated ids, the scale stays at its enum default. Any update event, even one about other
 * options, marks the model initialized from the provider.
 */
using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.ETFP;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.ETFP
{
    /// <summary>
    /// Read model of the ETFP view options (the ETFP screen): the pressure scale, kept until an
    /// update names it.
    /// </summary>
    public sealed class ETFPViewOptionsQueryModel : IQueryModel<ETFPViewOptionsUpdatedEvent>, IQueryModel<IEvent<SettingsModelId>>, IETFPViewOptions, IExpectsSettingsProvider
    {
        public ETFPPressureScale PressureScale { get; private set; }
        public bool InitializedFromProvider { get; private set; }

        public void Process(ETFPViewOptionsUpdatedEvent ev)
        {
            // Without this check every update would assign the scale, even one that does not name
            // it.
            if (ev.UpdatedIds.Contains(ETFPViewOptionId.PressureScale))
            {
                PressureScale = ev.GetPressureScale();
            }

            InitializedFromProvider = true;
        }

        public void Process(IEvent<SettingsModelId> ev)
        {
        }

        public void Reset()
        {
            throw new NotImplementedException("ETFPViewOptionsQueryModel.Reset()");
        }
    }
}
