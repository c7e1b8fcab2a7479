namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Handles a named command from a dialog of the audiometry screens (e.g. the talk forward
    /// dialog), carried by CommandEventArgs.
    /// </summary>
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
}
