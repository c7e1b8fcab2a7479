/*
 * Registers this class as the ITympScreeningResultTableUpdater implementation; all of its
 * behaviour comes from TympResultTableUpdaterBase. The constructor takes the tymp screening view
 * options from the settings repository by unique id and passes them to the base.
 */
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    [RegisterType(typeof(ITympScreeningResultTableUpdater))]
    public sealed class TympScreeningResultTableUpdater : TympResultTableUpdaterBase, ITympScreeningResultTableUpdater
    {
        public TympScreeningResultTableUpdater(IGUIMessenger messenger,
                                                 ITympController tympController,
                                                 ISettingsRepository settingsRepo
            ) :
            base(messenger, tympController, settingsRepo,
            (ITympScreeningViewOptions)settingsRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId))
        {
        }
    }
}
