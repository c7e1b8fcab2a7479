/*
 * Stands in as the registered IDataSupplier: every property is get-only with no setter or
 * initializer, so each keeps its type's default value, and GetSuppliedData yields no sequence at
 * all.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.OTObaseElements.Model.Interface;
using NorsaVel.DataStorage.Interface;

[RegisterType(typeof(IDataSupplier))]
public class DummyDataSupplier:
    IDataSupplier
{
    #region IDataSupplier

    public DateTime DataId { get; }


    public IEnumerable<IDataSupplier> GetSuppliedData()
    {
        // Returns null rather than an empty sequence, so callers enumerating the result must check
        // for null first.
        return null;
    }
    #endregion

    #region IDataSupplier<DateTime>

    
    public Guid DataStoreId { get; }

    #endregion

    #region IDataSupplier

    public Guid Id { get; }

    public string PatientAccountNo { get; }

    public string MedicalRecordNo { get; }

    public string OrderNo { get; }

    public string PatientComments { get; }

    public byte[] ImageContent { get; }
    #endregion
}
