using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    partial class SmallTimerBox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmallTimerBox));
            this.timerGroupBox = new System.Windows.Forms.GroupBox();
            this.resetButton = new UserViewBoxButton();
            this.timerButton = new UserViewBoxButton();
            this.timerGroupBox.SuspendLayout();
            this.SuspendLayout();

            // 
            // timerGroupBox
            // 
            this.timerGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.timerGroupBox.Controls.Add(this.resetButton);
            this.timerGroupBox.Controls.Add(this.timerButton);
            resources.ApplyResources(this.timerGroupBox, "timerGroupBox");
            this.timerGroupBox.Name = "timerGroupBox";
            this.timerGroupBox.TabStop = false;

            // 
            // resetButton
            // 
            resources.ApplyResources(this.resetButton, "resetButton");
            this.resetButton.Name = "resetButton";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);

            // 
            // timerButton
            // 
            resources.ApplyResources(this.timerButton, "timerButton");
            this.timerButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.timerButton.Name = "timerButton";
            this.timerButton.Click += new System.EventHandler(this.timerButton_Click);

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.timerGroupBox);
            this.Name = "SmallTimerBox";
            this.timerGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.GroupBox timerGroupBox;
        private UserViewBoxButton resetButton;
        private UserViewBoxButton timerButton;
    }
}
