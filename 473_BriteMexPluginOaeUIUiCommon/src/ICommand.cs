namespace BriteMex.Plugin.Oae.UI
{
    using BriteMex.Plugin.Oae.UI.UiCommon;

    /// <summary>
    /// One OAE command, built by Commands.ProvideCommand from a CommandDescriptor and run by
    /// Commands.Execute. It stands in the namespace around all OAE screens (UiCommon, DpCommon,
    /// DpIo, ...), so their command classes find it before BriteMex.Plugin.ICommand.
    /// </summary>
    public interface ICommand
    {
        CommandResponse Execute();
    }
}
