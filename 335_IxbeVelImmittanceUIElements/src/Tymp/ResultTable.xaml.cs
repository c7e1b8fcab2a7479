/*
 * The code-behind turns list selection, mouse and context-menu events into row events or menu
 * commands. After it handles a selection, it resets the list's selection, so row state lives in
 * the view model's IsSelected and IsBold flags. TympResultTableVM keeps the ordered rows. It
 * places red rows above the others and blank placeholders (curve number 0) at the end, and it
 * bolds or selects rows by curve number. While Select runs it raises InsideSelect, and during that
 * time the view ignores selection changes. A right click goes through four steps: the preview
 * handler sets a flag, the selection records the row, the row border approves the menu, and a menu
 * item then runs its Tag command on the recorded row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Numerics;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    [ExcludeFromCodeCoverage]
    public partial class TympResultTable
    {
        public TympResultTable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each selection is treated as a click. After a right press it only records the row for
        /// the context menu; otherwise the first added row raises RowClicked. Resetting the index
        /// in the finally block lets the same row be clicked again. That reset re-enters this
        /// handler with no added items, or with index -1 after a right press, and returns without
        /// acting.
        /// </summary>
        private void ResList1_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes raised while Select updates row flags are ignored, and the list
            // selection is left untouched.
            if (!ShouldWeHandleSelectionChanged())
            {
                return;
            }

            try
            {
                // The flag stays true from a right press until the next left press, so a selection
                // arriving in between only marks the context-menu target.
                if (_mouseRightButtonDownFlag)
                {
                    if (resList1.SelectedIndex >= 0)
                    {
                        SetRightClickIndexAndCurveNumber(resList1.SelectedIndex);
                    }

                    return;
                }

                if (e.AddedItems == null || e.AddedItems.Count == 0)
                {
                    return;
                }

                // Only the first added item counts; an item that is not a TympResultRowEntry is
                // ignored.
                var chosen = e.AddedItems[0] as TympResultRowEntry;
                chosen?.RaiseTympTableEvent(TympTableEvent.RowClicked);
            }
            finally
            {
                resList1.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Without a TympResultTableVM data context there is no InsideSelect to consult, so events
        /// are handled.
        /// </summary>
        private bool ShouldWeHandleSelectionChanged()
        {
            var vm = DataContext as TympResultTableVM;
            if (vm == null)
            {
                return true;
            }
            return !vm.InsideSelect;
        }

        /// <summary>
        /// Stores the index that HandleClick later uses to pick its row, even when there is no view
        /// model, and copies the row's curve number into the view model. A negative index clears
        /// RightClickedCurveNumber. A row that isn't a TympResultRowEntry leaves the previous
        /// number in place.
        /// </summary>
        private void SetRightClickIndexAndCurveNumber(int newIndexValue)
        {
            _rightClickIndex = newIndexValue;
            var viewModel = DataContext as TympResultTableVM;
            if (viewModel == null)
            {
                return;
            }

            if (newIndexValue < 0)
            {
                viewModel.RightClickedCurveNumber = null;
                return;
            }

            var rightClickedItem = resList1.Items[newIndexValue] as TympResultRowEntry;
            if (rightClickedItem != null)
            {
                viewModel.RightClickedCurveNumber = rightClickedItem.CurveNumber;
            }
        }

        private void ResList1_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            _mouseRightButtonDownFlag = true;
        }

        private void ResList1_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _mouseRightButtonDownFlag = false;
        }

        /// <summary>
        /// Raises CheckBoxClicked for the label's row. In every case it marks the preview press
        /// handled, so neither the checkbox nor the list item acts on the press itself.
        /// </summary>
        private void LabelAroundCheckBox_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Label theLabel))
            {
                e.Handled = true;
                return;
            }

            if (theLabel.DataContext is TympResultRowEntry chosen)
            {
                chosen.RaiseTympTableEvent(TympTableEvent.CheckBoxClicked);
            }

            e.Handled = true;
        }

        /// <summary>
        /// ContextMenuOpening bubbles, so this row-level handler runs before the table-level one
        /// and decides whether the menu may open. Blank rows (curve number 0 or below) never get a
        /// menu, and a read-only table suppresses it. Approval is passed on through
        /// _rightClickIsValid.
        /// </summary>
        private void ItemBorder_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!(sender is Border theBorder))
            {
                return;
            }

            if (!(theBorder.DataContext is TympResultRowEntry theRow))
            {
                return;
            }

            if (theRow.CurveNumber <= 0)
            {
                e.Handled = true;
                return;
            }

            // A direct cast, so the list's data context must be a TympResultTableVM at this point.
            var dataContext = (TympResultTableVM)resList1.DataContext;
            e.Handled = dataContext.IsReadonly;
            _rightClickIsValid = !e.Handled;
        }

        /// <summary>
        /// Cancels any menu opening that no row border approved, such as one on empty space, then
        /// resets the flag so that each approval covers one opening only.
        /// </summary>
        private void TympResultTable_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!_rightClickIsValid)
            {
                e.Handled = true;
            }

            _rightClickIsValid = false;
        }

        /// <summary>
        /// Runs the ICommand stored in the menu item's Tag, passing the row recorded at the last
        /// right-click selection; a menu item without such a tag does nothing.
        /// </summary>
        private void HandleClick(object sender, RoutedEventArgs e)
        {
            var command = GetCommand(sender);
            if (command == null)
            {
                return;
            }

            var theRow = resList1.Items[_rightClickIndex];
            command.Execute(theRow);
        }

        private static ICommand GetCommand(object sender)
        {
            var menu = sender as MenuItem;
            return menu?.Tag as ICommand;
        }

        /// <summary>
        /// Decides whether a selection means a click or a context-menu target.
        /// </summary>
        private bool _mouseRightButtonDownFlag;
        /// <summary>
        /// Set by the row border's menu-opening handler and cleared by the table's.
        /// </summary>
        private bool _rightClickIsValid;
        /// <summary>
        /// Row index of the last right-click target; stays -1 until one is recorded.
        /// </summary>
        private int _rightClickIndex = -1;
    }

    /// <summary>
    /// Holds the table's rows, its header and unit texts, and the command objects. None of the
    /// commands is assigned in this class.
    /// </summary>
    public class TympResultTableVM : ViewModelBase
    {
        /// <summary>
        /// True only while Select runs; the view checks it to ignore selection changes caused by
        /// those flag updates.
        /// </summary>
        internal bool InsideSelect;

        public TympResultTableVM(bool isManualTymp = false, string debugString = "No debug string")
        {
            ResultsEntries = new ObservableCollection<TympResultRowEntry>();
            TympTypes = new ObservableCollection<string>();
            DateString = String.Empty;
            IsManualTymp = isManualTymp;
            DebugString = debugString;
        }

        /// <summary>
        /// Values are kept by the base class under the string given, which here is always the
        /// property's own name.
        /// </summary>
        public ObservableCollection<TympResultRowEntry> ResultsEntries
        {
            get => GetValue<ObservableCollection<TympResultRowEntry>>("ResultsEntries");
            set => SetValue("ResultsEntries", value);
        }

        /// <summary>
        /// Inserts a row and keeps the table ordered: red rows newest-first, then other rows
        /// newest-first, then blanks. For example, adding blue L7 to [R5, L3, blank] removes the
        /// blank, inserts L7 just below R5 to give [R5, L7, L3], and, if no "L" row is selected,
        /// bolds L7 and unbolds L3.
        /// </summary>
        public void AddToResults(TympResultRowEntry row, bool append = false)
        {
            // A real row replaces any existing row with the same curve number and ear text; the
            // replacement goes into the new-row position, not the old one. Otherwise it takes a
            // blank's place by dropping the last row, which is a blank as long as rows were only
            // added here.
            if (row.CurveNumber != 0)
            {
                // SingleOrDefault throws if two rows already share this curve number and ear text.
                var existingItem = ResultsEntries.SingleOrDefault(item => (item.CurveNumber == row.CurveNumber) && (item.EarText == row.EarText));
                if (existingItem != null)
                {
                    ResultsEntries.Remove(existingItem);
                }
                else if (ResultsEntries.Any(e => e.CurveNumber == 0))
                {
                    // Remove an empty row if present before adding a real one
                    ResultsEntries.RemoveAt(ResultsEntries.Count - 1);
                }
            }

            if (!append)
            {
                var prevFound = ResultsEntries.LastOrDefault(r => (r.IsRed && (r.CurveNumber != 0)));
                if ((prevFound != null) && !row.IsRed)
                {
                    // Index found on a list copy; +1 puts the row directly below the lowest red
                    // row that has a curve.
                    ResultsEntries.Insert(ResultsEntries.ToList().LastIndexOf(prevFound) + 1, row);
                }
                else
                {
                    ResultsEntries.Insert(0, row);
                }
            }
            else
            {
                // Blank row added - just append wherever it lands
                ResultsEntries.Add(row);
            }

            // When this row's ear has nothing selected, bolding is reset among rows of the same
            // colour, leaving only the top one bold. Blank rows (curve number 0) skip this step.
            if (!ResultsEntries.Any(r => r.IsSelected && r.EarText == row.EarText) && row.CurveNumber > 0)
            {
                Array.ForEach(ResultsEntries.Where(r => r.IsRed == row.IsRed).ToArray(), item => item.IsBold = false);
                var topOfEar = ResultsEntries.FirstOrDefault(r => r.IsRed == row.IsRed);
                if (topOfEar != null)
                {
                    topOfEar.IsBold = true;
                }
            }
        }

        /// <summary>
        /// Replaces in place, with no reordering or bold update; the index must be in range, as for
        /// RemoveResult and MoveResult.
        /// </summary>
        public void UpdateResults(TympResultRowEntry row, int index)
        {
            ResultsEntries[index] = row;
        }

        public void ClearResults()
        {
            ResultsEntries.Clear();
        }

        public void RemoveResult(int indexToRemove)
        {
            ResultsEntries.RemoveAt(indexToRemove);
        }

        public void MoveResult(int oldIndex, int newIndex)
        {
            ResultsEntries.Move((oldIndex), (newIndex));
        }

        /// <summary>
        /// Appends blank rows until Count reaches the minimum; a longer list is left as is. With 2
        /// rows and a minimum of 5, three blanks are added. Blanks have curve number 0, empty texts
        /// and IsRed true, so AddToResults only appends them.
        /// </summary>
        public void EnsureMinimumCount(int minimum)
        {
            for (int count = ResultsEntries.Count; count < minimum; count++)
            {
                var blankRow = new TympResultRowEntry(this, 0, null, null, null, null, "", "", "");
                AddToResults(blankRow, true);
            }
        }

        /// <summary>
        /// Returns null when no row has the number. It throws when several do, such as 0 with more
        /// than one blank, or one number in both ears.
        /// </summary>
        public TympResultRowEntry GetRow(int curveNumber)
        {
            return ResultsEntries.SingleOrDefault(row => row.CurveNumber == curveNumber);
        }

        /// <summary>
        /// Clears IsSelected and IsBold on every row. With a known curve number it selects that row
        /// and bolds the top row of the other colour; for rows [R5, R2, L7], Select(7) selects L7
        /// and bolds R5. With null, a negative or an unknown number, it bolds the first red and
        /// first non-red rows, but only if a real curve exists.
        /// </summary>
        public void Select(int? curveNumber)
        {
            InsideSelect = true;

            foreach (var entry in ResultsEntries)
            {
                entry.IsSelected = false;
                entry.IsBold = false;
            }

            // A value of 0 is kept only when a blank row exists, and then matches the first blank row.
            if (curveNumber.HasValue && curveNumber.Value >= 0 && !ResultsEntries.Any(r => r.CurveNumber == curveNumber.Value))
            {
                curveNumber = null;
            }

            if (!curveNumber.HasValue || curveNumber.Value < 0)
            {
                if (ResultsEntries.Where(r => r.CurveNumber > 0).ToList().Count > 0)
                {
                    var firstRed = ResultsEntries.FirstOrDefault(r => r.IsRed);
                    if (firstRed != null)
                    {
                        firstRed.IsBold = true;
                    }

                    var firstBlue = ResultsEntries.FirstOrDefault(r => !r.IsRed);
                    if (firstBlue != null)
                    {
                        firstBlue.IsBold = true;
                    }
                }

                InsideSelect = false;
                return;
            }

            // rowToSelect cannot be null here, because unknown numbers were turned into null
            // above.
            var rowToSelect = ResultsEntries.FirstOrDefault(r => r.CurveNumber == curveNumber.Value);
            if (rowToSelect != null)
            {
                rowToSelect.IsSelected = true;
            }

            var sameEarTop = ResultsEntries.FirstOrDefault(r => r.IsRed == rowToSelect.IsRed);
            if (sameEarTop != null)
            {
                sameEarTop.IsBold = false;
            }

            var otherEarTop = ResultsEntries.FirstOrDefault(r => r.IsRed != rowToSelect.IsRed);
            if (otherEarTop != null)
            {
                otherEarTop.IsBold = true;
            }

            InsideSelect = false;
        }

        public int GetSelectedCount()
        { 
            return ResultsEntries.Count(row => row.IsSelected);
        }

        /// <summary>
        /// We consider a table to be 'empty' if it has no tymps in it.  IE if all the rows are placeholders then
        /// the table is considerered to be empty.
        /// </summary>
        public bool IsEmpty => !ResultsEntries.Any(row => row.CurveNumber > 0);

        /// <summary>
        /// Curve number of the first selected row, or null when none is selected.
        /// </summary>
        public int? GetSelectedCurveNumber()
        {
            var selectedRowEntry = ResultsEntries.FirstOrDefault(row => row.IsSelected);
            return selectedRowEntry?.CurveNumber;
        }

        /// <summary>
        /// Written by the view when a row is right-clicked.
        /// </summary>
        public int? RightClickedCurveNumber { get; set; }

        /// <summary>
        /// Null gives false; 0 matches blank rows.
        /// </summary>
        public bool HasCurve(int? curveNumber)
        {
            if (!curveNumber.HasValue)
            {
                return false;
            }

            return ResultsEntries.Any(row => (row.CurveNumber == curveNumber.Value));
        }

        /// <summary>
        /// The bottom row of the given colour, skipping blanks; null when there is none.
        /// </summary>
        public int? GetCurveNumberOfLowestRow(bool isRed)
        {
            var items = ResultsEntries.Where(item => (item.CurveNumber != 0));
            var lowestItem = items.LastOrDefault(row => (row.IsRed == isRed));

            return lowestItem?.CurveNumber;
        }

        /// <summary>
        /// The top row of the given colour. Blanks are not filtered out here, so an ear with only
        /// blanks yields 0.
        /// </summary>
        public int? GetCurveNumberOfHighestRow(bool isRed)
        {
            var highestItem = ResultsEntries.FirstOrDefault(row => (row.IsRed == isRed));

            return highestItem?.CurveNumber; 
        }

        /// <summary>
        /// Candidates for the TT box on the right side
        /// </summary>
        public ObservableCollection<string> TympTypes
        {
            get => GetValue<ObservableCollection<string>>("TympTypes");
            private set => SetValue("TympTypes", value);
        }

        public void AddTympType(string type)
        {
            TympTypes.Add(type);
        }

        public string DateString
        {
            get => GetValue<string>("DateString");
            set => SetValue("DateString", value);
        }

        /// <summary>
        /// If set to readonly, then don't allow changing or setting curve or ear, and grey out the right click
        /// </summary>
        public bool IsReadonly { get; set; }
        
        public string TwOrGradientHeaderText
        {
            get => GetValue<string>("TwOrGradientHeaderText");
            set => SetValue("TwOrGradientHeaderText", value);
        }

        public string StaticAdmittanceHeaderText
        {
            get => GetValue<string>("StaticAdmittanceHeaderText");
            set => SetValue("StaticAdmittanceHeaderText", value);
        }

        public string TwOrGradientUnit
        {
            get => GetValue<string>("TwOrGradientUnit");
            set => SetValue("TwOrGradientUnit", value);
        }

        public string EcvUnit
        {
            get => GetValue<string>("EcvUnit");
            set => SetValue("EcvUnit", value);
        }

        public string SaUnit
        {
            get => GetValue<string>("SaUnit");
            set => SetValue("SaUnit", value);
        }

        public bool IsManualTymp
        {
            get => GetValue<bool>("IsManualTymp");
            set => SetValue("IsManualTymp", value);
        }

        public ICommand ChangeEarCommand
        {
            get => GetValue<ICommand>("ChangeEarCommand");
            set => SetValue("ChangeEarCommand", value);
        }

        public ICommand DeleteCurveCommand
        {
            get => GetValue<ICommand>("DeleteCurveCommand");
            set => SetValue("DeleteCurveCommand", value);
        }

        public ICommand DeleteAllCurvesCommand
        {
            get => GetValue<ICommand>("DeleteAllCurvesCommand");
            set => SetValue("DeleteAllCurvesCommand", value);
        }

        public ICommand MoveEntryUpCommand
        {
            get => GetValue<ICommand>("MoveEntryUpCommand");
            set => SetValue("MoveEntryUpCommand", value);
        }

        public ICommand MoveEntryDownCommand
        {
            get => GetValue<ICommand>("MoveEntryDownCommand");
            set => SetValue("MoveEntryDownCommand", value);
        }

        public ICommand MoveEntryToTopCommand
        {
            get => GetValue<ICommand>("MoveEntryToTopCommand");
            set => SetValue("MoveEntryToTopCommand", value);
        }

        public ICommand ChangeTympTypeCommand
        {
            get => GetValue<ICommand>("ChangeTympTypeCommand");
            set => SetValue("ChangeTympTypeCommand", value);
        }

        public ICommand InsertTppCommand
        {
            get => GetValue<ICommand>("InsertTppCommand");
            set => SetValue("InsertTppCommand", value);
        }

        public ICommand RemoveTppCommand
        {
            get => GetValue<ICommand>("RemoveTppCommand");
            set => SetValue("RemoveTppCommand", value);
        }

        public ICommand ResetTppCommand
        {
            get => GetValue<ICommand>("ResetTppCommand");
            set => SetValue("ResetTppCommand", value);
        }

        public double ResultListMaxHeight
        {
            get => GetValue<double>("ResultListMaxHeight");
            set => SetValue("ResultListMaxHeight", value);
        }

        public string DebugString { get; private set; }
    }

    /// <summary>
    /// One table row. It holds the measured values (null on blank rows), the display texts, the ear
    /// colour and the display flags. It keeps a link to its table and forwards view clicks through
    /// TympTableEventRaised.
    /// </summary>
    public class TympResultRowEntry : ViewModelBase
    {
        private readonly TympResultTableVM _table;

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no subscriber.
        /// </summary>
        public event EventHandler<TympTableEventArgs> TympTableEventRaised = (d, e) => { };

        public TympResultRowEntry(TympResultTableVM table, int curveNumber, int? probeToneFrequency, double? tpp, double? ecv, double? sa, string twOrGradient, string tympType, string earText, bool isRed = true, bool isBold = false, bool highSpeedWarning = false)
        {
            _table = table;
            ProbeToneFrequency = probeToneFrequency;
            Tpp = tpp;
            Ecv = ecv;
            Sa = sa;
            TwOrGradient = GetTextForTwOrGradient(twOrGradient, highSpeedWarning);
            TympType = tympType;
            CurveNumber = curveNumber;
            IsBold = isBold;
            EarText = earText;
            IsRed = isRed;
        }

        /// <summary>
        /// Appends "!" when the warning flag is set: "0.12" becomes "0.12!", while "-" stays "-". A
        /// null text with the warning set becomes "!".
        /// </summary>
        protected string GetTextForTwOrGradient(string inputText, bool highSpeedWarning)
        {
            string textToUse = inputText;

            // Don't add an exclamation point if it's just a "-".
            if (highSpeedWarning && !("-".Equals(inputText)))
            {
                textToUse += "!";
            }

            return textToUse;
        }

        public TympResultTableVM GetTable()
        {
            return _table;
        }

        public string TympType { get; private set; }

        public bool Included
        {
            get => GetValue<bool>("Included");
            set => SetValue("Included", value);
        }

        public string EarText
        {
            get => GetValue<string>("EarText");
            set => SetValue("EarText", value);
        }

        public bool IsRed
        {
            get => GetValue<bool>("IsRed");
            set => SetValue("IsRed", value);
        }

        /// <summary>
        /// Keeps colour and ear text in step: blue gives IsRed false and "L", otherwise "R".
        /// AddToResults relies on this when it matches rows by EarText and groups them by IsRed.
        /// </summary>
        public void SetEar(bool isBlue)
        {
            IsRed = !isBlue;
            EarText = (isBlue ? "L" : "R");
        }

        public string TwOrGradient
        {
            get => GetValue<string>("TwOrGradient");
            set => SetValue("TwOrGradient", value);
        }

        public double? Sa { get; private set; }

        public double? Ecv { get; private set; }

        public double? Tpp { get; set; }

        public int? ProbeToneFrequency { get; private set; }

        /// <summary>
        /// Row key for the table's lookups; positive for real curves and 0 for blanks.
        /// </summary>
        public int CurveNumber { get; set; }

        public bool IsBold
        {
            get => GetValue<bool>("IsBold");
            set => SetValue("IsBold", value);
        }

        public bool IsSelected
        {
            get => GetValue<bool>("IsSelected");
            set => SetValue("IsSelected", value);
        }

        /// <summary>
        /// Called by the view with RowClicked or CheckBoxClicked.
        /// </summary>
        internal void RaiseTympTableEvent(TympTableEvent ev)
        {
            var ea = new TympTableEventArgs(ev);
            TympTableEventRaised?.Invoke(this, ea);
        }
    }

    /// <summary>
    /// Row variant that carries its own unit and header texts; construction passes every argument
    /// to the base unchanged.
    /// </summary>
    public sealed class TympCompareRowEntry : TympResultRowEntry
    { 
        /// <summary>
        /// Pass onto new class
        /// </summary>
        public TympCompareRowEntry(TympResultTableVM table, int curveNumber, int? probeToneFrequency, double? tpp, double? ecv, double? sa, string twOrGradient, string tympType, string earText, bool isRed = true, bool isBold = false, bool highSpeedWarning = false) : base( table,curveNumber, probeToneFrequency, tpp, ecv, sa, twOrGradient, tympType, earText, isRed, isBold, highSpeedWarning)
        {
        }

        public string EcvUnitTc
        {
            get => GetValue<string>("EcvUnitTc");
            set => SetValue("EcvUnitTc", value);
        }
        public string SaUnitTc
        {
            get => GetValue<string>("SaUnitTc");
            set => SetValue("SaUnitTc", value);
        }
        public string SaHeaderTc
        {
            get => GetValue<string>("SaHeaderTc");
            set => SetValue("SaHeaderTc", value);
        }
        public string TwOrGradientHeaderTextTc
        {
            get => GetValue<string>("TwOrGradientHeaderTextTc");
            set => SetValue("TwOrGradientHeaderTextTc", value);
        }
        public string TwOrGradientUnitTc
        {
            get => GetValue<string>("TwOrGradientUnitTc");
            set => SetValue("TwOrGradientUnitTc", value);
        }
    }

    /// <summary>
    /// Bundles a probe tone, a complex baseline and the curve's admittance/pressure points. The
    /// this() call initialises every field first, which older C# versions require before a struct
    /// constructor can assign auto-properties.
    /// </summary>
    public struct TympTestInfo
    {
        public TympTestInfo(int probeTone, Complex baseLine, IEnumerable<AdmittancePressurePoint> curve)
            : this()
        {
            ProbeTone = probeTone;
            Curve = curve;
            Baseline = baseLine;
        }
        public IEnumerable<AdmittancePressurePoint> Curve { get; private set; }
        public int ProbeTone { get; private set; }
        public Complex Baseline { get; private set; }
    }

    /// <summary>
    /// Tells subscribers which table action happened on the sending row.
    /// </summary>
    public class TympTableEventArgs : EventArgs
    {
        public readonly TympTableEvent TheEvent;

        public TympTableEventArgs(TympTableEvent theEvent)
        {
            TheEvent = theEvent;
        }
    }
}
