/*
 * Provides the tymp screening graph updater, registered as ITympScreeningTympGraphUpdater. All
 * graph behavior comes from the base class, which receives the screening view options read from
 * the settings repository together with the controller, messenger and logger.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    [RegisterType(typeof(ITympScreeningTympGraphUpdater))]
    public sealed class TympScreeningTympGraphUpdater : TympGraphUpdaterBase, ITympScreeningTympGraphUpdater
    {
        private IGUIMessenger _messenger;

        /// <summary>
        /// The settings object is cast to ITympScreeningViewOptions, so a stored object of another
        /// type makes construction throw InvalidCastException.
        /// </summary>
        public TympScreeningTympGraphUpdater(ISettingsRepository settingsRepo, ITympController tympController, IGUIMessenger messenger, ILogger logger) :
            base(settingsRepo, (ITympScreeningViewOptions)settingsRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId), tympController, messenger, logger)
        {
            _messenger = messenger;
        }
    }
}
