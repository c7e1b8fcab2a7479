/*
 * Code-behind for the ETFP graph control. The graph's loaded event is handed to a CommandRunner
 * together with the current view model, and the runner gets the view model again on every data
 * context change. Vertical drags of marker thumbs are stopped once a marker would leave the Y
 * range.
 */
namespace IxbeVel.Immittance.UIElements.ETFP
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using NorsaVel.GraphLibrary.GraphALaCarte;
	using NorsaVel.GraphLibrary.GraphALaCarte.Shapes;
	using NorsaVel.MeasureControls;

	/// <summary>
	/// Interaction logic for EtfpGraph.xaml
	/// </summary>
	[ExcludeFromCodeCoverage]
	public partial class EtfpGraph : MeasureControl
	{
		readonly CommandRunner _graphLoadedCommandRunner;

		public EtfpGraph()
		{
			this._graphLoadedCommandRunner = new CommandRunner();
			this.InitializeComponent();
			this.DataContextChanged += this.OnDataContextChanged;
		}

		private EtfpGraphVM ViewModel
		{
			get { return this.DataContext as EtfpGraphVM; }
		}

		private void GraphLoaded_Event(Object sender, RoutedEventArgs e)
		{
			this._graphLoadedCommandRunner.ExecuteCommandOrStoreArgument(e, this.ViewModel);
		}

		void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			this._graphLoadedCommandRunner.PossiblyExecuteCommand(this.ViewModel);
		}

		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			var tumb = (Thumb)sender;
			var shape = tumb.DataContext as TwoPointMarkerShape;
			if (shape == null)
			{
				return;
			}

			// The thumb's top plus the drag change is converted back to a Y data value. The drag
			// is marked handled if a quarter of the marker's ElementSize above or below that value
			// leaves YMin..YMax. Example: with YMax 400 and ElementSize 30, any value above 392.5
			// is handled.
			var value = this.ViewModel.YConverter.ConvertFromView(Canvas.GetTop(tumb) + e.VerticalChange);

			if (((value + (shape.ElementSize / 4.0)) > this.ViewModel.YMax) || ((value - (shape.ElementSize / 4.0)) < this.ViewModel.YMin))
			{
				e.Handled = true;
			}
		}
	}
}
