/*
 * Code-behind for an ANL player measure control; its constructor only loads the XAML layout and it
 * adds no other logic.
 */
using BriteMex.Plugin.Aud.UI.AudiometerPanel;
using BriteMex.MeasureControl;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.ANL
{
    /// <summary>
    /// Interaction logic for ANLPlayer.xaml
    /// </summary>
    public partial class ANLPlayer : MeasureControl.MeasureControl
    {
        public ANLPlayer()
        {
            InitializeComponent();
        }
    }
}
