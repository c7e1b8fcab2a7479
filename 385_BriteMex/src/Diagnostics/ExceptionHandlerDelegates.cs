using System;

namespace BriteMex.Diagnostics
{
    /// <summary>
    /// Receives an exception that ExceptionHandler dispatches to the host instead of showing it.
    /// </summary>
    public delegate void ExceptionEventHandler(Exception exception);

    /// <summary>
    /// Receives a warning text that ExceptionHandler dispatches to the host instead of showing it.
    /// </summary>
    public delegate void WarningEventHandler_Diagnostics(string warning);
}
