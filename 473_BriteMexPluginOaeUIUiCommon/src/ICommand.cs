namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    /// <summary>
    /// One OAE command, built by Commands.ProvideCommand from a CommandDescriptor and run by
    /// Commands.Execute.
    /// </summary>
    public interface ICommand
    {
        CommandResponse Execute();
    }
}
