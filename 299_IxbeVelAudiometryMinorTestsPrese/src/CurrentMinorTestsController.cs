/*
 * Exposes the minor-tests data set of whichever model the base model controller currently has
 * selected, and publishes the base controller's identifier through the interface. Construction
 * only forwards the messenger, repository and logger to the base class.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using IxbeVel.Audiometry.MinorTestsPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;

namespace IxbeVel.Audiometry.MinorTestsPresentation
{
    [RegisterType(typeof(ICurrentMinorTestsController))]
    public class CurrentMinorTestsController : ModelController<MinorTestsId, IMinorTestReadModel>, ICurrentMinorTestsController
    {
        public CurrentMinorTestsController(IMessenger messenger, IMinorTestsRepository repository, ILogger logger) : base(messenger, repository, logger)
        {
        }

        public MinorTests CurrentMinorTests
        {
            // Yields null when nothing is selected; the Weber table view model checks for null
            // before reading Weber.
            get { return this.SelectedModel?.DataSet; }
        }

        /// <summary>
        /// The explicit interface member forwards to the base property, so both report the same
        /// identifier.
        /// </summary>
        Guid ICurrentMinorTestsController.ControllerId
        {
            get { return base.ControllerId; }
        }
    }
}
