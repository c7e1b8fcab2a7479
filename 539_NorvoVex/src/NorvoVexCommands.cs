/*
 * Declares shared routed commands for the filter and search actions, which views bind and handle
 * by reference.
 */
using System.Windows.Input;
namespace NorvoVex
{
    public static class NorvoVexCommands
    {
        /// <summary>
        /// Static fields, so every window that binds these gets the same command instances.
        /// </summary>
        public static RoutedCommand ClearFilterCommand = new RoutedCommand();
        public static RoutedCommand CloseFilterCommand = new RoutedCommand();
        public static RoutedCommand LoadFilterCommand = new RoutedCommand();
        public static RoutedCommand SaveFilterCommand = new RoutedCommand();
        public static RoutedCommand DeleteFilterCommand = new RoutedCommand();
        public static RoutedCommand SearchUpCommand = new RoutedCommand();
        public static RoutedCommand SearchDownCommand = new RoutedCommand();
        public static RoutedCommand SearchCommand = new RoutedCommand();
    }
}
