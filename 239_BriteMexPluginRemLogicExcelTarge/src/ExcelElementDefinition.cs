using System;
using System.Linq;

namespace BriteMex.Plugin.Rem.Logic.ExcelTargetRule
{
    /// <summary>
    /// Class that represents an element in the excel rule sheet.
    /// </summary>
    internal class ExcelElementDefinition
    {
        /// <summary>
        /// The column's letter
        /// </summary>
        private static char columnOffset = '@';

        /// <summary>
        /// The number of digit available for the letter.
        /// </summary>
        private static char columnDigitValue = (char)('Z' - 'A' + 1);

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelElementDefinition"/> class.
        /// </summary>
        /// <param name="arrayId">The element's ID</param>
        /// <param name="cell">The element's cell (eg. "B3")</param>
        /// <param name="cellAccess">The element cell's access mode.</param>
        /// <param name="type">The system type of the element.</param>
        /// <param name="arrayCount">Number of elements in an array</param>
        /// <param name="arrayOrientation">The array's orientation</param>
        internal ExcelElementDefinition(
            ArrayId arrayId,
            string cell,
            CellAccess cellAccess,
            Type type,
            int arrayCount = 0,
            Orientation arrayOrientation = Orientation.Horizontal)
            : this(arrayId, CellRow(cell), CellColumn(cell), cellAccess, type, arrayCount, arrayOrientation)
        {
        }

        /// <summary>
        /// Gets the column from a cell reference.
        /// </summary>
        /// <param name="cell">The cell reference.</param>
        /// <returns>The column.</returns>
        internal static int CellColumn(string cell)
        {
            // Letters count in base 26 with A as 1, so "B3" gives column 2 and "AA10" gives 26 + 1
            // = 27.
            string cellUpper = cell.ToUpper();
            int numIx = GetNumIx(cellUpper);
            int colOffs = 0;
            int dVal = 1;
            for (int i = numIx - 1; i >= 0; i--)
            {
                colOffs += (cellUpper[i] - columnOffset) * dVal;
                dVal *= columnDigitValue;
            }

            return colOffs;
        }

        /// <summary>
        /// Gets the index of the first number in a string (in the form [A-Z][A-Z][A-Z]<num>, and throws an exception if it is not [A-Z][A-Z][A-Z]<num>).
        /// </summary>
        /// <param name="cellUpper">The string (upper case!) to evaluate.</param>
        /// <returns>The index of the first occurrence of a number.</returns>
        private static int GetNumIx(string cellUpper)
        {
            // The first digit character marks where the row begins; a reference with no digit
            // throws.
            char firstNum = cellUpper.Where<char>(x => char.IsNumber(x)).FirstOrDefault();

            if (firstNum == '\0')
            {
                throw new ArgumentException("cell must have 1-3 characters for column definition and 1-3 numbers as row definition.");
            }

            // IndexOf finds the first occurrence of that digit character, which is the same
            // position found above.
            int numIx = cellUpper.IndexOf(firstNum);

            // At least one and at most three letters may precede the row.
            if (numIx == 0 || numIx > 3)
            {
                throw new ArgumentException("cell must have 1-3 characters for column definition and 1-3 numbers as row definition.");
            }

            return numIx;
        }

        public void UpdateRow(int row)
        {
            // Only the row changes; use this when an element's array is moved with
            // UpdateStartAndEndRow.
            Row = row;
        }

        /// <summary>
        /// Gets the row from a cell reference.
        /// </summary>
        /// <param name="cell">The cell reference</param>
        /// <returns>The row.</returns>
        internal static int CellRow(string cell)
        {
            int numIx = GetNumIx(cell);
            // Everything after the letters is parsed as the row, so "B03" gives row 3 and trailing
            // non-digits throw.
            return int.Parse(cell.Substring(numIx));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelElementDefinition"/> class.
        /// </summary>
        /// <param name="arrayId">The element's ID</param>
        /// <param name="row">The element's row</param>
        /// <param name="column">The element's column</param>
        /// <param name="cellAccess">The element cell's access mode.</param>
        /// <param name="type">The system type of the element.</param>
        /// <param name="arrayCount">Number of elements in an array</param>
        /// <param name="arrayOrientation">The array's orientation</param>
        internal ExcelElementDefinition(
            ArrayId arrayId,
            int row,
            int column,
            CellAccess cellAccess,
            Type type,
            int arrayCount = 0,
            Orientation arrayOrientation = Orientation.Horizontal)
        {
            ArrayId = arrayId;
            Row = row;
            Column = column;
            CellAccess = cellAccess;
            Type = type;
            ArrayCount = arrayCount;
            ArrayOrientation = arrayOrientation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelElementDefinition"/> class.
        /// </summary>
        /// <param name="org">The org.</param>
        /// <param name="arrayId">The arrayId.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="cellAccess">The cell access.</param>
        /// <param name="type">The type.</param>
        /// <param name="arrayCount">The array Count.</param>
        /// <param name="arrayOrientation">The array orientation.</param>
        internal ExcelElementDefinition(
            ExcelElementDefinition org, 
            ArrayId? arrayId = null,
            int? row = null,
            int? column = null,
            CellAccess? cellAccess = null,
            Type type = null,
            int? arrayCount = null,
            Orientation? arrayOrientation = null)
        {
            // Each argument left null keeps the value copied from the given definition.
            ArrayId = arrayId == null ? org.ArrayId : (ArrayId)arrayId;
            Row = row == null ? org.Row : (int)row;
            Column = column == null ? org.Column : (int) column;
            CellAccess = cellAccess == null ? org.CellAccess : (CellAccess) cellAccess;
            Type = type == null ? org.Type : type;
            ArrayCount = arrayCount == null ? org.ArrayCount : (int) arrayCount;
            ArrayOrientation = arrayOrientation == null ? org.ArrayOrientation : (Orientation) arrayOrientation;
        }

        /// <summary>
        /// Gets the element ID.
        /// </summary>
        internal ArrayId ArrayId { get; private set; }

        /// <summary>
        /// Gets the element's row.
        /// </summary>
        internal int Row { get; private set; }

        /// <summary>
        /// Gets the element's column.
        /// </summary>
        internal int Column { get; private set; }

        /// <summary>
        /// Gets the element cell's access mode.
        /// </summary>
        internal CellAccess CellAccess { get; private set; }

        /// <summary>
        /// Gets the element's type.
        /// </summary>
        internal Type Type { get; private set; }

        /// <summary>
        /// Gets the array's count.
        /// </summary>
        internal int ArrayCount { get; private set; }

        /// <summary>
        /// Gets the array's orientation.
        /// </summary>
        internal Orientation ArrayOrientation { get; private set; }
    } // ExcelElementDefinition
}
