namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// A control panel command that talks to the audiometer (AudiometerControlCommands).
    /// </summary>
    internal interface IAudiometerControlCommand
    {
        /// <summary>
        /// Runs the command on the audiometer.
        /// </summary>
        /// <returns>true when the device accepted the command; the control panel command fails otherwise.</returns>
        bool ExecuteCommand();
    }
}
