/*
 * A fixed dialog with OK and Cancel bound to Enter and Escape, a filling text box for the first
 * curve's comment and a second box below it that shows only in delta mode. Callers set the ids,
 * texts and title, show the form and read the comments back after OK; the ids are only stored for
 * them.
 */
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>Edits the comment of a curve, or of both curves of a pair in delta mode.</summary>
    public class CommentForm : Form
    {
        private readonly TextBox comment1 = new TextBox { Multiline = true, Dock = DockStyle.Fill };
        private readonly TextBox comment2 = new TextBox { Multiline = true, Dock = DockStyle.Bottom, Height = 60 };
        private bool deltaMode;

        public CommentForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.Manual;
            // RightToLeft flow puts Cancel, added first, at the right edge with OK to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            comment2.Visible = false;
            // Docking runs in reverse order of adding, so the buttons and the second box claim the
            // bottom first and the first box fills only the space left.
            Controls.Add(comment1);
            Controls.Add(comment2);
            Controls.Add(buttons);
        }

        public string FormTitle { get { return Text; } set { Text = value; } }
        public string Comment1 { get { return comment1.Text; } set { comment1.Text = value; } }
        public string Comment2 { get { return comment2.Text; } set { comment2.Text = value; } }
        public int Id1 { get; set; }
        public int Id2 { get; set; }

        public bool ReadOnly
        {
            // The getter reports only the first box; the setter always changes both together.
            get { return comment1.ReadOnly; }
            set { comment1.ReadOnly = comment2.ReadOnly = value; }
        }

        /// <summary>Shows the second comment (the partner curve of the pair).</summary>
        public bool DeltaMode
        {
            get { return deltaMode; }
            // The chained assignment keeps the flag and the second box's visibility equal.
            set { deltaMode = comment2.Visible = value; }
        }
    }
}
