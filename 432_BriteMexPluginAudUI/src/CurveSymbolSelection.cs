/*
 * Builds a dialog that edits each curve symbol's appearance in a property grid. It works on new
 * appearance objects copied from the given dictionary, so Cancel leaves the caller's symbols as
 * they were. OK only sets the dialog result, and the caller reads the edited set from SymbolDir.
 */
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Edits a copy of the audiogram's curve symbols (image, line style, colour per symbol); the
    /// caller takes SymbolDir on OK.
    /// </summary>
    public class CurveSymbolSelection : Form
    {
        public CurveSymbolSelection(SymbolDictionary symbols, Audiometers audiometer)
        {
            // Each entry is rebuilt as a new SymbolAppearance with its colour, padding and offset
            // copied over, so the grid edits these objects and not the caller's.
            SymbolDir = new SymbolDictionary();
            foreach (var s in symbols)
                SymbolDir.Add(s.Key, new SymbolAppearance(s.Value.Symbols, s.Value.ImageFile, s.Value.LineStyle)
                    { Color = s.Value.Color, Padding = s.Value.Padding, Offset = s.Value.Offset, IsOffset = s.Value.IsOffset });
            Text = "Curves and symbols";
            ClientSize = new Size(480, 360);
            var grid = new PropertyGrid { Dock = DockStyle.Fill };
            var list = new ListBox { Dock = DockStyle.Left, Width = 160 };
            foreach (var key in SymbolDir.Keys)
                list.Items.Add(key);
            // The list items are Symbols keys, so the cast finds the matching copy. Until
            // something is selected the grid stays empty.
            list.SelectedIndexChanged += (s, e) => grid.SelectedObject = SymbolDir[(Symbols)list.SelectedItem];
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            // With right-to-left flow the first button added sits rightmost, so Cancel ends up to
            // the right of OK.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            // The Fill grid comes first in the collection, so it is docked last and takes only the
            // space left by the list and the button row.
            Controls.AddRange(new Control[] { grid, list, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public SymbolDictionary SymbolDir { get; private set; }
    }
}
