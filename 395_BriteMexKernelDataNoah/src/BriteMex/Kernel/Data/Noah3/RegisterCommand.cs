using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.Noah3
{
    /// <summary>
    /// NOAH 3 starts a module itself and talks to it through the module-server control the module
    /// hosts, so registration succeeds only when NOAH launched us and the control answers.
    /// </summary>
    sealed class RegisterCommand : IRegisterCommand
    {
        private NoahInformation noahInformation = new NoahInformation(NoahLaunchMode.GUI);

        internal override Launcher Launcher { get; set; }

        internal override short ModuleId { get; set; }

        internal override short ManufacturerId { get; set; }

        internal override bool ConnectStandalone { get; set; }

        /// <summary>
        /// NOAH 3 hands no action to the module at start.
        /// </summary>
        internal override NoahBinaryAction ActionReturned
        {
            get { return null; }
        }

        internal override NoahInformation NoahInformation
        {
            get { return noahInformation; }
        }

        internal override void Execute()
        {
            OdsTrace.Instance.WriteVerbose("Attempt to Register with NOAH3");
            if (Launcher != Launcher.Noah || Ark.Container == null)
                return;

            try
            {
                var moduleServer = Ark.Container.ModuleServer;
                NOAHVersionInfo.NOAHVersion = new NoahVersion(moduleServer.VersionMS, moduleServer.VersionLS);
                OdsTrace.Instance.WriteInfo("NOAH3 user: " + moduleServer.CurrentUser);
            }
            catch (System.Exception e)
            {
                // The control answers only inside a running NOAH 3.
                OdsTrace.Instance.WriteInfo("NOAH3 module server not available: " + e.Message);
                return;
            }
            noahInformation.ModuleId = ModuleId;
            noahInformation.NoahMainVersion = NoahMainVersion.NoAH3;
        }
    }
}
