/*
 * Code-behind for a numeric text box that shows its validation state. The grid binds to the
 * control itself. On Loaded, MinValue and MaxValue are copied into the numericValidation rule and
 * an error template is chosen from DockError. On every text change, IsValid is refreshed from the
 * text box's validation errors and the border is styled to match. Range values changed after
 * loading do not reach the rule.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.UserControls
{
	/// <summary>
	/// Interaction logic for NumericTextBoxControl.xaml
	/// </summary>
	public partial class NumericTextBoxControl : UserControl
	{
		/// <summary>
		/// Metadata default is the type's default value for value-type properties such as double, bool and Dock.
		/// </summary>
		public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(NumericTextBoxControl), new UIPropertyMetadata(0.0));
		/// <summary>
		/// Both bounds default to 0.0, so a control whose MinValue and MaxValue are never set
		/// accepts only 0 once the rule receives them on load.
		/// </summary>
		public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(NumericTextBoxControl), new UIPropertyMetadata(0.0));
		public static readonly DependencyProperty TextBoxValueProperty = DependencyProperty.Register("TextBoxValue", typeof(string), typeof(NumericTextBoxControl), new UIPropertyMetadata(null));
		public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register("IsValid", typeof(bool), typeof(NumericTextBoxControl), new UIPropertyMetadata(false));
		/// <summary>
		/// The property is registered under the name DockError, which is the name bindings must
		/// use, while the field is named ErrorDockProperty.
		/// </summary>
		public static readonly DependencyProperty ErrorDockProperty = DependencyProperty.Register("DockError", typeof(Dock), typeof(NumericTextBoxControl), new UIPropertyMetadata(default(Dock)));

		public double MinValue
		{
			get { return (double)GetValue(MinValueProperty); }
			set { SetValue(MinValueProperty, value); }
		}

		public double MaxValue
		{
			get { return (double)GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty, value); }
		}

		public string TextBoxValue
		{
			get { return (string)GetValue(TextBoxValueProperty); }
			set { SetValue(TextBoxValueProperty, value); }
		}

		public bool IsValid
		{
			get { return (bool)GetValue(IsValidProperty); }
			set { SetValue(IsValidProperty, value); }
		}

		public Dock DockError
		{
			get { return (Dock)GetValue(ErrorDockProperty); }
			set { SetValue(ErrorDockProperty, value); }
		}

		public NumericTextBoxControl()
		{
			InitializeComponent();


			grid.DataContext = this;

			Loaded += NumericTextBoxControl_Loaded;
			txtNumeric.TextChanged += txtNumeric_TextChanged;
		}

		void txtNumeric_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Validation.GetHasError reflects the binding's rules, so an invalid entry gets a red
			// 1-pixel border and a valid one hides the border with zero thickness.
			IsValid = !Validation.GetHasError(txtNumeric);
			if (!IsValid)
			{
				txtBorder.BorderBrush = Brushes.Red;
				txtBorder.BorderThickness = new Thickness(1.0);
			}
			else
			{
				txtBorder.BorderBrush = Brushes.Black;
				txtBorder.BorderThickness = new Thickness(0.0);
			}
		}


		void NumericTextBoxControl_Loaded(object sender, RoutedEventArgs e)
		{

			numericValidation.MinValue = MinValue;
			numericValidation.MaxValue = MaxValue;

			// Only Left selects the left template; Top, Right and Bottom all fall through to the
			// top template.
			if (DockError == Dock.Left)
			{
				var leftErrorTemplate = grid.Resources["leftErrorTemplate"] as ControlTemplate;
				Validation.SetErrorTemplate(txtNumeric, leftErrorTemplate);
			}
			else
			{
				var topErrorTemplate = grid.Resources["topErrorTemplate"] as ControlTemplate;
				Validation.SetErrorTemplate(txtNumeric, topErrorTemplate);
			}

		}
	}
}
