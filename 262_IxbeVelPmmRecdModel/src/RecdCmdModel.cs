/*
 * Command model for Recd test data with a DateTime key, built on the generic CommandModel base for
 * any AggregateId type.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.RecdModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.RecdModel
{
	public sealed class RecdCmdModel<TModelId> : CommandModel<TModelId, DateTime, IRecdReadModel<TModelId>, RecdTest>,
		IRecdCmdModel<TModelId>
		where TModelId : AggregateId
	{
		/// <summary>
		/// Each instance creates its own RecdReadModel for the same id and gives it, with the
		/// stream and logger, to the base class.
		/// </summary>
		public RecdCmdModel(TModelId id, IEventStream<TModelId> stream, ILogger log)
			: base(id, new RecdReadModel<TModelId>(id), stream, log)
		{
			;
		}
	}
}
