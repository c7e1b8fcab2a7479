/*
 * Code-behind for the tymp button panel view; when constructed it only loads its layout defined in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

using NorsaVel.MeasureControls;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    [ExcludeFromCodeCoverage]
    public partial class TympButtonPanel : MeasureControl
	{
		#region Constructors

		public TympButtonPanel()
		{
			this.InitializeComponent();
		}
		#endregion
	}
}
