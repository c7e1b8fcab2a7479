using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// Interaction logic for MultiSpeakerPanel.xaml
  /// </summary>
	public partial class MultiSpeakerPanel : BriteMex.MeasureControl.MeasureControl
	{
    /// <summary>
    /// Initializes a new instance of the MultiSpeakerPanel class.
    /// MultiSpeakerPanel constructor.
    /// </summary>
		public MultiSpeakerPanel()
		{
			this.InitializeComponent();
		}

    /// <summary>
    /// UpdateControl.
    /// </summary>
    /// <param name="config">config parameter.</param>
    internal void UpdateControl(IConfiguration config)
    {
      // Only sockets 3 to 5 take names from the settings; Label_SP1 and Label_SP2 keep their XAML
      // content. A null config throws here.
      Label_SP3.Content = config.GeneralViewOptions.SpeakerNames.Socket3;
      Label_SP4.Content = config.GeneralViewOptions.SpeakerNames.Socket4;
      Label_SP5.Content = config.GeneralViewOptions.SpeakerNames.Socket5;
    }
	}
}
