/*
 * Places one square element at a data-space point on a graph. ValuePoint and ElementSize are in
 * data units, and ScreenPoint plus the screen width and height are derived from them through the X
 * and Y converters. Until UpdateConverters supplies other converters, NoConverter instances are
 * used. Changing ValuePoint, ElementSize or the converters recomputes the screen values.
 */
namespace IxbeVel.Immittance.UIElements.Shapes
{
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Media;
	using NorsaVel.GraphLibrary;
	using NorsaVel.GraphLibrary.Converters;
	using NorsaVel.WpfMvvm;

	public class UIElementShape : ViewModelBase, IGraphLayer
	{
		protected IGraphViewConverter XConverter { get; set; }
		protected IGraphViewConverter YConverter { get; set; }

		public UIElementShape(string debugString = "No debug string")
		{
			this.DebugString = debugString;
			this.XConverter = new NoConverter();
			this.YConverter = new NoConverter();

			this.ElementSize = 0.01;
			this.ValuePoint = new Point();
			this.FillBrush = Brushes.Black;

			// ValuePoint's setter does no recalculation itself. This handler recomputes
			// ScreenPoint when a PropertyChanged for ValuePoint arrives.
			this.PropertyChanged += this.UIElementShape_PropertyChanged;
		}

		private void UIElementShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ValuePoint")
			{
				this.ResetPoint();
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public Point ValuePoint
		{
			get { return GetValue<Point>(); }
			set { SetValue(value); }
		}

		[SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public Point ScreenPoint
		{
			get { return GetValue<Point>(); }
			private set { SetValue(value); }
		}

		/// <summary>
		///  Sets or gets the element size in value space (not screen space)
		/// </summary>
		public double ElementSize
		{
			get { return GetValue<double>(); }
			// Screen size is computed before position because ResetPoint subtracts half the screen
			// size.
			set { SetValue(value); this.CalcElementScreenSize(); this.ResetPoint(); }
		}

		public double ScreenElementWidth
		{
			get { return GetValue<double>(); }
			set { SetValue(value); }
		}

		public double ScreenElementHeight
		{
			get { return GetValue<double>(); }
			set { SetValue(value); }
		}

		[SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public Brush FillBrush
		{
			get { return GetValue<Brush>(); }
			set { SetValue(value); }
		}

		public bool YAxisUsePercentageConverter { get; set; }

		public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
		{
			this.XConverter = xConverter;
			this.YConverter = yConverter;
			// Same order as ElementSize: size first, then position.
			this.CalcElementScreenSize();
			this.ResetPoint();
		}

		public bool IsVisibleShape
		{
			get
			{
				return true;
			}
		}

		public bool XAxisUsePercentageConverter { get; set; }

		protected virtual void ResetPoint()
		{
			var xp = this.XConverter.ConvertToView(this.ValuePoint.X);
			var yp = this.YConverter.ConvertToView(this.ValuePoint.Y);
			var point = new Point(xp, yp);
			// Shifts by half the size so ScreenPoint is the top-left corner of an element centred
			// on the value point. Example: a view point of (100, 50) with size 10 gives (95, 45).
			point.Offset(-this.ScreenElementWidth / 2.0, -this.ScreenElementHeight / 2.0);
			this.ScreenPoint = point;
		}

		protected virtual void CalcElementScreenSize()
		{
			// The Y scale alone sets both sides. ElementSize and zero are converted to view values
			// and their difference gives the screen extent, with Abs covering a Y axis that grows
			// downward. Example: if 0 maps to 200 and 0.01 maps to 190, the element is 10 pixels
			// square.
			var height = System.Math.Abs(this.YConverter.ConvertToView(this.ElementSize) - this.YConverter.ConvertToView(0.0));
			this.ScreenElementWidth = this.ScreenElementHeight = height;
		}

		public string DebugString { get; private set; }
	}
}
