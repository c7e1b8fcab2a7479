using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.Common;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.DpModel.Common
{
	// ------------------------------------------------
	/// <summary>
	/// Command model repository: Dry Port
	///
	/// 
	/// Responsibilities
	/// - When new request for a aggregate type and id combo
	///   - Is it a Command or a Read model
	///   - Returns that model
	/// </summary>
	// ------------------------------------------------
	public class DpRepository<T> 
		: ModelRepository<
			T, DateTime,
			IDpCmdModel<T>, IDpReadModel<T>,
			Dp<T>
		>
		, IDpRepository<T>
		where T : AggregateId, new()
	{
		public DpRepository (
			ILazyResolve lazyResolver,
			IObjectFactory<IEventStream<T>> streamFactory,
			Type dataStorageIfType,
			IMessenger messenger,
			ILogger log
		)
			: base (
				lazyResolver,
				streamFactory,
				dataStorageIfType,
				messenger,
				log
				)
		{}

		protected override IDpCmdModel<T>
		CreateCommandModel (
			T id,
			IEventStream<T> stream,
			IMessenger messenger,
			ILogger logger
		)
		{
			// The open generic version takes the storage interface type as an argument, so the
			// caller picks the store. The messenger is dropped as in the closed repositories.
			return new DpModel<T> (id, stream, logger: logger);
		}

		protected override IDpReadModel<T>
		CreateReadModel (
			T id
			, ILogger logger
		)
		{
			// The read model depends only on the id; the logger parameter is ignored.
			return new DpReadModel<T> (id);
		}
	} // class
} // ns
