using System;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Creates and runs the commands of a process (ProcessBase) for commands that start other
    /// commands, e.g. connect, scan for device, fetch results.
    /// </summary>
    public interface ICommandExecuter
    {
        /// <summary>
        /// Creates the command registered for the given type, without running it.
        /// </summary>
        ICommand CreateCommand(Type command);

        /// <summary>
        /// Runs a command instance that the caller has built.
        /// </summary>
        void Execute(ICommand command);

        /// <summary>
        /// Creates the command registered for the given type and runs it.
        /// </summary>
        void Execute(Type commandType);
    }
}
