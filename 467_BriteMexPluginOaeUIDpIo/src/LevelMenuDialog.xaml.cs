namespace BriteMex.Plugin.Oae.UI.DpIo
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using BriteMex.GuiTools.WpfControls;
	using BriteMex.Plugin.Oae.UI.DpCommon;

	/// <summary>
	/// The level menu dialog allows the user to set up generation levels for the F1 and F2 signal generators so that
	/// distortion product measurements may be refreshed. This dialog appears within a MenuItem of the distortion
	/// product graph context menu.
	/// </summary>
	public partial class LevelMenuDialog : MenuItem
	{
		#region Instance Fields

		private WatermarkTextBox minTextBox;
		private WatermarkTextBox maxTextBox;
		private WatermarkTextBox stepTextBox;
		private WatermarkTextBox l1L2RelativeTextBox;

		#endregion  //Instance Fields

		#region Data Members

		/// <summary>
		/// The L1 L2 relative disabled.
		/// </summary>
		public const int l1l2RelativeDisabled = 999;

		/// <summary>
		/// L1 level minimum
		/// </summary>
		private const int l1Minimum = 15;

		/// <summary>
		/// L1 level maximum
		/// </summary>
		private const int l1Maximum = 75;

		/// <summary>
		/// L1 level average step minimum
		/// </summary>
		private const int l1StepMinimum = 1;

		/// <summary>
		/// L1 level average step maximum
		/// </summary>
		private const int l1StepMaximum = 25;

		#endregion  // Data Members

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="LevelMenuDialog"/> class.
		/// </summary>
		public LevelMenuDialog()
			: base()
		{
			InitializeComponent();
			// The dialog binds to its own dependency properties, so it is its own data context.
			this.DataContext = this;
			this.RegularExpression = "^[0-9\\-]+$";
		}
		#endregion //Constructor

		#region Instance Properties

		#region RegularExpression

		public static readonly DependencyProperty RegularExpressionProperty =
			DependencyProperty.Register("RegularExpression", typeof(string), typeof(LevelMenuDialog), new UIPropertyMetadata(null));

		/// <summary>
		/// Gets or sets the regular expression.
		/// </summary>
		public string RegularExpression
		{
			get { return (string)GetValue(RegularExpressionProperty); }
			set { SetValue(RegularExpressionProperty, value); }
		}

		#endregion // RegularExpression

		#region L1MinimumLevel

		public static readonly DependencyProperty L1MinimumLevelProperty =
			DependencyProperty.Register("L1MinimumLevel", typeof(int), typeof(LevelMenuDialog), new UIPropertyMetadata(0));

		/// <summary>
		/// Gets or sets the minimum L1 level.
		/// </summary>
		public int L1MinimumLevel
		{
			get { return (int)GetValue(L1MinimumLevelProperty); }
			set { SetValue(L1MinimumLevelProperty, value); }
		}

		#endregion // L1MinimumLevel

		#region L1MinimumAccepted

		public static readonly DependencyProperty L1MinimumAcceptedProperty =
			DependencyProperty.Register("L1MinimumAccepted", typeof(bool), typeof(LevelMenuDialog), new UIPropertyMetadata(false));

		/// <summary>
		/// Gets or sets a value indicating whether the L1 minimum level is accepted.
		/// </summary>
		public bool L1MinimumAccepted
		{
			get { return (bool)GetValue(L1MinimumAcceptedProperty); }
			set { SetValue(L1MinimumAcceptedProperty, value); }
		}

		#endregion //L1MinimumAccepted

		#region L1MaximumLevel

		public static readonly DependencyProperty L1MaximumLevelProperty =
			DependencyProperty.Register("L1MaximumLevel", typeof(int), typeof(LevelMenuDialog), new UIPropertyMetadata(0));

		/// <summary>
		/// Gets or sets the maximum L1 level.
		/// </summary>
		public int L1MaximumLevel
		{
			get { return (int)GetValue(L1MaximumLevelProperty); }
			set { SetValue(L1MaximumLevelProperty, value); }
		}

		#endregion // L1MaximumLevel

		#region L1MaximumAccepted

		public static readonly DependencyProperty L1MaximumAcceptedProperty =
			DependencyProperty.Register("L1MaximumAccepted", typeof(bool), typeof(LevelMenuDialog), new UIPropertyMetadata(false));

		/// <summary>
		/// Gets or sets a value indicating whether the L1 maximum level is accepted.
		/// </summary>
		public bool L1MaximumAccepted
		{
			get { return (bool)GetValue(L1MaximumAcceptedProperty); }
			set { SetValue(L1MaximumAcceptedProperty, value); }
		}

		#endregion // L1MaximumAccepted

		#region L2MinimumLevel

		public static readonly DependencyProperty L2MinimumLevelProperty =
			DependencyProperty.Register("L2MinimumLevel", typeof(int), typeof(LevelMenuDialog), new UIPropertyMetadata(0));

		/// <summary>
		/// Gets or sets the minimum L2 level.
		/// </summary>
		public int L2MinimumLevel
		{
			get { return (int)GetValue(L2MinimumLevelProperty); }
			set { SetValue(L2MinimumLevelProperty, value); }
		}

		#endregion // L2MinimumLevel

		#region L2MaximumLevel

		public static readonly DependencyProperty L2MaximumLevelProperty =
			DependencyProperty.Register("L2MaximumLevel", typeof(int), typeof(LevelMenuDialog), new UIPropertyMetadata(0));

		/// <summary>
		/// Gets or sets the maximum L2 level.
		/// </summary>
		public int L2MaximumLevel
		{
			get { return (int)GetValue(L2MaximumLevelProperty); }
			set { SetValue(L2MaximumLevelProperty, value); }
		}

		#endregion // L2MaximumLevel

		#region L1Step

		public static readonly DependencyProperty L1StepProperty =
			DependencyProperty.Register("L1Step", typeof(int), typeof(LevelMenuDialog), new UIPropertyMetadata(0));

		/// <summary>
		/// Gets or sets the L1 level average Step.
		/// </summary>
		public int L1Step
		{
			get { return (int)GetValue(L1StepProperty); }
			set { SetValue(L1StepProperty, value); }
		}

		#endregion //L1Step

		#region L1StepAccepted

		public static readonly DependencyProperty L1StepAcceptedProperty =
			DependencyProperty.Register("L1StepAccepted", typeof(bool), typeof(LevelMenuDialog), new UIPropertyMetadata(false));

		/// <summary>
		/// Gets or sets a value indicating whether the L1 average Step is accepted.
		/// </summary>
		public bool L1StepAccepted
		{
			get { return (bool)GetValue(L1StepAcceptedProperty); }
			set { SetValue(L1StepAcceptedProperty, value); }
		}

		#endregion // L1StepAccepted

		#region L2Step

		public static readonly DependencyProperty L2StepProperty =
			DependencyProperty.Register("L2Step", typeof(int), typeof(LevelMenuDialog), new UIPropertyMetadata(0));

		/// <summary>
		/// Gets or sets the L2 level average Step.
		/// </summary>
		public int L2Step
		{
			get { return (int)GetValue(L2StepProperty); }
			set { SetValue(L2StepProperty, value); }
		}

		#endregion // L2Step

		#region L2RelativeToL1

		public static readonly DependencyProperty L2RelativeToL1Property =
			DependencyProperty.Register("L2RelativeToL1", typeof(int), typeof(LevelMenuDialog), new UIPropertyMetadata(0));

		/// <summary>
		/// Gets or sets the L2 Step relative to L1.
		/// </summary>
		public int L2RelativeToL1
		{
			get { return (int)GetValue(L2RelativeToL1Property); }
			set { SetValue(L2RelativeToL1Property, value); }
		}

		#endregion //L2RelativeToL1

		#region L1L2RelativeAccepted

		public static readonly DependencyProperty L1L2RelativeAcceptedProperty =
			DependencyProperty.Register("L1L2RelativeAccepted", typeof(bool), typeof(LevelMenuDialog), new UIPropertyMetadata(false));

		/// <summary>
		/// Gets or sets a value indicating whether the L1L2 relative value is accepted.
		/// </summary>
		public bool L1L2RelativeAccepted
		{
			get { return (bool)GetValue(L1L2RelativeAcceptedProperty); }
			set { SetValue(L1L2RelativeAcceptedProperty, value); }
		}

		#endregion  //L1L2RelativeAccepted

		#region LevelStatus

		public static readonly DependencyProperty LevelStatusProperty =
			DependencyProperty.Register("LevelStatus", typeof(LevelValidationResult), typeof(LevelMenuDialog), new UIPropertyMetadata(LevelValidationResult.NoErrors));

		/// <summary>
		/// Gets or sets the level status.
		/// </summary>
		public LevelValidationResult LevelStatus
		{
			get { return (LevelValidationResult)GetValue(LevelStatusProperty); }
			set { SetValue(LevelStatusProperty, value); }
		}

		#endregion  //LevelStatus

		/// <summary>
		/// Gets a value indicating whether the dialog is validated.
		/// </summary>
		public bool Validated
		{
			// True only when the last validation gave NoErrors; validation runs on every text
			// change and on each refresh.
			get { return this.LevelStatus == LevelValidationResult.NoErrors; }
		}

		#endregion // Instance Properties

		#region Instance Methods

		/// <summary>
		/// Refreshes the values.
		/// </summary>
		/// <param name="l1MinimumLevel">The L1 minimum level.</param>
		/// <param name="l1MaximumLevel">The L1 maximum level.</param>
		/// <param name="l1Step">The L1 average step.</param>
		public void RefreshValues(int l1MinimumLevel, int l1MaximumLevel, int l1Step)
		{
			this.L1MinimumLevel = l1MinimumLevel;
			this.L1MaximumLevel = l1MaximumLevel;
			this.L1Step = l1Step;
			// The offset is shown only when L1 and L2 share the same step and the same shift at
			// both ends; for example L1 20 to 60 and L2 30 to 70 give 10. Otherwise 999 marks it
			// as disabled.
			if ((this.L1Step == this.L2Step) && (this.L2MaximumLevel - this.L1MaximumLevel == this.L2MinimumLevel - this.L1MinimumLevel))
			{
				this.L2RelativeToL1 = this.L2MinimumLevel - this.L1MinimumLevel;
			}
			else
			{
				this.L2RelativeToL1 = l1l2RelativeDisabled;
			}

			// Text boxes are null until OnApplyTemplate has run, so each refresh is guarded before
			// it pushes the new property values into its box.
			if (this.minTextBox != null)
			{
				this.minTextBox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
			}

			if (this.stepTextBox != null)
			{
				this.stepTextBox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
			}

			if (this.maxTextBox != null)
			{
				this.maxTextBox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
			}

			if (this.l1L2RelativeTextBox != null)
			{
				this.l1L2RelativeTextBox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
			}

			// Validation runs after the boxes are refreshed because it reads their text, not the
			// properties.
			this.ValidateLevelSettings();
		}

		#region WPF Support

		/// <summary>
		/// Executes when the apply template operation occurs.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// The boxes live inside the control template, so they can only be found here after the
			// template is applied; the refresh that follows fills and validates them.
			this.minTextBox = (WatermarkTextBox)this.Template.FindName("minimumTextBox", this);
			this.maxTextBox = (WatermarkTextBox)this.Template.FindName("maximumTextBox", this);
			this.stepTextBox = (WatermarkTextBox)this.Template.FindName("intervalTextBox", this);
			this.l1L2RelativeTextBox = (WatermarkTextBox)this.Template.FindName("relativeToL1TextBox", this);
			this.RefreshValues(this.L1MinimumLevel, this.L1MaximumLevel, this.L1Step);
		}

		#endregion  //WPF Support

		#region L1MinTB

		/// <summary>
		/// Handles the TextChanged event of the minimumTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
		private void minimumTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			WatermarkTextBox textBox = (WatermarkTextBox)sender;
			this.ValidateLevelSettings();
		}
		#endregion  //L1MinTB

		#region L2STEPTB

		/// <summary>
		/// Handles the TextChanged event of the intervalTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
		private void intervalTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			WatermarkTextBox textBox = (WatermarkTextBox)sender;
			this.ValidateLevelSettings();
		}
		#endregion  //L2STEPTB

		#region L1MaxTB

		/// <summary>
		/// Handles the TextChanged event of the maximumTextBox control.
		/// </summary>
		/// <param name="sender"> The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
		private void maximumTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			WatermarkTextBox textBox = (WatermarkTextBox)sender;
			this.ValidateLevelSettings();
		}
		#endregion  //L1MaxTB

		#region L2RelativeTB

		/// <summary>
		/// Handles the TextChanged event of the relativeToL1TextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
		private void relativeToL1TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			this.ValidateLevelSettings();
		}

		#endregion // L2RelativeTB

		#region TextBox Validation

		/// <summary>
		/// Validates the L1 minimum.
		/// </summary>
		/// <param name="textBox"> The text box.</param>
		private void ValidateL1Minimum(WatermarkTextBox textBox, out int minimumValue)
		{
			int displayedValue;
			if (int.TryParse(textBox.Text, out displayedValue))
			{
				// Besides the fixed 15 to 75 range the minimum must be strictly below the bound
				// L1MaximumLevel, so equal limits are refused by both checks.
				if (displayedValue >= l1Minimum && displayedValue <= l1Maximum && displayedValue < this.L1MaximumLevel)
				{
					this.L1MinimumAccepted = true;
					minimumValue = displayedValue;
				}
				else
				{
					this.L1MinimumAccepted = false;
					this.L1L2RelativeAccepted = false;
					minimumValue = int.MinValue;
				}
			}
			else
			{
				this.L1MinimumAccepted = false;
				this.L1L2RelativeAccepted = false;
				minimumValue = int.MinValue;
			}
		}

		/// <summary>
		/// Validates the L1 maximum.
		/// </summary>
		/// <param name="textBox">The text box.</param>
		private void ValidateL1Maximum(WatermarkTextBox textBox, out int maximumValue)
		{
			int displayedValue;
			if (int.TryParse(textBox.Text, out displayedValue))
			{
				// Compared against the bound L1MinimumLevel rather than the text being typed, so
				// acceptance depends on the last value pushed through the binding.
				if (displayedValue >= l1Minimum && displayedValue <= l1Maximum && displayedValue > this.L1MinimumLevel)
				{
					this.L1MaximumAccepted = true;
					maximumValue = displayedValue;
				}
				else
				{
					this.L1MaximumAccepted = false;
					this.L1L2RelativeAccepted = false;
					maximumValue = int.MinValue;
				}
			}
			else
			{
				this.L1MaximumAccepted = false;
				this.L1L2RelativeAccepted = false;
				maximumValue = int.MinValue;
			}
		}

		/// <summary>
		/// Validates the step size.
		/// </summary>
		/// <param name="textBox">The text box.</param>
		private void ValidateStepSize(WatermarkTextBox textBox, out int stepValue)
		{
			int displayedValue;
			if (int.TryParse(textBox.Text, out displayedValue))
			{
				if (displayedValue >= l1StepMinimum && displayedValue <= l1StepMaximum)
				{
					this.L1StepAccepted = true;
					stepValue = displayedValue;
				}
				else
				{
					this.L1StepAccepted = false;
					stepValue = int.MinValue;
				}
			}
			else
			{
				this.L1StepAccepted = false;
				stepValue = int.MinValue;
			}
		}

		/// <summary>
		/// Validates the level settings.
		/// </summary>
		private void ValidateLevelSettings()
		{
			// Every value starts at int.MinValue so a missing text box or rejected entry never
			// looks like a usable number.
			int l1Min = int.MinValue;
			int l1Max = int.MinValue;
			int l1Step = int.MinValue;
			int l1l2Diff = int.MinValue;

			if (this.minTextBox != null)
			{
				this.ValidateL1Minimum(this.minTextBox, out l1Min);
			}

			if (this.maxTextBox != null)
			{
				this.ValidateL1Maximum(this.maxTextBox, out l1Max);
			}

			if (this.stepTextBox != null)
			{
				this.ValidateStepSize(this.stepTextBox, out l1Step);
			}

			if (this.l1L2RelativeTextBox != null)
			{
				// An offset that does not parse ends validation early, so LevelStatus keeps
				// whatever it held before this call.
				if (!int.TryParse(this.l1L2RelativeTextBox.Text, out l1l2Diff))
				{
					this.L1L2RelativeAccepted = false;
					return;
				}
			}
			else
			{
				this.L1L2RelativeAccepted = false;
				return;
			}

			// The relative flag is only recomputed when both limits parsed and passed; otherwise
			// it keeps the false set by the limit validators, which cleared it on failure.
			if (this.L1MinimumAccepted && this.L1MaximumAccepted)
			{
				// The offset must keep both L1 minimum and maximum inside 15 to 75 once added; for
				// example min 20, max 70 with offset -10 gives 10, below 15, and is refused. The
				// value 999 always passes because it marks the offset as disabled.
				if (((l1Min + l1l2Diff <= l1Maximum) && (l1Min + l1l2Diff >= l1Minimum) && (l1Max + l1l2Diff <= l1Maximum) && (l1Max + l1l2Diff >= l1Minimum)) || (l1l2Diff == l1l2RelativeDisabled))
				{
					this.L1L2RelativeAccepted = true;
				}
				else
				{
					this.L1L2RelativeAccepted = false;
				}
			}

			// If level settings are all valid
			if (this.L1L2RelativeAccepted)
			{
				// and the number of steps is below 20
				if (this.L1StepAccepted && (int)Math.Ceiling((double)(l1Max - l1Min) / (double)l1Step) < 20)
				{
					this.LevelStatus = LevelValidationResult.NoErrors;
				}
				else
				{
					this.LevelStatus = LevelValidationResult.NumberOfPointsExceeded;
				}
			}
			else
			{
				this.LevelStatus = LevelValidationResult.RangeError;
			}
		}

		#endregion //TextBox Validation

		#endregion  //Instance Methods
	}

	/// <summary>
	/// Lists possible validation issues with the user's entered level information
	/// </summary>
	public enum LevelValidationResult
	{
		NoErrors,
		RangeError,
		NumberOfPointsExceeded
	}
}
