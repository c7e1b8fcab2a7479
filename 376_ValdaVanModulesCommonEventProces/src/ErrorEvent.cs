/*
 * Wraps an exception in a plain object that implements no event interface and keeps whatever
 * exception it is given, null included.
 */
using System;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    public class ErrorEvent
    {
        public ErrorEvent(Exception ex)
        {
            Exception = ex;
        }

        public Exception Exception { get; private set; }
    }
}
