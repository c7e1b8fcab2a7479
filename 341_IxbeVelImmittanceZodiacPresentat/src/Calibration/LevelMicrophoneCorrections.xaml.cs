/*
 * Code-behind for the microphone-corrections view; its constructor only loads the XAML layout
 * through InitializeComponent.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
  using System.Windows;
  using System.Windows.Controls;
  using NorsaVel.MeasureControls;

  /// <summary>
  /// Interaction logic for LevelMicrophoneCorrections.xaml
  /// </summary>
  public partial class LevelMicrophoneCorrections : MeasureControl
  {
    public LevelMicrophoneCorrections()
    {
      this.InitializeComponent();
    }
  }
}
