/*
 * Shared base for the per-ear repositories. It fixes the generic model, read model and data types,
 * and supplies the two factory overrides that produce the concrete command and read models for a
 * given id. Subclasses only pick the id type and the storage interface type passed on as
 * dataStorageIfType.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingModel
{
	/// <summary>
	/// Base class for building loudness scaling command models
	/// </summary>
	public abstract class LoudnessScalingRepository<TModelId> : ModelRepository<TModelId, DateTime, ILoudnessScalingCmdModel<TModelId>, ILoudnessScalingReadModel<TModelId>, LoudnessScalingTest>, ILoudnessScalingRepository<TModelId>
		where TModelId : AggregateId, new()
	{
		protected LoudnessScalingRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TModelId>> eventStreamFactory, Type dataStorageIfType, IMessenger messenger, ILogger logger) : base(lazyResolver, eventStreamFactory, dataStorageIfType, messenger, logger)
		{
		}

		protected override ILoudnessScalingCmdModel<TModelId> CreateCommandModel(TModelId id, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger)
		{
			// The returned command model carries the read model its own constructor creates, which
			// is a separate object from any instance returned by CreateReadModel.
			return new LoudnessScalingCmdModel<TModelId>(id, stream, logger);
		}

		protected override ILoudnessScalingReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
		{
			// Standalone read model for the id, built with no stream or logger attached.
			return new LoudnessScalingReadModel<TModelId>(id);
		}
	}
}
