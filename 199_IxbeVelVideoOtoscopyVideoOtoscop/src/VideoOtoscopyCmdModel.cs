/*
 * Command-side model for a video otoscopy test aggregate, generic over the aggregate id type. It
 * adds no behaviour of its own and only wires its base class with a matching read model.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel
{
  public sealed class VideoOtoscopyCmdModel<TModelId> :
    CommandModel<TModelId, DateTime, IVideoOtoscopyReadModel<TModelId>, VideoOtoscopyTest>,
    IVideoOtoscopyCmdModel<TModelId>
    where TModelId : AggregateId
  {
    /// <summary>
    /// A new read model is created here for the same id, so the command model and its read model
    /// always share one identifier.
    /// </summary>
    public VideoOtoscopyCmdModel(TModelId id, IEventStream<TModelId> eventStream, ILogger logger)
      : base(id, new VideoOtoscopyReadModel<TModelId>(id), eventStream, logger)
    {
    }
  }
}
