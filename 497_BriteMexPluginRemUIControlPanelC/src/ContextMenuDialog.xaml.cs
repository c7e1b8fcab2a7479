/*
 * A WPF MenuItem that offers a list of preset numeric options plus an optional custom entry whose
 * numeric editor is bound to Value. AddOptions adds an option, or refreshes its header when an
 * option with the same Tag already exists. UpdateRadioButtons clamps Value and recomputes which
 * options are checked and selectable. Clicking an option stores its Tag as Value, or turns Off on
 * for the option tagged double.MinValue, and then rechecks. Editing the custom value writes the
 * value into the custom option's Tag and rechecks without bounds. OnApplyTemplate runs the first
 * recheck and sets guiLoaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
	/// <summary>
	/// Interaction logic for ContextMenuDialog.xaml
	/// </summary>
	public partial class ContextMenuDialog : MenuItem
	{
		#region Private fields

		public static readonly DependencyProperty TextBoxWidthProperty = DependencyProperty.Register("TextBoxWidth", typeof(double), typeof(ContextMenuDialog), new UIPropertyMetadata(40.0d));
		public static readonly DependencyProperty HeaderTextLengthProperty = DependencyProperty.Register("HeaderTextLength", typeof(double), typeof(ContextMenuDialog), new UIPropertyMetadata(30.0d));
		public static readonly DependencyProperty RegularExpressionProperty = DependencyProperty.Register("RegularExpression", typeof(string), typeof(ContextMenuDialog), new UIPropertyMetadata());
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(ContextMenuDialog), new UIPropertyMetadata());
		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(ContextMenuDialog), new UIPropertyMetadata());
		public static readonly DependencyProperty IncrementValueProperty = DependencyProperty.Register("IncrementValue", typeof(double), typeof(ContextMenuDialog), new UIPropertyMetadata());
		public static readonly DependencyProperty ValueFormatProperty = DependencyProperty.Register("ValueFormat", typeof(string), typeof(ContextMenuDialog), new UIPropertyMetadata());
		public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(ContextMenuDialog), new UIPropertyMetadata());
		/// <summary>
		/// Null means no number is currently chosen; the option-matching logic compares options
		/// against this value.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(ContextMenuDialog), new UIPropertyMetadata());
		public static readonly DependencyProperty HasCustomFieldProperty = DependencyProperty.Register("HasCustomField", typeof(bool), typeof(ContextMenuDialog), new UIPropertyMetadata(false));
		public static readonly DependencyProperty SelectAllOnGotFocusProperty = DependencyProperty.Register("SelectAllOnGotFocus", typeof(bool), typeof(ContextMenuDialog), new UIPropertyMetadata(false));

		/// <summary>
		/// Options in the order they were added; AddItem also puts every option into
		/// contextMenuDialog.Items, so the two stay parallel.
		/// </summary>
		ObservableCollection<ItemConfig> optionList;
		/// <summary>
		/// Set only at the end of OnApplyTemplate; until then, edits to the custom value leave Off
		/// unchanged.
		/// </summary>
		bool guiLoaded;
		/// <summary>
		/// True after the option tagged double.MinValue is clicked; in that state
		/// UpdateRadioButtons checks only that option.
		/// </summary>
		bool off;
		#endregion

		#region Constructors

		public ContextMenuDialog()
		{
			// DataContext is set before InitializeComponent so that bindings created during
			// initialization already resolve to this control.
			DataContext = this;
			InitializeComponent();
			optionList = new ObservableCollection<ItemConfig>();

			// The full double range means nothing is clamped until AddItem narrows the range for a
			// custom option.
			Maximum = Double.MaxValue;
			Minimum = Double.MinValue;
			IncrementValue = 1;
			// F0 is the standard fixed-point format with no decimal places.
			ValueFormat = "F0";

		}

		#endregion

		#region Public Properties

		public static readonly DependencyProperty CustomToolTipProperty = DependencyProperty.Register("ToolTip", typeof(string), typeof(ContextMenuDialog), new UIPropertyMetadata(string.Empty));

		public double TextBoxWidth
		{
			get
			{
				return (double)GetValue(TextBoxWidthProperty);
			}
			set
			{
				this.SetValue(TextBoxWidthProperty, value);
			}
		}

		public double HeaderTextLength
		{
			get
			{
				return (double)GetValue(HeaderTextLengthProperty);
			}
			set
			{
				this.SetValue(HeaderTextLengthProperty, value);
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
				this.SetValue(RegularExpressionProperty, value);
			}
		}

		public double Maximum
		{
			get
			{
				return (double)GetValue(MaximumProperty);
			}
			set
			{
				this.SetValue(MaximumProperty, value);
			}
		}

		public double Minimum
		{
			get
			{
				return (double)GetValue(MinimumProperty);
			}
			set
			{
				this.SetValue(MinimumProperty, value);
			}
		}

		public double IncrementValue
		{
			get
			{
				return (double)GetValue(IncrementValueProperty);
			}
			set
			{
				this.SetValue(IncrementValueProperty, value);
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
				this.SetValue(ValueFormatProperty, value);
			}
		}
		public string Unit
		{
			get
			{
				return (string)GetValue(UnitProperty);
			}
			set
			{
				this.SetValue(UnitProperty, value);
			}
		}

		public double? Value
		{
			get
			{
				return (double?)GetValue(ValueProperty);

			}
			set
			{
				this.SetValue(ValueProperty, value);
			} 
		}

		public bool HasCustomField
		{
			get
			{
				return (bool)GetValue(HasCustomFieldProperty);
			}
			set
			{
				this.SetValue(HasCustomFieldProperty, value);
			}
		}

		public bool SelectAllOnGotFocus
		{
			get
			{
				return (bool)GetValue(SelectAllOnGotFocusProperty);
			}
			set
			{
				SetValue(SelectAllOnGotFocusProperty, value);
			}
		}
		
		public string CustomToolTip
		{
			get
			{
				return (string)GetValue(CustomToolTipProperty);
			}
			set
			{
				SetValue(CustomToolTipProperty, value);
			}
		}

		/// <summary>
		/// A plain field rather than a dependency property, so changing it raises no change
		/// notification.
		/// </summary>
		public bool Off { get => off; set => off = value; }

		#endregion

		#region Public methods
		/// <summary>
		/// Clamps Value into [minValue, maxValue] first; for example, Value 150 with a maximum of
		/// 100 becomes 100. The Off branch then checks only options whose Tag is a boxed
		/// double.MinValue and returns early. That early return leaves IsSeletable and the custom
		/// option unchanged.
		/// </summary>
		public void UpdateRadioButtons(bool calledFromCustom = false, double minValue = double.NegativeInfinity, 
			double maxValue = double.PositiveInfinity)
		{
			if (Value.HasValue)
				if (Value.Value > maxValue) Value = maxValue;
			if (Value.HasValue)
				if (Value.Value < minValue) Value = minValue;

			bool defaultIsChanged = false;
			if (Off)
			{
				foreach (var item in optionList)
				{
					if ((double)item.Tag == double.MinValue)
					{
						item.IsChecked = true;
						defaultIsChanged = true;
					}
					else
						item.IsChecked = false;
				}
				return;
			}

			foreach (var item in optionList)
			{
				// Tags are compared by their text; nullable equality treats two nulls as equal, so
				// a non-numeric tag matches when Value is null.
				var val = TryParseNullable(item.Tag.ToString());

				// When calledFromCustom is true, no preset is checked, so editing the custom value
				// to 5 does not also check a preset tagged 5.
				if (val == Value && item.IsCustom == false && calledFromCustom == false)
				{
					item.IsChecked = true;
					defaultIsChanged = true;
				}
				else
					item.IsChecked = false;

				
				// Options with unparsable tags keep their previous IsSeletable value.
				if (val != null)
				{
					if (val.Value >= minValue && val.Value <= maxValue)
						item.IsSeletable = true;
					else
						item.IsSeletable = false;
				}
			}

			var customItem = GetCustomItemConfig();
			if (customItem != null)
			{
				// The custom option is checked only when no preset matched and HasCustomField is
				// true.
				if (!defaultIsChanged && HasCustomField == true)
				{
					customItem.IsChecked = true;
				}
				else
				{
					customItem.IsChecked = false;
				}
			}
		}

		/// <summary>
		/// The default pattern is applied only when none was set beforehand; the first recheck uses
		/// infinite bounds, so Value is not clamped at this point.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (RegularExpression == null)
				RegularExpression = "^[0-9\\-]+$";
			
			this.UpdateRadioButtons();

			guiLoaded = true;
		}

		/// <summary>
		/// Duplicates are detected with Tag.Equals, which compares objects, so a boxed 5.0 and the
		/// string "5" count as different options. A value of -1 is the marker for leaving Value and
		/// the range unchanged.
		/// </summary>
		public void AddOptions(ItemConfig itemConfig, double headerTextWidth, double? value = -1, double minimum = 0, double maximum = 1)
		{
			var found = optionList.FirstOrDefault(a => a.Tag.Equals(itemConfig.Tag));
			// For an existing option, only its header is refreshed; value, minimum and maximum are
			// ignored.
			if(found!= null)
			{

				UpdateItem(itemConfig);
				return;
			}

			AddItem(itemConfig, headerTextWidth, value, minimum, maximum );
		}

		private void AddItem(ItemConfig itemConfig, double headerTextWidth,  double? value, double minimum, double maximum )
		{
			optionList.Add(itemConfig);
			if (itemConfig.IsCustom)
			{
				// A real value of -1 cannot be applied here; a null value is not -1, so null
				// clears Value and still sets the range.
				if (value != -1)
				{
					Value = value;
					this.Maximum = maximum;
					this.Minimum = minimum;
				}
				

				((Grid)(Resources["customMenuItemStyle"])).DataContext = this;
				itemConfig.HeaderContent = Resources["customMenuItemStyle"];

			}
			else
			{
				var label = new TextBlock
				{
					DataContext = this,
					Style = FindResource("TextBlockResource") as Style
				};
				if (itemConfig.HeaderContentEx == null)
					label.Text = itemConfig.HeaderContent.ToString();
				else
					label.Text = itemConfig.HeaderContentEx.ToString();
				// Each preset added overwrites HeaderTextLength, so the last one added determines
				// it.
				HeaderTextLength = headerTextWidth;
			}

			contextMenuDialog.Items.Add(itemConfig);
		}

		public string HeaderText
		{
			get
			{
				return (string)GetValue(HeaderTextProperty);
			}
			set
			{
				SetValue(HeaderTextProperty, value);
			}
		}


		public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register("HeaderText", typeof(string),
			typeof(ContextMenuDialog), new UIPropertyMetadata(string.Empty));

		/// <summary>
		/// Finds the option by Tag text rather than by Equals. The header prefers HeaderContentEx
		/// and falls back to HeaderContent. The header is copied both into optionList and into the
		/// matching menu items, and UpdateLayout then forces a layout pass.
		/// </summary>
		private void UpdateItem(ItemConfig itemConfig)
		{

			optionList.FirstOrDefault(a => a.Tag.ToString().Equals(itemConfig.Tag.ToString())).HeaderContentEx = itemConfig.HeaderContentEx;
			optionList.FirstOrDefault(a => a.Tag.ToString().Equals(itemConfig.Tag.ToString())).HeaderContent = itemConfig.HeaderContent;
			string tmpHeader = itemConfig.HeaderContentEx != null ? itemConfig.HeaderContentEx.ToString() : itemConfig.HeaderContent.ToString();
			if (contextMenuDialog != null)
				contextMenuDialog.Items.Cast<ItemConfig>().ToList().ForEach(a =>
				{
					if (a.Tag.ToString() == itemConfig.Tag.ToString())
					{
						a.HeaderContent = tmpHeader;
						a.HeaderContentEx = itemConfig.HeaderContentEx;
					}
				});

			this.UpdateLayout();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Uses the current culture, the same culture Tag.ToString produced its text with, so
		/// numeric tags convert back to the same number.
		/// </summary>
		private double? TryParseNullable(string val)
		{
			double outValue;
			return double.TryParse(val, out outValue) ? (double?)outValue : null;
		}

		/// <summary>
		/// Returns the first custom option, or null if there is none.
		/// </summary>
		private ItemConfig GetCustomItemConfig()
		{
			foreach (var item in optionList)
			{
				if (item.IsCustom)
					return item;
			}

			return null;
		}
		#endregion

		#region Event handlers

		private void MenuItem_Click(object sender, RoutedEventArgs e)
		{
			// e.Source must be a MenuItem whose Tag is an ItemConfig holding a boxed double; the
			// double.MinValue option sets Off and leaves Value unchanged.
			if ((double)((ItemConfig)((MenuItem)e.Source).Tag).Tag != double.MinValue)
			{
				Off = false;
				this.Value = TryParseNullable(((ItemConfig)((MenuItem)e.Source).Tag).Tag.ToString());
			}
			else
			{
				Off = true;
			}


			// Rechecks within the current Minimum and Maximum, so a clicked preset outside that
			// range is clamped back into it.
			if (((ItemConfig)((MenuItem)e.Source).Tag).IsCustom)
				UpdateRadioButtons(true, Minimum, Maximum);
			else
				UpdateRadioButtons(false, Minimum, Maximum);
		}

		/// <summary>
		/// A null new value restores the old one, as in the interval control. Otherwise the custom
		/// option takes the new number as its Tag and is checked, provided a custom option exists.
		/// </summary>
		private void numericUpdown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (e.NewValue == null)
			{
				Value = (double?)e.OldValue;
				return;
			}
			var custItemConfig = GetCustomItemConfig();
			if (custItemConfig != null)
			{
				// Before the template is applied, edits from initialization do not clear an Off
				// state that was chosen earlier.
				if (guiLoaded == true)
					Off = false;

				custItemConfig.IsChecked = true;
				custItemConfig.Tag = e.NewValue;
				UpdateRadioButtons(true, double.NegativeInfinity, double.PositiveInfinity);
			}
		}
		#endregion
	}
}
