namespace IxbeVel.Immittance.Utility
{
    using System.Diagnostics;

    /// <summary>
    /// Provides information about running apps.
    /// </summary>
    public static class AppInfoUtil
    {
        /// <summary>
        /// Cached after the first read, so the process name is checked once per process; null means
        /// not yet checked.
        /// </summary>
        private static bool? _isInUseByZalrivio;

        /// <summary>
        /// Gets value indicating whether this library is used by ZalriVio RES.
        /// </summary>
        public static bool IsInUseByZalrivio
        {
            get
            {
                if (_isInUseByZalrivio.HasValue)
                {
                    return _isInUseByZalrivio.Value;
                }

                // External OTO libraries are used by ZalriVio RES.
                var currentProcess = Process.GetCurrentProcess();
                // Not locked: concurrent first reads may each query the process, but they store
                // the same result.
                _isInUseByZalrivio = IsItZalrivio(currentProcess.ProcessName);

                return _isInUseByZalrivio.Value;
            }
        }

        private static bool IsItZalrivio(string processName)
        {
            if (processName == null)
            {
                return false;
            }

            if (processName == "ZalriVio")
            {
                return true;
            }

            // Both parts must appear, so a name with only "OTO" or only "OMS" gives false; the
            // check is case sensitive.
            return processName.Contains("OTO") &&
                processName.Contains("OMS");
        }
    }
}
