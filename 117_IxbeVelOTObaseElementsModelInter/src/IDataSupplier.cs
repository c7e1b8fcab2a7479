/*
 * Contract exposing one element's patient fields and image bytes, combining supplied-data,
 * storage-supplier and dependency-registration interfaces, with DateTime as the supplied-data type
 * argument; Id is a raw Guid here.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.OTObaseElements.Model.Interface
{
    public interface IDataSupplier : ISuppliedData<DateTime>,
        IStorageDataSupplier<IDataSupplier>,
        IGlobalSingletonDependency
    {
        Guid Id { get; }
        string PatientAccountNo { get; }
        string MedicalRecordNo { get; }
        string OrderNo { get; }
        string PatientComments { get; }
        byte[] ImageContent { get; }
    }
}
