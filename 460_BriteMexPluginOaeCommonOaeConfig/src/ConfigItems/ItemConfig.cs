using System.ComponentModel;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration.ConfigItems
{
    /// <summary>
    /// One option of an OAE context-menu dialog (a level, a frequency, on/off, or the custom entry
    /// with its value box): Tag is the value the option stands for, HeaderContent what the menu
    /// shows; the dialog's menu items bind to HeaderContent, IsChecked and IsSeletable.
    /// </summary>
    public class ItemConfig : INotifyPropertyChanged
    {
        private object headerContent;
        private bool isChecked;

        public ItemConfig(object tag, object headerContent, bool isSeletable = true, bool isChecked = false, bool isCustom = false, string unit = null)
        {
            Tag = tag;
            this.headerContent = headerContent;
            IsSeletable = isSeletable;
            this.isChecked = isChecked;
            IsCustom = isCustom;
            Unit = unit;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Tag { get; set; }

        public object HeaderContent
        {
            get { return headerContent; }
            set { headerContent = value; OnPropertyChanged("HeaderContent"); }
        }

        public bool IsSeletable { get; private set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        /// <summary> The entry whose value the user types in (shown with the dialog's value box). </summary>
        public bool IsCustom { get; private set; }

        /// <summary> The unit of the custom entry's value (dB, Hz, %). </summary>
        public string Unit { get; private set; }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
