/*
 * Declares seven WPF routed UI commands, each built once with display text from StringResources, a
 * name equal to its property name, and ViewCommands as owner type. A RoutedUICommand holds no
 * logic itself; the elements that bind it decide what executing it does.
 */
using System.Windows.Input;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    public static class ViewCommands
    {
        /// <summary>
        /// The static constructor runs before the first property access, so every property is
        /// non-null when read; the private setters keep each instance fixed afterwards.
        /// </summary>
        static ViewCommands()
        {
            EnableNormativeData = new RoutedUICommand(StringResources.strNormativeData, "EnableNormativeData", typeof(ViewCommands));
            EnableL1L2 = new RoutedUICommand(StringResources.strL1L2, "EnableL1L2", typeof(ViewCommands));
            EnableNoiseFloor = new RoutedUICommand(StringResources.strNoiseFloor, "EnableNoiseFloor", typeof(ViewCommands));
            EnableOneStandardDeviationAboveNoiseFloor = new RoutedUICommand(StringResources.strOneStandardDeviationAboveNoiseFloor, "EnableOneStandardDeviationAboveNoiseFloor", typeof(ViewCommands));
            EnableTwoStandardDeviationAboveNoiseFloor = new RoutedUICommand(StringResources.strTwoStandardDeviationAboveNoiseFloor, "EnableTwoStandardDeviationAboveNoiseFloor", typeof(ViewCommands));
            EnableInternalNoiseLevel = new RoutedUICommand(StringResources.strInternalNoiseLevel, "EnableInternalNoiseLevel", typeof(ViewCommands));
            EnableHistorialData = new RoutedUICommand(StringResources.strHistoricalData, "EnableHistorialData", typeof(ViewCommands));
        }

        /// <summary>
        /// Declared first but assigned last; order does not matter since each assignment is
        /// independent.
        /// </summary>
        public static RoutedUICommand EnableHistorialData { get; private set; }
        public static RoutedUICommand EnableNormativeData { get; private set; }

        public static RoutedUICommand EnableL1L2 { get; private set; }

        public static RoutedUICommand EnableNoiseFloor { get; private set; }

        public static RoutedUICommand EnableOneStandardDeviationAboveNoiseFloor { get; private set; }

        public static RoutedUICommand EnableTwoStandardDeviationAboveNoiseFloor { get; private set; }

        public static RoutedUICommand EnableInternalNoiseLevel { get; private set; }
    }
}
