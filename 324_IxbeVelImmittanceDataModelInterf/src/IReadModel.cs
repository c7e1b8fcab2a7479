/*
 * A two-parameter read model keyed by TId that lists tests, returns a current test, and reports
 * edit state, origin, measurement times and age. It is a query model for events of the same id,
 * and a separate type from the three-parameter IReadModel that IImmittanceReadModel extends.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface
{
    public interface IReadModel<TITest, TId> :
        IQueryModel<IEvent<TId>>
        where TITest : class, ITest
        where TId : AggregateId
    {
        IList<TITest> Tests { get; }
        TId Id { get; }
        TITest GetCurrentTest(bool throwExceptionIfNotFound = true);

        bool IsOpenForEdit { get; }
        bool IsReadOnly { get; }

        DataOrigin Origin { get; }
        DateTime MeasurementId { get; set; }
        DateTime DateOfMeasurement { get; }

        bool IsOld { get; }
    }
}
