/*
 * Tracks the selected video otoscopy read model for one aggregate id type and exposes its test
 * data. It is registered for dependency injection under the open generic ICurrentVOController
 * interface, and it passes the messenger, repository and logger straight to the ModelController
 * base.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.Interface;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel
{
    [RegisterType(typeof(ICurrentVOController<>))]
    public class CurrentVOController<TModelId> : ModelController<TModelId, IVideoOtoscopyReadModel<TModelId>>, ICurrentVOController<TModelId> where TModelId : AggregateId
    {
        public CurrentVOController(IMessenger messenger, IVideoOtoscopyRepository<TModelId> repository, ILogger logger)
            :
            base(messenger, repository, logger)
        {
        }

        public VideoOtoscopyTest CurrentVideoOtoscopyData
        {
            get
            {
                // This is null while no model is selected.
                return SelectedModel?.DataSet;
            }
        }

        /// <summary>
        /// The explicit interface member returns the base controller's id, so both views of the
        /// object report the same id.
        /// </summary>
        Guid ICurrentVOController<TModelId>.ControllerId
        {
            get
            {
                return base.ControllerId;
            }
        }
    }

}
