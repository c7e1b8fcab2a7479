/*
 * Command-side model for one loudness scaling test aggregate, generic over its id type and
 * exposing the matching read model interface.
 */
using System;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingModel
{
	public class LoudnessScalingCmdModel<TModelId> : CommandModel<TModelId, DateTime, ILoudnessScalingReadModel<TModelId>, LoudnessScalingTest>, ILoudnessScalingCmdModel<TModelId>
		where TModelId : AggregateId
	{
		/// <summary>
		/// Each instance builds its own new read model for the same id rather than receiving one
		/// from the caller.
		/// </summary>
		public LoudnessScalingCmdModel(TModelId id, IEventStream<TModelId> stream, ILogger logger) : 
			base(id, new LoudnessScalingReadModel<TModelId>(id), stream, logger)
		{

		}
	}
}
