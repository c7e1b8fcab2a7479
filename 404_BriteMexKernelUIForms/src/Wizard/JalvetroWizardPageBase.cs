/*
 * Supplies the shared behavior of the wizard pages: a page starts valid, and its validity drives
 * NextEnabled, Next and Finish. Derived pages change Valid, which raises BtnEnableChanged so
 * listeners can re-read the button state. A derived page that overrides Activate must call
 * base.Activate, so that the Initialize event is still raised on the page's first activation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using BriteMex.MeasureControl;
using BriteMex.Utility;


namespace BriteMex.Kernel.UI.Forms.Wizard
{
    /// <summary>
    /// Summary description for JalvetroWizardPage.
    /// </summary>
    public class JalvetroWizardPageBase : MeasureFormControl, IJalvetroWizardPage
    {
        bool valid = true;
        /// <summary>
        /// Set after the first Activate, so Initialize is raised at most once per page instance,
        /// however often the page is shown again.
        /// </summary>
        bool initialized = false;
        /// <summary>
        /// Set by derived pages in their constructors, for example false in the client sync page
        /// and true in the user test lock page.
        /// </summary>
        protected bool LastPage = false;

        private System.ComponentModel.IContainer components;
        public JalvetroWizardPageBase()
        {
            InitializeComponent();
        }

        protected void OnBtnEnableChanged()
        {
            // Copied to a local first, so a handler removed between the null check and the call
            // cannot cause a null reference.
            EventHandler BtnEnableChanged = this.BtnEnableChanged;
            if (BtnEnableChanged != null)
                BtnEnableChanged(this, EventArgs.Empty);
        }

        virtual public void Activate()
        {
            if (!initialized)
            {
                OnInitialize();
                initialized = true;
            }
        }

        public event System.EventHandler Initialize;
        protected virtual void OnInitialize()
        {
            EventHandler Initialize = this.Initialize;
            if (Initialize != null)
                Initialize(this, EventArgs.Empty);
        }


        public bool Back()
        {
            return true;
        }

        public event System.EventHandler BtnEnableChanged;

        public void Cancel()
        {
           
        }

        public void Deactivate()
        {
            
        }

        /// <summary>
        /// Returns the current validity, so a page whose Valid is false refuses Finish, the same
        /// way it refuses Next.
        /// </summary>
        public virtual bool Finish()
        {
            return this.valid;
        }

        public bool FinishEnabled
        {
            get { return true; }
        }

        public virtual bool Next()
        {
            return this.valid;
        }

        public bool NextEnabled
        {
            get { return this.valid; }
        }

        public virtual bool PreviousEnabled
        {
            get { return true; }
        }

        public bool ShowPage
        {
            get { return true; }
        }

        protected bool Valid
        {
            get { return valid; }
            set 
            { 
                // Every assignment raises BtnEnableChanged, even when the value does not change.
                valid = value;
                OnBtnEnableChanged();
            }
        }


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
            this.SuspendLayout();
            // 
            // JalvetroWizardPageBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(111)))), ((int)(((byte)(214)))));
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "JalvetroWizardPageBase";
            this.Size = new System.Drawing.Size(376, 248);
            this.ResumeLayout(false);

        }
		#endregion
    }
}
