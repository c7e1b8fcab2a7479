/*
 * Exposes the MLD data set of the model currently selected through the ModelController base, and
 * is registered as ICurrentMldController. CurrentMld is null when no model is selected, so callers
 * must check for null.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.MldPresentation.Interface;
using IxbeVel.Audiometry.MldModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;

namespace IxbeVel.Audiometry.MldPresentation
{
    [RegisterType(typeof(ICurrentMldController))]
    public class CurrentMldController : ModelController<MldId, IMldReadModel>, ICurrentMldController
    {
        public Mld CurrentMld
        {
            get
            {
                return SelectedModel?.DataSet;
            }
        }

        public CurrentMldController(IMessenger messenger, IMldRepository repository, ILogger logger)
            : base(messenger, repository, logger) { }

        /// <summary>
        /// The explicit interface member forwards to the base class ControllerId, so both views of
        /// the controller report the same id.
        /// </summary>
        Guid ICurrentMldController.ControllerId { get { return base.ControllerId; } }
    }
}
