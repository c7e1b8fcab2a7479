/*
 * Draws one row of per-frequency values into a bitmap and lets the user edit one cell at a time
 * through a single text box that is moved over the chosen cell. UpdateAllTextFields lays out one
 * cell per frequency of the active table from an x axis; UpdateMaskingValue then fills in or
 * replaces the text of cells that already exist and redraws the row. Apart from the first
 * placement at 250 Hz done by SetInitState, the editor changes cell through MoveTextBox, which
 * commits any pending edit, moves the box and reports the new active frequency. Edits are
 * committed on Return, focus loss, cell change or Deactivate, and reported through TresholdChanged
 * after a range check against the text remembered when the box got focus. Navigation past either
 * end of the table and the ear shortcuts are passed on to the owner as events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.MeasureControl;
using BriteMex.BaseGraph;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Event data for a committed edit: the entered value, or float.NaN when the field was cleared,
    /// and the frequency of the cell it belongs to.
    /// </summary>
    public class MaskingTableValue : EventArgs
    {
        #region Properties

        private float value;

        public float Value
        {
            get { return value; }
            set { this.value = value; }
        }

        private float freq;

        public float Freq
        {
            get { return freq; }
            set { freq = value; }
        }

        #endregion

        #region Constructor

        public MaskingTableValue(float value, float freq)
        {
            this.value = value;
            this.freq = freq;
        }

        #endregion
    }
    
    /// <summary>
    /// Adds the ear a value belongs to; the field starts as EarStates.None and the constructor
    /// overwrites it with the given state.
    /// </summary>
    public class ThresholdValue : MaskingTableValue
    {
        #region Properties

        private EarStates earState = EarStates.None;

        public EarStates EarState
        {
            get { return earState; }
            set { earState = value; }
        }

        #endregion

        #region Constructor

        public ThresholdValue(float value, float freq, EarStates earStates)
            : base(value, freq)
        {
            earState = earStates;
        }

        #endregion
    }

    /// <summary>
    /// The row is either a header of axis labels (InsertTickMarks true) or an editable value row;
    /// only the value row records cell positions and accepts values.
    /// </summary>
    public class MaskingTableTextFields : MeasureFormControl
    {
        #region Declarations

        /// <summary>
        /// Backing image for pictureBox1; it is replaced only when its size no longer matches the
        /// control, otherwise each redraw clears and reuses it.
        /// </summary>
        private Bitmap tableBmp;
        private FrequencyRange frequencyRange;
        /// <summary>
        /// One entry per frequency cell, holding its centre location, text and clickable area;
        /// every lookup scans it in order and returns the first match.
        /// </summary>
        private readonly TickMarksPositions<TickMarkPosition> tickMarkPositions = new TickMarksPositions<TickMarkPosition>();
        private Font fontRegular = new Font("Microsoft Sans Serif", 11.0f);
        private Font fontTickmarks = new System.Drawing.Font("Microsoft Sans Serif", 11.0f, System.Drawing.FontStyle.Bold);
        private Font fontEditTextBox = new System.Drawing.Font("Microsoft Sans Serif", 8.0f, System.Drawing.FontStyle.Bold);
        /// <summary>
        /// Cell the editor currently sits on; it stays null until MoveTextBox sets it, and while
        /// null, commits fall back to InitFreq.
        /// </summary>
        private TickMarkPosition tickMarkPosition;
        private const StringAlignment Alignment = StringAlignment.Center;
        /// <summary>
        /// True until the first MoveTextBox; while set, every redraw re-places the editor on the
        /// InitFreq cell through SetInitState.
        /// </summary>
        private bool isInit = true;
        private const float InitFreq = 250.0f;
        /// <summary>
        /// Character limit of the editor; three characters are enough for both ends of the range,
        /// 120 and -10.
        /// </summary>
        private const int MaxEntries = 3;
        /// <summary>
        /// Inclusive limits for an entered value: 120 and -10 are accepted, 121 or -11 are rejected
        /// and the remembered text is restored.
        /// </summary>
        private const float MaxValue = 120.0f;
        private const float MinValue = -10.0f;
        /// <summary>
        /// Text of the editor when it last got focus or was last committed; comparing against it
        /// tells whether anything changed, and Escape restores it.
        /// </summary>
        private string textMem = string.Empty;
        private bool editable = false;
        private bool showEarLabel = false;
        private bool isManualEntry = false;
        private EarStates earState = EarStates.None;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private GrapTabTextBox editTextBox;

        #endregion

        #region Constructor

        /// <summary>
        /// Wires the editor events after InitializeComponent has created the editor; the editor
        /// stays hidden until MoveTextBox shows it or TextBoxVisible is set.
        /// </summary>
        public MaskingTableTextFields()
        {
            InitializeComponent();

            //init edit controls
            editTextBox.Visible = false;
            editTextBox.MaxLength = MaxEntries;
            editTextBox.FocusNext += new EventHandler(editTextBox_FocusNext);
            editTextBox.FocusPrev += new EventHandler(editTextBox_FocusPrev);
            editTextBox.KeyPress += new KeyPressEventHandler(tbx_KeyPress);
            editTextBox.LostFocus += new EventHandler(tbx_LostFocus);
            editTextBox.KeyDown += new KeyEventHandler(tbx_KeyDown);
            editTextBox.GotFocus += new EventHandler(tbx_GotFocus);
            editTextBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

            //add all to controls
            Controls.Add(editTextBox);
        }

        #endregion

        #region Events

        public event EventHandler EditFieldGotFocus;
        /// <summary>
        /// Raised only when the text changed and is either empty or a number within MinValue and
        /// MaxValue.
        /// </summary>
        public event EventHandler<MaskingTableValue> TresholdChanged;
        /// <summary>
        /// Raised when navigation runs past the first or last cell, with Start or End telling which
        /// side was left.
        /// </summary>
        public event EventHandler<EventArgs<ThresholdTablePosition>> TabToNextControl;
        public event EventHandler GiveAwayFocus;
        public event EventHandler<EventArgs<float>> ActiveFrequencyChanged;
        public event EventHandler ToggleMeasurementEar;
        public event EventHandler<EventArgs<EarStates>> ChangeMeasurementEar;

        #endregion

        #region Properties

        /// <summary>
        /// The editor's Enabled state follows this flag, and mouse placement also requires it.
        /// </summary>
        public bool Editable
        {
            get { return editable; }
            set
            {
                editable = value;
                editTextBox.Enabled = value;
            }
        }

        public bool ShowEarLabel
        {
            get { return showEarLabel; }
            set { showEarLabel = value; }
        }

        public bool IsManualEntry
        {
            get { return isManualEntry; }
            set { isManualEntry = value; }
        }

        public EarStates EarState
        {
            get { return earState; }
            set { earState = value; }
        }

        public bool TextBoxVisible
        {
            get { return editTextBox.Visible; }
            set { editTextBox.Visible = value; }
        }

        /// <summary>
        /// Frequencies of the current range: ZoomedHigh and Full have their own tables, and any
        /// other range uses the normal one; cell order, navigation and layout all follow this
        /// array.
        /// </summary>
        protected short[] MaskingTableFrequencies
        {
            get
            {
                if (frequencyRange == FrequencyRange.ZoomedHigh)
                    return global::BriteMex.Plugin.Aud.MaskingTableFrequencies.ZoomedHighValues;

                if (frequencyRange == FrequencyRange.Full)
                    return global::BriteMex.Plugin.Aud.MaskingTableFrequencies.FullValues;

                return global::BriteMex.Plugin.Aud.MaskingTableFrequencies.NormalValues;
            }
        }

        #endregion

        #region Events

        private void OnEditFieldGotFocus()
        {
            // Snapshot taken on focus so that a later commit can detect a change and Escape can
            // restore the text.
            textMem = (string) (editTextBox.Text.Clone());

            //call event
            if (EditFieldGotFocus != null)
                EditFieldGotFocus(this, EventArgs.Empty);
        }

        /// <summary>
        /// Commits the editor text. Unchanged text does nothing; a number above 120 or below -10
        /// restores the remembered text without an event; otherwise the text becomes the remembered
        /// text, and an empty field or a number is reported, while other text such as a lone '-'
        /// raises nothing.
        /// </summary>
        private void OnThresholdsTableValueChanged()
        {
            //if no modifications were made -> exit
            if (textMem == editTextBox.Text)
                return;

            float val;
            bool resultTryParse = float.TryParse(editTextBox.Text, out val);

            //check the range
            if (resultTryParse)
            {
                if (val > MaxValue)
                {
                    editTextBox.Text = textMem;
                    return;
                }
                if (val < MinValue)
                {
                    editTextBox.Text = textMem;
                    return;
                }
            }

            // Updated before the event so that a following focus loss finds no change and does not
            // report the same value a second time.
            textMem = (string) (editTextBox.Text.Clone());

            if (editTextBox.Text != string.Empty && !float.TryParse(editTextBox.Text, out val))
                return;

            // A cleared field is reported as float.NaN; the frequency comes from the current cell,
            // or InitFreq while the editor is still on its initial placement, matching the Tag
            // SetInitState sets.
            if (string.Equals(editTextBox.Text, string.Empty))
                val = float.NaN;

            //call event
            if (TresholdChanged != null)
                TresholdChanged(this, tickMarkPosition != null
                                             ? new MaskingTableValue(val, tickMarkPosition.Frequency)
                                             : new 
                                               MaskingTableValue(val, InitFreq));
        }

        /// <summary>
        /// 'Deactivates' the control and ensures that the last possible value is set to its parent control
        /// </summary>
        public void Deactivate()
        {
            // Runs the same commit as Return or focus loss, so an unchanged text raises nothing.
            OnThresholdsTableValueChanged();
        }

        private void OnTabToNextControl(ThresholdTablePosition tablePosition)
        {
            if (TabToNextControl != null)
                TabToNextControl(this, new EventArgs<ThresholdTablePosition>(tablePosition));
        }

        private void OnGiveAwayFocus()
        {
            if (GiveAwayFocus != null)
                GiveAwayFocus(this, EventArgs.Empty);
        }

        private void OnActiveFrequencyChanged(float frequency)
        {
            if (ActiveFrequencyChanged != null)
                ActiveFrequencyChanged(this, new EventArgs<float>(frequency));
        }

        private void OnToggleMeasurementEar()
        {
            if (ToggleMeasurementEar != null)
                ToggleMeasurementEar(this, EventArgs.Empty);
        }

        private void OnChangeMeasureMentEar(EarStates earState)
        {
            if (ChangeMeasurementEar != null)
                ChangeMeasurementEar(this, new EventArgs<EarStates>(earState));
        }
        #endregion

        #region MiscEvents

        /// <summary>
        /// Moves one cell towards the start of the table; from the first cell the owner is told to
        /// continue with Start instead.
        /// </summary>
        private void editTextBox_FocusPrev(object sender, EventArgs e)
        {
            if (!MoveToTheLeft())
                OnTabToNextControl(ThresholdTablePosition.Start);
        }

        /// <summary>
        /// Moves one cell towards the end of the table; from the last cell the owner is told to
        /// continue with End instead.
        /// </summary>
        private void editTextBox_FocusNext(object sender, EventArgs e)
        {
            if (!MoveToTheRight())
                OnTabToNextControl(ThresholdTablePosition.End);
        }

        #endregion

        #region TextBoxKeyEvents

        /// <summary>
        /// Looks up the current frequency (read from the editor Tag) in the active table and moves
        /// to the following entry; for a table of three frequencies and a Tag equal to the third,
        /// there is no following entry and false is returned.
        /// </summary>
        private bool MoveToTheRight()
        {
            // A null Tag converts to 0, which no table entry matches, so the move is refused.
            var tickMarkParameter = (short) Convert.ToInt64(editTextBox.Tag);

            var isMember = false;
            for (var cnt = 0; cnt < MaskingTableFrequencies.Length; cnt++)
            {
                if (tickMarkParameter == MaskingTableFrequencies[cnt] &&
                    cnt + 1 < MaskingTableFrequencies.Length)
                {
                    //get the next value
                    tickMarkParameter = MaskingTableFrequencies[cnt + 1];
                    isMember = true;
                    break;

                }
            }

            if (!isMember)
                return false;

            // Moving by location lets MoveTextBox commit the current edit and pick the cell by
            // hit-testing its area.
            var tickMarkpos = tickMarkPositions.GetTickMarkByFrequency(tickMarkParameter);

            //move it
            MoveTextBox(tickMarkpos.Location);

            return true;
        }

        /// <summary>
        /// Mirror of MoveToTheRight: returns false when the Tag equals the first table entry or is
        /// not in the table.
        /// </summary>
        private bool MoveToTheLeft()
        {
            var tickMarkParameter = (short) Convert.ToInt64(editTextBox.Tag);

            var isMember = false;
            for (var cnt = 0; cnt < MaskingTableFrequencies.Length; cnt++)
            {
                if (tickMarkParameter == MaskingTableFrequencies[cnt] &&
                    cnt - 1 >= 0)
                {
                    //get the previous value
                    tickMarkParameter = MaskingTableFrequencies[cnt - 1];
                    isMember = true;
                    break;
                }
            }

            if (!isMember)
                return false;

            TickMarkPosition tickmarkPos = tickMarkPositions.GetTickMarkByFrequency(tickMarkParameter);

            //move it
            MoveTextBox(tickmarkPos.Location);

            return true;
        }

        #endregion

        #region TextBoxEvents

        private void tbx_GotFocus(object sender, EventArgs e)
        {
            OnEditFieldGotFocus();
        }

        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
            // Ear shortcuts are compared against the full KeyData first, so Ctrl+E, Ctrl+L and
            // Ctrl+R are consumed before the Return/Escape switch runs.
            if (e.KeyData.Equals(Keys.Control | Keys.E))
            {
                OnToggleMeasurementEar();
                e.Handled = true;
                return;
            }

            if (e.KeyData.Equals(Keys.Control | Keys.L))
            {
                OnChangeMeasureMentEar(EarStates.Left);
                e.Handled = true;
                return;
            }

            if (e.KeyData.Equals(Keys.Control | Keys.R))
            {
                OnChangeMeasureMentEar(EarStates.Right);
                e.Handled = true;
                return;
            }

            //check the control keys
            switch (e.KeyCode)
            {
                // Return commits and then hands focus away; the focus loss that follows finds the
                // text unchanged and reports nothing more.
                case Keys.Return:
                    OnThresholdsTableValueChanged();
                    OnGiveAwayFocus();
                    e.Handled = true;
                    break;
                // Escape restores the remembered text before focus leaves, so the commit triggered
                // by the focus loss sees no change.
                case Keys.Escape:
                    editTextBox.Text = textMem;
                    OnGiveAwayFocus();
                    e.Handled = true;
                    break;
            }
        }

        private void tbx_LostFocus(object sender, EventArgs e)
        {
            OnThresholdsTableValueChanged();
        }

        /// <summary>
        /// Lets through only digits, control keys such as Backspace, and '-', so no decimal
        /// separator can be typed and only whole numbers reach the parser.
        /// </summary>
        private void tbx_KeyPress(object sender, KeyPressEventArgs e)
        {
            //check whether we have got digits only
            if (!char.IsDigit (e.KeyChar) && !char.IsControl(e.KeyChar) && e.KeyChar != '-')
                e.Handled = true;
        }

        #endregion

        #region MouseEvents

        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            //find the position the mouse was clicked
            Point pos = e.Location;

            // Clicks place the editor only in manual-entry mode on an enabled, editable control;
            // MoveTextBox ignores clicks that land outside every cell.
            if (isManualEntry && Enabled && editable)
                MoveTextBox(pos);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Start and End pick the first and last frequency of the active table. Current re-selects
        /// the cell under the editor's top-left corner, which lies inside that cell because
        /// Rectangle.Contains includes the left and top edges: area 87,0,26,15 contains 87,0.
        /// </summary>
        public void SetPosition(ThresholdTablePosition tablePosition)
        {
            switch (tablePosition)
            {
                case ThresholdTablePosition.Start:
                    var tickmarkParameter = MaskingTableFrequencies[0];
                    TickMarkPosition tbpos = tickMarkPositions.GetTickMarkByFrequency(tickmarkParameter);
                    MoveTextBox(tbpos.Location);
                    break;

                case ThresholdTablePosition.End:
                    tickmarkParameter = MaskingTableFrequencies[MaskingTableFrequencies.Length - 1];
                    tbpos = tickMarkPositions.GetTickMarkByFrequency(tickmarkParameter);
                    MoveTextBox(tbpos.Location);
                    break;

                case ThresholdTablePosition.Current:
                    MoveTextBox(editTextBox.Location);
                    break;
            }
        }

        /// <summary>
        /// Selects the cell of an exactly matching frequency; an unknown frequency leaves the
        /// editor where it is.
        /// </summary>
        public void SetPosition(float frequency)
        {
            TickMarkPosition tbpos = null;
            if (tickMarkPositions != null)
                tbpos = tickMarkPositions.GetTickMarkByFrequency(frequency);

            if (tbpos != null)
                MoveTextBox(tbpos.Location);
        }

        public void SetFocusToEditBox()
        {
            editTextBox.Focus();
        }

        public void UpdateMaskingValue(int frequency, float value)
        {
            UpdateMaskingValue(frequency, value.ToString());
        }

        /// <summary>
        /// Changes only the text of an already laid-out cell, since unknown frequencies are not
        /// added, then redraws the whole row from the stored texts. UpdateAllTextFields must
        /// therefore have run first, and header rows ignore the call.
        /// </summary>
        public void UpdateMaskingValue(int frequency, string text)
        {
            if (InsertTickMarks)
                return;

            //draw it on the graphic
            var graph = Graphics.FromImage(tableBmp);
            // The bitmap is cleared first because it is reused between redraws.
            CleanUpBitmap(graph);
            UpdatePositions(frequency, text);

            //draw all tick marks
            using (var sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;

                for (var cnt = 0; cnt < tickMarkPositions.Count; cnt++)
                {
                    //draw it
                    DrawTableValues(graph, tickMarkPositions[cnt].Text, tickMarkPositions[cnt].Location.X, sf, false);
                    DrawUnitLine(graph, tickMarkPositions[cnt].Location.X);
                }

                if (showEarLabel)
                    InsertSide(graph, sf);

                // The baseline starts at x 25, leaving room for the ear label drawn around x 5.
                DrawLine(graph, 25);
            }

            graph.Dispose();
            pictureBox1.Image = tableBmp;

            // Handle the first setting of the static values
            if (isInit)
                SetInitState();

            // When the updated frequency is the cell being edited, both the editor text and the
            // remembered text are set, so the next commit sees no change and the update is not
            // sent back as an edit. A missing Tag converts to 0 and matches no frequency.
            if (frequency == (int) Convert.ToInt64(editTextBox.Tag))
                editTextBox.Text = textMem = text;
        }

        /// <summary>
        /// Lays out the row from the axis: cell i uses the screen position of tick mark i, so the
        /// axis must supply at least as many tick marks as the active frequency table, in the same
        /// order.
        /// </summary>
        public void UpdateAllTextFields(Axis xAxe, FrequencyRange frequencyRangeParam)
        {
            //get the ticksMarks
            var tickMarks = xAxe.TickMarks;

            // Set before the removal below because MaskingTableFrequencies reads this field.
            frequencyRange = frequencyRangeParam;

            // Entries of frequencies outside the current range are dropped.
            tickMarkPositions.RemoveAll(v => Array.IndexOf(MaskingTableFrequencies, (short) Convert.ToInt64(v.Frequency)) < 0);

            var firstPos = 0;

            // Fonts and cell width are recomputed from the current width before positions are
            // updated, so the Location setter below rebuilds each existing area with the new
            // width.
            SetRelativeFont();

            //update the bounds
            if (InsertTickMarks)
                Height = editTextBox.Height + 6;
            else
                Height = editTextBox.Height + 3;

            //init the bitmap if not done already or if the size changed
            if (tableBmp == null || tableBmp.Width != Width || tableBmp.Height != Height)
            {
                if (tableBmp != null)
                    tableBmp.Dispose();
                tableBmp = new Bitmap(Width, Height);
            }

            //create graphics
            var graph = Graphics.FromImage(tableBmp);
            // tableBmp is recreated whenever the control size changes; otherwise later calls draw
            // into the same bitmap.
            CleanUpBitmap(graph);

            using (var sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;

                for (var cnt = 0; cnt < MaskingTableFrequencies.Length; cnt++)
                {
                    var xPos = xAxe.ToScreen(tickMarks[cnt].Value);
                    if (cnt == 0)
                        firstPos = xPos;

                    // Cells are placed relative to the first tick, so the row starts at x 34
                    // wherever the axis begins: ticks at screen x 80 and 140 give cells at 34 and
                    // 94.
                    var diff = xPos - firstPos + 22 + 12;

                    // Top row should not have tick marks
                    if (!InsertTickMarks)
                    {
                        // Creates the cell with empty text on first layout; on later layouts it
                        // only moves the cell and keeps its text.
                        UpdatePositions(tickMarks[cnt].Value, diff, string.Empty);
                        DrawTableValues(graph, tickMarkPositions.GetTextByFrequency(tickMarks[cnt].Value), diff, sf, false);
                        DrawUnitLine(graph, diff);
                    }
                    else
                    {
                        // Header rows draw the axis label text in the bold font and record no
                        // cells.
                        DrawTableValues(graph, tickMarks[cnt].Text, diff, sf, true);
                    }
                }

                if (!InsertTickMarks)
                {
                    DrawLine(graph, 25);
                    // Re-applies the current cell's area after layout, so the editor follows its
                    // cell when the control is resized.
                    ResizeTickMarksBounds();

                    if (ShowEarLabel)
                        InsertSide(graph, sf);
                }
            }

            graph.Dispose();
            pictureBox1.Image = tableBmp;

            if (isInit)
                SetInitState();
        }

        /// <summary>
        /// Reads the current frequency from the Tag; when no cell has that frequency, the editor
        /// bounds are left unchanged.
        /// </summary>
        private void ResizeTickMarksBounds()
        {
            var tickMarkParameter = (short) Convert.ToInt64(editTextBox.Tag);

            TickMarkPosition tickMarkPosition = tickMarkPositions.GetTickMarkByFrequency(tickMarkParameter);
            if (tickMarkPosition != null)
                editTextBox.Bounds = tickMarkPosition.AreaRectangle;
        }

        #endregion

        #region Private methods

        public bool InsertTickMarks { get; set; }

        private void SetRelativeFont()
        {
            // Font size scales with the control width at one point per 64 pixels, with a floor of
            // 6.5: a width of 600 gives 9.375 and a width of 320 gives 6.5.
            fontRegular = new Font(fontRegular.FontFamily, 
                Math.Max(Width / 64.0f,
                    6.5f), FontStyle.Regular);
            fontTickmarks = new Font(fontTickmarks.FontFamily,
                                    Math.Max(Width / 64.0f,
                                    6.5f), FontStyle.Bold);

            // The editor font is capped at 7.5 points, so it is 7.5 at a width of 600 and 6.5 at a
            // width of 320.
            fontEditTextBox = new Font(fontTickmarks.FontFamily,
                                     Math.Min(fontTickmarks.Size, 7.5f), FontStyle.Regular);

            // Cell width is the width of three wide digits plus 2 pixels, matching the
            // three-character limit of the editor.
            var someSampleText = TextRenderer.MeasureText("888", fontEditTextBox);
            tickMarkPositions.SetWidth(someSampleText.Width + 2);
            editTextBox.Font = fontEditTextBox;
        }

        /// <summary>
        /// Adds a cell for a new frequency at y 0, or moves an existing one; a newly created cell
        /// starts with the default width of 26 until the next SetWidth.
        /// </summary>
        private void UpdatePositions(float frequency, int xPos, string text)
        {
            TickMarkPosition tickmarkPosition = tickMarkPositions.GetTickMarkByFrequency(frequency);

            //assign the values
            if (tickmarkPosition == null)
                tickMarkPositions.Add(new TickMarkPosition(frequency, new Point(xPos, 0), text));
            else
                tickmarkPosition.Location = new Point(xPos, 0);
        }

        /// <summary>
        /// Sets the text of an existing cell; a frequency without a cell is silently ignored.
        /// </summary>
        private void UpdatePositions(float frequency, string text)
        {
            TickMarkPosition tickmarkPosition = tickMarkPositions.GetTickMarkByFrequency(frequency);

            //assign the values
            if (tickmarkPosition != null)
                tickmarkPosition.Text = text;
        }

        private void MoveTextBox(Point location)
        {
            // A location of 0,0 is treated as no position and ignored.
            if (location.IsEmpty)
                return;

            // The first move ends the initial placement, so later redraws no longer snap the
            // editor back to InitFreq.
            isInit = false;
            // The pending edit is committed before the current cell changes, so it is reported
            // with the old cell's frequency.
            if (editTextBox.Focused)
                OnThresholdsTableValueChanged();

            //update the position on form
            TickMarkPosition tb = tickMarkPositions.GetTickMarkByLocation(location);
            if (tb == null)
                return;
            
            tickMarkPosition = tb;

            // Tag carries the frequency that navigation, ResizeTickMarksBounds and
            // UpdateMaskingValue read back.
            editTextBox.Tag = tb.Frequency;

            //update the text
            editTextBox.Text = tickMarkPosition.Text;

            //update the bounds
            editTextBox.Bounds = tickMarkPosition.AreaRectangle;

            //propagate the changes
            OnActiveFrequencyChanged(tb.Frequency);

            editTextBox.BringToFront();
            editTextBox.Visible = true;

            // Taking the snapshot again after a successful Focus call keeps textMem in step with
            // the new cell's text even when the editor already had focus and GotFocus does not
            // fire.
            if (editTextBox.Focus())
                OnEditFieldGotFocus();
        }

        /// <summary>
        /// Places the editor on the InitFreq cell without showing or focusing it and without
        /// setting tickMarkPosition, which is why commits from this state use InitFreq directly.
        /// </summary>
        private void SetInitState()
        {
            var point = tickMarkPositions.GetLocationByFrequency(InitFreq);
            editTextBox.Tag = InitFreq;

            OnActiveFrequencyChanged(InitFreq);
            editTextBox.Text = tickMarkPositions.GetTextByFrequency(InitFreq);
            // The area is found by hit-testing the cell's own location; when no 250 Hz cell
            // exists, the location is Point.Empty and the lookup result depends on what covers
            // 0,0.
            editTextBox.Bounds = tickMarkPositions.GetAreaRectangleByLocation(point);

            editTextBox.BringToFront();
        }
        
        #region drawing

        /// <summary>
        /// Horizontal baseline along the bottom pixel row, from marginX to the right edge.
        /// </summary>
        private void DrawLine(Graphics g, int marginX)
        {
            g.DrawLine(Pens.Silver, new Point(marginX, (Height - 1)), new Point(Width, (Height - 1)));
        }

        /// <summary>
        /// Short vertical mark at the bottom of the row under a cell's centre, covering its last
        /// three pixels.
        /// </summary>
        private void DrawUnitLine(Graphics g, int posX)
        {
            var p1 = new Point(posX, Height - 3);
            var p2 = new Point(posX, Height);

            g.DrawLine(Pens.Silver, p1, p2);
        }

        /// <summary>
        /// Paints the whole bitmap in the control's background colour so earlier text does not show
        /// through.
        /// </summary>
        private void CleanUpBitmap(Graphics g)
        {
            g.FillRectangle(new SolidBrush(BackColor), new Rectangle(0, 0, tableBmp.Width, tableBmp.Height));
        }

        /// <summary>
        /// A disabled control draws in a fixed OLE colour instead of black; values sit at y 1 in
        /// the regular font, and header labels sit at y 4 in bold.
        /// </summary>
        private void DrawTableValues(Graphics g, string text, int xPos, StringFormat sf, bool isTickMarks)
        {
            Color cl = Color.Black;
            if (!Enabled)
                cl = ColorTranslator.FromOle (0xACA899);

            if (!isTickMarks)
                g.DrawString(text, fontRegular, new SolidBrush(cl),
                             new PointF(xPos, 1), sf);
            else
                g.DrawString(text, fontTickmarks, new SolidBrush(cl),
                             new PointF(xPos, 4), sf);
        }

        /// <summary>
        /// Draws the ear label centred at x 5, in blue for left and red for right, and draws
        /// nothing for other states; both labels use the disabled colour when the control is
        /// disabled.
        /// </summary>
        private void InsertSide(Graphics g, StringFormat sf)
        {
            var colEar0 = Color.Blue;
            var colEar1 = Color.Red;
            if (!Enabled)
                colEar0 = colEar1 = ColorTranslator.FromOle(0xACA899);

            if (EarState == EarStates.Left)
                g.DrawString(StringResource.EarL, fontRegular, new SolidBrush(colEar0),
                               new PointF(5, 0), sf);
            if (EarState == EarStates.Right)
                g.DrawString(StringResource.EarR, fontRegular, new SolidBrush(colEar1),
                               new PointF(5, 0), sf);
        }

        #endregion

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.editTextBox = new GrapTabTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(600, 42);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseClick);
            // 
            // editTextBox
            // 
            this.editTextBox.Location = new System.Drawing.Point(0, 0);
            this.editTextBox.Name = "tbx";
            this.editTextBox.Size = new System.Drawing.Size(100, 20);
            this.editTextBox.TabIndex = 0;
            this.editTextBox.Visible = false;
            // 
            // MaskingTableTextFields
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Name = "MaskingTableTextFields";
            this.Size = new System.Drawing.Size(600, 42);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region TickMarkPosition
        /// <summary>
        /// Cell data. The clickable area is a rectangle Width wide and 15 high, centred on the
        /// location's x: x 100 with width 26 spans 87 to 113.
        /// </summary>
        private class TickMarkPosition
        {
            private float frequency;
            private Point location;
            private string text;
            private Rectangle areaRectangle;

            public int Width
            {
                get { return w; }
                // Setting Width updates the half-width but not the stored area; the area is
                // rebuilt on the next Location assignment.
                set
                {
                    w = value;
                    opt = w / 2;
                }
            }

            int w = 26;
            int opt = 13;

            public TickMarkPosition(float frequency, Point location, string text)
            {
                this.frequency = frequency;
                this.location = location;

                areaRectangle = new Rectangle(location.X - opt, location.Y, w, 15);
                this.text = text;
            }

            public float Frequency
            {
                get { return frequency; }
                set { frequency = value; }
            }

            public Point Location
            {
                get { return location; }
                set
                {
                    location = value;
                    areaRectangle = new Rectangle(location.X - opt, location.Y, w, 15);
                }
            }

            public string Text
            {
                get { return text; }
                set { text = value; }
            }

            public Rectangle AreaRectangle
            {
                get { return areaRectangle; }
            }
        }
        #endregion

        #region TickMarksPositions
        /// <summary>
        /// List with linear lookups by frequency or by hit-tested location; frequency matches use
        /// exact float equality.
        /// </summary>
        private class TickMarksPositions<T> : System.Collections.Generic.List<TickMarkPosition>
        {
            public void SetWidth(int w)
            {
                foreach (var v in this)
                {
                    v.Width = w;
                }
            }

            /// <summary>
            /// Returns Point.Empty when no cell has the frequency, which MoveTextBox treats as no
            /// position.
            /// </summary>
            public Point GetLocationByFrequency(float frequency)
            {
                foreach (var v in this)
                    if (v.Frequency == frequency)
                        return v.Location;

                return Point.Empty;
            }

            public Rectangle GetAreaRectangleByLocation(Point location)
            {
                foreach (var v in this)
                {
                    var aRect = v.AreaRectangle;
                    if (aRect.Contains(location))
                        return v.AreaRectangle;
                }

                return Rectangle.Empty;
            }


            /// <summary>
            /// Hit test against each cell's area in list order; returns null when the point lies
            /// outside every cell.
            /// </summary>
            public TickMarkPosition GetTickMarkByLocation(Point location)
            {
                foreach (var v in this)
                {
                    if (v.AreaRectangle.Contains(location))
                        return v;
                }
                return null;
            }


            /// <summary>
            /// Whitespace-only text counts as absent and yields string.Empty, the same as a missing
            /// cell.
            /// </summary>
            public string GetTextByFrequency(float frequency)
            {
                foreach (var v in this)
                    if (v.Frequency == frequency && !string.Equals(v.Text.Trim(), string.Empty))
                        return v.Text;

                return string.Empty;
            }


            public TickMarkPosition GetTickMarkByFrequency(float frequency)
            {
                foreach (var v in this)
                    if (v.Frequency == frequency)
                        return v;

                return null;
            }


        }
        #endregion
    }
}
