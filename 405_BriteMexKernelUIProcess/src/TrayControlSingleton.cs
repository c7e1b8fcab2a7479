using System;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Process
{
    public delegate void TrayDelegate(bool tray);

    /// <summary>
    /// The tray state of the standalone program. A tray request goes to the listeners (the remote
    /// kernel's client); without listeners it is carried out at once. Setting Tray hides or shows
    /// the container window through VisibleTrayDelegate.
    /// </summary>
    public sealed class TrayControlSingleton : ITrayControl
    {
        private static readonly TrayControlSingleton instance = new TrayControlSingleton();
        private bool tray;

        private TrayControlSingleton()
        {
        }

        public static TrayControlSingleton Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Shows (false) or hides to the tray (true) the container window.
        /// </summary>
        public Action<bool> VisibleTrayDelegate { get; set; }

        public Form ContainerForm { get; set; }

        /// <summary>
        /// A tray switch was asked for; the listener decides.
        /// </summary>
        public event TrayDelegate TrayRequest;

        /// <summary>
        /// The tray state changed.
        /// </summary>
        public event TrayDelegate TrayModeChanged;

        public event EventHandler<EventArgs<string>> ChangeTestModality;

        public bool CurrentTrayMode
        {
            get { return tray; }
        }

        public bool Tray
        {
            get { return tray; }
            set
            {
                SetTrayWithoutSideEffects(value);
                if (VisibleTrayDelegate != null)
                    VisibleTrayDelegate(value);
                if (TrayModeChanged != null)
                    TrayModeChanged(value);
            }
        }

        public void SetTrayWithoutSideEffects(bool value)
        {
            OdsTrace.Instance.WriteVerbose("TrayControlSingleton tray = " + value);
            tray = value;
        }

        public void RequestTrayMode(bool value)
        {
            if (TrayRequest != null)
                TrayRequest(value);
            else
                Tray = value;
        }

        public void RequestChangeTestModality(string testModalityType)
        {
            if (ChangeTestModality != null)
                ChangeTestModality(this, new EventArgs<string>(testModalityType));
        }

        public void ShowFullScreen()
        {
            if (ContainerForm != null)
                ContainerForm.WindowState = FormWindowState.Maximized;
        }

        public void CloseMainForm()
        {
            if (ContainerForm == null)
                return;
            if (ContainerForm.InvokeRequired)
                ContainerForm.BeginInvoke((MethodInvoker)ContainerForm.Close);
            else
                ContainerForm.Close();
        }
    }
}
