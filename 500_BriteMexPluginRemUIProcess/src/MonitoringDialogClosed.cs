/*
 * Defines a callback with no arguments and no result, used to signal the monitoring dialog
 * closing.
 */
namespace BriteMex.Plugin.Rem.UI.Process
{
    public delegate void MonitoringDialogClosed();
}
