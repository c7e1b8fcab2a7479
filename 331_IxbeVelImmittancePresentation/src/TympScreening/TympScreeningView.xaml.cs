/*
 * Code-behind for the tymp screening view; it forwards load, visibility and result-table size
 * events to the TympScreeningVm held as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    [ExcludeFromCodeCoverage]
    public partial class TympScreeningView : MeasureControl
    {
        public TympScreeningView()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Requires DataContext to already be a TympScreeningVm when the control loads, because the
		/// cast throws otherwise.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			((TympScreeningVm)DataContext).UpdateAll();
		}

		#region Visibility
		private void MeasureControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Acts only when the new value is a bool, passing true when the view becomes visible
			// and false when it is hidden.
			if (e.NewValue is bool)
			{
				bool newValue = (bool)e.NewValue;
				((TympScreeningVm)DataContext).VisibleChanged(newValue);
			}
		}
		#endregion Visibility

		/// <summary>
		/// The result table's list is fitted to the height its border gets.
		/// </summary>
		private void TympTableBorder_OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Unlike the other handlers, this one tolerates a missing or different DataContext and
			// then does nothing.
			var vm = DataContext as TympScreeningVm;
			if (vm != null)
			{
				vm.TympResultTableSizeChangedCommand.Execute(e);
			}
		}
    }
}
