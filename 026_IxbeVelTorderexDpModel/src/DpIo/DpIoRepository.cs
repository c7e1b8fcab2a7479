/*
 * Supplies repositories for the DpIoLId and DpIoRId aggregate ids, differing from each other only
 * in the id type they close over. Each is registered under ICommandModelRepository for its id and
 * under the open IDpRepository<> interface. The constructor passes the base the Type of the
 * matching IDpIoDataStorage interface along with the lazy resolver, stream factory, messenger and
 * logger. The two overrides give the base a DpModel built on an event stream and a DpReadModel for
 * a given id.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Oae.DpModel.Common;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.Common;
using IxbeVel.Oae.DpModel.Interface.DpIo;
using IxbeVel.Oae.DrariTor.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.DpModel.DpIo
{
	// --------------------------------------------------------------
	/// <summary>
	/// Repository: Dry Port Input Output for loading and unloading
	/// </summary>
	// --------------------------------------------------------------
	[RegisterType (
		typeof (ICommandModelRepository<DpIoLId>)
	)]
	[RegisterType (
		typeof (IDpRepository<>)
	)]
	public class DpIoRepositoryL
		: ModelRepository<
			DpIoLId, DateTime,
			IDpCmdModel<DpIoLId>, IDpReadModel<DpIoLId>,
			Dp<DpIoLId>
		>
		, IDpRepository<DpIoLId>
	{
		/// <summary>
		/// Storage is named by the closed type IDpIoDataStorage&lt;DpIoLId&gt;, binding this
		/// repository to DpIo storage for L ids.
		/// </summary>
		public DpIoRepositoryL (
			ILazyResolve lazyResolver,
			IObjectFactory<IEventStream<DpIoLId>> streamFactory,
			IMessenger messenger,
			ILogger log
		)
			: base (
				lazyResolver,
				streamFactory,
				typeof (IDpIoDataStorage<DpIoLId>),
				messenger,
				log
				)
		{}

		protected override IDpCmdModel<DpIoLId>
		CreateCommandModel (
			DpIoLId id,
			IEventStream<DpIoLId> stream,
			IMessenger messenger,
			ILogger logger
		)
		{
			// Only the id, stream and logger go into DpModel; the messenger parameter is not
			// forwarded.
			return new DpModel<DpIoLId> (id, stream, logger);
		}

		protected override IDpReadModel<DpIoLId>
		CreateReadModel (
			DpIoLId id
			, ILogger logger
		)
		{
			// A new read model is created per call and holds nothing but the id.
			return new DpReadModel<DpIoLId> (id);
		}
	} // class

	// --------------------------------------------------------------
	/// <summary>
	/// Repository: Dry Port Input Output for loading and unloading
	/// </summary>
	// --------------------------------------------------------------
	[RegisterType (
		typeof (ICommandModelRepository<DpIoRId>)
	)]
	[RegisterType (
		typeof (IDpRepository<>)
	)]
	public class DpIoRepositoryR
		: ModelRepository<
			DpIoRId, DateTime,
			IDpCmdModel<DpIoRId>, IDpReadModel<DpIoRId>,
			Dp<DpIoRId>
		>
		, IDpRepository<DpIoRId>
	{
		/// <summary>
		/// Mirrors the L repository, with DpIoRId in place of DpIoLId throughout, including the
		/// storage interface type.
		/// </summary>
		public DpIoRepositoryR (
			ILazyResolve lazyResolver,
			IObjectFactory<IEventStream<DpIoRId>> streamFactory,
			IMessenger messenger,
			ILogger log
		)
			: base (
				lazyResolver,
				streamFactory,
				typeof (IDpIoDataStorage<DpIoRId>),
				messenger,
				log
				)
		{}

		protected override IDpCmdModel<DpIoRId>
		CreateCommandModel (
			DpIoRId id,
			IEventStream<DpIoRId> stream,
			IMessenger messenger,
			ILogger logger
		)
		{
			// The command model is built from the id, stream and logger, as in the L variant.
			return new DpModel<DpIoRId> (id, stream, logger);
		}

		protected override IDpReadModel<DpIoRId>
		CreateReadModel (
			DpIoRId id
			, ILogger logger
		)
		{
			// Each call yields a new read model carrying only the id.
			return new DpReadModel<DpIoRId> (id);
		}
	} // class
} // ns
