/*
 * Shows a frequency beside a bordered white box holding a level and a delta text. Each property
 * setter stores its value and rewrites its label at once, so the constructor only builds the child
 * controls and then assigns through the properties.
 */
using System.Drawing;
using System.Windows.Forms;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class DLIValue : UserControlNoDlgKeys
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
                // Integer division drops the last digit toward zero, so 235 shows as "23" and -15
                // as "-1"; null clears the label.
                levelLabel.Text = level.HasValue ? System.Convert.ToString(level.Value / 10) : string.Empty;
            }
        }

        private string deltaL;
        public string DeltaL
        {
            get
            {
                return deltaL;
            }
            set
            {
                deltaL = value;
                deltaLabel.Text = deltaL ?? string.Empty;
            }
        }

        #endregion

        #region Constructor

        public DLIValue(short? frecuency, short? level, string deltaL, Point location, ContextMenuStrip contextMenuStrip, bool visible)
        {
            // Must come before the property assignments, because their setters write to labels
            // that only exist after this call.
            InitializeComponent();
            Frequency = frecuency;
            Level = level;
            DeltaL = deltaL;
            this.Location = location;
            this.ContextMenuStrip = contextMenuStrip;
            this.Visible = visible;
        }

        #endregion
    }
}
