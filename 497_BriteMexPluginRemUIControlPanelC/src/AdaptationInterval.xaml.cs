/*
 * A WPF control built on MeasureControl that edits one integer interval within a minimum, maximum
 * and step, with its bindings resolved against the control's own properties. Callers set the range
 * and the starting value through Initialize. The value-change handler then forwards each non-null
 * new value to subscribers through IntervalChanged. A null new value instead restores the previous
 * value and raises nothing. Enabled keeps its own flag and copies it into IsEnabled.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using BriteMex.Plugin;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
	public partial class AdaptationInterval : BriteMex.MeasureControl.MeasureControl
	{
		/// <summary>
		/// The metadata default is empty, but the constructor replaces it with the resource string.
		/// </summary>
		public static readonly DependencyProperty AdaptationIntervalToolTipProperty = DependencyProperty.Register("AdaptationIntervalToolTip", typeof(string), typeof(AdaptationInterval), new UIPropertyMetadata(string.Empty));
		/// <summary>
		/// With no default in the metadata, Maximum, Minimum and IncrementValue start at 0 until
		/// the constructor or Initialize sets them.
		/// </summary>
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(AdaptationInterval), new UIPropertyMetadata());
		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(AdaptationInterval), new UIPropertyMetadata());
		public static readonly DependencyProperty IncrementValueProperty = DependencyProperty.Register("IncrementValue", typeof(int), typeof(AdaptationInterval), new UIPropertyMetadata());
		public static readonly DependencyProperty ValueFormatProperty = DependencyProperty.Register("ValueFormat", typeof(string), typeof(AdaptationInterval), new UIPropertyMetadata());
		/// <summary>
		/// Nullable so that an empty entry can be represented as null rather than a number.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int?), typeof(AdaptationInterval), new UIPropertyMetadata());
		public static readonly DependencyProperty RegularExpressionProperty = DependencyProperty.Register("RegularExpression", typeof(string), typeof(AdaptationInterval), new UIPropertyMetadata());
		/// <summary>
		/// Metadata default of 40 matches the width the constructor assigns again.
		/// </summary>
		public static readonly DependencyProperty TextBoxWidthProperty = DependencyProperty.Register("TextBoxWidth", typeof(double), typeof(AdaptationInterval), new UIPropertyMetadata(40d));

		/// <summary>
		/// Backing flag for Enabled, kept apart from IsEnabled, so reading Enabled returns the last
		/// value set through it.
		/// </summary>
		bool enabled;

		#region PublicEvents

		/// <summary>
		/// Raised only by the value-change handler, and only for a non-null new value.
		/// </summary>
		public event System.EventHandler<EventArgs<int>> IntervalChanged;
		#endregion

		#region Constructor
		public AdaptationInterval()
		{
			InitializeComponent();

			TextBoxWidth = 40;
			AdaptationIntervalToolTip = StringResource.strAdaptationInterval;
			IncrementValue = 1;
			RegularExpression = @"\d+";

			// Pointing DataContext at the control lets bindings without an explicit source read
			// this control's dependency properties.
			DataContext = this;
		}

		#endregion

		#region PublicMethods

		/// <summary>
		/// Stores the bounds before the value, with no checks: a minValue above maxValue, or a
		/// value outside the range, is kept exactly as given.
		/// </summary>
		public void Initialize(int value, int maxValue, int minValue)
		{
			Maximum = maxValue;
			Minimum = minValue;
			Value = value; 
		}

		/// <summary>
		/// A null NewValue, for example from a cleared entry, is replaced with OldValue and no
		/// event is raised; old 5 and new null leaves Value at 5.
		/// </summary>
		private void adaptationNumericUpDown1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (e.NewValue == null)
			{
				Value = (int?)e.OldValue;
				return;
			}
			
			// NewValue must be a boxed int here; any other boxed type makes the unboxing cast
			// throw InvalidCastException.
			OnIntervalChanged((int)e.NewValue);
		}


		#endregion

		#region Event Handlers

		/// <summary>
		/// The null check skips raising the event when nothing has subscribed.
		/// </summary>
		private void OnIntervalChanged(int value)
		{
			if (IntervalChanged != null)
				IntervalChanged(this, new EventArgs<int>(value));
		}
		#endregion

		#region Public Properties

		public string AdaptationIntervalToolTip
		{
			get
			{
				return (string)GetValue(AdaptationIntervalToolTipProperty);
			}
			set
			{
				SetValue(AdaptationIntervalToolTipProperty, value);
			}
		}

		public int Maximum
		{
			get
			{
				return (int)GetValue(MaximumProperty);
			}
			set
			{
				SetValue(MaximumProperty, value);
			}
		}

		public int Minimum
		{
			get
			{
				return (int)GetValue(MinimumProperty);
			}
			set
			{
				SetValue(MinimumProperty, value);
			}
		}

		public int IncrementValue
		{
			get
			{
				return (int)GetValue(IncrementValueProperty);
			}
			set
			{
				SetValue(IncrementValueProperty, value);
			}
		}

		public string ValueFormat
		{
			get
			{
				return (string)GetValue(ValueFormatProperty);
			}
			set
			{
				SetValue(ValueFormatProperty, value);
			}
		}

		public int? Value
		{
			get
			{
				return (int?)GetValue(ValueProperty);
			}
			set
			{
				SetValue(ValueProperty, value);
			}
		}

		public string RegularExpression
		{
			get
			{
				return (string)GetValue(RegularExpressionProperty);
			}
			set
			{
				SetValue(RegularExpressionProperty, value);
			}
		}

		public double TextBoxWidth
		{
			get
			{
				return (double)GetValue(TextBoxWidthProperty);
			}
			set
			{
				SetValue(TextBoxWidthProperty, value);
			}
		}

		/// <summary>
		/// The setter stores the flag and also sets IsEnabled; changing IsEnabled directly does not
		/// update what this getter returns.
		/// </summary>
		public bool Enabled 
		{
			get => enabled;
			set
			{
				enabled = value;
				IsEnabled = value;
			}
		}

		#endregion
	}
}
