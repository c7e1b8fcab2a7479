using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The pages of the subject list wizard (432 SetupSubjectWizard), in order (their index in the
    /// page collection).
    /// </summary>
    public enum SetupSubjectPageType
    {
        Welcome = 0,
        Transfer = 1
    }

    /// <summary>
    /// Second page of the subject list wizard: when shown it transfers the list the first page
    /// saved to the device (SaveClients(true)) and shows the progress the wizard reports (Progress:
    /// a percentage, 100 when done, -1 with the message when it failed). Finish is offered when the
    /// transfer has ended.
    /// </summary>
    public sealed class SetupSubjectListTransferPage : MyWizardBase
    {
        private readonly ISetupSubjectWizard _wizard;
        private Label labelStatus;
        private ProgressBar progressBar;
        private bool _ended;

        public SetupSubjectListTransferPage(ISetupSubjectWizard wizard, string helpNameSpace, string helpKeyword)
        {
            _wizard = wizard;
            InitializeComponent();
            SetHelp(Controls, helpNameSpace, helpKeyword);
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
                progressBar.Value = percent > 100 ? 100 : percent;
                labelStatus.Text = message;
                _ended = percent >= 100;
            }
            OnBtnEnableChanged();
        }

        public override void Activate()
        {
            base.Activate();
            _ended = false;
            OnBtnEnableChanged();
            _wizard.SaveClients(true);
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
            return true;
        }

        private void InitializeComponent()
        {
            this.labelStatus = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            this.labelStatus.Location = new Point(12, 12);
            this.labelStatus.Size = new Size(400, 60);
            this.progressBar.Location = new Point(12, 80);
            this.progressBar.Size = new Size(400, 20);
            this.progressBar.Maximum = 100;
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.progressBar);
            this.Name = "SetupSubjectListTransferPage";
            this.Size = new Size(424, 120);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
