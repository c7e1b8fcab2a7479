// Stand-in for the EQATEC usage-analytics library: a monitor that is created, started and stopped, and sends nothing anywhere.
using System;

namespace EQATEC.Analytics.Monitor
{
    public static class AnalyticsMonitorFacade
    {
        private static string _productKey;
        private static bool _started;

        public static void Create(string productKey)
        {
            _productKey = productKey;
        }

        public static void SetInstallationInfo(string installationId)
        {
        }

        public static void Start()
        {
            _started = _productKey != null;
        }

        public static void Stop()
        {
            _started = false;
        }

        public static void TrackFeature(string featureName)
        {
        }

        public static void TrackException(Exception exception, string extraInfo)
        {
        }
    }
}
