/*
 * Report view for a decay graph whose data context should be a DecayGraphVM; the graph's loaded
 * event and later data context changes both go through one command runner with the current view
 * model.
 */
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.GraphLibrary.GraphALaCarte.Shapes;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using NorsaVel.WpfMvvm;
using NorsaVel.MeasureControls;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.UIElements.Decay {
    /// <summary>
    /// Interaction logic for DecayGraphForReport.xaml
    /// </summary>
    public partial class DecayGraphForReport : MeasureControl {

        readonly CommandRunner _graphLoadedCommandRunner;

        public DecayGraphForReport() {
            _graphLoadedCommandRunner = new CommandRunner();
            InitializeComponent();
            // Subscribed after InitializeComponent, so only data context changes after
            // construction reach the runner.
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Null when the data context is missing or not a DecayGraphVM, and the runner calls
        /// receive that null.
        /// </summary>
        private DecayGraphVM ViewModel { get { return DataContext as DecayGraphVM; } }

        private void GraphLoaded_Event(object sender, RoutedEventArgs e) {
            _graphLoadedCommandRunner.ExecuteCommandOrStoreArgument(e, ViewModel);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            _graphLoadedCommandRunner.PossiblyExecuteCommand(ViewModel);
        }


    }
}
