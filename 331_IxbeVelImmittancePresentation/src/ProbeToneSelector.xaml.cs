using System.Windows.Controls;

namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// The probe-tone drop-down of the control panels; its view model is a ProbeToneSelectionVM.
    /// </summary>
    public partial class ProbeToneSelector : UserControl
    {
        public ProbeToneSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A tone the user picks (not the view model's own Freq shown back) is asked for; the shown tone follows once
        /// the settings take it.
        /// </summary>
        private void ProbeToneList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = DataContext as ProbeToneSelectionVM;
            if (vm != null && ProbeToneList.SelectedItem is int probeTone && probeTone != vm.Freq)
            {
                vm.SelectProbeToneCommand.Execute(probeTone);
            }
        }
    }
}
