/*
 * A dialog lets the user pick one report template by title from a list passed to its constructor,
 * and set the show-confidential and WYSIWYG options. On load it fills the combo box with the
 * titles, selects the first one, syncs the checkboxes, then wires the change handlers and fixes
 * the size limits from the laid-out size. CurrentTemplate maps the chosen title back to its
 * template by matching titles in that same list. The OK handler copies the checkbox states into
 * fields, which the public properties expose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriteMex.Kernel.UI.Reporting.res;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.UI.Reporting
{
    public class SelectReportTemplateForm : MeasureForm
    {
        /// <summary>
        /// Returns the template of the first entry whose Title equals the selected text, so with
        /// duplicate titles the earlier one wins. It returns null when nothing is selected or no
        /// title matches.
        /// </summary>
        public ITemplate CurrentTemplate
        {
            get
            {
                if (myPathControl.SelectedItem == null)
                    return null;

                foreach (ICustomTemplate ict in selectedTemplates)
                {
                    if (ict.Title == myPathControl.SelectedItem.ToString())
                        return ict.Template;
                }

                return null;
            }
        }

        public bool ShowConfidential
        {
            get { return myShowConfidential; }
            set { myShowConfidential = value; }
        }

        public bool UseWysiwygSettings
        {
            get { return myUseWysiwyg; }
            set { myUseWysiwyg = value; }
        }

        public bool PrintBackgroundColorsAndImages
        {
            get { return myPrintBackgroundColorsAndImages; }
            set { myPrintBackgroundColorsAndImages = value; }
        }

        public string CurrentTemplateTitle
        {
            get { return myTemplate; }
            set { myTemplate = value; }
        }

        public bool UseWatermark
        {
            get {return myUseWatermark;}
            set { myUseWatermark = value; }
        }

        /// <summary>
        /// Until OnLoad runs, both limits are Size.Empty, which Windows Forms treats as no limit.
        /// </summary>
        public override System.Drawing.Size MaximumSize
        {
            get
            {
                return myMaxSize;
            }
        }

        public override System.Drawing.Size MinimumSize
        {
            get
            {
                return myMinSize;
            }
        }

        private bool myShowConfidential = true;
        private bool myUseWysiwyg = true;
        private bool myUseWatermark;
        private bool myPrintBackgroundColorsAndImages;
        private int index = -1;

        private System.Drawing.Size myMaxSize;
        private System.Drawing.Size myMinSize;
        private string myTemplate;

        private List<ICustomTemplate> selectedTemplates;

        private System.ComponentModel.IContainer components;
        private ComboBox myPathControl;
        private GroupBox groupBox1;
        private Button myCancelButton;
        private Button myOkButton;
        private CheckBox myShowConfidentialCtl;
        private CheckBox useWYSIWYGSettingsCheckbox;

        /// <summary>
        /// The list is kept by reference, and OnLoad and CurrentTemplate read it later. Texts are
        /// set after InitializeComponent, so they replace any text applied from resources.
        /// </summary>
        public SelectReportTemplateForm(List<ICustomTemplate> selectedTemplates)
        {
            this.selectedTemplates = selectedTemplates;
            this.InitializeComponent();

            this.groupBox1.Text = Resource1.NameLabel;
            this.myCancelButton.Text = Resource1.CanceButtonText;
            this.myOkButton.Text = Resource1.OkButtonText;
            this.myShowConfidentialCtl.Text = Resource1.ShowConfidential;
            this.Text = Resource1.SelectReportTemplateTitle;
        }

        private void OnLoad(object sender, EventArgs e)
        {
            foreach (ICustomTemplate template in selectedTemplates)
                myPathControl.Items.Add(template.Title);

            if (myPathControl.Items.Count > 0)
            {
                myPathControl.SelectedIndex = 0;
            }

            myShowConfidentialCtl.Checked = myShowConfidential;
            UpdateWysiwygCheckBox();

            // These handlers are attached only after the initial SelectedIndex = 0, so that first
            // selection does not trigger them; UpdateWysiwygCheckBox is called directly instead.
            this.myPathControl.SelectedIndexChanged += new System.EventHandler(this.MyPathControl_SelectedIndexChanged);
            this.useWYSIWYGSettingsCheckbox.Click += new System.EventHandler(this.UseWYSIWYGSettingsCheckbox_Click);

            // For example, a 300x200 form may grow to 600x200 but not shrink below 300x200: only
            // the width is resizable.
            myMaxSize = new System.Drawing.Size(Width * 2, Height);
            myMinSize = new System.Drawing.Size(Width, Height);
        }

        private void UseWYSIWYGSettingsCheckbox_Click(object sender, System.EventArgs e)
        {
            myUseWysiwyg = useWYSIWYGSettingsCheckbox.Checked;
        }

        private void MyPathControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateWysiwygCheckBox();
        }

        private void UpdateWysiwygCheckBox()
        {
            ITemplate template = CurrentTemplate;
            bool hasProvider = (template != null && template.ReportingProvider != null);
            // Without a template or reporting provider, the box is forced checked and disabled.
            // With one, it shows myUseWysiwyg and can be changed. The field itself is not modified
            // here.
            useWYSIWYGSettingsCheckbox.Checked = myUseWysiwyg | (!hasProvider);
            useWYSIWYGSettingsCheckbox.Enabled = hasProvider;
        }

        private void myOkButton_Click(object sender, System.EventArgs e)
        {
            if (myPathControl.SelectedIndex > -1)
                index = myPathControl.SelectedIndex;

            myShowConfidential = myShowConfidentialCtl.Checked;
            // Cancel skips this handler, so ShowConfidential keeps the value it had before the
            // dialog opened.
            myUseWysiwyg = useWYSIWYGSettingsCheckbox.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectReportTemplateForm));
            this.myPathControl = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.myCancelButton = new System.Windows.Forms.Button();
            this.myOkButton = new System.Windows.Forms.Button();
            this.myShowConfidentialCtl = new System.Windows.Forms.CheckBox();
            this.useWYSIWYGSettingsCheckbox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // myPathControl
            // 
            resources.ApplyResources(this.myPathControl, "myPathControl");
            this.myPathControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.myPathControl.FormattingEnabled = true;
            this.myPathControl.Name = "myPathControl";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.myPathControl);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // myCancelButton
            // 
            resources.ApplyResources(this.myCancelButton, "myCancelButton");
            this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.myCancelButton.Name = "myCancelButton";
            this.myCancelButton.Text = Resource1.CanceButtonText;
            this.myCancelButton.UseVisualStyleBackColor = true;
            // 
            // myOkButton
            // 
            resources.ApplyResources(this.myOkButton, "myOkButton");
            this.myOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.myOkButton.Name = "myOkButton";
            this.myOkButton.Text = Resource1.OkButtonText;
            this.myOkButton.UseVisualStyleBackColor = true;
            this.myOkButton.Click += new System.EventHandler(this.myOkButton_Click);
            // 
            // myShowConfidentialCtl
            // 
            resources.ApplyResources(this.myShowConfidentialCtl, "myShowConfidentialCtl");
            this.myShowConfidentialCtl.Name = "myShowConfidentialCtl";
            this.myShowConfidentialCtl.UseVisualStyleBackColor = true;
            // 
            // useWYSIWYGSettingsCheckbox
            // 
            resources.ApplyResources(this.useWYSIWYGSettingsCheckbox, "useWYSIWYGSettingsCheckbox");
            this.useWYSIWYGSettingsCheckbox.Name = "useWYSIWYGSettingsCheckbox";
            this.useWYSIWYGSettingsCheckbox.UseVisualStyleBackColor = true;
            // 
            // SelectReportTemplateForm
            // 
            this.AcceptButton = this.myOkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.myCancelButton;
            this.Controls.Add(this.useWYSIWYGSettingsCheckbox);
            this.Controls.Add(this.myShowConfidentialCtl);
            this.Controls.Add(this.myOkButton);
            this.Controls.Add(this.myCancelButton);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectReportTemplateForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// A private list of templates with only a parameterless constructor and no members of its
        /// own.
        /// </summary>
        private class TemplateCollection : List<ITemplate>
        {
            public TemplateCollection()
                : base()
            { ;}
        }
    }
}
