/*
 * Design-time multi-column property list. Headers and a 10-row grid of sample cells are generated
 * for any column count, and the parameterless constructor defaults to 8 columns.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;
using System;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class MultiPropertyListVMDD : MultiPropertyListVM
    {
        /// <summary>
        /// GetHeaders is static because the headers must exist before the base constructor runs.
        /// </summary>
        public MultiPropertyListVMDD(int ncols)
            : base(ncols, 75, GetHeaders(ncols))
        {
            this.MainHeader = "My Main Header";
            this.SubHeader = "My Sub Header: Some w...";

            List<MultiPropertyListEntryVM> table = new List<MultiPropertyListEntryVM>();
            for (int i = 0; i < 10; i++)
            {
                string[] colArray = new string[ncols];
                // Columns are numbered from 1 in the text, so cell text reads value{row},{col};
                // for example, row 0, column 1 gives "value0,1", stored at index 0.
                for (int j = 1; j <= ncols; j++)
                {
                    colArray[j - 1] = "value" + i + "," + j;
                    // Row 6 gets a second line in every cell, which shows how a taller row
                    // renders.
                    if (i == 6)
                    {
                        colArray[j - 1] += Environment.NewLine + "Extra";
                    }
                }
                table.Add(new MultiPropertyListEntryVM(colArray));
            }
            // The rows are handed over together only after all ten are built.
            this.InitializeTable(table);
        }

        public MultiPropertyListVMDD()
            :this(8)
        {
        }

        private static string[] GetHeaders(int ncols)
        {
            string[] header = new string[ncols];
            for (int i = 1; i <= ncols; i++)
            {
                header[i - 1] = "A very long long header " + i;
            }
            return header;
        }
    }
}
