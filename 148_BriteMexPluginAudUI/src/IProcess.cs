namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using System.ComponentModel;
    using BriteMex.Plugin;
    using BriteMex.Plugin.Aud;

    /// <summary>
    /// Defines methods and properties used by the IProcess interface
    /// </summary>
    public interface IProcess : IComponent, IDisposable
    {
        /// <summary>
        /// Represents the Test Modality UI object that contains all information about the audiometric testing.
        /// </summary>
        ITestModalityUI AudTestModalityUI { get; }

        /// <summary>
        /// Notify the Audiometry Process of the a user request to connect to the Kernel.
        /// </summary>
        void KernelConnectRequested();

        /// <summary>
        /// Executes an audiometric testing command.
        /// </summary>
        /// <param name="command">Descriptor of the command to be executed.</param>
        void ExecuteCommand(CPCommandDescriptor command);

        /// <summary>
        /// Executes a dialog on/off control command.
        /// </summary>
        /// <param name="command">dialog on/off control command</param>
        void ExecuteCommand(DialogOnOffControlCommand command);

        /// <summary>
        /// Executes an audiometric testing command.
        /// </summary>
        /// <param name="commandTypeName">Name of the command to be executed.</param>
        void Execute(string commandTypeName);

        /// <summary>
        /// Executes an audiometric testing command.
        /// </summary>
        /// <param name="commandTypeName">Name of the command to be executed.</param>
        /// <param name="commandArgument">Additional argument.</param>
        void Execute(string commandTypeName, object commandArgument);

        /// <summary>
        /// Event that is raised whenever the view options are changed.
        /// </summary>
        event EventHandler ViewOptionsChanged;

        /// <summary>
        /// Event that is raised to alert listeners to a command from the test modality ui.
        /// </summary>
        event EventHandler AudTmUiCommand;

        /// <summary>
        /// Determines whether editing is enabled at the current state.  This is for user edits
        /// via the control panel.  The other modules can enable/disable editing using regular
        /// CanEdit set of API's.
        /// </summary>
        /// <returns>three state enumeration</returns>
        EndEditingResult CanEndEditing();
    }
}
