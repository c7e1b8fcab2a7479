/*
 * Shows a scrollable legend for recorded FFT curves, where each line pairs an editable text box
 * with a left-ear and a right-ear LegendButton that draws the curve's colour as a line.
 * UpdateRecordedCurvesLegend grows the line pool as needed, then hides and resets every line. It
 * fills one line per curve to show, resizes the control through InitializeControl and selects the
 * first shown curve. The text box list and button list run in parallel: line i owns textBoxes[i],
 * buttons[2*i] (left) and buttons[2*i+1] (right), and a text box's Tag holds its curve index, or
 * null when unused. Clicks, focus loss and the Delete key become selection, text-change and delete
 * events, each raised through SafeEventCall, while ScaleControl scales the layout fields in place.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI
{
    using System;
    using System.Windows.Forms;
    using SpeechMappingCurve = BriteMex.Plugin.Shared.Vsm.Data.StateStore.IRecordedFftData;

    /// <summary>
    /// Typed list of LegendButton over ReadOnlyCollectionBase; Remove and Dispose dispose the
    /// buttons, while Clear only empties the list and leaves the buttons alive.
    /// </summary>
    public class LegendButtonCollection : System.Collections.ReadOnlyCollectionBase, IDisposable
    {
        #region Public Methods

        public void Add(LegendButton button)
        {
            InnerList.Add(button);
        }

        /// <summary>
        /// A button that is not in the list is still disposed here when it is non-null.
        /// </summary>
        public void Remove(LegendButton button)
        {
            InnerList.Remove(button);
            if (button != null)
            {
                button.Dispose();
            }
        }

        public LegendButton this[int index]
        {
            get
            {
                // Yields null rather than throwing if the stored item is not a LegendButton; an
                // index out of range throws from the inner list.
                return InnerList[index] as LegendButton;
            }
        }

        /// <summary>
        /// Drops the references only; the buttons are not disposed and stay wherever they were
        /// added as controls.
        /// </summary>
        public void Clear()
        {
            InnerList.Clear();
        }

        /// <summary>
        /// Disposes every stored button, then empties the list so the disposed buttons cannot be
        /// reached through it.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                LegendButton button = InnerList[i] as LegendButton;
                if (button != null)
                {
                    button.Dispose();
                }
            }

            Clear();
        }

        #endregion
    }

    public class FftLegendBox : BriteMex.MeasureControl.MeasureFormControl
    {
        #region Constants

        /// <summary>
        /// Number of lines the panel is tall enough to show at once; further lines are reached
        /// through the panel's AutoScroll.
        /// </summary>
        private const int numberOfLinesInLegend = 4;

        #endregion

        #region Variables
        private System.ComponentModel.Container components;

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label blankLabel;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Pool of legend text boxes; UpdateRecordedCurvesLegend grows it but never shrinks it, and
        /// unused entries are hidden with a null Tag.
        /// </summary>
        private TextBoxCollection textBoxes = new TextBoxCollection(); 
        /// <summary>
        /// Two buttons per text box, left at even and right at odd positions, added in step by
        /// AddEmptyLegendLine.
        /// </summary>
        private LegendButtonCollection buttons = new LegendButtonCollection();

        /// <summary>
        /// Pixel width multiplied by the DPI factor in ScaleControl; the TextBoxWidth property
        /// converts to and from the unscaled value.
        /// </summary>
        private int textBoxWidth = 200;
        private int maxNumberOfCharacters = 10;

        private BriteMex.Plugin.Shared.Vsm.Types.ViewMode viewMode = BriteMex.Plugin.Shared.Vsm.Types.ViewMode.Binaural;
        /// <summary>
        /// Last known text per line, index-aligned with textBoxes, so TextBox_TextChanged raises an
        /// event only when the text really differs.
        /// </summary>
        private System.Collections.ArrayList oldTexts = new System.Collections.ArrayList();
        
        /// <summary>
        /// Layout sizes in pixels at 96 DPI; ScaleControl multiplies each in place, so afterwards
        /// they hold device pixels.
        /// </summary>
        private int outerMargin = 10;
        private int innerVerticalMargin = 2;
        private int innerHorizontalMargin = 10;
        private int buttonWidth = 40;
        private int lineHeight = 20;
        private int panelTopMargin = 12;
        private int scrollBarWidth = 17;

        /// <summary>
        /// Decides which side of the text box each button is placed on; read only when lines are
        /// created or repositioned.
        /// </summary>
        private BriteMex.Plugin.Shared.Vsm.Types.BinauralMode dualGraphView = BriteMex.Plugin.Shared.Vsm.Types.BinauralMode.Diotic;

        /// <summary>
        /// Curve index reported by the delete event; only the RecordedCurveSelected setter changes
        /// it.
        /// </summary>
        private int recordedCurveSelected;

        /// <summary>
        /// Read by AddEmptyLegendLine for new text boxes and applied to existing ones by
        /// SetWriteProtection.
        /// </summary>
        private bool writeProtected = false;

        System.Windows.Forms.Panel panel1;

        private bool debugOn = false;

        /// <summary>
        /// Stays at one, the 96 DPI factor, until ScaleControl runs.
        /// </summary>
        private System.Drawing.SizeF scaleFactor = new System.Drawing.SizeF(1F, 1F);
        #endregion

        #region Events

        /// <summary>
        /// Raised when a legend text box loses focus with text different from the last stored one.
        /// </summary>
        public event FftLegendTextChangedEventHandler LegendTextChangedEvent;
        
        /// <summary>
        /// Raised when a text box or legend button is clicked, carrying the curve index and the
        /// ear.
        /// </summary>
        public event RecordedCurveSelectedEventHandler RecordedCurveSelectionEvent;
        
        /// <summary>
        /// Raised when Delete is pressed on a legend button.
        /// </summary>
        public event RecordedCurveSelectedEventHandler RecordedCurveDeleteEvent;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the child controls and DPI scaling only; no lines are sized until
        /// InitializeControl or UpdateRecordedCurvesLegend runs.
        /// </summary>
        public FftLegendBox()
        {
            InitializeComponent();
            SuspendLayout();
            // AutoScaleDimensions of 96 with Dpi mode makes Windows Forms call ScaleControl with
            // the ratio of the current DPI to 96, for example 1.5 at 144 DPI.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout();
        }

        public FftLegendBox(BriteMex.Plugin.EarStates enabledEar)
        {
            InitializeComponent();
            SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout();
            CreateView(enabledEar);
            // Sizes the group box and the control for the current view mode before any curve is
            // shown.
            InitializeControl(enabledEar);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Disposes the text boxes and designer components only on explicit disposal; the base call
        /// runs on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (textBoxes != null)
                {
                    textBoxes.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.blankLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Location = new System.Drawing.Point(-37, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(223, 139);
            this.panel1.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.blankLabel);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Location = new System.Drawing.Point(30, 20);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(247, 166);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(48, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "label1";
            // 
            // blankLabel
            // 
            this.blankLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.blankLabel.Location = new System.Drawing.Point(109, 22);
            this.blankLabel.Name = "blankLabel";
            this.blankLabel.Size = new System.Drawing.Size(100, 12);
            this.blankLabel.TabIndex = 4;
            this.blankLabel.Text = "blankLabel";
            // 
            // FftLegendBox
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.Controls.Add(this.groupBox1);
            this.Name = "FftLegendBox";
            this.Size = new System.Drawing.Size(338, 241);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Fills the next free line with the text, colour and tag of curve index, and shows the
        /// buttons for ears whose data is non-null and Valid, limited by enabledEar. It relies on
        /// UpdateRecordedCurvesLegend having cleared every Tag and grown the pool to at least as
        /// many lines as curves.
        /// </summary>
        private void AddLegendLine(SpeechMappingCurve speechMappingData, BriteMex.Plugin.EarStates enabledEar, int index)
        {
            // Find first available text box
            int textBoxNumber = 0;
            for (int i = 0; i < textBoxes.Count; i++)
            {
                if (textBoxes[i].Tag != null)
                {
                textBoxNumber++;
            }
            }

            System.Drawing.Color color = speechMappingData[index].Legend.Color;
            textBoxes[textBoxNumber].Text = speechMappingData[index].Legend.LegendText;
            // The Tag links the line back to its curve index; SelectCurve and the click handlers
            // read it.
            textBoxes[textBoxNumber].Tag = index;
            // Storing the program-set text here keeps the later focus-loss check from reporting it
            // as a user edit.
            oldTexts[textBoxNumber] = textBoxes[textBoxNumber].Text;
            textBoxes[textBoxNumber].Enabled = true;
            textBoxes[textBoxNumber].Visible = true;
            textBoxes[textBoxNumber].BringToFront();

            // The left button is shown only for Left or Both and only if that ear's data exists
            // and is Valid; otherwise it stays hidden from the reset.
            if (enabledEar == BriteMex.Plugin.EarStates.Left ||
                enabledEar == BriteMex.Plugin.EarStates.Both)
            {
                if (speechMappingData[index][BriteMex.Plugin.EarStates.Left] != null &&
                    speechMappingData[index][BriteMex.Plugin.EarStates.Left].Valid)
                {
                    buttons[textBoxNumber * 2].Tag = index;
                    buttons[textBoxNumber * 2].LineColor = color;
                    buttons[textBoxNumber * 2].Enabled = true;
                    buttons[textBoxNumber * 2].Visible = true;
                }
            }

            // Same rule for the right ear, using the odd slot textBoxNumber * 2 + 1.
            if (enabledEar == BriteMex.Plugin.EarStates.Right ||
                enabledEar == BriteMex.Plugin.EarStates.Both)
            {
                if (speechMappingData[index][BriteMex.Plugin.EarStates.Right] != null &&
                    speechMappingData[index][BriteMex.Plugin.EarStates.Right].Valid)
                {
                    buttons[textBoxNumber * 2 + 1].Tag = index;
                    buttons[textBoxNumber * 2 + 1].LineColor = color;
                    buttons[textBoxNumber * 2 + 1].Enabled = true;
                    buttons[textBoxNumber * 2 + 1].Visible = true;
                }
            }
        }


        /// <summary>
        /// Sizes the panel, group box and control from the scaled layout fields, reserving two
        /// button columns in binaural mode and one in any other mode. At the 96 DPI defaults,
        /// binaural gives a panel width of 2*10 + 2*(40+10) + 200 + 17 = 337 and monaural gives
        /// 287.
        /// </summary>
        public void InitializeControl(BriteMex.Plugin.EarStates enabledEar)
        {
            int numberOfButtonsInOneRow;
            if (this.viewMode == BriteMex.Plugin.Shared.Vsm.Types.ViewMode.Binaural)
            {
                numberOfButtonsInOneRow = 2;
            }
            else
            {
                numberOfButtonsInOneRow = 1;
            }

            int panelWidth = 2 * outerMargin
            + numberOfButtonsInOneRow * (buttonWidth + innerHorizontalMargin)
            + textBoxWidth
            + this.scrollBarWidth;

            // label1
            label1.Top = 0;
            label1.Left = outerMargin;

            // blankLabel
            blankLabel.Top = 7;
            // blankLabel sits just right of label1 and spans the button and text columns; because
            // label1.Top is 0, its height works out to label1's height minus 7.
            blankLabel.Left = label1.Left + 2;
            blankLabel.Width = numberOfButtonsInOneRow * (buttonWidth + innerHorizontalMargin) + textBoxWidth;
            blankLabel.Height = label1.Bottom - blankLabel.Top;
            blankLabel.Text = "";

            // panel1
            panel1.Top = 7;
            panel1.Left = 1;
            panel1.Width = panelWidth;
            // Tall enough for four lines plus the top margin: (2 + 20) * 4 + 12 = 100 at the
            // defaults.
            panel1.Height = (innerVerticalMargin + lineHeight) * FftLegendBox.numberOfLinesInLegend + this.panelTopMargin;

            // groupBox1
            groupBox1.Top = 0;
            groupBox1.Left = 0;
            // Two pixels on each side of the panel, so a 337-wide panel gives a 341-wide group
            // box, and the control then takes the group box size.
            groupBox1.Width = 2 + panel1.Width + 2;
            groupBox1.Height = panel1.Height + 10;
            Width = groupBox1.Width;
            Height = groupBox1.Height;
        }


        /// <summary>
        /// Appends one hidden line at the end of the pool: a text box plus its left and right
        /// LegendButton, all added to panel1 with handlers attached. The lists must grow in step,
        /// two buttons per text box, because every other method indexes them by i*2 and i*2+1.
        /// </summary>
        private void AddEmptyLegendLine(BriteMex.Plugin.EarStates enabledEar)
        {
            System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox();

            textBox.AutoSize = false;
            // Rows stack by line pitch below the top margin; at the defaults the third line
            // created (Count 2) sits at 2 * (20 + 2) + 12 = 56.
            textBox.Top = textBoxes.Count * (lineHeight + innerVerticalMargin) + this.panelTopMargin;
            // The text box leaves room for one button column on its left, at 10 + 40 + 10 = 60 by
            // default.
            textBox.Left = outerMargin + buttonWidth + innerHorizontalMargin;
            textBox.Name = "textBox" + textBoxes.Count.ToString();
            textBox.Width = textBoxWidth;
            textBox.Height = lineHeight;
            // Tab order for line n runs left button 3n, text box 3n+1, right button 3n+2; the
            // button values use Count - 1 because the box has been added by then.
            textBox.TabIndex = textBoxes.Count * 3 + 1;
            textBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            textBox.BackColor = System.Drawing.Color.White;
            textBox.AcceptsReturn = true;
            textBox.Multiline = true;
            textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            textBox.Enabled = false;
            textBox.Visible = false;
            // Enabled ends up as the inverse of writeProtected.
            textBox.Enabled = !writeProtected;
            textBoxes.Add(textBox);
            panel1.Controls.Add(textBox);
            textBox.Click += new EventHandler(TextBox_Click);
            // LostFocus drives the text event, so an edit is reported once when the user leaves
            // the box rather than on every keystroke.
            textBox.LostFocus += new EventHandler(TextBox_TextChanged);
            textBox.MaxLength = 80;
            // Keeps oldTexts index-aligned with textBoxes.
            oldTexts.Add("");

            LegendButton buttonLeft = new LegendButton();
            // Diotic puts the left button in the column before the text box; otherwise it goes
            // after the box, at 260 + 10 = 270 by default.
            if (this.dualGraphView == BriteMex.Plugin.Shared.Vsm.Types.BinauralMode.Diotic)
            {
                buttonLeft.Left = outerMargin;
            }
            else
            {
                buttonLeft.Left = textBox.Right + innerHorizontalMargin;
            }
            buttonLeft.Top = textBox.Top;
            // Button_Click tells left from right by this name, so the name must stay unchanged.
            buttonLeft.Name = "LeftButton";
            buttonLeft.Width = buttonWidth;
            buttonLeft.Height = textBox.Height;
            buttonLeft.TabIndex = (textBoxes.Count - 1) * 3;
            buttonLeft.FlatStyle = FlatStyle.Flat;
            buttonLeft.Enabled = false;
            buttonLeft.Visible = false;
            buttons.Add(buttonLeft);
            panel1.Controls.Add(buttonLeft);
            buttonLeft.Click += new EventHandler(Button_Click);
            buttonLeft.DeleteKey_Click += new EventHandler(DeleteKey_Click);


            LegendButton buttonRight = new LegendButton();
            // The right button takes the front column in Dichotic mode or for a monaural view of
            // the right or both ears; otherwise it goes in the column after the text box.
            if (this.dualGraphView == BriteMex.Plugin.Shared.Vsm.Types.BinauralMode.Dichotic ||
                (this.viewMode == BriteMex.Plugin.Shared.Vsm.Types.ViewMode.Monaural && 
                (enabledEar  == BriteMex.Plugin.EarStates.Right || 
                enabledEar == BriteMex.Plugin.EarStates.Both)))
            {
                buttonRight.Left = outerMargin;
            }
            else
            {
                buttonRight.Left = textBox.Right + innerHorizontalMargin;
            }
            buttonRight.Top = textBox.Top;
            buttonRight.Name = "RightButton";
            buttonRight.Width = buttonWidth;
            buttonRight.Height = textBox.Height;
            buttonRight.TabIndex = (textBoxes.Count - 1) * 3 + 2;
            buttonRight.FlatStyle = FlatStyle.Flat;
            buttonRight.Enabled = false;
            buttonRight.Visible = false;
            buttons.Add(buttonRight);
            panel1.Controls.Add(buttonRight);
            buttonRight.Click += new EventHandler(Button_Click);
            buttonRight.DeleteKey_Click += new EventHandler(DeleteKey_Click);
        }

        private void RemoveLegendLines()
        {
            oldTexts.Clear();
            textBoxes.Clear();
            buttons.Clear();
            panel1.Controls.Clear();
        }

        private void CreateView(BriteMex.Plugin.EarStates enabledEar)
        {
        }

        /// <summary>
        /// Rebuilds the legend for the given curves, hiding the panel during the rebuild and
        /// showing it again at the end. Every existing line is hidden, untagged and repositioned
        /// for the current modes before lines are refilled, so slots left from an earlier call do
        /// not show stale curves.
        /// </summary>
        public void UpdateRecordedCurvesLegend(
            SpeechMappingCurve speechMappingData,
            BriteMex.Plugin.EarStates enabledEar)
        {
            if (this.debugOn)
            {
                BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("[FftLegendBox] UpdateRecordedCurvesLegend:");
            }
            panel1.Visible = false;
            // The pool only grows, one line per curve; with fewer curves the extra lines just stay
            // hidden.
            while (textBoxes.Count < speechMappingData.Count)
            {
                AddEmptyLegendLine(enabledEar);
            }

            for (int i = 0; i < textBoxes.Count; i++)
            {
                textBoxes[i].Visible = false;
                textBoxes[i].Tag = null;
                textBoxes[i].Left = outerMargin + buttonWidth + innerHorizontalMargin;
                textBoxes[i].Width = textBoxWidth;
                buttons[i * 2].Visible = false;
                buttons[i * 2].Tag = null;
                // Left buttons go to the front column for Diotic or a monaural view of the left or
                // both ears; otherwise they go after the text box.
                if (this.dualGraphView == BriteMex.Plugin.Shared.Vsm.Types.BinauralMode.Diotic ||
                    (this.viewMode == BriteMex.Plugin.Shared.Vsm.Types.ViewMode.Monaural && 
                    (enabledEar == BriteMex.Plugin.EarStates.Left || 
                    enabledEar == BriteMex.Plugin.EarStates.Both)))
                {
                    buttons[i * 2].Left = outerMargin;
                }
                else
                {
                    buttons[i * 2].Left = textBoxes[i].Right + innerHorizontalMargin;
                }
                buttons[i * 2 + 1].Visible = false;
                buttons[i * 2 + 1].Tag = null;
                if (this.dualGraphView == BriteMex.Plugin.Shared.Vsm.Types.BinauralMode.Dichotic ||
                    (this.viewMode == BriteMex.Plugin.Shared.Vsm.Types.ViewMode.Monaural && 
                    (enabledEar == BriteMex.Plugin.EarStates.Right || 
                    enabledEar == BriteMex.Plugin.EarStates.Both)))
                {
                    buttons[i * 2 + 1].Left = outerMargin;
                }
                else
                {
                    buttons[i * 2 + 1].Left = textBoxes[i].Right + innerHorizontalMargin;
                }
            }

            // Int32.MaxValue means no curve is shown; SelectCurve then finds no tag equal to it
            // and deselects every button.
            int indexOfFirstLegend = Int32.MaxValue;
            if (speechMappingData.Count > 0)
            {
                for (int i = 0; i < speechMappingData.Count; i++)
                {
                    // Monaural mode shows only curves valid for the enabled ear, and an enabledEar
                    // other than Left or Right matches no case and fills no line. Binaural mode
                    // adds every curve and leaves the per-ear checks to AddLegendLine.
                    if (viewMode == BriteMex.Plugin.Shared.Vsm.Types.ViewMode.Monaural)
                    {
                        switch (enabledEar)
                        {
                            case BriteMex.Plugin.EarStates.Left:
                                if (speechMappingData[i][BriteMex.Plugin.EarStates.Left] != null &&
                                    speechMappingData[i][BriteMex.Plugin.EarStates.Left].Valid)
                                {
                                    AddLegendLine(speechMappingData, enabledEar, i);
                                    // The loop runs upward, so the first filled curve sets this
                                    // value and later ones leave it unchanged.
                                    if (indexOfFirstLegend > i)
                                    {
                                        indexOfFirstLegend = i;
                                    }
                                }
                                break;
                            case BriteMex.Plugin.EarStates.Right:
                                if (speechMappingData[i][BriteMex.Plugin.EarStates.Right] != null &&
                                    speechMappingData[i][BriteMex.Plugin.EarStates.Right].Valid)
                                {
                                    AddLegendLine(speechMappingData, enabledEar, i);
                                    if (indexOfFirstLegend > i)
                                    {
                                        indexOfFirstLegend = i;
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        AddLegendLine(speechMappingData, enabledEar, i);
                        if (indexOfFirstLegend > i)
                        {
                            indexOfFirstLegend = i;
                        }
                    }
                }
            }

            // Resizing runs after filling so it uses the current view mode's column count.
            InitializeControl(enabledEar);
            SelectCurve(indexOfFirstLegend);

            panel1.Visible = true;
        }

        /// <summary>
        /// Raises a curve selection or delete event with the wait cursor shown and BEGIN/END trace
        /// lines. A handler exception is logged and shown in a dialog instead of propagating, and
        /// the previous cursor is restored in every case; a null handler only toggles the cursor.
        /// </summary>
        public void SafeEventCall(RecordedCurveSelectedEventHandler eh, RecordedCurveSelectedEventArgs args)
        {
            Cursor c = this.Cursor;
            this.Cursor = Cursors.AppStarting;
            try
            {
                if (eh != null)
                {
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " BEGIN");
                    // The indent scope nests trace output written by the handlers under the BEGIN
                    // line.
                    using (BriteMex.Diagnostics.OdsTrace.Instance.GetIndent())
                    {
                        eh(this, args);
                    }
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " END (SUCCESS)");
                }
            }

            catch (Exception e)
            {
                BriteMex.Diagnostics.OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(e, this, true);
            }
            finally
            {
                this.Cursor = c;
            }
        }

        /// <summary>
        /// Same wrapper for the legend text-change event.
        /// </summary>
        public void SafeEventCall(FftLegendTextChangedEventHandler eh,FftLegendTextChangedEventArgs args)
        {
            Cursor c = this.Cursor;
            this.Cursor = Cursors.AppStarting;
            try
            {
                if (eh != null)
                {
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " BEGIN");
                    using (BriteMex.Diagnostics.OdsTrace.Instance.GetIndent())
                    {
                        eh(this, args);
                    }
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " END (SUCCESS)");
                }
            }

            catch (Exception e)
            {
                BriteMex.Diagnostics.OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(e, this, true);
            }
            finally
            {
                this.Cursor = c;
            }
        }

        /// <summary>
        /// Marks both buttons of every line whose Tag equals curveNumber as selected and clears all
        /// others; a number matching no tag, such as Int32.MaxValue, leaves nothing selected.
        /// recordedCurveSelected is not changed here.
        /// </summary>
        public void SelectCurve(int curveNumber)
        {
            int textNr = -1;

            for (int i = 0; i < textBoxes.Count; i++)
            {
                buttons[i * 2].Selected = false;
                buttons[i * 2 + 1].Selected = false;

                if (textBoxes[i].Tag != null && (int)textBoxes[i].Tag == curveNumber)
                {
                    textNr = i;
                    buttons[i * 2].Selected = true;
                    buttons[i * 2 + 1].Selected = true;
                }
            }
        }
        #endregion

        #region Properties

        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set the title of the GroupBox")]
        public string Title
        {
            get
            {
                return label1.Text;
            }
            set
            {
                label1.Text = value;
            }
        }

        /// <summary>
        /// Works in 96-DPI units: get divides the scaled field by the last DPI factor and set
        /// multiplies, so 300 at factor 1.5 is stored as 450. The new width takes effect the next
        /// time lines are placed or InitializeControl runs.
        /// </summary>
        [System.ComponentModel.Category("Layout"), System.ComponentModel.Description("Get or set the text box width.")]
        public int TextBoxWidth
        {
            get
            {
                return (int)(this.textBoxWidth / scaleFactor.Width);
            }
            set
            {
                this.textBoxWidth = (int)(value * scaleFactor.Width);
            }
        }

        [System.ComponentModel.Category("Layout"), System.ComponentModel.Description("Get or set the maximum number of characters in the text box.")]
        public int MaxNumberOfCharacters
        {
            get
            {
                return maxNumberOfCharacters;
            }
            set
            {
                maxNumberOfCharacters = value;
            }
        }

        /// <summary>
        /// Write-only; the value is used the next time lines are created or repositioned.
        /// </summary>
        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Set the Dual Graph Mode property.")]
        public BriteMex.Plugin.Shared.Vsm.Types.BinauralMode DualGraphView
        {
            set
            {
                dualGraphView = value;
            }
        }

        /// <summary>
        /// Changes the layout only at the next UpdateRecordedCurvesLegend or InitializeControl
        /// call.
        /// </summary>
        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set View Mode (Monaural, Binaural).")]
        public BriteMex.Plugin.Shared.Vsm.Types.ViewMode GraphViewMode
        {
            get
            {
                return this.viewMode;
            }
            set
            {
                this.viewMode = value;
            }
        }

        /// <summary>
        /// Setting the value also updates the highlighted buttons and fixes the index that the
        /// delete event reports later.
        /// </summary>
        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set selected recorded curve.")]
        public int RecordedCurveSelected
        {
            get
            {
                return this.recordedCurveSelected;
            }
            set
            {
                this.recordedCurveSelected = value;
                SelectCurve(this.recordedCurveSelected);
            }
        }

        /// <summary>
        /// Setting the value applies at once to all existing text boxes.
        /// </summary>
        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set WriteProtected property.")]
        public bool WriteProtected
        {
            get
            {
                return this.writeProtected;
            }
            set
            {
                this.writeProtected = value;
                SetWriteProtection(this.writeProtected);
            }
        }

        private void SetWriteProtection(bool enabled)
        {
            for (int i = 0; i < textBoxes.Count; i++)
            {
                textBoxes[i].Enabled = !enabled;
            }
        }
        #endregion

        #region Events-Methods
        /// <summary>
        /// Selects the clicked line's buttons, deselects every other line and reports its curve
        /// with ear Both. The event is raised inside the loop, before the lines after it are
        /// deselected.
        /// </summary>
        private void TextBox_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < textBoxes.Count; i++)
            {
                if ( (TextBox)textBoxes[i] == (TextBox)sender)
                {
                    buttons[i * 2].Selected = true;
                    buttons[i * 2 + 1].Selected = true;
                    SafeEventCall(RecordedCurveSelectionEvent,new RecordedCurveSelectedEventArgs((int)textBoxes[i].Tag, BriteMex.Plugin.EarStates.Both));
                }
                else
                {
                    buttons[i * 2].Selected = false;
                    buttons[i * 2 + 1].Selected = false;
                }
            }
        }

        private void Button_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                if ((LegendButton)buttons[i] == (LegendButton)sender)
                {
                    if (buttons[i].Name == "RightButton")
                    {
                        BriteMex.Plugin.EarStates ear;
                        if (buttons[i - 1].Visible)
                        {
                            ear = BriteMex.Plugin.EarStates.Both;
                        }
                        else
                        {
                            ear = BriteMex.Plugin.EarStates.Right;
                        }

                        SafeEventCall(RecordedCurveSelectionEvent,new RecordedCurveSelectedEventArgs((int)textBoxes[(i - 1) / 2].Tag, ear));
                    }
                    else
                    {
                        BriteMex.Plugin.EarStates ear;
                        if (buttons[i + 1].Visible)
                        {
                            ear = BriteMex.Plugin.EarStates.Both;
                        }
                        else
                        {
                            ear = BriteMex.Plugin.EarStates.Left;
                        }
                        SafeEventCall(RecordedCurveSelectionEvent, new RecordedCurveSelectedEventArgs((int)textBoxes[i / 2].Tag, ear));
                        // Skips the partner right button, which cannot be the sender once the left
                        // one has matched.
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Called on LostFocus; comparing with oldTexts filters out focus changes that involved no
        /// edit.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < textBoxes.Count; i++)
            {

                if ( (TextBox)textBoxes[i] == (TextBox)sender && textBoxes[i].Text != (string)oldTexts[i] )
                {
                    SafeEventCall(LegendTextChangedEvent,new FftLegendTextChangedEventArgs((int)textBoxes[i].Tag, textBoxes[i].Text));
                    oldTexts[i] = textBoxes[i].Text;
                }
            }
        }

        /// <summary>
        /// Reports recordedCurveSelected rather than the line of the pressed button, so the curve
        /// named is the one last set through RecordedCurveSelected.
        /// </summary>
        private void DeleteKey_Click(object sender, EventArgs e)
        {
            SafeEventCall(RecordedCurveDeleteEvent,new RecordedCurveSelectedEventArgs(recordedCurveSelected, BriteMex.Plugin.EarStates.Both));
        }
        #endregion

        /// <summary>
        /// Stores the factor and multiplies every layout field in place, truncating to int, before
        /// the base call scales the child controls. At factor 1.5, outerMargin 10 becomes 15,
        /// buttonWidth 40 becomes 60 and lineHeight 20 becomes 30. Because the fields are
        /// overwritten, a second call scales the already scaled values again.
        /// </summary>
        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            this.scaleFactor = factor;

            outerMargin = (int)(factor.Width * outerMargin);
            innerVerticalMargin =(int)(factor.Height * innerVerticalMargin);
            innerHorizontalMargin = (int)(factor.Width * innerHorizontalMargin);
            buttonWidth = (int)(factor.Width * buttonWidth);
            lineHeight = (int)(factor.Height * lineHeight);
            panelTopMargin = (int)(factor.Height * panelTopMargin);
            textBoxWidth = (int)(factor.Width * textBoxWidth);
            scrollBarWidth = (int)(factor.Width * scrollBarWidth); 

            base.ScaleControl(factor, specified);
        }
    }

    /// <summary>
    /// Payload of LegendTextChangedEvent: the curve index from the text box Tag and its new text.
    /// </summary>
    public class FftLegendTextChangedEventArgs :EventArgs
    {
        public int curveNumber;
        public string legendText;

        public FftLegendTextChangedEventArgs(int curveNumber, string legendText)
        {
            this.curveNumber = curveNumber;
            this.legendText = legendText;
        }
    }

    /// <summary>
    /// Payload of the selection and delete events: the curve index and the ear or ears it applies
    /// to.
    /// </summary>
    public class RecordedCurveSelectedEventArgs :EventArgs
    {
        public int curveNumber;
        public BriteMex.Plugin.EarStates ear;

        public RecordedCurveSelectedEventArgs(int curveNumber,
            BriteMex.Plugin.EarStates ear)
        {
            this.curveNumber = curveNumber;
            this.ear = ear;
        }
    }

    /// <summary>
    /// Button that paints the curve colour as a horizontal line, thicker when selected, and reports
    /// the Delete key.
    /// </summary>
    public class LegendButton : System.Windows.Forms.Button
    {
        /// <summary>
        /// Raised on the Delete key only when a handler is attached; FftLegendBox attaches one to
        /// each button it creates.
        /// </summary>
        public event System.EventHandler DeleteKey_Click;

        /// <summary>
        /// Default colour until AddLegendLine sets the curve colour.
        /// </summary>
        private System.Drawing.Color lineColor = System.Drawing.Color.LightGray;
        private bool selected;

        public LegendButton()
        {
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(LegendButton_KeyDown);
        }

        /// <summary>
        /// Draws a centred line over the standard button face, 4 px wide when selected or 2 px
        /// otherwise, inset by 10% of the width at each end; a 40-px button draws from x 4 to 36.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            float lineWidth;

            if (this.selected)
            {
                lineWidth = 4;
            }
            else
            {
                lineWidth = 2;
            }

            int marginX = (int)(this.Width * 0.1f);
            e.Graphics.DrawLine(new System.Drawing.Pen(this.lineColor, lineWidth),
                marginX, Height / 2, Width - marginX, Height / 2);
        }

        #region Properties

        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set the Selected property.")]
        public bool Selected
        {
            get
            {
                return this.selected;
            }

            set
            {
                this.selected = value;
                // Invalidate forces a repaint so the line thickness follows the new state.
                this.Invalidate();
            }
        }


        [System.ComponentModel.Category("Layout"), System.ComponentModel.Description("Get or set the Line color of the Legend button.")]
        public System.Drawing.Color LineColor
        {
            get
            {
                return this.lineColor;
            }
            set
            {
                this.lineColor = value;
                this.Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// Only the Delete key raises the event; other keys keep the default button behaviour.
        /// </summary>
        private void LegendButton_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (this.DeleteKey_Click != null && e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                DeleteKey_Click(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Typed list of TextBox with the same ownership rules as LegendButtonCollection: Remove and
    /// Dispose dispose, while Clear only forgets the references.
    /// </summary>
    public class TextBoxCollection : System.Collections.ReadOnlyCollectionBase, IDisposable
    {
        #region Public Methods

        public void Add(System.Windows.Forms.TextBox textBox)
        {
            InnerList.Add(textBox);
        }

        public void Remove(System.Windows.Forms.TextBox textBox)
        {
            InnerList.Remove(textBox);
            if (textBox != null)
            {
                textBox.Dispose();
            }
        }

        public System.Windows.Forms.TextBox this[int index]
        {
            get
            {
                return InnerList[index] as System.Windows.Forms.TextBox;
            }
        }

        public void Clear()
        {
            InnerList.Clear();
        }

        /// <summary>
        /// Disposes each text box, then empties the list.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                System.Windows.Forms.TextBox textBox = InnerList[i] as System.Windows.Forms.TextBox;
                if (textBox != null)
                {
                    textBox.Dispose();
                }
            }

            Clear();
        }
        #endregion
    }
}
