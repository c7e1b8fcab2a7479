/*
 * Converts between data coordinates and canvas pixels inside CurveRect, with optional reversal of
 * either axis, and supports zooming and panning of the visible range. Bounds given to the
 * constructor or the public setters are kept as the outer, unzoomed limits. Zoom and Pan move only
 * the visible bounds, share one zoom factor for both axes, and finish with LimitRange pulling the
 * view back inside the outer limits. CurveRect must have a size and each range must be non-empty
 * before conversions, since the scales divide by them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.WpfGraph
{
	/// <summary>
	/// 実数範囲から、GrapicsPanel範囲への写像Transformer。
	/// </summary>
	public class WpfXYTransformer : IWpfTransformer, IZoomable
	{
		/// <summary>
		/// X軸の物理長 / xの挙量
		/// </summary>
		public double XScale { get { return CurveRect.Width / (xMax - xMin); } }
		/// <summary>
		/// Y軸の物理長 / Yの挙量
		/// </summary>
		public double YScale { get { return CurveRect.Height / (yMax - yMin); } }
		/// <summary>
		/// The Unzoomed fields keep the outer limits; xMin and its peers hold the visible range
		/// that Zoom and Pan move.
		/// </summary>
		double xMinUnzoomed, xMin;
		public virtual double XMin
		{
			get { return xMin; }
			set
			{
				// Setting a bound resets the zoom factor to 1 and makes the value both the limit
				// and the visible bound; the other bounds keep any zoomed value.
				axisZoom = 1;
				xMinUnzoomed = value;
				SetXmin(value);
			}
		}
		private void SetXmin(double value)
		{
			xMin = value;
		}
		double xMaxUnzoomed, xMax;
		public virtual double XMax
		{
			get { return xMax; }
			set
			{
				axisZoom = 1;
				xMaxUnzoomed = value;
				SetXmax(value);
			}
		}
		private void SetXmax(double value)
		{
			xMax = value;
		}
		double yMinUnzoomed, yMin;
		public double YMin
		{
			get { return yMin; }
			set
			{
				axisZoom = 1;
				yMinUnzoomed = yMin = value;
			}
		}
		double yMaxUnzoomed, yMax;
		public double YMax
		{
			get { return yMax; }
			set
			{
				axisZoom = 1;
				yMaxUnzoomed = yMax = value;
			}
		}
		System.Windows.Rect curveRect;
		public Rect CurveRect
		{
			get { return curveRect; }
			set { curveRect = value; }
		}
		/// <summary>
		/// Square root of the last zoomFactor passed to Zoom; 1 means the full range is shown.
		/// </summary>
		double axisZoom = 1;
		// constructor
		public WpfXYTransformer(double xMin, double xMax, double yMin, double yMax)
		{
			xMinUnzoomed = xMin;
			SetXmin(xMin);
			xMaxUnzoomed = xMax;
			SetXmax(xMax);
			yMinUnzoomed = this.yMin = yMin;
			yMaxUnzoomed = this.yMax = yMax;
			axisZoom = 1;
			XInverse = false;
			YInverse = false;
		}
		/// <summary>
		/// Expects xMin, xMax, yMin, yMax in that order; a list with fewer than four items throws.
		/// </summary>
		public static WpfXYTransformer CreateFrom(List<double> paramList)
		{
			return new WpfXYTransformer(paramList[0], paramList[1], paramList[2], paramList[3]);
		}
		// -------------------------------------------------------------
		public bool XInverse
		{
			get;
			set;
		}
		public bool YInverse
		{
			get;
			set;
		}
		/// <summary>
		/// Linear map of the visible X range onto CurveRect. For example, xMin 0, xMax 10, Left 50
		/// and width 200 give 20 px per unit, so 2.5 maps to 100, or to 200 from Right 250 when
		/// inverted. Infinities map to the double extremes, swapped when inverted.
		/// </summary>
		public virtual double P1_2Canvas(double x)
		{
			if (XInverse)
			{
				if (double.IsNegativeInfinity(x))
				{
					return double.MaxValue;
				}
				else if (double.IsPositiveInfinity(x))
				{
					return double.MinValue;
				}
				else
				{
					return (x - xMin) * (-XScale) + CurveRect.Right;
				}
			}
			else
			{
				if (double.IsNegativeInfinity(x))
				{
					return double.MinValue;
				}
				else if (double.IsPositiveInfinity(x))
				{
					return double.MaxValue;
				}
				else
				{
					return (x - xMin) * XScale + CurveRect.Left;
				}
			}
		}
		/// <summary>
		/// Without YInverse, yMin sits on CurveRect.Bottom and larger values go up; with it, yMin
		/// sits on Top.
		/// </summary>
		public virtual double P2_2Canvas(double y)
		{
			if (YInverse)
			{
				if (double.IsNegativeInfinity(y))
				{
					return double.MaxValue;
				}
				else if (double.IsPositiveInfinity(y))
				{
					return double.MinValue;
				}
				else
				{
					return (y - yMin) * YScale + CurveRect.Top;
				}
			}
			else
			{
				if (double.IsNegativeInfinity(y))
				{
					return double.MinValue;
				}
				else if (double.IsPositiveInfinity(y))
				{
					return double.MaxValue;
				}
				else
				{
					return (y - yMin) * (-YScale) + CurveRect.Bottom;
				}
			}
		}
		/// <summary>
		/// 物理単位上のPointをCanvas上のPointに変換する。
		/// </summary>
		public virtual System.Windows.Point Data2Canvas(SymbolPoint datapoint)
		{
			double cx = P1_2Canvas(datapoint.X);
			double cy = P2_2Canvas(datapoint.Y);
			return new Point(cx, cy);
		}
		// -------------------------------------------------------------
		public virtual System.Windows.Point Data2Canvas(System.Windows.Point datapoint)
		{
			double cx = P1_2Canvas(datapoint.X);
			double cy = P2_2Canvas(datapoint.Y);
			return new Point(cx, cy);
		}
		public virtual double Canvas2_P1(double cx)
		{
			if (XInverse)
			{
				return (cx - CurveRect.Right) / -(XScale) + xMin;
			}
			else
			{
				return (cx - CurveRect.Left) / XScale + xMin;
			}
		}
		public virtual double Canvas2_P2(double cy)
		{
			if (YInverse)
			{
				return (cy - CurveRect.Top) / YScale + yMin;
			}
			else
			{
				return (cy - CurveRect.Bottom) / -(YScale) + yMin;
			}
		}
		/// <summary>
		/// Canvas上のPointを物理単位上の座標に変換する。
		/// </summary>
		public virtual System.Windows.Point Canvas2Data(Point datapoint)
		{
			var x = Canvas2_P1(datapoint.X);
			var y = Canvas2_P2(datapoint.Y);
			return new Point(x, y);
		}

		/// <summary>
		/// zoomFactor is absolute, not relative: the visible span becomes the outer span divided by
		/// its square root. The offsets scale the cursor's distance from the anchoring bound, so
		/// the value under the cursor keeps its place. For example, range 0–100 over 200 px, cursor
		/// at 50 and factor 4 from no zoom give 12.5–62.5, with the cursor still a quarter across.
		/// </summary>
		public void Zoom(double zoomFactor, Point cursorPosition)
		{
			double sqrtZoomFactor = Math.Sqrt(zoomFactor);
			if (XInverse)
			{
				double newXmax = (cursorPosition.X - CurveRect.Left) / -XScale + xMax;
				double deltaX = (newXmax - xMax) * axisZoom / sqrtZoomFactor;
				SetXmax(newXmax - deltaX);
				SetXmin(xMax - (xMaxUnzoomed - xMinUnzoomed) / sqrtZoomFactor);
			}
			else
			{
				double xCenter = (cursorPosition.X - CurveRect.Left) / XScale + xMin;
				double deltaX = (xCenter - xMin) * axisZoom / sqrtZoomFactor;
				SetXmin(xCenter - deltaX);
				SetXmax(xMin + (xMaxUnzoomed - xMinUnzoomed) / sqrtZoomFactor);
			}
			if (YInverse)
			{
				double yNewMin = yMin - (cursorPosition.Y - CurveRect.Top) / -YScale;
				double deltaY = (yNewMin - yMin) * axisZoom / sqrtZoomFactor;
				yMin = yNewMin - deltaY;
				yMax = yMin + (yMaxUnzoomed - yMinUnzoomed) / sqrtZoomFactor;
			}
			else
			{
				double yNewMax = yMax - (cursorPosition.Y - CurveRect.Top) / YScale;
				double deltaY = (yNewMax - yMax) * axisZoom / sqrtZoomFactor;
				yMax = yNewMax - deltaY;
				yMin = yMax - (yMaxUnzoomed - yMinUnzoomed) / sqrtZoomFactor;
			}
			// Stored last, because the offsets above need the previous factor.
			axisZoom = sqrtZoomFactor;
			LimitRange();
		}
		public double ZoomX
		{
			get { return axisZoom; }
		}
		public double ZoomY
		{
			get { return axisZoom; }
		}
		public void ResetZoom()
		{
			axisZoom = 1;
			SetXmin(xMinUnzoomed);
			SetXmax(xMaxUnzoomed);
			yMin = yMinUnzoomed;
			yMax = yMaxUnzoomed;
		}

		public Point ZoomedRange
		{
			get
			{
				return
					new Point((xMaxUnzoomed - xMinUnzoomed) / axisZoom,
										(yMaxUnzoomed - yMinUnzoomed) / axisZoom);
			}
		}

		/// <summary>
		/// panLength is in pixels and becomes data units through span per pixel. For example, a
		/// span of 50 over 200 px and a drag of +40 lower xMin by 10, so the content follows the
		/// drag.
		/// </summary>
		public void Pan(Point panLength)
		{
			int xInv = XInverse ? -1 : 1;
			SetXmin(xMin - panLength.X * ZoomedRange.X * xInv / CurveRect.Width);
			SetXmax(xMin + ZoomedRange.X);
			int yInv = YInverse ? 1 : -1; ;
			yMin = yMin - panLength.Y * ZoomedRange.Y * yInv / CurveRect.Height;
			yMax = yMin + ZoomedRange.Y;
			LimitRange();
		}
		/// <summary>
		/// Shifts the view back inside the outer limits while keeping its span; for example, outer
		/// 0–100 with view −5–45 becomes 0–50. When the span exceeds the outer range, the upper
		/// clamp runs last and decides.
		/// </summary>
		private void LimitRange()
		{
			if (xMin < xMinUnzoomed)
			{
				SetXmin(xMinUnzoomed);
				SetXmax(xMin + ZoomedRange.X);
			}
			if (xMax > xMaxUnzoomed)
			{
				SetXmax(xMaxUnzoomed);
				SetXmin(xMax - ZoomedRange.X);
			}
			if (yMin < yMinUnzoomed)
			{
				yMin = yMinUnzoomed;
				yMax = yMin + ZoomedRange.Y;
			}
			if (yMax > yMaxUnzoomed)
			{
				yMax = yMaxUnzoomed;
				yMin = yMax - ZoomedRange.Y;
			}
		}
	}
}
