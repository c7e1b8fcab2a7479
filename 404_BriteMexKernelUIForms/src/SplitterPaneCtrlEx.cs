using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Forms
{
    /// <summary>
    /// A side pane with a caption, a close button and a splitter grip on its right edge that
    /// resizes it. Controls added to it go into the content area below the caption.
    /// </summary>
    public class SplitterPaneCtrlEx : UserControl
    {
        private const int GripWidth = 5;
        private const int MinimumPaneWidth = 120;

        private readonly Label caption;
        private readonly Button closeButton;
        private readonly Panel header;
        private readonly Panel grip;
        private readonly Panel content;
        private int dragStartX;
        private int dragStartWidth;

        public SplitterPaneCtrlEx()
        {
            content = new Panel { Dock = DockStyle.Fill };
            grip = new Panel { Dock = DockStyle.Right, Width = GripWidth, Cursor = Cursors.VSplit, BackColor = SystemColors.ControlDark };
            header = new Panel { Dock = DockStyle.Top, Height = 22, BackColor = SystemColors.ActiveCaption };
            caption = new Label { Dock = DockStyle.Fill, ForeColor = SystemColors.ActiveCaptionText, TextAlign = ContentAlignment.MiddleLeft };
            closeButton = new Button { Dock = DockStyle.Right, Width = 22, Text = "x", FlatStyle = FlatStyle.Flat };
            closeButton.FlatAppearance.BorderSize = 0;
            closeButton.Click += (s, e) => OnCloseRequested();
            header.Controls.Add(caption);
            header.Controls.Add(closeButton);

            grip.MouseDown += grip_MouseDown;
            grip.MouseMove += grip_MouseMove;

            base.Controls.Add(content);
            base.Controls.Add(header);
            base.Controls.Add(grip);
            Width = 220;
        }

        /// <summary>
        /// The caption shown above the content.
        /// </summary>
        public string Caption
        {
            get { return caption.Text; }
            set { caption.Text = value; }
        }

        /// <summary>
        /// The content area; children of the pane live here.
        /// </summary>
        public Panel Content
        {
            get { return content; }
        }

        /// <summary>
        /// Shows the one control the pane displays, or nothing for null.
        /// </summary>
        public void ShowContent(Control control)
        {
            if (content.Controls.Count == 1 && content.Controls[0] == control)
                return;
            content.Controls.Clear();
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                content.Controls.Add(control);
            }
        }

        /// <summary>
        /// Raised by the close button.
        /// </summary>
        public event EventHandler CloseRequested;

        protected virtual void OnCloseRequested()
        {
            if (CloseRequested != null)
                CloseRequested(this, EventArgs.Empty);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Controls the caller adds go below the caption.
            if (e.Control != content && e.Control != header && e.Control != grip)
            {
                base.Controls.Remove(e.Control);
                content.Controls.Add(e.Control);
            }
        }

        private void grip_MouseDown(object sender, MouseEventArgs e)
        {
            dragStartX = Control.MousePosition.X;
            dragStartWidth = Width;
        }

        private void grip_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            var width = dragStartWidth + Control.MousePosition.X - dragStartX;
            int maximum = Parent != null ? Parent.ClientSize.Width - MinimumPaneWidth : width;
            Width = Math.Max(MinimumPaneWidth, Math.Min(width, maximum));
        }
    }
}
