/*
 * WPF converter that returns true for null, empty or non-string values; converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.View
{
	public class CommentNullOrEmptyChecker : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return string.IsNullOrEmpty(value as string);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
