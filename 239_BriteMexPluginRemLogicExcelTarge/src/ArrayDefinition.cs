using System;

namespace BriteMex.Plugin.Rem.Logic.ExcelTargetRule
{
    /// <summary>
    /// Class that defines an Array.
    /// </summary>
    internal class ArrayDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayDefinition"/> class.
        /// </summary>
        /// <param name="sheet">The worksheet containing the array.</param>
        /// <param name="startCell">The cell references for the start of array.</param>
        /// <param name="endCell">The cell reference for the end of the array.</param>
        /// <param name="cellAccess">The CellAccess of the array.</param>
        internal ArrayDefinition(
            Sheet sheet,
            string startCell,
            string endCell,
            CellAccess cellAccess)
            : this(sheet,
                ExcelElementDefinition.CellColumn(startCell),
                ExcelElementDefinition.CellRow(startCell),
                ExcelElementDefinition.CellColumn(endCell) - ExcelElementDefinition.CellColumn(startCell) + 1,
                ExcelElementDefinition.CellRow(endCell) - ExcelElementDefinition.CellRow(startCell) + 1,
                cellAccess)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayDefinition"/> class.
        /// </summary>
        /// <param name="sheet">The worksheet containing the array.</param>
        /// <param name="startColumn">The column of the first cell in the array.</param>
        /// <param name="startRow">The row of the first cell of the array.</param>
        /// <param name="columnCount">The number of columns in the array.</param>
        /// <param name="rowCount">The number of rows in the array.</param>
        /// <param name="cellAccess">The CellAccess of the array.</param>
        internal ArrayDefinition(
            Sheet sheet,
            int startColumn,
            int startRow,
            int columnCount,
            int rowCount,
            CellAccess cellAccess)
        {
            // Both constructors end here, so a definition built from "B3" to "D7" stores start
            // column 2, start row 3, three columns and five rows.
            Sheet = sheet;
            StartColumn = startColumn;
            StartRow = startRow;
            ColumnCount = columnCount;
            RowCount = rowCount;
            CellAccess = cellAccess;
        }

        /// <summary>
        /// Updates start- and end-row for the array.
        /// </summary>
        public void UpdateStartAndEndRow(int startRow, int endRow)
        {
            StartRow = startRow;
            // The row count is inclusive of both ends: start row 4 and end row 9 give six rows.
            // The column range and sheet stay unchanged.
            RowCount = endRow - startRow + 1;
        }

        /// <summary>
        /// Gets the worksheet containing the array.
        /// </summary>
        internal Sheet Sheet { get; private set; }

        /// <summary>
        /// Gets the column of the first cell in the array.
        /// </summary>
        internal int StartColumn { get; private set; }

        /// <summary>
        /// Gets the row of the first cell of the array.
        /// </summary>
        internal int StartRow { get; private set; }

        /// <summary>
        /// Gets the number of columns in the array.
        /// </summary>
        internal int ColumnCount { get; private set; }

        /// <summary>
        /// Gets the number of rows in the array.
        /// </summary>
        internal int RowCount { get; private set; }

        /// <summary>
        /// Gets the CellAccess of the array.
        /// </summary>
        internal CellAccess CellAccess { get; private set; }
    } // ArrayDefinition
}
