/*
 * Starts a Windows service by name and waits up to a timeout for it to run. It reports success as
 * a bool and logs failures instead of throwing.
 */
using System;
using System.ServiceProcess;

using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    /// <summary>
    /// Service names to pass to StartService.
    /// </summary>
    public class WindowsServiceNames
    {
        public const string OaeDataService = "ZalriVio OAE Data Service";
        public const string OaeLogicService = "ZalriVio OAE Logic Service";
    }
    
    public static class WindowsServiceHandling
    {
        public static bool StartService(string serviceName, int timeoutMilliseconds)
        {
            ServiceController service;
            ServiceControllerStatus status;

            try
            {
                service = new ServiceController(serviceName);
                // Reading Status contacts the service manager, so a missing service throws here
                // and yields false.
                status = service.Status;
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("Could not start service. Exception = " + e.Message);
                return false;
            }

            // Only a stopped service is started; running, pending and paused states return true
            // without waiting.
            if (status == ServiceControllerStatus.Stopped)
            {
                try
                {
                    TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                    service.Start();
                    // For timeoutMilliseconds 30000, it waits up to 30 s. Not reaching Running in
                    // time throws System.ServiceProcess.TimeoutException, which the catch below
                    // turns into false.
                    service.WaitForStatus(ServiceControllerStatus.Running, timeout);

                }
                catch (System.InvalidOperationException ie)
                {
                    OdsTrace.Instance.WriteError("Could not start service. Exception = " + ie.Message);
                    return false;
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError("Could not start service. Exception = " + e.Message);
                    return false;
                }
            }

            return true;
        }
    }
}
