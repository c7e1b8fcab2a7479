/*
 * Holds the state of the ETFP pressure graph: fixed axis ranges and tick values, a collection of
 * two-point markers, and commands that turn user actions into events carrying CurveTag. Markers
 * get the current X and Y converters when added to the collection, and again each time
 * UpdConvertersOnAllShapes runs. The add and delete marker commands take screen points. Deleting
 * looks for a marker near the clicked height, while adding converts the click to data values and
 * proposes a closing point toward the opposite side of zero. The handlers never change
 * MarkerShapes themselves; they only raise events for listeners to act on.
 */
namespace IxbeVel.Immittance.UIElements.ETFP
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Media;
	using NorsaVel.GraphLibrary.GraphALaCarte;
	using NorsaVel.WpfMvvm;

	public class EtfpGraphVM : XYGraphVMBase, IHasCommand
	{
		/// <summary>
		/// Y data distance between the opening point of a new marker and its proposed closing
		/// point.
		/// </summary>
		const int _closeMarkerInterval = 30;
		/// <summary>
		/// Used two ways: as a screen margin around the click in FindMarkerShape, and as a data gap
		/// kept from YMin or YMax in GraphAddMarker.
		/// </summary>
		const int _closeMarkerMargin = 5;

		#region Construction

		public EtfpGraphVM()
			: base("EftpGraphVm")
		{
			//Data properties
			XMin = 0.0;
			XMax = 60.0;
			YMin = -600.0;
			YMax = 400.0;

			var sY = new DoubleCollection(
				new List<Double>() { -600, -500, -400, -300, -200, -100, 0, 100, 200, 300, 400 });

			YAxisValues = sY;

			// The handler is attached only to this collection, so markers added to it later get
			// converters pushed on add. A different collection assigned through the setter does
			// not get this handler.
			var newColl = new ObservableCollection<ITwoPointMarkerShape>();
			newColl.CollectionChanged += this.markerShapes_CollectionChanged;
			this.MarkerShapes = newColl;

			this.GraphDeleteCurveCommand = new DelegateCommand(this.GraphDeleteCurve);
			this.GraphSwapEarCommand = new DelegateCommand(this.GraphSwapEar);
			// Both marker commands take a screen Point. Their CanExecute checks decide whether the
			// bound UI action is enabled.
			this.GraphDeleteMarkerCommand = new DelegateCommand<Point>(this, this.GraphDeleteMarker, this.CanDeleteMarkerExecute);
			this.GraphAddMarkerCommand = new DelegateCommand<Point>(this, this.GraphAddMarker, this.CanAddMarkerExecute);
		}

		private void markerShapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only additions are handled. A Reset or Remove has no new items, so nothing is
			// updated.
			if (e.NewItems == null)
			{
				return;
			}

			foreach (var newItem in e.NewItems)
			{
				var item = newItem as ITwoPointMarkerShape;
				if (item != null)
				{
					item.UpdateConverters(this.XConverter, this.YConverter);
				}
			}
		}
		#endregion

		#region Data Bound Properties
		/// <summary>
		/// Passed unchanged in every ETFPCurveArgs so listeners can tell which curve an event
		/// belongs to.
		/// </summary>
		public object CurveTag { get; set; }

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024")]
		public ObservableCollection<ITwoPointMarkerShape> MarkerShapes
		{
			get { return GetValue<ObservableCollection<ITwoPointMarkerShape>>(); }
			set { SetValue(value); }
		}
		#endregion

		#region Graph Commands
		#region Command Properties

		/// <summary>
		/// Occurs when the graph delete curve command is run.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009", Justification = "Using standard MVVM")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public event EventHandler<ETFPCurveArgs> DeleteCurveEvent;

		/// <summary>
		/// Occurs when the graph swap ear command is run.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009", Justification = "Using standard MVVM")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public event EventHandler<ETFPCurveArgs> SwapEarEvent;

		/// <summary>
		/// Occurs when the graph add marker command is run.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009", Justification = "Using standard MVVM")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public event EventHandler<ETFPCurveArgs> AddMarkerEvent;

		/// <summary>
		/// Occurs when the graph delete marker command is run.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009", Justification = "Using standard MVVM")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public event EventHandler<ETFPCurveArgs> DeleteMarkerEvent;

		#endregion

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public ICommand GraphDeleteCurveCommand
		{
			get { return this.GetValue<ICommand>(); }
			set { this.SetValue<ICommand>(value); }
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public ICommand GraphDeleteMarkerCommand
		{
			get { return this.GetValue<ICommand>(); }
			set { this.SetValue<ICommand>(value); }
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public ICommand GraphAddMarkerCommand
		{
			get { return this.GetValue<ICommand>(); }
			set { this.SetValue<ICommand>(value); }
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024", Justification = "Using standard MVVM")]
		public ICommand GraphSwapEarCommand
		{
			get { return this.GetValue<ICommand>(); }
			set { this.SetValue<ICommand>(value); }
		}
		#endregion

		/// <summary>
		/// Exposes the base class's GraphLoadedCommand through IHasCommand.
		/// </summary>
		public ICommand Command
		{
			get { return this.GraphLoadedCommand; }
		}

		public bool DataEditable
		{
			get { return this.GetValue<bool>(); }
			set { this.SetValue(value); }
		}

		public bool MoreTubeOpeningsAllowed
		{
			get { return this.GetValue<bool>(); }
			set { this.SetValue(value); }
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024")]
		public DoubleCollection YAxisValues
		{
			get { return GetValue<DoubleCollection>(); }
			set { SetValue(value); }
		}

		#region Command Handlers

		private void GraphDeleteCurve()
		{
			if (this.DeleteCurveEvent != null)
			{
				// Curve-level events carry no shape, so ActiveShape is null.
				this.DeleteCurveEvent(this, new ETFPCurveArgs(this.CurveTag, null));
			}
		}

		private void GraphSwapEar()
		{
			if (this.SwapEarEvent != null)
			{
				this.SwapEarEvent(this, new ETFPCurveArgs(this.CurveTag, null));
			}
		}

		/// <summary>
		/// The clicked point is ignored; adding is allowed only while MoreTubeOpeningsAllowed is
		/// true.
		/// </summary>
		private bool CanAddMarkerExecute(Point point)
		{
			if (this.MoreTubeOpeningsAllowed)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Enabled only when FindMarkerShape finds a marker near the clicked height.
		/// </summary>
		private bool CanDeleteMarkerExecute(Point point)
		{
			if (this.FindMarkerShape(point) != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Builds a band of point.Y plus or minus the 5-pixel margin plus half the first marker's
		/// ScreenEleSize, exclusive at both ends. It returns the first marker in collection order
		/// with either screen point inside the band. X is not compared. Example: a click at Y=100
		/// with ScreenEleSize 20 gives a band of 85..115, so a marker whose ScreenP2.Y is 112
		/// matches. An empty collection gives null.
		/// </summary>
		private ITwoPointMarkerShape FindMarkerShape(Point point)
		{
			// Find the one marker shape that has been clicked on.
			var margin = _closeMarkerMargin;
			// Only the first marker's size sets the band width for every marker.
			var markerSize = this.MarkerShapes.FirstOrDefault() == null ? 0 : this.MarkerShapes.FirstOrDefault().ScreenEleSize / 2.0;

			var y0 = point.Y - margin - markerSize;
			var y1 = point.Y + margin + markerSize;

			foreach (var shape in this.MarkerShapes)
			{
				if (shape.ScreenP1.Y < y1)
				{
					if (shape.ScreenP1.Y > y0)
					{
						return shape;
					}
				}
				if (shape.ScreenP2.Y < y1)
				{
					if (shape.ScreenP2.Y > y0)
					{
						return shape;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// The lookup runs only when a listener exists. The event is raised even when no marker is
		/// near, and then ActiveShape is null.
		/// </summary>
		private void GraphDeleteMarker(Point point)
		{
			if (this.DeleteMarkerEvent != null)
			{
				var shape = this.FindMarkerShape(point);
				this.DeleteMarkerEvent(this, new ETFPCurveArgs(this.CurveTag, shape));
			}
		}

		/// <summary>
		/// Converts the screen click to data values for the opening point. A click at zero or above
		/// proposes a closing point 30 lower, but no lower than YMin + 5. A click below zero
		/// proposes one 30 higher, but no higher than YMax - 5. Examples: an opening at 350 gives
		/// 320, one at 10 gives -20, and one at -100 gives -70.
		/// </summary>
		private void GraphAddMarker(Point point)
		{
			if (this.AddMarkerEvent != null)
			{
				var dataXValue = this.XConverter.ConvertFromView(point.X);
				var dataYValueOpen = this.YConverter.ConvertFromView(point.Y);
				var posOpen = new Point(dataXValue, dataYValueOpen);

				Point posClose;
				if (dataYValueOpen >= 0)
				{
					var dy = Math.Max(dataYValueOpen - _closeMarkerInterval, this.YMin + _closeMarkerMargin);
					posClose = new Point(dataXValue, dy);
				}
				else
				{
					var dy = Math.Min(dataYValueOpen + _closeMarkerInterval, this.YMax - _closeMarkerMargin);
					posClose = new Point(dataXValue, dy);
				}
				var val = new AddPointShape(posOpen, posClose);
				this.AddMarkerEvent(this, new ETFPCurveArgs(this.CurveTag, val));
			}
		}

		/// <summary>
		/// Implements <see cref="ITwoValuePoint"/> used by the graph to add select values from the graph.
		/// </summary>
		private class AddPointShape : ITwoValuePoint
		{
			/// <summary>
			/// The opening point is the clicked position and the closing point is the computed one.
			/// Both are fixed once constructed.
			/// </summary>
			public AddPointShape(Point tubeOpening, Point tubeClosing)
			{
				this.ValueP1 = tubeOpening;
				this.ValueP2 = tubeClosing;
			}

			public Point ValueP1 { get; private set; }

			public Point ValueP2 { get; private set; }
		}
		#endregion

		/// <summary>
		/// Runs the base update, then hands the same converters to every marker so their screen
		/// points follow axis changes.
		/// </summary>
		protected override void UpdConvertersOnAllShapes()
		{
			base.UpdConvertersOnAllShapes();

			foreach (var shape in this.MarkerShapes)
			{
				shape.UpdateConverters(this.XConverter, this.YConverter);
			}
		}

		public string PressureUnitString
		{
			get { return this.GetValue<String>(); }
			set { this.SetValue(value); }
		}
	}

	/// <summary>
	/// Event data for graph commands. ActiveShape is null for curve delete and swap events, and may
	/// be null for marker delete when no marker was near the click.
	/// </summary>
	public class ETFPCurveArgs : EventArgs
	{
		public object CurveTag { get; private set; }
		public ITwoValuePoint ActiveShape { get; private set; }

		public ETFPCurveArgs(object curveTag, ITwoValuePoint shape)
		{
			this.CurveTag = curveTag;
			this.ActiveShape = shape;
		}
	}
}
