/*
 * Draws the frame of an XY chart onto a WPF Canvas: value labels on all four sides, full-length
 * grid lines for major, minor and special ticks, and a border around the plot rectangle. Every
 * pixel position comes from the primary transformer and its CurveRect. The secondary transformer,
 * or the primary one when none is given, maps the top and right labels and sets the range for the
 * minor and special ticks. Render adds the labels first, then the vertical and horizontal lines,
 * then the border. Labels get their final place in SizeChanged handlers, which read the data value
 * kept in Tag, because a label's size is known only after layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using BriteMex.Utility;

namespace BriteMex.WpfGraph
{
	public class WpfXYAxisShape : WpfShape
	{
		/// <summary>
		/// Maps data to canvas for every line, for the border and for the bottom and left labels.
		/// Its CurveRect fixes the plot rectangle, so CurveRect must be set before Render.
		/// </summary>
		private readonly WpfXYTransformer primaryTransformer = null;
		/// <summary>
		/// Optional; wherever it is null, the primary transformer stands in.
		/// </summary>
		private readonly WpfXYTransformer secondaryTransformer = null;

		/// <summary>
		/// All tick lists and label dictionaries start empty, so Render can loop over them without
		/// null checks. Brushes start null, and a tick kind with no brush is drawn as lines without
		/// a stroke, which show nothing.
		/// </summary>
		public WpfXYAxisShape(WpfXYTransformer primaryTransformer, WpfXYTransformer secondaryTransformer = null)
		{
			this.primaryTransformer = primaryTransformer;
			this.secondaryTransformer = secondaryTransformer;
			XTickValues = new List<double>();
			XMinorTickValues = new List<double>();
			XAxisPrimValues = new Dictionary<double, object>();
			XAxisSecondaryValues = new Dictionary<double, object>();
			XSpecialTickValues = new List<double>();
			YTickValues = new List<double>();
			YMinorTickValues = new List<double>();
			YSpecialTickValues = new List<double>();
			YAxisPrimValues = new Dictionary<double, object>();
			YAxisSecondaryValues = new Dictionary<double, object>();
		}

		/// <summary>
		/// XY座標、微細線、補助線すべて同一ブラシで、同一線幅を持ったシェイプを取得する。
		/// </summary>
		/// <param name="tickStrokeBrush">線のブラシ</param>
		/// <param name="xTicks">XY座標と同じにする、X座標</param>
		/// <param name="xMinorTicks">短い目盛りにする、補助線のX座標</param>
		/// <param name="yTicks">XY座標と同じにする、Y座標</param>
		/// <param name="yMinorTicks">短い目盛りにする、補助線のY座標</param>
		public static WpfXYAxisShape GetShapeForFixedAspectRatio(
			WpfXYTransformer primaryTransformerParam,
			WpfXYTransformer secondaryTransformerParam,
			Brush tickStrokeBrush,
			List<double> xTicks,
			IEnumerable<double> xMinorTicks,
			IEnumerable<double> yTicks,
			IEnumerable<double> yMinorTicks)
		{
			// The tick sequences are copied, so later changes to the caller's lists do not reach
			// the shape. The label dictionaries stay empty, so no labels are drawn. Minor ticks
			// use a dash array of 1.00001 on and 1.00001 off, which WPF counts in multiples of the
			// stroke thickness. The special tick lists stay empty even though a Y special stroke
			// is set.
			return new WpfXYAxisShape(primaryTransformerParam, secondaryTransformerParam)
			{
				XAxisPrimValues = new Dictionary<double, object>(),
				XTickValues = new List<double>(xTicks),
				XMinorTickValues = new List<double>(xMinorTicks),

				YAxisPrimValues = new Dictionary<double, object>(),
				YTickValues = new List<double>(yTicks),
				YMinorTickValues = new List<double>(yMinorTicks),

				XTickStroke = tickStrokeBrush,
				XTickStrokeThickness = 1,

				XMinorTickStroke = tickStrokeBrush,
				XMinorTickStrokeThickness = 1,
				XMinorTickStrokeDashArray = new DoubleCollection() { 1.00001, 1.00001 },

				YTickStroke = tickStrokeBrush,
				YTickStrokeThickness = 1,

				YMinorTickStroke = tickStrokeBrush,
				YMinorTickStrokeThickness = 1,
				YMinorTickStrokeDashArray = new DoubleCollection() { 1.00001, 1.00001 },

				YSpecialTickStroke = tickStrokeBrush,
				YSpecialTickStrokeThickness = 1,

				BorderStroke = Brushes.DarkGray,
				BorderThickness = new Thickness(1),
			};
		}

		public Brush BorderStroke
		{
			get;
			set;
		}
		public Thickness BorderThickness
		{
			get;
			set;
		}
		int xFontSize = 11;
		public int XFontSize
		{
			get { return xFontSize; }
			set { xFontSize = value; }
		}
		int yFontSize = 11;
		public int YFontSize
		{
			get { return yFontSize; }
			set { yFontSize = value; }
		}
		/// <summary>
		/// Keys are X data values. A null value shows the key through ToString; any other value is
		/// copied by CloneObject on each Render, and the copy becomes the label content. Only keys
		/// strictly between XMin and XMax of the mapping transformer get a label.
		/// </summary>
		public Dictionary<double, Object> XAxisPrimValues
		{
			get;
			set;
		}
		public Dictionary<double, Object> YAxisPrimValues
		{
			get;
			set;
		}
		public Dictionary<double, Object> XAxisSecondaryValues
		{
			get;
			set;
		}
		public Dictionary<double, Object> YAxisSecondaryValues
		{
			get;
			set;
		}
		public List<double> XTickValues
		{
			get;
			set;
		}
		public List<double> YTickValues
		{
			get;
			set;
		}
		public Brush XTickStroke
		{
			get;
			set;
		}
		public Brush YTickStroke
		{
			get;
			set;
		}
		public double XTickStrokeThickness
		{
			get;
			set;
		}
		public double YTickStrokeThickness
		{
			get;
			set;
		}
		public System.Windows.Media.DoubleCollection XTickStrokeDashArray
		{
			get;
			set;
		}
		public System.Windows.Media.DoubleCollection YTickStrokeDashArray
		{
			get;
			set;
		}
		/// <summary>
		/// Minor positions are range-checked against the secondary transformer but drawn with the
		/// primary one.
		/// </summary>
		public List<double> XMinorTickValues
		{
			get;
			set;
		}
		public List<double> YMinorTickValues
		{
			get;
			set;
		}
		public Brush XMinorTickStroke
		{
			get;
			set;
		}
		public Brush YMinorTickStroke
		{
			get;
			set;
		}
		public double XMinorTickStrokeThickness
		{
			get;
			set;
		}
		public double YMinorTickStrokeThickness
		{
			get;
			set;
		}
		public System.Windows.Media.DoubleCollection XMinorTickStrokeDashArray
		{
			get;
			set;
		}
		public System.Windows.Media.DoubleCollection YMinorTickStrokeDashArray
		{
			get;
			set;
		}
		/// <summary>
		/// Like the minor ticks, these are checked against the secondary range and placed with the
		/// primary mapping; their stroke stays null unless it is set.
		/// </summary>
		public List<double> XSpecialTickValues
		{
			get;
			set;
		}
		public List<double> YSpecialTickValues
		{
			get;
			set;
		}
		public Brush XSpecialTickStroke
		{
			get;
			set;
		}
		public Brush YSpecialTickStroke
		{
			get;
			set;
		}
		public double XSpecialTickStrokeThickness
		{
			get;
			set;
		}
		public double YSpecialTickStrokeThickness
		{
			get;
			set;
		}
		public System.Windows.Media.DoubleCollection XSpecialTickStrokeDashArray
		{
			get;
			set;
		}
		public System.Windows.Media.DoubleCollection YSpecialTickStrokeDashArray
		{
			get;
			set;
		}
		/// <summary>
		/// Canvas X of the major and minor ticks together, with duplicates removed by Union and
		/// sorted ascending. For example, major 0 and 10 plus minor 5 and 10, at 20 px per unit
		/// from Left 50, give 50, 150, 250. No range filter is applied here.
		/// </summary>
		internal List<double> XtickCoordinates
		{
			get
			{
				var xCoordinates = XTickValues.Select(d => primaryTransformer.P1_2Canvas(d));
				var minorXCoordinates = XMinorTickValues.Select(d => primaryTransformer.P1_2Canvas(d));
				return xCoordinates.Union(minorXCoordinates).OrderBy(d => d).ToList();
			}
		}
		/// <summary>
		/// Same as above for Y through P2_2Canvas, sorted by canvas Y, so the top-most position
		/// comes first.
		/// </summary>
		internal List<double> YtickCoordinates
		{
			get
			{
				var yCoordinates = YTickValues.Select(d => primaryTransformer.P2_2Canvas(d));
				var minorYCoordinates = YMinorTickValues.Select(d => primaryTransformer.P2_2Canvas(d));
				return yCoordinates.Union(minorYCoordinates).OrderBy(d => d).ToList();
			}
		}

		/// <summary>
		/// Each call appends a new set of children and removes none. When ZIndex values are equal,
		/// the Canvas draws later children over earlier ones, so the border lies above the grid
		/// lines and the lines lie above the labels.
		/// </summary>
		public override void Render(Canvas canvas)
		{
			RenderXAxis(canvas);
			RenderYAxis(canvas);
			RenderVerticalTickMarks(canvas);
			RenderHorizontalTickMarks(canvas);
			RenderBorder(canvas);
		}

		/// <summary>
		/// Widens the Border by its thickness on every side so that its inner edge falls on
		/// CurveRect. For example, CurveRect (50, 20, 300×200) with thickness 1 gives Left 49, Top
		/// 19 and size 302×202.
		/// </summary>
		private void RenderBorder(Canvas canvas)
		{
			Border border = new Border();
			border.SetValue(Canvas.LeftProperty, primaryTransformer.CurveRect.X - BorderThickness.Left);
			border.SetValue(Canvas.TopProperty, primaryTransformer.CurveRect.Y - BorderThickness.Top);
			border.Width = primaryTransformer.CurveRect.Width + BorderThickness.Left + BorderThickness.Right;
			border.Height = primaryTransformer.CurveRect.Height + BorderThickness.Top + BorderThickness.Bottom;
			border.BorderBrush = this.BorderStroke;
			border.BorderThickness = BorderThickness;
			border.Name = "graphOutline";
			canvas.Children.Add(border);
		}


		private void RenderXAxis(Canvas canvas)
		{
			WpfXYTransformer second = secondaryTransformer != null ? secondaryTransformer : primaryTransformer;

			// Bottom axis labels
			if (XAxisPrimValues != null)
			{
				foreach (double x in XAxisPrimValues.Keys)
				{
					// The interval is open, so a label exactly at XMin or XMax is never drawn.
					if (x < primaryTransformer.XMax && x > primaryTransformer.XMin)
					{
						System.Windows.Controls.Label label = new System.Windows.Controls.Label();
						label.Content = XAxisPrimValues[x] == null ? x.ToString() : CloneObject(XAxisPrimValues[x]);
						label.Name = "Vertical_" + NumberUtil.ToStringWithoutDash(x); // Unique名
						label.FontSize = XFontSize;
						label.Tag = x; // 男気解決.値をぶら下げる

						// The handler re-centres the label each time its size changes, which first
						// happens after layout.
						label.SizeChanged += Bottomlabel_SizeChanged;

						canvas.Children.Add(label);

						double canvasX = primaryTransformer.P1_2Canvas(x);
						// Before layout, ActualWidth is normally 0, so the label starts with its
						// left edge at the tick until Bottomlabel_SizeChanged centres it.
						if (label.ActualWidth > 0)
						{
							canvasX -= label.ActualWidth / 2;
						}
						label.SetValue(Canvas.LeftProperty, canvasX);
						// Placed just below the bottom border line; the SizeChanged handler later
						// uses CurveRect.Bottom alone.
						label.SetValue(Canvas.TopProperty, primaryTransformer.CurveRect.Bottom + BorderThickness.Bottom);
					}
				}
			}
			// Top axis labels (just values)
			if (XAxisSecondaryValues != null)
			{
				foreach (double x in XAxisSecondaryValues.Keys)
				{
					// Both the range check and the X position use the secondary mapping, while the
					// vertical offset still comes from the primary CurveRect.
					if (x < second.XMax && x > second.XMin)
					{
						System.Windows.Controls.Label label = new System.Windows.Controls.Label();
						label.Content = XAxisSecondaryValues[x] == null ? x.ToString() : CloneObject(XAxisSecondaryValues[x]);
						label.Name = "Vertical_" + NumberUtil.ToStringWithoutDash(x);  // Unique名
						label.FontSize = XFontSize;
						label.Tag = x; // 男気解決.値をぶら下げる
						label.SizeChanged += TopLabel_SizeChanged;

						canvas.Children.Add(label);

						double canvasX = second.P1_2Canvas(x);
						if (label.ActualWidth > 0)
						{
							canvasX -= label.ActualWidth / 2;
						}
						label.SetValue(Canvas.LeftProperty, canvasX);

						// While ActualHeight is still 0, the label sits at the border's top;
						// TopLabel_SizeChanged lifts it by its height after layout.
						double canvasY = primaryTransformer.CurveRect.Top - label.ActualHeight - BorderThickness.Top;
						label.SetValue(Canvas.TopProperty, canvasY);
					}
				}
			}
		}

		private void RenderYAxis(Canvas canvas)
		{
			WpfXYTransformer second = secondaryTransformer != null ? secondaryTransformer : primaryTransformer;

			// Left axis labels
			if (YAxisPrimValues != null)
			{
				foreach (double y in YAxisPrimValues.Keys)
				{
					// No Canvas position is set here; LeftLabel_SizeChanged places the label once
					// its size is known.
					if (y < primaryTransformer.YMax && y > primaryTransformer.YMin)
					{
						System.Windows.Controls.Label yLabel = new System.Windows.Controls.Label();
						yLabel.Content = YAxisPrimValues[y] == null ? y.ToString() : CloneObject(YAxisPrimValues[y]);
						yLabel.Name = "Horizontal_" + NumberUtil.ToStringWithoutDash(y);  // Unique名
						yLabel.FontSize = YFontSize;
						yLabel.Tag = y; // 男気解決.値をぶら下げる
						yLabel.SizeChanged += LeftLabel_SizeChanged;
						canvas.Children.Add(yLabel);
					}
				}
			}
			// Right axis labels (just values)
			if (YAxisSecondaryValues != null)
			{
				foreach (double y in YAxisSecondaryValues.Keys)
				{
					// Range-checked on the secondary mapping; RightLabel_SizeChanged does the
					// placement.
					if (y < second.YMax && y > second.YMin)
					{
						System.Windows.Controls.Label yLabel = new System.Windows.Controls.Label();
						yLabel.Content = YAxisSecondaryValues[y] == null ? y.ToString() : CloneObject(YAxisSecondaryValues[y]);
						yLabel.Name = "Horizontal_" + NumberUtil.ToStringWithoutDash(y);  // Unique名
						yLabel.FontSize = YFontSize;
						yLabel.Tag = y; // 男気解決.値をぶら下げる
						yLabel.SizeChanged += RightLabel_SizeChanged;
						canvas.Children.Add(yLabel);
					}
				}
			}
		}

		private void RenderVerticalTickMarks(Canvas canvas)
		{
			foreach (double x in XTickValues)
			{
				if (x < primaryTransformer.XMax && x > primaryTransformer.XMin)
				{
					Line axisMarkingLine = GetVerticalLine(x, XTickStroke, XTickStrokeThickness, XTickStrokeDashArray);
					canvas.Children.Add(axisMarkingLine);
				}
			}
			// Minor and special lines are filtered by this range, yet GetVerticalLine maps them
			// with the primary transformer.
			WpfXYTransformer second = secondaryTransformer != null ? secondaryTransformer : primaryTransformer;
			foreach (double x in XMinorTickValues)
			{
				if (x < second.XMax && x > second.XMin)
				{
					Line axisMarkingLine = GetVerticalLine(x, XMinorTickStroke, XMinorTickStrokeThickness, XMinorTickStrokeDashArray);
					canvas.Children.Add(axisMarkingLine);
				}
			}
			foreach (double x in XSpecialTickValues)
			{
				if (x < second.XMax && x > second.XMin)
				{
					Line axisMarkingLine = GetVerticalLine(x, XSpecialTickStroke, XSpecialTickStrokeThickness, XSpecialTickStrokeDashArray);
					canvas.Children.Add(axisMarkingLine);
				}
			}
		}

		/// <summary>
		/// Builds a line across the full height of CurveRect at the primary canvas X of x. A null
		/// stroke leaves both Stroke and StrokeThickness at their defaults, and a null dash array
		/// leaves the line solid.
		/// </summary>
		private Line GetVerticalLine(double x, Brush stroke, double strokeThickness, DoubleCollection strokeDashArray)
		{
			Line axisMarkingLine = new Line();

			axisMarkingLine.X1 = primaryTransformer.P1_2Canvas(x);
			axisMarkingLine.X2 = axisMarkingLine.X1;

			axisMarkingLine.Y1 = primaryTransformer.CurveRect.Top;
			axisMarkingLine.Y2 = primaryTransformer.CurveRect.Bottom;

			axisMarkingLine.Name = "Vertical_" + NumberUtil.ToStringWithoutDash(x);  // Unique名

			if (stroke != null)
			{
				axisMarkingLine.Stroke = stroke;
			}
			if (stroke != null)
			{
				axisMarkingLine.StrokeThickness = strokeThickness;
			}
			if (strokeDashArray != null)
			{
				axisMarkingLine.StrokeDashArray = strokeDashArray;
			}

			return axisMarkingLine;
		}

		private void RenderHorizontalTickMarks(Canvas canvas)
		{
			foreach (double y in YTickValues)
			{
				if (y < primaryTransformer.YMax && y > primaryTransformer.YMin)
				{
					Line axisMarkingLine = GetHorizontalLine(y, YTickStroke, YTickStrokeThickness, YTickStrokeDashArray);
					canvas.Children.Add(axisMarkingLine);
				}
			}
			WpfXYTransformer second = secondaryTransformer != null ? secondaryTransformer : primaryTransformer;

			foreach (double y in YMinorTickValues)
			{
				if (y < second.YMax && y > second.YMin)
				{
					Line axisMarkingLine = GetHorizontalLine(y, YMinorTickStroke, YMinorTickStrokeThickness, YMinorTickStrokeDashArray);
					canvas.Children.Add(axisMarkingLine);
				}
			}
			foreach (double y in YSpecialTickValues)
			{
				if (y < second.YMax && y > second.YMin)
				{
					Line axisMarkingLine = GetHorizontalLine(y, YSpecialTickStroke, YSpecialTickStrokeThickness, YSpecialTickStrokeDashArray);
					canvas.Children.Add(axisMarkingLine);
				}
			}
		}

		/// <summary>
		/// Builds a line across the full width of CurveRect at the primary canvas Y of y, with the
		/// same null handling as GetVerticalLine.
		/// </summary>
		private Line GetHorizontalLine(double y, Brush stroke, double strokeThickness, DoubleCollection strokeDashArray)
		{
			Line axisMarkingLine = new Line();

			axisMarkingLine.X1 = primaryTransformer.CurveRect.Left;
			axisMarkingLine.X2 = primaryTransformer.CurveRect.Right;

			axisMarkingLine.Y1 = primaryTransformer.P2_2Canvas(y);
			axisMarkingLine.Y2 = axisMarkingLine.Y1;
			axisMarkingLine.Name = "Horizontal_" + NumberUtil.ToStringWithoutDash(y);  // Unique名

			if (stroke != null)
			{
				axisMarkingLine.Stroke = stroke;
			}
			if (stroke != null)
			{
				axisMarkingLine.StrokeThickness = strokeThickness;
			}
			if (strokeDashArray != null)
			{
				axisMarkingLine.StrokeDashArray = strokeDashArray;
			}
			return axisMarkingLine;
		}

		/// <summary>
		/// Centres the label under its tick: a tick at canvas X 200 with a label 40 wide gives Left
		/// 180. Top is CurveRect.Bottom. The cast expects a Label whose Tag holds the double set in
		/// RenderXAxis.
		/// </summary>
		private void Bottomlabel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			var label = (Label)sender;
			var valueX = (double)label.Tag;
			double canvasX = primaryTransformer.P1_2Canvas(valueX);
			if (label.ActualWidth > 0)
			{
				canvasX -= label.ActualWidth / 2;
			}
			Canvas.SetLeft(label, canvasX);
			Canvas.SetTop(label, primaryTransformer.CurveRect.Bottom);
		}
		/// <summary>
		/// Centres the label above the plot, using the secondary mapping when one exists. With
		/// CurveRect.Top 40 and a label 26 high, Top becomes 14.
		/// </summary>
		private void TopLabel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			var label = (Label)sender;
			var valueX = (double)label.Tag; // 男気解決.値をぶら下げる
			double canvasX = secondaryTransformer == null ? primaryTransformer.P1_2Canvas(valueX) : secondaryTransformer.P1_2Canvas(valueX);
			if (label.ActualWidth > 0)
			{
				canvasX -= label.ActualWidth / 2;
			}
			double canvasY = primaryTransformer.CurveRect.Top - label.ActualHeight;
			Canvas.SetLeft(label, canvasX);
			Canvas.SetTop(label, canvasY);
		}
		/// <summary>
		/// Puts the label's right edge on the plot's left edge and centres it vertically. A tick at
		/// canvas Y 120 with a label 26 high gives Top 107.
		/// </summary>
		private void LeftLabel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			var label = (Label)sender;
			var valueY = (double)label.Tag; // 男気解決.値をぶら下げる
			double canvasY = primaryTransformer.P2_2Canvas(valueY);
			if (label.ActualHeight > 0)
			{
				canvasY -= label.ActualHeight / 2;
			}
			Canvas.SetLeft(label, primaryTransformer.CurveRect.Left - label.ActualWidth);
			Canvas.SetTop(label, canvasY);
		}
		/// <summary>
		/// Puts the label's left edge on the plot's right edge and centres it vertically on the
		/// secondary mapping when one exists.
		/// </summary>
		private void RightLabel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			var label = (Label)sender;
			var valueY = (double)label.Tag; // 男気解決.値をぶら下げる
			double canvasY = secondaryTransformer == null ? primaryTransformer.P2_2Canvas(valueY) : secondaryTransformer.P2_2Canvas(valueY);
			if (label.ActualHeight > 0)
			{
				canvasY -= label.ActualHeight / 2;
			}
			Canvas.SetLeft(label, primaryTransformer.CurveRect.Right);
			Canvas.SetTop(label, canvasY);
		}

		/// <summary>
		/// Uses a public Clone method when the type has one; a boxed value type is returned as
		/// is. Otherwise it needs a public
		/// parameterless constructor, which Activator.CreateInstance throws without, and it copies
		/// writable public properties shallowly.
		/// </summary>
		private Object CloneObject(Object o)
		{
			// o is never null here, because both callers show the key's text instead of a null
			// value.
			var t = o.GetType();
			// Type.GetMethod by name finds a public Clone and throws AmbiguousMatchException when
			// there are several overloads. Invoke passes no arguments, so the Clone found must
			// take none. String has such a Clone, and it returns the same instance.
			var m = t.GetMethod("Clone");
			if (m != null)
			{
				return m.Invoke(o, null);
			}
			if (t.IsValueType)
			{
				return o;
			}
			Object clone = Activator.CreateInstance(t);
			var properties = t.GetProperties();
			foreach (var propertyInfo in properties)
			{
				if (propertyInfo.CanWrite)
				{
					var initialValue = propertyInfo.GetValue(o, null);
					propertyInfo.SetValue(clone, initialValue, null);
				}
			}
			return clone;
		}
	}
}
