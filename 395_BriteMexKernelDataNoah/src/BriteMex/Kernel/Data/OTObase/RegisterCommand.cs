/*
 * Implements IRegisterCommand for OTObase: Execute only tries to create the OTObase support
 * instance and, when that throws NotSupportedException, traces the message as info instead of
 * failing. ActionReturned is always null, and NoahInformation is a GUI-mode instance built once
 * per command object. The settable IDs and launcher are only stored here.
 */
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.OTObase
{
    /// <summary>
    /// Registration with OTObase; it stays unregistered unless OTObase support could be created.
    /// </summary>
    sealed class RegisterCommand : IRegisterCommand
    {
        /// <summary>
        /// Created with the command and never replaced, so every read of NoahInformation returns
        /// this same instance.
        /// </summary>
        private NoahInformation noahInformation = new NoahInformation(NoahLaunchMode.GUI);

        internal override Launcher Launcher { get; set; }

        internal override short ModuleId { get; set; }

        internal override short ManufacturerId { get; set; }

        internal override bool ConnectStandalone { get; set; }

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
            OdsTrace.Instance.WriteVerbose("Attempt to Register with OTObase");
            try
            {
                // The created instance is not kept; exceptions other than NotSupportedException
                // leave Execute.
                OTObaseSupport.CreateInstance();
            }
            catch (System.NotSupportedException e)
            {
                OdsTrace.Instance.WriteInfo(e.Message);
            }
        }
    }
}
