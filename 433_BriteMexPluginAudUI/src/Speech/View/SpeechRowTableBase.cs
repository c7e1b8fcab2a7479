/*
 * A grid of speech result rows bound to its own SpeechResultVM. It turns row edits, selection and
 * context-menu clicks into the events of IResultTable. Derived tables add their columns through
 * AddTextColumn and supply the menu entries through FillContextMenu. Each entry's click calls one
 * of the protected Raise methods. Every raise goes through Raise, which attaches the ids of the
 * predefined rows in list order. An edit opens a transaction on the row when it begins, and it is
 * committed or rolled back when the row edit ends.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;

namespace BriteMex.Plugin.Aud.UI.Speech.View
{
    /// <summary>
    /// The grid of speech result rows that ResultTable and GraphLegend show: the rows of
    /// MyViewModel, a context menu per row with the actions the table offers, and the events of
    /// IResultTable for them. An edit of a row is a transaction: InfoChanged or PointChanged is
    /// raised when the edit ends with the info or the point changed.
    /// </summary>
    public abstract class SpeechRowTableBase : UserControl, IResultTable
    {
        /// <summary>
        /// Owned by this control for its whole life. The grid's ItemsSource and the control's
        /// DataContext both point at it, so the grid shows exactly ResultList.
        /// </summary>
        private readonly SpeechResultVM _viewModel = new SpeechResultVM();

        protected SpeechRowTableBase()
        {
            // Columns come only from derived classes. With adding, deleting and user sorting
            // turned off, the grid always shows ResultList in its own order, which is the order
            // Raise reports in ResultListIds.
            Grid = new DataGrid
            {
                AutoGenerateColumns = false,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                CanUserSortColumns = false,
                SelectionMode = DataGridSelectionMode.Single,
                HeadersVisibility = DataGridHeadersVisibility.Column,
                ItemsSource = _viewModel.ResultList
            };
            Grid.SelectionChanged += Grid_SelectionChanged;
            // Starts the row transaction that Grid_RowEditEnding later commits or rolls back.
            // Items that are not SpeechRowEntry are skipped.
            Grid.BeginningEdit += (sender, e) => (e.Row.Item as SpeechRowEntry)?.TransBegin(null);
            Grid.RowEditEnding += Grid_RowEditEnding;
            Grid.ContextMenuOpening += Grid_ContextMenuOpening;
            // An empty menu is created here because Grid_ContextMenuOpening clears and refills
            // this menu's Items on every opening, so it must exist before the first right-click.
            Grid.ContextMenu = new ContextMenu();

            DataContext = _viewModel;
            Content = Grid;
        }

        public SpeechResultVM MyViewModel
        {
            get { return _viewModel; }
        }

        protected DataGrid Grid { get; private set; }

        public event EventHandler<SpeechRowItemArgs> PreDefToggle;

        public event EventHandler<SpeechRowItemArgs> PreDefUp;

        public event EventHandler<SpeechRowItemArgs> PreDefDown;

        public event EventHandler<SpeechRowItemArgs> PreDefAssignStimulus;

        public event EventHandler<SpeechRowItemArgs> PreDefAssignAcTransducer;

        public event EventHandler<SpeechRowItemArgs> StoreMeasurement;

        public event EventHandler<SpeechRowItemArgs> DeleteMeasurement;

        public event EventHandler<SpeechRowItemArgs> ApplyMeasurementSettings;

        public event EventHandler<SpeechRowItemArgs> InfoChanged;

        public event EventHandler<SpeechRowItemArgs> PointChanged;

        public event EventHandler<SpeechRowItemArgs> RowSelectionChanged;

        /// <summary>
        /// Returns null when nothing is selected or the selected item is not a SpeechRowEntry.
        /// </summary>
        public SpeechRowEntry GetActiveRow()
        {
            return Grid.SelectedItem as SpeechRowEntry;
        }

        /// <summary>
        /// A read-only column binds OneWay. An editable one binds TwoWay, so cell edits write into
        /// the row while the transaction opened in BeginningEdit is open.
        /// </summary>
        protected DataGridTextColumn AddTextColumn(string header, string path, bool isReadOnly = true)
        {
            var column = new DataGridTextColumn
            {
                Header = header,
                Binding = new Binding(path) { Mode = isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay },
                IsReadOnly = isReadOnly
            };
            Grid.Columns.Add(column);
            return column;
        }

        /// <summary>The context menu of a row: the actions this table offers for it.</summary>
        protected abstract void FillContextMenu(ItemCollection items, SpeechRowEntry row);

        /// <summary>
        /// The click handler ignores the event arguments and just runs onClick. A disabled item is
        /// still shown but cannot be clicked.
        /// </summary>
        protected MenuItem CreateMenuItem(string header, bool isEnabled, System.Action onClick)
        {
            var item = new MenuItem { Header = header, IsEnabled = isEnabled };
            item.Click += (sender, e) => onClick();
            return item;
        }

        protected void RaisePreDefToggle(SpeechRowEntry row) { Raise(PreDefToggle, row, false); }

        protected void RaisePreDefUp(SpeechRowEntry row) { Raise(PreDefUp, row, false); }

        protected void RaisePreDefDown(SpeechRowEntry row) { Raise(PreDefDown, row, false); }

        protected void RaisePreDefAssignStimulus(SpeechRowEntry row) { Raise(PreDefAssignStimulus, row, false); }

        protected void RaisePreDefAssignAcTransducer(SpeechRowEntry row) { Raise(PreDefAssignAcTransducer, row, false); }

        /// <summary>
        /// This is the only raise that can pass storeNoResponse as true; all the others pass false.
        /// </summary>
        protected void RaiseStoreMeasurement(SpeechRowEntry row, bool storeNoResponse) { Raise(StoreMeasurement, row, storeNoResponse); }

        protected void RaiseDeleteMeasurement(SpeechRowEntry row) { Raise(DeleteMeasurement, row, false); }

        protected void RaiseApplyMeasurementSettings(SpeechRowEntry row) { Raise(ApplyMeasurementSettings, row, false); }

        /// <summary>
        /// Returns without raising anything when nobody listens or there is no row. For example,
        /// clearing the selection raises no RowSelectionChanged.
        /// </summary>
        private void Raise(EventHandler<SpeechRowItemArgs> handler, SpeechRowEntry row, bool storeNoResponse)
        {
            if (handler == null || row == null)
            {
                return;
            }

            // ResultListIds is rebuilt on every raise from the current list. For example, rows [A
            // predefined id 5, B not predefined, C predefined id 2] give [5, 2].
            var args = new SpeechRowItemArgs(row, storeNoResponse)
            {
                // the predefined rows' ids in their shown order (moving a row up or down)
                ResultListIds = MyViewModel.ResultList.Where(r => r.IsPredefined).Select(r => r.IdPredefined_fk).ToList()
            };
            handler(this, args);
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var row in MyViewModel.ResultList)
            {
                // Uses reference equality so that exactly one row, the selected instance, is
                // flagged, even if another row compares equal to it.
                row.IsRowSelected = ReferenceEquals(row, Grid.SelectedItem);
            }

            Raise(RowSelectionChanged, GetActiveRow(), false);
        }

        private void Grid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            var row = e.Row.Item as SpeechRowEntry;
            if (row == null)
            {
                return;
            }

            // A cancelled edit undoes the row's changes and raises neither event.
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                row.TransRollback(null);
                return;
            }

            // Both checks run before TransCommit, and the events are raised after it, so handlers
            // see the committed row. One edit can raise both events, InfoChanged first.
            var isInfoChanged = row.IsInfoChanged();
            var isPointChanged = row.IsPointChanged();
            row.TransCommit(null);

            if (isInfoChanged)
            {
                Raise(InfoChanged, row, false);
            }

            if (isPointChanged)
            {
                Raise(PointChanged, row, false);
            }
        }

        private void Grid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var row = GetActiveRow();
            var items = Grid.ContextMenu.Items;
            // The items are cleared on every opening so entries built for a previous row never
            // carry over.
            items.Clear();
            if (row == null || !MyViewModel.MenuEnabled)
            {
                // Setting Handled stops WPF from opening the menu. This happens when no row is
                // selected or the view model disables the menu.
                e.Handled = true;
                return;
            }

            FillContextMenu(items, row);
            if (items.Count == 0)
            {
                // The menu is also suppressed when the derived table offered no action for this
                // row, so an empty menu never opens.
                e.Handled = true;
            }
        }
    }
}
