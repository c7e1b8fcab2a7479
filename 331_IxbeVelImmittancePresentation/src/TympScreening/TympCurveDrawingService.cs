/*
 * Builds the graph shapes for one ear's tympanometry curves. It sets each curve's line thickness
 * and colour from whether it is the thick curve, whether it is included, visible, dashed or a
 * reflex curve, and it adds a dashed vertical pressure marker for the thick curve only. It also
 * turns admittance–pressure points into baseline-compensated plot points. The instance keeps a
 * count of drawn curves and a flag that the thick curve has been drawn. Callers must raise the
 * count before asking for a non-reflex curve shape, and the order in which curves are requested
 * decides their transparency.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.Utility;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    internal sealed class TympCurveDrawingService
    {
        /// <summary>
        /// The single ear every shape made here is built and coloured for.
        /// </summary>
        private readonly Ear _ear;
        /// <summary>
        /// Number of the curve drawn at thickness 2 that also gets a pressure marker; null means no
        /// curve is thick.
        /// </summary>
        private readonly int? _thickCurveNumber;
        /// <summary>
        /// Set once the thick curve has been formatted, which shifts the alpha numbering of the
        /// curves requested after it.
        /// </summary>
        private bool _thickCurveHasBeenDrawn;
        private int _numberOfDrawnCurves;

        internal TympCurveDrawingService(Ear ear, int? thickCurveNumber)
        {
            _ear = ear;
            _thickCurveNumber = thickCurveNumber;
            _numberOfDrawnCurves = 0;
        }

        internal bool IsThick(int curveNumber, Ear ear)
        {
            // When no thick curve number is set, the null becomes 0, so a curve number of 0 on
            // this ear matches.
            return ear == _ear && (_thickCurveNumber ?? 0) == curveNumber;
        }

        internal void IncrementNumberOfDrawnCurves()
        {
            _numberOfDrawnCurves++;
        }

        internal TympCurveShape GetCurveShape(TympQuantity quantity, int curveNumber, bool isIncluded, bool isVisible,
            List<ISymbol> valuePoints, bool isReflex = false)
        {
            TympCurveShape curveShape = new TympCurveShape(curveNumber, _ear, isVisible);
            // Thickness is worked out first because the quantity's dash pattern is derived from
            // it, and the brush then depends on whether a dash pattern came back.
            double lineThickness = GetLineThickness(curveNumber, isReflex);
            DoubleCollection dashArray = quantity.GetDashArray(lineThickness);
            Brush brush = GetBrush(curveNumber, isIncluded, isVisible, dashArray != null, isReflex);
            curveShape.SetFormatting(brush, lineThickness, 0, dashArray);
            curveShape.SetLine(valuePoints);

            return curveShape;
        }

        private double GetLineThickness(int curveNumber, bool isReflex = false)
        {
            if (isReflex)
            {
                return 2;
            }
            // Reflex curves and the thick curve get 2; all other curves get 1.
            if (_thickCurveNumber != null && curveNumber == _thickCurveNumber)
            {
                return 2;
            }
            return 1;
        }

        private Brush GetBrush(int curveNumber, bool isIncluded, bool isVisible, bool isDashedLine, bool isReflex = false)
        {
            // A hidden curve keeps its shape but gets a transparent brush.
            if (!isVisible)
            {
                return Brushes.Transparent;
            }
            int alphaNumber = GetAlphaNumber(curveNumber, isReflex);
            // Included curves take the ear's colour, and excluded ones are grey.
            Color color = isIncluded ? EnumUtil.EarToColor(_ear) : Colors.Gray;
            byte[] alphaTable = isDashedLine ? new byte[] { 255, 180, 102 } : new byte[] { 255, 150, 92 };
            // Only the alpha channel of the chosen colour is changed; dashed lines read from a
            // separate alpha table.
            color.A = GetAlpha(alphaNumber, alphaTable);
            return new SolidColorBrush(color);
        }

        private int GetAlphaNumber(int curveNumber, bool isReflex = false)
        {
            if (isReflex)
            {
                return 1;
            }
            // A non-reflex curve needs at least one call to IncrementNumberOfDrawnCurves first, or
            // this throws.
            if (_numberOfDrawnCurves < 1)
            {
                throw new System.InvalidOperationException("_numberOfDrawnCurves must be positive!");
            }

            // The curve with highest alpha belongs to the selected tympanogram.
            if (_thickCurveNumber == null)
            {
                // With no thick curve, numbering starts at 2, so index 0 of the alpha table is
                // never used.
                return _numberOfDrawnCurves + 1;
            }
            else if (curveNumber == _thickCurveNumber)
            {
                // Example with the count raised before each request: a curve requested at count 1
                // gets 2, the thick curve at count 2 gets 1, and the next curve at count 3 gets 3.
                // Later curves therefore follow on without a gap.
                _thickCurveHasBeenDrawn = true;
                return 1;
            }
            else if (!_thickCurveHasBeenDrawn)
            {
                return _numberOfDrawnCurves + 1;
            }
            else
            {
                return _numberOfDrawnCurves;
            }
        }

        private static byte GetAlpha(int alphaNumber, byte[] alphaTable)
        {
            // Alpha numbers are 1-based; a number past the end of the table reuses the last entry,
            // so 5 with three entries gives the third.
            int tableIndex = alphaNumber - 1;
            if (tableIndex < alphaTable.Length)
            {
                return alphaTable[tableIndex];
            }
            else
            {
                return alphaTable.LastOrDefault();
            }
        }

        internal TppLineShape GetTppShape(int curveNumber, bool isIncluded, double? tpp, double yMin, double yMax)
        {
            // Only the thick curve gets a pressure marker.
            if (_thickCurveNumber == null || _thickCurveNumber != curveNumber)
            {
                return null;
            }
            // A missing or NaN pressure value yields no marker.
            if (tpp == null || double.IsNaN((double)tpp))
            {
                return null;
            }

            TppLineShape shape;
            if (_ear == Ear.Right)
            {
                shape = new TppRightLineShape();
            }
            else
            {
                shape = new TppLeftLineShape();
            }
            // The tag ties the marker to its curve number.
            shape.Tag = curveNumber;
            shape.Value = (double)tpp;
            // Two points at the same x, from yMin to yMax, make a vertical line at the peak
            // pressure.
            List<ISymbol> symbols = new List<ISymbol>
                                    {
                                        new ImmittanceShapeSymbol((double)tpp, yMin),
                                        new ImmittanceShapeSymbol((double)tpp, yMax)
                                    };
            shape.SetFormatting(new SolidColorBrush(Colors.Black), 1, 0, new DoubleCollection{2, 3});
            shape.SetLine(symbols);

            return shape;
        }

        internal static List<ISymbol> ExtractBaseLineCompPoints(IEnumerable<AdmittancePressurePoint> admittancePressurePoints, Complex baseline, ComplexOperation baselineOperationType)
        {
            List<ISymbol> valuePoints = new List<ISymbol>();
            foreach (var p in admittancePressurePoints)
            {
                // Pressure becomes x, and y is the admittance combined with the baseline by the
                // given operation, one symbol per input point in input order.
                valuePoints.Add(new ImmittanceShapeSymbol(p.Pressure, NumberUtil.Subtract(p.Admittance, baseline, baselineOperationType)));
            }
            return valuePoints;
        }
    }
}
