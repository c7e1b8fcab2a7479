/*
 * Draws a drag preview of report elements on a canvas and tracks how far they have moved. Each
 * added view is painted as a padded, rotated snapshot rectangle at its document position.
 * SetOffset then translates the whole canvas by an offset that may be snapped, and
 * GetNewDocPositionOfItem adds that same offset to an item's first recorded position. Disposing
 * clears the snapshots and resets the canvas transform.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    [ExcludeFromCodeCoverage]
    public class DragEffectHandler : IDisposable
    {
        /// <summary>
        /// Margin added on every side of each snapshot, so a 100 by 50 view is drawn as a 130 by 80
        /// rectangle.
        /// </summary>
        private const double VISUAL_PADDING = 15.0d;

        /// <summary>
        /// Kept apart from the dictionary: adding the same view model twice lists it twice here but
        /// keeps only its first position.
        /// </summary>
        private readonly List<IContainerElementViewModel> _allElements = new List<IContainerElementViewModel>();
        private readonly Dictionary<IContainerElementViewModel, Point> _originalPositionsInDocumentSpace = new Dictionary<IContainerElementViewModel, Point>();

        private readonly Canvas _dragCanvas;
        private readonly OffsetCalculator _offsetCalculator;

        /// <summary>
        /// Initializes a drag effect handler.
        /// </summary>
        /// <param name="dragCanvas">Canvas onto which to put the effect.</param>
        /// <param name="snapService">Service used to snap positions.</param>
        public DragEffectHandler(Canvas dragCanvas, ISnapService snapService)
        {
            _offsetCalculator = new OffsetCalculator(snapService);

            _dragCanvas = dragCanvas;
            // Creating a handler discards anything already on the canvas.
            _dragCanvas.Children.Clear();
            OffsetX = 0;
            OffsetY = 0;
        }

        public double OffsetX { get; private set; }

        public double OffsetY { get; private set; }

        public void Add(ContainerElementView view, Point positionInDocumentSpace)
        {
            var viewModel = view.ViewModel;
            _allElements.Add(viewModel);
            // The first position recorded wins; a later Add for the same view model does not
            // overwrite it.
            if (!_originalPositionsInDocumentSpace.ContainsKey(viewModel))
            {
                _originalPositionsInDocumentSpace[viewModel] = positionInDocumentSpace;
            }
            
            // The box starts at (-15,-15) in the view's own coordinates, so the padding covers the
            // left and top edges as well.
            var padding = new Rect(new Point(-VISUAL_PADDING, -VISUAL_PADDING), new Size(view.ActualWidth + (2 * VISUAL_PADDING), view.ActualHeight + (2 * VISUAL_PADDING)));
            var rotationAngle = DetermineRotationAngleOfView(view);

            var rectangle = new Rectangle();
            rectangle.Width = padding.Width;
            rectangle.Height = padding.Height;

            // Offsetting by the negative padding keeps the view's content at its document
            // position, e.g. a view at (200,100) gets a rectangle at (185,85).
            rectangle.SetValue(Canvas.LeftProperty, positionInDocumentSpace.X + padding.X);
            rectangle.SetValue(Canvas.TopProperty, positionInDocumentSpace.Y + padding.Y);
            rectangle.RenderTransform = new RotateTransform(rotationAngle);
            // Rotating about the centre keeps the padded rectangle centred over the view.
            rectangle.RenderTransformOrigin = new Point(.5, .5);

            var brush = new VisualBrush(view);
            brush.Stretch = Stretch.None;
            brush.TileMode = TileMode.None;
            brush.AlignmentX = AlignmentX.Center;
            brush.AlignmentY = AlignmentY.Center;
            // The viewbox is the padded box in absolute units, mapped one to one onto a viewport
            // of the same size, so the snapshot is neither scaled nor cropped.
            brush.ViewboxUnits = BrushMappingMode.Absolute;
            brush.Viewbox = padding;
            brush.ViewportUnits = BrushMappingMode.Absolute;
            brush.Viewport = new Rect(new Point(0, 0), padding.Size);

            rectangle.Fill = brush;
            _dragCanvas.Children.Add(rectangle);
        }

        private static double DetermineRotationAngleOfView(ContainerElementView view)
        {
            // Maps from the window root into the view; for a view rotated 30 degrees, (0,1) comes
            // out turned by -30, and the angle from it back to (0,1) is 30.
            var positionInDoc = PresentationSource.FromVisual(view).RootVisual.TransformToDescendant(view);
            var refVector = new Vector(0, 1);
            var viewVector = positionInDoc.Transform(new Point(0, 1)) - positionInDoc.Transform(new Point(0, 0));
            return Vector.AngleBetween(viewVector, refVector);
        }

        public void Dispose()
        {
            _dragCanvas.Children.Clear();
            _dragCanvas.RenderTransform = Transform.Identity;
        }

        /// <summary>
        /// x and y are the raw drag offset; when snapping, the calculator shifts them so
        /// relativePointToSnap lands on a snapped coordinate. Moving the canvas shifts every
        /// snapshot by the same amount.
        /// </summary>
        public void SetOffset(double x, double y, bool isSnapping, Point relativePointToSnap)
        {
            relativePointToSnap = _offsetCalculator.CalculateOffset(x, y, isSnapping, relativePointToSnap);
            OffsetX = relativePointToSnap.X;
            OffsetY = relativePointToSnap.Y;
            _dragCanvas.RenderTransform = new TranslateTransform(OffsetX, OffsetY);
        }

        public IEnumerable<IContainerElementViewModel> GetAllElements()
        {
            return _allElements;
        }

        public Point GetNewDocPositionOfItem(IContainerElementViewModel item)
        {
            // The dictionary indexer throws KeyNotFoundException for an item never passed to Add.
            var originalPosition = _originalPositionsInDocumentSpace[item];
            return new Point(originalPosition.X + OffsetX, originalPosition.Y + OffsetY);
        }
    }
}
