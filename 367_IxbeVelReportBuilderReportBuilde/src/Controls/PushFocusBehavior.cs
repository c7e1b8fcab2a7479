/*
 * Gives keyboard focus to the attached element whenever the bound PushFocus property becomes true,
 * then writes false back to the bound source property.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Interactivity;

    [ExcludeFromCodeCoverage]
    public class PushFocusBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty PushFocusProperty =
          DependencyProperty.Register("PushFocus", typeof(bool), typeof(PushFocusBehavior), new PropertyMetadata(OnPushFocusChanged));

        public bool PushFocus
        {
            get { return (bool)GetValue(PushFocusProperty); }
            set { SetValue(PushFocusProperty, value); }
        }

        private static void OnPushFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var behavior = d as PushFocusBehavior;
                if (behavior != null)
                {
                    // Only a change to true does anything. Focus is set synchronously on the
                    // application dispatcher before the source property is reset through
                    // UIBehavior.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        behavior.AssociatedObject.Focus();
                    });
                    UIBehavior.UpdateBindingSource(behavior, PushFocusProperty);
                }
            }
        }
    }
}
