/*
 * Stacks up to three MaskingTableTextFields rows inside panel1, below a title label. The upper row
 * holds right-ear values, or the single row in monaural mode. A middle row holds left-ear values
 * in bilateral mode, and a bottom row shows tick marks. Each constructor runs InitializeComponent
 * and then Init, which builds the rows for the view mode, lays them out and fills their texts from
 * the graph's x axis through Draw. Row events are turned into this control's own events, tagged
 * with an ear. In manual entry mode, tabbing and focus move the visible text box between the upper
 * and middle rows. Values written through UpdateValueField are also cached per ear and read back
 * by GetTableValue.
 */
namespace BriteMex.Plugin.Aud.UI
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using BriteMex.BaseGraph;
  using BriteMex.GuiTools;
  using BriteMex.LowLevelUtility;
  using BriteMex.Plugin.Aud;

  /// <summary>
  /// User control that shows the masking values per frequency for one or both ears, aligned to the x axis of a graph.
  /// </summary>
  public partial class MaskingTable : UserControlNoDlgKeys
  {
    /// <summary>
    /// Raised with the ear other than the row's own: the upper row raises Left (Both in monaural
    /// mode) and the middle row raises Right.
    /// </summary>
    public event EventHandler<EventArgs<EarStates>> ToggleMeasurementEar;
    public event EventHandler<EventArgs<EarStates>> ChangeMeasurementEar;
    /// <summary>
    /// Raised only from the upper row's tab handler, in manual entry with monaural view mode.
    /// </summary>
    public event EventHandler<EventArgs<ThresholdTablePosition>> TabToNextControl;
    /// <summary>
    /// Raised with Both when a row's edit field gets focus in manual entry and the view mode is not
    /// bilateral.
    /// </summary>
    public event EventHandler<EventArgs<EarStates>> TresholdTableGotFocus;
    /// <summary>
    /// Changes from the upper row are reported with Right and from the middle row with Left,
    /// whatever the view mode.
    /// </summary>
    public event EventHandler<ThresholdValue> TresholdChanged;
    /// <summary>
    /// Raised after ActiveFrequency has been set to the frequency reported by either row.
    /// </summary>
    public event EventHandler<EventArgs<float>> ActiveFrequencyChanged;

    /// <summary>
    /// The masking value table of the right ear.
    /// </summary>
    private MaskingTableTextFields upperTable;

    /// <summary>
    /// The masking value table of the left ear.
    /// </summary>
    private MaskingTableTextFields middleTable;

    /// <summary>
    /// The tick mark number on the x axis for the audiogram table.
    /// </summary>
    private MaskingTableTextFields lowerTable;

    /// <summary>
    /// 0 screen position on the x axis
    /// </summary>
    private const int XPos = 0;

    #region Private

    /// <summary>
    /// Cache of left-ear values, filled from middle-row updates in bilateral mode and read by
    /// GetTableValue with Left.
    /// </summary>
    private Dictionary<int, int?> tableValuesLeft = new Dictionary<int, int?>();
    /// <summary>
    /// Cache of right-ear values, filled from upper-row updates in bilateral mode and read with
    /// Right.
    /// </summary>
    private Dictionary<int, int?> tableValuesRight = new Dictionary<int, int?>();
    /// <summary>
    /// Cache for the single-row case, filled by monaural updates and by the two-argument
    /// UpdateValueField, and read with Both.
    /// </summary>
    private Dictionary<int, int?> tableValues = new Dictionary<int, int?>();

    /// <summary>
    /// Readonly, so the rows Init builds for this mode stay matched to it; the first constructor
    /// keeps Bilateral.
    /// </summary>
    private readonly GraphViewMode _viewMode = GraphViewMode.Bilateral;

    /// <summary>
    /// Gates both the text refresh and the layout of the tick-mark row.
    /// </summary>
    private bool showTickMarks = true;
    /// <summary>
    /// Copied onto each row when it is created; Init resets it to None before any row exists.
    /// </summary>
    private BorderStyle borderStyle = BorderStyle.None;
    private string title = string.Empty;
    private bool enabled = true;
    /// <summary>
    /// Top of the first row, the title label's height plus 2, computed once in Init.
    /// </summary>
    private int firstYpos;
    /// <summary>
    /// Set only by the third constructor; the others leave it false, which turns off the focus and
    /// tab routing between rows.
    /// </summary>
    private readonly bool manualEntry;

    /// <summary>
    /// The third constructor does not set this, so Init's Draw uses the field's default until Draw
    /// is called with a range.
    /// </summary>
    private FrequencyRange frequencyRange;
    private bool _editable;
    #endregion
    /// <summary>
    /// Initializes a new instance of the <see cref="MaskingTable"/> class.
    /// </summary>
    /// <param name="baseGraph">The graph.</param>
    public MaskingTable(BriteMex.BaseGraph.BaseGraph baseGraph, FrequencyRange frequencyRange)
    {
      // Margins are cleared before the designer code runs; this class does not read them
      // afterwards.
      RightMargin = 0;
      LeftMargin = 0;
      this.frequencyRange = frequencyRange;
      // Must run before Init, which reads lblTitle.Height and adds rows to panel1.
      this.InitializeComponent();

      this.Init(baseGraph);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MaskingTable"/> class.
    /// </summary>
    /// <param name="baseGraph">The graph.</param>
    public MaskingTable(BriteMex.BaseGraph.BaseGraph baseGraph, GraphViewMode viewMode, FrequencyRange frequencyRange)
    {
      this.RightMargin = 0;
      this.LeftMargin = 0;
      this.frequencyRange = frequencyRange;
      this.InitializeComponent();
      // Assigned before Init because Init chooses the rows from it.
      this._viewMode = viewMode;
      this.Init(baseGraph);
    }

    /// <summary>
    /// Builds a manual-entry table; no frequency range is stored here.
    /// </summary>
    public MaskingTable(BriteMex.BaseGraph.BaseGraph baseGraph, GraphViewMode viewMode, bool isManualEntry)
    {
      RightMargin = 0;
      LeftMargin = 0;
      this.InitializeComponent();
      this._viewMode = viewMode;
      // Set before Init so Init can switch the rows into manual entry.
      manualEntry = isManualEntry;
      this.Init(baseGraph);
    }

    /// <summary>
    /// Determines whether [show tick marks].
    /// </summary>
    /// <value>
    /// <c>true</c> if [show tick marks]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowTickMarks
    {
      get
      {
        return this.showTickMarks;
      }

      set
      {
        this.showTickMarks = value;
        // Only changes visibility; rows are not moved until the next bounds change reaches
        // UpdateControls.
        lowerTable.Visible = this.showTickMarks;
      }
    }

    /// <summary>
    /// Updated from row events and used by SetRouting to place the chosen row's edit position.
    /// </summary>
    public float ActiveFrequency { get; set; }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title
    {
      get { return this.title; }

      set
      {
        this.title = value;
        // firstYpos was taken from the label in Init, so a title that changes the label's height
        // does not move the rows.
        this.lblTitle.Text = this.title;
      }
    }

    /// <summary>
    /// Gets or sets the left margin of the graph. This is the distance from the 0 frequency
    /// to the start of the graph drawing area. This has to be set in pixels.
    /// </summary>
    /// <value>The left margin.</value>
    public int LeftMargin { get; set; }

    /// <summary>
    /// Gets or sets the right margin of the graph. This is the distance from the 
    /// end of the graph drawing area to the end of the graph canvas. This has to be set in pixels.
    /// </summary>
    /// <value>The right margin.</value>
    public int RightMargin { get; set; }

    /// <summary>
    /// Show the text box whm this control is visible.
    /// </summary>
    public bool UpperTableTextBoxVisible
    {
      get
      {
        return upperTable.TextBoxVisible;
      }

      set
      {
        this.upperTable.TextBoxVisible = value;
      }
    }

    public bool Enabled
    {
      get
      {
        return enabled;
      }

      // In manual entry the upper row's text box is shown or hidden with the flag; the middle row
      // only changes editability, and the tick-mark row is not touched.
      set
      {
        enabled = value;

        if (upperTable != null)
        {
          if (manualEntry)
            upperTable.TextBoxVisible = enabled;
          upperTable.Editable = enabled;
        }

        if (middleTable != null)
        {
          middleTable.Editable = enabled;
        }
      }
    }

    public bool Editable
    {
      get
      {
        return _editable;
      }
      // Reaches all three rows. Rows created in Init copy _editable at creation, which is still
      // false there because no setter can run before the constructor ends.
      set
      {
        _editable = value;
        if (upperTable != null)
        {
          upperTable.Editable = _editable;
        }

        if (middleTable != null)
        {
          middleTable.Editable = _editable;
        }

        if (lowerTable != null)
        {
          lowerTable.Editable = _editable;
        }
      }
    }

    /// <summary>
    /// Left moves the middle row to ActiveFrequency and activates it; Right does the same for the
    /// upper row. Any other ear does nothing.
    /// </summary>
    public void SetRouting(EarStates earStates)
    {
      switch (earStates)
      {
        case EarStates.Left:
          // Position is set before activation so the shown text box opens at the active frequency.
          middleTable.SetPosition(ActiveFrequency);
          ActivateMiddleTable();
          break;

        case EarStates.Right:
          upperTable.SetPosition(ActiveFrequency);
          ActivateUpperTable();
          break;
      }
    }

    /// <summary>
    /// Updates the texts of the tables for the x axis of the graph and the given frequency range.
    /// </summary>
    /// <param name="baseGraph">The base graph.</param>
    /// <param name="frequencyRangeParam">The frequency range param.</param>
    public void Draw(BriteMex.BaseGraph.BaseGraph baseGraph, FrequencyRange frequencyRangeParam)
    {
      // Stored so that later text updates use the same range.
      this.frequencyRange = frequencyRangeParam;
      this.UpdateText(baseGraph.XAxis);
    }

    /// <summary>
    /// Each present row fills its fields from the axis and range. The tick-mark row is skipped
    /// while hidden, so showing it again keeps its old text until the next Draw.
    /// </summary>
    private void UpdateText(Axis xAxe)
    {
      if (this.showTickMarks)
      {
        lowerTable.UpdateAllTextFields(xAxe, this.frequencyRange);
      }

      if (upperTable != null)
      {
        upperTable.UpdateAllTextFields(xAxe, this.frequencyRange);
      }

      if (middleTable != null)
      {
        middleTable.UpdateAllTextFields(xAxe, this.frequencyRange);
      }
    }

    /// <summary>
    /// A null value is shown as empty text and cached as null. In bilateral mode, Right goes to the
    /// upper row and Left to the middle row, and Both is ignored. In monaural mode the ear is
    /// ignored. Example: (1000, 40, Left) in bilateral mode shows "40" in the middle row and sets
    /// tableValuesLeft[1000] to 40.
    /// </summary>
    public void UpdateValueField(int frequency, int? value, EarStates earState)
    {
      string strValue = value.HasValue ? value.Value.ToString() : string.Empty;
      if (_viewMode == GraphViewMode.Bilateral)
      {
        if (earState == EarStates.Right && upperTable != null)
        {
          upperTable.UpdateMaskingValue(frequency, strValue);
          AddValueToTable(tableValuesRight, frequency, value);
        }
        if (earState == EarStates.Left && middleTable != null)
        {
          middleTable.UpdateMaskingValue(frequency, strValue);
          AddValueToTable(tableValuesLeft, frequency, value);
        }
      }
      else
        if (_viewMode == GraphViewMode.Monaural)
        {
          if (upperTable != null)
          {
            upperTable.UpdateMaskingValue(frequency, strValue);
            AddValueToTable(tableValues, frequency, value);
          }
        }
    }

    /// <summary>
    /// Writes the upper row and tableValues in any view mode, so in bilateral mode the value is not
    /// seen by GetTableValue with Right.
    /// </summary>
    public void UpdateValueField(int frequency, int? value)
    {
      var valueString = string.Empty;
      if (value.HasValue)
      {
        valueString = value.Value.ToString();
      }
      if (upperTable != null)
      {
        upperTable.UpdateMaskingValue(frequency, valueString);
        AddValueToTable(tableValues, frequency, value);
      }
    }

    /// <summary>
    /// Inserts or overwrites, so a later value for the same frequency replaces the earlier one;
    /// null is stored as null.
    /// </summary>
    private static void AddValueToTable(Dictionary<int, int?> dictionary, int freq, int? value)
    {
      if (dictionary.ContainsKey(freq))
        dictionary[freq] = value;
      else
        dictionary.Add(freq, value);
    }

    /// <summary>
    /// A frequency never written and one written as null both return null.
    /// </summary>
    public int? GetTableValue(int frequency, EarStates earState)
    {
      switch (earState)
      {
        case EarStates.Left:
          return tableValuesLeft.ContainsKey(frequency) ? tableValuesLeft[frequency] : null;
        case EarStates.Right:
          return tableValuesRight.ContainsKey(frequency) ? tableValuesRight[frequency] : null;
        case EarStates.Both:
          return tableValues.ContainsKey(frequency) ? tableValues[frequency] : null;
      }
      return null;
    }

    /// <summary>
    /// Does nothing unless the table was built for manual entry.
    /// </summary>
    public void SetFocusToUpperEditBox(ThresholdTablePosition tablePosition)
    {
      if (manualEntry)
        upperTable.SetPosition(tablePosition);
    }

    public void SetFocusToUpperEditBox(float frequency)
    {
      if (manualEntry)
        upperTable.SetPosition(frequency);
    }

    public void UpperTable_Deactivate()
    {
      upperTable.Deactivate();
    }

    /// <summary>
    /// The rows are resized after the base class applies the bounds, so they take the new width.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
      UpdateControls(width);
    }

    /// <summary>
    /// Each raiser below checks for subscribers first, so raising with none attached does nothing.
    /// </summary>
    private void OnMeasurementEarToggle(EarStates earState)
    {
      if (ToggleMeasurementEar != null)
        ToggleMeasurementEar(this, new EventArgs<EarStates>(earState));
    }

    private void OnChangeMeasurementEar(EarStates earState)
    {
      if (ChangeMeasurementEar != null)
        ChangeMeasurementEar(this, new EventArgs<EarStates>(earState));
    }

    private void OnTabToNextControl(ThresholdTablePosition tablePosition)
    {
      if (TabToNextControl != null)
        TabToNextControl(this, new EventArgs<ThresholdTablePosition>(tablePosition));
    }

    private void OnThresHoldsTableGotFocus(EarStates earStates)
    {
      if (TresholdTableGotFocus != null)
        TresholdTableGotFocus(this, new EventArgs<EarStates>(earStates));
    }

    private void OnThresholdsTableValueChanged(float value, float freq, EarStates side)
    {
      if (TresholdChanged != null)
        TresholdChanged(this, new ThresholdValue(value, freq, side));
    }

    private void OnActiveFrequencyChanged(float frequency)
    {
      if (ActiveFrequencyChanged != null)
        ActiveFrequencyChanged(this, new EventArgs<float>(frequency));
    }

    /// <summary>
    /// Places the rows top-down from firstYpos at the full given width. There is a 6-pixel gap
    /// after the middle row only, and a hidden tick-mark row takes no space.
    /// </summary>
    private void UpdateControls(int width)
    {
      var yPos = firstYpos;

      if (upperTable != null)
      {
        upperTable.Width = width;
        upperTable.Location = new System.Drawing.Point(0, yPos);
        yPos += upperTable.Height;      
      }

      if (middleTable != null)
      {
        middleTable.Width = width;
        middleTable.Location = new System.Drawing.Point(0, yPos);
        yPos += middleTable.Height + 6;

      }

      if (lowerTable != null && showTickMarks)
      {
        lowerTable.Width = width;
        lowerTable.Location = new System.Drawing.Point(0, yPos);
        yPos += lowerTable.Height;
      }

      // Height is derived from the rows, so a height passed to SetBounds is replaced. Example:
      // title 13 high gives firstYpos 15; rows of 20 each give 15 + 20 = 35, + 20 + 6 = 61, + 20 =
      // 81, so Height is 83. Set only when it changes: setting it comes back here through SetBoundsCore.
      if (this.Height != yPos + 2)
        this.Height = yPos + 2;
    }

    private void middleTable_ChangeMeasurementEar(object sender, EventArgs<EarStates> e)
    {
      this.OnChangeMeasurementEar(e.Value);
    }

    /// <summary>
    /// The middle row is the left ear, so a toggle from it asks for Right.
    /// </summary>
    private void middleTable_MeasurementEarToggle(object sender, EventArgs e)
    {
      this.OnMeasurementEarToggle(EarStates.Right);
    }

    private void middleTable_ActiveFrequencyChanged(object sender, EventArgs<float> e)
    {
      ActiveFrequency = e.Value;
      this.OnActiveFrequencyChanged(ActiveFrequency);
    }

    /// <summary>
    /// While the middle row shows no text box, focus is passed on to the upper row;
    /// upperTable_GotFocus does the reverse.
    /// </summary>
    private void middleTable_GotFocus(object sender, EventArgs e)
    {
      if (middleTable != null && !middleTable.TextBoxVisible && upperTable != null)
      {
        upperTable.Focus();
      }
    }

    /// <summary>
    /// Moves focus off the rows onto the title label.
    /// </summary>
    private void middleTable_GiveAwayFocus(object sender, EventArgs e)
    {
      lblTitle.Focus();
    }

    /// <summary>
    /// Only in bilateral manual entry. Tabbing past the end of the left row does nothing. Tabbing
    /// back before its start puts the upper row at its end. Both that case and any other position
    /// then activate the upper row.
    /// </summary>
    private void middleTable_TabToNextControl(object sender, EventArgs<ThresholdTablePosition> e)
    {
      if (manualEntry && _viewMode == GraphViewMode.Bilateral)
      {
        if (e.Value == ThresholdTablePosition.End)
          return;
        else
          if (e.Value == ThresholdTablePosition.Start)
            upperTable.SetPosition(ThresholdTablePosition.End);

        this.ActivateUpperTable();
      }
    }

    /// <summary>
    /// In bilateral mode the focused middle row takes over the text box; otherwise the focus is
    /// reported outward as Both.
    /// </summary>
    private void middleTable_EditFieldGotFocus(object sender, EventArgs e)
    {
      if (manualEntry)
      {
        if (_viewMode == GraphViewMode.Bilateral)
          this.ActivateMiddleTable();
        else
          OnThresHoldsTableGotFocus(EarStates.Both);
      }
    }

    private void tableValuesLeft_MaskingTableValueChanged(object sender, MaskingTableValue e)
    {
      OnThresholdsTableValueChanged(e.Value, e.Freq, EarStates.Left);
    }

    private void upperTable_ChangeMeasurementEar(object sender, EventArgs<EarStates> e)
    {
      this.OnChangeMeasurementEar(e.Value);
    }

    /// <summary>
    /// The upper row is the right ear, so a toggle asks for Left, or for Both when there is only
    /// one row.
    /// </summary>
    private void upperTable_MeasurementEarToggle(object sender, EventArgs e)
    {
      if (_viewMode == GraphViewMode.Monaural)
        this.OnMeasurementEarToggle(EarStates.Both);
      else
        this.OnMeasurementEarToggle(EarStates.Left);
    }

    private void upperTable_ActiveFrequencyChanged(object sender, EventArgs<float> e)
    {
      ActiveFrequency = e.Value;
      this.OnActiveFrequencyChanged(ActiveFrequency);
    }

    private void upperTable_GotFocus(object sender, EventArgs e)
    {
      if (upperTable != null && !upperTable.TextBoxVisible && middleTable != null)
      {
        middleTable.Focus();
      }
    }

    private void upperTable_GiveAwayFocus(object sender, EventArgs e)
    {
      lblTitle.Focus();
    }

    /// <summary>
    /// In monaural mode the position is passed outward. In bilateral mode, reaching the end moves
    /// editing to the start of the left row, and a Start position is ignored.
    /// </summary>
    private void upperTable_TabToNextControl(object sender, EventArgs<ThresholdTablePosition> e)
    {
      if (manualEntry)
      {
        switch (_viewMode)
        {
          case GraphViewMode.Monaural:
            this.OnTabToNextControl(e.Value);
            break;

          case GraphViewMode.Bilateral:
            if (e.Value == ThresholdTablePosition.End)
            {
              middleTable.SetPosition(ThresholdTablePosition.Start);
              ActivateMiddleTable();
            }

            break;
        }
      }
    }

    private void UpperTable_TresholdChanged(object sender, MaskingTableValue e)
    {
      OnThresholdsTableValueChanged(e.Value, e.Freq, EarStates.Right);
    }

    /// <summary>
    /// Mirrors middleTable_EditFieldGotFocus for the upper row.
    /// </summary>
    private void UpperTable_EditFieldGotFocus(object sender, EventArgs e)
    {
      if (manualEntry)
      {
        if (_viewMode == GraphViewMode.Bilateral)
          this.ActivateUpperTable();
        else
          OnThresHoldsTableGotFocus(EarStates.Both);
      }
    }

    /// <summary>
    /// Needs both rows, so it does nothing in monaural mode. The upper text box is hidden and the
    /// middle one is shown only if its row is visible.
    /// </summary>
    private void ActivateMiddleTable()
    {
      if (middleTable != null && upperTable != null)
      {
        upperTable.Deactivate();
        upperTable.TextBoxVisible = false;

        if (middleTable.Visible)
          middleTable.TextBoxVisible = true;
      }
    }

    /// <summary>
    /// Checks only middleTable. Since a middle row exists only in bilateral mode, upperTable is
    /// present whenever this body runs.
    /// </summary>
    private void ActivateUpperTable()
    {
      if (middleTable != null)
      {
        middleTable.Deactivate();
        if (upperTable.Visible)
          upperTable.TextBoxVisible = true;

        middleTable.TextBoxVisible = false;
      }
    }

    /// <summary>
    /// Initializations this instance.
    /// </summary>
    private void Init(BriteMex.BaseGraph.BaseGraph baseGraph)
    {
      // Rows start 2 pixels below the title label.
      this.firstYpos = this.lblTitle.Height + 2;
      this.borderStyle = System.Windows.Forms.BorderStyle.None;

      // Monaural builds the upper and tick-mark rows; bilateral also builds the middle row between
      // them. Other modes build no rows.
      switch (this._viewMode)
      {
        case GraphViewMode.Monaural:
          this.InitUpperTextPanel();
          this.InitTickMarksPanel();
          break;

        case GraphViewMode.Bilateral:
          this.InitUpperTextPanel();
          this.InitMiddleTextPanel();
          this.InitTickMarksPanel();
          break;
      }

      // Both rows are marked for manual entry, but only the upper text box is shown, so editing
      // starts on the right ear.
      if (manualEntry)
      {
        if (upperTable != null)
        {
          upperTable.IsManualEntry = true;
          upperTable.TextBoxVisible = true;
        }

        if (middleTable != null)
        {
          middleTable.IsManualEntry = true;
        }
      }

      // panel1 is docked to fill, so its width is the control's width from InitializeComponent.
      this.UpdateControls(panel1.Width);

      this.Draw(baseGraph, frequencyRange);
    }

    /// <summary>
    /// Initializations the middle text panel.
    /// </summary>
    private void InitMiddleTextPanel()
    {
      this.middleTable = new MaskingTableTextFields();
      this.middleTable.TabIndex = 1;
      this.middleTable.EarState = EarStates.Left;
      this.middleTable.BorderStyle = this.borderStyle;
      this.middleTable.GotFocus += new EventHandler(this.middleTable_GotFocus);
      // Init creates this row only in bilateral mode, so the ear label is shown here.
      this.middleTable.ShowEarLabel = this._viewMode == GraphViewMode.Bilateral;
      // Value changes from this row are forwarded tagged as Left.
      this.middleTable.TresholdChanged += new EventHandler<MaskingTableValue>(this.tableValuesLeft_MaskingTableValueChanged);
      this.middleTable.EditFieldGotFocus += new EventHandler(this.middleTable_EditFieldGotFocus);
      this.middleTable.TabToNextControl += new EventHandler<EventArgs<ThresholdTablePosition>>(this.middleTable_TabToNextControl);
      this.middleTable.GiveAwayFocus += new EventHandler(this.middleTable_GiveAwayFocus);
      this.middleTable.ActiveFrequencyChanged += new EventHandler<EventArgs<float>>(this.middleTable_ActiveFrequencyChanged);
      this.middleTable.ToggleMeasurementEar += new EventHandler(this.middleTable_MeasurementEarToggle);
      this.middleTable.ChangeMeasurementEar += new EventHandler<EventArgs<EarStates>>(this.middleTable_ChangeMeasurementEar);
      this.middleTable.Editable = _editable;
      // Gives the left-ear row a floor of 10 by 10 pixels; the other rows get no minimum size.
      this.middleTable.MinimumSize = new System.Drawing.Size(10, 10);
      this.panel1.Controls.Add(this.middleTable);
    }

    /// <summary>
    /// Initializations the upper text panel.
    /// </summary>
    private void InitUpperTextPanel()
    {
      this.upperTable = new MaskingTableTextFields();
      this.upperTable.TabIndex = 0;
      this.upperTable.EarState = EarStates.Right;
      this.upperTable.BorderStyle = this.borderStyle;
      this.upperTable.GotFocus += new EventHandler(this.upperTable_GotFocus);
      // False in monaural mode, where this single row carries no ear label though it still reports
      // its changes as Right.
      this.upperTable.ShowEarLabel = this._viewMode == GraphViewMode.Bilateral;
      this.upperTable.TresholdChanged += new EventHandler<MaskingTableValue>(this.UpperTable_TresholdChanged);
      this.upperTable.EditFieldGotFocus += new EventHandler(this.UpperTable_EditFieldGotFocus);
      this.upperTable.TabToNextControl += new EventHandler<EventArgs<ThresholdTablePosition>>(this.upperTable_TabToNextControl);
      this.upperTable.GiveAwayFocus += new EventHandler(this.upperTable_GiveAwayFocus);
      this.upperTable.ActiveFrequencyChanged += new EventHandler<EventArgs<float>>(this.upperTable_ActiveFrequencyChanged);
      this.upperTable.ToggleMeasurementEar += new EventHandler(this.upperTable_MeasurementEarToggle);
      this.upperTable.ChangeMeasurementEar += new EventHandler<EventArgs<EarStates>>(this.upperTable_ChangeMeasurementEar);
      this.upperTable.Editable = _editable;
      this.panel1.Controls.Add(this.upperTable);
    }

    /// <summary>
    /// Inits the tick marks panel.
    /// </summary>
    private void InitTickMarksPanel()
    {
      // The tick-mark row gets no event handlers and no ear, so it only displays axis texts.
      this.lowerTable = new MaskingTableTextFields();
      this.lowerTable.Name = "tableTickMarks";
      this.lowerTable.TabIndex = 1;
      this.lowerTable.BorderStyle = this.borderStyle;
      this.lowerTable.InsertTickMarks = true;
      this.panel1.Controls.Add(this.lowerTable);
    }
  }
}
