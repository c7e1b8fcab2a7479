namespace BriteMex.Plugin.Aud.UI
{
  using System;
  using System.Windows;
  using System.Windows.Forms;

  using BriteMex.GuiTools;
  using BriteMex.Plugin.Aud.Data.Configuration;
  using BriteMex.Plugin.Aud.Logic;

  /// <summary>
  /// Hosts a WPF test view inside a panel and is the view of its test modality (IView): the
  /// modality and its process talk to the hosted view through this panel.
  /// </summary>
  /// <typeparam name="T">
  /// The WPF view; it must have a default constructor
  /// </typeparam>
  public sealed class WPFHostView<T> : PublicProcessKeyPreviewPanel, IView where T : UIElement, IWPFView, new()
  {
    /// <summary>
    /// The hosted view
    /// </summary>
    private readonly T _wpfElement;

    /// <summary>
    /// The control used to host the view
    /// </summary>
    private readonly MyElementHost _host;

    /// <summary>
    /// Initializes a new instance of the WPFHostView class: the view is built with its default
    /// constructor and given the audiometer and the configuration.
    /// </summary>
    public WPFHostView(IAudioDevice audiometer, IConfiguration config)
    {
      this._wpfElement = new T();
      this._wpfElement.Audiometer = audiometer;
      this._wpfElement.Configuration = config;
      // The keys the view turns into key messages go to this panel's key preview, as the keys of
      // a Windows Forms view would.
      this._wpfElement.ProcessKeyPreviewMsg += this.WpfElement_ProcessKeyPreviewMsg;
      this._host = new MyElementHost { Dock = DockStyle.Fill, Child = this._wpfElement, Text = "ElementHost" };
      this.Controls.Add(this._host);
      this.Text = "WPFHostView";
    }

    /// <summary>
    /// Gets the hosted view
    /// </summary>
    public T WPFElement
    {
      get
      {
        return this._wpfElement;
      }
    }

    /// <summary>
    /// Raised when the view requests a command.
    /// </summary>
    public event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest
    {
      add { this._wpfElement.CommandRequest += value; }
      remove { this._wpfElement.CommandRequest -= value; }
    }

    /// <summary>
    /// Raised when the view raises a named command.
    /// </summary>
    public event EventHandler<CommandEventArgs> Command
    {
      add { this._wpfElement.Command += value; }
      remove { this._wpfElement.Command -= value; }
    }

    public EarStates SelectedEar
    {
      get { return this._wpfElement.SelectedEar; }
      set { this._wpfElement.SelectedEar = value; }
    }

    /// <summary>
    /// The WPF views keep no notes.
    /// </summary>
    public string Notes
    {
      get { return string.Empty; }
      set { }
    }

    /// <summary>
    /// The WPF views keep no notes.
    /// </summary>
    public string NotesPrefix
    {
      get { return string.Empty; }
      set { }
    }

    public void SetPta(PtaInfo ptaInfo)
    {
      this._wpfElement.SetPta(ptaInfo);
    }

    public void SetCptAma(int cptAmaLeft, int cptAmaRight)
    {
      this._wpfElement.SetCptAma(cptAmaLeft, cptAmaRight);
    }

    public void SetSii(int siiLeft, int siiRight)
    {
      this._wpfElement.SetSii(siiLeft, siiRight);
    }

    public void Activate(bool activate)
    {
      this._wpfElement.Activate(activate);
    }

    /// <summary>
    /// The WPF views have no graph context menu of the tone views.
    /// </summary>
    public void OpenGraphContextMenu(GraphContextMenuMode menuMode)
    {
    }

    public void UpdateView(IAudioMeasurement audiogram)
    {
      this._wpfElement.UpdateView(audiogram);
    }

    public void UpdateReadonlyPartOfView(IAudioMeasurement audiogram)
    {
      this._wpfElement.UpdateReadonlyPartOfView(audiogram);
    }

    public void UpdateControl(IConfiguration config)
    {
      this._wpfElement.UpdateControl(config);
    }

    public void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
    {
      this._wpfElement.UpdateControl(meas, deltaMeas);
    }

    public void SetStimulusDescription(string description)
    {
      this._wpfElement.SetStimulusDescription(description);
    }

    private void WpfElement_ProcessKeyPreviewMsg(object sender, ProcessKeyPreviewMsgArgs e)
    {
      var msg = Message.Create(e.Hwnd, e.Msg, e.WParam, e.LParam);
      e.Handled = this.PublicProcessKeyPreview(ref msg);
    }
  }
}
