/*
 * A menu item that shows a list of ItemConfig options as a single-choice group, plus an optional
 * "custom" option whose value comes from a numeric editor. AddOptions stores each option in
 * optionList and adds it to the contextMenuDialog items. Plain options get a styled TextBlock
 * header. The custom option gets the shared "customMenuItemStyle" Grid, bound to this control.
 * Clicks and editor changes update Value or the off flag, then call UpdateRadioButtons to
 * recompute every check mark. OnApplyTemplate fills a default RegularExpression, syncs the checks
 * once and sets guiLoaded, which the editor handler reads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.OaeConfiguration.ConfigItems;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public partial class ContextMenuDialog : MenuItem
    {
        #region Constructors

        public ContextMenuDialog()
        {
            // DataContext is set before InitializeComponent so the XAML bindings resolve against
            // this control's own dependency properties.
            DataContext = this;
            InitializeComponent();

            // Created after InitializeComponent but before any AddOptions or UpdateRadioButtons
            // call, both of which enumerate it.
            optionList = new ObservableCollection<ItemConfig>();

            // Bounds are unrestricted until AddOptions passes bounds with a custom item; an
            // increment of 1 with the standard "F0" format gives whole-number steps shown without
            // decimals.
            Maximum = double.MaxValue;
            Minimum = double.MinValue;
            IncrementValue = 1;
            ValueFormat = "F0";
        }

        #endregion

        #region Properties (Dependency)

        public static readonly DependencyProperty TextBoxWidthProperty = DependencyProperty.Register
        (
            "TextBoxWidth",
            typeof(double),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(40.0)
        );

        public double TextBoxWidth
        {
            get { return (double)GetValue(TextBoxWidthProperty); }
            set { SetValue(TextBoxWidthProperty, value); }
        }

        public static readonly DependencyProperty HeaderTextLengthProperty = DependencyProperty.Register
        (
            "HeaderTextLength",
            typeof(double),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(30.0)
        );

        public double HeaderTextLength
        {
            get { return (double)GetValue(HeaderTextLengthProperty); }
            set { SetValue(HeaderTextLengthProperty, value); }
        }

        /// <summary>
        /// Stays null unless set, and OnApplyTemplate only fills it when still null, so a value
        /// assigned earlier is kept.
        /// </summary>
        public static readonly DependencyProperty RegularExpressionProperty = DependencyProperty.Register
        (
            "RegularExpression",
            typeof(string),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(null)
        );

        public string RegularExpression
        {
            get { return (string)GetValue(RegularExpressionProperty); }
            set { SetValue(RegularExpressionProperty, value); }
        }

        /// <summary>
        /// The default value of this and the other double properties below is replaced by
        /// the constructor values before any read.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register
        (
            "Maximum",
            typeof(double),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(0.0)
        );

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register
        (
            "Minimum",
            typeof(double),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(0.0)
        );

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty IncrementValueProperty = DependencyProperty.Register
        (
            "IncrementValue",
            typeof(double),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(0.0)
        );

        public double IncrementValue
        {
            get { return (double)GetValue(IncrementValueProperty); }
            set { SetValue(IncrementValueProperty, value); }
        }

        public static readonly DependencyProperty ValueFormatProperty = DependencyProperty.Register
        (
            "ValueFormat",
            typeof(string),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(null)
        );

        public string ValueFormat
        {
            get { return (string)GetValue(ValueFormatProperty); }
            set { SetValue(ValueFormatProperty, value); }
        }

        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register
        (
            "Unit",
            typeof(string),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(null)
        );

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register
        (
            "Value",
            typeof(double?),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(null)
        );

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Only when true can the custom option become checked when no plain option matches Value.
        /// </summary>
        public static readonly DependencyProperty HasCustomFieldProperty = DependencyProperty.Register
        (
            "HasCustomField",
            typeof(bool),
            typeof(ContextMenuDialog),
            new UIPropertyMetadata(false)
        );

        public bool HasCustomField
        {
            get { return (bool)GetValue(HasCustomFieldProperty); }
            set { SetValue(HasCustomFieldProperty, value); }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Holds the same ItemConfig objects added to contextMenuDialog.Items, in the same order;
        /// GetCustomItemConfig and UpdateRadioButtons search it.
        /// </summary>
        private ObservableCollection<ItemConfig> optionList;

        /// <summary>
        /// Stays false until OnApplyTemplate runs; before then an editor change does not clear the
        /// off flag.
        /// </summary>
        private bool guiLoaded = false;

        private bool off;
        /// <summary>
        /// A plain field, not a dependency property, so setting it refreshes nothing;
        /// UpdateRadioButtons must be called afterwards.
        /// </summary>
        public bool Off
        {
            get { return this.off; }
            set { this.off = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Update the chected state of all radiobuttons
        /// </summary>
        public void UpdateRadioButtons(bool calledFromCustom = false)
        {
            // Set when a plain option matches; the custom option is then left unchecked.
            bool customValueIsCheckable = false;

            if (this.off == true)
            {
                // The items with a Tag set to minus infinite is the "Off" values.
                // Loop through the opion list and look for "Off"
                foreach (ItemConfig itemConfig in this.optionList)
                {
                    // Unboxes Tag directly, so in the off state every option's Tag must hold a
                    // boxed double.
                    if ((double)itemConfig.Tag == double.MinValue)
                    {
                        itemConfig.IsChecked = true;
                        customValueIsCheckable = true;
                    }
                    else
                    {
                        itemConfig.IsChecked = false;
                    }
                }
                // Returning here means the custom option is checked only if its own Tag is
                // double.MinValue.
                return;
            }
            else
            {
                // Loop through all menuItems, except the last one (custom), and check the item with a tag (value) matching the "Value" property.
                // Uncheck all other items.
                foreach (ItemConfig itemConfig in this.optionList)
                {
                    // Compares the reparsed Tag with the nullable Value; e.g. Tag 5.0 with Value 5
                    // checks that item. An unparsable Tag yields null and matches a null Value.
                    // With calledFromCustom, every plain option is unchecked.
                    if (this.TryParseNullable(itemConfig.Tag.ToString()) == Value && !itemConfig.IsCustom && !calledFromCustom)
                    {
                        itemConfig.IsChecked = true;
                        customValueIsCheckable = true;
                    }
                    else
                    {
                        itemConfig.IsChecked = false;
                    }
                }


                //Find the custom item config
                ItemConfig iocCustom = GetCustomItemConfig();

                if (iocCustom != null)
                {
                    // Example: tags 1, 5 and 10 with Value 7 match nothing, so the custom option
                    // is checked if HasCustomField is true.
                    if (!customValueIsCheckable && this.HasCustomField == true)
                    {
                        iocCustom.IsChecked = true;
                    }
                    else
                    {
                        iocCustom.IsChecked = false;
                    }
                }
            }
        }

        public override void OnApplyTemplate()
		{
            base.OnApplyTemplate();

            if (this.RegularExpression == null)
            {
                // Only digits and minus signs match this default pattern.
                this.RegularExpression = "^[0-9\\-]+$";
            }

            // Syncs the check marks with the options and Value added before the template was
            // applied.
            this.UpdateRadioButtons();

            this.guiLoaded = true;
        }

        /// <summary>
        /// A value of -1 means "none given": only a custom item with another value sets Value and
        /// the bounds. Otherwise minimum and maximum default to 0 and 1.
        /// </summary>
        public void AddOptions(ItemConfig itemConfig, double headerTextWidth, double? value = -1, double minimum = 0.0, double maximum = 1.0)
        {
            this.optionList.Add(itemConfig);
            if (itemConfig.IsCustom)
            {
                if (value != -1)
                {
                    this.Value = value;
                    this.Maximum = maximum;
                    this.Minimum = minimum;
                }
                ((Grid)this.Resources["customMenuItemStyle"]).DataContext = this;
                itemConfig.HeaderContent = this.Resources["customMenuItemStyle"];
            }
            else
            {
                TextBlock textBlock = new TextBlock();
                textBlock.DataContext = this;
                textBlock.Style = this.FindResource("TextBlockResource") as Style;
                // The header text is taken from the existing HeaderContent, so it must be set
                // before the call.
                textBlock.Text = itemConfig.HeaderContent.ToString();
                itemConfig.HeaderContent = textBlock;
                // Every plain option overwrites this, so the width passed with the last plain
                // option wins.
                this.HeaderTextLength = headerTextWidth;
            }
            // The order of AddOptions calls is the display order.
            this.contextMenuDialog.Items.Add(itemConfig);
        }

        #endregion

        #region Help functions
        /// <summary>
        /// double.TryParse here uses the current culture; e.g. "abc" gives null.
        /// </summary>
        private double? TryParseNullable(string val)
        {
            double outValue;
            //On failure return null.
            return double.TryParse(val, out outValue) ? (double?)outValue : null;
        }

        /// <summary>
        /// Returns the first custom option; any later ones are ignored.
        /// </summary>
        private ItemConfig GetCustomItemConfig()
        {
            foreach (ItemConfig itemConfig in this.optionList)
            {
                if (itemConfig.IsCustom)
                {
                    return itemConfig;
                }
            }
            return null;
        }

        #endregion
        #region Triggered functions
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked MenuItem's Tag must be an ItemConfig whose own Tag is a boxed double.
            // double.MinValue marks "Off" and leaves Value unchanged.
            if ((double)((ItemConfig)((MenuItem)e.Source).Tag).Tag != double.MinValue)
            {
                this.off = false;
                this.Value = this.TryParseNullable(((ItemConfig)((MenuItem)e.Source).Tag).Tag.ToString());
			}
			else
			{
                this.off = true;
			}
            if (((ItemConfig)((MenuItem)e.Source).Tag).IsCustom)
            {
                // Passing true unchecks every plain option, so the custom option is checked when
                // HasCustomField is true.
                this.UpdateRadioButtons(true);
            }
            else
            {
                this.UpdateRadioButtons();
			}
			
		}

        private void numericUpdown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A cleared editor puts the previous value back into Value and leaves the check marks
            // as they are.
            if (e.NewValue == null)
            {
                this.Value = (double?)e.OldValue;
                return;
            }

            ItemConfig custom = GetCustomItemConfig();

            if (custom != null)
            {
                if (this.guiLoaded)
                {
                    this.off = false;
                }
                custom.IsChecked = true;
                // The editor's value becomes the custom option's Tag. Before guiLoaded the off
                // flag can still be set; then UpdateRadioButtons takes the off branch and unchecks
                // this option, since its Tag is no longer double.MinValue.
                custom.Tag = e.NewValue;
                
                this.UpdateRadioButtons(true);
            }
        }
        #endregion
    }
}
