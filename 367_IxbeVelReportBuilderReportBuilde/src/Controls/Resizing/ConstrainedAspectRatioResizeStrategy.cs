/*
 * Computes a new bounding rectangle for one drag step on a resize handle while keeping the
 * element's starting width-to-height ratio. Unless Alt is held, Resize first snaps the dragged
 * handle point through the snap service. It then turns the signed deltas into growth for the
 * dragged edges, lets CalculateDeltasGivenAspectRatio derive the other axis from the ratio, clamps
 * to the ratio-coerced minimum and shifts the origin to account for rotation. Position and size
 * are updated on every call, so each call works from the rectangle the previous call returned.
 */
using System;
using System.Windows;
using System.Windows.Media;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.Controls.Resizing
{
    public class ConstrainedAspectRatioResizeStrategy : IResizeStrategy
    {
        private readonly double _startX;
        private readonly double _startY;
        private readonly double _startingWidth;
        private readonly double _startingHeight;
        /// <summary>
        /// Not readonly because SetAndCoerceMinimumSizeToFitAspectRatio assigns them, and C# allows
        /// readonly assignment only in the constructor itself.
        /// </summary>
        private double _minWidth;
        private double _minHeight;

        /// <summary>
        /// Running rectangle; each Resize adds its change to these, so deltas act as increments on
        /// the previous result.
        /// </summary>
        private double _currentWidth;
        private double _currentHeight;
        private double _currentX;
        private double _currentY;
        private double _currentAngle;
        private double _aspectRatio;
        private readonly ISnapService _snapService;
        private readonly IModifierKeys _modifierKeys;
        private readonly IContainerElementViewModel _containerElementVM;

        public ConstrainedAspectRatioResizeStrategy(
            double startX,
            double startY,
            double startingWidth,
            double startingHeight,
            double minWidth, 
            double minHeight,
            double angle,
            ISnapService snapService,
            IModifierKeys modifierKeys, 
            IContainerElementViewModel containerElementVM)
        {
            _startX = startX;
            _startY = startY;
            _startingWidth = startingWidth;
            _startingHeight = startingHeight;
            _currentX = _startX;
            _currentY = _startY;
            _currentWidth = _startingWidth;
            _currentHeight = _startingHeight;
            _currentAngle = angle;
            _snapService = snapService;
            _modifierKeys = modifierKeys;
            _containerElementVM = containerElementVM;

            // A zero or negative starting height leaves the ratio at 1.0 instead of dividing by
            // it; 200 by 100 gives 2.
            _aspectRatio = 1.0;

            if (_startingHeight > 0)
            {
                _aspectRatio = _startingWidth / _startingHeight;
            }

            // Must run after the ratio is set, because the minimum is coerced with it.
            SetAndCoerceMinimumSizeToFitAspectRatio(minWidth, minHeight);
        }

        /// <summary>
        /// Raises whichever minimum is too small so the minimum box has the same ratio; neither
        /// value is ever lowered. Ratio 2 with a 10x10 minimum gives a width of 20 (10*2), while
        /// the height stays 10 because 10 is not below 10/2=5.
        /// </summary>
        private void SetAndCoerceMinimumSizeToFitAspectRatio(double minWidth, double minHeight)
        {
            if (minWidth < minHeight * _aspectRatio)
            {
                _minWidth = minHeight*_aspectRatio;
            }
            else
            {
                _minWidth = minWidth;
            }

            if (minHeight < minWidth / _aspectRatio)
            {
                _minHeight = minWidth / _aspectRatio;
            }
            else
            {
                _minHeight = minHeight;
            }
        }

        /// <summary>
        /// Returns how far the dragged handle point moves once snapped. It takes the handle's
        /// current point and that point plus the raw delta, shifts the proposed point into page
        /// coordinates, snaps it, shifts it back and subtracts the current point. Middle handles
        /// keep their off-axis coordinate unchanged.
        /// </summary>
        private Vector GetVectorFromSnapPointToOriginalPoint(double horizontalDelta, HorizontalResize horizontalResize, double verticalDelta, VerticalResize verticalResize)
        {
            var vectorCorrection = new Vector(0,0);
            Point snappingPoint;
            Point originalPoint;
            Point containerPagePoint;
            _containerElementVM.TryGetElementPageCoordinates(out containerPagePoint);
            // Page position minus local position gives the offset between the two coordinate
            // spaces, used both before and after snapping.
            var differenceX = containerPagePoint.X - _currentX;
            var differenceY = containerPagePoint.Y - _currentY;

            // Handle points are corners or edge midpoints of the current rectangle, not the
            // starting one.
            if (verticalResize == VerticalResize.FromTop && horizontalResize == HorizontalResize.FromLeft) //Top left
            {
                originalPoint = new Point(_currentX, _currentY);
                snappingPoint = new Point(_currentX + horizontalDelta, _currentY + verticalDelta);
            }
            else if (verticalResize == VerticalResize.FromTop && horizontalResize == HorizontalResize.None) //Top middle
            {
                originalPoint = new Point(_currentX + (_currentWidth/2), _currentY);
                snappingPoint = new Point(_currentX + (_currentWidth / 2), _currentY + verticalDelta);
            }
            else if (verticalResize == VerticalResize.FromTop && horizontalResize == HorizontalResize.FromRight) //Top right
            {
                originalPoint = new Point(_currentX + _currentWidth, _currentY);
                snappingPoint = new Point(_currentX + _currentWidth + horizontalDelta, _currentY + verticalDelta);
            }
            else if (verticalResize == VerticalResize.None && horizontalResize == HorizontalResize.FromLeft) //Middle left
            {
                originalPoint = new Point(_currentX, _currentY + _currentHeight / 2);
                snappingPoint = new Point(_currentX + horizontalDelta, _currentY + (_currentHeight / 2));
            }
            else if (verticalResize == VerticalResize.None && horizontalResize == HorizontalResize.FromRight) //Middle right
            {
                originalPoint = new Point(_currentX + _currentWidth, _currentY + (_currentHeight / 2));
                snappingPoint = new Point(_currentX + _currentWidth + horizontalDelta, _currentY + (_currentHeight / 2));
            }
            else if (verticalResize == VerticalResize.FromBottom && horizontalResize == HorizontalResize.FromLeft) //Bottom left
            {
                originalPoint = new Point(_currentX, _currentY + _currentHeight);
                snappingPoint = new Point(_currentX + horizontalDelta, _currentY + _currentHeight + verticalDelta);
            }
            else if (verticalResize == VerticalResize.FromBottom && horizontalResize == HorizontalResize.None) //Bottom middle
            {
                originalPoint = new Point(_currentX + (_currentWidth/2), _currentY + _currentHeight);
                snappingPoint = new Point(_currentX + (_currentWidth / 2), _currentY + _currentHeight + verticalDelta);
            }
            else //Bottom right
            {
                // Any other pair, including both None, is treated as the bottom-right corner;
                // Resize rejects both None before calling.
                originalPoint = new Point(_currentX + _currentWidth, _currentY + _currentHeight);
                snappingPoint = new Point(_currentX + _currentWidth + horizontalDelta, _currentY + _currentHeight + verticalDelta);
            }

            var absolutePoint = new Point(snappingPoint.X + differenceX, snappingPoint.Y + differenceY);
            var absoluteSnapped =_snapService.GetSnappedCoordinates(absolutePoint);
            var resultPoint = new Point(absoluteSnapped.X - differenceX, absoluteSnapped.Y - differenceY);
            vectorCorrection = resultPoint - originalPoint;

            return vectorCorrection;
        }

        public Rect Resize(double horizontalDelta, HorizontalResize horizontalResize,
            double verticalDelta, VerticalResize verticalResize)
        {
            // With no edge selected there is no handle to move, so this throws before any snapping
            // or state change.
            if (horizontalResize == HorizontalResize.None && verticalResize == VerticalResize.None)
            {
                throw new InvalidOperationException("Cannot resize without resize options");
            }

            var vectorCorrection = new Vector(horizontalDelta, verticalDelta);
            // Holding Alt skips snapping, and the raw deltas are used as given.
            if (!_modifierKeys.IsAltPressed)
            {
                 vectorCorrection = GetVectorFromSnapPointToOriginalPoint(horizontalDelta, horizontalResize, verticalDelta, verticalResize);
                // A snap that leaves the handle in place means no change this step: the current
                // rectangle is returned and state is untouched.
                if (vectorCorrection.X == 0 && vectorCorrection.Y == 0)
                {
                    return new Rect(_currentX, _currentY, _currentWidth, _currentHeight);
                }
            }
            var displacementVector = new Point(vectorCorrection.X, vectorCorrection.Y);          
            double correctedXDelta;
            double correctedYDelta;
            var horizontalDeltaToUse = displacementVector.X;
            var verticalDeltaToUse = displacementVector.Y;
            double origWidthSign;
            double origHeightSign;
            double xJustOriginCalcMultiplier;
            double yJustOriginCalcMultiplier;

            // The signs mirror the half-changes before the inverse rotation. The multipliers turn
            // signed deltas into growth: -1 for left or top, where moving toward smaller
            // coordinates enlarges, 1 for right or bottom, and 0 for the axis a middle handle does
            // not drag.
            if (verticalResize == VerticalResize.FromTop && horizontalResize == HorizontalResize.FromLeft) //Top left
            {
                origWidthSign = -1.0;
                origHeightSign = 1.0;
                yJustOriginCalcMultiplier = -1;
                xJustOriginCalcMultiplier = -1;
            }
            else if (verticalResize == VerticalResize.FromTop && horizontalResize == HorizontalResize.None) //Top middle
            {
                origWidthSign = -1.0;
                origHeightSign = 1.0;
                yJustOriginCalcMultiplier = -1;
                xJustOriginCalcMultiplier = 0;
            }
            else if (verticalResize == VerticalResize.FromTop && horizontalResize == HorizontalResize.FromRight) //Top right
            {
                origWidthSign = 1.0;
                origHeightSign = 1.0;
                yJustOriginCalcMultiplier = -1;
                xJustOriginCalcMultiplier = 1;
            }
            else if (verticalResize == VerticalResize.None && horizontalResize == HorizontalResize.FromLeft) //Middle left
            {
                origWidthSign = -1.0;
                origHeightSign = 1.0;
                yJustOriginCalcMultiplier = 0;
                xJustOriginCalcMultiplier = -1;
            }
            else if (verticalResize == VerticalResize.None && horizontalResize == HorizontalResize.FromRight) //Middle right
            {
                origWidthSign = 1.0;
                origHeightSign = -1.0;
                yJustOriginCalcMultiplier = 0;
                xJustOriginCalcMultiplier = 1;
            }
            else if (verticalResize == VerticalResize.FromBottom && horizontalResize == HorizontalResize.FromLeft) //Bottom left
            {
                origWidthSign = -1.0;
                origHeightSign = -1.0;
                yJustOriginCalcMultiplier = 1;
                xJustOriginCalcMultiplier = -1;
            }
            else if (verticalResize == VerticalResize.FromBottom && horizontalResize == HorizontalResize.None) //Bottom middle
            {
                origWidthSign = 1.0;
                origHeightSign = -1.0;
                yJustOriginCalcMultiplier = 1;
                xJustOriginCalcMultiplier = 0;
            }
            else //Bottom right
            {
                origWidthSign = 1.0;
                origHeightSign = -1.0;
                yJustOriginCalcMultiplier = 1;
                xJustOriginCalcMultiplier = 1;
            }

            // Top-left with deltas (-10, -4) gives growth (10, 4); middle-left gives vertical
            // growth 0, so the ratio step seeds from the horizontal value.
            var horizontalToConsider = horizontalDeltaToUse * xJustOriginCalcMultiplier;
            var verticalToConsider = verticalDeltaToUse * yJustOriginCalcMultiplier;

            // Replaces both growth values with a pair that keeps the ratio.
            CalculateDeltasGivenAspectRatio(horizontalToConsider, verticalToConsider,
                horizontalResize, verticalResize,
                out correctedXDelta, out correctedYDelta);

            horizontalDeltaToUse = correctedXDelta;
            verticalDeltaToUse = correctedYDelta;

            // Each axis is clamped on its own so the size never drops below the coerced minimum; a
            // side already below it is raised even when its growth is zero.
            if (_currentWidth + horizontalDeltaToUse < _minWidth)
            {
                horizontalDeltaToUse = _minWidth - _currentWidth;
            }

            if (_currentHeight + verticalDeltaToUse < _minHeight)
            {
                verticalDeltaToUse = _minHeight - _currentHeight;
            }

            // The origin shift comes from half of each growth value, mirrored by the handle signs
            // and passed through the inverse of the element rotation. At angle 0 the inverse is
            // the identity. Bottom-right (signs 1,-1) then shifts by 0,0, so the top-left stays
            // put. Top-left (signs -1,1) moves X and Y back by the full width and height growth,
            // keeping the bottom-right corner fixed.
            var partialWidthChange = horizontalDeltaToUse/2.0;
            var partialHeightChange = verticalDeltaToUse/2.0;
            var elementAngleRotateTransform = new RotateTransform(_currentAngle, 0, 0);
            var whichXDirectionToRotateFrom = new Point(origWidthSign * partialWidthChange, origHeightSign * partialHeightChange);
            var widthMovingCentreRotatedBack = elementAngleRotateTransform.Inverse.Transform(whichXDirectionToRotateFrom);
            var moveXDueToAngle = widthMovingCentreRotatedBack.X - partialWidthChange;
            var moveYDueToAngle = widthMovingCentreRotatedBack.Y + partialHeightChange;

            _currentWidth += horizontalDeltaToUse;
            _currentHeight += verticalDeltaToUse;
            _currentX += moveXDueToAngle;
            _currentY -= moveYDueToAngle;

            // Sizes are floored at zero only after the origin has already moved.
            _currentWidth = Math.Max(0, _currentWidth);
            _currentHeight = Math.Max(0, _currentHeight);

            return new Rect(_currentX, _currentY, _currentWidth, _currentHeight);
        }

        /// <summary>
        /// Picks a seed axis and derives the other from the ratio, rounding the derived value to 5
        /// decimals with banker's rounding. The seed is the larger signed growth, so growth beats
        /// shrink. With ratio 2, growth (-10, 3) seeds vertical 3 and gives (6, 3), while (10, 3)
        /// seeds horizontal 10 and gives (10, 5).
        /// </summary>
        private void CalculateDeltasGivenAspectRatio(double horizontalDelta, double verticalDelta, HorizontalResize horizontalResize, VerticalResize verticalResize, out double correctedHorizontalDelta, out double correctedVerticalDelta)
        {
            var verticalChangeIsBigger = verticalDelta > horizontalDelta;
            var seedChange = verticalDelta > horizontalDelta ? verticalDelta : horizontalDelta;
            // A middle handle contributes zero on its unused axis, so the seed is forced to the
            // dragged axis even when zero would compare larger. Top-middle shrinking by 4 seeds -4
            // rather than 0.
            if (horizontalDelta == 0 && horizontalResize == HorizontalResize.None)
            {
                seedChange = verticalDelta;
                verticalChangeIsBigger = true;
            }
            else if (verticalDelta == 0 && verticalResize == VerticalResize.None)
            {
                seedChange = horizontalDelta;
                verticalChangeIsBigger = false;
            }
            
            if (verticalChangeIsBigger)
            {
                correctedHorizontalDelta = Math.Round(seedChange * _aspectRatio, 5, MidpointRounding.ToEven);
                correctedVerticalDelta = seedChange;
            }
            else
            {
                correctedHorizontalDelta = seedChange;
                correctedVerticalDelta = Math.Round(seedChange/_aspectRatio, 5, MidpointRounding.ToEven);
            }
        }
    }
}
