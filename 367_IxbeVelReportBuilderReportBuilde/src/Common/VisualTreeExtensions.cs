using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.ReportBuilder.ReportBuilder.Common
{
    /// <summary>
    /// Searches of the WPF visual tree used by the report builder view.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Every visual descendant of the given type, in depth-first order. The search goes on below
        /// a match, so containers nested in a group are found too.
        /// </summary>
        public static IEnumerable<T> FindAllChildrenOfType<T>(this DependencyObject parent) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                var match = child as T;
                if (match != null)
                {
                    yield return match;
                }

                foreach (T descendant in child.FindAllChildrenOfType<T>())
                {
                    yield return descendant;
                }
            }
        }
    }
}
