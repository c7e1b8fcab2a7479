/*
 * Handler signature for ClientCmd, which receives the command data object.
 */
namespace AxSolroFen
{
    public delegate void _IIMCServerCtrlEvents_ClientCmdEventHandler(object sender, _IIMCServerCtrlEvents_ClientCmdEvent e);
}
