using System;
using System.Collections.Generic;
using BriteMex.Plugin;

using NUnit.Framework;

using System.Drawing;
using System.Drawing.Printing;

using BriteMex.Utility;
using System.Windows.Forms;
using System.Xml.XPath;
using System.IO;

namespace BriteMex.Kernel.UI.Reporting.Tests
{
	class GraphMock : Control, IGraph
	{
		public GraphMock()
		{
			this.Text = "GraphMock";
			// The path is resolved under InstalledInfo.BaseDirectory, so the tests depend on the
			// installed files.
			string backImage = Path.Combine( InstalledInfo.BaseDirectory,
											 "Reporting\\Misc\\Company-Logo-1200x331-px.jpg");
			if (File.Exists(backImage))
			{
				this.BackgroundImage = new Bitmap(backImage);
			} else {
				throw new FileNotFoundException("Bitmap file not found", backImage);
			}
			this.BackgroundImageLayout = ImageLayout.Stretch;
			this.Font = new Font("Arial", 11, FontStyle.Regular, GraphicsUnit.Point);
		}

		#region IGraph Members

		/// <summary>
		/// Gets the print view.
		/// </summary>
		/// <value>The print view.</value>
		public Control PrintView {
			get { return this; }
		}

		#endregion

		#region IGraphBase Members

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		public IEnumerable<IAction> Data {
			get {
				// The mock ignores data: the getter always returns null and the setter discards
				// its value.
				return null;
			}
			set {
			}
		}

		#endregion

		#region IViewOptions Members

		/// <summary>
		/// Gets the type of the options.
		/// </summary>
		/// <value>The type of the options.</value>
		public String OptionsType {
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion
		protected override void OnPaint(PaintEventArgs e)
		{
            base.OnPaint(e);
			System.Drawing.Pen myPen = new System.Drawing.Pen(System.Drawing.Color.Blue);
			// Set pen as a DashDot line and draw the bezier curve.
			myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
			// The curve runs from the top-left corner through two control points scaled to the
			// current Width and Height, so it resizes with the control.
			e.Graphics.DrawBezier(myPen,
				new System.Drawing.Point(0,0),
				new System.Drawing.Point(this.Width/2, this.Height),
				new System.Drawing.Point(this.Width, this.Height/2),
				new System.Drawing.Point(this.Right, this.Bottom));
			// Draws at the origin with the current Graphics resolution, which differs between a
			// screen and a printer context.
			e.Graphics.DrawString("DPI: " + e.Graphics.DpiX.ToString(),
								  this.Font, Brushes.Black, new Point());

		}
		#region IViewOptions Members


		public object ViewOptions {
			get {
				throw new Exception("The method or operation is not implemented.");
			}
			set {
				throw new Exception("The method or operation is not implemented.");
			}
		}

		#endregion

		#region IPrintable Members

		/// <summary>
		/// Background first, then the print pass, so the bitmap lies under whatever OnPrint draws.
		/// </summary>
		public void Draw(PaintEventArgs pe) {
			this.OnPaintBackground(pe);
			this.OnPrint(pe);
		}

		#endregion
	}
}
