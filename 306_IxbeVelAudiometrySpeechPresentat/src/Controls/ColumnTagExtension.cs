/*
 * Holds a ColumnTag dependency property of type TableHeaders, defaulting to null, with static
 * GetColumnTag and SetColumnTag helpers that read and write it on any DependencyObject.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    [ExcludeFromCodeCoverage]
    public class ColumnTagExtension : DependencyObject
    {
        public static readonly DependencyProperty ColumnTagProperty =
            DependencyProperty.Register("ColumnTag", typeof(TableHeaders), typeof(ColumnTagExtension),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Returns the raw object, so an unset tag comes back as null and callers cast it
        /// themselves.
        /// </summary>
        public static object GetColumnTag(DependencyObject dependencyObject)
        {
            return dependencyObject.GetValue(ColumnTagProperty);
        }

        public static void SetColumnTag(DependencyObject dependencyObject, TableHeaders value)
        {
            dependencyObject.SetValue(ColumnTagProperty, value);
        }
    }
}
