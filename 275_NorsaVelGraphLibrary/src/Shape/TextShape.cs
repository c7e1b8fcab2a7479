using System.Windows.Media;
using NorsaVel.GraphLibrary.WpfHelpers;

namespace NorsaVel.GraphLibrary.Shape
{
    using System.Collections.Generic;

    using Layers.Series;

    /// <summary>
    /// The text shape to display the values above or next to the scatter symbol.
    /// </summary>
    public class TextShape : ScatterShape
    {
        /// <summary>
        /// Gets the text brush.
        /// </summary>
        /// <value>
        /// The text brush.
        /// </value>
        public Brush TextBrush
        {
            get { return GetValue<Brush>("TextBrush"); }
            private set
            {
                // The brush is frozen only when the value actually changes. This makes it
                // read-only and lets it be shared across threads. A null brush that counts as a
                // change would throw here.
                bool changed = SetValue("TextBrush", value);
                if (changed)
                {
                    this.TextBrush.Freeze();
                }
            }
        }

        /// <summary>
        /// Gets the direction in which the text is drawn.
        /// </summary>
        /// <value>
        /// The direction.
        /// </value>
        public TextDirections Direction
        {
            get { return GetValue<TextDirections>("Direction"); }
            private set { SetValue("Direction", value); }
        }

        /// <summary>
        /// Gets a value indicating whether [text wrapping].
        /// </summary>
        /// <returns>Whether or not the text should wrap.</returns>
        /// <value>
        /// <c>true</c> if [text wrapping]; otherwise, <c>false</c>.
        /// </value>
        public bool TextWrapping
        {
            get { return GetValue<bool>("TextWrapping"); }
            private set { SetValue("TextWrapping", value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextShape"/> class.
        /// </summary>
        public TextShape()
        {
            // The constructor applies the defaults through SetFormatting: a black brush, a size of
            // 10, the Right direction and no wrapping.
            this.UseCenterConversion = false;
            this.SetFormatting(Brushes.Black, 10);
        }

        /// <summary>
        /// Sets the text of a text package.
        /// </summary>
        /// <param name="textBrush">The brush used to render the text of the text package..</param>
        /// <param name="symbolSize">The symbolsize.</param>
        public void SetFormatting(Brush textBrush, double symbolSize)
        {
            // This overload always resets the direction to Right and turns wrapping off.
            this.SetFormatting(textBrush, symbolSize, TextDirections.Right);
        }

        /// <summary>
        /// Sets the text on the shape.
        /// </summary>
        /// <param name="textBrush">The brush used to render the text of the text package.</param>
        /// <param name="symbolSize">The symbolsize.</param>
        /// <param name="alignment">The alignment of the text.</param>
        /// <param name="textWrapping">Whether the text of a text package should wrap.</param>
        public void SetFormatting(Brush textBrush, double symbolSize, TextDirections alignment, bool textWrapping = false)
        {
            this.TextBrush = textBrush;
            this.SymbolSize = symbolSize;
            this.Direction = alignment;
            this.TextWrapping = textWrapping;
        }

        /// <summary>
        /// Resets the points.
        /// </summary>
        protected override void ResetPoints()
        {
            var graphSymbolPoints = new List<GraphSymbolPoint>();

            if (this.Symbols != null)
            {
                foreach (ISymbol item in this.Symbols)
                {
                    double viewx = this.XConverter.ConvertToView(item.X);
                    double viewy = this.YConverter.ConvertToView(item.Y);

                    var graphSymbolPoint = new GraphSymbolPoint(viewx, viewy, item);
                    // The divisor is 10 larger than the scatter aspect, so text scales smaller.
                    // For example, ranges of 700 and 350 with an aspect of 35 give 1050 / 45,
                    // about 23.3.
                    graphSymbolPoint.SymbolSize = this.IsScalable
                        ? (this.XConverter.ViewRange + this.YConverter.ViewRange) / (this.defaultAspect + 10)
                        : this.SymbolSize;
                    graphSymbolPoints.Add(graphSymbolPoint);
                }
            }

            this.Points = graphSymbolPoints;
        }
    }
}
