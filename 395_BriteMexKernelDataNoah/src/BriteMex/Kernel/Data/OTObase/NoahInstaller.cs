/*
 * Install and Uninstall both log a start message and then succeed only if an OTObase support
 * instance can be created. Neither uses the NoahInfo or the install parameter list, so the result
 * depends only on whether OTObase support is available.
 */
using System.Collections.Generic;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Data.OTObase
{
    /// <summary>
    /// Module registration in OTObase; without OTObase support nothing is registered.
    /// </summary>
    class NoahInstaller
    {
        internal bool Install(NoahInfo noahInfo, LogMessageMethod logMessage, List<InstallParams> installParamsList)
        {
            logMessage("OTObase Install begin");
            return Supported(logMessage);
        }

        internal bool Uninstall(NoahInfo noahInfo, LogMessageMethod logMessage)
        {
            logMessage("OTObase Uninstall begin");
            return Supported(logMessage);
        }

        /// <summary>
        /// A NotSupportedException from CreateInstance is logged and becomes false; any other
        /// exception propagates to the caller.
        /// </summary>
        private static bool Supported(LogMessageMethod logMessage)
        {
            try
            {
                OTObaseSupport.CreateInstance();
                return true;
            }
            catch (System.NotSupportedException e)
            {
                logMessage(e.Message);
                return false;
            }
        }
    }
}
