using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// The start-up splash: the program name, its version and the version of the CD image it was
    /// installed from. It stays at least MinimumSplashTime milliseconds and closes itself.
    /// </summary>
    internal class PerPixelAlphaSplashForm : Form
    {
        private readonly Label versionLabel;
        private readonly Label imageVersionLabel;
        private readonly Timer closeTimer;
        private DateTime shownAt;

        internal PerPixelAlphaSplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.FromArgb(71, 111, 214);
            ForeColor = Color.White;
            ClientSize = new Size(420, 200);
            Controls.Add(imageVersionLabel = new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleCenter });
            Controls.Add(versionLabel = new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleCenter, Text = InstalledInfo.EvaluationString });
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = "ZalriVio", Font = new Font(FontFamily.GenericSansSerif, 28f), TextAlign = ContentAlignment.MiddleCenter });
            closeTimer = new Timer();
            closeTimer.Tick += closeTimer_Tick;
        }

        /// <summary>
        /// While set, the splash does not close itself (a warning is shown over it).
        /// </summary>
        internal bool PreventFormClose { get; set; }

        /// <summary>
        /// The shortest time the splash is shown, in milliseconds.
        /// </summary>
        internal int MinimumSplashTime { get; set; }

        internal void SetCDImageVersion(string version)
        {
            imageVersionLabel.Text = version;
        }

        protected override void OnShown(EventArgs e)
        {
            shownAt = DateTime.Now;
            base.OnShown(e);
        }

        /// <summary>
        /// Closes the splash once it has been shown for MinimumSplashTime.
        /// </summary>
        internal void CloseOnTimeOut()
        {
            var remaining = MinimumSplashTime - (int)(DateTime.Now - shownAt).TotalMilliseconds;
            closeTimer.Interval = Math.Max(1, remaining);
            closeTimer.Start();
        }

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            if (PreventFormClose)
                return;
            closeTimer.Stop();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                closeTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
