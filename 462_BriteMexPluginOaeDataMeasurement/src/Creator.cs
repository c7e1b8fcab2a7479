using System;
using BriteMex.Plugin.Oae.WcfUtility;
using System.ServiceModel;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    public class Creator
    {
        /// <summary>
        /// The service name has to differ from the device service's name, so that a separate host
        /// is created even when that one already runs.
        /// </summary>
        public static Host CreateHost()
        {
            // Note both MeasurementDataServer and Oae.Device are OAE
            // differentiation is necessary to ensure that 
            // a new host is created if there is already a OAE.Device
            // running. 
           return new Host("Oae.MeasurementData", typeof(MeasurementDataServer), new Type[] { typeof(IMeasurementDataServer), typeof(IKernelDataServer) });
        }
    }
    
}
