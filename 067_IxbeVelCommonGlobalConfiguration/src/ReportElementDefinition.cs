/*
 * Report element settings holding only a header background colour, which defaults to
 * LightSteelBlue.
 */
using System;
using System.Windows.Media;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Common.GlobalConfigurationModel
{
    /// <summary>
    /// Clone is needed because the read model stores a clone of this object from each update event.
    /// </summary>
    public class ReportElementDefinition : IReportElementConfiguration, ICloneable
    {
        public Color HeaderBackground { get; set; }
        public ReportElementDefinition()
        {
            HeaderBackground = Colors.LightSteelBlue;
        }
        
        /// <summary>
        /// Returns a fresh instance with the same header background.
        /// </summary>
        public object Clone()
        {
            return new ReportElementDefinition { HeaderBackground = HeaderBackground };
        }
    }
}
