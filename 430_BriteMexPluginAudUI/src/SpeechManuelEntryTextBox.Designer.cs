using System;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    partial class SpeechManuelEntryTextBox
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new GrapTabTextBox();
            this.SuspendLayout();
            
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Margin = new System.Windows.Forms.Padding(0);
            this.textBox1.MaxLength = 3;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(64, 15);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            this.textBox1.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateNumberInRange);
            this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            this.textBox1.FocusPrev += new System.EventHandler(this.textBox1_FocusPrev);
            this.textBox1.FocusNext += new System.EventHandler(this.textBox1_FocusNext);
            
           // 
            // SpeechManuelEntryTextBox
           //
            this.Controls.Add(this.textBox1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SpeechManuelEntryTextBox";
            this.Size = new System.Drawing.Size(77, 18);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GrapTabTextBox textBox1;
        private System.Windows.Forms.ErrorProvider errorProvider1;

    }


    public class GrapTabTextBox : TextBoxNoDlgKeysNoShortcuts
    {
        public event EventHandler FocusNext;
        public event EventHandler FocusPrev;


        /// <summary>
        /// allows TAB key in TextBox containing Multiline
        /// </summary>
        public override bool PreProcessMessage(ref System.Windows.Forms.Message msg)
        {
            const int WM_KEYDOWN = 0x100;
            if ((msg.Msg == WM_KEYDOWN) &&((((int)(msg.WParam)) & 0xFF)== (int)System.Windows.Forms.Keys.Tab))
            {
                if (ModifierKeys == System.Windows.Forms.Keys.Shift)
                {
                    if (null != FocusPrev)
                        FocusPrev(this, EventArgs.Empty);
                }
                else
                {
                    if (null != FocusNext)
                        FocusNext(this, EventArgs.Empty);
                }
                return true; // indicate that we have handled this
            }
            return base.PreProcessMessage(ref msg);
        }
    }

}
