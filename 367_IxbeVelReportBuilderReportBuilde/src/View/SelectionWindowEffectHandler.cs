/*
 * Draws a rubber-band selection rectangle on an overlay canvas. The constructor clears the canvas,
 * adds a styled Rectangle and fixes the start point; SelectTo moves the end point, and
 * UpdateSelectionWindow turns both corners into WindowBounds and places the rectangle. Dispose
 * clears the canvas again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
	/// <summary>
	/// Provides selection effects by means of adding a rectangle to the UI
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class SelectionWindowEffectHandler : IDisposable
	{
		private readonly Canvas _dragCanvas;
		private readonly Point _startPos;
		private Point _endPos;
		private Rect _currentRect;
		private readonly Rectangle _visual;

		public Rect WindowBounds
		{
			get { return _currentRect; }
		}

		public SelectionWindowEffectHandler( Canvas dragCanvas, Point startPosition, Style selectionStyle )
		{
			_dragCanvas = dragCanvas;
			// Anything already on the canvas is removed, including effects from other handlers
			// sharing it.
			_dragCanvas.Children.Clear();

			_visual = new Rectangle();
			_visual.Style = selectionStyle;
			_dragCanvas.Children.Add(_visual);

			_startPos = startPosition;
			_endPos = _startPos;
			UpdateSelectionWindow();
		}

		public void SelectTo(Point endPos)
		{
			_endPos = endPos;
			UpdateSelectionWindow();
		}

		/// <summary>
		/// Needs to recalculate position and size based on start position and end position.
		/// </summary>
		private void UpdateSelectionWindow()
		{
			// Example: start (50, 80) and end (20, 100) give a rectangle from (20, 80) to (50,
			// 100), 30 by 20, so dragging in any direction works.
			double minX = Math.Min(_startPos.X, _endPos.X);
			double minY = Math.Min(_startPos.Y, _endPos.Y);
			double maxX = Math.Max(_startPos.X, _endPos.X);
			double maxY = Math.Max(_startPos.Y, _endPos.Y);

			_currentRect = new Rect(new Point(minX, minY), new Point(maxX, maxY));

			_visual.SetValue(Canvas.LeftProperty, _currentRect.Left);
			_visual.SetValue(Canvas.TopProperty, _currentRect.Top);
			_visual.Width = Math.Max(0, _currentRect.Width);
			_visual.Height = Math.Max(0, _currentRect.Height);
		}

		public void Dispose()
		{
			_dragCanvas.Children.Clear();
		}
	}
}
