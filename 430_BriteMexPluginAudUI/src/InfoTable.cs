using System;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The comment box of the SISI and DLI views: a text field on the left and one on the right.
    /// A field whose text the user changed raises TextHasChanged when it is validated (on leaving
    /// it, or when the view validates its children before storing), with the left text as Value
    /// and the right text as Value1. Setting LeftText or RightText raises nothing.
    /// </summary>
    public class InfoTable : UserViewBox
    {
        private readonly TextBox leftTextBox;
        private readonly TextBox rightTextBox;
        private bool changed;

        public event EventHandler<EventArgs<string, string>> TextHasChanged;

        public InfoTable()
        {
            leftTextBox = new TextBox { Multiline = true, Dock = DockStyle.Left, Name = "leftTextBox" };
            rightTextBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, Name = "rightTextBox" };
            foreach (TextBox textBox in new[] { leftTextBox, rightTextBox })
            {
                textBox.TextChanged += (sender, e) => changed |= ((TextBox)sender).Modified;
                textBox.Validated += TextBox_Validated;
            }
            Controls.Add(rightTextBox);
            Controls.Add(leftTextBox);
            Resize += (sender, e) => leftTextBox.Width = ClientSize.Width / 2;
        }

        public string LeftText
        {
            get { return leftTextBox.Text; }
            set { leftTextBox.Text = value; leftTextBox.Modified = false; }
        }

        public string RightText
        {
            get { return rightTextBox.Text; }
            set { rightTextBox.Text = value; rightTextBox.Modified = false; }
        }

        private void TextBox_Validated(object sender, EventArgs e)
        {
            if (!changed)
                return;
            changed = false;
            leftTextBox.Modified = rightTextBox.Modified = false;
            if (TextHasChanged != null)
                TextHasChanged(this, new EventArgs<string, string>(LeftText, RightText));
        }
    }
}
