/*
 * Backs a two-column property table. PropertyListVM holds rows of PropertyListEntryVM plus a
 * header and column widths. Each row pairs a property name from the first column with its value in
 * the second. The rows are set through InitializeTable and cleared on Teardown.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using NorsaVel.WpfMvvm;
 

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    public class PropertyListVM : ViewModelBase
    {
        #region Construct and initialize

        /// <summary>
        /// The defaults give a first column of 250 and a second of 150 units, and an empty table,
        /// so Table is never null after construction.
        /// </summary>
        public PropertyListVM()
        {
            this.ColWidth1 = 250;
            this.ColWidth2 = 150;
            Table = new ObservableCollection<PropertyListEntryVM>();
        }

        public void InitializeTable(IEnumerable<PropertyListEntryVM> list)
        {
            // Replaces the collection with a new one holding the given rows, instead of filling
            // the existing one. Table is a plain auto-property, so no change notification is
            // raised by this assignment.
            this.Table = new ObservableCollection<PropertyListEntryVM>(list);
        }

        #endregion

        #region Properties

        public ObservableCollection<PropertyListEntryVM> Table { get; set; }

        public string MainHeader { get { return GetValue<string>("MainHeader"); } set { SetValue<string>("MainHeader", value); } }

        public int ColWidth1 { get { return GetValue<int>("ColWidth1"); } set { SetValue<int>("ColWidth1", value); } }

        public int ColWidth2 { get { return GetValue<int>("ColWidth2"); } set { SetValue<int>("ColWidth2", value); } }

        #endregion



        public override void Teardown()
        {
            // Clears the rows before the base teardown runs.
            Table.Clear();
            base.Teardown();
        }
    }

    /// <summary>
    /// Represents one row in a property list.
    /// </summary>
    public class PropertyListEntryVM : ViewModelBase
    {
        #region Construct and initialize

        public PropertyListEntryVM()
        {
        }

        /// <summary>
        /// Fills both columns of a row in one step: the property name first, then its value.
        /// </summary>
        public PropertyListEntryVM( string property, string value )
        {
            this.Property = property;
            this.Value = value;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Name of the property in the first column.
        /// </summary>
        public string Property { get { return GetValue<string>("Property"); } set { SetValue<string>("Property", value); } }

        /// <summary>
        /// Value displayed for a property in the second column.
        /// </summary>
        public string Value { get { return GetValue<string>("Value"); } set { SetValue<string>("Value", value); } }
        #endregion
    }

}
