/*
 * Exposes the model currently selected through the inherited ModelController selection as
 * CurrentAblbTest. The graph view model reads it on every redraw.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.AblbModel.Interface;
using IxbeVel.Audiometry.AblbPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.AblbPresentation
{
    [RegisterType(typeof(ICurrentAblbController))]
    public class CurrentAblbController :
        ModelController<AblbId, IAblbReadModel>,
        ICurrentAblbController
    {
        public CurrentAblbController(IMessenger messenger, IAblbRepository repository, ILogger logger)
            : base(messenger, repository, logger)
        {
        }

        public IAblbReadModel CurrentAblbTest { get { return SelectedModel; } }

        /// <summary>
        /// This explicit interface member simply forwards the base class ControllerId.
        /// </summary>
        Guid ICurrentAblbController.ControllerId
        {
            get { return ControllerId; }
        }
    }
}
