namespace IxbeVel.Immittance.Presentation.Reflex
{
	using System.Windows;
	using NorsaVel.MeasureControls;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// ReflexButtonPanel.xaml  ReflexButtonPanel  Interaction logic
	/// </summary>
	[ExcludeFromCodeCoverage]
	public partial class ReflexButtonPanel 
	{
		/// <summary>
		///  Private attribute for ShowLevels
		/// </summary>
		private static readonly DependencyProperty ShowLevelsProperty = DependencyProperty.Register("ShowLevels", typeof(bool), typeof(ReflexButtonPanel));

		/// <summary>
		///  Private attribute for HideButton2000
		/// </summary>
		private static readonly DependencyProperty HideButton2000Property = DependencyProperty.Register("HideButton2000", typeof(bool), typeof(ReflexButtonPanel));

		/// <summary>
		///  Private attribute for HideButton4000
		/// </summary>
		private static readonly DependencyProperty HideButton4000Property = DependencyProperty.Register("HideButton4000", typeof(bool), typeof(ReflexButtonPanel));

		/// <summary>
		///  Private attribute for HideButtonNoise
		/// </summary>
		private static readonly DependencyProperty HideButtonNoiseProperty = DependencyProperty.Register("HideButtonNoise", typeof(bool), typeof(ReflexButtonPanel));

		/// <summary>
		///  Constructor for the class 
		/// </summary>
		public ReflexButtonPanel()
			: base() 
		{
			// InitializeComponent must run first; it creates the named buttons and the probe tone
			// selector declared in the XAML, so nothing can touch them before this call.
			InitializeComponent();
		}

		/// <summary>
		/// Gets and sets public attribute for ShowLevelsProperty
		/// </summary>
		public bool ShowLevels
		{
			get
			{
				// The properties are registered without metadata, so an unset value reads back as
				// false and the cast never meets null.
				return (bool) GetValue(ShowLevelsProperty);
			}
			set
			{
				SetValue(ShowLevelsProperty, value);
			}
		}

		/// <summary>
		/// Gets and sets public attribute for HideButton2000Property
		/// </summary>
		public bool HideButton2000
		{
			get
			{
				// When false, which is the default, the 2000 button is not hidden.
				return (bool) this.GetValue(HideButton2000Property);
			}
			set
			{
				this.SetValue(HideButton2000Property, value);
			}
		}

		/// <summary>
		/// Gets and sets public attribute for HideButton4000Property
		/// </summary>
		public bool HideButton4000
		{
			get
			{
				return (bool) this.GetValue(HideButton4000Property);
			}
			set
			{
				this.SetValue(HideButton4000Property, value);
			}
		}

		/// <summary>
		/// Gets and sets public attribute for HideButtonNoiseProperty
		/// </summary>
		public bool HideButtonNoise
		{
			get
			{
				// Defaults to false like the other flags, so the noise button stays visible unless
				// a caller sets this.
				return (bool) this.GetValue(HideButtonNoiseProperty);
			}
			set
			{
				this.SetValue(HideButtonNoiseProperty, value);
			}
		}
	} // public partial class ReflexButtonPanel 
} // namespace IxbeVel.Immittance.Presentation.Reflex
