/*
 * Draws separator lines over a Grid in OnRender, after the base rendering. Vertical lines fall on
 * the left edge of the first column and on the right edge of each column, spanning the full
 * ActualHeight. Horizontal lines do the same with rows and span ActualWidth. Every property setter
 * stores its value and calls InvalidateVisual so the next render uses it. Brush and thickness
 * changes also rebuild the single frozen Pen that all lines share.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Grid that draws lines at edges of all rows and columns.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class GridWithLines : Grid
    {
        /// <summary>
        /// Plain fields behind CLR properties, not dependency properties.
        /// </summary>
        private bool _drawHorizontalGridLines;
        private double _gridLineThickness;
        private Brush _gridLineBrush;
        private bool _drawVerticalGridLines;
        private int _skipTopHorizontalGridLines;
        private int _skipLeftVerticalGridLines;
        private Pen _pen;

        public GridWithLines()
        {
            // Defaults are lines in both directions, none skipped, 1 unit thick and dark gray.
            _drawHorizontalGridLines = true;
            _drawVerticalGridLines = true;
            _skipTopHorizontalGridLines = 0;
            _skipLeftVerticalGridLines = 0;
            _gridLineThickness = 1;
            _gridLineBrush = Brushes.DarkGray;
            // Builds the first pen so OnRender always has one.
            UpdatePen();
        }

        #region Properties

        /// <summary>
        /// Visibility of horizontal gridlines
        /// </summary>
        public bool DrawHorizontalGridLines
        {
            get { return _drawHorizontalGridLines; }
            set
            {
                _drawHorizontalGridLines = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Visibility of vertical gridlines
        /// </summary>
        public bool DrawVerticalGridLines
        {
            get { return _drawVerticalGridLines; }
            set
            {
                _drawVerticalGridLines = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Remove the top N horizontal gridlines
        /// </summary>
        public int SkipTopHorizontalGridLines
        {
            get { return _skipTopHorizontalGridLines; }
            set
            {
                _skipTopHorizontalGridLines = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Remove the left N vertical gridlines
        /// </summary>
        public int SkipLeftVerticalGridLines
        {
            get { return _skipLeftVerticalGridLines; }
            set
            {
                _skipLeftVerticalGridLines = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Color of gridlines
        /// </summary>
        public Brush GridLineBrush
        {
            get { return _gridLineBrush; }
            set
            {
                _gridLineBrush = value;
                UpdatePen();
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Thickness of gridlines
        /// </summary>
        public double Thickness
        {
            get { return _gridLineThickness; }
            set
            {
                _gridLineThickness = value;
                UpdatePen();
                InvalidateVisual();
            }
        }

        #endregion

        private void UpdatePen()
        {
            _pen = new Pen(_gridLineBrush, _gridLineThickness);
            // A frozen pen is immutable, which is why brush and thickness changes build a new pen
            // instead of editing this one.
            _pen.Freeze();
        }

       
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            if (_drawVerticalGridLines)
            {
                // The leading edge is drawn only when the skip count is 0, so any non-zero count,
                // negative included, removes it.
                if (_skipLeftVerticalGridLines == 0)
                {
                    //first vertical border can only be drawn if leftscale is 0
                    var firstCol = ColumnDefinitions.FirstOrDefault();
                    if (firstCol != null)
                    {
                        double x = firstCol.Offset;
                        dc.DrawLine(_pen, new Point(x, 0), new Point(x, ActualHeight));
                    }
                }

                int count = 0;
                foreach (var col in ColumnDefinitions)
                {
                    // count is 1 for the first column, so a skip of N hides the leading edge plus
                    // the right edges of the first N-1 columns, N lines in all. Example with three
                    // columns and a skip of 2: only the right edges of columns 2 and 3 are drawn.
                    // A skip of 0 or less draws every right edge.
                    if (++count >= _skipLeftVerticalGridLines)
                    {
                        double x = col.Offset + col.ActualWidth;
                        dc.DrawLine(_pen, new Point(x, 0), new Point(x, ActualHeight));
                    }
                }
            }

            if (_drawHorizontalGridLines)
            {
                if (_skipTopHorizontalGridLines == 0)
                {
                    //first horizontal border can only be drawn if topscale is 0
                    var firstRow = RowDefinitions.FirstOrDefault();
                    if (firstRow != null)
                    {
                        // Here x holds the y offset of the first row's top edge.
                        double x = firstRow.Offset;
                        dc.DrawLine(_pen, new Point(0, x), new Point(ActualWidth, x));
                    }
                }

                int count = 0;
                foreach (var col in RowDefinitions)
                {
                    // Same counting as for columns: a skip of N removes the top edge and the
                    // bottom edges of the first N-1 rows.
                    if (++count >= _skipTopHorizontalGridLines)
                    {
                        double x = col.Offset + col.ActualHeight;
                        dc.DrawLine(_pen, new Point(0, x), new Point(ActualWidth, x));
                    }
                }
            }
        }
    }
}
