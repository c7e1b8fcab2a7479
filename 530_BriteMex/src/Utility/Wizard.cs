using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Utility
{
    /// <summary>
    /// The pages of a wizard, in order (what a wizard's GetWizardPages gives to
    /// <see cref="WizardForm.Pages"/>).
    /// </summary>
    public class ControlCollection : List<Control>
    {
        /// <summary>
        /// Scales every page by factor (the display's DPI against the 96 DPI the pages are laid
        /// out for; what the vsm process 526 calls before showing calibration wizards).
        /// </summary>
        public void ScaleControls(SizeF factor)
        {
            foreach (Control control in this)
                control.Scale(factor);
        }
    }

    /// <summary>
    /// A page of a <see cref="WizardForm"/>: a user control that answers the wizard's questions
    /// (<see cref="IJalvetroWizardPage"/>). By default a page may go back and forward, cannot
    /// finish, and is shown while <see cref="ShowMe"/> is set; pages override what they need and
    /// call <see cref="OnBtnEnableChanged"/> when their answers change.
    /// </summary>
    public class WizardBase : UserControl, IJalvetroWizardPage
    {
        /// <summary>
        /// Inside a wizard page the name ControlCollection means the wizard's page list (as the
        /// wizards use it), not the child controls collection of Control.
        /// </summary>
        public new class ControlCollection : BriteMex.Utility.ControlCollection
        {
        }

        public WizardBase()
        {
            ShowMe = true;
        }

        /// <summary>The page takes part in the wizard (false: the wizard passes it over).</summary>
        public bool ShowMe { get; set; }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public virtual bool Back()
        {
            return true;
        }

        public virtual bool Next()
        {
            return true;
        }

        public virtual bool Finish()
        {
            return true;
        }

        public virtual void Cancel()
        {
        }

        public virtual bool PreviousEnabled
        {
            get { return true; }
        }

        public virtual bool NextEnabled
        {
            get { return true; }
        }

        public virtual bool FinishEnabled
        {
            get { return false; }
        }

        public virtual bool ShowPage
        {
            get { return ShowMe; }
        }

        public event EventHandler BtnEnableChanged;

        /// <summary>The page's answers for the buttons changed: the wizard reads them again.</summary>
        protected void OnBtnEnableChanged()
        {
            var handler = BtnEnableChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// F1 on any of the controls (and their children) opens <paramref name="helpKeyword"/> of
        /// the help file <paramref name="helpNamespace"/>.
        /// </summary>
        protected void SetHelp(Control.ControlCollection controls, string helpNamespace, string helpKeyword)
        {
            if (controls == null)
                return;
            foreach (Control control in controls)
            {
                control.HelpRequested += (sender, e) => HelpLogger.ShowHelp(ToString(), helpNamespace, helpKeyword, e);
                SetHelp(control.Controls, helpNamespace, helpKeyword);
            }
        }
    }

    /// <summary>
    /// A dialog that leads through wizard pages with Back, Next, Finish and Cancel. A page with
    /// ShowPage false is passed over; Next/Back/Finish go on only when the page agrees (returns
    /// true). Finish closes with DialogResult.OK, Cancel with DialogResult.Cancel.
    /// </summary>
    public class WizardForm : Form
    {
        private readonly Panel _pagePanel = new Panel();
        private readonly Button _back = new Button();
        private readonly Button _next = new Button();
        private readonly Button _finish = new Button();
        private readonly Button _cancel = new Button();
        private BriteMex.Utility.ControlCollection _pages = new BriteMex.Utility.ControlCollection();
        private int _index = -1;

        public WizardForm()
        {
            Text = string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 400);

            _pagePanel.Dock = DockStyle.Fill;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            _cancel.Text = BaseOptionsStrings.ResourceManager.GetString("Cancel") ?? "Cancel";
            _finish.Text = BaseOptionsStrings.ResourceManager.GetString("Finish") ?? "Finish";
            _next.Text = BaseOptionsStrings.ResourceManager.GetString("Next") ?? "Next >";
            _back.Text = BaseOptionsStrings.ResourceManager.GetString("Back") ?? "< Back";
            buttons.Controls.AddRange(new Control[] { _cancel, _finish, _next, _back });
            Controls.Add(_pagePanel);
            Controls.Add(buttons);

            _back.Click += (s, e) => GoBack();
            _next.Click += (s, e) => GoNext();
            _finish.Click += (s, e) => DoFinish();
            _cancel.Click += (s, e) => DoCancel();
            CancelButton = _cancel;
        }

        /// <summary>The pages, in order; the first page to show is activated when the form is shown.</summary>
        public BriteMex.Utility.ControlCollection Pages
        {
            get { return _pages; }
            set
            {
                foreach (var page in _pages)
                    Detach(page);
                _pages = value ?? new BriteMex.Utility.ControlCollection();
                _index = -1;
            }
        }

        /// <summary>The page shown now; null before the form is shown.</summary>
        public Control CurrentPage
        {
            get { return _index >= 0 && _index < _pages.Count ? _pages[_index] : null; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int first = FindPage(0, 1);
            if (first >= 0)
                ShowPageAt(first);
            UpdateButtons();
        }

        /// <summary>Goes to the next page that is shown, when the current page agrees.</summary>
        public void GoNext()
        {
            var page = CurrentPage as IJalvetroWizardPage;
            if (page != null && !page.Next())
                return;
            int next = FindPage(_index + 1, 1);
            if (next >= 0)
                ShowPageAt(next);
            UpdateButtons();
        }

        /// <summary>Goes to the previous page that is shown, when the current page agrees.</summary>
        public void GoBack()
        {
            var page = CurrentPage as IJalvetroWizardPage;
            if (page != null && !page.Back())
                return;
            int previous = FindPage(_index - 1, -1);
            if (previous >= 0)
                ShowPageAt(previous);
            UpdateButtons();
        }

        private void DoFinish()
        {
            var page = CurrentPage as IJalvetroWizardPage;
            if (page != null && !page.Finish())
                return;
            if (page != null)
                page.Deactivate();
            DialogResult = DialogResult.OK;
        }

        private void DoCancel()
        {
            var page = CurrentPage as IJalvetroWizardPage;
            if (page != null)
            {
                page.Cancel();
                page.Deactivate();
            }

            DialogResult = DialogResult.Cancel;
        }

        private int FindPage(int start, int step)
        {
            for (int i = start; i >= 0 && i < _pages.Count; i += step)
            {
                var page = _pages[i] as IJalvetroWizardPage;
                if (page == null || page.ShowPage)
                    return i;
            }

            return -1;
        }

        private void ShowPageAt(int index)
        {
            var old = CurrentPage;
            if (old != null)
            {
                var oldPage = old as IJalvetroWizardPage;
                if (oldPage != null)
                    oldPage.Deactivate();
                Detach(old);
            }

            _index = index;
            var control = _pages[index];
            control.Dock = DockStyle.Fill;
            _pagePanel.Controls.Add(control);
            control.Visible = true;
            if (!string.IsNullOrEmpty(control.Text))
                Text = control.Text;
            var page = control as IJalvetroWizardPage;
            if (page != null)
            {
                page.BtnEnableChanged += Page_BtnEnableChanged;
                page.Activate();
            }
        }

        private void Detach(Control control)
        {
            var page = control as IJalvetroWizardPage;
            if (page != null)
                page.BtnEnableChanged -= Page_BtnEnableChanged;
            if (_pagePanel.Controls.Contains(control))
                _pagePanel.Controls.Remove(control);
        }

        private void Page_BtnEnableChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(UpdateButtons));
            else
                UpdateButtons();
        }

        private void UpdateButtons()
        {
            var page = CurrentPage as IJalvetroWizardPage;
            bool hasNext = FindPage(_index + 1, 1) >= 0;
            bool hasPrevious = FindPage(_index - 1, -1) >= 0;
            _back.Enabled = hasPrevious && (page == null || page.PreviousEnabled);
            _next.Enabled = hasNext && (page == null || page.NextEnabled);
            _finish.Enabled = page != null ? page.FinishEnabled : !hasNext;
            AcceptButton = _finish.Enabled ? _finish : (_next.Enabled ? (IButtonControl)_next : null);
        }
    }
}
