/*
 * Describes a cloneable measurement with its action data and flags for writing, editing, write
 * protection and use.
 */
using System;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IMeasurement : ICloneable{
        ActionData ActionData { get;}

        event EventHandler CanWriteChanged;
        bool CanWrite { get; }
        bool Editable { get; }
        bool WriteProtected { get; }
        bool InUse { get; }
    }
}
