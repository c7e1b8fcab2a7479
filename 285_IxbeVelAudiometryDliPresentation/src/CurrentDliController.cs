/*
 * Exposes the DLI model selected in a ModelController keyed by DliId as the ICurrentDliController
 * service. The DLI table view models read CurrentDliData when they rebuild their rows.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.DliModel.Interface;
using IxbeVel.Audiometry.DliPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.DliPresentation
{
    [RegisterType(typeof(ICurrentDliController))]
    public class CurrentDliController : ModelController<DliId, IDliReadModel>, ICurrentDliController
    {
        public IDliReadModel CurrentDliData => SelectedModel;

        /// <summary>
        /// This explicit implementation forwards to the inherited ControllerId.
        /// </summary>
        Guid ICurrentDliController.ControllerId => ControllerId;

        public CurrentDliController(IMessenger messenger, IDliRepository repository, ILogger logger) : base(messenger, repository, logger)
        {
        }
    }
}
