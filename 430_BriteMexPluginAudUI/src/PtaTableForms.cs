/*
 * Builds a three-column grid for the tone view: ear headings in the first row, then one row each
 * for PTA AC, PTA BC and SII. The right ear is in the middle column and the left ear in the last.
 * Each of the six nullable properties keeps its value in a backing field and writes the formatted
 * text into its label in the same setter. A label therefore always shows the last value set, and
 * the getter never reads the label back.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The PTA and SII box of the tone view: the pure tone averages of air and bone conduction and
    /// the speech intelligibility index, for the right ear (red) and the left ear (blue), as the
    /// CPT-AMA box shows its values. A null value leaves its cell empty.
    /// </summary>
    public class PtaTableForms : UserViewBox
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these labels already exist when
        /// AddRow places them.
        /// </summary>
        private readonly Label rightPtaAcLabel = CreateValueLabel();
        private readonly Label leftPtaAcLabel = CreateValueLabel();
        private readonly Label rightPtaBcLabel = CreateValueLabel();
        private readonly Label leftPtaBcLabel = CreateValueLabel();
        private readonly Label rightSiiLabel = CreateValueLabel();
        private readonly Label leftSiiLabel = CreateValueLabel();

        /// <summary>
        /// Backing fields for the properties; they hold the numbers, while the labels only hold
        /// their text.
        /// </summary>
        private int? _leftPTAAC;
        private int? _rightPTAAC;
        private int? _leftPTABC;
        private int? _rightPTABC;
        private int? _leftPTASII;
        private int? _rightPTASII;

        public PtaTableForms()
        {
            // Four rows, one header row and three value rows; column 0 holds the row headings.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 4, BackColor = Color.Transparent, Name = "ptaTable" };
            // An empty corner cell, so that the ear headings land in columns 1 and 2.
            table.Controls.Add(CreateHeaderLabel(string.Empty, SystemColors.ControlText), 0, 0);
            table.Controls.Add(CreateHeaderLabel("R", Color.Red), 1, 0);
            table.Controls.Add(CreateHeaderLabel("L", Color.Blue), 2, 0);
            AddRow(table, 1, "PTA AC", rightPtaAcLabel, leftPtaAcLabel);
            AddRow(table, 2, "PTA BC", rightPtaBcLabel, leftPtaBcLabel);
            AddRow(table, 3, "SII", rightSiiLabel, leftSiiLabel);
            Controls.Add(table);
            Name = "PtaTableForms";
        }

        public int? leftPTAAC
        {
            get { return _leftPTAAC; }
            set { _leftPTAAC = value; leftPtaAcLabel.Text = Format(value); }
        }

        public int? rightPTAAC
        {
            get { return _rightPTAAC; }
            set { _rightPTAAC = value; rightPtaAcLabel.Text = Format(value); }
        }

        public int? leftPTABC
        {
            get { return _leftPTABC; }
            set { _leftPTABC = value; leftPtaBcLabel.Text = Format(value); }
        }

        public int? rightPTABC
        {
            get { return _rightPTABC; }
            set { _rightPTABC = value; rightPtaBcLabel.Text = Format(value); }
        }

        public int? leftPTASII
        {
            get { return _leftPTASII; }
            set { _leftPTASII = value; leftSiiLabel.Text = Format(value); }
        }

        public int? rightPTASII
        {
            get { return _rightPTASII; }
            set { _rightPTASII = value; rightSiiLabel.Text = Format(value); }
        }

        /// <summary>
        /// Example: 25 shows as 25, and setting null after a value clears the cell again.
        /// </summary>
        private static string Format(int? value)
        {
            return value.HasValue ? value.Value.ToString() : string.Empty;
        }

        /// <summary>
        /// Puts the right-ear label in column 1 and the left in column 2, matching the R and L
        /// headings; swapping the arguments would show the values under the wrong ear.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, int row, string heading, Label right, Label left)
        {
            table.Controls.Add(CreateHeaderLabel(heading, SystemColors.ControlText), 0, row);
            table.Controls.Add(right, 1, row);
            table.Controls.Add(left, 2, row);
        }

        private static Label CreateHeaderLabel(string text, Color color)
        {
            return new Label { Text = text, ForeColor = color, BackColor = Color.Transparent, AutoSize = true };
        }

        private static Label CreateValueLabel()
        {
            return new Label { ForeColor = SystemColors.ControlText, BackColor = Color.Transparent, AutoSize = true, TextAlign = ContentAlignment.MiddleRight };
        }
    }
}
