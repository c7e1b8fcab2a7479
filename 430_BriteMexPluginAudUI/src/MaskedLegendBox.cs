/*
 * Fills a legend with three rows and two columns of symbols: plain left and right, unmasked left
 * and right, and masked left and right. A BSA flag is OR-ed into the first and last rows when the
 * localization enables BSA. Update is overridden to rebuild SymbolsArray before the base version
 * runs, so each options change checks the BSA setting again before the images are reloaded.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI {
    using System;

    public class MaskedLegendBox : LegendBox {
        public MaskedLegendBox()
            : base() {
            InitializeComponent();
        }

        #region Public Methods

        /// <summary>
        /// base.Init stores the configuration and calls the virtual Update, which already runs the
        /// parameterless Init and the base redraw; the call after it builds the array and fills the
        /// table once more.
        /// </summary>
        public override void Init(IPluginConfiguration pluginConfiguration) {
            base.Init(pluginConfiguration);
            Init();
        }

        void Init() {
            // Symbols.Nothing is used in place of the BSA flag when EnableBSA is off; with it on,
            // Symbols.None is OR-ed into the left and right symbols.
            var BSASymbol = Symbols.Nothing;
            if(PluginConfiguration.Localization.EnableBSA) {
                BSASymbol = Symbols.None;
            }

            // Rows follow the grid's rows. With the designer layout, the box at column 0, row 2
            // (pictureBox16) gets Symbols.Left|BSASymbol|Symbols.Masked, and the box at column 1,
            // row 1 (pictureBox14) gets Symbols.UnmaskedRight.
            SymbolsArray = new Symbols[,] {
                                            { Symbols.Left|BSASymbol, Symbols.Right|BSASymbol },
                                            { Symbols.UnmaskedLeft, Symbols.UnmaskedRight},
                                            { Symbols.Left|BSASymbol|Symbols.Masked, Symbols.Right|BSASymbol|Symbols.Masked }
                                          };
            // Passes this class's own panel field; updateTables also stores it in the base
            // TableLayoutPanel property, which is how base.Update finds a panel afterward.
            tableLayoutPanel = updateTables(tableLayoutPanel);
        }

        public override void Update(object sender, EventArgs e) {
            Init();
            // Init runs first so the base redraw sees a panel reference and an array built from
            // the current BSA setting.
            base.Update(sender, e);
        }

        #endregion

        /// <summary>
        /// Disposes this class's own components container, then lets the base dispose its own.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox pictureBox12;
        private System.Windows.Forms.PictureBox pictureBox13;
        private System.Windows.Forms.PictureBox pictureBox14;
        private System.Windows.Forms.PictureBox pictureBox16;
        private System.Windows.Forms.PictureBox pictureBox17;
        private System.Windows.Forms.PictureBox pictureBox18;
        /// <summary>
        /// A separate field from the base class's private one of the same name; the base only
        /// reaches this panel through updateTables.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Label labelMasked;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MaskedLegendBox));
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            pictureBox18 = new System.Windows.Forms.PictureBox();
            pictureBox12 = new System.Windows.Forms.PictureBox();
            pictureBox14 = new System.Windows.Forms.PictureBox();
            pictureBox16 = new System.Windows.Forms.PictureBox();
            pictureBox13 = new System.Windows.Forms.PictureBox();
            pictureBox17 = new System.Windows.Forms.PictureBox();
            label3 = new System.Windows.Forms.Label();
            labelMasked = new System.Windows.Forms.Label();
            tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(pictureBox18)).BeginInit();
            ((ISupportInitialize)(pictureBox12)).BeginInit();
            ((ISupportInitialize)(pictureBox14)).BeginInit();
            ((ISupportInitialize)(pictureBox16)).BeginInit();
            ((ISupportInitialize)(pictureBox13)).BeginInit();
            ((ISupportInitialize)(pictureBox17)).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
            tableLayoutPanel.Controls.Add(pictureBox18, 0, 0);
            tableLayoutPanel.Controls.Add(pictureBox12, 1, 0);
            tableLayoutPanel.Controls.Add(pictureBox14, 1, 1);
            tableLayoutPanel.Controls.Add(pictureBox16, 0, 2);
            tableLayoutPanel.Controls.Add(pictureBox13, 1, 2);
            tableLayoutPanel.Controls.Add(pictureBox17, 0, 1);
            tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // pictureBox18
            // 
            resources.ApplyResources(pictureBox18, "pictureBox18");
            pictureBox18.Name = "pictureBox18";
            pictureBox18.TabStop = false;
            // 
            // pictureBox12
            // 
            resources.ApplyResources(pictureBox12, "pictureBox12");
            pictureBox12.Name = "pictureBox12";
            pictureBox12.TabStop = false;
            // 
            // pictureBox14
            // 
            resources.ApplyResources(pictureBox14, "pictureBox14");
            pictureBox14.Name = "pictureBox14";
            pictureBox14.TabStop = false;
            // 
            // pictureBox16
            // 
            resources.ApplyResources(pictureBox16, "pictureBox16");
            pictureBox16.Name = "pictureBox16";
            pictureBox16.TabStop = false;
            // 
            // pictureBox13
            // 
            resources.ApplyResources(pictureBox13, "pictureBox13");
            pictureBox13.Name = "pictureBox13";
            pictureBox13.TabStop = false;
            // 
            // pictureBox17
            // 
            resources.ApplyResources(pictureBox17, "pictureBox17");
            pictureBox17.Name = "pictureBox17";
            pictureBox17.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // labelMasked
            // 
            resources.ApplyResources(labelMasked, "labelMasked");
            labelMasked.Name = "labelMasked";
            // 
            // MaskedLegendBox
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(labelMasked);
            Controls.Add(tableLayoutPanel);
            Name = "MaskedLegendBox";
            tableLayoutPanel.ResumeLayout(false);
            ((ISupportInitialize)(pictureBox18)).EndInit();
            ((ISupportInitialize)(pictureBox12)).EndInit();
            ((ISupportInitialize)(pictureBox14)).EndInit();
            ((ISupportInitialize)(pictureBox16)).EndInit();
            ((ISupportInitialize)(pictureBox13)).EndInit();
            ((ISupportInitialize)(pictureBox17)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
