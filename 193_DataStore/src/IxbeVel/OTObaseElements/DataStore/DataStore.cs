/*
 * Specializes the generic DataStorageBase for elements keyed by ElementId, dated by DateTime and
 * built from IDataSupplier input, and is registered as the IDataStore implementation. The
 * overrides create fresh ids, copy supplier fields into ElementData, date each record by the clock
 * and mark it read-only, while editing through Open or Close is refused.
 */
using System;

using NorsaVel.DataStorage;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.OTObaseElements.Model.Interface;
using IxbeVel.OTObaseElements.Model.Interface.Storage;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.OTObaseElements.DataStore
{
    [RegisterType(typeof(IDataStore))]
    public class DataStore: DataStorageBase<ElementId, DateTime, ElementData, IDataSupplier>, IDataStore
    {
        #region inherited

        protected override ElementId CreateNewModelId()
        {
            return ElementId.CreateId();
        }

        protected override ElementData ExtractData(IDataSupplier suppliedData)
        {
            // Wraps the supplier's Guid in an ElementId and passes the remaining fields
            // positionally, so their order must match the ElementData constructor.
            return new ElementData(new ElementId(suppliedData.Id), 
                suppliedData.PatientAccountNo, 
                suppliedData.MedicalRecordNo, 
                suppliedData.OrderNo,
                suppliedData.PatientComments, 
                suppliedData.ImageContent);
        }

        protected override DateTime ExtractDateOfMeasurement(IDataSupplier suppliedData)
        {
            // Takes the local clock at extraction time; nothing from the supplier, including its
            // DataId, affects the date.
            return DateTime.Now;
        }

        protected override bool ExtractReadOnly(IDataSupplier suppliedData)
        {
            // Every extracted record is read-only, which fits with Open and Close always throwing.
            return true;
        }
        #endregion
        #region IDataStore
        /// <summary>
        /// No member of this class assigns Id.
        /// </summary>
        public ElementId Id { get; private set; }
        #endregion
        #region constructors and destructors

        public DataStore(IMessenger messenger, IDataSupplier dataSupplier, ILogger logger)
            :base(messenger, dataSupplier, logger)
        {
        }
        #endregion

        // Read-only records of a stored session, as the other Solnotia stores: never opened for editing.
        public override bool Open(ElementId modelId)
        {
            // Throws instead of returning false, so callers see an exception rather than a failed
            // result.
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(ElementId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
