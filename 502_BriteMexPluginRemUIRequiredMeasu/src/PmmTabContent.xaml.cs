using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{

/// <summary>
  /// Interaction logic for PmmTabContent.xaml
  /// </summary>
  public partial class PmmTabContent : UserControl
  {
    /// <summary>
    /// Builds the visual tree declared in PmmTabContent.xaml.
    /// </summary>
    public PmmTabContent()
    {
      InitializeComponent();
    }
  }
}
