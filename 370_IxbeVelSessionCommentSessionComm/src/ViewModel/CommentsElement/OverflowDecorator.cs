/*
 * A Border that checks whether its single child needs more height than it is given and records the
 * result on that child as the attached IsOverflowed property. The child can react to that flag
 * through bindings or triggers, while the border still measures the child within the real
 * constraint.
 */
namespace IxbeVel.SessionComment.SessionCommentPresentation.ViewModel.CommentsElement
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    [ExcludeFromCodeCoverage]
    // A Border (a Decorator with a background): the comment view sets its Background
    public class OverflowDecorator : Border
    {
        /// <summary>
        /// Attached bool that defaults to false; clearing it returns the child to false.
        /// </summary>
        public static readonly DependencyProperty IsOverflowedProperty =
            DependencyProperty.RegisterAttached("IsOverflowed", typeof(bool),
            typeof(OverflowDecorator),
            new UIPropertyMetadata(false));

        public static bool GetIsOverflowed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsOverflowedProperty);
        }
        public static void SetIsOverflowed(DependencyObject obj, bool value)
        {
            obj.SetValue(IsOverflowedProperty, value);
        }

        /// <summary>
        /// Measures the child first with the available width and unlimited height to get its
        /// natural height. If that is taller than the constraint the child is flagged, for example
        /// 60 against 28, and otherwise the flag is cleared. A second measure within the real
        /// constraint sets the size returned; with no child the result is 0 by 0.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (Child != null)
            {
                Size childConstraint = new Size(constraint.Width, double.PositiveInfinity);
                Child.Measure(childConstraint);
                if (Child.DesiredSize.Height > constraint.Height)
                {
                    SetIsOverflowed(Child, true);
                }
                else
                {
                    Child.ClearValue(IsOverflowedProperty);
                }
                Child.Measure(constraint);

                return Child.DesiredSize;
            }
            else
            {
                return new Size(0, 0);
            }
        }
    }
}
