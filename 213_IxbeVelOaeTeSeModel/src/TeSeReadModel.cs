/*
 * Provides the read model for TeSe aggregates; the constructor only passes the id on to ReadModel.
 */
using NorsaVel.DataModel;
using IxbeVel.Oae.TeSeModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeSeModel
{
	public class TeSeReadModel<T> : ReadModel<T, System.DateTime, TeSe<T>>, ITeSeReadModel<T>
        where T : AggregateId
	{
	    public TeSeReadModel(T modelId) : base(modelId) { }

	}
}
