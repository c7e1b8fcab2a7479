/*
 * Paints a white panel that, while Selected is true, shows a five-pixel shadow fading along its
 * bottom and right edges. Changing Selected does not repaint. With the Opaque style no background
 * is erased, so OnPaint fills every pixel itself.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI {
	class AudiogramSelectShadow : Control {
		bool selected;
		private const Int32 shadowWidth = 5;

		public AudiogramSelectShadow()
			: base() {
			SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.Selectable, false);
			UpdateStyles();
		}

		public bool Selected {
			get { return selected; }
			set {
				selected = value;
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			SolidBrush b = new SolidBrush(Color.White);
			e.Graphics.FillRectangle(b, ClientRectangle);
			if (selected) {
				DrawShadow(e.Graphics, ClientRectangle);
			}
			base.OnPaint(e);
		}

		internal void DrawShadow(Graphics graphics, Rectangle rect) {
			Color c1, c2;
			float rStep, gStep, bStep;

			c1 = SystemColors.ControlDark;
			c2 = BackColor;
			rStep = (float)(c2.R - c1.R) / shadowWidth;
			gStep = (float)(c2.G - c1.G) / shadowWidth;
			bStep = (float)(c2.B - c1.B) / shadowWidth;
			for (int i = 0; i < shadowWidth; i++) {
				// Line i lies i pixels further out and moves i fifths from ControlDark toward
				// BackColor, so the outermost line is still a fifth away.
				Pen pen = new Pen(Color.FromArgb(c1.A, c1.R + (int)(rStep * i), c1.G + (int)(gStep * i), c1.B + (int)(bStep * i)), 1);

				//bottom
				graphics.DrawLine(pen, rect.Left + shadowWidth - i, rect.Bottom - shadowWidth - 1 + i, rect.Right - shadowWidth + i, rect.Bottom - shadowWidth - 1 + i);
				//right
				graphics.DrawLine(pen, rect.Right - shadowWidth - 1 + i, rect.Top + shadowWidth - i, rect.Right - shadowWidth - 1 + i, rect.Bottom - shadowWidth - 1 + i);
			}
		}
	}
}
