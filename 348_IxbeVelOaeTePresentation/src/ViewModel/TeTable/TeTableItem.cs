using System.Windows.Media;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Oae.TePresentation.ViewModel.TeTable
{
    public class TeTableItem : ViewModelBase
    {
        /// <summary>
        /// TE Information Header
        /// </summary>
        public string TeTableHeader
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// SE title indicating position in SE list wrt. selected masterCurve
        /// </summary>
        public string Title
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// SE TimeStamp
        /// </summary>
        public string TimeStampString
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// MasterCurve ID for current SE
        /// </summary>
        public int CurveId
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        /// <summary>
        /// Device serial number
        /// </summary>
        public int DeviceSerialNo {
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
        /// Stimulus Level 
        /// </summary>
        public double Level
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// Stimulus Mode
        /// </summary>
        public string Mode
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Brush that colors the result based on the test.
        /// </summary>
        public Brush AcceptanceCriteriaBrush
        {
            get => GetValue<Brush>();
            set => SetValue(value);
        }

        /// <summary>
        /// AcceptanceCriteria Result
        /// </summary>
        public string Result
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Probe Fit Correlation
        /// </summary>
        public double ProbeFitCorrelation
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// TE data for 1kHz
        /// </summary>
        public TeTablePoint TePointF1000
        {
            get => GetValue<TeTablePoint>();
            set => SetValue(value);
        }

        /// <summary>
        /// TE data for 1,5kHz
        /// </summary>
        public TeTablePoint TePointF1500
        {
            get => GetValue<TeTablePoint>();
            set => SetValue(value);
        }

        /// <summary>
        /// TE data for 2kHz
        /// </summary>
        public TeTablePoint TePointF2000
        {
            get => GetValue<TeTablePoint>();
            set => SetValue(value);
        }

        /// <summary>
        /// TE data for 3kHz
        /// </summary>
        public TeTablePoint  TePointF3000
        {
            get => GetValue<TeTablePoint>();
            set => SetValue(value);
        }

        /// <summary>
        /// TE data for 4kHz
        /// </summary>
        public TeTablePoint TePointF4000
        {
            get => GetValue<TeTablePoint>();
            set => SetValue(value);
        }

        /// <summary>
        /// Total TE data calculated for all frequency test points (F1, F2, F3, ... Fn)
        /// </summary>
        public TeTablePoint TePointFAll
        {
            get => GetValue<TeTablePoint>();
            set => SetValue(value);
        }

        /// <summary>
        /// Settings are not stored on the item; both entry points currently leave it unchanged.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Fixed layout limits for the report element; NaN height lets the layout size the
        /// element's height.
        /// </summary>
        public double MinHeight => 200;
        public double MinWidth => 200;
        public double OriginalHeight => double.NaN;
        public double OriginalWidth => 450;

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
        }

        /// <summary>
        /// This compares report-visible values with another item. CurveId, TimeStampString,
        /// CalibrationDateString and AcceptanceCriteriaBrush are not compared, so items differing
        /// only in those still match.
        /// </summary>
        public bool Validate(TeTableItem teTableItem)
        {
            if (TeTableHeader != teTableItem.TeTableHeader) return false;
            if (Title != teTableItem.Title) return false;
            if (DeviceSerialNo != teTableItem.DeviceSerialNo) return false;
            // Exact floating-point comparison: values must be bit-identical apart from rounding,
            // and a NaN on either side never matches.
            if (Level != teTableItem.Level) return false;
            if (Mode != teTableItem.Mode) return false;
            if (Result != teTableItem.Result) return false;
            if (ProbeFitCorrelation != teTableItem.ProbeFitCorrelation) return false;

            // Every point must be non-null on this item, or a NullReferenceException is thrown.
            // Evaluation stops at the first point that differs.
            if (!(
                TePointF1000.Validate(teTableItem.TePointF1000) &&
                TePointF1500.Validate(teTableItem.TePointF1500) &&
                TePointF2000.Validate(teTableItem.TePointF2000) &&
                TePointF3000.Validate(teTableItem.TePointF3000) &&
                TePointF4000.Validate(teTableItem.TePointF4000) &&
                TePointFAll.Validate(teTableItem.TePointFAll)
                )) return false;

            return true;
        }
    }
}
