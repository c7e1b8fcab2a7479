/*
 * A generic immittance read model: it extends the three-parameter IReadModel with a list of TITest
 * tests, a current-test lookup, origin, a settable measurement id and an IsOld flag. It is also a
 * query model for generic events, open-for-edit updates and data-model updates of the same id.
 */
using System;
using System.Collections.Generic;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface
{
    public interface IImmittanceReadModel<TITest, TId, TDataId, TIDataItem> : 
        IReadModel<TId, TDataId, TIDataItem>,
        IQueryModel<IEvent<TId>>,
        IQueryModel<OpenForEditUpdatedEvent<TId>>,
        IQueryModel<DataModelUpdatedEvent<TId, TDataId, TIDataItem>>
        where TITest : class, ITest
        where TId : AggregateId
    {
        IList<TITest> Tests { get; }
        TITest GetCurrentTest(bool throwExceptionIfNotFound = true);

        DataOrigin Origin { get; }
        DateTime MeasurementId { get; set; }

        bool IsOld { get; }
    }
}
