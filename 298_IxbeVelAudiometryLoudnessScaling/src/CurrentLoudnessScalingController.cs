/*
 * Exposes the test data of the currently selected loudness-scaling read model through the
 * controller interface it is registered under. The constructor only hands the messenger,
 * repository and logger to the ModelController base. Both interface members are implemented
 * explicitly and read the base state: ControllerId directly, and the data set of SelectedModel.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation
{
    [RegisterType(typeof(ICurrentLoudnessScalingController<>))]
    public class CurrentLoudnessScalingController<TModelId>
        : ModelController<TModelId, ILoudnessScalingReadModel<TModelId>>, ICurrentLoudnessScalingController<TModelId>, ISingletonInScopeDependency
        where TModelId : AggregateId
    {
        public CurrentLoudnessScalingController(IMessenger messenger,
            ILoudnessScalingRepository<TModelId> repository, ILogger logger)
            : base(messenger, repository, logger)
        {
        }

        Guid ICurrentLoudnessScalingController<TModelId>.ControllerId => ControllerId;
        /// <summary>
        /// Yields null when no model is selected, through the null-conditional operator, so callers
        /// must handle a missing test.
        /// </summary>
        LoudnessScalingTest ICurrentLoudnessScalingController<TModelId>.CurrentLoudnessScalingData
            => SelectedModel?.DataSet;
    }
}
