namespace IxbeVel.Immittance.UIElements.DesignData
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Media;
	using NorsaVel.GraphLibrary.GraphALaCarte.Shapes;
	using NorsaVel.GraphLibrary.Layers.Series;
	using NorsaVel.GraphLibrary.Shape;
	using IxbeVel.Immittance.UIElements.Decay;

	[ExcludeFromCodeCoverage]
	public class DecayGraphDesignDataVM : DecayGraphVM
	{
		Size _size;

		// Points used to specify the decay curve
		private Point[] decayPoints =
			{
				new Point(0.0, 0.0),
				new Point(0.5, -0.02),
				new Point(1.0, -0.075),
				new Point(8.2, -0.05),
				new Point(8.5, -0.035),
				new Point(9.5, -0.010),
				new Point(11.01, -0.001)
			};
		/// <summary>
		/// Fixed seed so the noise, if used, is the same on every design load.
		/// </summary>
		private Random rnd = new Random(0);

		#region Construction
		public DecayGraphDesignDataVM()
			: this(new Size(430, 93))
		{

		}

		public DecayGraphDesignDataVM(Size designSize)
		{
			// Axis values are set before DesignSize so the converters are built for these axis
			// settings.
			this.UpdateYAxis(new DoubleCollection() { 0.15, 0.10, 0.05, 0, -0.05 });

			this.DesignSize = designSize;

			// Generate the points along the decay shape:

			// A linear interpolation is done between the points. This causes a small deviation of the
			// actual decay shape from the calculated one. An extra pair of hard coded points gets the
			// decay shape closer to the original.

			// Clock Pulse Response of the Reference Source
			// time   amplitude
			//           dBmh
			// 0       0.00
			// 0.5    -0.02   
			// 1.0    -0.075  
			// 8.2    -0.05   
			// 8.5    -0.035  
			// 9.5    -0.01   
			// 11.01  -0.001  

			this.FillGraphWithDecayData();

			this.MarkerShapes.Add(new VerticalHalfDeflectionMarkerShape { Value = 7.2 });
			this.AdmittanceUnitString = "ml";
		}

		/// <summary>
		/// Gets or sets the size the design data is to use.
		/// </summary>
		public Size DesignSize
		{
			get { return _size; }
			set
			{
				_size = value; 
				// Setting the size rebuilds the value-to-screen converters, so shapes depend on
				// this being set.
				this.UpdateAxisConverters(_size);
			}
		}

		private void FillGraphWithDecayData()
		{
			var maxXRange = 11.0;
			var stepSizeX = 0.005;
			this.Shapes.Clear();

			var points = new List<ISymbol>();

			var x = 0.0;
			while (x < maxXRange)
			{
				// Samples run from 0 to 11 in steps of 0.005 and are plotted shifted one unit
				// left, so the curve spans -1 to 10 on the X axis.
				points.Add(new ImmittanceShapeSymbol(x - 1.0, this.CalcY(x, this.decayPoints), null));
				x += stepSizeX;
			}

			var lineShape = new LineShape(CurveTypes.Connect);
			lineShape.SetFormatting(Brushes.Black, 1.0);

			lineShape.SetLine(points);
			this.Shapes.Add(lineShape);
		}
		#endregion


		/// <summary>
		/// Cached interpolation segment; CalcY relies on being called with x starting at exactly
		/// 0.0 and rising, as FillGraphWithDecayData does.
		/// </summary>
		private Point pBefore;
		private Point pBelow;
		private int indexBelow;

		private double CalcY(double x, Point[] points)
		{
			// In order to speed up the performance of calculating points, the function uses more recent values already known as starting points
			if (x == 0.0)
			{
				this.pBefore = points[0];
				this.pBelow = points[1];
				this.indexBelow = 1;
			}
			if (x > this.pBelow.X)
			{
				// The post-increment starts the scan at the cached index and advances the cache
				// even if no later point is found; beyond the last point the last segment is
				// extrapolated.
				for (int i = this.indexBelow++; i < points.Length; i++)
				{
					if (i >= 1)
					{
						Point p = points[i];
						if (x < p.X)
						{
							this.pBefore = points[i - 1];
							this.pBelow = p;
							this.indexBelow = i;
							break;
						}
					}
				}
			}
			// Straight-line interpolation: between (1.0, -0.075) and (8.2, -0.05) the slope is
			// 0.025 / 7.2, so x = 4.6 gives -0.0625.
			var a = (this.pBelow.Y - this.pBefore.Y)/(this.pBelow.X - this.pBefore.X);
			var b = this.pBefore.Y;

			return (((x - this.pBefore.X)*a) + b);

		}

		private double AddNoise(double val)
		{
			// This could be used to introduce some noise on the decay graph data input to approximate measured graph with noise.
			// That makes it easier to verify the peck and foot functionality. However, it does make it more difficult to verify
			// the actual decay shape.

			var offset = (this.rnd.NextDouble() - 0.5)/500.0;

			return val + offset;
		}

	}
}
