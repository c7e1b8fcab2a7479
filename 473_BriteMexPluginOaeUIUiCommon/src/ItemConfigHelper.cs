namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Windows.Controls;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration.ConfigItems;
    using BriteMex.Plugin.Oae.Common.Types;
    using NorsaVel.BinarySerializer;

    /// <summary>
    /// Fills and updates the option lists of the DP measure-button context menus: pass criteria
    /// (Off or a typed value), stop criteria (On/Off) and sweep direction. Every option is an
    /// ItemConfig whose Tag is the value it stands for; the menus' click handlers read it back.
    /// </summary>
    public static class ItemConfigHelper
    {
        /// <summary>
        /// A pass criterion: "Off" (tag double.MinValue, which ContextMenuDialog reads as off) and a
        /// custom field for the value in the given unit (none when null).
        /// </summary>
        public static void AddPassCriteria(ContextMenuDialog menuDialog, string unit)
        {
            menuDialog.AddOptions(new ItemConfig(double.MinValue, StringResources.strOff, true, false), 35);
            menuDialog.Unit = unit;
            menuDialog.AddOptions(new ItemConfig(-1.0, string.Empty, true, false, true, unit), 30);
            menuDialog.HasCustomField = true;
        }

        /// <summary>
        /// A stop criterion switched on or off: the options' tags are true and false.
        /// </summary>
        public static void AddStopCriteria(MenuItem menuItem)
        {
            menuItem.Items.Add(new ItemConfig(true, StringResources.strOn, true, false));
            menuItem.Items.Add(new ItemConfig(false, StringResources.strOff, true, false));
        }

        /// <summary>
        /// The two sweep directions, low to high and high to low.
        /// </summary>
        public static void AddSweepDirection(MenuItem menuItem)
        {
            menuItem.Items.Add(new ItemConfig(SweepDirection.LowToHigh, EnumTypeConverter.ConvertToString<SweepDirection>(SweepDirection.LowToHigh), true, false));
            menuItem.Items.Add(new ItemConfig(SweepDirection.HighToLow, EnumTypeConverter.ConvertToString<SweepDirection>(SweepDirection.HighToLow), true, false));
        }

        /// <summary>
        /// Checks the On or the Off option of a stop-criterion item.
        /// </summary>
        public static void UpdateOnOffContextMenu(MenuItem menuItem, bool on)
        {
            SetSelectedValue(on, menuItem);
        }

        /// <summary>
        /// Checks the option whose tag equals the value and unchecks the others.
        /// </summary>
        public static void SetSelectedValue<T>(T value, MenuItem menuItem)
        {
            foreach (object item in menuItem.Items)
            {
                ItemConfig itemConfig = item as ItemConfig;
                if (itemConfig != null)
                {
                    itemConfig.IsChecked = Equals(itemConfig.Tag, value);
                }
            }
        }
    }
}
