/*
 * Abstract base for drawable graph shapes: each subclass implements drawing through GDI+ and
 * Direct2D plus screen-space hit-testing, while the base supplies an Invalidated change
 * notification, a free-form Tag, and a Volatile flag.
 */
namespace BriteMex.BaseGraph
{
	using System;
	using System.Drawing;
	using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
	using System.Windows.Forms;

	public abstract class Shape
	{
		private bool _volatile;
		private object tag;

		#region Abstract methods -------------------------

		public abstract void Draw(System.Windows.Forms.PaintEventArgs pe, ITransformer transformer);

		public abstract void Draw(BitmapRenderTarget renderTarget, ITransformer transformer);

		public abstract bool IsNearby(System.Drawing.Point screenPoint, ITransformer transformer);

		#endregion

		/// <summary>
		/// Clips the Graphics to the transformer's screen bounds, wraps it in PaintEventArgs for
		/// the given rectangle, and routes it through the GDI+ Draw overload.
		/// </summary>
		private void GDIFallBackDrawImplementation(System.Drawing.Graphics g, Rectangle rect, ITransformer transformer)
		{
			g.Clip = new Region(transformer.ScreenBounds);
			var EA = new PaintEventArgs(g, rect);
			Draw(EA, transformer);
		}

		#region Public event methods ----------------------

		public event EventHandler Invalidated;
		protected virtual void OnInvalidate()
		{
			// The null check avoids invoking an event that has no subscribers.
			if (Invalidated != null)
			{
				Invalidated(this, EventArgs.Empty);
			}
		}

		public void Invalidate()
		{
			OnInvalidate();
		}

		/// <summary>
		/// Empty hook that subclasses can override; the base does nothing.
		/// </summary>
		public virtual void SurfaceRestored()
		{
		}
		#endregion

		public bool Volatile
		{
			get
			{
				return this._volatile;
			}

			set
			{
				this._volatile = value;
			}
		}

		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		/// <summary>
		/// Returns the Tag's text, or an empty string when no Tag is set.
		/// </summary>
		public override string ToString()
		{
			if (this.Tag == null)
			{
				return string.Empty;
			}

			return this.Tag.ToString();
		}

		/// <summary>
		/// Chooses the Draw overload from the runtime type of drawObject; any object that is
		/// neither PaintEventArgs nor BitmapRenderTarget is silently ignored.
		/// </summary>
		internal void GenericDraw<T>(object drawObject, ITransformer transformer)
		{
			var PaintEventArgs = drawObject as PaintEventArgs;
			var PaintEventArgs2X = drawObject as BitmapRenderTarget;

			if (PaintEventArgs != null)
			{
				this.Draw(PaintEventArgs, transformer);
			}
			else if (PaintEventArgs2X != null)
			{
				this.Draw(PaintEventArgs2X, transformer);
			}
		}
	}
}
