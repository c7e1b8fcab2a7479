/*
 * Displays one row of four text cells in a grid, meant to be lined up with other rows as a table.
 * Each ColumnNActualWidth reports the larger of its grid column's and its label's rendered width.
 * StreamlineColumns takes the largest value per column across all rows and writes it back as every
 * row's column MinWidth, so the columns align. GetTotalWidth adds up those same maxima. Both
 * helpers read ActualWidth, so they give meaningful results only after the rows have been laid
 * out; before that every width is 0.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Interaction logic for FourColumnRow.xaml
    /// </summary>
    public partial class FourColumnRow : BriteMex.MeasureControl.MeasureControl {
        #region Constructor etc.
        public FourColumnRow() {
            InitializeComponent();
        }
        #endregion Constructor etc.


        #region Column width measurements
        /// <summary>
        /// The label can report more width than the column, so the larger value wins; for example,
        /// a column of 40 with a label of 55 gives 55.
        /// </summary>
        internal double Column1ActualWidth {
            get {
                return System.Math.Max(OuterGrid.ColumnDefinitions[0].ActualWidth,
                    Label1.ActualWidth);
            }
        }
        /// <summary>
        /// MinWidth only sets a lower bound, so the column can still grow wider than this value.
        /// </summary>
        internal void SetColumn1MinWidth(double width) {
            OuterGrid.ColumnDefinitions[0].MinWidth = width;
        }
        internal void SetLabel1BorderThickness(double left, double top,
            double right, double bottom)
        {
            Label1.BorderThickness = new Thickness(left, top, right, bottom);
        }

        internal double Column2ActualWidth {
            get {
                return System.Math.Max(OuterGrid.ColumnDefinitions[1].ActualWidth,
                    Label2.ActualWidth);
            }
        }
        internal void SetColumn2MinWidth(double width) {
            OuterGrid.ColumnDefinitions[1].MinWidth = width;
        }
        internal void SetLabel2BorderThickness(double left, double top,
            double right, double bottom)
        {
            Label2.BorderThickness = new Thickness(left, top, right, bottom);
        }

        internal double Column3ActualWidth {
            get {
                return System.Math.Max(OuterGrid.ColumnDefinitions[2].ActualWidth,
                    Label3.ActualWidth);
            }
        }
        internal void SetColumn3MinWidth(double width) {
            OuterGrid.ColumnDefinitions[2].MinWidth = width;
        }
        internal void SetLabel3HorizontalContentAlignment(HorizontalAlignment alignment) {
            Label3.HorizontalContentAlignment = alignment;
        }

        internal double Column4ActualWidth {
            get {
                return System.Math.Max(OuterGrid.ColumnDefinitions[3].ActualWidth,
                    Label4.ActualWidth);
            }
        }
        internal void SetColumn4MinWidth(double width) {
            OuterGrid.ColumnDefinitions[3].MinWidth = width;
        }

        internal void SetLabel4HorizontalContentAlignment(HorizontalAlignment alignment) {
            Label4.HorizontalContentAlignment = alignment;
        }
        #endregion Column width measurements


        #region Properties
        /// <summary>
        /// One string dependency property per cell, each read and written only through its ContentN
        /// wrapper in this class.
        /// </summary>
        private static readonly DependencyProperty Content1Property =
            DependencyProperty.Register("Content1", typeof(string), typeof(FourColumnRow));

        private static readonly DependencyProperty Content2Property =
            DependencyProperty.Register("Content2", typeof(string), typeof(FourColumnRow));

        private static readonly DependencyProperty Content3Property =
            DependencyProperty.Register("Content3", typeof(string), typeof(FourColumnRow));

        private static readonly DependencyProperty Content4Property =
            DependencyProperty.Register("Content4", typeof(string), typeof(FourColumnRow));

        /// <summary>
        /// The left column
        /// </summary>
        public string Content1 {
            get { return (string) GetValue(Content1Property); }
            set { SetValue(Content1Property, value); }
        }
 
        /// <summary>
        /// The column second from the left
        /// </summary>
        public string Content2 {
            get { return (string) GetValue(Content2Property); }
            set { SetValue(Content2Property, value); }
        }

        /// <summary>
        /// The column third from the left
        /// </summary>
        public string Content3 {
            get { return (string) GetValue(Content3Property); }
            set {
                SetValue(Content3Property, value);
            }
        }
        /// <summary>
        /// Stores the number and writes its invariant-culture text into Content3, so 1234 shows as
        /// "1234" with no group separator whatever the UI culture. Setting Content3 directly leaves
        /// int3 unchanged.
        /// </summary>
        internal int Int3 {
            get { return int3; }
            set {
                int3 = value;
                Content3 = value.ToString(CultureInfo.InvariantCulture);
            }
        }
        private int int3;

        /// <summary>
        /// The column furthest to the right
        /// </summary>
        public string Content4 {
            get { return (string) GetValue(Content4Property); }
            set { SetValue(Content4Property, value); }
        }
        #endregion Properties


        #region Utility methods
        /// <summary>
        /// Max throws InvalidOperationException on an empty list, so rows must hold at least one
        /// row. For example, column 1 widths of 30, 45 and 38 across three rows give every row a
        /// column 1 MinWidth of 45. All maxima are computed before any MinWidth is changed.
        /// </summary>
        internal static void StreamlineColumns(List<FourColumnRow> rows) {
            var maxColumn1Width = rows.Max(row => row.Column1ActualWidth);
            var maxColumn2Width = rows.Max(row => row.Column2ActualWidth);
            var maxColumn3Width = rows.Max(row => row.Column3ActualWidth);
            var maxColumn4Width = rows.Max(row => row.Column4ActualWidth);
            foreach ( var row in rows ) {
                row.SetColumn1MinWidth(maxColumn1Width);
                row.SetColumn2MinWidth(maxColumn2Width);
                row.SetColumn3MinWidth(maxColumn3Width);
                row.SetColumn4MinWidth(maxColumn4Width);
            }
        }

        /// <summary>
        /// Changes no row and uses the same per-column maxima as StreamlineColumns, so it returns
        /// the width the aligned table needs; for example, maxima of 45, 80, 30 and 30 give 185. An
        /// empty list throws, as in StreamlineColumns.
        /// </summary>
        internal static double GetTotalWidth(List<FourColumnRow> rows) {
            var maxColumn1Width = rows.Max(row => row.Column1ActualWidth);
            var maxColumn2Width = rows.Max(row => row.Column2ActualWidth);
            var maxColumn3Width = rows.Max(row => row.Column3ActualWidth);
            var maxColumn4Width = rows.Max(row => row.Column4ActualWidth);
            var totalWidth = maxColumn1Width + maxColumn2Width
                           + maxColumn3Width + maxColumn4Width;
            return totalWidth;
        }
        #endregion Utility methods
    }
}
