/*
 * Read model that binds one SiSiId to its SiSiTest data and exposes them through ISiSiReadModel,
 * along with edit and read-only flags and two DateTime values. Only ModelId is fixed once the
 * object is built; DataSet, the flags and the dates can be reassigned by any caller.
 */
using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.SiSiModel.Interface
{
    public class SisiReadModelHelper : ISiSiReadModel
    {
        #region ISisiReadModel Members

        /// <summary>
        /// The test passed in becomes DataSet as given, and the flags and dates start at their
        /// defaults: false and DateTime.MinValue.
        /// </summary>
        public SisiReadModelHelper(SiSiId modelId, SiSiTest SisiTest)
        {
            DataSet = SisiTest;
            ModelId = modelId;
        }


        public SiSiTest DataSet { get; set; }

        public SiSiId ModelId { get; private set; }

        /// <summary>
        /// IsOpenForEdit and IsReadOnly are independent auto-properties, so setting one does not
        /// change the other.
        /// </summary>
        public bool IsOpenForEdit { get; set; }

        public bool IsReadOnly { get; set; }

        #endregion

        #region IQueryModel<IEvent<SiSiId>> Members

        public void Process(IEvent<SiSiId> ev)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Several generic IQueryModel interfaces each declare Reset, so explicit implementations
        /// keep them apart from the public Reset below.
        /// </summary>
        void IQueryModel<IEvent<SiSiId>>.Reset()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IQueryModel<DataModelUpdatedEvent<SiSiId,DateTime,SiSiTest>> Members

        public void Process(DataModelUpdatedEvent<SiSiId, DateTime, SiSiTest> ev)
        {
            throw new NotImplementedException();
        }

        void IQueryModel<DataModelUpdatedEvent<SiSiId, DateTime, SiSiTest>>.Reset()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IQueryModel<OpenForEditUpdatedEvent<SiSiId>> Members

        public void Process(OpenForEditUpdatedEvent<SiSiId> ev)
        {
            throw new NotImplementedException();
        }

        void IQueryModel<OpenForEditUpdatedEvent<SiSiId>>.Reset()
        {
            throw new NotImplementedException();
        }

        public void Reset()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IReadModel<SiSiId,DateTime,SiSiTest> Members

        /// <summary>
        /// Id and DateOfMeasurement are separate properties, so assigning one leaves the other
        /// unchanged.
        /// </summary>
        public DateTime Id { get; set; }

        #endregion

        #region IReadModel<SiSiId,DateTime> Members

        public DateTime DateOfMeasurement { get; set; }

        #endregion
    }
}
