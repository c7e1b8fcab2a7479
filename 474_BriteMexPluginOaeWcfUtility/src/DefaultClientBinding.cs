/*
 * Client binding with 256 KB (262144 bytes) message and buffer limits, kept equal as buffered
 * transfer requires.
 */
using System.ServiceModel;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public class DefaultClientBinding : DefaultBinding
    {
        public DefaultClientBinding(string name)
            : base(name)
        {
              MaxBufferSize = 256 * 1024;
              MaxReceivedMessageSize = 256 * 1024;
        }
    }
}
