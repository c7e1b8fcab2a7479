/*
 * Exposes a service over local named pipes: the constructor builds the base address from the name,
 * adds an endpoint per contract type, then opens the host, so it listens once constructed; Dispose
 * closes it.
 */
using System;
using System.ServiceModel;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public class Host : IDisposable
    {
        private ServiceHost host;
        private string hostName;

        public Host(string hostName, Type serviceType, params Type[] endPoints)
        {
            this.hostName = hostName;

            Uri[] baseAddress = new Uri[]{ new Uri("net.pipe://localhost/" + hostName) };

            host = new ServiceHost(serviceType, baseAddress);

            foreach (Type endPoint in endPoints)
            {
                // Each contract's address appends its type's ToString() to the base address, so
                // each type gets its own pipe path.
                host.AddServiceEndpoint(endPoint, new DefaultHostBinding(), "net.pipe://localhost/" + hostName + "/" + endPoint.ToString());
            }

            host.Open();
        }

        public void Dispose()
        {
            if (host != null)
            {
                    host.Close();
            }
        }
    }
}
