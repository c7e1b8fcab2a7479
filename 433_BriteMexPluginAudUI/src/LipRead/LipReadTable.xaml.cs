/*
 * Shows lip-reading test results as rows in a list and tracks which row is selected. Update reads
 * the non-deleted tests, sorts them newest first and writes one test into each row, starting at
 * row 1. The table always keeps 8 rows. It grows one row at a time through the indexer when there
 * are more tests, and it is cut back when there are fewer. Selection is held in each item's
 * IsSelected flag and in SelectedRowNumber, not in the ListBox's own selection. Selection changes,
 * comment edits and delete requests go out to listeners as events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Plugin.Aud.Logic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BriteMex.Diagnostics;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI.LipRead
{
    public partial class LipReadTable : BriteMex.MeasureControl.MeasureControl
    {
        private const Int32 HighestIndexAlwaysShown = 7; // There are always 8 rows in the LipReadTable.
        /// <summary>
        /// Registered as a dependency property so that XAML can bind the ListBox to the row
        /// collection.
        /// </summary>
        private static readonly DependencyProperty TableItemsProperty =
            DependencyProperty.Register("TableItems", typeof(TableItemsCollection), typeof(LipReadTable));
        internal Int32? SelectedRowNumber; //The selected Row number OR null

        public LipReadTable()
        {
            InitializeComponent();
            // Pre-creates the 8 always-present rows; RowNumber is 1-based, so the row at index i
            // has RowNumber i + 1.
            TableItems = new TableItemsCollection
            {
                new LipReadTableItem { RowNumber = 1 },
                new LipReadTableItem { RowNumber = 2 },
                new LipReadTableItem { RowNumber = 3 },
                new LipReadTableItem { RowNumber = 4 },
                new LipReadTableItem { RowNumber = 5 },
                new LipReadTableItem { RowNumber = 6 },
                new LipReadTableItem { RowNumber = 7 },
                new LipReadTableItem { RowNumber = 8 },
            };
        }

        internal void Update()
        {
            var allLipReadData = LipReadDataHandler.GetNonDeletedLipReadData(); 

            if (ShouldWeClear(allLipReadData))
            {
                // With no tests, every row is blanked and extra rows are dropped instead of
                // filling anything.
                Clear(); 
                return;
            }

            // Sorting newest first puts the most recent test in row 1.
            var orderByDescending = allLipReadData.OrderByDescending(lipReadTestData => ((BriteMex.Data.Audiogram.Aud200_8.LipRead)lipReadTestData).DateTime); 
            var lipReadData = orderByDescending.ToList(); 
            Update(lipReadData); 
        }

        private void Clear()
        {
            SelectedRowNumber = null; 
            // Rows 0 to 7 are kept and blanked, not removed, so the table never shrinks below 8
            // rows.
            for (Int32 tableRow = 0; tableRow <= HighestIndexAlwaysShown; tableRow++) 
            {
                this[tableRow].Clear(); 
            }
            // Removing from the end backwards keeps the indexes still to be visited valid; for
            // example, 11 rows removes indexes 10, 9 and 8.
            for (Int32 tableRow = Length - 1; tableRow >= HighestIndexAlwaysShown + 1; tableRow--) 
            {
                TableItems.RemoveAt(tableRow); 
            }
        }

        private void Update(List<LipReadTestData> lipReadList)
        {
            for (Int32 index = 0; index < lipReadList.Count; index++) 
            {
                // The indexer appends a row when index equals the current count, so a list of 10
                // tests on an 8-row table adds rows 9 and 10 here; the index never jumps past the
                // count because it rises by one.
                var lipReadTableItem = this[index]; 
                var item = lipReadList[index]; 
                
                lipReadTableItem.Comments = ((BriteMex.Data.Audiogram.Aud200_8.LipRead)item).Comment;
                lipReadTableItem.Ear = item.GetSide(); 
                lipReadTableItem.Category = item.GetAutomaticComments(); 
                lipReadTableItem.HasData = true; 
                // Item1 is the first intensity; Item2 is the second intensity only when the test
                // was masked, otherwise 0.
                lipReadTableItem.StimulusAndMasking = new Tuple<Int16, Int16>(((BriteMex.Data.Audiogram.Aud200_8.LipRead)item).Intensity1, ((BriteMex.Data.Audiogram.Aud200_8.LipRead)item).Masked ? ((BriteMex.Data.Audiogram.Aud200_8.LipRead)item).Intensity2 : (Int16)0);
                lipReadTableItem.LipReadSnr = item.GetSnr(); 
                lipReadTableItem.PercentageScore = item.GetScorePercentage(); 
                lipReadTableItem.ListNameShort = item.GetShortListName();
                lipReadTableItem.TestDate = ((BriteMex.Data.Audiogram.Aud200_8.LipRead)item).DateTime; 
                lipReadTableItem.IsPartOfCurrentAudiogram = item.IsPartOfCurrentAudiogram;
            }

            // Blanks leftover rows from a previous, longer result; with 3 tests, indexes 3 to 7
            // (rows 4 to 8) are cleared.
            for (var index = lipReadList.Count; index <= HighestIndexAlwaysShown; index++) 
            {
                this[index].Clear(); 
            }

            // Trims extra rows left from an earlier, larger list; with 12 rows and 10 tests,
            // indexes 11 and 10 go, and with 5 tests, indexes 11 down to 8 go, since never fewer
            // than 8 rows remain.
            if (TableItems.Count > HighestIndexAlwaysShown + 1 && lipReadList.Count < TableItems.Count)
            {
                PruneTableItems(Math.Max(lipReadList.Count, HighestIndexAlwaysShown + 1));
            }

            // Once there are 8 or more tests, each row must hold exactly one test, so the two
            // counts have to match.
            if (lipReadList.Count >= HighestIndexAlwaysShown + 1 && lipReadList.Count != TableItems.Count)
            {
                OdsTrace.Instance.WriteErrorAndFail(String.Format("LipReadTable.Update says: Count mismatch. {0} elements in lipReadList, {1} elements in TableItems.", lipReadList.Count, TableItems.Count));
            }

            // Because rows are filled newest first, this normally selects row 1 after each
            // refresh.
            if (RowNumberOfNewestTest != null)
            {
                this.SelectRow(((Int32)RowNumberOfNewestTest)); 
            }
        }

        /// <summary>
        /// Removes every index from the end down to lowestIndexToBeRemoved inclusive. The caller
        /// passes the first index without a test, never below the first extra row.
        /// </summary>
        private void PruneTableItems(Int32 lowestIndexToBeRemoved)
        {
            for (var index = Length - 1; index >= lowestIndexToBeRemoved; index--) 
            {
                TableItems.RemoveAt(index); 
            }
        }

        private Boolean ShouldWeClear(List<LipReadTestData> allLipReadData)
        {
            return allLipReadData == null || allLipReadData.Count == 0;
        }

        internal LipReadTableItem SelectedTableItem
        {
            get
            {
                // Converts the 1-based row number to a 0-based collection index.
                return SelectedRowNumber == null ? null : TableItems[(Int32)SelectedRowNumber - 1];
            }
        }

        /// <summary>
        /// Largest RowNumber among rows holding a test, or null when every row is blank.
        /// </summary>
        private Int32? HighestRowNumberWithData
        {
            get
            {
                var ressults = TableItems.Where(tableItem => tableItem.HasData).ToList();
                return ressults.Any()
                           ? ressults.Max(tableItem => tableItem.RowNumber)
                           : (Int32?)null;
            }
        }

        internal void ClearSelection()
        {
            // Only clears the IsSelected flags; SelectedRowNumber keeps its value.
            foreach (Object listBoxItem in theTable.Items)
            {
                ((LipReadTableItem)listBoxItem).IsSelected = false;
            }
        }

        private Int32? RowNumberOfNewestTest
        {
            get
            {
                var newestTest =
                    TableItems.Where(lipReadTableItem => lipReadTableItem.HasData).OrderByDescending(lipReadTableItem =>
                                                                                                     lipReadTableItem.
                                                                                                         TestDate).
                        FirstOrDefault();

                return newestTest != null ? newestTest.RowNumber : (Int32?)null;
            }
        }

        internal void PossiblySelectEmptyRow()
        {
            // Does nothing when no row has data or the last row is filled; otherwise, with rows 1
            // to 3 filled, row 4 is selected.
            if (HighestRowNumberWithData == null ||
                HighestRowNumberWithData == TableItems.Count)
            {
                return;
            }

            SelectRow((Int32)HighestRowNumberWithData + 1); 
        }

        private void SelectRow(Int32 rowNumber)
        {
            foreach (LipReadTableItem lipReadTableItem in theTable.Items)
            {
                // Exactly one row ends up flagged, the one whose RowNumber matches.
                lipReadTableItem.IsSelected = (lipReadTableItem.RowNumber == rowNumber); 
            }
            theTable.SelectedIndex = rowNumber - 1; 
            theTable.ScrollIntoView(theTable.SelectedItem); 

            // The changed event is raised only when the row really differs from the stored
            // selection.
            if (rowNumber != SelectedRowNumber)
            {
                OnSelectedRowHasChanged(rowNumber); 
            }
        }

        private void MarkSelectedItem(LipReadTableItem lipReadTableItem, RoutedEventArgs e, Boolean removeFocusFromComment = true)
        {
            // While a test is running, the selection is frozen and the event is swallowed.
            if (WpfLipReadView.IsATestUnderway)
            {
                e.Handled = true; 
                return;
            }
            // An already selected row is ignored, so clicking it again raises no change event.
            if (lipReadTableItem == null || lipReadTableItem.IsSelected)
            {
                return;
            }

            if (removeFocusFromComment)
            {
                // Moves logical focus off a comment box that has focus, onto its nearest focusable
                // ancestor in the same focus scope, so that the box loses focus and its LostFocus
                // handler runs.
                var focusedElement = Keyboard.FocusedElement as TextBox;

                if (focusedElement != null)
                {
                    var parent = (FrameworkElement)focusedElement.Parent;

                    // Walks up the logical parent first and then the visual tree until an element
                    // that can take focus is found.
                    while (parent != null && parent.Focusable == false)
                    {
                        parent = (FrameworkElement)VisualTreeHelper.GetParent(parent);
                    }

                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(focusedElement), parent);
                }
            }


            // Clears every other row so that only one row is marked.
            foreach (LipReadTableItem listBoxItem in theTable.Items)
            {
                listBoxItem.IsSelected = false;
            }

            lipReadTableItem.IsSelected = true; 

            e.Handled = true; 
            OnSelectedRowHasChanged(lipReadTableItem.RowNumber);
        }
        
        #region public fields and properties
        public TableItemsCollection TableItems
        {
            get { return (TableItemsCollection)GetValue(TableItemsProperty); }
            set { SetValue(TableItemsProperty, value); }
        }
        #endregion
        public LipReadTableItem this[Int32 key]
        {
            get
            {
                // Asking for the index one past the end appends a blank row numbered key + 1; any
                // larger index throws, so rows can only be added in order.
                if (key == TableItems.Count)
                {
                    TableItems.Add(new LipReadTableItem { RowNumber = key + 1 });
                }
                else if (key > TableItems.Count)
                {
                    throw new IndexOutOfRangeException(
                        String.Format("Index too big in LIPread table. Index = {0}. Items count = {1}.", key,
                        TableItems.Count));
                }
                return TableItems[key];
            }
        }

        internal Int32 Length
        {
            get { return TableItems.Count; }
        }

        /// <summary>
        /// CommentCanBeEdited depends on today's date and on whether a test is running, which no
        /// property setter tracks, so callers use this to make bindings read it again.
        /// </summary>
        internal void PossiblyChangeCommentCanBeEdited()
        {
            foreach (var tableItem in TableItems)
            {
                tableItem.PossiblyChangeCommentCanBeEdited();
            }
        }

        #region events
        public event EventHandler<EventArgs<LipReadTableItem>> CommentChangedEvent;

        private void commentBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var comment = e.Source as TextBox;
            if(comment != null)
            {
                var commentcontainer = comment.Parent as Grid;
                if (commentcontainer != null)
                {
                    var lipReadTableItem = commentcontainer.Tag as LipReadTableItem;
                    // Passes false so that focus stays in the comment box the user is about to
                    // edit.
                    MarkSelectedItem(lipReadTableItem, e, false); 
                }
            }
        }

        private void commentBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var commentbox = sender as TextBox;
            
            if (commentbox == null)
            {
                return; 
            }

            // Reports the currently selected row, which the GotFocus path normally made the
            // comment's own row; nothing is raised when no row is selected.
            OnCommentChanged(SelectedTableItem); 
        }
        private void OnCommentChanged(LipReadTableItem item)
        {
            if (item == null)
            {
                return; 
            }

            var handler = CommentChangedEvent;
            if (handler != null)
            {
                handler(this, new EventArgs<LipReadTableItem>(item));
            }
        }

        public event EventHandler<EventArgs<DateTime>> DeleteTestEvent;

        private void MenuItemDeleteTestClick(Object sender, RoutedEventArgs e)
        {
            var selectedTableItem = ((MenuItem)sender).Tag as LipReadTableItem; 
            // The test to delete is identified to listeners only by its date and time.
            OnDeleteTest(selectedTableItem.TestDate);
        }

        private void OnDeleteTest(DateTime testDate)
        {
            var handler = DeleteTestEvent;

            if (handler != null)
            {
                handler(this, new EventArgs<DateTime>(testDate));
            }
        }

        internal event EventHandler SelectedRowHasChanged;
        private void OnSelectedRowHasChanged(Int32 newRowNumber)
        {
            //By definition OnSelectedRowHasChanged really means that it has changed.
            //Therefore we save this info about it as a field so that we can ask the LipReadTable what the selected row is, instead of having to deal with all the events.
            SelectedRowNumber = newRowNumber;

            var handler = SelectedRowHasChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion

        private void theTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Takes the ListBox selection only as a click signal and turns it into the row's
            // IsSelected flag.
            if (theTable.SelectedItems.Count>0)
            {

                var selectedItem = theTable.SelectedItems[0] as LipReadTableItem; 
                MarkSelectedItem(selectedItem, e);
                
            }
            // Resetting the index lets the same row raise SelectionChanged again later; the nested
            // call sees no selected items and does nothing.
            theTable.SelectedIndex = -1; 
        }

        private void theTable_GotFocus(object sender, RoutedEventArgs e)
        {
            //This is needed, because when you click on something in the ListboxItem that is not a commentbox, the ListBox (theTable) will get focus.
            //As per the focus handler above, we then check whether the comment box has focus. We must still trigger an update but cannot rely on the focusmanager.

            var item = e.OriginalSource as ListBoxItem;
            // Only focus that arrives on a row container is handled; focus on other elements is
            // ignored.
            if (item != null)
            {
                var listBoxItem = item.Content as LipReadTableItem;
                MarkSelectedItem(listBoxItem, e);
            }
        }

        private void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Deletes the row that is currently selected, not the row that was clicked.
            OnDeleteTest(SelectedTableItem.TestDate);
        }
    }
}
