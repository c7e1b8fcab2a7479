using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// One SOAE peak as the SE legend lists it: frequency (Hz), level, noise and their difference (dB).
    /// </summary>
    public class Peak
    {
        public double Frequency { get; set; }

        public double Level { get; set; }

        public double Noise { get; set; }

        public double Snr { get; set; }
    }

    /// <summary>
    /// A TE/SE legend line: the common legend line with the curve's sweep counts and time (data tab),
    /// its SOAE peaks (SE) and its band statistics turned into rows (TE).
    /// </summary>
    public class TeSeLegendLineProperties : LegendLineProperties
    {
        public static readonly DependencyProperty AcceptedProperty =
            DependencyProperty.Register("Accepted", typeof(int), typeof(TeSeLegendLineProperties), new UIPropertyMetadata(0));

        public static readonly DependencyProperty RejectedProperty =
            DependencyProperty.Register("Rejected", typeof(int), typeof(TeSeLegendLineProperties), new UIPropertyMetadata(0));

        public static readonly DependencyProperty TimeProperty =
            DependencyProperty.Register("Time", typeof(int), typeof(TeSeLegendLineProperties), new UIPropertyMetadata(0));

        public static readonly DependencyProperty CurveResultProperty =
            DependencyProperty.Register("CurveResult", typeof(string), typeof(TeSeLegendLineProperties), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty TeSeOaeDataProperty =
            DependencyProperty.Register("TeSeOaeData", typeof(TeSeOaeData), typeof(TeSeLegendLineProperties), new UIPropertyMetadata(null));

        private readonly ObservableCollection<Peak> peaks = new ObservableCollection<Peak>();

        private readonly ObservableCollection<double[]> statisticList = new ObservableCollection<double[]>();

        public int Accepted
        {
            get { return (int)GetValue(AcceptedProperty); }
            set { SetValue(AcceptedProperty, value); }
        }

        public int Rejected
        {
            get { return (int)GetValue(RejectedProperty); }
            set { SetValue(RejectedProperty, value); }
        }

        /// <summary>
        /// The curve's result as shown in the legend; empty while there is none.
        /// </summary>
        public string CurveResult
        {
            get { return (string)GetValue(CurveResultProperty); }
            set { SetValue(CurveResultProperty, value); }
        }

        public int Time
        {
            get { return (int)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        /// <summary>
        /// The curve the line shows; ContainsData follows it.
        /// </summary>
        public TeSeOaeData TeSeOaeData
        {
            get { return (TeSeOaeData)GetValue(TeSeOaeDataProperty); }
            set
            {
                SetValue(TeSeOaeDataProperty, value);
                this.ContainsData = value != null;
            }
        }

        /// <summary>
        /// The SOAE peaks of the curve; the SE view fills the list in place.
        /// </summary>
        public ObservableCollection<Peak> Peaks
        {
            get { return peaks; }
        }

        /// <summary>
        /// The band statistics, one row per quantity (frequency, emission strength, SNR, correlation)
        /// and one column per band, in the bands' order.
        /// </summary>
        public ObservableCollection<double[]> StatisticList
        {
            get { return statisticList; }
        }

        /// <summary>
        /// Turns the curve's per-band statistics into the rows of StatisticList; a curve without
        /// statistics leaves the list empty.
        /// </summary>
        public void TransposeTheStatisticList(TeSeOaeData teSeOaeData)
        {
            statisticList.Clear();
            if (teSeOaeData == null || teSeOaeData.Statistics == null)
            {
                return;
            }
            List<TeSeBandStatistics> bands = teSeOaeData.Statistics.Cast<TeSeBandStatistics>().ToList();
            statisticList.Add(bands.Select(b => b.Frequency).ToArray());
            statisticList.Add(bands.Select(b => b.EmissionStrength).ToArray());
            statisticList.Add(bands.Select(b => b.SNRatio).ToArray());
            statisticList.Add(bands.Select(b => b.Correlation).ToArray());
        }
    }
}
