using System;
using System.Windows;
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using OdsTrace = BriteMex.Diagnostics.OdsTrace;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace BriteMex.Diagnostics
{
    /// <summary>
    /// Allows service to receive exceptions and surface them via dialog box, event or trace statement.
    /// </summary>
    /// <remarks>Use ExceptionHandler to set behavior of an exception; *Dispatch flag* is the
    /// switch that toggles between two uses:
    /// <para> 1. False - Shows dialog window to user</para>
    /// <para> 2. True - No dialog window is shown, exception is fired in event ExceptionReceived that should be caught in host app.</para>
    /// </remarks>
    /// 
    public static class ExceptionHandler
    {
        /// <summary>
        /// When true, exceptions and warnings with only an OK button are passed to
        /// ExceptionReceived or WarningReceived instead of being shown as dialogs.
        /// </summary>
        private static bool _dispatchDialogs;

        /// <summary>
        /// Set through Owner. ClearOwner disposes this control as well as dropping the reference.
        /// </summary>
        private static Control _owner;

        /// <summary>
        /// Holds exception dialogs opened with an id, from just before ShowDialog until it returns,
        /// so CloseWarning and CloseWarnings can reach them.
        /// </summary>
        /// (The values are MessageBoxException windows; the field is typed object so that touching
        /// this class needs no WPF assembly: under Mono there is none, and a WPF-typed static field
        /// made every call fail with TypeLoadException.)
        private static Dictionary<Guid, object> _activeWarnings = new Dictionary<Guid, object>();

        /// <summary>
        /// Set once a WPF dialog could not be created (no PresentationFramework, e.g. under Mono);
        /// from then on the Windows Forms dialogs are used straight away.
        /// </summary>
        private static bool _wpfUnavailable;

        /// <summary>
        /// Runs a WPF dialog action; false when WPF is not there (the action's types cannot be
        /// loaded), so the caller shows its Windows Forms counterpart. Exceptions the dialog itself
        /// throws are passed on.
        /// </summary>
        private static bool TryWpf(Action wpfAction)
        {
            if (_wpfUnavailable)
                return false;
            try
            {
                wpfAction();
                return true;
            }
            catch (Exception ex) when (IsMissingWpf(ex))
            {
                _wpfUnavailable = true;
                OdsTrace.Instance.WriteWarning("WPF dialogs are not available, using Windows Forms dialogs: " + ex.Message);
                return false;
            }
        }

        private static bool IsMissingWpf(Exception ex)
        {
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (e is TypeLoadException || e is System.IO.FileNotFoundException || e is System.IO.FileLoadException
                    || e is MissingMethodException || e is TypeInitializationException || e is BadImageFormatException)
                    return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CloseWpfWindow(object window)
        {
            ((Window)window).Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowWpfExceptionDialog(Exception e, IWin32Window owner, bool topMost, Guid? id)
        {
            var dialog = new MessageBoxException(e);
            if (topMost)
            {
                dialog.Topmost = true;
            }
            if (id != null)
            {
                // Add throws if this id is already open. The caller's catch then shows the
                // plain fallback box and raises ExceptionReceived.
                _activeWarnings.Add((Guid)id, dialog);
            }
            try
            {
                dialog.ShowDialog(owner);
            }
            finally
            {
                if (id != null)
                {
                    // Runs after the dialog returns, whether the user closed it or
                    // CloseWarning did.
                    _activeWarnings.Remove((Guid)id);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowWpfExceptionDialog(Exception e)
        {
            new MessageBoxException(e).ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ShowWpfCheckmarkBox(string text, string caption, IWin32Window owner, bool showCheckBox)
        {
            MessageBoxWithCheckmark dlg = MessageBoxWithCheckmark.GetMessageBox(text, caption, showCheckBox);
            dlg.ShowDialog(owner);
            return dlg.DontShowChecked;
        }

        /// <summary>
        /// The Windows Forms exception dialog (message and details), used when WPF is missing.
        /// </summary>
        private static void ShowFormsExceptionDialog(Exception e, IWin32Window owner, bool topMost)
        {
            using (var form = new ExceptionDetailsForm(e))
            {
                form.TopMost = topMost;
                if (owner != null && !topMost)
                    form.ShowDialog(owner);
                else
                    form.ShowDialog();
            }
        }

        /// <summary>
        /// The Windows Forms warning box with the "don't show again" check box, used when WPF is
        /// missing. Returns whether the box was ticked.
        /// </summary>
        private static bool ShowFormsCheckmarkBox(string text, string caption, IWin32Window owner, bool showCheckBox)
        {
            using (var form = new Form())
            using (var label = new Label())
            using (var ok = new Button())
            using (var check = new CheckBox())
            {
                form.Text = "  " + caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                form.TopMost = owner == null;
                form.ClientSize = new System.Drawing.Size(420, showCheckBox ? 160 : 130);

                label.Text = text;
                label.SetBounds(12, 12, 396, 80);
                label.AutoEllipsis = true;
                form.Controls.Add(label);

                if (showCheckBox)
                {
                    check.Text = BriteMex.OdsResourceManager.Instance.GetString("DontShow") ?? "Don't show this again";
                    check.SetBounds(12, 98, 300, 24);
                    form.Controls.Add(check);
                }

                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(form.ClientSize.Width - 92, form.ClientSize.Height - 34, 80, 26);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                form.CancelButton = ok;

                if (owner != null)
                    form.ShowDialog(owner);
                else
                    form.ShowDialog();
                return showCheckBox && check.Checked;
            }
        }

        /// <summary>
        /// Disposes the owner control, so nothing else may keep using it afterwards. Calling this
        /// with no owner does nothing.
        /// </summary>
        public static void ClearOwner()
        {
            if (null != _owner)
            {
                _owner.Dispose();
                _owner = null;
            }
        }


        public static void CloseWarnings()
        {
            foreach (var pair in _activeWarnings)
            {
                TryWpf(() => CloseWpfWindow(pair.Value));
                OdsTrace.Instance.WriteError("Warning closed, GUID: " + pair.Key.ToString());
            }

            // Resets the shown-dialog counter kept by MessageBoxBase once every tracked dialog has
            // been closed.
            MessageBoxBase.dialogsShown = 0;
            _activeWarnings.Clear();
        }

        public static void CloseWarning(Guid identifier)
        {
            object dialog;
            // An unknown id leaves dialog null, so the call does nothing.
            _activeWarnings.TryGetValue(identifier, out dialog);
            if (dialog != null)
            {
                TryWpf(() => CloseWpfWindow(dialog));
                // Removing the entry here makes the Remove that runs after ShowDialog returns a
                // no-op.
                _activeWarnings.Remove(identifier);
                MessageBoxBase.dialogsShown = 0;
            }
        }


        /// <summary>
        /// Shows WPF MessageBox
        /// </summary>
        public static DialogResult ShowExceptionDialog(Exception e, IWin32Window owner, bool track = true, Guid? id = null)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }

            // Traced before any dialog or event, so the exception is logged even when nothing is
            // shown.
            OdsTrace.Instance.TraceException(e, track);

            if (!_dispatchDialogs)
            {
                try
                {
                    bool isOwnerVisible = false;

                    try
                    {
                        isOwnerVisible = (null != owner) && (System.Windows.Forms.Control.FromHandle(owner.Handle).Visible);
                    }
                    catch (ObjectDisposedException)
                    {
                        // Access disposed owner window, owner visibility is false.
                    }

                    // Without a visible owner the dialog is made topmost so it cannot open behind
                    // other windows.
                    if (!TryWpf(() => ShowWpfExceptionDialog(e, owner, !isOwnerVisible, id)))
                    {
                        ShowFormsExceptionDialog(e, isOwnerVisible ? owner : null, !isOwnerVisible);
                    }

                    // Always OK. ExceptionReceived is not raised when the dialog was shown.
                    return DialogResult.OK;
                }
                catch (Exception)
                {
                    // Fallback when the WPF dialog fails. Execution then falls through, so
                    // ExceptionReceived is raised as well.
                    TopMostMessageBox.Show(null, e.Message, "Warning", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }

            // if we are dispatching the dialogs, send an event giving the client a chance to take the error.
            if (ExceptionReceived != null)
            {
                ExceptionReceived(e);
            }
            return DialogResult.OK;
        }



        /// <summary>
        /// Shows WPF MessageBox
        /// </summary>
        public static DialogResult ShowExceptionDialogWpf(Exception e, System.Windows.Controls.Control owner, bool track = true)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }

            OdsTrace.Instance.TraceException(e, track);

            if (!_dispatchDialogs)
            {
                try
                {
                    // This path neither registers in _activeWarnings nor sets Topmost, so
                    // CloseWarnings cannot close this dialog.
                    if (!TryWpf(() => ShowWpfExceptionDialog(e)))
                    {
                        ShowFormsExceptionDialog(e, null, true);
                    }
                    return DialogResult.OK;
                }
                catch (Exception)
                {
                    TopMostMessageBox.Show(null, e.Message, "Warning", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }

            // if we are dispatching the dialogs, send an event giving the client a chance to take the error.
            if (ExceptionReceived != null)
            {
                ExceptionReceived(e);
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Controller Hooks. Needed by Wip for single threaded calls
        /// </summary>
        public static DialogResult ShowExceptionDialog(Exception e, bool track = true, Guid? id = null)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }

            // Only the message is written here. The dialog path later calls the owner overload,
            // which traces the full exception with track.
            OdsTrace.Instance.WriteError(e.Message);

            var result = DialogResult.OK;

            if (!_dispatchDialogs)
            {
                if (null != Owner && Owner.InvokeRequired)
                {
                    // When called off the owner's UI thread, the dialog is queued on that thread.
                    // This call returns OK at once without waiting for the user.
                    Owner.BeginInvoke(new ShowExceptionDialogCallback(InternalShowExceptionDialog), new object[] { e, track, id });
                }
                else
                {
                    result = ExceptionHandler.InternalShowExceptionDialog(e, track, id);
                }
            }
            else
            {
                // if we are dispatching the dialogs, send an event giving the client a chance to take the error.
                if (ExceptionReceived != null)
                {
                    ExceptionReceived(e);
                }
            }
            return result;
        }

        private static DialogResult InternalShowExceptionDialog(Exception e, bool track, Guid? id)
        {
            // A disabled owner is replaced by null, so the dialog gets no parent and is shown
            // topmost.
            if (null != Owner && Owner.Enabled)
            {
                return ExceptionHandler.ShowExceptionDialog(e, Owner, track, id);
            }
            return ExceptionHandler.ShowExceptionDialog(e, null, track, id);
        }

        public static MessageBoxResult ShowWarningDialogWpf(String text, Guid key = new Guid(), MessageBoxButton buttons = MessageBoxButton.OK, bool showCheckBox = false)
        {
            // A key left at its default takes the keyless path: no checkbox, no disabled-list
            // check, and showCheckBox is ignored.
            if (key == new Guid())
            {
                return WpfResult(ShowWarningDialog(text, FormsButton(buttons)));
            }
            return WpfResult(ShowWarningDialog(key.ToString(), text, null, FormsButton(buttons), showCheckBox));
        }

        private static MessageBoxButtons FormsButton(MessageBoxButton wpfButton)
        {
            switch (wpfButton)
            {
                case MessageBoxButton.OK: return MessageBoxButtons.OK;
                case MessageBoxButton.OKCancel: return MessageBoxButtons.OKCancel;
                case MessageBoxButton.YesNo: return MessageBoxButtons.YesNo;
                case MessageBoxButton.YesNoCancel: return MessageBoxButtons.YesNoCancel;
                default:
                    // Any unmapped value falls back to a single OK button.
                    return MessageBoxButtons.OK;
            }
        }

        private static MessageBoxResult WpfResult(DialogResult formsResult)
        {
            switch(formsResult)
            {
                case DialogResult.Cancel:   return MessageBoxResult.Cancel;
                case DialogResult.No: return MessageBoxResult.No;
                case DialogResult.OK: return MessageBoxResult.OK;
                case DialogResult.Yes: return MessageBoxResult.Yes;
                case DialogResult.None: return MessageBoxResult.None;
                // Abort, Retry and Ignore have no WPF result and become Cancel.
                default: return MessageBoxResult.Cancel;
            }
        }
        public static DialogResult ShowWarningDialog(string key, string text, IWin32Window owner, MessageBoxButtons buttons, bool showCheckBox)
        {
            if (null == key)
            {
                throw new ArgumentNullException("key");
            }
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            DialogResult retVal = DialogResult.None;
            OdsTrace.Instance.WriteWarning(text);
            WarningKeyCollection warningKeys = WarningKeyCollection.Instance;

            // A dialog is shown when not dispatching, and also while dispatching if more than an
            // OK button is requested. Only OK-only warnings become events.
            if (_dispatchDialogs == false || MessageBoxButtons.OK != buttons)
            {
                // If it is not in the disabled list then show the dialog
                if (!warningKeys.Contains(key))
                {
                    string caption = BriteMex.OdsResourceManager.Instance.GetString("WarningDlg");
                    bool dontShow = false;
                    if (!TryWpf(() => dontShow = ShowWpfCheckmarkBox(text, caption, owner, showCheckBox)))
                    {
                        dontShow = ShowFormsCheckmarkBox(text, caption, owner, showCheckBox);
                    }
                    // The buttons argument only decides routing. A shown dialog always reports OK.
                    retVal = DialogResult.OK;

                    // The key is silenced only when the checkbox was offered and ticked.
                    if (showCheckBox && dontShow)
                    {
                        warningKeys.Add(key);
                    }
                }
                return retVal;

            }
            // if we are dispatching the dialogs, send an event giving the client a chance to take the error.
            if (WarningReceived != null)
            {
                // When dispatching, the disabled-key list is not consulted. With no subscriber,
                // nothing is shown and None is returned.
                WarningReceived(text);
                return DialogResult.OK;
            }
            return retVal;
        }

        public static DialogResult ShowWarningDialog(string key, string text, IWin32Window owner, MessageBoxButtons buttons)
        {
            // The "don't show again" checkbox is offered by default.
            return ExceptionHandler.ShowWarningDialog(key, text, owner, buttons, true);
        }

        public static void EnableAllWarnings()
        {
            WarningKeyCollection warningKeys = WarningKeyCollection.Instance;
            // Re-enables every warning silenced by key.
            warningKeys.Clear();
        }

        #region Show Warning Dialog Enable/Disable Overloads

        public static void EnableWarning(string key)
        {
            WarningKeyCollection warningKeys = WarningKeyCollection.Instance;
            warningKeys.Remove(key);
        }

        public static void EnableWarning(Guid key)
        {
            // Guid overloads use key.ToString(), the lowercase hyphenated form. String callers
            // should use that same text to address the same warning.
            EnableWarning(key.ToString());
        }

        public static void DisableWarning(Guid key)
        {
            DisableWarning(key.ToString());
        }

        public static void DisableWarning(string key)
        {
            WarningKeyCollection warningKeys = WarningKeyCollection.Instance;
            warningKeys.Add(key);
        }

        public static bool IsWarningDisabled(Guid key)
        {
            return IsWarningDisabled(key.ToString());
        }

        public static bool IsWarningDisabled(string key)
        {
            WarningKeyCollection warningKeys = WarningKeyCollection.Instance;
            return warningKeys.Contains(key);
        }

        public static void ShowWarningDialog(string key, string text, IWin32Window owner, bool showCheckBox)
        {
            ShowWarningDialog(key, text, owner, MessageBoxButtons.OK, showCheckBox);
        }

        public static void ShowWarningDialog(string key, string text, IWin32Window owner)
        {
            ShowWarningDialog(key, text, owner, MessageBoxButtons.OK, true);
        }

        public static void ShowWarningDialog(string key, string text, bool showCheckBox)
        {
            // Uses the shared Owner, which may be null.
            ExceptionHandler.ShowWarningDialog(key, text, Owner, showCheckBox);
        }

        public static void ShowWarningDialog(string key, string text)
        {
            ExceptionHandler.ShowWarningDialog(key, text, Owner, true);
        }

        public static void ShowWarningDialog(Guid guid, string text, IWin32Window owner, bool showCheckBox)
        {
            ShowWarningDialog(guid.ToString(), text, owner, showCheckBox);
        }

        public static void ShowWarningDialog(Guid guid, string text, IWin32Window owner)
        {
            ShowWarningDialog(guid.ToString(), text, owner, true);
        }

        public static void ShowWarningDialog(Guid guid, string text)
        {
            ShowWarningDialog(guid.ToString(), text);
        }

        #endregion

        #region Default text in caption, no check box overloads

        public static DialogResult ShowWarningDialog(string text, IWin32Window owner, MessageBoxButtons buttons)
        {
            string caption = BriteMex.OdsResourceManager.Instance.GetString("WarningDlg");
            return ShowWarningDialog(text, owner, buttons, caption);
        }

        #endregion


        /// <summary>
        /// Has no key and no checkbox. It ignores DispatchDialogs and always shows a box.
        /// </summary>
        public static DialogResult ShowWarningDialog(string text, IWin32Window owner, MessageBoxButtons buttons, string caption)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }


            DialogResult result = DialogResult.OK;

            bool validOwner = false;

            // For a control owned by another thread, the visibility check and the box both run
            // synchronously on that thread. The caller blocks until the user answers. A null owner
            // takes the else branch.
            if (owner is ISynchronizeInvoke && ((ISynchronizeInvoke)owner).InvokeRequired)
            {
                (owner as ISynchronizeInvoke).Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    try
                    {
                        validOwner = (null != owner) && (System.Windows.Forms.Control.FromHandle(owner.Handle).Visible);
                    }
                    catch (ObjectDisposedException)
                    {
                        // Access disposed owner window, owner visibility is false.
                    }

                    // A missing, hidden or disposed owner gets a topmost box, so it is not hidden
                    // behind other windows.
                    if (!validOwner) // Owner is not visible
                    {
                        result = TopMostMessageBox.Show(null, text, caption, buttons, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        result = System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }), new object[] { });
            }
            else
            {
                try
                {
                    validOwner = (null != owner) && (System.Windows.Forms.Control.FromHandle(owner.Handle).Visible);
                }
                catch(ObjectDisposedException)
                {
                    // Access disposed owner window, owner visibility is false.
                }

                if (!validOwner) // Owner is not visible
                {
                    result = TopMostMessageBox.Show(null, text, caption, buttons, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
                else
                {
                    result = System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
            }
            return result;
        }

        /// <summary>
        /// Used for error showing in a service
        /// <param name="text">For IOE strings use the strings in resources (see IOResource.resx for more details)</param>
        /// </summary>
        public static DialogResult ShowWarningDialog(string text, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            // A null Owner leads to the topmost box.
            return ExceptionHandler.ShowWarningDialog(text, Owner, buttons);
        }

        /// <summary>
        /// The Owner is the control that should be used as the Owner for the resulting dialog. Currently this is expected to be a service that is running as a hidden application. That service knows the application that it should be the owner of.
        /// </summary>
        public static Control Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                // Replacing the owner does not dispose the previous control. Only ClearOwner
                // disposes.
                _owner = value;
            }
        }

        /// <summary>
        /// If this is not set, its the same as _dispatchDialogs = false, avoid use if possible to lessen confusion.
        /// </summary>
        public static bool DispatchDialogs
        {
            set { _dispatchDialogs = value; }
            get { return _dispatchDialogs; }
        }


        public static event ExceptionEventHandler ExceptionReceived;
        public static event WarningEventHandler_Diagnostics WarningReceived;


        /// <summary>
        /// Matches InternalShowExceptionDialog so it can be passed to BeginInvoke.
        /// </summary>
        private delegate DialogResult ShowExceptionDialogCallback(Exception e, bool track, Guid? id);
    }
}
