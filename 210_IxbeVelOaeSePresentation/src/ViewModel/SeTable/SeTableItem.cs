using System.Collections.ObjectModel;
using System.Windows.Media;
using IxbeVel.Oae.CommonOaePresentation;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Oae.SePresentation.ViewModel.SeTable
{
    /// <summary>
    /// One SOAE test as the SOAE table shows it: header, title and time, device data, probe-fit
    /// correlation and the SOAE peaks found.
    /// </summary>
    public class SeTableItem : ViewModelBase
    {
        /// <summary>
        /// SE information header
        /// </summary>
        public string SeTableHeader
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Title of the measurement button
        /// </summary>
        public string Title
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// SE time stamp
        /// </summary>
        public string TimeStampString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Curve id of the SE test
        /// </summary>
        public int CurveId
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        /// <summary>
        /// Colour of the curve in the SE graph
        /// </summary>
        public Brush CurveColor
        {
            get => GetValue<Brush>();
            set => SetValue(value);
        }

        /// <summary>
        /// Device serial number
        /// </summary>
        public int DeviceSerialNo
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        /// <summary>
        /// Probe calibration date
        /// </summary>
        public string CalibrationDateString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Probe fit correlation
        /// </summary>
        public double Correlation
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// The SOAE selection criterion the peaks were found with
        /// </summary>
        public double? SOAECriteria
        {
            get => GetValue<double?>();
            set => SetValue(value);
        }

        /// <summary>
        /// The SOAE peaks found
        /// </summary>
        public ObservableCollection<SoaePeak> SoaePeaks
        {
            get => GetValue<ObservableCollection<SoaePeak>>();
            set => SetValue(value);
        }

        /// <summary>
        /// Text shown when no peak was found
        /// </summary>
        public string MessageOnNoPeaks
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
    }
}
