/*
 * Supplies sample data for the threshold report deflection graph at design time: a small graph
 * with one sample reflex shape.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class ReflexThresholdReportDeflectionGraphDesignDataVM
        :ReflexThresholdReportDeflectionGraphVM
    {
        public ReflexThresholdReportDeflectionGraphDesignDataVM()
            :this(new Size(64,64))
        {
        }
        /// <summary>
        /// The axis limits come before DesignSize, so UpdateAxisConverters runs with the 0 to 2 and
        /// -0.15 to 0.05 range in place.
        /// </summary>
        public ReflexThresholdReportDeflectionGraphDesignDataVM(Size designSize)
        {
            XMin = 0;
            XMax = 2;
            YMin = -0.15;
            YMax = 0.05;
            DesignSize = designSize;
            // This shape also carries converters from its own constructor, which map 0 to 12 onto
            // 460 pixels.
            Shapes.Add(new ReflexShapeDesignDataVM());
        }
        private Size _designSize;
        public Size DesignSize
        {
            get { return _designSize; }
            set
            {
                _designSize = value;
                UpdateAxisConverters(_designSize);
            }
        }
    }
}
