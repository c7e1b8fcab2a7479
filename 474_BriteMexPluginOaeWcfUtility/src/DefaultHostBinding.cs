/*
 * Host binding allowing 1048578-byte messages (1024*1024 + 2), with the buffer size kept equal as
 * buffered transfer requires.
 */
using System.ServiceModel;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public class DefaultHostBinding : DefaultBinding
    {
        public DefaultHostBinding()
            : base(null)
        {
            MaxReceivedMessageSize = 1024 * 1024 * 1 + 1 * 2;
            MaxBufferSize = (int)MaxReceivedMessageSize;
        }
    }
}
