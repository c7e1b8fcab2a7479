/*
 * Exposes the element data of the model that the base ModelController holds as selected, keyed by
 * ElementId, and is registered as the ICurrentElementDataController. The view models subscribe to
 * change events through this controller and read ElementData when one arrives.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataModel;
using IxbeVel.OTObaseElements.Model.Interface;
using IxbeVel.OTObaseElements.Presentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.OTObaseElements.Presentation
{
    [RegisterType(typeof(ICurrentElementDataController))]
    public class CurrentElementDataController : ModelController<ElementId, IElementDataReadModel>, ICurrentElementDataController
    {
        public CurrentElementDataController(IMessenger messenger, IRepository repository, ILogger logger) :
            base(messenger, repository, logger)
        {
        }

        public ElementData ElementData
        {
            get
            {
                // Returns null instead of throwing when nothing is selected, so every caller must
                // null-check ElementData before reading a field of it.
                if (SelectedModel == null)
                {
                    return null;
                }
                return SelectedModel.DataSet;
            }
        }

        /// <summary>
        /// Explicit implementation that forwards the interface's ControllerId to the inherited one.
        /// </summary>
        Guid ICurrentElementDataController.ControllerId
        {
            get
            {
                return ControllerId;
            }
        }
    }
}
