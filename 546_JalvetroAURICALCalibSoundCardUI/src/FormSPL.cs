/*
 * Shows the current sound level in a dialog owned by the tray form. ShowMe stores the owner and
 * logic in static fields that every later handler reads. Load and closing switch the owner's menu
 * state, Shown starts metering with SLM_SetUp and closing ends it with SLM_Dispose.
 */
using System;
using System.Windows.Forms;
using Jalvetro.AURICALCalibSoundCard.Logic;
using Jalvetro.AURICALCalibSoundCard.UI.Properties;
using BriteMex.Diagnostics;

namespace Jalvetro.AURICALCalibSoundCard.UI
{
    public partial class FormSPL : Form
    {
        private static FormMain _owner;
        private static UI_Logic _uilogic;

        public FormSPL()
        {
            this.InitializeComponent();
        }

        public void ShowMe(FormMain owner, UI_Logic ui_logic)
        {
            try
            {
                _owner = owner;
                _uilogic = ui_logic;
                // ShowDialog blocks until the form closes; when a FormSPL is already open, this
                // instance is hidden and shown again instead.
                if (FormMain.IsFormAlreadyOpen(typeof(FormSPL)) == null)
                {
                    this.ShowDialog(_owner);
                }
                else
                {
                    this.Hide();
                    this.Show();
                }
            }
            catch (Exception ex)
            {
                // Calls the closing handler directly, with null arguments, to restore the menu
                // state and release metering before the error is reported.
                this.FormSPL_FormClosing(null, null);
                _uilogic.ShowErrorMessage(Resources.Msg_SPLNoShow + "\n\n" + ex.Message);
            }
        }

        public void UpdateSLMtext(double SPLvalue)
        {
            // NaN means no reading: a dash and the not-available note. Otherwise, e.g. 94.26 shows
            // as "94.3", or "94,3" in a comma-decimal culture, and the note is cleared.
            if (double.IsNaN(SPLvalue))
            {
                this.labelSPL.Text = "-";
                this.label_NotAvaliable.Text = Resources.NotAvailable;
            }
            else
            {
                this.label_NotAvaliable.Text = "";
                this.labelSPL.Text = Math.Round(SPLvalue, 1).ToString("N1", System.Globalization.CultureInfo.CurrentCulture);
            }
        }
        private void FormSPL_Load(object sender, EventArgs e)
        {
            _owner.SetState(UIstate.ShowSPLForm);
            // Lets pending messages run so the menu change is processed before the handler
            // returns.
            Application.DoEvents();
        }

        private void FormSPL_FormClosed(object sender, FormClosedEventArgs e)
        {
            _owner.SetState(UIstate.MenuSystem);
            Application.DoEvents();
        }

        private void FormSPL_Shown(object sender, EventArgs e)
        {
            // Messages are pumped first so the form is drawn before SLM_SetUp starts metering.
            Application.DoEvents();
            _uilogic.SLM_SetUp();
        }

        private void FormSPL_FormClosing(object sender, FormClosingEventArgs e)
        {
            _owner.SetState(UIstate.MenuSystem);
            Application.DoEvents();
            _uilogic.SLM_Dispose();
        }
    }
}
