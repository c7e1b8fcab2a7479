using System;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    ///<summary>A command model failed to process a command; the inner exception is its own.</summary>
    [Serializable]
    public class CommandModelException : Exception
    {
        public CommandModelException(Exception innerException)
            : base(innerException?.Message, innerException)
        {
        }
    }

    ///<summary>A query model failed to process an event; the inner exception is its own.</summary>
    [Serializable]
    public class QueryModelException : Exception
    {
        public QueryModelException(Exception innerException)
            : base(innerException?.Message, innerException)
        {
        }
    }
}
