/*
 * Supplies repositories for two aggregate id types, DpGramLId and DpGramRId, built on the generic
 * ModelRepository base. Each class is registered with the container twice: under the open
 * IDpRepository<> interface and under ICommandModelRepository for its own id type. Its constructor
 * gives the base a lazy resolver, an event-stream factory, a messenger, a logger and the Type of
 * the matching IDpGramDataStorage interface, as a Type rather than an instance. The base uses the
 * two factory overrides to obtain, for a given id, a DpModel command model over an event stream
 * and a DpReadModel.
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
using IxbeVel.Oae.DpModel.Interface.DpGram;
using IxbeVel.Oae.DrariTor.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.DpModel.Common
{
	// --------------------------------------------------------------
	/// <summary>
	/// Repository: Dry Port Input Output for loading and unloading
	/// of Grams
	/// </summary>
	// --------------------------------------------------------------
	[RegisterType (
		typeof (IDpRepository<>)
	)]
	[RegisterType (
		typeof (ICommandModelRepository<DpGramLId>)
	)]
	public class DpGramRepositoryL
		: ModelRepository<
			DpGramLId, DateTime,
			IDpCmdModel<DpGramLId>, IDpReadModel<DpGramLId>,
			Dp<DpGramLId>
		>
		, IDpRepository<DpGramLId>
	{
		/// <summary>
		/// The storage argument is the closed type IDpGramDataStorage&lt;DpGramLId&gt;, which ties
		/// this repository to Gram storage keyed by L ids.
		/// </summary>
		public DpGramRepositoryL (
			ILazyResolve lazyResolver,
			IObjectFactory<IEventStream<DpGramLId>> streamFactory,
			IMessenger messenger,
			ILogger log
		)
			: base (
				lazyResolver,
				streamFactory,
				typeof (IDpGramDataStorage<DpGramLId>),
				messenger,
				log
				)
		{}

		/// <summary>
		/// DpModel takes only the id, the stream and the logger, so the messenger supplied here
		/// does not reach the command model.
		/// </summary>
		protected override IDpCmdModel<DpGramLId>
		CreateCommandModel (
			DpGramLId id,
			IEventStream<DpGramLId> stream,
			IMessenger messenger,
			ILogger logger
		)
		{
			return new DpModel<DpGramLId> (id, stream, logger);
		}

		protected override IDpReadModel<DpGramLId>
		CreateReadModel (
			DpGramLId id
			, ILogger logger
		)
		{
			// Each call creates a new read model that carries only the id.
			return new DpReadModel<DpGramLId> (id);
		}
	} // class

	// --------------------------------------------------------------
	/// <summary>
	/// Repository: Dry Port Input Output for loading and unloading
	/// of Grams
	/// </summary>
	// --------------------------------------------------------------
	[RegisterType (
		typeof (IDpRepository<>)
	)]
	[RegisterType (
		typeof (ICommandModelRepository<DpGramRId>)
	)]
	public class DpGramRepositoryR
		: ModelRepository<
			DpGramRId, DateTime,
			IDpCmdModel<DpGramRId>, IDpReadModel<DpGramRId>,
			Dp<DpGramRId>
		>
		, IDpRepository<DpGramRId>
	{
		/// <summary>
		/// Same as the L repository except that every type argument, including the storage
		/// interface, is closed over DpGramRId.
		/// </summary>
		public DpGramRepositoryR (
			ILazyResolve lazyResolver,
			IObjectFactory<IEventStream<DpGramRId>> streamFactory,
			IMessenger messenger,
			ILogger log
		)
			: base (
				lazyResolver,
				streamFactory,
				typeof (IDpGramDataStorage<DpGramRId>),
				messenger,
				log
				)
		{}

		protected override IDpCmdModel<DpGramRId>
		CreateCommandModel (
			DpGramRId id,
			IEventStream<DpGramRId> stream,
			IMessenger messenger,
			ILogger logger
		)
		{
			// The logger is passed by name here, but the call is the same as the L variant's.
			return new DpModel<DpGramRId> (id, stream, logger: logger);
		}

		protected override IDpReadModel<DpGramRId>
		CreateReadModel (
			DpGramRId id
			, ILogger logger
		)
		{
			// A fresh read model holding only the id is returned on every call.
			return new DpReadModel<DpGramRId> (id);
		}
	} // class
} // ns
