/*
 * Defines one shared integer constant, AnySignalLevel, whose value is -1.
 */
namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface
{
    public class Constants
    {
        public const int AnySignalLevel = -1;
    }
}
