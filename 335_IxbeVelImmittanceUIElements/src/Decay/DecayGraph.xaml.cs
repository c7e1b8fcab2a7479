using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.UIElements.Decay
{
    [ExcludeFromCodeCoverage]
    public partial class DecayGraph
    {
        readonly CommandRunner _graphLoadedCommandRunner;

        public DecayGraph()
        {
            _graphLoadedCommandRunner = new CommandRunner();
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private DecayGraphVM VM
        {
            get { return (DecayGraphVM) DataContext; }
        }

        /// <summary>
        /// The graph area's load runs the view model's GraphLoadedCommand (its axis converters), as
        /// on the report's decay graph; it waits for a view model that comes after it.
        /// </summary>
        private void GraphLoaded_Event(object sender, RoutedEventArgs e)
        {
            _graphLoadedCommandRunner.ExecuteCommandOrStoreArgument(e, DataContext as DecayGraphVM);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _graphLoadedCommandRunner.PossiblyExecuteCommand(DataContext as DecayGraphVM);
        }

        /// <summary>
        /// Keeps the half-deflection marker between the stimulus begin and the graph's XMax,
        /// comparing in screen coordinates.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Any marker other than a half-deflection marker is dragged without limits.
            var markerShape = ((Thumb) sender).DataContext as VerticalHalfDeflectionMarkerShape;
            if (markerShape == null)
                return;
            // This is the position the marker would take after this delta.
            double xVal = (markerShape.ScreenP1.X + e.HorizontalChange);
            double maxXVal = markerShape.MarkerShapeConvertToView(VM.XMax);
            // Marking the event handled stops this move; whether the Thumb actually moves depends
            // on the drag handling outside this method.
            if (xVal > maxXVal)
            {
                e.Handled = true; // Don't allow going over the xMax value of the graph.
                return;
            }
            // FirstOrDefault gives null when no stimulus begin marker exists, and the lower limit
            // is then skipped.
            var stimBeginShape = (StimBeginShape) VM.MarkerShapes.FirstOrDefault(f => f is StimBeginShape);
            if (stimBeginShape != null)
            {
                if (xVal < stimBeginShape.ScreenP1.X)
                {
                    e.Handled = true; // Don't allow dragging in front of the stimulus begin.
                }
            }
        }
    }
}
