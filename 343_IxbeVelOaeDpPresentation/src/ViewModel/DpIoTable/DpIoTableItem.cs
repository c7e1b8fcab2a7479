using System;
using System.Collections.ObjectModel;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpIoTable
{
/// <summary>
    /// A single DP measurement within the DPIO module - used for display in a table (report).
    /// </summary>
    public class DpIoTableItem : ViewModelBase, IEquatable<DpIoTableItem>
    {
        /// <summary>
        /// Header text to display above the four DP table rows (One per curve). The text can be displayed or hidden
        /// by setting ShowDpHeader in the DP Table Report settings.
        /// </summary>
        public string DpTableHeader
        {
            // Each property is stored by its string key in the base class, so a key that differs
            // from the property name would store the value under another entry.
            get { return GetValue<string>("DpTableHeader"); }
            set { SetValue("DpTableHeader", value); }
        }

        /// <summary>
        /// User comment on the DP measurement.
        /// </summary>
        public string Title
        {
            get { return GetValue<string>("Title"); }
            set { SetValue("Title", value); }
        }

        /// <summary>
        /// Date and time of the DP measurement (string formatted in local time zone).
        /// </summary>
        public string TimeStampString
        {
            get { return GetValue<string>("TimeStampString"); }
            set { SetValue("TimeStampString", value); }
        }

        /// <summary>
        /// The gain multiplier (GM) assumed for the DP measurement.
        /// </summary>
        public double GM
        {
            get { return GetValue<double>("GM"); }
            set { SetValue("GM", value); }
        }

        /// <summary>
        /// The fixed test frequency used for DP measurements at various L1 dB levels, in Hz.
        /// </summary>
        public double Frequency
        {
            get { return GetValue<double>("Frequency"); }
            set { SetValue("Frequency", value); }
        }

        /// <summary>
        /// The DP curve associated with these data:<para />
        ///  -[1] DP at fixed L2-L1 differential native units.<para />
        ///  -[2] DP at fixed L2-L1 differential Pa.<para />
        ///  -[3] DP at fixed L2/L1 ratio Pa.<para />
        ///  -[4] DP at fixed fundamental (L2) native units.<para />
        /// </summary>
        public int CurveId
        {
            get { return GetValue<int>("CurveId"); }
            set { SetValue("CurveId", value); }
        }

        /// <summary>
        /// The Serial Number of the CAT402A instrument used for the DP measurement.
        /// </summary>
        public int DeviceSerialNo
        {
            get { return GetValue<int>("DeviceSerialNo"); }
            set { SetValue("DeviceSerialNo", value); }
        }

        /// <summary>
        /// The last DATE the CAT402A instrument was factory calibrated (string, date only, formatted in local time).
        /// </summary>
        public string CalibrationDateString
        {
            get { return GetValue<string>("CalibrationDateString"); }
            set { SetValue("CalibrationDateString", value); }
        }

        /// <summary>
        /// Signal to Noise Ratio of the DP measurement.
        /// </summary>
        public double SNR
        {
            get { return GetValue<double>("SNR"); }
            set { SetValue("SNR", value); }
        }

        /// <summary>
        /// The collection of DpIOTableTestPoints as measured at each L1/L2 pair, during the DPIO test sequence.
        /// Measurement points can be plotted on the DP curve charts.
        /// Test points for a given DP measurement can be visualised by each DpIoTable object.
        /// </summary>
        public ObservableCollection<DpIoTableTestPoint> Points
        {
            get { return GetValue<ObservableCollection<DpIoTableTestPoint>>("Points"); }
            set { SetValue("Points", value); }
        }

        /// <summary>
        /// The mean DP amplitude over all measurements for the module report.
        /// </summary>
        public double DPAmplitude
        {
            get { return GetValue<double>("DPAmplitude"); }
            set { SetValue("DPAmplitude", value); }
        }

        /// <summary>
        /// PASS, FAIL, or NOT SET (Less than 4 DP measurements were performed).
        /// </summary>
        public string OverallPass
        {
            get { return GetValue<string>("OverallPass"); }
            set { SetValue("OverallPass", value); }
        }

        /// <summary>
        /// Indicates the strength of linear correlation between the DP spectrum
        /// and the reference f (fundamental stimulus) signal. (0.0 - 1.0).
        /// Better correlation indicates a more confident DP measurement and is ideally close to 1.
        /// Null correlation is ignored - the final correlation is either valid, or it is 0.0.
        /// </summary>
        public double? Correlation
        {
            // The value is read back as a plain double, so a stored null comes back as 0.0; two
            // items with null and 0.0 correlation therefore compare as equal.
            get { return GetValue<double>("Correlation"); }
            set { SetValue("Correlation", value); }
        }

        /// <summary>
        /// The colour used to display and print the pass/fail/notSet text for the DP measurement,
        /// in accordance with the ANSI standard. This is determined by the custom DP Table Report settings.
        /// </summary>
        public System.Windows.Media.Brush AcceptanceCriteriaBrush
        {
            get { return GetValue<System.Windows.Media.Brush>("AcceptanceCriteriaBrush"); }
            set { SetValue("AcceptanceCriteriaBrush", value); }
        }

        /// <summary>
        /// The display name for the DpIoTableItem defined by each dynamic measurement.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Every item returns the same fixed name whatever its measurement holds.
                return "DP Table Item";
            }
        }

        /// <summary>
        /// Initializes the presentation component. The function is required to be invoked immediately after instantiation.
        /// </summary>
        /// <param name="settings">The settings of the current dynamic instance representing the component.</param>
        public void Initialize(ReportElementSettingsVO settings)
        {
            // All setup work goes through SettingsUpdated, so anything added there also runs when
            // the component is first created.
            SettingsUpdated(settings);
        }

        /// <summary>
        /// A dynamic object that supports arbitrary height will still require some basis for the initial size.
        /// The minimum height should be less than the original height.
        /// </summary>
        public double MinHeight
        {
            // This minimum of 200 stays below the original width of 450.
            get { return 200; }
        }

        /// <summary>
        /// A dynamic object that supports arbitrary width will still require some basis for the initial size.
        /// The minimum width should be less than the original width.
        /// </summary>
        public double MinWidth
        {
            get { return 200; }
        }

        /// <summary>
        /// Based on the value of OriginalWidth and OriginalHeight the Reporting module will decide whether or not the dynamic object must
        /// maintain its aspect ratio or can be resized freely.
        /// </summary>
        public double OriginalHeight
        {
            // NaN is returned in place of a fixed height, while the width is fixed at 450, so the
            // height is left open when the element is placed in a report.
            get { return double.NaN; }
        }

        /// <summary>
        /// The width of the component to be used on initial insert to the report template
        /// </summary>
        public double OriginalWidth
        {
            get { return 450; }
        }

        /// <summary>
        /// Called when the settings instance shared between ReportEditing framework and the plug-in DLL implementing this interface is updated.
        /// </summary>
        /// <param name="settings">Reference to the updated settings instance.</param>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
        }

        #region IEquatable

        /// <summary>
        /// Whether this DpIoTable is the same as another DpIoTable. Used to sort and select at report time.
        /// </summary>
        /// <param name="dpTableItem">The item to compare with.</param>
        /// <returns>Whether this table is the same as another table.</returns>
        public bool Equals(DpIoTableItem dpTableItem)
        {
            // Only the header, title, frequency, GM, device serial number, SNR, amplitude, pass
            // text and correlation are compared here, so two items that differ only in curve,
            // timestamp, calibration date or brush still count as equal.
            if (DpTableHeader == dpTableItem.DpTableHeader &&
                Title == dpTableItem.Title &&
                Frequency == dpTableItem.Frequency &&
                GM == dpTableItem.GM &&
                DeviceSerialNo == dpTableItem.DeviceSerialNo &&
                SNR == dpTableItem.SNR &&
                DPAmplitude == dpTableItem.DPAmplitude &&
                OverallPass == dpTableItem.OverallPass &&
                Correlation == dpTableItem.Correlation)
            {
                // Both Points collections are read without a null check, so either item having no
                // Points set would throw here rather than return false.
                if (Points.Count == dpTableItem.Points.Count)
                {
                    // Points are matched by position, so the same test points in a different order
                    // make the items unequal.
                    for (int i = 0; i < Points.Count; i++)
                    {
                        // Any one point that differs ends the comparison at once with false.
                        if (!Points[i].Equals(dpTableItem.Points[i])) return false;
                    }
                }
                else
                {
                    return false;
                }

                // The scalar fields and every point matched pairwise, including the case where
                // both collections are empty.
                return true;
            }

            return false;
        }

        #endregion
    }
}
