using System.ServiceModel;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public class DefaultClientBinding : DefaultBinding
    {
        public DefaultClientBinding(string name)
            : base(name)
        {
              MaxBufferSize = 1024 * 1024 * 1 + 1;
              MaxReceivedMessageSize = 256 * 1024;
        }
    }
}
