/*
 * Backs a list view of up to eight columns, with per-column widths and headers, an optional
 * sub-header and a Table of MultiPropertyListEntryVM rows. The constructor fixes the column count.
 * Columns past that count get width 0, and their values are blanked whenever rows are loaded
 * through InitializeTable. InitializeTable copies the given rows into the one Table collection
 * created by the constructor, and Teardown empties it. Setting SubHeader recomputes SubHeaderWidth
 * from the current column widths.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    public class MultiPropertyListVM : ViewModelBase
    {
        /// <summary>
        /// Number of columns in use; values beyond it are dropped in Copy.
        /// </summary>
        private readonly int _ncols;

        public MultiPropertyListVM(int ncols, int colwidth, params string[] headers)
        {
            _ncols = ncols;

            // GridLength(double) gives a fixed pixel width. Example: ncols 3 and colwidth 80 give
            // 80 for ColWidth1 to ColWidth3 and 0 for the rest; ncols above 8 keeps all eight.
            ColWidth1 = new GridLength(ncols < 1 ? 0 : colwidth);
            ColWidth2 = new GridLength(ncols < 2 ? 0 : colwidth);
            ColWidth3 = new GridLength(ncols < 3 ? 0 : colwidth);
            ColWidth4 = new GridLength(ncols < 4 ? 0 : colwidth);
            ColWidth5 = new GridLength(ncols < 5 ? 0 : colwidth);
            ColWidth6 = new GridLength(ncols < 6 ? 0 : colwidth);
            ColWidth7 = new GridLength(ncols < 7 ? 0 : colwidth);
            ColWidth8 = new GridLength(ncols < 8 ? 0 : colwidth);

            int n = headers.Length;
            // Headers fill in order like the row values: missing ones are null and extras past
            // eight are dropped.
            Header1 = n > 0 ? headers[0] : null;
            Header2 = n > 1 ? headers[1] : null;
            Header3 = n > 2 ? headers[2] : null;
            Header4 = n > 3 ? headers[3] : null;
            Header5 = n > 4 ? headers[4] : null;
            Header6 = n > 5 ? headers[5] : null;
            Header7 = n > 6 ? headers[6] : null;
            Header8 = n > 7 ? headers[7] : null;

            // This is the only assignment of Table, so the same collection lives for the object's
            // lifetime.
            Table = new ObservableCollection<MultiPropertyListEntryVM>();
        }

        public override void Teardown()
        {
            // Empties the rows before the base teardown runs.
            Table.Clear();
            base.Teardown();
        }

        private MultiPropertyListEntryVM Copy (MultiPropertyListEntryVM a) 
        {
            // Builds new row objects rather than reusing the caller's. Example with _ncols 2:
            // Value1 and Value2 are kept, and Value3 to Value8 become null even if the source had
            // them.
            return new MultiPropertyListEntryVM()
            {
                Value1 = _ncols > 0 ? a.Value1 : null,
                Value2 = _ncols > 1 ? a.Value2 : null,
                Value3 = _ncols > 2 ? a.Value3 : null,
                Value4 = _ncols > 3 ? a.Value4 : null,
                Value5 = _ncols > 4 ? a.Value5 : null,
                Value6 = _ncols > 5 ? a.Value6 : null,
                Value7 = _ncols > 6 ? a.Value7 : null,
                Value8 = _ncols > 7 ? a.Value8 : null,
            };
        }

        /// <summary>
        /// Rebuild the table from scratch
        /// </summary>
        /// <param name="list"></param>
        public void InitializeTable(IEnumerable<MultiPropertyListEntryVM> list)
        {
            // Table has a plain auto-property with no change notification, so the same collection
            // is refilled in place and a binding sees the rows change.
            var rows = list.Select(e => Copy(e)).ToList();
            // Clear raises a single Reset notification on the collection, then each Add raises its
            // own Add notification.
            Table.Clear();
            foreach (var row in rows)
                Table.Add(row);
        }

        #region properties
        public ObservableCollection<MultiPropertyListEntryVM> Table { get; private set; }

        public string MainHeader
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }

        public string SubHeader
        {
            get { return GetValue<string>(); }
            set
            {
                SetValue(value);
                // Summed once, when SubHeader is set, so later ColWidth changes do not update it.
                // Example: three 80-pixel columns give 2 + 240 = 242.
                SubHeaderWidth = 2+ColWidth1.Value+ColWidth2.Value+ColWidth3.Value+ColWidth4.Value+ColWidth5.Value+
                    ColWidth6.Value+ColWidth7.Value+ColWidth8.Value;
            }
        }

        public bool ShowSubHeader
        {
            // Computed from SubHeader on each read; true once SubHeader is non-null.
            get { return SubHeader != null;}
        }

        public double SubHeaderWidth
        {
            get { return GetValue<double>(); }
            set {  SetValue(value); }
        }

        /// <summary>
        /// Public setters that leave SubHeaderWidth unchanged.
        /// </summary>
        public GridLength ColWidth1
        {
            get { return GetValue<GridLength>(); }
            set {  SetValue(value); }
        }
        
        public GridLength ColWidth2
        {
            get { return GetValue<GridLength>(); }
            set {  SetValue(value); }
        }
        
        public GridLength ColWidth3
        {
            get { return GetValue<GridLength>(); }
            set {  SetValue(value); }
        }
        
        public GridLength ColWidth4
        {
            get { return GetValue<GridLength>(); }
            set {  SetValue(value); }
        }
        
        public GridLength ColWidth5
        {
            get { return GetValue<GridLength>(); }
            set {  SetValue(value); }
        }
        
        public GridLength ColWidth6
        {
            get { return GetValue<GridLength>(); }
            set {  SetValue(value); }
        }
        
        public GridLength ColWidth7
        {
            get { return GetValue<GridLength>(); }
            set {  SetValue(value); }
        }
        
        public GridLength ColWidth8
        {
            get { return GetValue<GridLength>(); }
            set {  SetValue(value); }
        }

        public string Header1
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Header2
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Header3
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Header4
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Header5
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Header6
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Header7
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Header8
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        #endregion
    }
}
