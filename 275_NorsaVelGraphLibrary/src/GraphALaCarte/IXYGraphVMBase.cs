/*
 * View-model contract for an XY graph: its layer collection, load and layout commands, axis
 * bounds, and one value-to-view converter per axis.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using NorsaVel.GraphLibrary.GraphALaCarte.Converters;

namespace NorsaVel.GraphLibrary.GraphALaCarte
{
    public interface IXYGraphVMBase
    {
        ObservableCollection<IGraphLayer> Shapes { get; }
        ICommand GraphLoadedCommand { get; }
        ICommand LayoutUpdatedCommand { get; }
        double XMin { get; }
        double XMax { get; }
        double YMin { get; }
        double YMax { get; }

        IGraphViewConverter XConverter { get; }
        IGraphViewConverter YConverter { get; }
    }
}
