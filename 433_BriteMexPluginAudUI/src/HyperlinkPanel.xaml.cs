using System.Windows;

namespace BriteMex.Plugin.Aud.UI
{
  public partial class HyperlinkPanel : BriteMex.MeasureControl.MeasureControl
  {
    /// <summary>
    /// Initializes a new instance of the HyperlinkPanel class.
    /// Initializes a new instance of the <see cref="HyperlinkPanel"/> class.
    /// </summary>
    public HyperlinkPanel()
    {
      // Builds the two hyperlinks declared in the XAML; no click handlers are attached here.
      InitializeComponent();
    }
  }
}
