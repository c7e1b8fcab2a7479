/*
 * A view model holding the visibility of the QuickSIN score panel and its word and list texts. All
 * three are kept in the base class's name-keyed store, and the class has no logic of its own.
 */
using BriteMex.Plugin.Aud.UI.AudiometerPanel;
using NorsaVel.WpfMvvm;
using System.Windows;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    internal sealed class QuickSinScorePanelVm : ViewModelBase
    {

        public Visibility TheVisibility
        {
            get
            {
                return GetValue<Visibility>("TheVisibility");
            }

            set
            {
                SetValue<Visibility>("TheVisibility", value);
            }
        }

        public string WordText
        {
            get
            {
                return GetValue<string>("WordText");
            }

            set
            {
                SetValue<string>("WordText", value);
            }
        }

        public string ListText
        {
            get
            {
                return GetValue<string>("ListText");
            }

            set
            {
                SetValue<string>("ListText", value);
            }
        }
    }
}
