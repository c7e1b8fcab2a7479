/*
 * Defines a callback with no arguments and no result, used to signal a monitoring change.
 */
namespace BriteMex.Plugin.Rem.UI.Process
{
    public delegate void MonitoringChanged();
}
