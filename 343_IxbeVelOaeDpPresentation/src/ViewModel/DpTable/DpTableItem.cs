/*
 * Holds the data for one DP table view: header and title text, device and curve details, summary
 * values and an ordered list of test points. Each value is kept through the base class's
 * GetValue/SetValue. Equals gives value equality over part of these fields plus the points in
 * order, and hands each point pair to DpTableTestPoint.Equals.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpTable
{
    public class DpTableItem : NorsaVel.WpfMvvm.ViewModelBase, IEquatable<DpTableItem>
    {
        public String DpTableHeader
        {
            get => GetValue<String>();
            set => SetValue(value);
        }

        public String Title
        {
            get => GetValue<String>();
            set => SetValue(value);
        }
       
        public String TimeStampString
        {
            get => GetValue<String>();
            set => SetValue(value);
        }

        public int CurveId
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        public int DeviceSerialNo
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        public String CalibrationDateString
        {
            get => GetValue<String>();
            set => SetValue(value);
        }

        public double SNR
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// Row order matters to Equals, which compares points index by index.
        /// </summary>
        public ObservableCollection<DpTableTestPoint> Points
        {
            get => GetValue<ObservableCollection<DpTableTestPoint>>();
            set => SetValue(value);
        }

        public double DPAmplitude
        {
            get => GetValue<double>();
            set => SetValue(value);
        }
     


        public String OverallPass
        {
            get => GetValue<String>();
            set => SetValue(value);
        }

        public double? Correlation
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public System.Windows.Media.Brush AcceptanceCriteriaBrush
        {
            get => GetValue<Brush>();
            set => SetValue(value);
        }

        /// <summary>
        /// Fixed layout values that no setter changes: minimum size 200 by 200, starting width 450,
        /// starting height NaN.
        /// </summary>
        public String DisplayName => "DP Table Item";


        /// <summary>
        /// Settings handling goes through SettingsUpdated, so first setup and later changes take
        /// one path; the settings object is not stored.
        /// </summary>
        public void Initialize(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public double MinHeight => 200;

        public double MinWidth => 200;

        public double OriginalHeight => double.NaN;

        public double OriginalWidth => 450;

        public void SettingsUpdated(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO settings)
        {
        }

        /// <summary>
        /// TimeStampString, CurveId, CalibrationDateString and AcceptanceCriteriaBrush are left
        /// out, so two items that differ only in those count as equal. The doubles are compared
        /// exactly with ==.
        /// </summary>
        public bool Equals(DpTableItem dpTableItem)
        {
            if (DpTableHeader == dpTableItem.DpTableHeader &&
                Title == dpTableItem.Title &&
                DeviceSerialNo == dpTableItem.DeviceSerialNo &&
                SNR == dpTableItem.SNR &&
                DPAmplitude == dpTableItem.DPAmplitude &&
                OverallPass == dpTableItem.OverallPass &&
                Correlation == dpTableItem.Correlation
            )
            {
                // A count mismatch fails at once; otherwise the first unequal pair ends the walk,
                // e.g. three points each that differ at index 1 return false at i = 1.
                if (Points.Count == dpTableItem.Points.Count)
                {
                    for (int i = 0; i < Points.Count; i++)
                    {
                        if (!Points[i].Equals(dpTableItem.Points[i]))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }

                // Also reached when both point lists are empty, so two items with no points can be
                // equal.
                return true;
            }



            return false;
        }
    }
}
