/*
 * Holds one row of audiogram conditions for display. The audiogram date, serial number and
 * calibration date are strings, and a brush and a dash pattern draw the row's legend line.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.AudiogramConditionsTable
{
    public class AudiogramConditions:ViewModelBase
    {
        /// <summary>
        /// Every property stores its value in the base class under a key equal to its own name, so
        /// renaming a property means changing its key string too.
        /// </summary>
        public string AudiogramDate
        {
            get { return GetValue<string>("AudiogramDate"); }
            set { SetValue("AudiogramDate", value); }
        }

        public string SerialNumber
        {
            get { return GetValue<string>("SerialNumber"); }
            set { SetValue("SerialNumber", value); }
        }

        public string CalibrationDate
        {
            get { return GetValue<string>("CalibrationDate"); }
            set { SetValue("CalibrationDate", value); }
        }

        public Brush LegendBrush
        {
            get { return GetValue<Brush>("LegendBrush"); }
            set { SetValue("LegendBrush", value); }
        }

        public DoubleCollection LegendDashArray
        {
            get { return GetValue<DoubleCollection>("LegendDashArray"); }
            set { SetValue("LegendDashArray", value); }
        }
    }
}
