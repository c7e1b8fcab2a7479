/*
 * Code-behind for the sequence play panel view; its constructor only loads the XAML-defined
 * content.
 */
using IxbeVel.Immittance.MeasurementSettings.Interface;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Immittance.Presentation
{
	[ExcludeFromCodeCoverage]
	public partial class SequencePlayPanel
	{
		public SequencePlayPanel() : base()
		{
			InitializeComponent();
		}
	}
}
