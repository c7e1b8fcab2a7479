using System;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.SymbolProvider
{
    /// <summary>
    /// Registers the resource dictionary whose templates bind to the properties of this view model.
    /// </summary>
    [RegisterResource("SymbolProvider\\SymbolResource.xaml")]
	public class XamlSymbolViewModel : ViewModelBase
	{
		/// <summary>
		/// The template string for the horizontal wedge in two dimensions.
		/// </summary>
		private const string HorizontalWedge = "M173,176 L282,198 173,220";

		/// <summary>
		/// The template string for the vertical wedge (up and down) in two dimensions.
		/// </summary>
		private const string VerticalWedge = "M310,150 L336,260 362,150";

		/// <summary>
		/// Determines whether the wedge should use a direction conversion.
		/// </summary>
		public bool UseDirectionConversion
		{
			get { return GetValue<bool>("UseDirectionConversion"); }
			private set { SetValue<bool>("UseDirectionConversion", value); }
		}

		/// <summary>
		/// The direction of the wedge (up, down, left, right).
		/// </summary>
		public Direction WedgeDirection
		{
			get { return GetValue<Direction>("WedgeDirection"); }
			private set { SetValue<Direction>("WedgeDirection", value); }
		}

		/// <summary>
		/// The template geometry used by the symbol or null if no geometry is used.
		/// </summary>
		public object Data
		{
			get { return GetValue<object>("Data"); }
			private set { SetValue<object>("Data", value); }
		}

		/// <summary>
		/// The geometry for the circle that should be plotted around the letter or null if no circle should be used. 
		/// </summary>
		public object CircleData
		{
			get { return GetValue<object>("CircleData"); }
			private set { SetValue<object>("CircleData", value); }
		}

		/// <summary>
		/// The thickness of the stroke for the drawing of the symbol.
		/// </summary>
		public double StrokeThickness
		{
			get { return GetValue<double>("StrokeThickness"); }
			private set { SetValue<double>("StrokeThickness", value); }
		}

		/// <summary>
		/// The font size for the letter to be displayed above the symbol.
		/// </summary>
		public double FontSize
		{
			get { return GetValue<double>("FontSize"); }
			private set { SetValue<double>("FontSize", value); }
		}

		/// <summary>
		/// The scale to use when horizontal flipping the symbol.
		/// </summary>
		public double ScaleX
		{
			get { return GetValue<double>("ScaleX"); }
			private set { SetValue<double>("ScaleX", value); }
		}

		/// <summary>
		/// The scale to use when vertical flipping the symbol.
		/// </summary>
		public double ScaleY
		{
			get { return GetValue<double>("ScaleY"); }
			private set { SetValue<double>("ScaleY", value); }
		}

		/// <summary>
		/// The width of the plotted marker.
		/// </summary>
		public double MarkerWidth
		{
			get { return GetValue<double>("MarkerWidth"); }
			private set { SetValue<double>("MarkerWidth", value); }
		}

		/// <summary>
		/// The height of the plotted marker.
		/// </summary>
		public double MarkerHeight
		{
			get { return GetValue<double>("MarkerHeight"); }
			private set { SetValue<double>("MarkerHeight", value); }
		}

		/// <summary>
		/// The letter to be drawn above the symbol or nothing if no letter is specified.
		/// </summary>
		public char Letter
		{
			get { return GetValue<char>("Letter"); }
			private set { SetValue<char>("Letter", value); }
		}

		/// <summary>
		/// The margin used for the drawing of the circle. The margin is only required for circle because it
		/// is drawn around the center of the graph view coordinate.
		/// </summary>
		public Thickness CircleMargin
		{
			get { return GetValue<Thickness>("CircleMargin"); }
			private set { SetValue<Thickness>("CircleMargin", value); }
		}

		public XamlSymbolViewModel(MarkerState markerState, double markerHeight)
		{
			// The scales must be reset before SetMarkerData, because GetWedgeGeometry sets ScaleY
			// to -1 for UP and ScaleX to -1 for RIGHT and never sets them back.
			ScaleX = ScaleY = 1;
			WedgeDirection = markerState.WedgeDirection;
			// Only wedges need the direction-based margin worked out by WedgeDirectionConverter;
			// circles position themselves through CircleMargin.
			UseDirectionConversion = markerState.MarkerType == MarkerType.WEDGE;
			// Size is set before the geometry. Both use the same markerHeight, so the symbol box
			// and the drawn shape stay in step.
			SetSize(markerState.MarkerType, markerState.MarkerSize, WedgeDirection, markerHeight);
			SetMarkerData(markerState, markerHeight);

			// Without a letter, Letter keeps the default char '\0'.
			if (markerState.Letter.HasValue)
			{
				Letter = markerState.Letter.Value;
			}
		}

		/// <summary>
		/// Sets the template data for the specified marker state.
		/// </summary>
		/// <param name="markerState">The marker state for which the template data shall be set.</param>
		/// <param name="markerHeight">The height used for calculations.</param>
		private void SetMarkerData(MarkerState markerState, double markerHeight)
		{
			// Only one of Data and CircleData is set for each marker type. Any other type leaves
			// both null and StrokeThickness unchanged.
			object data = null;
			object circleData = null;

			switch (markerState.MarkerType)
			{
				case MarkerType.WEDGE:
					StrokeThickness = 1.5;
					data = GetWedgeGeometry(markerState, markerHeight);
					break;

				case MarkerType.CIRCLE:
					StrokeThickness = 1.2;
					circleData = GetEllipse(markerState, markerHeight);
					break;
			}

			Data = data;
			CircleData = circleData;
		}

		/// <summary>
		/// Gets the geometry for the wedge that is pointing in the specified direction.
		/// </summary>
		/// <param name="markerState">The marker state to get the geometry for.</param>
		/// <param name="wedgeHeight">The height of the wedge.</param>
		/// <returns>The geometry of the wedge.</returns>
		private object GetWedgeGeometry(MarkerState markerState, double wedgeHeight)
		{
			string geometryData = String.Empty;

			switch (markerState.WedgeDirection)
			{
				// The vertical template has its tip below its base (y 260 against y 150). UP
				// therefore mirrors it vertically, and DOWN uses it as drawn.
				case Direction.UP:
					ScaleY = -1;
					geometryData = VerticalWedge;
					break;

				case Direction.DOWN:
					geometryData = VerticalWedge;
					break;

				// The horizontal template runs from x 173 to its tip at x 282. LEFT uses it as
				// drawn, and RIGHT mirrors it with ScaleX = -1.
				case Direction.LEFT:
					geometryData = HorizontalWedge;
					break;

				case Direction.RIGHT:
					ScaleX = -1;
					geometryData = HorizontalWedge;
					break;
			}

			// An unlisted direction returns an empty path string and leaves both scales at 1.
			return geometryData;
		}

		/// <summary>
		/// Gets the geometry for the circle with the specified settings.
		/// </summary>
		/// <param name="markerState">The marker state to get the circle for.</param>
		/// <param name="markerHeight">The height specified by the marker settings (in case the percentual size is chosen).</param>
		private EllipseGeometry GetEllipse(MarkerState markerState, double markerHeight)
		{
			var radius = GetCircleSize(markerState.MarkerSize, markerHeight);
			// The ellipse is centred at (radius, radius) inside its own box. The negative left and
			// top margin moves that centre back onto the marker point.
			CircleMargin = new Thickness(-radius, -radius, 0, 0);
			return new EllipseGeometry()
			{
				Center = new Point(radius, radius),
				RadiusX = radius,
				RadiusY = radius
			};
		}

		/// <summary>
		/// Sets the size of the symbol.
		/// </summary>
		/// <param name="markerType">The type of the marker.</param>
		/// <param name="circleSize">The size of the marker in case it is a circle.</param>
		/// <param name="wedgeDirection">The direction of the wedge in case it is a wedge.</param>
		/// <param name="markerHeight">The height to use in case the size is based on the percentual height.</param>
		private void SetSize(MarkerType markerType, MarkerSize circleSize, Direction wedgeDirection, double markerHeight)
		{
			switch (markerType)
			{
				case MarkerType.CIRCLE:
					FontSize = 8;
					MarkerHeight = MarkerWidth = GetCircleSize(circleSize, markerHeight);
					break;
				case MarkerType.WEDGE:
					FontSize = 9;
					SetWedgeSize(markerHeight, wedgeDirection);
					break;
			}
		}

		/// <summary>
		/// Sets the size of the wedge.
		/// </summary>
		/// <param name="wedgeHeight">The height of the wedge.</param>
		/// <param name="wedgeDirection">The direction that the wedge points at.</param>
		private void SetWedgeSize(double wedgeHeight, Direction wedgeDirection)
		{
			var height = wedgeHeight;
			// The wedge is 0.7 times as wide as it is tall. For example, a height of 20 gives a
			// width of 14. Horizontal wedges swap the two, giving a width of 20 and a height of
			// 14.
			var width = height * 0.7;

			switch (wedgeDirection)
			{
				case Direction.UP:
				case Direction.DOWN:
					MarkerHeight = height;
					MarkerWidth = width;
					break;

				case Direction.LEFT:
				case Direction.RIGHT:
					MarkerHeight = width;
					MarkerWidth = height;
					break;
			}
		}

		/// <summary>
		/// Gets the size of the circle according to the specified settings.
		/// </summary>
		/// <param name="markerSize">The size of the marker to get the size for (big, middle, small).</param>
		/// <param name="markerHeight">The height setting to use in case the height should be based on a percentual value.</param>
		private double GetCircleSize(MarkerSize markerSize, double markerHeight)
		{
			// An unlisted size leaves the factor at 0, so the circle gets radius 0.
			var percentualSize = 0.0;

			switch (markerSize)
			{
				case MarkerSize.BIG:
					percentualSize = 0.85;
					break;
				case MarkerSize.MIDDLE:
					percentualSize = 0.71;
					break;
				case MarkerSize.SMALL:
					percentualSize = 0.55;
					break;
			}

			// For example, a markerHeight of 40 gives 34 for BIG, 28.4 for MIDDLE and 22 for
			// SMALL. The result is used as the radius in GetEllipse and as MarkerWidth and
			// MarkerHeight in SetSize.
			return percentualSize*markerHeight;
		}
	}

	/// <summary>
	/// Calculates the margin of the wedge marker depending on the wedge direction.
	/// </summary>
	public class WedgeDirectionConverter : System.Windows.Data.IMultiValueConverter
	{
		/// <summary>
		/// Converts the 'ActualWidth', 'ActualHeight' and the current wedge direction
		/// to a wedge marker margin.
		/// </summary>
		/// <param name="values">The array of values that the converter accepts.</param>
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Expects exactly ActualWidth, ActualHeight and the wedge direction, in that order.
			// Any other input gives a zero margin.
			if (values.Length == 3 && values[0] is double && values[1] is double && values[2] is Direction)
			{
				var width = (double)values[0];
				var height = (double)values[1];
				var direction = (Direction)values[2];

				// Before layout the sizes can be NaN, and a Thickness built from NaN would be
				// unusable, so a zero margin is returned instead.
				if (!Double.IsNaN(width) && !Double.IsNaN(height))
				{
					// Each margin puts the marker point in the middle of one edge of the symbol:
					// the top edge for UP, the bottom for DOWN, the right for LEFT and the left
					// for RIGHT. For example, with width 14 and height 20, DOWN gives (-7, -20, 0,
					// 0).
					switch (direction)
					{
						case Direction.UP:
							return new Thickness(-width / 2, 0, 0, 0);

						case Direction.DOWN:
							return new Thickness(-width / 2, -height, 0, 0);

						case Direction.LEFT:
							return new Thickness(-width, -height / 2, 0, 0);

						case Direction.RIGHT:
							return new Thickness(0, -height / 2, 0, 0);
					}
				}
				else
				{
					return new Thickness(0);
				}
			}

			return new Thickness(0);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			// The conversion is one-way. UnsetValue tells the binding that no value flows back.
			return new[] { DependencyProperty.UnsetValue };
		}
	}
}
