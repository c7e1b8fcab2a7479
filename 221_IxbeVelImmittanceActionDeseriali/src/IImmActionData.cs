/*
 * Read-only view of one immittance action: the time it happened, its data type, and its impedance
 * session content.
 */
using System;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.Impedance100_3;

namespace IxbeVel.Immittance.ActionDeserializer.Interface
{
    public interface IImmActionData
    {
        DateTime ActionTime { get; }

        DataType DataType { get; }

        ImpedanceSession DataContent { get; }
    }
}
