/*
 * Draws a white, unfilled circle marker over an Image as a WPF adorner. Its size is one of three
 * presets, scaled by the width of the image source. A left click on the ellipse passes the adorner
 * to MarkerManager.PossiblyDeleteAdorner, together with the picture state of the adorned image.
 * DrawOn reuses the stored center, diameter, brush and stroke thickness, so ClipboardUtil can
 * paint the same marker into a DrawingContext when it exports.
 */
using BriteMex.Plugin.Cam.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    /// <summary>
    /// Represents a circle which has a LocallyUniqueAdornerId and can be deleted from an Imge with an AdornerLayer.
    /// </summary>
    sealed class CircleAdorner : Adorner, IWithId, IWithDrawOn
    {
        readonly VisualCollection visualChildren;
        readonly Ellipse circle;
        readonly Point circleCenter;
        readonly Brush brush;
        readonly double strokeThickness;
        
        
        /// <summary>
        /// Diameters for a source 640 units wide; GetDiameter scales them linearly to the actual
        /// source width.
        /// </summary>
        const int SmallDiameter_Width640  = 60;
        const int MediumDiameter_Width640 = 79;
        const int BigDiameter_Width640    = 98;

        public int       Id       { get; private set; }
        internal double  Diameter { get; private set; }

        internal CircleAdorner(UIElement adornedElement, Point circleCenter, MarkerSize size, int uniqueId): base(adornedElement)
        {
            Id = uniqueId;

            visualChildren = new VisualCollection(this);

            // The cast throws unless the adorned element is an Image, and image.Source must be set
            // because its Width drives both the diameter and the stroke thickness.
            var image = (Image)adornedElement;
            Diameter        = GetDiameter(size, image.Source.Width);
            strokeThickness = MarkerManager.GetStrokeThickness(image.Source.Width);

            brush = Brushes.White;

            circle = new Ellipse
            {
                Width               = Diameter,
                Height              = Diameter,
                Stroke              = brush,
                Fill                = Brushes.Transparent,
                StrokeThickness     = strokeThickness,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment   = VerticalAlignment.Top,
                Margin              = new Thickness(circleCenter.X - Diameter / 2, circleCenter.Y - Diameter / 2, 0, 0)
            };

            this.circleCenter = circleCenter;

            circle.MouseLeftButtonDown += PossiblyDeleteCircle;

            // Adding the ellipse to a VisualCollection owned by this adorner makes it the
            // adorner's visual child, which it must be to render and to receive the click.
            visualChildren.Add(circle);
        }

        static double GetDiameter(MarkerSize size, double actualWidth)
        {
            switch (size)
            {
                // Example: Medium on a 1280-wide source gives 79 * 1280 / 640 = 158; the double
                // width keeps the division from truncating.
                case MarkerSize.Big   : return BigDiameter_Width640    * actualWidth / 640;
                case MarkerSize.Medium: return MediumDiameter_Width640 * actualWidth / 640;
                case MarkerSize.Small : return SmallDiameter_Width640  * actualWidth / 640;

                // Any MarkerSize value other than the three handled here ends in this exception.
                default               : throw new ArgumentOutOfRangeException("size");
            }
        }

        void PossiblyDeleteCircle(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MarkerManager.PossiblyDeleteAdorner(((Image)AdornedElement).GetPictureStateFrom(), this);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The ellipse gets the whole adorner area; its Margin, not this rectangle, places the
            // circle.
            circle.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// Method to implement the behaviour of the adorner when the control has to layout itself.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            circle.Measure(constraint);
            return constraint;
        }

        /// <summary>
        /// Method to implement to return the visual child at the specified index
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored because VisualChildrenCount reports exactly one child, the
            // ellipse.
            return circle;
        }

        /// <summary>
        /// Method to implement to return the number of visual children in the collection
        /// </summary>
        protected override int VisualChildrenCount { get { return 1; } }
        
        
        public void DrawOn(DrawingContext drawingContext)
        {
            // Built from the stored center rather than from the ellipse's layout, and DrawGeometry
            // gets no fill brush, so only the outline is painted.
            System.Windows.Media.Geometry g = new EllipseGeometry(circleCenter, Diameter / 2, Diameter / 2);

            drawingContext.DrawGeometry(null, new Pen(brush, strokeThickness), g);
        }
    }
}
