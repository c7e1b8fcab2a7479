/*
 * Collects the client list path and the storage date for the offline measurement wizard. The path
 * box starts with the value kept in the static persistedPath, else the wizard's DefaultPath, else
 * empty, and the date starts at the current time. Next stays off while the box is empty. Each text
 * change, whether typed or chosen with the browse dialog, calls OnBtnEnableChanged. The path is
 * kept only when PersistPath is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// First page of the offline measurement wizard: the client list file the measurements belong to
    /// and the date they are stored under. The path chosen is kept for the next run of the wizard
    /// in this session (PersistPath); the first run offers the wizard's default path.
    /// </summary>
    public sealed class GetOfflineMeasWelcomePage : MyWizardBase
    {
        /// <summary>
        /// Static, so one value is shared by every instance of the page in the process; it is null
        /// until PersistPath first runs.
        /// </summary>
        private static string persistedPath;

        private readonly IGetOfflineMeasWizard _wizard;
        private Label labelInfo;
        private Label labelPath;
        private TextBox textBoxPath;
        private Button buttonBrowse;
        private Label labelDate;
        private DateTimePicker dateTimePicker;

        public GetOfflineMeasWelcomePage(IGetOfflineMeasWizard wizard, string helpNameSpace, string helpKeyword)
        {
            _wizard = wizard;
            InitializeComponent();
            SetHelp(Controls, helpNameSpace, helpKeyword);
            // Assigning Text here fires textBoxPath_TextChanged, which InitializeComponent has
            // already wired, so OnBtnEnableChanged runs for the starting path.
            textBoxPath.Text = persistedPath ?? wizard.DefaultPath ?? string.Empty;
            dateTimePicker.Value = DateTime.Now;
        }

        /// <summary>The client list file.</summary>
        public string Path
        {
            get { return textBoxPath.Text; }
        }

        /// <summary>The date the measurements are stored under.</summary>
        public DateTime Date
        {
            get { return dateTimePicker.Value; }
        }

        public void PersistPath()
        {
            persistedPath = Path;
        }

        public override bool PreviousEnabled
        {
            get { return false; }
        }

        public override bool NextEnabled
        {
            // A path of only spaces still counts as entered.
            get { return !string.IsNullOrEmpty(textBoxPath.Text); }
        }

        public override bool FinishEnabled
        {
            get { return false; }
        }

        public override void Cancel()
        {
            _wizard.CleanUp();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                // The dialog opens at the current path; cancelling it leaves the box unchanged.
                dialog.FileName = textBoxPath.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBoxPath.Text = dialog.FileName;
            }
        }

        private void textBoxPath_TextChanged(object sender, EventArgs e)
        {
            OnBtnEnableChanged();
        }

        private void InitializeComponent()
        {
            this.labelInfo = new Label();
            this.labelPath = new Label();
            this.textBoxPath = new TextBox();
            this.buttonBrowse = new Button();
            this.labelDate = new Label();
            this.dateTimePicker = new DateTimePicker();
            this.SuspendLayout();
            this.labelInfo.Location = new Point(12, 12);
            this.labelInfo.Size = new Size(400, 40);
            this.labelInfo.Text = "The measurements of the device are stored with the clients of the client list.";
            this.labelPath.Location = new Point(12, 64);
            this.labelPath.AutoSize = true;
            this.labelPath.Text = "Client list:";
            this.textBoxPath.Location = new Point(12, 84);
            this.textBoxPath.Size = new Size(320, 20);
            this.textBoxPath.TextChanged += textBoxPath_TextChanged;
            this.buttonBrowse.Location = new Point(340, 82);
            this.buttonBrowse.Size = new Size(72, 24);
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.Click += buttonBrowse_Click;
            this.labelDate.Location = new Point(12, 120);
            this.labelDate.AutoSize = true;
            this.labelDate.Text = "Date:";
            this.dateTimePicker.Location = new Point(12, 140);
            this.dateTimePicker.Size = new Size(200, 20);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.labelPath);
            this.Controls.Add(this.textBoxPath);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.dateTimePicker);
            this.Name = "GetOfflineMeasWelcomePage";
            this.Size = new Size(424, 200);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
