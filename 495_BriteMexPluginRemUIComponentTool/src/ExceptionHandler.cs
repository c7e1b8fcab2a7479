/*
 * Routes UI error and warning reports through a static ErrorOccurred event before any dialog is
 * shown. Each public method first calls OnErrorOccurred with an error code and a message, and
 * subscribers can clear ShowErrorDialog to suppress the dialog. If the dialog is not suppressed,
 * the call goes to the matching Diagnostics.ExceptionHandler method. If it is suppressed,
 * exceptions are only traced and warnings return a fixed answer chosen from the button set. All
 * warning overloads pass through one private method that decides whether a keyed dialog is used.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Utility;
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.ComponentTools
{
    public static class ExceptionHandler
    {
        /// <summary>
        /// Raised with a null sender; every handler gets the same ErrorOccurred object and can set
        /// its ShowErrorDialog to false to suppress the dialog.
        /// </summary>
        public static event EventHandler<EventArgs<ErrorOccurred>> ErrorOccurred;

        public static DialogResult ShowExceptionDialog(ErrorCode errorCode, Exception e, IWin32Window owner, bool track = true)
        {
            if (OnErrorOccurred(errorCode, e.Message))
            {
                return Diagnostics.ExceptionHandler.ShowExceptionDialog(e, owner, track);
            }

            // When the dialog is suppressed, the exception is still traced, honouring track, and
            // OK is returned as if the dialog had been closed.
            OdsTrace.Instance.TraceException(e, track);
            return DialogResult.OK;
        }

        public static DialogResult ShowExceptionDialog(ErrorCode errorCode, Exception e, bool track = true)
        {
            if (OnErrorOccurred(errorCode, e.Message))
            {
                return Diagnostics.ExceptionHandler.ShowExceptionDialog(e, track);
            }

            OdsTrace.Instance.TraceException(e, track);
            return DialogResult.OK;
        }

        public static DialogResult ShowExceptionDialogWpf(ErrorCode errorCode, Exception e, System.Windows.Controls.Control owner, bool track = true)
        {
            if (OnErrorOccurred(errorCode, e.Message))
            {
                return Diagnostics.ExceptionHandler.ShowExceptionDialogWpf(e, owner, track);
            }

            OdsTrace.Instance.TraceException(e, track);
            return DialogResult.OK;
        }

        public static DialogResult ShowWarningDialog(ErrorCode errorCode, string text, MessageBoxButtons buttons)
        {
            return ShowWarningDialog(errorCode, null, text, Diagnostics.ExceptionHandler.Owner, buttons, false);
        }

        public static DialogResult ShowWarningDialog(ErrorCode errorCode, string text, IWin32Window owner, MessageBoxButtons buttons)
        {
            return ShowWarningDialog(errorCode, null, text, owner, buttons, false);
        }

        /// <summary>
        /// Guid keys are turned into strings and turn the check box on; the overloads that take
        /// only text pass a null key and no check box.
        /// </summary>
        public static DialogResult ShowWarningDialog(ErrorCode errorCode, Guid key, string text)
        {
            return ShowWarningDialog(errorCode, key.ToString(),
                text, Diagnostics.ExceptionHandler.Owner, MessageBoxButtons.OK, true);
        }

        public static DialogResult ShowWarningDialog(ErrorCode errorCode, Guid key, string text, IWin32Window owner)
        {
            return ShowWarningDialog(errorCode, key.ToString(),
                text, owner, MessageBoxButtons.OK, true);
        }

        private static DialogResult ShowWarningDialog(ErrorCode errorCode, string key, string text,
            IWin32Window owner, MessageBoxButtons buttons, bool showCheckBox)
        {
            if (OnErrorOccurred(errorCode, text))
            {
                // A null key, or the string form of Guid.Empty, leaves nothing to key the dialog
                // on, so the unkeyed overload is used and showCheckBox is dropped.
                if (key == null || key == Guid.Empty.ToString())
                {
                    return Diagnostics.ExceptionHandler.ShowWarningDialog(text, owner, buttons);
                }

                return Diagnostics.ExceptionHandler.ShowWarningDialog(key, text, owner, buttons, showCheckBox);
            }

            // A suppressed warning returns the declining choice of each button set, so callers
            // take their decline path. For example, YesNoCancel gives No and OKCancel gives
            // Cancel.
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    return DialogResult.Ignore;
                case MessageBoxButtons.OK:
                    return DialogResult.OK;
                case MessageBoxButtons.OKCancel:
                    return DialogResult.Cancel;
                case MessageBoxButtons.RetryCancel:
                    return DialogResult.Cancel;
                case MessageBoxButtons.YesNo:
                    return DialogResult.No;
                case MessageBoxButtons.YesNoCancel:
                    return DialogResult.No;
                default:
                    return DialogResult.OK;
            }
        }

        public static bool OnErrorOccurred(ErrorCode errorCode, string text)
        {
            // Without subscribers the dialog is always shown.
            var showErrorDialog = true;
            if (ErrorOccurred != null)
            {
                var eh = new ErrorOccurred
                {
                    ErrorCode = errorCode,
                    Text = text,
                    ShowErrorDialog = true
                };
                ErrorOccurred(null, new EventArgs<ErrorOccurred>(eh));
                // This is read only after every handler has run, so the last handler that wrote
                // the flag decides.
                showErrorDialog = eh.ShowErrorDialog;
            }
            return showErrorDialog;
        }
    }
}
