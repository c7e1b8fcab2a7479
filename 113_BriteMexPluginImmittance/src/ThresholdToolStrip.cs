/*
 * Extends the base strip with Back and Forward buttons that page through a threshold view's
 * response curves. The constructor appends the buttons, and GetToolStrip caches the view's COM
 * object and tags both buttons with commands before the base tags its own. UpdateToolStrip reads
 * the cached curve index, shown count and total to set the two buttons. Base disposal disposes
 * these commands along with the others.
 */
namespace BriteMex.Plugin.Immittance
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using ODSImpDef;
	using AxTMImpThresholdViewLib;
	using TMImpThresholdViewLib;
	using BriteMex.Diagnostics;

	/// <summary>
	/// Summary description for ThresholdToolStrip.
	/// </summary>
	public class ThresholdToolStrip : BaseToolStrip, IManagedUpdateToolStrip
	{
		private System.Windows.Forms.ToolStripButton toolStripButtonBack;
		private System.Windows.Forms.ToolStripButton toolStripButtonForward;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set only by GetToolStrip; while it is null, UpdateToolStrip keeps both paging buttons
		/// disabled.
		/// </summary>
		_DGenericTM pGenericTM = null;

		/// <summary>
		/// The base constructor has already run, so toolStrip1 exists and holds the base separators
		/// and buttons; Back and Forward are added after them, at the end of the strip.
		/// </summary>
		public ThresholdToolStrip()
		{
			// This is for element ToolBarMenus
			try
			{
				System.ComponentModel.ComponentResourceManager resources = new
				System.ComponentModel.ComponentResourceManager(typeof(ThresholdToolStrip));
				
				this.toolStripButtonBack = new System.Windows.Forms.ToolStripButton();
				this.toolStripButtonForward = new System.Windows.Forms.ToolStripButton();
				//
				// toolStripButtonBack
				//
				this.toolStripButtonBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.toolStripButtonBack.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonBack.Image")));
				this.toolStripButtonBack.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.toolStripButtonBack.Name = "toolStripButtonBack";
				this.toolStripButtonBack.Size = new System.Drawing.Size(28, 28);
				this.toolStripButtonBack.Text = resources.GetString("Back");
				this.toolStripButtonBack.ToolTipText = resources.GetString("ShowPreviousCurves");
				// Wired to the base handler, which runs the UICommand stored in Tag once
				// GetToolStrip has set it.
				this.toolStripButtonBack.Click += new System.EventHandler(this.HandleToolStripButtonClick);
				//
				// toolStripButtonForward
				//
				this.toolStripButtonForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.toolStripButtonForward.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonForward.Image")));
				this.toolStripButtonForward.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.toolStripButtonForward.Name = "toolStripButtonForward";
				this.toolStripButtonForward.Size = new System.Drawing.Size(28, 28);
				this.toolStripButtonForward.Text = resources.GetString("Forward");
				this.toolStripButtonForward.ToolTipText = resources.GetString("ShowNextCurves");
				this.toolStripButtonForward.Click += new System.EventHandler(this.HandleToolStripButtonClick);
				//
				// toolStrip1
				//
				// Add the custom buttons.
				toolStrip1.Items.Add(this.toolStripButtonBack);
				toolStrip1.Items.Add(this.toolStripButtonForward);


			}
			catch
			{
				// On failure the partly built control is disposed before the exception is passed
				// on.
				base.Dispose(true);
				throw;
			}
			  
		}

        public virtual void UpdateToolStrip(ODSImpDef.TTympCurveSelector selectedCurves, bool bForceDisable)
        {
            try
            {
                if (bForceDisable)
                {
                    this.toolStripButtonBack.Enabled = false;
                    this.toolStripButtonForward.Enabled = false;
                }
                else
                {
                    // Back needs a current index other than zero and fewer curves shown than
                    // exist; Forward needs the shown window to end before the last curve. With 5
                    // curves and 2 shown: at index 0 Back is off and Forward on (0+2 < 5); at
                    // index 3 Back is on and Forward off (3+2 = 5).
                    this.toolStripButtonBack.Enabled = ((pGenericTM != null) && (pGenericTM.CurrentResponseCurveIndex != 0) && (pGenericTM.ResponseCurvesShown < pGenericTM.CurrentNumberOfCurves));
                    this.toolStripButtonForward.Enabled = ((pGenericTM != null) && ((pGenericTM.ResponseCurvesShown + pGenericTM.CurrentResponseCurveIndex) < pGenericTM.CurrentNumberOfCurves));
                }
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
                // The COM object can become invalid while the view closes; the exception is
                // logged, and the buttons keep their previous state.
                OdsTrace.Instance.WriteDebug("UpdateToolStrip threw exception (probably closing down)");
            }
        }

        public new virtual ToolStrip GetToolStrip(Control control)
        {
            try
            {
                // Throws InvalidCastException if the control is not an AxTMImpThresholdView or its
                // OCX is not a _DGenericTM; that exception is rethrown as an ImmittanceException.
                pGenericTM = (_DGenericTM)((AxTMImpThresholdView)control).GetOcx();
            }
            catch(InvalidCastException ice)
            {
                throw new ImmittanceException("ThresholdToolStrip::InitToolStripCommandHandling : Could not handle the supplied Control - ", ice.InnerException);
            }
            // Back and Forward get their commands before the base call adds the base commands and
            // returns the shared strip.
            toolStripButtonBack.Tag = new Back(control);
            toolStripButtonForward.Tag = new Forward(control);
            return base.GetToolStrip(control);
        }



		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThresholdToolStrip));
            // 
			// ThresholdToolStrip
			//
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.Name = "ThresholdToolStrip";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion


		/// <summary>
		/// Looks up the view's COM object on each run from the control it was built with, rather
		/// than using the strip's cached pGenericTM.
		/// </summary>
		private class Back : UICommand
		{
			public Back (System.Windows.Forms.Control pAxTMView) : base (pAxTMView)
			{
			}

			public override void Execute()
			{
				_DGenericTM theTestNote = (_DGenericTM)((AxTMImpThresholdView)pAxTMView).GetOcx();
				theTestNote.Back();
			}

		}

		private class Forward : UICommand
		{
			public Forward (System.Windows.Forms.Control pAxTMView) : base (pAxTMView)
			{
			}

			public override void Execute()
			{
				_DGenericTM theTestNote = (_DGenericTM)((AxTMImpThresholdView)pAxTMView).GetOcx();
				theTestNote.Forward();
			}

		}

        		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				try
				{
					if( components != null )
						components.Dispose();
				}
				finally
				{
					// Base disposal runs even if the disposal above throws, and it disposes the
					// commands tagged on every button, Back and Forward included.
					base.Dispose( disposing );
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

        

    }
}
