namespace BriteMex.Plugin.Aud.UI
{
  using System.Windows;
  using System.Windows.Forms;

  using BriteMex.GuiTools;

  /// <summary>
  /// Hosts a WPF element inside a panel
  /// </summary>
  /// <typeparam name="T">
  /// This argument has to be System.Windows.UIElement and
  /// it must have a default constructor
  /// </typeparam>
  public sealed class WpfHost<T> : PublicProcessKeyPreviewPanel where T : UIElement, new()
  {
    /// <summary>
    /// The Wpf Control that should be hosted
    /// </summary>
    private readonly T _wpfElement;

    /// <summary>
    /// The control used to host the Wpf control
    /// </summary>
    private readonly MyElementHost _host;

    /// <summary>
    /// Gets the hosted WpfElement
    /// </summary>
    internal T WpfElement
    {
      get
      {
        return this._wpfElement;
      }
    }

    /// <summary>
    /// Returns the ViewModel of the WpfElement.
    /// </summary>
    /// <returns>The ViewModel</returns>
    public object GetViewModel()
    {
      // Returns null when the hosted element does not implement IHasViewModel.
      var tmp = this.WpfElement as IHasViewModel;
      if (tmp == null)
      {
        return null;
      }

      return tmp.GetTheViewModel();
    }

    /// <summary>
    /// Initializes a new instance of the WpfHost class
    /// </summary>
    public WpfHost()
    {
      // The element is built with its default constructor, as the new() constraint requires, and
      // fills the panel through a docked host.
      this._wpfElement = new T();
      this._host = new MyElementHost { Dock = DockStyle.Fill, Child = this._wpfElement, Text = "ElementHost" };
      this.Controls.Add(this._host);
      this.Text = "WPFHost";
      this.Name = "BriteMex.Plugin.Aud.UI.WpfHost_T_";
    }
  }
}
