/*
 * Code-behind that turns routed drag, add, rubber-band selection, scroll and zoom events into
 * view-model calls for a report shown as a vertical stack of pages. Drags and adds each run in
 * three steps: a Starting handler builds an effect handler over an overlay canvas, Delta handlers
 * pass it offsets plus the point translated into the page under the cursor, and Completed handlers
 * pick a drop-target container or a page, call the view model and dispose the handler. Points move
 * between ReportBuilderGrid, DocumentGrid (holding every page) and each page's own coordinates.
 * FindAllPages and FindPage find the page under a DocumentGrid point by its Y.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IxbeVel.ReportBuilder.ReportBuilder.Common;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
	/// <summary>
	/// Interaction logic for ReportBuilderView.xaml
	/// </summary>
	[ExcludeFromCodeCoverage]
	public partial class ReportBuilderView : UserControl
	{
		/// <summary>
		/// View models of dragged containers that sit inside a GroupElementView; filled when a drag
		/// starts, read and then cleared when it completes, so such containers are only shifted by
		/// the drag offset and never re-homed to a page.
		/// </summary>
		private readonly HashSet<IContainerElementViewModel> _containersInGroups = new HashSet<IContainerElementViewModel>();
		private DragEffectHandler _dragEffectHandler;
		private AddEffectHandler _addEffectHandler;
		private SelectionWindowEffectHandler _selectionWindowEffectHandler;
		/// <summary>
		/// Together with _dragSnapLeft, the smallest top and left, in DocumentGrid space, over all
		/// dragged containers; DragDelta adds the mouse delta to this corner to find the page under
		/// the dragged group.
		/// </summary>
		private double _dragSnapTop;
		private double _dragSnapLeft;
		/// <summary>
		/// A point up to this far above a page's top already counts as that page in FindPage, so
		/// the gap between pages belongs to the page below it.
		/// </summary>
		private const double pagePadding = 20.0;

		/// <summary>
		///   The view model.
		/// </summary>
		private ReportBuilderViewModel ViewModel
		{
			// Null whenever DataContext is not a ReportBuilderViewModel, which several handlers
			// check before using it.
			get { return DataContext as ReportBuilderViewModel; }
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="ReportBuilderView" /> class.
		/// </summary>
		public ReportBuilderView( )
		{
			InitializeComponent( );
		}

		/// <summary>
		/// Starts a move drag: resets the snap corner, creates a DragEffectHandler on DragArea and
		/// registers each selected, visible container with its position in DocumentGrid space.
		/// </summary>
		private void DragStarting_Executed( object sender, ExecutedRoutedEventArgs e )
		{
			if( PageList == null )
			{
				return;
			}

			// MaxValue lets the first Math.Min take the first container's coordinates; if no
			// container is added they stay at MaxValue.
			_dragSnapTop = double.MaxValue;
			_dragSnapLeft = double.MaxValue;

			// Create effect handler
			_dragEffectHandler = new DragEffectHandler(DragArea, ViewModel.SnapService);
			
			var flashableContainers = DocumentGrid
				.FindAllChildrenOfType<ContainerElementView>()
				.Where(x => (x.IsSelected) && x.IsVisible)
				.ToList();

			foreach (ContainerElementView view in flashableContainers)
			{
				// Find position in document space
				RotateTransform r = new RotateTransform(view.ViewModel.Angle, view.ActualWidth / 2, view.ActualHeight / 2);
				// The inverse of the view's rotation about its centre is applied to its local
				// origin before translating to DocumentGrid; a container whose rotation has no
				// inverse is not added to the drag.
				if (r.Inverse != null)
				{
					Point p1 = r.Inverse.Transform(new Point(0, 0));
					Point p = view.TranslatePoint(p1, DocumentGrid);

					_dragSnapLeft = Math.Min(_dragSnapLeft, p.X);
					_dragSnapTop = Math.Min(_dragSnapTop, p.Y);

					// Add container
					_dragEffectHandler.Add(view, p);
				}

				// Group membership is recorded for every selected container, including one skipped
				// above.
				if(HasGroupParent(view))
				{
					_containersInGroups.Add(view.ViewModel);
				}
			}
		}

		/// <summary>
		/// Walks up the visual tree and returns true as soon as any ancestor is a GroupElementView.
		/// </summary>
		private static bool HasGroupParent(DependencyObject obj)
		{
			DependencyObject parent = VisualTreeHelper.GetParent(obj);
			while (parent != null)
			{
				if (parent is GroupElementView)
				{
					return true;
				}
				parent = VisualTreeHelper.GetParent(parent);
			}
			return false;
		}

		/// <summary>
		/// True if any visual ancestor ContainerElementView is selected; used to keep children of
		/// dragged containers out of the drop targets.
		/// </summary>
		private static bool IsParentSelected(DependencyObject obj)
		{
			DependencyObject parent = VisualTreeHelper.GetParent(obj);
			while (parent != null)
			{
				var c = parent as ContainerElementView;
				if (c != null)
				{
					if (c.IsSelected)
					{
						return true;
					}
				}
				parent = VisualTreeHelper.GetParent(parent);
			}
			return false;
		}

		/// <summary>
		/// Updates the drag preview on each mouse move; does nothing when no drag is in progress.
		/// </summary>
		private void DragDelta_Executed( object sender, ExecutedRoutedEventArgs e )
		{
			var args = (DragDeltaParameter) e.Parameter;

			// Transform from window space to document space
			if (_dragEffectHandler == null)
			{
				return;
			}
			List<FixedLayoutPageUserControl> allPages = FindAllPages();
			// Example: snap corner (100, 1500) and delta (10, -30) give (110, 1470) in
			// DocumentGrid, which is then translated into the coordinates of the page found there
			// for snapping.
			var newDragPos = new Point(_dragSnapLeft + args.DeltaX, _dragSnapTop + args.DeltaY);
			FixedLayoutPageUserControl householdingPage = FindPage(newDragPos, allPages);
			Point newDragPos2 = DocumentGrid.TranslatePoint(newDragPos, householdingPage);
			_dragEffectHandler.SetOffset(args.DeltaX, args.DeltaY, ViewModel.IsSnapping, newDragPos2);
		}

		/// <summary>
		/// Ends a move drag by choosing a destination for each dragged element, disposing the
		/// preview and sending all moves to the view model in one call.
		/// </summary>
		private void DragCompleted_Executed( object sender, ExecutedRoutedEventArgs e )
		{
			List<FixedLayoutPageUserControl> allPages = FindAllPages();
			if (PageList == null)
			{
				return;
			}

			// Dragged containers and their descendants are excluded so an element cannot be
			// dropped into itself; the list is reversed so later-found containers are tested
			// first.
			var possibleDropTargets =
				PageList
					.FindAllChildrenOfType<ContainerElementView>()
					.Where(x => !x.IsSelected && !IsParentSelected(x) && x.IsDropTarget && x.IsHitTestVisible)
					.Reverse()
					.ToList();

			var layoutPageMoves = new List<MoveContainerArgs>();
			var movesIfInsideLayoutElements = new List<MoveContainerIntoLayoutArgs>();

			// Shut off effect handler (return the controls)
			if (_dragEffectHandler != null && ViewModel != null)
			{
				foreach (IContainerElementViewModel element in _dragEffectHandler.GetAllElements())
				{
					// Grouped containers are moved by the raw drag offset with no target page.
					if (_containersInGroups.Contains(element))
					{
						layoutPageMoves.Add(new MoveContainerArgs(element, null, element.X + _dragEffectHandler.OffsetX, element.Y + _dragEffectHandler.OffsetY ));
						continue;
					}

					// While the page template is being edited, every element gets the same plain
					// offset move with no target page.
					if (ViewModel.IsEditingPageTemplate)
					{
						layoutPageMoves.Add(new MoveContainerArgs(element, null, element.X + _dragEffectHandler.OffsetX, element.Y + _dragEffectHandler.OffsetY ));
						continue;
					}

					Point newDocumentPosItem = _dragEffectHandler.GetNewDocPositionOfItem(element);

					// The first drop target whose bounds contain the element's new document
					// position takes the element into its layout; otherwise the element is
					// re-homed below.
					var firstHitLayoutElement = FirstHitLayoutElementOrDefault(possibleDropTargets, newDocumentPosItem);
					if (firstHitLayoutElement != null)
					{
						movesIfInsideLayoutElements.Add(
							new MoveContainerIntoLayoutArgs(element, firstHitLayoutElement.ViewModel));
					}
					else
					{
						// The element goes to the page under its new position, at coordinates
						// relative to that page.
						FixedLayoutPageUserControl newHouseHoldingPage = FindPage(newDocumentPosItem, allPages);
						Point pagePosition = DocumentGrid.TranslatePoint(newDocumentPosItem, newHouseHoldingPage);
						double newX = pagePosition.X;
						double newY = pagePosition.Y;

						layoutPageMoves.Add(new MoveContainerArgs(element, newHouseHoldingPage.ViewModel, newX, newY));
					}
				}

				// Shut it off
				DragEffectHandler rh = _dragEffectHandler;
				if (rh != null)
				{
					// The field is cleared before Dispose so later Delta commands see no drag in
					// progress.
					_dragEffectHandler = null;
					rh.Dispose( );
				}

				// Move all the containers to their correct locations
				ViewModel.MoveContainers(layoutPageMoves, movesIfInsideLayoutElements);
			}
			
			// Cleared even when the move was skipped because the handler or view model was null.
			_containersInGroups.Clear();
		}

		/// <summary>
		/// Starts dragging a new element from a definition; the preview starts at the source
		/// element's top-left in ReportBuilderGrid and gets the current zoom scales.
		/// </summary>
		private void AddStarting_Executed( object sender, ExecutedRoutedEventArgs e )
		{
			if (PageList != null)
			{
				var param = (ReportElementDefinitionViewModel) e.Parameter;

				IReportElement element = param.Preview;

				var fe = e.OriginalSource as FrameworkElement;
				// Without a FrameworkElement source no add handler is created, so AddDelta and
				// AddCompleted do nothing.
				if (fe == null)
				{
					return;
				}

				Point feP = fe.TranslatePoint(new Point(0, 0), ReportBuilderGrid);

				_addEffectHandler = new AddEffectHandler(AddArea, ViewModel.SnapService, param.ElementDefinition, element, feP, ViewModel.ZoomHandler.ZoomScaleX, ViewModel.ZoomHandler.ZoomScaleY);
			}
		}

		/// <summary>
		/// The handler's point is in ReportBuilderGrid space; it is converted to DocumentGrid to
		/// find the page and then to that page's coordinates for snapping.
		/// </summary>
		private void AddDelta_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var args = (DragDeltaParameter)e.Parameter;

			if (_addEffectHandler != null)
			{
				List<FixedLayoutPageUserControl> allPages = FindAllPages();

				// Transform from window space to document space
				Point sp = _addEffectHandler.GetPoint(args.DeltaX, args.DeltaY);
				Point p2 = ReportBuilderGrid.TranslatePoint(sp, DocumentGrid);
				FixedLayoutPageUserControl householdingPage = FindPage(p2, allPages);
				Point newDragPos2 = DocumentGrid.TranslatePoint(p2, householdingPage);

				_addEffectHandler.SetOffset(args.DeltaX, args.DeltaY, ViewModel.IsSnapping, newDragPos2);
			}
		}

		/// <summary>
		/// Ends an add drag by adding the element to a layout's flow or to the page under the drop
		/// point.
		/// </summary>
		private void AddCompleted_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			List<FixedLayoutPageUserControl> allPages = FindAllPages();
			if (PageList == null)
			{
				return;
			}

			if(_addEffectHandler == null)
			{
				return;
			}

			if (ViewModel == null)
			{
				return;
			}

			// Transform from window space to document space
			Point p = _addEffectHandler.PositionInCanvasSpace;
			// Only a drop with both DocumentGrid coordinates strictly positive adds anything; any
			// other drop adds nothing but still disposes the handler below.
			Point p2 = ReportBuilderGrid.TranslatePoint(p, DocumentGrid);

			// Ensure we are inside the document
			if ((p2.X > 0) && (p2.Y > 0))
			{
				// Capture all possible drop targets first
				var possibleDropTargets =
						PageList
						.FindAllChildrenOfType<ContainerElementView>()
						.Where(x => x.IsDropTarget && x.IsHitTestVisible)
						.Reverse()
						.ToList();

				// Hitting any drop target adds the definition to the flow, with no drop position
				// passed.
				if (FirstHitLayoutElementOrDefault(possibleDropTargets, p2) != null)
				{
					ViewModel.AddElementToFlow(_addEffectHandler.DefinitionToAdd);
				}
				else
				{
					// Otherwise the element is added to the page under the point at page-relative
					// coordinates.
					FixedLayoutPageUserControl newHPage = FindPage(p2, allPages);

					// Calculate new X and Y
					Point p3 = DocumentGrid.TranslatePoint(p2, newHPage);

					double x = p3.X;
					double y = p3.Y;

					// Add to new page and move to the correct location
					ViewModel.AddElement(_addEffectHandler.DefinitionToAdd, newHPage.ViewModel.PageId, x, y);
				}
			}

			// Shut it off
			AddEffectHandler rh = _addEffectHandler;
			if (rh != null)
			{
				_addEffectHandler = null;
				rh.Dispose();
			}
		}

		/// <summary>
		/// Tests candidates in list order in each target's local coordinates, so the target's
		/// transforms are included, and returns the first whose bounds contain the point, edges
		/// inclusive; null if none. Example: for a 200 by 100 target a local point (200, 50) is a
		/// hit, (200.1, 50) is not.
		/// </summary>
		private ContainerElementView FirstHitLayoutElementOrDefault(List<ContainerElementView> possibleDropTargets, Point positionInDocumentSpace)
		{
			ContainerElementView hitTarget = null;
			foreach (ContainerElementView target in possibleDropTargets)
			{
				Point positionRelativeToTarget = DocumentGrid.TranslatePoint(positionInDocumentSpace, target);

				if (positionRelativeToTarget.X >= 0 && positionRelativeToTarget.X <= target.ActualWidth &&
					positionRelativeToTarget.Y >= 0 && positionRelativeToTarget.Y <= target.ActualHeight)
				{
					hitTarget = target;
					break;
				}
			}

			return hitTarget;
		}

		/// <summary>
		/// Makes the page under the viewport centre the current page and records how far its top is
		/// scrolled out of view.
		/// </summary>
		private void DocumentViewer_ScrollChanged( object sender, ScrollChangedEventArgs e )
		{
			if (ViewModel != null)
			{
				Point viewportCenter = GetFocusPointOf(DocumentViewer);
				Point documentSpacePoint = DocumentViewer.TranslatePoint(viewportCenter, DocumentGrid);

				// Find the page at the viewport center
				FixedLayoutPageUserControl page = FindPage(documentSpacePoint, FindAllPages());
				if (page != null)
				{
					Point pagePositionInViewerSpace = page.TranslatePoint(new Point(0, 0), DocumentViewer);
					// Example: a page top at -250 in viewer space with zoom 2 gives (250 + 10) / 2
					// = 130 unzoomed units; a top at 40 gives Math.Max(0, -30) = 0.
					double d = Math.Max(0, -pagePositionInViewerSpace.Y + 10) / ViewModel.ZoomHandler.ZoomScaleY;
					ViewModel.CurrentPageTopVisibleCutoff = d;

					IReportFixedPageViewModel newCurrentPage = page.ViewModel;
					// Assigned only on change so the view model is not notified on every scroll
					// tick.
					if (ViewModel.CurrentPage != newCurrentPage )
					{
						ViewModel.CurrentPage = newCurrentPage;
					}
				}
			}
		}

		private Point GetFocusPointOf(ScrollViewer DocumentViewer)
		{
			return new Point(DocumentViewer.ActualWidth / 2, DocumentViewer.ActualHeight / 2);
		}

		/// <summary>
		///   Returns the page on which the point exists
		/// </summary>
		private FixedLayoutPageUserControl FindPage( Point p, List<FixedLayoutPageUserControl> allPages )
		{
			// Relies on allPages being sorted top to bottom and returns the last page whose top
			// minus pagePadding lies above the point. Example: tops 0, 1120, 2240 and p.Y 1105
			// give the second page, p.Y 1100 the first; a point above the first page gives the
			// first page, and an empty list gives null.
			FixedLayoutPageUserControl previousPage = allPages.FirstOrDefault();

			foreach (FixedLayoutPageUserControl page in allPages)
			{
				if ( p.Y <= (GetTopOfPage( page ) - pagePadding) )
					break;

				previousPage = page;
			}

			return previousPage;
		}

		private double GetTopOfPage( FixedLayoutPageUserControl page )
		{
			return page.TranslatePoint( new Point( 0, 0 ), DocumentGrid ).Y;
		}

		/// <summary>
		///   Returns a list of all pages, sorted by order they appear from the top of the view
		/// </summary>
		private List<FixedLayoutPageUserControl> FindAllPages( )
		{
			// Empty when PageList is null; the ordering by top is what FindPage depends on.
			var result = new List<FixedLayoutPageUserControl>();
			if (PageList != null)
			{
				result.AddRange(PageList
									.FindAllChildrenOfType<FixedLayoutPageUserControl>()
									.OrderBy(x => GetTopOfPage(x)));
			}
			return result;
		}

		/// <summary>
		/// If an unloading page holds keyboard focus, raises KeyboardFocusLostCommand on this view,
		/// whose handler moves focus to DocumentGrid.
		/// </summary>
		private void Page_Unloaded( object sender, RoutedEventArgs e )
		{
			var element = sender as FrameworkElement;
			if(element!=null && element.IsKeyboardFocusWithin)
				ViewCommands.ExecuteKeyboardFocusLostCommand( this );
		}

		private void KeyboardFocusLostCommand_Executed( object sender, ExecutedRoutedEventArgs e )
		{
			DocumentGrid.Focus( );
		}

		/// <summary>
		/// A left press on DocumentGrid starts a rubber-band selection; capturing the mouse keeps
		/// Move and Up events arriving when the pointer leaves the grid.
		/// </summary>
		private void DocumentGrid_MouseDown( object sender, MouseButtonEventArgs e )
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				Point startPosition = e.GetPosition(DocumentGrid);

				var selectionStyle = (Style)FindResource("selectionRectangleStyle");
				_selectionWindowEffectHandler = new SelectionWindowEffectHandler(DragArea, startPosition, selectionStyle);
				DocumentGrid.CaptureMouse();
				e.Handled = true;
				DocumentGrid.Focus();
			}
		}

		private void DocumentGrid_MouseMove(object sender, MouseEventArgs e)
		{
			if (_selectionWindowEffectHandler != null)
			{
				Point endPosition = e.GetPosition(DocumentGrid);

				_selectionWindowEffectHandler.SelectTo(endPosition);
				e.Handled = true;
			}
		}

		/// <summary>
		/// On release, selects only containers lying wholly inside the rectangle and passes their
		/// selectable view models; capture is released even without a view model.
		/// </summary>
		private void DocumentGrid_MouseUp( object sender, MouseButtonEventArgs e )
		{
			if(_selectionWindowEffectHandler != null && e.LeftButton == MouseButtonState.Released)
			{
				Rect selection = _selectionWindowEffectHandler.WindowBounds;
				_selectionWindowEffectHandler.Dispose();
				_selectionWindowEffectHandler = null;

				List<ContainerElementView> containers = DocumentGrid.FindAllChildrenOfType<ContainerElementView>().Where(x => x.IsHitTestVisible && IsWithin(x, selection)).ToList();
				if(ViewModel != null)
				{
					IEnumerable<ISelectableContainerElementViewModel> elements = containers.Select(x => x.ViewModel).OfType<ISelectableContainerElementViewModel>();
					ViewModel.SetSelection(elements);
				}

				DocumentGrid.ReleaseMouseCapture();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Builds the container's box from its translated top-left and ActualWidth and
		/// ActualHeight, so partial overlap does not count.
		/// </summary>
		private bool IsWithin(ContainerElementView x, Rect selection)
		{
			Point topLeft = x.TranslatePoint(new Point(0,0), DocumentGrid);
			var rect = new Rect(topLeft, new Size(x.ActualWidth, x.ActualHeight));
			return selection.Contains(rect);
		}

		/// <summary>
		/// Forwards the slider's event args to the zoom command; ignored when there is no view
		/// model.
		/// </summary>
		private void Slider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (ViewModel == null)
			{
				return;
			}
			ViewModel.ZoomHandler.ZoomSliderCommand.Execute(e);
		}
	}
}
