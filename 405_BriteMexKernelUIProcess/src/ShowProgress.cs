using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// A small window with a progress bar of the given number of steps, shown while the kernel
    /// saves and closes; nothing is shown when show is false.
    /// </summary>
    internal sealed class ShowProgress : IDisposable
    {
        private readonly Form form;
        private readonly ProgressBar bar;

        internal ShowProgress(int count, bool show)
        {
            if (!show)
                return;
            bar = new ProgressBar { Dock = DockStyle.Fill, Maximum = count };
            form = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                StartPosition = FormStartPosition.CenterScreen,
                ClientSize = new Size(300, 24),
                ShowInTaskbar = false,
                TopMost = true,
                ControlBox = false,
                Text = "ZalriVio",
            };
            form.Controls.Add(bar);
            form.Show();
            Application.DoEvents();
        }

        internal void Progress()
        {
            if (form == null)
                return;
            if (bar.Value < bar.Maximum)
                bar.Value++;
            Application.DoEvents();
        }

        public void Dispose()
        {
            if (form != null)
                form.Dispose();
        }
    }
}
