/*
 * Turns a condition string into a bool for bindings. Empty text gives FallBackValue, or UnsetValue
 * when FallBackValue is unset. The literals "true" and "false" are answered directly. Any other
 * text is evaluated by the IApplicationDataProvider resolved from the service locator. The
 * conversion is one-way.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

using Jaltatec.Bootstrapper.Mainview;
using CommonServiceLocator;

namespace Jaltatec.Bootstrapper.Converters
{
    public class ExpressionEvaluateConverter : IValueConverter
    {
        IApplicationDataProvider _applicationDataProvider;

        public bool? FallBackValue { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The provider is looked up again on every conversion, so the locator must be
            // configured before the first binding runs.
            _applicationDataProvider = ServiceLocator.Current.GetInstance<IApplicationDataProvider>();
            var expression = value as string;

            if(string.IsNullOrEmpty(expression))
            {
                return FallBackValue ?? (object)DependencyProperty.UnsetValue;
            }

            if(expression == "true")
            {
                return true;
            }
            if (expression == "false")
            {
                return false;
            }

            return _applicationDataProvider.EvaluateCondition(expression);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
