/*
 * Shows the left and right CPT-AMA values as percentages in two labels inside a group box. The
 * constructor marks the box as BoxType.CPT_AMA with priority 2 unless it is in design mode. Each
 * property setter stores its nullable value and rewrites its label at once.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Summary description for CptAmaBox.
    /// </summary>
    public class CptAmaBox : UserViewBox
    {
        #region Designer Stuff

        private IContainer components;
        private Label RightLabel;
        private Label LeftLabel;
        private Label CptAmaLabelR;
        private Label CptAmaLabelL;
        private GroupBox GroupBoxCptAma;
        private GroupBox groupBox2;
        private Label label1;
        private Label label2;

        #endregion

        /// <summary>
        /// Held in tenths: the setters divide by 10 before display, so 253 is shown as "25.3 %".
        /// </summary>
        private double? cptAmaLeft;
        private double? cptAmaRight;

        #region Contructors

        public CptAmaBox()
            : base()
        {
            InitializeComponent();
            // In design mode the box type and priority are left unset.
            if (DesignMode) return;

            type_ = Plugin.Aud.BoxType.CPT_AMA;
            priority_ = 2;
        }

        #endregion

        #region Public methods and properties

        public double? CptAmaLeft
        {
            get
            {
                return cptAmaLeft;
            }
            set
            {
                cptAmaLeft = value;
                if (cptAmaLeft.HasValue)
                {
                    // Uses lifted double? division and the N1 format, one decimal with
                    // culture-dependent separators; 125 gives "12.5 %". A null value clears the
                    // label.
                    CptAmaLabelL.Text = string.Format("{0:N1} %", cptAmaLeft / 10);
                }
                else
                    CptAmaLabelL.Text = string.Empty;
            }
        }

        public double? CptAmaRight
        {
            get
            {
                return cptAmaRight;
            }
            set
            {
                cptAmaRight = value;
                if (cptAmaRight.HasValue)
                {
                    // Same as the left value, except that it writes CptAmaLabelR.
                    CptAmaLabelR.Text = string.Format("{0:N1} %", cptAmaRight / 10);
                }
                else
                    CptAmaLabelR.Text = string.Empty;
            }
        }

        #endregion

        #region Cleanup

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CptAmaBox));
            RightLabel = new Label();
            LeftLabel = new Label();
            CptAmaLabelR = new Label();
            CptAmaLabelL = new Label();
            GroupBoxCptAma = new GroupBox();
            label2 = new Label();
            label1 = new Label();
            groupBox2 = new GroupBox();
            GroupBoxCptAma.SuspendLayout();
            SuspendLayout();
            // 
            // RightLabel
            // 
            resources.ApplyResources(RightLabel, "RightLabel");
            RightLabel.BackColor = Color.Transparent;
            RightLabel.ForeColor = Color.Red;
            RightLabel.Name = "RightLabel";
            // 
            // LeftLabel
            // 
            resources.ApplyResources(LeftLabel, "LeftLabel");
            LeftLabel.BackColor = Color.Transparent;
            LeftLabel.ForeColor = Color.Blue;
            LeftLabel.Name = "LeftLabel";
            // 
            // CptAmaLabelR
            // 
            resources.ApplyResources(CptAmaLabelR, "CptAmaLabelR");
            CptAmaLabelR.BackColor = Color.Transparent;
            CptAmaLabelR.ForeColor = SystemColors.ControlText;
            CptAmaLabelR.Name = "CptAmaLabelR";
            // 
            // CptAmaLabelL
            // 
            resources.ApplyResources(CptAmaLabelL, "CptAmaLabelL");
            CptAmaLabelL.BackColor = Color.Transparent;
            CptAmaLabelL.ForeColor = SystemColors.ControlText;
            CptAmaLabelL.Name = "CptAmaLabelL";
            // 
            // GroupBoxCptAma
            // 
            GroupBoxCptAma.BackColor = Color.Transparent;
            GroupBoxCptAma.Controls.Add(label2);
            GroupBoxCptAma.Controls.Add(label1);
            GroupBoxCptAma.Controls.Add(CptAmaLabelL);
            GroupBoxCptAma.Controls.Add(CptAmaLabelR);
            GroupBoxCptAma.Controls.Add(LeftLabel);
            GroupBoxCptAma.Controls.Add(RightLabel);
            resources.ApplyResources(GroupBoxCptAma, "GroupBoxCptAma");
            GroupBoxCptAma.Name = "GroupBoxCptAma";
            GroupBoxCptAma.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.BackColor = Color.Transparent;
            groupBox2.FlatStyle = FlatStyle.Flat;
            groupBox2.ForeColor = SystemColors.ActiveCaption;
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // CptAmaBox
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox2);
            Controls.Add(GroupBoxCptAma);
            Name = "CptAmaBox";
            GroupBoxCptAma.ResumeLayout(false);
            GroupBoxCptAma.PerformLayout();
            ResumeLayout(false);
        }
    }
}
