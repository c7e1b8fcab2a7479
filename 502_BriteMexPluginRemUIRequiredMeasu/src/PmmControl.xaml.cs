/*
 * Code-behind for the WPF user control; the constructor loads the visual tree defined in its XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{
  /// <summary>
  /// Interaction logic for PmmControl.xaml
  /// </summary>
  public partial class PmmControl : UserControl
  {
    public PmmControl()
    {
      InitializeComponent();
    }

    private void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
      
    }
  }
}
