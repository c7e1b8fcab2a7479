/*
 * A top-most tool window that shows a legend control borrowed from a ControlHandler and keeps its
 * own size matched to that control. The constructor borrows and adds the control, runs designer
 * setup, copies the control's back color, subscribes to its size changes and sizes itself once.
 * Dispose undoes the subscription and calls ReleaseControl. Help requests go to HelpLogger with
 * this form's namespace and keyword.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.MeasureControl;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using Point = System.Drawing.Point;

namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
	public class FftLegendBoxOnTop : MeasureForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		// Control used in this practice:
		private Control fftLegendBox;
		private BriteMex.Plugin.Shared.Vsm.UI.ComponentTools.ControlHandler controlHandler;

		public FftLegendBoxOnTop(
			BriteMex.Plugin.Shared.Vsm.UI.ComponentTools.ControlHandler controlHandler)
		{
			this.controlHandler = controlHandler;

			// The control is held from here until Dispose, the only place ReleaseControl is
			// called.
			fftLegendBox = controlHandler.BorrowControl();
			this.Controls.Add(fftLegendBox);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.BackColor = fftLegendBox.BackColor;

			// Keeps the window fitted whenever the legend resizes; this must be undone in Dispose.
			fftLegendBox.SizeChanged += new EventHandler(fftLegendBox_SizeChanged);

			ResizeFftLegendBox();

			this.HelpRequested += new HelpEventHandler(SpeechMappingOnTop_HelpRequested);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// A new delegate still removes the handler because delegate equality compares
				// target and method, so the borrowed control stops referencing this form.
				fftLegendBox.SizeChanged -= new EventHandler(fftLegendBox_SizeChanged);
				controlHandler.ReleaseControl();

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public void ResizeFftLegendBox()
		{
			// For example, a 200x100 legend gives a 208x126 form, with the legend placed at (1,1).
			this.Height = fftLegendBox.Height + 26;
			this.Width = fftLegendBox.Width + 8;
			fftLegendBox.Location = new Point(1, 1);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FftLegendBoxOnTop));
			this.SuspendLayout();
			// 
			// FftLegendBoxOnTop
			// 
			resources.ApplyResources(this, "$this");
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FftLegendBoxOnTop";
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion

		// External interface methods:
		public void ShowForm(IWin32Window owner)
		{
			base.Show(owner);
		}

		// Internal message handlers:
		private void SpeechMappingOnTop_HelpRequested(
			object sender, // Source of the event
			HelpEventArgs hlpevent) // Event data
		{
			// Passes this form's ToString together with the help properties and the event data.
			BriteMex.Utility.HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
		}

		private void fftLegendBox_SizeChanged(object sender, EventArgs e)
		{
			ResizeFftLegendBox();
		}

		// Properties:
		[Category("Misc"),
   		Description("Get or set the Help Namespace of this component.")]
		public string HelpNamespace
		{
			get { return helpNamespace; }
			set { helpNamespace = value; }
		}

		[Category("Misc"),
		Description("Get or set the Help Keyword of this component.")]
		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		// Private data:
		private string helpNamespace;
		/// <summary>
		/// Both help fields stay null until they are set through their properties.
		/// </summary>
		private string helpKeyword;
	}
}
