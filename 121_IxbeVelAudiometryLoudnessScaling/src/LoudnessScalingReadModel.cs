/*
 * Read-side view of one loudness scaling test, keyed by a generic aggregate id and exposing the
 * test's measurements.
 */
using System;
using System.Collections.Generic;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.LoudnessScalingModel
{
	public class LoudnessScalingReadModel<TModelId> : ReadModel<TModelId, DateTime, LoudnessScalingTest>, ILoudnessScalingReadModel<TModelId>
		where TModelId : AggregateId
	{
		
		public LoudnessScalingReadModel(TModelId modelId) : base(modelId) { }


		/// <summary>
		/// Yields null, not an empty sequence, while DataSet is still null.
		/// </summary>
		public IEnumerable<LoudnessScalingMeasurement> Measurements => DataSet?.Measurements;

	}
}
