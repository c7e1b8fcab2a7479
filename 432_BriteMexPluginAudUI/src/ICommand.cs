namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// A command of the audiometry screens, created and run by a process (ProcessBase.Execute).
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Runs the command.
        /// </summary>
        void Execute();
    }

    /// <summary>
    /// A command that takes an argument through its Tag before it runs
    /// (ProcessBase.Execute(string, object)).
    /// </summary>
    public interface ICommandEx : ICommand
    {
        /// <summary>
        /// The argument of the command.
        /// </summary>
        object Tag { get; set; }
    }
}
