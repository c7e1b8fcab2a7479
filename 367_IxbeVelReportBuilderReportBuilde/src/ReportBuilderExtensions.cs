/*
 * Helpers for container element view models and commands: the size getters prefer the actual size
 * and fall back to the declared size, and TearCommand tears down commands that are DelegateCommand
 * instances.
 */
using NorsaVel.WpfMvvm;
using System.Windows.Input;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder
{
    public static class ReportBuilderExtensions
    {
        public static double GetWidth(this IContainerElementViewModel item)
        {
            // An ActualWidth of exactly 0 falls back to the declared Width, so a Width of 120 is
            // returned until ActualWidth becomes non-zero.
            if (item.ActualWidth == 0)
            {
                return item.Width;
            }

            return item.ActualWidth;
        }

        public static double GetHeight(this IContainerElementViewModel item)
        {
            if (item.ActualHeight == 0)
            {
                return item.Height;
            }

            return item.ActualHeight;
        }

        /// <summary>
        /// The `as` cast combined with `?.` makes this a no-op for null and for any ICommand that
        /// is not a DelegateCommand.
        /// </summary>
        public static void TearCommand(this ICommand commandToTear)
        {
            (commandToTear as DelegateCommand)?.Teardown();
        }
    }
}
