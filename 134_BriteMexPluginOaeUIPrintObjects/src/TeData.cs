/*
 * Builds the print model for transient OAE results in the same way as the spontaneous one. Each
 * visible curve of the right and left dictionaries becomes a TeOaeDataTable, and the two lists are
 * zipped by position into TeOaeDoubleElement rows for XML serialization. No selection criterion is
 * involved; each table receives only its source data, the ear label and the curve index.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.TeSeCommon;

namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    public class TeData
    {
        [XmlArray]
        public List<TeOaeDoubleElement> TeOaeData { get; set; }

        public TeData()
        {
            TeOaeData = new List<TeOaeDoubleElement>();
        }

        /// <summary>
        /// Keys are read as 0 to Count-1, and the visibility arrays by the same index. Gaps in the
        /// keys or shorter arrays make the loops throw, and repeated calls append to TeOaeData.
        /// </summary>
        public void Initialize(Dictionary<int, TeSeOaeData> teOaeDataRight, Dictionary<int, TeSeOaeData> teOaeDataLeft, 
            DualGraphView dualGraphView, bool[] curveVisibilityLeft, bool[] curveVisibilityRight)
        {
            int rightCount = 0;
            int leftCount = 0;
            List<TeOaeDataTable> rightOaeDataTables = new List<TeOaeDataTable>();
            List<TeOaeDataTable> leftOaeDataTables = new List<TeOaeDataTable>();
            // In the RightLeft view the right-ear data is labelled as the left ear, and the
            // left-ear data below as the right ear.
            if (teOaeDataRight != null && teOaeDataRight.Count > 0)
            {
                Ear earToPrint;
                if (dualGraphView == DualGraphView.RightLeft)
                    earToPrint = Ear.Left;
                else earToPrint = Ear.Right;
                for (int index = 0; index < teOaeDataRight.Count; index++)
                {
                    if (teOaeDataRight[index] != null && curveVisibilityRight[index])
                    {
                        TeOaeDataTable oaDataTable = new TeOaeDataTable();
                        oaDataTable.Initialize(teOaeDataRight[index], earToPrint, index);
                        rightOaeDataTables.Add(oaDataTable);
                        // As in SOaeData, leftCount counts the right-ear tables and rightCount the
                        // left-ear tables, so each counter matches the opposite-named list used in
                        // the pairing below.
                        leftCount++;
                    }
                }
            }
            if (teOaeDataLeft != null && teOaeDataLeft.Count > 0)
            {
                Ear earToPrint;
                if (dualGraphView == DualGraphView.RightLeft)
                    earToPrint = Ear.Right;
                else earToPrint = Ear.Left;
                for (int index = 0; index < teOaeDataLeft.Count; index++)
                {
                    if (teOaeDataLeft[index] != null && curveVisibilityLeft[index])
                    {
                        TeOaeDataTable oaDataTable = new TeOaeDataTable();
                        oaDataTable.Initialize(teOaeDataLeft[index], earToPrint, index);
                        leftOaeDataTables.Add(oaDataTable);
                        rightCount++;
                    }
                }
            }

            int count = Math.Max(rightCount, leftCount);
            // Example: two left-ear tables and two right-ear tables give equal counts, so this
            // branch builds two rows, each holding one table per side. One left table and no right
            // table give a single row with only TeLeftTable set.
            if (rightCount >= leftCount)
            {
                for (int index = 0; index < count; index++)
                {
                    TeOaeData.Add(new TeOaeDoubleElement { TeLeftTable = leftOaeDataTables[index] });
                }
                for (int index = 0; index < leftCount; index++)
                {
                    TeOaeData[index].TeRightTable = rightOaeDataTables[index];
                }
            }
            else if (rightCount < leftCount)
            {
                for (int index = 0; index < count; index++)
                {
                    TeOaeData.Add(new TeOaeDoubleElement { TeRightTable = rightOaeDataTables[index] });
                }
                for (int index = 0; index < rightCount; index++)
                {
                    TeOaeData[index].TeLeftTable = leftOaeDataTables[index];
                }
            }
        }
    }

    public class TeOaeDoubleElement
    {
        public TeOaeDataTable TeLeftTable { get; set; }
        public TeOaeDataTable TeRightTable { get; set; }
    }
}
