/*
 * Code-behind for the ETFP result column control; it only loads its XAML content through
 * InitializeComponent.
 */
namespace IxbeVel.Immittance.UIElements.ETFP
{
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;
	using NorsaVel.MeasureControls;

	/// <summary>
	/// Interaction logic for ETFPResultColumn.xaml
	/// </summary>
	[ExcludeFromCodeCoverage]
	public partial class ETFPResultColumn : MeasureControl
	{
		public ETFPResultColumn()
		{
			this.InitializeComponent();
		}
	}
}
