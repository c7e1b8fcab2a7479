/*
 * Holds the view-model types for a four-level tree. Each data type holds one node per ear, each
 * ear node holds its session nodes, and each session node holds curve leaves. The two upper levels
 * are fixed once built: private setters and no change notification. Only a session's curve list
 * and expansion state, and a curve's check state and font weight, raise PropertyChanged, so only
 * these follow later changes in a bound tree. Every child list is an ObservableCollection, so
 * items added or removed later also reach the bound tree.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// The historical data tree of one OAE data type: one entry per ear (see HistoricalDataDialog).
    /// </summary>
    public class AllSummaryOverview
    {
        public AllSummaryOverview(OaeDataType oaeDataType, ObservableCollection<AllSummaryOverviewOneOaeDataType> allSummaryOverviewOneOaeDataType)
        {
            OaeDataType = oaeDataType;
            AllSummaryOverviewOneOaeDataType = allSummaryOverviewOneOaeDataType;
        }

        public OaeDataType OaeDataType { get; private set; }

        public ObservableCollection<AllSummaryOverviewOneOaeDataType> AllSummaryOverviewOneOaeDataType { get; private set; }
    }

    /// <summary>
    /// The sessions (actions) of one ear, framed in the ear's colour.
    /// </summary>
    public class AllSummaryOverviewOneOaeDataType
    {
        public AllSummaryOverviewOneOaeDataType(Ear ear, Brush frameBrush, ObservableCollection<SummaryOverviewOneEar> summaryOverviewOneEar)
        {
            Ear = ear;
            FrameBrush = frameBrush;
            SummaryOverviewOneEar = summaryOverviewOneEar;
        }

        public Ear Ear { get; private set; }

        public Brush FrameBrush { get; private set; }

        public ObservableCollection<SummaryOverviewOneEar> SummaryOverviewOneEar { get; private set; }
    }

    /// <summary>
    /// One session node of the tree: its time stamp as header, its curves as children.
    /// </summary>
    public class SummaryOverviewOneEar : INotifyPropertyChanged
    {
        /// <summary>
        /// The constructor writes the backing fields directly, so building a node raises no
        /// PropertyChanged.
        /// </summary>
        private ObservableCollection<CurvesSummary> dpCurvesSummary;
        private bool isExpanded;

        public SummaryOverviewOneEar(DateTime headerSummary, ObservableCollection<DataEntitySummary> dataEntitySummaries, ObservableCollection<CurvesSummary> dpCurvesSummary, bool isExpanded)
        {
            HeaderSummary = headerSummary;
            // Has no setter beyond the constructor and no notification; the collection object
            // stays the same for the node's lifetime.
            DataEntitySummaries = dataEntitySummaries;
            this.dpCurvesSummary = dpCurvesSummary;
            this.isExpanded = isExpanded;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime HeaderSummary { get; private set; }

        public ObservableCollection<DataEntitySummary> DataEntitySummaries { get; private set; }

        /// <summary>
        /// Assigning a new collection raises PropertyChanged. Adding to or removing from the
        /// current one is reported by the collection itself.
        /// </summary>
        public ObservableCollection<CurvesSummary> DpCurvesSummary
        {
            get { return dpCurvesSummary; }
            // Raises the event even when the same collection is assigned again.
            set { dpCurvesSummary = value; OnPropertyChanged("DpCurvesSummary"); }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            // Raises the event even when the value is unchanged. The tree binding can set it from
            // the view, and code can set it to expand or collapse a node.
            set { isExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so it cannot turn null between the check and
            // the call if a listener unsubscribes meanwhile.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// One historical curve in the tree: shown (checked) or not, bold while it is the selected one.
    /// </summary>
    public class CurvesSummary : INotifyPropertyChanged
    {
        private bool isChecked;
        /// <summary>
        /// The selection is stored as a font weight. isSelected is read only by the constructor;
        /// later selection changes set FontWeight directly.
        /// </summary>
        private FontWeight fontWeight;

        public CurvesSummary(HistoricalCurveId curveId, string title, string comments, bool isChecked, bool isSelected)
        {
            CurveId = curveId;
            Title = title;
            Comments = comments;
            this.isChecked = isChecked;
            // Example: isSelected true gives Bold; false gives Normal.
            this.fontWeight = isSelected ? FontWeights.Bold : FontWeights.Normal;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public HistoricalCurveId CurveId { get; private set; }

        public string Title { get; private set; }

        public string Comments { get; private set; }

        public bool IsChecked
        {
            get { return isChecked; }
            // Raises PropertyChanged on every set, including a set to the current value.
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public FontWeight FontWeight
        {
            get { return fontWeight; }
            set { fontWeight = value; OnPropertyChanged("FontWeight"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Same local-copy pattern as in SummaryOverviewOneEar, so a concurrent unsubscribe
            // cannot null the handler between check and call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
