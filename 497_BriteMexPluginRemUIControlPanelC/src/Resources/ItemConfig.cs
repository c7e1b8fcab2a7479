using System.ComponentModel;
using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources
{
    /// <summary>
    /// One option of a REM measure button's context menu (a level, a duration, a signal, a button
    /// function, or the custom entry with its value box): Tag is the value the option stands for,
    /// HeaderContent what the menu shows (HeaderContentEx, where set, the vocal-effort text shown
    /// instead); the menus bind to HeaderContent, IsChecked, IsSeletable and Unit.
    /// </summary>
    public class ItemConfig : INotifyPropertyChanged
    {
        private object headerContent;
        private object headerContentEx;
        private bool isChecked;
        private bool isSeletable;

        public ItemConfig(object tag, object headerContent, bool isSeletable = true, bool isChecked = false, bool isCustom = false, string unit = null)
        {
            Tag = tag;
            this.headerContent = headerContent;
            this.isSeletable = isSeletable;
            this.isChecked = isChecked;
            IsCustom = isCustom;
            Unit = unit;
        }

        public ItemConfig(object tag, object headerContent, bool isSeletable, bool isChecked, object headerContentEx)
            : this(tag, headerContent, isSeletable, isChecked)
        {
            this.headerContentEx = headerContentEx;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Tag { get; set; }

        public ButtonFunction ButtonFunction { get; set; }

        public object HeaderContent
        {
            get { return headerContent; }
            set { headerContent = value; OnPropertyChanged("HeaderContent"); }
        }

        public object HeaderContentEx
        {
            get { return headerContentEx; }
            set { headerContentEx = value; OnPropertyChanged("HeaderContentEx"); }
        }

        public bool IsSeletable
        {
            get { return isSeletable; }
            set { isSeletable = value; OnPropertyChanged("IsSeletable"); }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        /// <summary> The entry whose value the user types in (shown with the dialog's value box). </summary>
        public bool IsCustom { get; private set; }

        /// <summary> The unit of the custom entry's value. </summary>
        public string Unit { get; private set; }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class ItemConfigHelper
    {
        /// <summary>
        /// Checks the option whose tag equals the value and unchecks the others.
        /// </summary>
        public static void SetSelectedValue<T>(T value, System.Windows.Controls.MenuItem menuItem)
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
