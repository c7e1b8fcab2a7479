/*
 * Loads the panel's XAML and, if its data context supports wheel-over handling at construction,
 * tags the right-level, left-level and frequency spin controls with adapters bound to that
 * context. It also exposes the data context as the panel's view model.
 */
using System.Windows;
using System.Windows.Controls;


namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// Interaction logic for AudiometerPanelWpf.xaml
  /// </summary>
  public partial class AudiometerPanelWpf : BriteMex.MeasureControl.MeasureControl, IHasViewModel
  {
    public AudiometerPanelWpf()
    {
      this.InitializeComponent();

      // Must follow InitializeComponent, which creates the named spin controls this step tags.
      SetupSupportForMouseScrolling();
    }


    private void SetupSupportForMouseScrolling()
    {
      var audiometerPanelWheelOver = this.DataContext as IAudiometerPanelWheelOver;
      // With no matching data context at this point, including null, no tags are set.
      if( audiometerPanelWheelOver==null ) { return; }

      this.RightUpDown.Tag = new WheelOverAdapter(audiometerPanelWheelOver, SpinUpDownId.RightSetLevelBar);
      this.LeftUpDown.Tag = new WheelOverAdapter(audiometerPanelWheelOver, SpinUpDownId.LeftSetLevelBar );
      this.FreqUpDown.Tag = new WheelOverAdapter(audiometerPanelWheelOver, SpinUpDownId.FreqBar);
    }


    public IAudiometerPanel GetViewModel()
    {
      // A data context of another type throws InvalidCastException, while null is returned as
      // null.
      return (IAudiometerPanel)this.DataContext;
    }


    public object GetTheViewModel()
    {
      return GetViewModel();
    }

  }
}
