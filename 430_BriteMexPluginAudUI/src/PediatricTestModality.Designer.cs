namespace BriteMex.Plugin.Aud.UI
{
    partial class PediatricTestModality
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
            this.containsView = new System.Windows.Forms.Panel();
            this.SuspendLayout();
           
            // 
            // containsView
            // 
            this.containsView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.containsView.Location = new System.Drawing.Point(0, 0);
            this.containsView.Name = "containsView";
            this.containsView.Size = new System.Drawing.Size(748, 458);
            this.containsView.TabIndex = 1;

            // 
            // PediatricTestModality
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.containsView);
            this.Name = "PediatricTestModality";
            this.Size = new System.Drawing.Size(748, 458);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel containsView;
    }
}
