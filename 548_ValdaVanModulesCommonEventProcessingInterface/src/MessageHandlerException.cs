using System;

namespace ValdaVan.Modules.Common.EventProcessing.Interface
{
    ///<summary>A recipient failed to handle a message; the inner exception is its own.</summary>
    [Serializable]
    public class MessageHandlerException : Exception
    {
        public MessageHandlerException(Exception innerException)
            : base(innerException?.Message, innerException)
        {
        }
    }
}
