/*
 * Design-time property list with a main header and three name and value rows. The second value is
 * split by Environment.NewLine, so a two-line cell can be previewed.
 */
using System.Collections.ObjectModel;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    public class PropertyListVMDD : PropertyListVM
    {
        public PropertyListVMDD()
        {
            this.MainHeader = "Main Overskrift rjhshshs";
            this.Table = new ObservableCollection<PropertyListEntryVM>()
            {
                new PropertyListEntryVM("Navn", "AbeKat"),
                new PropertyListEntryVM("Tilstand", "Ked " + System.Environment.NewLine + "led"),
                new PropertyListEntryVM( "Prospekt", "Lykke")
            };
        }
    }
}
