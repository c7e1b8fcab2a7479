using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class OldenburgTestModality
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
            this.containsView.Location = new System.Drawing.Point(0, 116);
            this.containsView.Name = "containsView";
            this.containsView.Size = new System.Drawing.Size(764, 424);
            this.containsView.TabIndex = 2;
            
            // 
            // OldenburgTestModality
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.containsView);
            this.Name = "OldenburgTestModality";
            this.Size = new System.Drawing.Size(588, 370);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel containsView;
    }
}
