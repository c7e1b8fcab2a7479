using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.UI.Forms.Wizard
{
	/// <summary>
	/// A check box and a button to invoke configure on another class, for instance a measure wizard.
	/// </summary>
    internal class EnableConfigureCtrl : MeasureFormControl
	{
		/// <summary>
		/// Tells whether we are within a CheckedChanged event. If so we avoid toggling the event handling.
		/// </summary>
		private bool _insideCheckedChanged = false;

        /// <summary>
        /// cbApplicationName2 is the CheckBox and cbApplicationName is a Label. Text maps to the
        /// label and Checked to the checkbox.
        /// </summary>
        private System.Windows.Forms.CheckBox cbApplicationName2;
        private System.Windows.Forms.Button cmdConfigure;
        private System.Windows.Forms.Label cbApplicationName;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Default Constructor.
        /// </summary>
		public EnableConfigureCtrl()
		{
            InitializeComponent();
        }

        /// <summary>
        /// Get or set the checkbox Text.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public override string Text
        {
            get { return cbApplicationName.Text; }
            set { cbApplicationName.Text = value; }
        }

        /// <summary>
        /// (For accelerator keys etc.)
        /// </summary>
        /// <param name="charCode"></param>
        /// <returns></returns>
        protected override bool ProcessDialogChar(char charCode)
        {
            string mnemonic = charCode.ToString().ToUpper();
            // The mnemonic is the character that follows '&' in Text. For example, "&Tone" gives
            // 'T', and that key raises Configure rather than toggling the checkbox.
            if (Control.IsMnemonic(charCode, this.Text))
            {
                OnConfigure();
                // Returning true marks the key as handled, so the base class does not process it
                // again.
                return true;
            }
            return base.ProcessDialogChar(charCode);
        }

        /// <summary>
        /// Get ot set the checked status of the checkbox.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public bool Checked
        {
            get
            {
                return cbApplicationName2.Checked;
            }
            set
            {
                cbApplicationName2.Checked = value;
            }
        }

        public BriteMex.Kernel.Data.Types.DataTypeCollection CanCreate { get; set; }

        /// <summary>
        /// Invoked when the user changes the checkbox.
        /// </summary>
		public event System.EventHandler CheckedChanged;
		protected virtual void OnCheckedChanged()
		{
			// A subscriber that sets Checked raises the checkbox's CheckedChanged again. That
			// nested call is dropped, so neither the button state nor the subscribers see the
			// nested change.
			if (_insideCheckedChanged)
			{
				return;
			}

			_insideCheckedChanged = true;

			try
			{
				EventHandler checkedChanged = CheckedChanged;
                // The button state is updated before subscribers run, so they see it already
                // matching Checked.
                cmdConfigure.Enabled = this.Checked;
                
                if (checkedChanged != null)
                {
                    checkedChanged(this, EventArgs.Empty);
                }
			}
			finally
			{
				// The flag is reset even if a subscriber throws; otherwise every later change
				// would be ignored.
				_insideCheckedChanged = false;
			}
		}

        /// <summary>
        /// Invoked when the user wants to configure the item.
        /// </summary>
        public event System.EventHandler Configure;
        protected virtual void OnConfigure()
        {
            EventHandler configureEvent = Configure;

            if (configureEvent != null)
            {
                configureEvent(this, EventArgs.Empty);
            }
        }

        #region Form Events

        /// <summary>
        /// Handle Click event for the Checkbox
        /// </summary>
        private void cbApplicationName_CheckedChanged(object sender, System.EventArgs e)
        {
            OnCheckedChanged();
        }

        /// <summary>
        /// Handle Click event for the Configure Button
        /// </summary>
        private void cmdConfigure_Click(object sender, System.EventArgs e)
        {
            OnConfigure();
        }

        /// <summary>
        /// Handle Load event for the Usercontrol
        /// </summary>
        private void EnableConfigureCtrl_Load(object sender, System.EventArgs e)
        {
            // CheckedChanged fires only on a change. If Checked keeps its initial value, the
            // button state is set only here.
            cmdConfigure.Enabled = this.Checked;
        }

        #endregion


        #region Disposer
        
        /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                    
                }
                base.Dispose( disposing );
            }
        
        #endregion

        #region Component Designer generated code
        /// <summary>
            /// Required method for Designer support - do not modify 
            /// the contents of this method with the code editor.
            /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnableConfigureCtrl));
            this.cbApplicationName2 = new System.Windows.Forms.CheckBox();
            this.cmdConfigure = new System.Windows.Forms.Button();
            this.cbApplicationName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbApplicationName2
            // 
            resources.ApplyResources(this.cbApplicationName2, "cbApplicationName2");
            this.cbApplicationName2.Name = "cbApplicationName2";
            this.cbApplicationName2.UseVisualStyleBackColor = true;
            this.cbApplicationName2.CheckedChanged += new System.EventHandler(this.cbApplicationName_CheckedChanged);
            // 
            // cmdConfigure
            // 
            resources.ApplyResources(this.cmdConfigure, "cmdConfigure");
            this.cmdConfigure.BackColor = System.Drawing.SystemColors.Control;
            this.cmdConfigure.ForeColor = System.Drawing.Color.Black;
            this.cmdConfigure.Name = "cmdConfigure";
            this.cmdConfigure.UseVisualStyleBackColor = true;
            this.cmdConfigure.Click += new System.EventHandler(this.cmdConfigure_Click);
            // 
            // cbApplicationName
            // 
            resources.ApplyResources(this.cbApplicationName, "cbApplicationName");
            this.cbApplicationName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbApplicationName.Name = "cbApplicationName";
            // 
            // EnableConfigureCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cbApplicationName);
            this.Controls.Add(this.cmdConfigure);
            this.Controls.Add(this.cbApplicationName2);
            this.Name = "EnableConfigureCtrl";
            this.Load += new System.EventHandler(this.EnableConfigureCtrl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

	}
}
