/*
 * Shows the store step of the offline measurement wizard. Activate clears the ended flag and then
 * calls _wizard.StoreMeasurements. The transfer reports back through Progress, which updates the
 * label and the bar and sets the flag at 100 or more or at a negative percent. Previous and Finish
 * follow that flag, Next is never offered, and both Finish and Cancel end in _wizard.CleanUp.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Second page of the offline measurement wizard: starts the transfer when it is shown and
    /// shows its progress (Progress: a percentage, 100 when done, -1 with the message when it
    /// failed). Finish is offered when the transfer has ended; the user may ask for the subject
    /// wizard to be opened afterwards.
    /// </summary>
    public sealed class GetOfflineMeasTransferPage : MyWizardBase
    {
        private readonly IGetOfflineMeasWizard _wizard;
        private Label labelStatus;
        private ProgressBar progressBar;
        private CheckBox checkBoxOpenSubjectWizard;
        /// <summary>
        /// Set by Progress once the transfer has finished or failed; PreviousEnabled and
        /// FinishEnabled both return it, and every change is followed by OnBtnEnableChanged.
        /// </summary>
        private bool _ended;

        public GetOfflineMeasTransferPage(IGetOfflineMeasWizard wizard, string helpNameSpace, string helpKeyword)
        {
            _wizard = wizard;
            InitializeComponent();
            SetHelp(Controls, helpNameSpace, helpKeyword);
        }

        public bool OpenSubjectWizard
        {
            get { return checkBoxOpenSubjectWizard.Checked; }
        }

        public void Progress(int percent, string message)
        {
            if (percent < 0)
            {
                labelStatus.Text = message;
                progressBar.Visible = false;
                _ended = true;
            }
            else
            {
                progressBar.Visible = true;
                // ProgressBar.Value throws above its Maximum of 100, so larger values are clamped:
                // 130 shows as 100 and also ends the transfer.
                progressBar.Value = percent > 100 ? 100 : percent;
                labelStatus.Text = message;
                _ended = percent >= 100;
            }
            OnBtnEnableChanged();
        }

        public override void Activate()
        {
            base.Activate();
            // Reset before StoreMeasurements is called, so a Progress report made during that call
            // is not overwritten afterwards.
            _ended = false;
            OnBtnEnableChanged();
            _wizard.StoreMeasurements();
        }

        public override bool PreviousEnabled
        {
            get { return _ended; }
        }

        public override bool NextEnabled
        {
            get { return false; }
        }

        public override bool FinishEnabled
        {
            get { return _ended; }
        }

        public override bool Finish()
        {
            _wizard.CleanUp();
            return true;
        }

        public override void Cancel()
        {
            _wizard.CleanUp();
        }

        private void InitializeComponent()
        {
            this.labelStatus = new Label();
            this.progressBar = new ProgressBar();
            this.checkBoxOpenSubjectWizard = new CheckBox();
            this.SuspendLayout();
            this.labelStatus.Location = new Point(12, 12);
            this.labelStatus.Size = new Size(400, 60);
            this.progressBar.Location = new Point(12, 80);
            this.progressBar.Size = new Size(400, 20);
            this.progressBar.Maximum = 100;
            this.checkBoxOpenSubjectWizard.Location = new Point(12, 116);
            this.checkBoxOpenSubjectWizard.AutoSize = true;
            this.checkBoxOpenSubjectWizard.Text = "Open the subject list afterwards";
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.checkBoxOpenSubjectWizard);
            this.Name = "GetOfflineMeasTransferPage";
            this.Size = new Size(424, 160);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
