/*
 * Keeps the manual tymp result table current. It reuses the shared result-table base and gives it
 * a helper built from both the screening and the manual view options. It also adds one
 * subscription, which refreshes the table when a manual view-option update changes the pressure
 * unit.
 */
using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using System.Linq;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    [RegisterType(typeof(IManualTympResultTableUpdater))]
    public sealed class ManualTympResultTableUpdater : TympResultTableUpdaterBase, IManualTympResultTableUpdater
    {
        /// <summary>
        /// Both view-option objects are fetched from the settings repository and cast while the
        /// constructor runs, so a stored settings object of another type makes construction throw
        /// InvalidCastException.
        /// </summary>
        public ManualTympResultTableUpdater(IGUIMessenger messenger, ITympController tympController, ISettingsRepository settingsRepo)
            : base(messenger, tympController, settingsRepo,
                       new ManualTympViewOptionsHelper((ITympScreeningViewOptions)settingsRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId),
                                                       (IManualTympViewOptions)settingsRepo.GetSettings(ManualTympViewOptionsModelId.UniqueId))) { }

        protected override void SetupMessenger(IGUIMessenger messenger)
        {
            // The manual-options handler is registered before the base subscriptions are set up;
            // leaving out the base call would drop whatever the base registers.
            messenger.Register<ManualTympViewOptionsUpdatedEvent>(this, HandleEvent);
            base.SetupMessenger(messenger);
        }

        private void HandleEvent(ManualTympViewOptionsUpdatedEvent ev)
        {
            // Only a pressure-unit change refreshes the table. Other ids in the same update are
            // ignored unless the pressure unit is also listed.
            if (ev.UpdatedIds.Contains(ManualTympViewOptionId.PressureUnit))
            {
                UpdateResultTable();
            }
        }
    }
}
