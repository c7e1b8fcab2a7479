/*
 * Shows a zoomed preview of a report element being added on a dedicated drag canvas and tracks how
 * far it has been dragged. The constructor empties the canvas and places the preview at the start
 * point with the zoom applied as a scale. SetOffset then moves the whole canvas with a translate
 * transform, using the offset from OffsetCalculator when snapping. PositionInCanvasSpace and
 * GetPoint report positions relative to the start point. Dispose empties the canvas and resets its
 * transform.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    [ExcludeFromCodeCoverage]
    public class AddEffectHandler : IDisposable
    {
        private readonly Canvas _dragCanvas;

        public double OffsetX { get; private set; }

        public double OffsetY { get; private set; }

        private readonly OffsetCalculator _offsetCalculator;

        private Point _originalPos;
        private double _zoomX;
        private double _zoomY;

        /// <summary>
        /// The start point plus the last offset: start (100, 50) with offset (6, 4) gives (106,
        /// 54).
        /// </summary>
        public Point PositionInCanvasSpace => new Point(_originalPos.X + OffsetX, _originalPos.Y + OffsetY);

        public IReportElement Content { get; private set; }

        public ReportElementDefinition DefinitionToAdd { get; private set; }

        public AddEffectHandler(Canvas dragCanvas, ISnapService snapService,
            ReportElementDefinition definitionToAdd, IReportElement elementPreview,
            Point positionInCanvasSpace, double zoomX, double zoomY)
        {
            DefinitionToAdd = definitionToAdd;
            _offsetCalculator = new OffsetCalculator(snapService);
            _dragCanvas = dragCanvas;

            // Any earlier preview is removed, so the canvas holds only this handler's element.
            _dragCanvas.Children.Clear();
            OffsetX = 0;
            OffsetY = 0;

            _zoomX = zoomX;
            _zoomY = zoomY;

            Content = elementPreview;

            ContentPresenter content = new ContentPresenter();
            content.Content = elementPreview;
            content.SetValue(Canvas.LeftProperty, positionInCanvasSpace.X);
            content.SetValue(Canvas.TopProperty, positionInCanvasSpace.Y);
            // The presenter is sized to the element's unzoomed dimensions, and the ScaleTransform
            // below applies the zoom only at render time.
            content.Width = elementPreview.OriginalWidth;
            content.Height = elementPreview.OriginalHeight;
            content.RenderTransform = new ScaleTransform(zoomX, zoomY);
            _dragCanvas.Children.Add(content);

            this._originalPos = positionInCanvasSpace;
        }

        public void Dispose()
        {
            _dragCanvas.Children.Clear();
            _dragCanvas.RenderTransform = Transform.Identity;
        }

        /// <summary>
        /// The snap correction is scaled by the zoom. With x 10, a calculated offset X of 8 and
        /// zoom 2, snapDeltaX is 4 and OffsetX becomes 6. When the calculator returns x unchanged,
        /// the delta is 0 and OffsetX equals x.
        /// </summary>
        public void SetOffset(double x, double y, bool isSnapping, Point relativePointToSnap)
        {
            var offset = _offsetCalculator.CalculateOffset(x, y, isSnapping, relativePointToSnap);

            var snapDeltaX = (x - offset.X) * _zoomX;
            var snapDeltaY = (y - offset.Y) * _zoomY;

            OffsetX = x - snapDeltaX;
            OffsetY = y - snapDeltaY;

            _dragCanvas.RenderTransform = new TranslateTransform(OffsetX, OffsetY);
        }

        /// <summary>
        /// Adds the given deltas to the start point directly, ignoring the current offset and any
        /// snapping.
        /// </summary>
        internal Point GetPoint(double deltaX, double deltaY)
        {
            return new Point(_originalPos.X + deltaX, _originalPos.Y + deltaY);
        }
    }
}
