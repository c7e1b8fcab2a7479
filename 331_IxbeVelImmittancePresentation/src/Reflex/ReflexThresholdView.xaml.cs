namespace IxbeVel.Immittance.Presentation.Reflex
{
	using System.Diagnostics.CodeAnalysis;
	using NorsaVel.MeasureControls;

	/// <summary>
	/// ReflexThresholdView.xaml  ReflexThresholdView  Interaction logic
	/// </summary>
	[ExcludeFromCodeCoverage]
    public partial class ReflexThresholdView  {
		/// <summary>
		/// Constructor for the class 
		/// </summary>
		public ReflexThresholdView()
			: base() 
		{
			// InitializeComponent builds the graphs, live indicators and result table; the named
			// elements are null before it runs.
			this.InitializeComponent();
		}
	} // public partial class ReflexThresholdView 
} // namespace IxbeVel.Immittance.Presentation.Reflex
