/*
 * Extends the WinForms ToolTip so a balloon-style tip can be shown over a control in one call,
 * translating the project's own ToolTipIcon values to the WinForms icon enum. The shorter
 * SetBalloonTip overloads fill in no header, no icon and a 2500 ms duration, then reach the
 * five-argument version, which sets the shared tooltip properties and shows the tip.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;


namespace BriteMex.Utility {
    public class BalloonTip : ToolTip {
        private const int defaultTimeOut = 2500;
        /// <summary>
        /// Information maps to Info, and any value outside the listed members falls back to None
        /// rather than throwing.
        /// </summary>
        private System.Windows.Forms.ToolTipIcon ConvertIcon(BriteMex.Utility.ToolTipIcon utilIcon) {
            switch (utilIcon) {
                case BriteMex.Utility.ToolTipIcon.None:
                    return System.Windows.Forms.ToolTipIcon.None;
                case BriteMex.Utility.ToolTipIcon.Information:
                    return System.Windows.Forms.ToolTipIcon.Info;
                case BriteMex.Utility.ToolTipIcon.Warning:
                    return System.Windows.Forms.ToolTipIcon.Warning;
                case BriteMex.Utility.ToolTipIcon.Error:
                    return System.Windows.Forms.ToolTipIcon.Error;
                default:
                    return System.Windows.Forms.ToolTipIcon.None;
            }
        }

        public BalloonTip() {
        }

        public BalloonTip(IContainer container) : base(container) {
        }

        public void SetBalloonTip(Control control, string text) {
            SetBalloonTip(control, text, null);
        }
        public void SetBalloonTip(Control control, string text, string header) {
            SetBalloonTip(control, text, header, BriteMex.Utility.ToolTipIcon.None);
        }
        public void SetBalloonTip(Control control, string text, string header, ToolTipIcon icon) {
            SetBalloonTip(control, text, header, icon, defaultTimeOut);
        }
        /// <summary>
        /// Icon and title are properties of the whole ToolTip, so each call overwrites them for
        /// every control that uses this instance.
        /// </summary>
        public void SetBalloonTip(Control control, string text, string header, ToolTipIcon icon, int delayMs) {
            if (control == null) {
                throw new ArgumentNullException("control");
            }
            ToolTipIcon = ConvertIcon(icon);
            ToolTipTitle = header;
            ShowAlways = true;
            IsBalloon = true;
            Show(text, control, delayMs);
        }
    }
}
