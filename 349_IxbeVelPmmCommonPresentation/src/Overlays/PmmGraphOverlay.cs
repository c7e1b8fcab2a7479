/*
 * Base class for the PMM overlays: it turns measurement data into curve points and symbol lists
 * into line layers. The ToCurvePoints overloads read output or a view-mode level, input only, or
 * the non-NaN peak of dynamic points, and each returns null for null input. Derived overlays
 * convert these points further and pass symbols to GetStepSeries.
 */
using System.Collections.Generic;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    [RegisterResource("Overlays\\OverlayResources.xaml")]
	public class PmmGraphOverlay
	{
        protected IGraphLayer GetStepSeries(IEnumerable<ISymbol> symbolsList, CurveTypes curveStyle, Brush brush, double lineThickness = 1, double symbolSize = 1)
        {
            if (symbolsList == null) return null;

            LineShape shape = new LineShape(curveStyle);
            shape.SetFormatting(brush, lineThickness, symbolSize, null);
            shape.SetLine(symbolsList);
            return shape;
        }

        /// <summary>
        /// Picks the plotted level for a view mode: raw output for OutputSPL, and output minus
        /// input for both corrected modes. For example, output 95 and input 60 give 35.
        /// </summary>
        protected double GetMeasuredLevel(MeasurementPoint point, ViewModes viewMode)
		{
			switch (viewMode)
			{
				case ViewModes.OutputSPL:
					return point.Output;
				case ViewModes.GainCorrected:
				case ViewModes.OutputCorrected:
					return point.Output - point.Input;
			}

			return point.Frequency;
		}

		protected IEnumerable<CurvePoint> ToCurvePoints(IEnumerable<MeasurementPoint> points, bool needViewModeConversion, ViewModes viewMode = ViewModes.OutputSPL)
		{
			if (points == null)
			{
				return null;
			}

			List<CurvePoint> curvePoints = new List<CurvePoint>();
			foreach (MeasurementPoint point in points)
			{
				// Output is the default y. The view-mode choice replaces it only when
				// needViewModeConversion is set, so otherwise the viewMode argument has no effect.
				double y = point.Output;
				if (needViewModeConversion)
				{
					y = GetMeasuredLevel(point, viewMode);
				}
				curvePoints.Add(new CurvePoint(point.Frequency, y));
			}
			return curvePoints;
		}
        protected IEnumerable<CurvePoint> ToCurvePoints(IEnumerable<MeasurementPoint> points)
        {
            if (points == null)
            {
                return null;
            }

            List<CurvePoint> curvePoints = new List<CurvePoint>();
            foreach (MeasurementPoint point in points)
            {
                // This overload plots Input rather than Output against frequency.
                curvePoints.Add(new CurvePoint(point.Frequency, point.Input));
            }
            return curvePoints;
        }
        protected IEnumerable<CurvePoint> ToCurvePoints(IEnumerable<DynamicCurvePoint> points)
		{
			if (points == null)
			{
				return null;
			}

			List<CurvePoint> curvePoints = new List<CurvePoint>();
			
			foreach (DynamicCurvePoint point in points)
			{
				// Points with a NaN peak are skipped, and the frequency is not checked.
				if (!double.IsNaN(point.Peak))
				{
					curvePoints.Add(new CurvePoint(point.Frequency, point.Peak));
				}
			}
			return curvePoints;
		}
	}
}
