/*
 * Hosts a ToolStrip whose buttons each carry a UICommand in their Tag, and one shared Click
 * handler runs the command of the clicked button. GetToolStrip must be given the view control
 * before the buttons do anything, because it creates the base commands and stores them in the
 * Tags. Dispose later walks the buttons and disposes each tagged command, and each command in turn
 * disposes the control it holds.
 */
namespace BriteMex.Plugin.Immittance
{
    using System.Windows.Forms;
    using BriteMex.Diagnostics;

	/// <summary>
	/// Summary description for BaseToolStrip.
	/// </summary>
	public class BaseToolStrip : System.Windows.Forms.UserControl
	{

		/// <summary>
		/// Public so derived strips can append their own buttons after this constructor has built
		/// it.
		/// </summary>
		public System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton toolStripButtonGetTestResults;
		private System.Windows.Forms.ToolStripButton toolStripButtonSelectDevice;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

		/// <summary>
		/// Calling the base constructor of this control.
		/// </summary>
		public BaseToolStrip() 
		{
			// This call is required by the Windows.Forms Designer.
			try
			{
				InitializeComponent();
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Shared by every button. The sender must be a ToolStripButton whose Tag is a UICommand or
		/// null; a button whose Tag is still null, because GetToolStrip has not run yet, does
		/// nothing.
		/// </summary>
		public void HandleToolStripButtonClick(object sender, System.EventArgs e)
		{
			UICommand cmd  = (UICommand)((System.Windows.Forms.ToolStripButton)sender).Tag;
			if (cmd != null)
				cmd.Execute();			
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
					if (components != null) components.Dispose();
					if (Controls is System.IDisposable) ((System.IDisposable)Controls).Dispose();
					if (toolStrip1 != null && toolStrip1.Items != null)
					{
						for (int i=0; i<toolStrip1.Items.Count; i++)
						{
							if (toolStrip1.Items[i] is ToolStripButton)
							{
								ToolStripButton tsb = ((ToolStripButton)toolStrip1.Items[i]);
								if(tsb.Tag != null) ((UICommand)tsb.Tag).Dispose();
								// The Tag is cleared after disposal so that a second Dispose pass
								// finds nothing to dispose again.
								tsb.Tag = null;
							}
						}
						if (toolStrip1.Items is System.IDisposable) ((System.IDisposable)toolStrip1.Items).Dispose();
					}
				}
				finally
				{
					base.Dispose(disposing);
	    		}
			}
			else
			{
				base.Dispose(false);
			}
		}


		/// <summary>
		/// Derived strips call this after tagging their own buttons; it tags the two base buttons
		/// and returns the strip field itself.
		/// </summary>
		protected virtual System.Windows.Forms.ToolStrip GetToolStrip(System.Windows.Forms.Control control)
		{
			toolStripButtonGetTestResults.Tag = new GetTestResults (control);
			toolStripButtonSelectDevice.Tag = new SelectAndManageTestDevices (control);
			
			return this.toolStrip1;
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseToolStrip));
			this.toolStrip1 = new BriteMex.Utility.ToolStripEx();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonGetTestResults = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSelectDevice = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.toolStrip1.Items.AddRange(new ToolStripItem[] {
			this.toolStripSeparator1,
			this.toolStripButtonGetTestResults,
			this.toolStripButtonSelectDevice,
			this.toolStripSeparator2});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripButtonGetTestResults
			// 
			this.toolStripButtonGetTestResults.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonGetTestResults, "toolStripButtonGetTestResults");
			this.toolStripButtonGetTestResults.Name = "toolStripButtonGetTestResults";
			this.toolStripButtonGetTestResults.Click += new System.EventHandler(this.HandleToolStripButtonClick);
			// 
			// toolStripButtonSelectDevice
			// 
			this.toolStripButtonSelectDevice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonSelectDevice, "toolStripButtonSelectDevice");
			this.toolStripButtonSelectDevice.Name = "toolStripButtonSelectDevice";
			this.toolStripButtonSelectDevice.Click += new System.EventHandler(this.HandleToolStripButtonClick);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// BaseToolStrip
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip1);
			this.Name = "BaseToolStrip";
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}			

		#endregion		
	}
}
