/*
 * Builds an ETFP graph view model with a fixed pressure trace and four two-point markers, so the
 * graph can be shown without measured data. The constructor adds a blue connected line through
 * twelve points and sets the unit string. It then adds markers whose two points sit on vertical
 * steps of that line. Finally it sets the size, which refreshes the axis converters.
 */
namespace IxbeVel.Immittance.UIElements.DesignData
{
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Media;
	using NorsaVel.GraphLibrary.GraphALaCarte.Shapes;
	using NorsaVel.GraphLibrary.Layers.Series;
	using NorsaVel.GraphLibrary.Shape;
	using IxbeVel.Immittance.UIElements.ETFP;

	[ExcludeFromCodeCoverage]
	public class ETFPGraphDesignDataVM : EtfpGraphVM
	{
		#region Fields
		private Size _designSize;
		#endregion

		public ETFPGraphDesignDataVM()
		{
			this.FillGraphWithData();
			this.PressureUnitString = "daPa";

			// Each marker spans one vertical jump in the trace. This one sits at x=4, from 350
			// down to 225, matching the second and third points.
			var marker = new TwoPointMarkerShape { ValueP1 = new Point(4, 350), ValueP2 = new Point(4, 225), ElementSize = 30.0 };
			this.MarkerShapes.Add(marker);

			marker = new TwoPointMarkerShape { ValueP1 = new Point(6, 225), ValueP2 = new Point(6, 50), ElementSize = 30.0 };
			this.MarkerShapes.Add(marker);

			marker = new TwoPointMarkerShape { ValueP1 = new Point(16, -600), ValueP2 = new Point(16, -150), ElementSize = 30.0 };
			this.MarkerShapes.Add(marker);

			marker = new TwoPointMarkerShape { ValueP1 = new Point(25, -145), ValueP2 = new Point(25, -100), ElementSize = 30.0 };
			this.MarkerShapes.Add(marker);

			// Set after the line and markers are added, so the converter update triggered by the
			// setter comes after they exist.
			this.DesignSize = new Size(510, 240);
		}

		public Size DesignSize
		{
			get { return _designSize; }
			set
			{
				_designSize = value;
				this.UpdateAxisConverters(_designSize);
			}
		}

		private void FillGraphWithData()
		{
			var pressSeries = new LineShape(CurveTypes.Connect);
			pressSeries.SetFormatting(Brushes.Blue, 1.0);

			// The line is added to Shapes before SetLine fills it with points.
			this.Shapes.Add(pressSeries);

			// Consecutive points with the same x value draw vertical steps: at x 4, 6, 16, 25 and
			// 26.
			var points = new List<ISymbol>
				{
					new ImmittanceShapeSymbol(0.0, 0.0, null),
					new ImmittanceShapeSymbol(4.0, 350.0, null),
					new ImmittanceShapeSymbol(4.0, 225.0, null),
					new ImmittanceShapeSymbol(6.0, 225.0, null),
					new ImmittanceShapeSymbol(6.0, 50.0, null),
					new ImmittanceShapeSymbol(12.0, 50.0, null),
					new ImmittanceShapeSymbol(16.0, -600.0, null),
					new ImmittanceShapeSymbol(16.0, -150.0, null),
					new ImmittanceShapeSymbol(25.0, -145.0, null),
					new ImmittanceShapeSymbol(25.0, -100.0, null),
					new ImmittanceShapeSymbol(26.0, -100.0, null),
					new ImmittanceShapeSymbol(26.0, -10.0, null),
				};
			pressSeries.SetLine(points);
		}
	}
}
