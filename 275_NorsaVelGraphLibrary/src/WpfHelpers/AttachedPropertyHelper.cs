/*
 * Registers a Boolean attached property, ValueToCompare, that any DependencyObject can carry, with
 * the static getter and setter that read and write it through GetValue and SetValue.
 */
using System.Windows;

namespace NorsaVel.GraphLibrary.WpfHelpers
{
    public class AttachedPropertyHelper : DependencyObject
    {
        public static readonly DependencyProperty ValueToCompareProperty =
            DependencyProperty.RegisterAttached("ValueToCompare", typeof(bool), typeof(AttachedPropertyHelper));

        public static bool GetValueToCompare(DependencyObject obj)
        {
            return (bool)obj.GetValue(ValueToCompareProperty);
        }

        public static void SetValueToCompare(DependencyObject obj, bool value)
        {
            obj.SetValue(ValueToCompareProperty, value);
        }
    }
}
