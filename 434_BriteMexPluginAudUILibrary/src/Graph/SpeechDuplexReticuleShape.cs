/*
 * Scatter shape that shows its first data series as a crosshair on the canvas. Render adds the
 * element when that series is visible and has points, and removes it otherwise. It redraws the
 * cross only on the first visible render or when the curve area size or the stroke brush has
 * changed. On every visible render it moves the cross to the current point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{


	public class SpeechDuplexReticuleShape : WpfXYScatterShape
	{
		SpeechDuplexReticuleElement crossHairElement;

		Rect layoutRect;
		Brush currBrush;
		/// <summary>
		/// Stays true until the first render with a visible, non-empty series, so until then a new
		/// element is built on each call.
		/// </summary>
		bool firstTime = true;
		public SpeechDuplexReticuleShape(WpfXYTransformer transformer)
			: base(transformer)
		{
			this.transformer = transformer;
		}

		public override void Render(Canvas canvas)
		{

			var first = this.GraphDataSeries.Count > 0;
			if (first)
			{
				if (firstTime)
				{
					crossHairElement = new SpeechDuplexReticuleElement(GraphDataSeries[0].Stroke, GraphDataSeries[0].StrokeDashArray, GraphDataSeries[0].StrokeThickness);
				}
				if (GraphDataSeries[0].Visible && GraphDataSeries[0].Points.Count > 0)
				{
					if (!canvas.Children.Contains(crossHairElement))
					{
						canvas.Children.Add(crossHairElement);
					}
					// Redrawing is skipped when only the point moved; MoveCross below just shifts
					// the existing cross.
					if (firstTime || layoutRect.Width != transformer.CurveRect.Width || layoutRect.Height != transformer.CurveRect.Height || currBrush != GraphDataSeries[0].Stroke)
					{
	
						crossHairElement.DrawCross(GraphDataSeries[0], transformer);
						layoutRect = transformer.CurveRect;
						currBrush = GraphDataSeries[0].Stroke;
					}
					crossHairElement.MoveCross(GraphDataSeries[0], transformer);
					firstTime = false;
				}
				else
				{
					canvas.Children.Remove(crossHairElement);
				}
			}
		}

		
	}

}
