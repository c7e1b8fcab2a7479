/*
 * A Windows Forms form that hosts one AxTMImpTympView ActiveX control, laid out by
 * InitializeComponent with the control's saved state loaded from the form's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ActiveXViews
{
    public class ViewContainer : System.Windows.Forms.Form
    {
        private AxTMImpTympViewLib.AxTMImpTympView axTMImpTympView1;
        private System.ComponentModel.Container components = null;
       
        public ViewContainer()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing
            )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewContainer));
            this.axTMImpTympView1 = new AxTMImpTympViewLib.AxTMImpTympView();
            ((System.ComponentModel.ISupportInitialize)(this.axTMImpTympView1)).BeginInit();
            this.SuspendLayout();
            this.axTMImpTympView1.Enabled = true;
            this.axTMImpTympView1.Location = new System.Drawing.Point(23, 66);
            this.axTMImpTympView1.Name = "axTMImpTympView1";
            this.axTMImpTympView1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axTMImpTympView1.OcxState")));
            this.axTMImpTympView1.Size = new System.Drawing.Size(100, 50);
            this.axTMImpTympView1.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.axTMImpTympView1);
            this.Name = "ViewContainer";
            this.Text = "ViewContainer";
            ((System.ComponentModel.ISupportInitialize)(this.axTMImpTympView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
