namespace BriteMex.Drivers
{
    using System;
    using BriteMex.Diagnostics;

    /// <summary>
    /// A Application-level Exception class that will be thrown when an exception occurs
	/// in the Communications Driver's Receive Thread. 
    /// </summary>
    public class ReceiveException : ApplicationException
    {
        /// <summary>
        /// Constructor to create a new exception with the given description.
        /// </summary>
        /// <param name="desc"></param>
        public ReceiveException (string desc) : base(desc)
        {
            // Add location of exception to message
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(2, true));

            // Frame 2 skips this constructor and its caller, so the logged location is two levels
            // above the throw site.
            string extendedExceptionMessage = " Exception: <" + desc + 
                "> in " + stackTrace.GetFrame(0).GetMethod() +
                " at offset " + stackTrace.GetFrame(0).GetNativeOffset() + 
                " in file:line " + stackTrace.GetFrame(0).GetFileName() + "(" +
                stackTrace.GetFrame(0).GetFileLineNumber() + ")";

            // Remove carriage returns and line feeds from message
            extendedExceptionMessage = extendedExceptionMessage.Replace('\r', ' ');
            // Line breaks are turned into spaces so each logged error stays on one trace line.
            extendedExceptionMessage = extendedExceptionMessage.Replace('\n', ' ');

            // Log Error
            BriteMex.Diagnostics.OdsTrace.Instance.WriteError(extendedExceptionMessage);
        }

        /// <summary>
        /// Constructor to create a new exception with the given exception.
        /// </summary>
        /// <param name="e"></param>
        public ReceiveException (Exception e) : base("Receive Thread Exception", e)
        {
            // Add location of exception to message
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(2, true));

            // Same layout as the string constructor, but built from the inner exception's message.
            string extendedExceptionMessage = " Exception: <" + e.Message + 
                "> in " + stackTrace.GetFrame(0).GetMethod() +
                " at offset " + stackTrace.GetFrame(0).GetNativeOffset() + 
                " in file:line " + stackTrace.GetFrame(0).GetFileName() + "(" +
                stackTrace.GetFrame(0).GetFileLineNumber() + ")";

            // Remove carriage returns and line feeds from message
            extendedExceptionMessage = extendedExceptionMessage.Replace('\r', ' ');
            extendedExceptionMessage = extendedExceptionMessage.Replace('\n', ' ');

            // Log Error
            BriteMex.Diagnostics.OdsTrace.Instance.WriteError(extendedExceptionMessage);
        }
    }
}
