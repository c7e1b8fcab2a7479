using System;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;
using BriteMex.LowLevelUtility;
using ICommand = BriteMex.Kernel.Data.NoahBase.ICommand;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Summary description for RegisterCommand.
    /// </summary>
    public sealed class RegisterCommand : ICommand
    {
        private NoahBinaryAction actionReturned;
        NoahInformation noahInformation = new NoahInformation(NoahLaunchMode.NoahLaunchModeAll);

        /// <summary>
        /// Tries Noah4 first, then OTObase, then Noah3, and stops at the first one that reports its
        /// own version. If none succeeds, LocalNoahInfo keeps its earlier values, but
        /// ActionReturned and NoahInformation reflect the Noah3 attempt.
        /// </summary>
        internal override void Execute()
        {
            // First try Noah4
            BriteMex.Kernel.Data.NoahBase.IRegisterCommand registerCommand = new BriteMex.Kernel.Data.Noah4.RegisterCommand();
            registerCommand.Launcher = this.Launcher;
            registerCommand.ModuleId = this.ModuleId;
            registerCommand.ManufacturerId = this.ManufacturerId;
            registerCommand.ConnectStandalone = this.ConnectNOAH4Standalone;
            registerCommand.Execute();
            actionReturned = registerCommand.ActionReturned;
            // NoahInformation is taken from every attempt, so after a failed attempt it shows the
            // last backend that was tried.
            noahInformation = registerCommand.NoahInformation;

            if (noahInformation.NoahMainVersion == NoahMainVersion.NoAH4)
            {
                LocalNoahInfo.Version = noahInformation.NoahMainVersion;
                LocalNoahInfo.RegisteredModuleId = MakeInt(this.ModuleId, this.ManufacturerId);
                return;
            }

            // Try to register with OTObase
            registerCommand = new BriteMex.Kernel.Data.OTObase.RegisterCommand();
            registerCommand.Launcher = this.Launcher;
            registerCommand.ModuleId = this.ModuleId;
            registerCommand.ManufacturerId = this.ManufacturerId;
            registerCommand.ConnectStandalone = this.ConnectOTObaseStandalone;
            registerCommand.Execute();
            actionReturned = registerCommand.ActionReturned;
            noahInformation = registerCommand.NoahInformation;

            // Success with OTObase is recognised by its reporting NoAH5.
            if (noahInformation.NoahMainVersion == NoahMainVersion.NoAH5)
            {
                LocalNoahInfo.Version = noahInformation.NoahMainVersion;
                LocalNoahInfo.RegisteredModuleId = MakeInt(this.ModuleId, this.ManufacturerId);
                return;
            }

            // Try to register with NOAH3
            registerCommand = new BriteMex.Kernel.Data.Noah3.RegisterCommand();
            registerCommand.Launcher = this.Launcher;
            registerCommand.ModuleId = this.ModuleId;
            registerCommand.ManufacturerId = this.ManufacturerId;
            // Noah3 does not support connecting standalone.
            registerCommand.ConnectStandalone = false; // Noah3 does not support connect standalone.
            registerCommand.Execute();
            actionReturned = registerCommand.ActionReturned;
            noahInformation = registerCommand.NoahInformation;

            if (noahInformation.NoahMainVersion == NoahMainVersion.NoAH3)
            {
                LocalNoahInfo.Version = noahInformation.NoahMainVersion;
                LocalNoahInfo.RegisteredModuleId = MakeInt(this.ModuleId, this.ManufacturerId);
                return;
            }
        }

        /// <summary>
        /// Packs the manufacturer ID into the high 16 bits and the module ID into the low 16 bits.
        /// For example, module 5 with manufacturer 2 gives 0x00020005, which is 131077. Masking the
        /// low word stops a negative module ID from filling the high word with sign bits.
        /// </summary>
        private static int MakeInt(short loWord, short hiWord)
        {
            return (int)((hiWord << 16) | (loWord & 0xFFFF));
        }

        /// <summary>
        /// Sets/gets the launcher
        /// </summary>
        public Launcher Launcher
        { get; set; }

        /// <summary>
        /// Sets/gets the module id
        /// </summary>
        public short ModuleId
        { get; set; }

        /// <summary>
        /// Sets/gets the manufacturer id
        /// </summary>
        public short ManufacturerId
        { get; set; }

        /// <summary>
        /// Sets/gets that it should try to connect standalone, if it can't find NOAH.
        /// </summary>
        public bool ConnectNOAH4Standalone
        { get; set; }

        /// <summary>
        /// Sets/gets that it should try to connect standalone, if it can't find NOAH.
        /// </summary>
        public bool ConnectOTObaseStandalone
        { get; set; }

        /// <summary>
        /// Gets the action returned
        /// </summary>
        public NoahBinaryAction ActionReturned
        {
            get { return actionReturned; }
        }
        
        /// <summary>
        /// Gets the noah information.
        /// </summary>
        public NoahInformation NoahInformation
        {
            get { return noahInformation; }
        }     
    }
}
