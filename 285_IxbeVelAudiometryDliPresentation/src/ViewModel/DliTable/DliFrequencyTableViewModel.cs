/*
 * Builds a fixed ten-row report table of DLI intensities, one row per frequency from 250 to 8000
 * Hz, with right- and left-ear columns. UpdateData runs from the base class when the selected DLI
 * data changes. It takes the first measurement for each ear and looks up the curve point at each
 * frequency. A missing ear or frequency gives an empty cell, never a missing row. In print mode
 * with ShowOnlyIfContent set, the element hides when every cell is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.DliModel.Interface;
using IxbeVel.Audiometry.DliPresentation.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable
{
    [GenerateLangText("DisplayName", "DLI Frequency Table")]
    [RegisterResource(@"ViewModel\DliTable\Resources.xaml")]
    [RegisterType(typeof(IDliFrequencyTableViewModel))]
    public class DliFrequencyTableViewModel : DliTableViewModelBase, IDliFrequencyTableViewModel
    {
        /// <summary>
        /// This key is used both to read the header setting and as the storage key of the
        /// HeaderText property.
        /// </summary>
        public const string HEADER_TEXT_KEY = "HeaderText";
        public double MinWidth => 400;
        public double MinHeight => 50;

        public double OriginalWidth => 400;
        public double OriginalHeight => 50;
        public string DisplayName => Lang.DisplayName();

        public string HeaderText
        {
            get => GetValue<string>(HEADER_TEXT_KEY);
            private set => SetValue(HEADER_TEXT_KEY, value);
        }

        public ObservableCollection<DliFrequencyTableDataItem> DliTableData { get; private set; }

        public DliFrequencyTableViewModel(IGUIMessenger messenger, ICurrentDliController currentDliController) : base(messenger, currentDliController)
        {
            DliTableData = new ObservableCollection<DliFrequencyTableDataItem>();
        }

        protected override void ParseSettings()
        {
            HeaderText = Settings.GetTranslatableSetting(HEADER_TEXT_KEY);
            base.ParseSettings();
        }

        /// <summary>
        /// The table is cleared and rebuilt each time, so it always ends with exactly ten rows.
        /// When there is no data set, both point lists stay null and every cell is empty.
        /// </summary>
        protected override void UpdateData()
        {
            DliTableData.Clear(); 
            IEnumerable<DliPoint> pointsRight = null;
            IEnumerable<DliPoint> pointsLeft = null;

            if (CurrentDliController.CurrentDliData?.DataSet != null && CurrentDliController.CurrentDliData != null)
            {
                pointsRight = GetEarSpecificDliTestData(CurrentDliController.CurrentDliData.DataSet, Ear.RIGHT);
                pointsLeft = GetEarSpecificDliTestData(CurrentDliController.CurrentDliData.DataSet, Ear.LEFT);
            }

            // Each row pairs a lookup frequency in Hz with its kHz label; for example, 1500 is
            // matched and shown as "1.5".
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 250, ".25"));
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 500, ".5"));
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 750, ".75"));
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 1000, "1"));
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 1500, "1.5"));
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 2000, "2"));
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 3000, "3"));
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 4000, "4"));
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 6000, "6"));
            DliTableData.Add(BuildDliFrequencyTableDataItem(pointsRight, pointsLeft, 8000, "8"));
        }

        private DliFrequencyTableDataItem BuildDliFrequencyTableDataItem(IEnumerable<DliPoint> pointsRight, IEnumerable<DliPoint> pointsLeft, double freq, string freqToDisplay)
        {
            var pointRight = FindPoint(pointsRight, freq);
            var pointLeft = FindPoint(pointsLeft, freq);

            return new DliFrequencyTableDataItem(freqToDisplay, 
                                               GetIntensityAsStringValue(pointRight), 
                                               GetIntensityAsStringValue(pointLeft));
        }

        /// <summary>
        /// Returns null when the ear has no curve or an empty one. Otherwise FirstOrDefault on the
        /// struct yields a default point when nothing matches; its Frequency differs from freq, so
        /// it is replaced by an all-NaN point. For example, 750 in a curve with only 500 and 1000
        /// ends as an empty cell.
        /// </summary>
        private DliPoint? FindPoint(IEnumerable<DliPoint> points, double freq)
        {
            if (points != null && points.Count() > 0)
            {
                // The match uses exact double equality, so a curve point must carry the frequency
                // exactly as listed in UpdateData.
                var item = points.FirstOrDefault(x => x.Frequency == freq);
                if (item.Frequency != freq)
                {
                    item = new DliPoint(double.NaN, double.NaN, double.NaN,double.NaN);
                }
                return item;
            }

            return null;
        }

        /// <summary>
        /// A null point and a NaN intensity both become an empty string; other values are formatted
        /// by double.ToString in the current culture.
        /// </summary>
        private string GetIntensityAsStringValue(DliPoint? point)
        {
            if (point == null || double.IsNaN(point.Value.Intensity))
                return string.Empty;

            return point.Value.Intensity.ToString();
        }

        /// <summary>
        /// Only the first measurement targeting the ear is used. The method returns its Curve, or
        /// null when no measurement targets that ear.
        /// </summary>
        private IEnumerable<DliPoint> GetEarSpecificDliTestData(DliTest test, Ear ear)
        {
            if (test == null || test.Measurements == null)
                return null;

            return test.Measurements.FirstOrDefault(x => x.Condition.TargetEar == ear)?.Curve;
        }

        /// <summary>
        /// In print mode with ShowOnlyIfContent set, the element starts hidden and is shown once
        /// any row has a right or left value. In design mode, or without the setting, it is always
        /// shown.
        /// </summary>
        protected override void EnsureElementVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = true;
                foreach (var dliTableDataItem in DliTableData)
                {
                    if (!string.IsNullOrEmpty(dliTableDataItem.Right) || !string.IsNullOrEmpty(dliTableDataItem.Left))
                    {
                        HideElement = false;
                        return;
                    }
                }
            }
            else
            {
                HideElement = false;
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Loads the localized display name from this class's embedded resources, and throws if
            /// the key is missing instead of returning null.
            /// </summary>
            public static string DisplayName()
            {
                var value = _rm.GetString("DisplayName");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: DisplayName");
                return value;
            }
            private static readonly System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(@"IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable.DliFrequencyTableViewModel", typeof(DliFrequencyTableViewModel).Assembly);
        }
    }
}
