/*
 * Exposes the selected Bekesy read model of the generic model controller through its own
 * interface. It is registered for injection as ICurrentBekesyController.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.BekesyModel.Interface;
using IxbeVel.Audiometry.BekesyPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;

namespace IxbeVel.Audiometry.BekesyPresentation
{
    [RegisterType(typeof(ICurrentBekesyController))]
    public class CurrentBekesyController : ModelController<BekesyId, IBekesyReadModel>, ICurrentBekesyController
    {
        public CurrentBekesyController(IMessenger messenger, IBekesyRepository repository, ILogger logger)
            : base(messenger, repository, logger)
        {
        }

        public IBekesyReadModel CurrentBekesyData => SelectedModel;

        /// <summary>
        /// Explicit interface implementation that forwards to the ControllerId inherited from the
        /// base controller.
        /// </summary>
        Guid ICurrentBekesyController.ControllerId => ControllerId;
    }
}
