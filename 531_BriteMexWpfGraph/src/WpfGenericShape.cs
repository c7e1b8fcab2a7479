/*
 * Places one arbitrary UI element on a graph canvas at a data-space position. Render adds the
 * element to the canvas and forces a layout pass so its desired size is known. It then converts
 * Position through the primary transformer into canvas coordinates and shifts the result by the
 * element's size according to the horizontal and vertical placement references. Finally it sets
 * Canvas.Left and Canvas.Top.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.WpfGraph
{
    public class WpfGenericShape : WpfShape
    {
        private WpfXYTransformer primaryTransformer;

        public WpfGenericShape(WpfXYTransformer primaryTransformer,
                               UIElement content = null,
                               Point point = new Point())
        {
            this.primaryTransformer = primaryTransformer;
            Content = content;
            Position = point;
        }

        public override void Render(Canvas canvas)
        {
            if (Content != null)
            {
                // The element has to be in the visual tree and laid out before DesiredSize is
                // meaningful; without UpdateLayout the size could still be zero and no alignment
                // shift would apply.
                canvas.Children.Add(Content);
                Content.UpdateLayout();
                double position_x = primaryTransformer.P1_2Canvas(Position.X);
                // A zero width skips the shift, which leaves the left edge at the point. Example:
                // a width of 40 at canvas x 100 gives 80 for Center, 60 for Right, and 100 for any
                // other placement.
                if (Content.DesiredSize.Width > 0)
                {
                    switch (HorizontalPositionReference)
                    {
                        case HorizontalPlacements.Center:
                            position_x -= Content.DesiredSize.Width / 2;
                            break;
                        case HorizontalPlacements.Right:
                            position_x -= Content.DesiredSize.Width;
                            break;
                    }
                }
                Content.SetValue(Canvas.LeftProperty, position_x);

                double position_y = primaryTransformer.P2_2Canvas(Position.Y);
                // This works the same as the horizontal case: a height of 20 at canvas y 50 gives
                // 40 for Center, 30 for Bottom, and 50 otherwise.
                if (Content.DesiredSize.Height > 0)
                {
                    switch (VerticalPositionReference)
                    {
                        case VerticalPlacements.Center:
                            position_y -= Content.DesiredSize.Height / 2;
                            break;
                        case VerticalPlacements.Bottom:
                            position_y -= Content.DesiredSize.Height;
                            break;
                    }
                }
                Content.SetValue(Canvas.TopProperty, position_y);
            }
        }

        public WpfXYTransformer PrimaryTransformer
        {
            set
            {
                primaryTransformer = value;
            }
            get
            {
                return primaryTransformer;
            }
        }

        public UIElement Content
        {
            get;
            set;
        }

        /// <summary>
        /// Reports Hidden when there is no content, and a value set without content is dropped.
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                if (Content != null)
                    return Content.Visibility;
                return Visibility.Hidden;
            }
            set
            {
                if (Content != null)
                    Content.Visibility = value;
            }
        }

        public Point Position
        {
            get;
            set;
        }
        [DefaultValue(HorizontalPlacements.Center)]
        public VerticalPlacements VerticalPositionReference { get; set; }
        [DefaultValue(HorizontalPlacements.Center)]
        public HorizontalPlacements HorizontalPositionReference { get; set; }
    }
}
