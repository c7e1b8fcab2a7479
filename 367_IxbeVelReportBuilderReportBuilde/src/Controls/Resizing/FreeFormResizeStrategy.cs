/*
 * Computes a new bounding rectangle for one drag step on a resize handle, with width and height
 * changing independently. Unless Alt is held, Resize snaps the dragged handle point through the
 * snap service and drops any snapped axis that overshoots the raw drag too far. It then turns the
 * signed deltas into growth for the dragged edges, clamps to the minimum size and shifts the
 * origin to account for rotation. Position and size carry over between calls, so each call builds
 * on the rectangle the previous call returned.
 */
using System.Windows;
using System.Windows.Media;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using System;

namespace IxbeVel.ReportBuilder.ReportBuilder.Controls.Resizing
{
    public class FreeFormResizeStrategy : IResizeStrategy
    {
        private readonly double _startingWidth;
        private readonly double _startingHeight;
        private readonly double _startX;
        private readonly double _startY;
        private readonly double _minWidth;
        private readonly double _minHeight;

        /// <summary>
        /// Running rectangle; each Resize adds its change to these, so deltas act as increments on
        /// the previous result.
        /// </summary>
        private double _currentWidth;
        private double _currentHeight;
        private double _currentX;
        private double _currentY;
        private double _currentAngle;
        private readonly ISnapService _snapService;
        private readonly IModifierKeys _modifierKeys;
        private readonly IContainerElementViewModel _containerElementVM;

        public FreeFormResizeStrategy(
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
            _minWidth = minWidth;
            _minHeight = minHeight;
            _currentWidth = _startingWidth;
            _currentHeight = _startingHeight;
            _currentX = _startX;
            _currentY = _startY;
            _currentAngle = angle;
            _snapService = snapService;
            _modifierKeys = modifierKeys;
            _containerElementVM = containerElementVM;
        }

        /// <summary>
        /// Returns the snapped move of the dragged handle. The handle's current point plus the raw
        /// delta is moved into page coordinates by the element's page offset, snapped and moved
        /// back, and the current point is subtracted. Middle handles keep their off-axis coordinate
        /// fixed.
        /// </summary>
        private Vector GetVectorFromSnapPointToOriginalPoint(double horizontalDelta, HorizontalResize horizontalResize, double verticalDelta, VerticalResize verticalResize)
        {
            var vectorCorrection = new Vector(0, 0);
            Point snappingPoint;
            Point originalPoint;
            Point containerPagePoint;
            _containerElementVM.TryGetElementPageCoordinates(out containerPagePoint);
            // Page position minus local position gives the offset between the two coordinate
            // spaces.
            var differenceX = containerPagePoint.X - _currentX;
            var differenceY = containerPagePoint.Y - _currentY;

            if (verticalResize == VerticalResize.FromTop && horizontalResize == HorizontalResize.FromLeft) //Top left
            {
                originalPoint = new Point(_currentX, _currentY);
                snappingPoint = new Point(_currentX + horizontalDelta, _currentY + verticalDelta);
            }
            else if (verticalResize == VerticalResize.FromTop && horizontalResize == HorizontalResize.None) //Top middle
            {
                originalPoint = new Point(_currentX + (_currentWidth / 2), _currentY);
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
                originalPoint = new Point(_currentX + (_currentWidth / 2), _currentY + _currentHeight);
                snappingPoint = new Point(_currentX + (_currentWidth / 2), _currentY + _currentHeight + verticalDelta);
            }
            else //Bottom right
            {
                // Any other pair, including both None, lands here as the bottom-right corner; this
                // Resize does not reject both None.
                originalPoint = new Point(_currentX + _currentWidth, _currentY + _currentHeight);
                snappingPoint = new Point(_currentX + _currentWidth + horizontalDelta, _currentY + _currentHeight + verticalDelta);
            }

            var absolutePoint = new Point(snappingPoint.X + differenceX, snappingPoint.Y + differenceY);
            var absoluteSnapped = _snapService.GetSnappedCoordinates(absolutePoint);
            var resultPoint = new Point(absoluteSnapped.X - differenceX, absoluteSnapped.Y - differenceY);
            vectorCorrection = resultPoint - originalPoint;

            return vectorCorrection;
        }

