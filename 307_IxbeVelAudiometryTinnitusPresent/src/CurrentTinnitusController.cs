/*
 * Exposes the data set of the tinnitus currently selected in a generic model controller, which it
 * specializes with the tinnitus id and read-model types. Selection, messaging and logging are all
 * handled by the base class; this class only reads the selected model.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using IxbeVel.Audiometry.TinnitusPresentation.Interface;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.TinnitusPresentation
{
    /// <summary>
    /// Holds CurrentTinnitus. Supports sending ControlEvents to set the CurrentTinnitus
    /// </summary>
    [RegisterType(typeof(ICurrentTinnitusController))]
    public class CurrentTinnitusController : ModelController<TinnitusId, ITinnitusReadModel>,
        ICurrentTinnitusController
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CurrentTinnitusController(IMessenger messenger, ITinnitusRepository repository, ILogger logger)
            : base(messenger, repository, logger)
        {
        }

        /// <summary>
        /// Get the tinnitus for this controller
        /// </summary>
        public Tinnitus CurrentAudiogram
        {
            get
            {
                // Returns null until a model has been selected, so callers must handle having no
                // selection.
                if (SelectedModel == null)
                    return null;

                return SelectedModel.DataSet;
            }
        }

        /// <summary>
        /// Explicit interface member that forwards to the base controller's id.
        /// </summary>
        Guid ICurrentTinnitusController.ControllerId
        {
            get { return this.ControllerId; }
        }
    }
}
