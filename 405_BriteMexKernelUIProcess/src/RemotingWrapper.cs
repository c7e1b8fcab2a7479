using System;
using System.IO;
using System.Runtime.Remoting;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Offers the kernel to remote-control clients (the remote kernel and audiometer objects) when
    /// the installation has a remoting configuration next to the program ("ZalriVioRemote.Config").
    /// </summary>
    internal static class RemotingWrapper
    {
        private static bool initialized;

        internal static void Init()
        {
            if (initialized)
                return;
            initialized = true;

            var configFile = Path.Combine(InstalledInfo.BaseDirectory, "ZalriVioRemote.Config");
            if (!File.Exists(configFile))
            {
                OdsTrace.Instance.WriteVerbose("RemotingWrapper: no " + configFile + ", remote control is off");
                return;
            }
            try
            {
                RemotingConfiguration.Configure(configFile, false);
                OdsTrace.Instance.WriteInfo("RemotingWrapper: remote control configured from " + configFile);
            }
            catch (RemotingException e)
            {
                OdsTrace.Instance.WriteError("RemotingWrapper: " + e.Message);
            }
        }
    }
}
