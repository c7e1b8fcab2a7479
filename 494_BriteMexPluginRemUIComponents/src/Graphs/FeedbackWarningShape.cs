namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
    using BriteMex.BaseGraph;
    using BriteMex.Data.Rem_200;
    using BriteMex.Data.RemHit.RemHit200;
    using BriteMex.Modules.FftCurve.Interface.CurveType;
    using BriteMex.Plugin.Rem;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using static BriteMex.Plugin.Rem.Types;
    using BriteMex.Plugin.Rem.UI.ComponentTools;
    using BriteMex.Plugin.Rem.Utility;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Utility;
    using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class Graph
    {
        /// <summary>
        /// Shape to be drawn on the graph to indicate a possible feedback.
        /// </summary>
        internal class FeedbackWarningShape : BriteMex.BaseGraph.Shape
        {
            /// <summary>
            /// The dot radius is in screen pixels, so a dot is 10 px across whatever the zoom.
            /// </summary>
            private const int RADIUS = 5;

            /// <summary>
            /// This holds a reference to the caller's list, not a copy. Draw reads element 0 for
            /// the label, so the list must not be null.
            /// </summary>
            private List<FeedbackInfo> feedbackData;
            private ViewMode viewMode;
            private GraphType graphType;
            private SolidBrush redBrush;
            private Pen framePen = Pens.Black;
            private Rectangle frameRectangle = new Rectangle(0, 0, 10, 10);
            private bool showFrame = true;

            /// <summary>
            /// Initializes a new instance of the <see cref="FeedbackWarningShape"/> class.
            /// </summary>
            /// <param name="feedbackData">The feedback data.</param>
            /// <param name="viewMode">The view mode.</param>
            /// <param name="graphType">The graph type.</param>
            public FeedbackWarningShape(List<FeedbackInfo> feedbackData, ViewMode viewMode, GraphType graphType)
            {
                this.feedbackData = feedbackData;
                this.viewMode = viewMode;
                this.graphType = graphType;
                // Marked volatile because the feedback data changes while measuring.
                Volatile = true;
                // The brush is owned by this shape and released in Dispose. Using Draw after
                // Dispose leaves redBrush null.
                redBrush = new SolidBrush(Color.Red);
            }

            /// <summary>
            /// Disposes the shape.
            /// </summary>
            public void Dispose()
            {
                if (redBrush != null)
                {
                    redBrush.Dispose();
                    redBrush = null;
                }
            }

            /// <summary>
            /// Toggles the frame.
            /// </summary>
            public void ToggleFrame()
            {
                showFrame = !showFrame;
            }

            /// <summary>
            /// Updates the feedback warning state with fresh data.
            /// </summary>
            /// <param name="feedbackData">The feedback data.</param>
            public void UpdateData(List<FeedbackInfo> feedbackData)
            {
                // A null list is ignored, so the previous points stay on screen.
                if (feedbackData != null)
                {
                    this.feedbackData = feedbackData;
                }
            }

            /// <summary>
            /// Updates the view mode.
            /// </summary>
            /// <param name="viewMode">The view mode.</param>
            public void UpdateViewMode(ViewMode viewMode)
            {
                this.viewMode = viewMode;
            }

            /// <summary>
            /// Sets the border color for the graph.
            /// </summary>
            /// <value>The color of the border frame.</value>
            public Color FrameColor
            {
                set 
                { 
                    // Each set creates a new Pen and does not dispose the old one.
                    framePen = new Pen(value, 2);
                }
            }

            public Rectangle FrameRectangle
            {
                set 
                { 
                    // The frame is inset by 4 px on each side. For example, (0,0,100,50) becomes
                    // (4,4,92,42).
                    frameRectangle = new Rectangle(value.X + 4, value.Y + 4, value.Width - 8, value.Height - 8);
                }
            }

            /// <summary>
            /// Draws the shape using the specified graphics, pen, and transformer.
            /// </summary>
            /// <param name="pe">A <see cref="PaintEventArgs"/> that contains the graphics to use to draw the shape.
            /// </param>
            /// <param name="transformer">A <see cref="ITransformer"/> that transforms between the graph and screen
            /// coordinates.</param>
            /// <exception cref="ArgumentNullException">Thrown when <paramref name="pe"/> is <see langword="null"/>
            /// </exception>
            public override void Draw(PaintEventArgs pe, ITransformer transformer)
            {
                if (pe == null)
                {
                    throw new ArgumentNullException("pe");
                }

                // Nothing is drawn for an empty list. The label needs at least one point.
                if (feedbackData.Count <= 0)
                {
                    return;
                }

                var graphics = pe.Graphics;
                // The caller's clip is restored at the end, so the dots cannot paint outside the
                // plot area and the later shapes are not affected.
                var clip = graphics.Clip;
                graphics.Clip = new Region(transformer.ScreenBounds);

                // feedback points
                foreach (FeedbackInfo feedbackPoint in feedbackData)
                {
                    Rectangle bounds = GetCircleBounds(transformer, GetLocation(feedbackPoint));
                    graphics.FillEllipse(redBrush, bounds);
                }

                // The label is anchored to the first feedback point only, right-aligned to its
                // dot.
                Rectangle cornerBounds = GetCircleBounds(transformer, GetLocation(feedbackData[0]));
                
                Font feedbackFont = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
                // In a spectrum graph the label goes 1 px below the dot, and in other graph types
                // 1 px above it.
                float yPos = graphType == GraphType.SpectrumGraph ? cornerBounds.Bottom + 1 : cornerBounds.Top - graphics.MeasureString(StringResource.strFeedback, feedbackFont).Height - 1;
                graphics.DrawString(StringResource.strFeedback, feedbackFont, Brushes.Black, new PointF(cornerBounds.Right-graphics.MeasureString(StringResource.strFeedback, feedbackFont).Width, yPos));

                // restore clip
                graphics.Clip = clip;
            }

            /// <summary>
            /// Draws the shape using Direct2D.
            /// </summary>
            /// <param name="renderTarget">The render target to draw on.</param>
            /// <param name="transformer">A <see cref="ITransformer"/> that transforms between the graph and screen
            /// coordinates.</param>
            public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
            {
                if (feedbackData.Count <= 0)
                {
                    return;
                }

                // Nothing is drawn for an empty list, before any clip is pushed. The push and pop
                // must stay paired in try/finally, or the render target keeps the clip.
                renderTarget.PushAxisAlignedClip(D3DBase.D2DUtility.CreateD2DRect(transformer.ScreenBounds), AntialiasMode.PerPrimitive);
                try
                {
                    Microsoft.WindowsAPICodePack.DirectX.Direct2D1.Brush redD2DBrush = D3DBase.D2DUtility.CreateBrush(renderTarget, redBrush.Color);

                    // feedback points
                    foreach (FeedbackInfo feedbackPoint in feedbackData)
                    {
                        // The Direct2D ellipse is centred on the point with RADIUS, which matches
                        // the GDI+ bounds used in the other Draw and in IsNearby.
                        renderTarget.FillEllipse(new Ellipse(D3DBase.D2DUtility.CreatePoint2F(TransformToScreen(transformer, GetLocation(feedbackPoint))), RADIUS, RADIUS), redD2DBrush);
                    }

                    Rectangle cornerBounds = GetCircleBounds(transformer, GetLocation(feedbackData[0]));

                    Font feedbackFont = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
                    string feedbackString = StringResource.strFeedback;
                    System.Drawing.Size feedbackStringSize = D3DBase.DirectDrawControl.ScreenMeasureString(feedbackString, feedbackFont);
                    // Positioned by the same rule as the GDI+ path, using a screen-measured size
                    // for the string.
                    float yPos = graphType == GraphType.SpectrumGraph ? cornerBounds.Bottom + 1 : cornerBounds.Top - feedbackStringSize.Height - 1;
                    float xPos = cornerBounds.Right - feedbackStringSize.Width;

                    renderTarget.DrawText(StringResource.strFeedback, D3DBase.D2DUtility.CreateTextFormat(feedbackFont), new RectF(xPos, yPos, xPos + feedbackStringSize.Width, yPos + feedbackStringSize.Height), D3DBase.D2DUtility.CreateBrush(renderTarget, Color.Black));
                }
                finally
                {
                    renderTarget.PopAxisAlignedClip();
                }
            }

            /// <summary>
            /// Determines if the specified screen point is near.
            /// </summary>
            /// <param name="screenPoint">The screen point.</param>
            /// <param name="transformer">A <see cref="ITransformer"/> that transforms between the graph and screen
            /// coordinates.</param>
            /// <returns>
            /// 	<c>true</c> if the specified screen point is near; otherwise, <c>false</c>.
            /// </returns>
            public override bool IsNearby(Point screenPoint, ITransformer transformer)
            {
                // The hit test uses each dot's square bounding box, not the circle.
                foreach (FeedbackInfo feedbackPoint in feedbackData)
                {
                    if (GetCircleBounds(transformer, GetLocation(feedbackPoint)).Contains(screenPoint))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Transforms a graph point to screen coordinates.
            /// </summary>
            /// <param name="transformer">The transformer to use.</param>
            /// <param name="point">The graph point.</param>
            /// <returns>Transformed point.</returns>
            protected Point TransformToScreen(ITransformer transformer, PointF point)
            {
                // This uses unzoomed coordinates, so the dots follow the unzoomed mapping of the
                // transformer.
                return transformer.ToScreenUnzoomed(point);
            }

            /// <summary>
            /// Transforms a screen point to graph coordinates.
            /// </summary>
            /// <param name="transformer">The transformer to use.</param>
            /// <param name="point">The screen point.</param>
            /// <returns>Transformed point.</returns>
            protected PointF TransformToGraph(ITransformer transformer, Point point)
            {
                return transformer.ToGraphUnzoomed(point);
            }

            private Rectangle GetCircleBounds(ITransformer transformer, PointF location)
            {
                Point p = TransformToScreen(transformer, location);
                return new Rectangle(p.X - RADIUS, p.Y - RADIUS, 2 * RADIUS, 2 * RADIUS);
            }

            /// <summary>
            /// In Rx0 view mode the absolute amplitude is plotted. Every other view mode plots the
            /// gain.
            /// </summary>
            private PointF GetLocation(FeedbackInfo fi)
            {
                float x = (float)fi.Frequency;
                float y = viewMode == ViewMode.Rx0 ? (float)fi.AmplitudeAbs : (float)fi.AmplitudeGain;
                return new PointF(x, y);
            }
        }
    }
}
