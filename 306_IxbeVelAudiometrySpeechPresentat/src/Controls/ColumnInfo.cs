/*
 * Column state kept as notifying view-model properties and applied to a DataGrid column by Apply.
 * Apply sets the column's sort arrow, appends a sort description when a direction is set, and
 * moves the column to the stored display index, clamped to the grid. IsVisible and ColumnTag are
 * not used by Apply.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System;
    using NorsaVel.WpfMvvm;
    using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
    using System.Windows.Controls;
    using System.ComponentModel;

    public class ColumnInfo : ViewModelBase
    {
        public int DisplayIndex
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }

        public bool IsVisible
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public String PropertyPath
        {
            get { return GetValue<String>(); }
            set { SetValue(value); }
        }

        public ListSortDirection? SortDirection
        {
            get { return GetValue<ListSortDirection?>(); }
            set { SetValue(value); }
        }

        public TableHeaders ColumnTag
        {
            get { return GetValue<TableHeaders>(); }
            set { SetValue(value); }
        }

        public void Apply(DataGridColumn column, int gridColumnCount, SortDescriptionCollection sortDescriptions)
        {
            // A null SortDirection clears the column's sort arrow, and no description is added for
            // it.
            column.SortDirection = SortDirection;
            if(SortDirection.HasValue)
            {
                // Appended, not replaced, so the order of Apply calls sets the sort precedence and
                // the caller decides when to clear the collection.
                sortDescriptions.Add(new SortDescription(PropertyPath, SortDirection.Value));
            }
            if(column.DisplayIndex != DisplayIndex)
            {
                int displayIndexMax = gridColumnCount == 0 ? 0 : gridColumnCount - 1;
                // Only the upper end is clamped. With 5 columns and DisplayIndex 8 the column goes
                // to index 4; with 0 columns the limit is 0.
                column.DisplayIndex = DisplayIndex <= displayIndexMax ? DisplayIndex : displayIndexMax;
            }
        }
    }
}
