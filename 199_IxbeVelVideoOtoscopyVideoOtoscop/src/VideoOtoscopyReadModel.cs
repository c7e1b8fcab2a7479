/*
 * Read-side model of a video otoscopy test, keyed by a generic aggregate id, that exposes the
 * images of the loaded test.
 */
using System;
using System.Collections.Generic;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel
{
  public sealed class VideoOtoscopyReadModel<TId> : 
    ReadModel<TId, DateTime, VideoOtoscopyTest>,
    IVideoOtoscopyReadModel<TId>
    where TId : AggregateId
  {
    public VideoOtoscopyReadModel(TId modelId) : base(modelId) { }

    /// <summary>
    /// Returns null, not an empty sequence, while no data set is loaded, so callers must check
    /// before enumerating.
    /// </summary>
    public IEnumerable<VideoOtoscopyImage> Images => DataSet?.Images;
  }
}
