/*
 * Lays out a single child normally and uses the attached IsOverflowed property, set on the child,
 * to flag whether the child wants more height than it is offered.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    [ExcludeFromCodeCoverage]
    public class OverflowDecorator : Decorator
    {
        public static readonly DependencyProperty IsOverflowedProperty =
            DependencyProperty.RegisterAttached("IsOverflowed", typeof(bool), typeof(OverflowDecorator), new UIPropertyMetadata(false));

        public static bool GetIsOverflowed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsOverflowedProperty);
        }

        public static void SetIsOverflowed(DependencyObject obj, bool value)
        {
            obj.SetValue(IsOverflowedProperty, value);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (Child != null)
            {
                // The first measure lets the height grow without limit to find the child's natural
                // height. A child that wants 300 inside a 200-high constraint gets IsOverflowed
                // set to true.
                var unboundedSize = new Size(constraint.Width, double.PositiveInfinity);
                Child.Measure(unboundedSize);

                if (Child.DesiredSize.Height > constraint.Height)
                {
                    SetIsOverflowed(Child, true);
                }
                else
                {
                    Child.ClearValue(IsOverflowedProperty);
                }

                // Measuring again with the real constraint keeps the DesiredSize that is returned
                // within bounds.
                Child.Measure(constraint);
                return Child.DesiredSize;
            }

            return new Size(0, 0);
        }
    }
}
