/*
 * Declares two inheritable attached int properties, PageNumber and TotalPages, that any element
 * can carry, so elements in a subtree read the value set on their nearest ancestor. The static
 * getters and setters are the accessors that code and markup use for them.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    using System.Windows;

    [ExcludeFromCodeCoverage]
    public class Report
    {
        /// <summary>
        /// Defaults to 0 and binds two-way by default, so a binding to it writes changes back to
        /// its source without an explicit Mode.
        /// </summary>
        public static readonly DependencyProperty PageNumberProperty =
            DependencyProperty.RegisterAttached("PageNumber", typeof (int), typeof (Report),
                new FrameworkPropertyMetadata(0,
                    FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Also defaults to 0 and inherits, but bindings to it stay one-way unless a Mode is given.
        /// </summary>
        public static readonly DependencyProperty TotalPagesProperty =
            DependencyProperty.RegisterAttached("TotalPages", typeof (int), typeof (Report),
                new FrameworkPropertyMetadata(0,
                    FrameworkPropertyMetadataOptions.Inherits));

        public static int GetPageNumber(DependencyObject obj)
        {
            return (int) obj.GetValue(PageNumberProperty);
        }

        public static void SetPageNumber(DependencyObject obj, int value)
        {
            obj.SetValue(PageNumberProperty, value);
        }

        public static int GetTotalPages(DependencyObject obj)
        {
            return (int) obj.GetValue(TotalPagesProperty);
        }

        public static void SetTotalPages(DependencyObject obj, int value)
        {
            obj.SetValue(TotalPagesProperty, value);
        }
    }
}
