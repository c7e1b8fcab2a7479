/*
 * Declares a disposable measurement contract with settable left and right actions, a Disposed
 * event and read-only write and usage flags, plus a parameterless delegate type.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BriteMex.Plugin.Immittance.Logic
{
    [CLSCompliant(false)]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Interface does not implement the dispose pattern.")]
    public interface IMeasurement : IDisposable
    {
        Data.Action ActionL { get; set; }
        Data.Action ActionR { get; set; }

        event EventHandler Disposed;
        bool OpenedForWrite { get; }
        bool WriteProtected { get; }
        bool InUse { get; }
    } // IMeasurement

    /// <summary>
    /// Declared without an access modifier, so it is internal to this assembly.
    /// </summary>
    delegate void SimpleDelegate();
}
