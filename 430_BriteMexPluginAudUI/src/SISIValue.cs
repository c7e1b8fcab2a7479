using System.Drawing;
using System.Windows.Forms;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// One row of the SISI table (SisiTableForms): frequency, level and score, laid out as the DLI
    /// table's DLIValue row.
    /// </summary>
    public partial class SISIValue : UserControlNoDlgKeys
    {
        #region Properties

        private short? frequency;
        public short? Frequency
        {
            get
            {
                return frequency;
            }
            set
            {
                frequency = value;
                freqLabel.Text = frequency.HasValue ? frequency.Value.ToString() : string.Empty;
            }
        }

        private short? level;
        public short? Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
                // Level is held in tenths. Integer division drops the fraction toward zero, so 455
                // shows "45" and -15 shows "-1". Null leaves the label blank.
                levelLabel.Text = level.HasValue ? System.Convert.ToString(level.Value / 10) : string.Empty;
            }
        }

        private string score;
        public string Score
        {
            get
            {
                return score;
            }
            set
            {
                score = value;
                scoreLabel.Text = score ?? string.Empty;
            }
        }

        #endregion

        #region Constructor

        public SISIValue(short? frecuency, short? level, string score, Point location, ContextMenuStrip contextMenuStrip, bool visible)
        {
            // This must run before the property setters below, because they write to the labels it
            // creates.
            InitializeComponent();
            Frequency = frecuency;
            Level = level;
            Score = score;
            this.Location = location;
            this.ContextMenuStrip = contextMenuStrip;
            this.Visible = visible;
        }

        #endregion
    }
}
