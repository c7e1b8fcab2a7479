/*
 * Defines the command model for any AggregateId type, with DateTime and Dp<T> as its other type
 * arguments, that repositories build in their CreateCommandModel overrides.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Oae.DpModel.Common;
using IxbeVel.Oae.DpModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.DpModel.Common
{
	public class DpModel<T>
		: CommandModel<
			T,
			DateTime,
			IDpReadModel<T>,
			Dp<T>
		>
		, IDpCmdModel<T>
		, ICommandModelAccess<
			T,
			DateTime,
			IDpReadModel<T>,
			Dp<T>>
		, ICommandModel<T, IDomainCommand<T>>
		, ICommandModel<T, OpenForEditCommand<T>>
		, ICommandModel<T, DataUpdatedInDataStorageCommand<T, DateTime, Dp<T>>>
		where T : AggregateId
	{
		/// <summary>
		/// The model creates its own DpReadModel for the same id, separate from any read model the
		/// repository's CreateReadModel returns.
		/// </summary>
		public
		DpModel (
			T id,
			IEventStream<T> stream,
			ILogger logger
		)
			: base (
				id,
				new DpReadModel<T> (id),
				stream,
				logger
			)
		{}
	} // class
} // ns
