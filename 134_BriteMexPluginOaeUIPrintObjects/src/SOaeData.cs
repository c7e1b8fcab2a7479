/*
 * Builds the print model for spontaneous OAE results. Initialize turns each visible right-ear and
 * left-ear measurement into an SeOaeDataTable, then zips the two lists into SOaeDoubleElement rows
 * for XML serialization, with at most one table per side in each row. Rows pair tables by their
 * position among the visible curves, not by curve index, and the longer side sets the row count.
 * SOaeSelectCriteria keeps its formatted string attribute in step, and the same criterion is
 * handed to every table.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    public class SOaeData
    {
        private double soaeSelectCriteria;

        [XmlArray]
        public List<SOaeDoubleElement> SeOaeData { get; set; }

        [XmlAttribute]
        public double SOaeSelectCriteria
        {
            get { return soaeSelectCriteria; }
            // Every assignment, including the one from Initialize, refreshes the string form: NaN
            // becomes an empty string and anything else gets one decimal in the current culture,
            // so 6 prints as "6.0".
            set
            {
                soaeSelectCriteria = value;
                if (double.IsNaN(value))
                    SOaeSelectCriteriaString = string.Empty;
                else SOaeSelectCriteriaString = value.ToString("F1");
            }
        }

        [XmlAttribute]
        public string SOaeSelectCriteriaString { get; set; }

        public SOaeData()
        {
            SeOaeData = new List<SOaeDoubleElement>();
        }

        /// <summary>
        /// Calling it again appends further rows, because SeOaeData is not cleared. Dictionary keys
        /// are read as 0 to Count-1, so both dictionaries need consecutive keys from zero. Each
        /// visibility array must be at least as long as its dictionary, or the lookups throw.
        /// </summary>
        public void Initialize(Dictionary<int, TeSeOaeData> seOaeDataRight, Dictionary<int, TeSeOaeData> seOaeDataLeft,
            DualGraphView dualGraphView, bool[] curveVisibilityLeft, bool[] curveVisibilityRight, double sOaeSelectCriteria)
        {
            SOaeSelectCriteria = sOaeSelectCriteria;
            int rightCount = 0;
            int leftCount = 0;
            List<SeOaeDataTable> rightOaeDataTables = new List<SeOaeDataTable>();
            List<SeOaeDataTable> leftOaeDataTables = new List<SeOaeDataTable>();
            if (seOaeDataRight != null && seOaeDataRight.Count > 0)
            {
                Ear earToPrint;
                // In the RightLeft view the right-ear curves are labelled as the left ear,
                // and the left-ear curves below as the right ear.
                if (dualGraphView == DualGraphView.RightLeft)
                    earToPrint = Ear.Left;
                else earToPrint = Ear.Right;
                for (int index = 0; index < seOaeDataRight.Count; index++)
                {
                    if (seOaeDataRight[index] != null && curveVisibilityRight[index])
                    {
                        SeOaeDataTable oaDataTable = new SeOaeDataTable();
                        oaDataTable.Initialize(seOaeDataRight[index], earToPrint, SOaeSelectCriteria, index);
                        rightOaeDataTables.Add(oaDataTable);
                        // Right-ear tables are counted in leftCount and left-ear tables in
                        // rightCount below. Each counter therefore equals the length of the
                        // opposite-named list, and the pairing code further down relies on exactly
                        // that.
                        leftCount++;
                    }
                }
            }
            if (seOaeDataLeft != null && seOaeDataLeft.Count > 0)
            {
                Ear earToPrint;
                if (dualGraphView == DualGraphView.RightLeft)
                    earToPrint = Ear.Right;
                else earToPrint = Ear.Left;
                for (int index = 0; index < seOaeDataLeft.Count; index++)
                {
                    if (seOaeDataLeft[index] != null && curveVisibilityLeft[index])
                    {
                        SeOaeDataTable oaDataTable = new SeOaeDataTable();
                        oaDataTable.Initialize(seOaeDataLeft[index], earToPrint, SOaeSelectCriteria, index);
                        leftOaeDataTables.Add(oaDataTable);
                        rightCount++;
                    }
                }
            }

            // Example: three visible right curves and one left give leftCount 3 and rightCount 1.
            // The second branch then makes three rows holding the right tables and puts the single
            // left table into row 0. With nothing visible on either side, count is 0 and no row is
            // added.
            int count = Math.Max(rightCount, leftCount);
            if (rightCount >= leftCount)
            {
                for (int index = 0; index < count; index++)
                {
                    SeOaeData.Add(new SOaeDoubleElement { SOaeLeftTable = leftOaeDataTables[index] });
                }
                for (int index = 0; index < leftCount; index++)
                {
                    SeOaeData[index].SOaeRightTable = rightOaeDataTables[index];
                }
            }
            else if (rightCount < leftCount)
            {
                for (int index = 0; index < count; index++)
                {
                    SeOaeData.Add(new SOaeDoubleElement { SOaeRightTable = rightOaeDataTables[index] });
                }
                for (int index = 0; index < rightCount; index++)
                {
                    SeOaeData[index].SOaeLeftTable = leftOaeDataTables[index];
                }
            }
        }
    }

    public class SOaeDoubleElement
    {
        public SeOaeDataTable SOaeLeftTable { get; set; }
        public SeOaeDataTable SOaeRightTable { get; set; }
    }
}
