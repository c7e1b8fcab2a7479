/*
 * Code-behind for a store-response control. When UseSecondaryStoreButtons is set, the first Loaded
 * event appends "2" to the names of the three store buttons, which gives a second instance of the
 * panel distinct button names.
 */
using System.Windows.Controls.Primitives;
using System.Windows;
using BriteMex.MeasureControl;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for StoreResponsePanel.xaml
    /// </summary>
    public partial class StoreResponsePanel : MeasureControl.MeasureControl
    {
        /// <summary>
        /// This guard stops repeated Loaded events from appending again, which would otherwise turn
        /// a name into "…22".
        /// </summary>
        bool nameUpdated = false;

        /// <summary>
        /// The flag must be set before the control first loads, because names are changed only in
        /// the Loaded handler.
        /// </summary>
        public bool UseSecondaryStoreButtons { get; set; }

        public StoreResponsePanel()
        {
            this.UseSecondaryStoreButtons = false;
            this.InitializeComponent();
            this.Loaded += StoreResponsePanel_Loaded;
        }

        void StoreResponsePanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.UseSecondaryStoreButtons && !nameUpdated)
            {
                nameUpdated = true;
                this.buttonStoreHeard.Name += "2";
                this.buttonStoreNotHeard.Name += "2";
                this.buttonStoreMaybeHeard.Name += "2";
            }
        }
    }
}
