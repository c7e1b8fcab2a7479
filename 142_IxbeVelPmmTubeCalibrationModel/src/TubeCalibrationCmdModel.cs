/*
 * Builds the command model for a tube calibration aggregate by wiring the given event stream and
 * logger to a new read model created for the same id.
 */
using NorsaVel.DataModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.TubeCalibrationModel
{
   public sealed class TubeCalibrationCmdModel<TModelId> : CommandModel<TModelId, System.DateTime, ITubeCalibrationReadModel<TModelId>, TubeCalibrationTest>, ITubeCalibrationCmdModel<TModelId> where TModelId : AggregateId
   {
      /// <summary>
      /// Each instance creates its own read model, so command models never share one.
      /// </summary>
      public TubeCalibrationCmdModel(TModelId id
                                     , IEventStream<TModelId> stream
                                     , ILogger log)
                                     : base(id
                                            , new TubeCalibrationReadModel<TModelId>(id)
                                            , stream
                                            , log) { }
   }
}