        public Rect Resize(double horizontalDelta, HorizontalResize horizontalResize,
            double verticalDelta, VerticalResize verticalResize)
        {
            var vectorCorrection = new Vector(horizontalDelta, verticalDelta);
            // Holding Alt skips snapping, and the raw deltas are applied.
            if (!_modifierKeys.IsAltPressed)
            {
                vectorCorrection = GetVectorFromSnapPointToOriginalPoint(horizontalDelta, horizontalResize, verticalDelta, verticalResize);
                // An axis keeps its snapped value only when the raw delta is at least 85% of it
                // with the same sign. Raw 9 against snapped 10 gives 0.9 and keeps 10; raw 5
                // against 10 gives 0.5 and drops the axis to 0. Opposite signs give a negative
                // ratio and also drop it, and a snapped 0 stays 0 whatever the division yields.
                var intendedXProportion = horizontalDelta / vectorCorrection.X;
                var intendedYProportion = verticalDelta / vectorCorrection.Y;
                if (intendedXProportion < 0.85)
                {
                    vectorCorrection.X = 0;
                }

                if (intendedYProportion < 0.85)
                {
                    vectorCorrection.Y = 0;
                }

                // When both axes are dropped or the snap leaves the handle in place, the current
                // rectangle is returned and no state changes.
                if (vectorCorrection.X == 0 && vectorCorrection.Y == 0)
                {
                    return new Rect(_currentX, _currentY, _currentWidth, _currentHeight);
                }
            }
            var displacementVector = new Point(vectorCorrection.X, vectorCorrection.Y);
            var horizontalDeltaToUse = displacementVector.X;
            var verticalDeltaToUse = displacementVector.Y;
            double origWidthSign;
            double origHeightSign;
            double xJustOriginCalcMultiplier;
            double yJustOriginCalcMultiplier;

            // The signs mirror the half-changes before the inverse rotation. The multipliers turn
            // signed deltas into growth: -1 for left or top, 1 for right or bottom, and 0 for the
            // axis a middle handle does not drag, which then gets zero growth.
            if (verticalResize == VerticalResize.FromTop &&
                horizontalResize == HorizontalResize.FromLeft) //Top left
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
            else if (verticalResize == VerticalResize.FromBottom &&
                     horizontalResize == HorizontalResize.FromLeft) //Bottom left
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

            // Bottom-left with deltas (-6, 8) gives growth (6, 8); with no ratio step, these
            // values go straight to the clamp.
            var horizontalToConsider = horizontalDeltaToUse * xJustOriginCalcMultiplier;
            var verticalToConsider = verticalDeltaToUse * yJustOriginCalcMultiplier;

            // Growth is clamped so neither side drops below its minimum. A side already under the
            // minimum is raised even when its growth is zero, as with a middle handle's unused
            // axis.
            if (_currentWidth + horizontalToConsider < _minWidth)
            {
                horizontalToConsider = _minWidth - _currentWidth;
            }

            if (_currentHeight + verticalToConsider < _minHeight)
            {
                verticalToConsider = _minHeight - _currentHeight;
            }

            // At angle 0 the inverse rotation is the identity, so the shift follows from the signs
            // alone. Bottom-right and middle-right (1,-1) shift nothing, middle-left moves X back
            // by the width growth, and top-middle moves Y up by the height growth, keeping the
            // opposite edge fixed. Other angles rotate the half-change vector before the shift is
            // taken.
            var partialWidthChange = horizontalToConsider / 2.0;
            var partialHeightChange = verticalToConsider / 2.0;
            var elementAngleRotateTransform = new RotateTransform(_currentAngle, 0, 0);
            var whichXDirectionToRotateFrom = new Point(origWidthSign * partialWidthChange, origHeightSign * partialHeightChange);
            var widthMovingCentreRotatedBack = elementAngleRotateTransform.Inverse.Transform(whichXDirectionToRotateFrom);
            var moveXDueToAngle = widthMovingCentreRotatedBack.X - partialWidthChange;
            var moveYDueToAngle = widthMovingCentreRotatedBack.Y + partialHeightChange;

            _currentWidth += horizontalToConsider;
            _currentHeight += verticalToConsider;
            _currentX += moveXDueToAngle;
            _currentY -= moveYDueToAngle;

            // Sizes are floored at zero only after the origin has moved.
            _currentWidth = Math.Max(0, _currentWidth);
            _currentHeight = Math.Max(0, _currentHeight);

            return new Rect(_currentX, _currentY, _currentWidth, _currentHeight);
        }
    }
}
