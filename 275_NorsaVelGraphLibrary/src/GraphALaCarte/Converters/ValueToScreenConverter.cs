/*
 * Multi-binding converter that turns a sequence of data points into a screen PointCollection. It
 * expects the points first, then the X converter, then the Y converter. Too few values or wrong
 * types yield DependencyProperty.UnsetValue. Each point is mapped with ConvertToView, using each
 * converter's stored view range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace NorsaVel.GraphLibrary.GraphALaCarte.Converters
{
    public class ValueToScreenConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 3)
            {
                return DependencyProperty.UnsetValue;
            }

            var pointsValues = values[0] as IEnumerable<Point>;
            var xConverter = values[1] as IGraphViewConverter;
            var yConverter = values[2] as IGraphViewConverter;

            if (pointsValues == null || xConverter == null || yConverter == null)
            {
                return DependencyProperty.UnsetValue;
            }

            var convertedPoints = new List<Point>();
            
            foreach (var point in pointsValues)
            {
                convertedPoints.Add(new Point(xConverter.ConvertToView(point.X), yConverter.ConvertToView(point.Y)));
            }

            return new PointCollection(convertedPoints);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Conversion is one-way only; converting screen points back always throws.
            throw new NotSupportedException();
        }
    }
}
