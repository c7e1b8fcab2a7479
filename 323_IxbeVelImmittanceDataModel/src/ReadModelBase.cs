/*
 * Base query model for immittance tests that holds one model's tests in DataSet and tracks a
 * single current test. A new test goes through SetNewCurrentTest, which numbers it one past the
 * highest existing TestId, makes it current and hands it to the derived class's AddTest. Lookups
 * by id search DataSet, with -1 meaning the current test. Tests returns a copy taken under a lock.
 * The model also applies DataOriginUpdatedEvent by storing the event's origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.Interface;
using NorsaVel.Utilities;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ILogger = ValdaVan.Modules.Common.Logger.Interface.ILogger;

namespace IxbeVel.Immittance.DataModel
{
    /// <summary>
    /// Abstract base class for query model for imittance test.
    /// </summary>
    public abstract class ReadModelBase<TModelId, TDataId, TIDataItem, TTest, TITest> :
        ReadModel<TModelId, TDataId, TIDataItem>, IImmittanceReadModel<TITest, TModelId, TDataId, TIDataItem>,
        IQueryModel<IEvent<TModelId>>, IQueryModel<OpenForEditUpdatedEvent<TModelId>>, IQueryModel<DataModelUpdatedEvent<TModelId, TDataId, TIDataItem>>, 
        IQueryModel<DataOriginUpdatedEvent<TModelId>>
        where TModelId : AggregateId
        where TIDataItem : List<TTest>, new()
        where TTest : class, TITest
        where TITest : class, ITest
    {
        #region [ Members ]

        private readonly ILogger _logger;
        private TTest _currentTest;
        private readonly object _lockObject = new object();

        #endregion

        #region [ Constructors ]

        public ReadModelBase(TModelId id, ILogger logger) : base(id)
        {
            _logger = logger;
            // Starting with an empty list lets Tests and id generation work before any data
            // arrives.
            DataSet = new TIDataItem();
        }

        protected ILogger Logger
        {
            get { return _logger;  }
        }

        protected object LockObject
        {
            get { return _lockObject; }
        }

        public IList<TITest> Tests
        {
            get
            {
                // The copy is built while holding the lock that derived classes reach through
                // LockObject. Callers get their own list, so later changes to DataSet do not alter
                // it.
                lock (_lockObject)
                {
                    if (DataSet != null)
                        return DataSet.Select(test => (TITest)test).ToList();
                    return new List<TITest>();
                }
            }
        }

        public DataOrigin Origin { get; protected set; }

        public DateTime MeasurementId { get; set; }

        public bool IsOld
        {
            get
            {
                // Only the date parts are compared: a measurement from any time yesterday counts
                // as old, one from earlier today does not.
                return DateOfMeasurement.Date < DateTime.Today.Date;
            }
        }

        #endregion

        #region [ Methods ]

        protected abstract void AddTest(TTest test, bool dueToDataUpdated = false);

        protected void SetNewCurrentTest(TTest test)
        {
            // Generate test id
            int testId = DataSet != null && DataSet.Count > 0 ? DataSet.Max(t => t.TestId) + 1 : 1;

            _currentTest = test;
            // The id is set before AddTest, so the derived class receives the test already
            // numbered.
            _currentTest.TestId = testId;
            AddTest(_currentTest);
        }

        TITest IImmittanceReadModel<TITest, TModelId, TDataId, TIDataItem>.GetCurrentTest(bool throwExceptionIfNotFound)
        {
            return GetCurrentTest(throwExceptionIfNotFound);
        }

        protected TTest GetCurrentTest(bool throwExceptionIfNotFound = true)
        {
            return _currentTest;
        }

        protected void UnSetCurrentTest()
        {
            _currentTest = null;
        }

        protected ITest GetTest(int testId, bool throwExceptionIfNotFound = true)
        {
            // -1 selects the current test instead of searching DataSet.
            if (testId == -1)
                return GetCurrentTest(throwExceptionIfNotFound);

            ITest test = DataSet.FirstOrDefault(t => t.TestId == testId);

            if(ReferenceEquals(test, null) && throwExceptionIfNotFound)
                throw new ArgumentException("No test found with TestId: " + testId + " (" + typeof(ITest) + ")");

            return test;
        }

        protected virtual void RemoveTest(TTest test)
        {
            DataSet.Remove(test);
        }

        protected virtual void ClearTests()
        {
            DataSet.Clear();
        }

        public void Process(DataOriginUpdatedEvent<TModelId> ev)
        {
            Origin = ev.DataOrigin;
        }

        #endregion
    }
}
