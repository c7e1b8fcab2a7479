/*
 * A WinForms panel that shows two audiometer channels side by side. Each side has an intensity
 * readout, a vertical spin up/down pair, a colored gradient bar that shows the ear the channel is
 * routed to, a symbol picture and a measurement-condition label. A centered warning panel and an
 * optional large gray special-text label sit on top. Callers push state in through SetChannelInfo,
 * Stimulus, MeasCond, SetSymbols, WarningText and SetSpecialText. SetChannelInfo stores each
 * channel's routing and then recolors both bars, because the colors depend on the routing and on
 * whether each readout is visible. OnLayout first applies Config-driven visibility and then places
 * the children in thirds of the panel width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.D3DBase;
using BriteMex.Diagnostics;
using BriteMex.Utility;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Channel 1 is drawn on the left and channel 2 on the right. The left column is built from the
    /// left-prefixed controls and the right column from the right-prefixed ones.
    /// </summary>
    public class AudiometerPanelBase : UserControlNoDlgKeys, IAudiometerPanel
    {
        /// <summary>
        /// The BinauralMode getter returns this constant, so the base panel always reports
        /// Independent.
        /// </summary>
        private const BinauralMode TheBinauralMode = BinauralMode.Independent;

        /// <summary>
        /// Left ear is blue and right ear is red. SetGradientColorAndRouting paints these at the
        /// ends of the bars according to the earphone each channel is routed to.
        /// </summary>
        private static readonly Color LEFT_SIDE_COLOR = Color.Blue;
        private static readonly Color RIGHT_SIDE_COLOR = Color.Red;

        #region Fields
        /// <summary>
        /// This is null when the protected parameterless constructor is used. OnLayout checks for
        /// null, but GetLabel(StimulusMasking) reads it directly.
        /// </summary>
        protected IConfiguration Config;

        /// <summary>
        /// Holds the last value passed to UpdateVisibilities. SetChannelInfo uses it to restore a
        /// spin control when a channel gets a non-empty intensity again.
        /// </summary>
        private bool _controlsVisible;
        private bool _showOnlyStimulusSide;
        /// <summary>
        /// Set by SetSpecialText, even when the text is cleared, and returned by
        /// GetReasonForSpecialText.
        /// </summary>
        protected ReasonForSpecialText ReasonForSpecialText;
        /// <summary>
        /// Holds the text last shown, so the label is touched only when the text changes. The label
        /// itself is created on first use and removed again when the text is cleared.
        /// </summary>
        private string _specialText;
        private Label _specialTextLabel;
        private string _warningText;
        /// <summary>
        /// Written by SetChannelInfo (Left goes to channel 1, Right to channel 2) and read by
        /// SetGradientColorAndRouting. The defaults give blue on the left bar and red on the right
        /// bar before any call.
        /// </summary>
        private EarStates _channel1Routing = EarStates.MonauralLeftEarPhone;
        private EarStates _channel2Routing = EarStates.MonauralRightEarPhone;

        private IContainer components;
        private Panel grayLinePanel;
        private PictureBox leftSymbolPictureBox;
        private Label leftMeasCondLabel;
        internal GradientCtrl GradientCtrlLeft;
        private IntensityControl leftIntensityControl;
        private Panel leftSymbolPanel;
        private SpinUpDown spinUpDownLeft;
        private Label leftLabel;
        private Panel rightSymbolPanel;
        internal GradientCtrl GradientCtrlRight;
        private SpinUpDown spinUpDownRight;
        private PictureBox WarningPictureBox;
        private Panel WarningPanel;
        private Label WarningLabel;
        internal Label rightMeasCondLabel;
        internal PictureBox rightSymbolPictureBox;
        internal IntensityControl rightIntensityControl;
        internal Label rightLabel;

        #endregion Fields

        public AudiometerPanelBase(IConfiguration config)
        {
            Config = config;
            InitializeComponent();
            // We may refer Config in OnLayout
            SetLeftIntensityVisibility(false);
            SetRightIntensityVisibility(false);
            // Clears whatever text the resources gave these labels until MeasCond is called.
            leftMeasCondLabel.Text = string.Empty;
            rightMeasCondLabel.Text = string.Empty;
            WarningPictureBox.Image = StringResource.Warning_img;
            // Only this constructor wires the handler. The parameterless one does not.
            VisibleChanged += AudiometerPanelBase_VisibleChanged;
        }

        /// <summary>
        /// The new value is read by OnLayout on its next pass. Nothing happens when the same value
        /// is assigned again.
        /// </summary>
        public bool ShowOnlyStimulusSide
        {
            set
            {
                if (_showOnlyStimulusSide != value)
                {
                    _showOnlyStimulusSide = value;
                    Update();
                }
            }
        }

        /// <summary>
        /// In WinForms a child's Visible reads false while its parent is hidden. Any recolor done
        /// while the panel was hidden therefore treats both readouts as hidden and grays the bars,
        /// so they are recomputed once the panel is shown.
        /// </summary>
        private void AudiometerPanelBase_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                SetGradientColorAndRouting();
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            if (Config != null)
            {
                var ctrlLeft = GradientCtrlLeft;
                var ctrlRight = GradientCtrlRight;
                bool b;
                // The symbol panels and both gradient bars are shown only when manual entry is
                // off. b keeps that value for the chained assignments below.
                leftSymbolPanel.Visible = rightSymbolPanel.Visible = ctrlRight.Visible = ctrlLeft.Visible = b = !Config.GeneralMeasurementSettings.ManualEntry;

                // Only the side that holds the stimulus keeps its label, bar, symbol panel,
                // condition label and readout. For example, with PlaceStimulusToLeft false the
                // right side stays and the left side is hidden. This overrides the manual-entry
                // result above for the kept side.
                if (_showOnlyStimulusSide)
                {
                    var p = rightSymbolPanel;
                    var l = rightMeasCondLabel;
                    rightLabel.Visible = ctrlRight.Visible = b = !Config.PlaceStimulusToLeft;
                    l.Visible = p.Visible = b;
                    SetRightIntensityVisibility(!Config.PlaceStimulusToLeft);

                    p = leftSymbolPanel;
                    l = leftMeasCondLabel;
                    leftLabel.Visible = ctrlLeft.Visible = b = Config.PlaceStimulusToLeft;
                    l.Visible = p.Visible = b;
                    SetLeftIntensityVisibility(Config.PlaceStimulusToLeft);

                    // A spin control shows only when on-screen controls are enabled, and only on
                    // the stimulus side.
                    IsRightSpinUpDownVisible = Config.GeneralViewOptions.OnScreenControls.ShowOnScreenControls &&!Config.PlaceStimulusToLeft;
                    IsLeftSpinUpDownVisible = Config.GeneralViewOptions.OnScreenControls.ShowOnScreenControls &&Config.PlaceStimulusToLeft;
                }
            }

            base.OnLayout(e);

            // Here we expect the sizes of elements are set by the parent control/form.
            GradientCtrlLeft.Width = GradientCtrlRight.Width = Width / 3 - leftSymbolPictureBox.Width - 5;
            // Worked example with Width 900 and a 20 px symbol box: each bar is 300 - 20 - 5 = 275
            // px wide. The right bar and the right condition label start at x = 600, and the right
            // symbol panel sits 2 px past the right bar's right edge.
            GradientCtrlRight.Left = rightMeasCondLabel.Left = Width * 2 / 3;
            rightSymbolPanel.Left = GradientCtrlRight.Right + 2;

            // Both condition labels get one third of the width, less leftLabel's width and the
            // symbol box width. The left label starts just after leftLabel. The right label is
            // placed below so that it ends where rightLabel begins.
            leftMeasCondLabel.Width = Width / 3 - leftLabel.Width - rightSymbolPictureBox.Width;
            leftMeasCondLabel.Location = new Point(leftLabel.Location.X + leftLabel.Width, leftLabel.Location.Y);
            rightMeasCondLabel.Width = Width / 3 - leftLabel.Width - rightSymbolPictureBox.Width;
            // rightLabel's right edge lands 4 px past the right bar's right edge.
            rightLabel.Left = GradientCtrlRight.Right - rightLabel.Width + 4;
            rightMeasCondLabel.Location = new Point(rightLabel.Location.X - rightMeasCondLabel.Width, rightLabel.Location.Y);

            WarningPanel.Left = (Width - WarningPanel.Width) / 2;

            // The spin controls sit on the inner side of each readout: the left one just after the
            // left readout, and the right one just before the right readout.
            spinUpDownLeft.Left = leftIntensityControl.Right;
            spinUpDownRight.Left = rightIntensityControl.Left - spinUpDownRight.Width;
        }

        public virtual bool ControlsVisible
        {
            set { UpdateVisibilities(value); }
        }

        /// <summary>
        /// A spin control shows only if its readout has a non-empty value and visible is true. The
        /// non-short-circuit &amp; makes no difference here because both operands are plain bools.
        /// </summary>
        protected virtual void UpdateVisibilities(bool visible)
        {
            _controlsVisible = visible;
            IsLeftSpinUpDownVisible = !string.IsNullOrEmpty(leftIntensityControl.Value) & visible;
            IsRightSpinUpDownVisible = !string.IsNullOrEmpty(rightIntensityControl.Value) & visible;
        }

        public void SetLabelText(StimulusMasking sm, string text)
        {
            Label ctrl = GetLabel(sm);
            ctrl.Text = text;
        }

        public void SetLabelText(RightLeft rl, string text)
        {
            Label ctrl = GetLabel(rl);
            ctrl.Text = text;
        }

        /// <summary>
        /// Maps a role to a side. With PlaceStimulusToLeft true, Stimulus gives leftLabel and
        /// Masking gives rightLabel; with it false the two are swapped. Any other value throws.
        /// </summary>
        private Label GetLabel(StimulusMasking sm)
        {
            switch (sm)
            {
                case StimulusMasking.Stimulus:
                    return !Config.PlaceStimulusToLeft
                               ? rightLabel
                               :
                                   leftLabel;
                case StimulusMasking.Masking:
                    return !Config.PlaceStimulusToLeft
                               ? leftLabel
                               :
                                   rightLabel;
                default:
                    throw new ArgumentOutOfRangeException("sm", sm, null);
            }
        }

        /// <summary>
        /// Direct side mapping. Values other than Right and Left throw.
        /// </summary>
        private Label GetLabel(RightLeft rl)
        {
            switch (rl)
            {
                case RightLeft.Right:
                    return rightLabel;
                case RightLeft.Left:
                    return leftLabel;
                default:
                    throw new ArgumentOutOfRangeException("rl", rl, null);
            }
        }

        /// <summary>
        /// Shows brackets around the Intensity on the right channel.
        /// </summary>
        internal void ShowRightBrackets()
        {
            rightIntensityControl.Brackets = true;
        }

        /// <summary>
        /// Shows brackets around the Intensity on the left channel.
        /// </summary>
        internal void ShowLeftBrackets()
        {
            leftIntensityControl.Brackets = true;
        }

        public bool PossiblySetConfiguration(IConfiguration config)
        {
            return false;
        }

        public bool PossiblyUpdateFromConfiguration()
        {
            return false;
        }

        public void SetIsToneToTrue()
        {
        }

        public void SetIsTinnitusToTrue()
        {
        }

        public void SetIsSpeechToTrue()
        {
        }

        public void SetIsQuickSinToTrue()
        {
        }

        public void SetIsLipReadToTrue()
        {
        }

        public void SetIsMadsToTrue()
        {
        }

        public void SetIsMldToTrue()
        {
        }

        public virtual void PatientResponse(bool? leftResponseOn, bool? rightResponseOn)
        {
        }

        public virtual BinauralMode BinauralMode
        {
            get { return TheBinauralMode; }
            set
            {
            }
        }

        /// <summary>
        /// An exactly empty intensity hides the readout and its spin control. Any other string,
        /// null included, shows the readout, lets the spin control follow the last
        /// UpdateVisibilities value and shows brackets when masking is true. The value is written
        /// and repainted only when it changes. The bars are recolored last because the colors
        /// depend on the visibility set above.
        /// </summary>
        public virtual void SetChannelInfo(RightLeft rightOrLeft, string intensity, EarStates routing, bool masking)
        {
            switch (rightOrLeft)
            {
                case RightLeft.Right:
                    _channel2Routing = routing;
                    if (rightIntensityControl.Value != intensity)
                    {
                        rightIntensityControl.Value = intensity;
                        rightIntensityControl.Update();
                    }
                    if (intensity == string.Empty)
                    {
                        SetRightIntensityVisibility(false);
                        IsRightSpinUpDownVisible = false;
                    }
                    else
                    {
                        SetRightIntensityVisibility(true);
                        IsRightSpinUpDownVisible = _controlsVisible;
                        rightIntensityControl.Brackets = masking;
                    }
                    break;
                case RightLeft.Left:
                    _channel1Routing = routing;
                    if (leftIntensityControl.Value != intensity)
                    {
                        leftIntensityControl.Value = intensity;
                        leftIntensityControl.Update();
                    }
                    if (intensity == string.Empty)
                    {
                        SetLeftIntensityVisibility(false);
                        IsLeftSpinUpDownVisible = false;
                    }
                    else
                    {
                        SetLeftIntensityVisibility(true);
                        IsLeftSpinUpDownVisible = _controlsVisible;
                        leftIntensityControl.Brackets = masking;
                    }
                    break;
                default:
                    throw new ArgumentException("Unknown RightLeft: " + rightOrLeft);
            }

            SetGradientColorAndRouting();
        }

        /// <summary>
        /// Each bar fades toward the center of the panel. The left bar has the routed ear's color
        /// at its outer left end and white inside. The right bar mirrors this, with white inside
        /// and the ear color at its outer right end. Binaural routing gives blue, white, red on
        /// either bar. A hidden readout sets the routing to None and puts LightGray at the outer
        /// end. Example: channel 2 routed to the left earphone paints the right bar from white to
        /// blue.
        /// </summary>
        private void SetGradientColorAndRouting()
        {
            Color leftColor, rightColor;
            Color? midColor;

            if (!leftIntensityControl.Visible)
            {
                GradientCtrlLeft.Routing = EarStates.None;
                leftColor = Color.LightGray;
                midColor = null;
                rightColor = Color.White;
            }
            else
            {
                GradientCtrlLeft.Routing = _channel1Routing;
                switch (_channel1Routing)
                {
                    case EarStates.MonauralLeftEarPhone:
                        leftColor = LEFT_SIDE_COLOR;
                        midColor = null;
                        rightColor = Color.White;
                        break;
                    case EarStates.MonauralRightEarPhone:
                        leftColor = RIGHT_SIDE_COLOR;
                        midColor = null;
                        rightColor = Color.White;
                        break;
                    case EarStates.BinauralEarPhone:
                        leftColor = LEFT_SIDE_COLOR;
                        midColor = Color.White;
                        rightColor = RIGHT_SIDE_COLOR;
                        break;
                    default:
                        leftColor = Color.LightGray;
                        midColor = null;
                        rightColor = Color.White;
                        break;
                }
            }

            if (GradientCtrlLeft.LeftColor != leftColor)
            {
                GradientCtrlLeft.LeftColor = leftColor;
            }
            if (GradientCtrlLeft.RightColor != rightColor)
            {
                GradientCtrlLeft.RightColor = rightColor;
            }
            if (GradientCtrlLeft.MidColor != midColor)
            {
                GradientCtrlLeft.MidColor = midColor;
            }

            // The right bar uses the same rules as the left bar, with the sides mirrored.
            if (!rightIntensityControl.Visible)
            {
                GradientCtrlRight.Routing = EarStates.None;
                leftColor = Color.White;
                midColor = null;
                rightColor = Color.LightGray;
            }
            else
            {
                GradientCtrlRight.Routing = _channel2Routing;
                switch (_channel2Routing)
                {
                    case EarStates.MonauralLeftEarPhone:
                        leftColor = Color.White;
                        midColor = null;
                        rightColor = LEFT_SIDE_COLOR;
                        break;
                    case EarStates.MonauralRightEarPhone:
                        leftColor = Color.White;
                        midColor = null;
                        rightColor = RIGHT_SIDE_COLOR;
                        break;
                    case EarStates.BinauralEarPhone:
                        leftColor = LEFT_SIDE_COLOR;
                        midColor = Color.White;
                        rightColor = RIGHT_SIDE_COLOR;
                        break;
                    default:
                        leftColor = Color.White;
                        midColor = null;
                        rightColor = Color.LightGray;
                        break;
                }
            }

            if (GradientCtrlRight.LeftColor != leftColor)
            {
                GradientCtrlRight.LeftColor = leftColor;
            }
            if (GradientCtrlRight.RightColor != rightColor)
            {
                GradientCtrlRight.RightColor = rightColor;
            }
            if (GradientCtrlRight.MidColor != midColor)
            {
                GradientCtrlRight.MidColor = midColor;
            }
        }

        ///<summary>
        ///Display a bitmap next to each intensity value, according to the sound status of that side.
        /// </summary>
        ///<param name="soundStatusLeft">The status of the device sounds in the left side.</param>
        ///<param name="soundStatusRight">The status of the device sounds in the right side.</param>
        public void Stimulus(SoundStatus soundStatusLeft, SoundStatus soundStatusRight)
        {
            // StimOn is true for every status except Silent, which includes PatientResponse and
            // SoundWarning even though those two clear or replace the picture.
            UpdatePictureBoxStimulus(this.leftIntensityControl, soundStatusLeft);
            UpdatePictureBoxStimulus(this.rightIntensityControl, soundStatusRight);
            this.leftIntensityControl.StimOn = soundStatusLeft != SoundStatus.Silent;
            this.rightIntensityControl.StimOn = soundStatusRight != SoundStatus.Silent;
        }

        /// <summary>
        /// Bitmap(Type, string) loads an embedded resource from the assembly of the runtime type,
        /// with the name qualified by that type's namespace, so subclasses look in their own
        /// namespace. Each call creates a new Bitmap. Status values not listed leave the current
        /// image as it is.
        /// </summary>
        private void UpdatePictureBoxStimulus(IntensityControl intensityControl, SoundStatus soundStatus)
        {
            switch (soundStatus)
            {
                case SoundStatus.Silent:
                case SoundStatus.PatientResponse:
                    intensityControl.PictureBoxStimulus.Image = null;
                    break;
                case SoundStatus.SoundWarning:
                    intensityControl.PictureBoxStimulus.Image = new Bitmap(GetType(),
                        "res.Warning1.bmp");
                    break;
                case SoundStatus.PresentingStimulus:
                case SoundStatus.PresentingMasking:
                    intensityControl.PictureBoxStimulus.Image =
                        new Bitmap(GetType(), "res.control panel Stimulus indicator sisi.png");
                    break;
                case SoundStatus.StimulusImpulse:
                    intensityControl.PictureBoxStimulus.Image =
                        new Bitmap(GetType(), "res.sisiPulse.png");
                    break;
            }
        }

        /// <summary>
        /// Any side other than Left writes the right label. The labels have transparent
        /// backgrounds, and OnLayout starts the right label where the right bar starts, so both
        /// bars are invalidated to redraw beneath the new text.
        /// </summary>
        public void MeasCond(string measCond, RightLeft side)
        {
            if (side == RightLeft.Left)
            {
                leftMeasCondLabel.Text = measCond;
            }
            else
            {
                rightMeasCondLabel.Text = measCond;
            }
            GradientCtrlLeft.Invalidate();
            GradientCtrlRight.Invalidate();
        }

        public ReasonForSpecialText GetReasonForSpecialText()
        {
            return ReasonForSpecialText;
        }

        /// <summary>
        /// The reason is always stored. Null or empty text removes the label and resets the cached
        /// text, so the next non-empty text creates the label again. Child index 0 puts the label
        /// at the front of the z-order, above even the warning panel. It reaches down to the gray
        /// line and stretches with the panel through its anchors.
        /// </summary>
        public void SetSpecialText(SpecialText text)
        {
            ReasonForSpecialText = text.Reason;
            if (string.IsNullOrEmpty(text.Text))
            {
                if (_specialTextLabel != null)
                {
                    Controls.Remove(_specialTextLabel);
                    _specialTextLabel = null;
                }
                _specialText = text.Text;
            }
            else
            {
                if (_specialText != text.Text)
                {
                    if (_specialTextLabel == null)
                    {
                        Controls.Add(_specialTextLabel = new Label());
                        Controls.SetChildIndex(_specialTextLabel, 0);
                        _specialTextLabel.AutoSize = false;
                        _specialTextLabel.TextAlign = ContentAlignment.MiddleCenter;
                        _specialTextLabel.Font = new Font("Microsoft Sans Serif", 16F);
                        _specialTextLabel.ForeColor = Color.Gray;

                        _specialTextLabel.Height = grayLinePanel.Top;
                        _specialTextLabel.Width = Right;
                        _specialTextLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    }

                    _specialTextLabel.Text = _specialText = text.Text;
                }
            }
        }

        public bool IsLeftSpinUpDownVisible
        {
            set { spinUpDownLeft.Visible = value; }
        }

        public bool LeftEnableSilentMode
        {
            set { spinUpDownLeft.enableSilentMode = value; }
        }

        /// <summary>
        /// Returns the spin control's left edge for Left and its right edge for any other value.
        /// The right-side variant below works the same way.
        /// </summary>
        protected int GetCoordinateFromLeftSpinUpDown(RightLeft rightLeft)
        {
            return rightLeft != RightLeft.Left ? spinUpDownLeft.Right : spinUpDownLeft.Left;
        }

        public bool IsRightSpinUpDownVisible
        {
            set { spinUpDownRight.Visible = value; }
        }

        public bool RightEnableSilentMode
        {
            set { spinUpDownRight.enableSilentMode = value; }
        }

        protected int GetCoordinateFromRightSpinUpDown(RightLeft rightLeft)
        {
            return rightLeft != RightLeft.Left ? spinUpDownRight.Right : spinUpDownRight.Left;
        }

        /// <summary>
        /// Right selects the right spin control and any other value the left one. increase chooses
        /// IncreaseEvent or DecreaseEvent. To detach, RemoveSpinUpDownEventListener must be called
        /// with the same listener, side and direction.
        /// </summary>
        public void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, RightLeft rightLeft, bool increase)
        {
            SpinUpDown ctrl = rightLeft == RightLeft.Right ? spinUpDownRight : spinUpDownLeft;
            AddSpinUpDownEventListener(listener, ctrl, increase);
        }

        protected void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDown spinUpDown, bool increase)
        {
            if (increase)
            {
                spinUpDown.IncreaseEvent += listener;
            }
            else
            {
                spinUpDown.DecreaseEvent += listener;
            }
        }

        public void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, RightLeft rightLeft, bool increase)
        {
            SpinUpDown ctrl = rightLeft == RightLeft.Right ? spinUpDownRight : spinUpDownLeft;
            RemoveSpinUpDownEventListener(listener, ctrl, increase);
        }

        protected void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDown spinUpDown, bool increase)
        {
            if (increase)
            {
                spinUpDown.IncreaseEvent -= listener;
            }
            else
            {
                spinUpDown.DecreaseEvent -= listener;
            }
        }

        ///<summary>
        ///Display a symbol image for each side, scaled to the height of the symbol boxes.
        ///</summary>
        public virtual void SetSymbols(Image symbolLeft, Image symbolRight, IEmfSymbolVM emfSymbolLeft, IEmfSymbolVM emfSymbolRight)
        {
            int symbolSize = (int)(leftSymbolPictureBox.Height * 1.4f);

            if (symbolLeft != null)
            {
                leftSymbolPictureBox.Visible = true;
                Image image = D2DUtility.ScaleBitmap(symbolLeft, symbolSize, leftSymbolPictureBox.BackColor, Color.FromKnownColor(KnownColor.White));
                leftSymbolPictureBox.Image = image;
            }
            else
            {
                leftSymbolPictureBox.Visible = false;
            }

            if (symbolRight != null)
            {
                rightSymbolPictureBox.Visible = true;
                Image image = D2DUtility.ScaleBitmap(symbolRight, symbolSize, leftSymbolPictureBox.BackColor, Color.FromKnownColor(KnownColor.White));
                rightSymbolPictureBox.Image = image;
            }
            else
            {
                rightSymbolPictureBox.Visible = false;
            }
        }

        /// <summary>
        /// With Right placement the pair is swapped, so symbol1 goes to the right box; with Left it
        /// goes to the left box.
        /// </summary>
        public void SetSymbols(RightLeft placement, Image symbol1, Image symbol2, IEmfSymbolVM emfSymbol1, IEmfSymbolVM emfSymbol2)
        {
            switch (placement)
            {
                case RightLeft.Right:
                    SetSymbols(symbol2, symbol1, emfSymbol2, emfSymbol1);
                    break;
                case RightLeft.Left:
                    SetSymbols(symbol1, symbol2, emfSymbol1, emfSymbol2);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown RightLeft: " + placement);
            }
        }

        /// <summary>
        /// Hides both symbol boxes by passing nulls to the virtual overload, so an override also
        /// receives the nulls.
        /// </summary>
        public void HideSymbols()
        {
            SetSymbols(null, null, null, null);
        }

        /// <summary>
        /// Changes only when the value differs. Non-empty text shows the panel with the localized
        /// warning word in front of it. Update repaints the panel at once instead of waiting for
        /// the next paint cycle.
        /// </summary>
        public string WarningText
        {
            set
            {
                if (_warningText != value)
                {
                    _warningText = value;
                    bool visible = !string.IsNullOrEmpty(_warningText);
                    WarningPanel.Visible = visible;
                    if (visible)
                    {
                        WarningLabel.Text = WpfAndFormsStringResource.Warning + " " + _warningText;
                    }
                    else
                    {
                        WarningLabel.Text = string.Empty;
                    }
                    WarningPanel.Update();
                }
            }
        }

        /// <summary>
        /// Leaves Config null, so OnLayout skips all Config-driven visibility. The readouts keep
        /// the designer state (visible, showing "123"), and no VisibleChanged handler is attached.
        /// </summary>
        protected AudiometerPanelBase()
        {
            InitializeComponent();
        }

        private void SetLeftIntensityVisibility(bool visible)
        {
            leftIntensityControl.Visible = visible;
        }

        private void SetRightIntensityVisibility(bool visible)
        {
            rightIntensityControl.Visible = visible;
        }

        /// <summary>
        /// Shift plus double-click resizes the hosting form to 1024 x 768.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                OdsTrace.Instance.WriteVerbose("Setting minimum size");
                Form form = FindForm();
                form.Size = new Size(1024, 768);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. Sizes and positions come from the resource file. The red-white-blue bar
        /// colors set here are replaced by SetGradientColorAndRouting. Controls added earlier sit
        /// higher in the z-order, so WarningPanel is in front of the other designer children. The
        /// panel cannot be smaller than 768 x 85.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AudiometerPanelBase));
            this.grayLinePanel = new Panel();
            this.rightSymbolPictureBox = new PictureBox();
            this.leftSymbolPictureBox = new PictureBox();
            this.leftSymbolPanel = new Panel();
            this.rightSymbolPanel = new Panel();
            this.leftMeasCondLabel = new Label();
            this.rightMeasCondLabel = new Label();
            this.leftLabel = new Label();
            this.rightLabel = new Label();
            this.WarningPictureBox = new PictureBox();
            this.WarningPanel = new Panel();
            this.WarningLabel = new Label();
            this.leftIntensityControl = new IntensityControl();
            this.rightIntensityControl = new IntensityControl();
            this.spinUpDownLeft = new SpinUpDown();
            this.spinUpDownRight = new SpinUpDown();
            this.GradientCtrlRight = new GradientCtrl();
            this.GradientCtrlLeft = new GradientCtrl();
            ((ISupportInitialize)(this.rightSymbolPictureBox)).BeginInit();
            ((ISupportInitialize)(this.leftSymbolPictureBox)).BeginInit();
            this.leftSymbolPanel.SuspendLayout();
            this.rightSymbolPanel.SuspendLayout();
            ((ISupportInitialize)(this.WarningPictureBox)).BeginInit();
            this.WarningPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // grayLinePanel
            // 
            resources.ApplyResources(this.grayLinePanel, "grayLinePanel");
            this.grayLinePanel.BackColor = Color.FromArgb(207, 208, 206);
            this.grayLinePanel.Name = "grayLinePanel";
            // 
            // rightSymbolPictureBox
            // 
            resources.ApplyResources(this.rightSymbolPictureBox, "rightSymbolPictureBox");
            this.rightSymbolPictureBox.Name = "rightSymbolPictureBox";
            this.rightSymbolPictureBox.TabStop = false;
            // 
            // leftSymbolPictureBox
            // 
            resources.ApplyResources(this.leftSymbolPictureBox, "leftSymbolPictureBox");
            this.leftSymbolPictureBox.Name = "leftSymbolPictureBox";
            this.leftSymbolPictureBox.TabStop = false;
            // 
            // leftSymbolPanel
            // 
            this.leftSymbolPanel.Controls.Add(this.leftSymbolPictureBox);
            resources.ApplyResources(this.leftSymbolPanel, "leftSymbolPanel");
            this.leftSymbolPanel.Name = "leftSymbolPanel";
            // 
            // rightSymbolPanel
            // 
            resources.ApplyResources(this.rightSymbolPanel, "rightSymbolPanel");
            this.rightSymbolPanel.Controls.Add(this.rightSymbolPictureBox);
            this.rightSymbolPanel.Name = "rightSymbolPanel";
            // 
            // leftMeasCondLabel
            // 
            this.leftMeasCondLabel.BackColor = Color.Transparent;
            resources.ApplyResources(this.leftMeasCondLabel, "leftMeasCondLabel");
            this.leftMeasCondLabel.Name = "leftMeasCondLabel";
            // 
            // rightMeasCondLabel
            // 
            resources.ApplyResources(this.rightMeasCondLabel, "rightMeasCondLabel");
            this.rightMeasCondLabel.BackColor = Color.Transparent;
            this.rightMeasCondLabel.Name = "rightMeasCondLabel";
            // 
            // leftLabel
            // 
            resources.ApplyResources(this.leftLabel, "leftLabel");
            this.leftLabel.Name = "leftLabel";
            // 
            // rightLabel
            // 
            resources.ApplyResources(this.rightLabel, "rightLabel");
            this.rightLabel.Name = "rightLabel";
            // 
            // WarningPictureBox
            // 
            resources.ApplyResources(this.WarningPictureBox, "WarningPictureBox");
            this.WarningPictureBox.Name = "WarningPictureBox";
            this.WarningPictureBox.TabStop = false;
            // 
            // WarningPanel
            // 
            resources.ApplyResources(this.WarningPanel, "WarningPanel");
            this.WarningPanel.Controls.Add(this.WarningLabel);
            this.WarningPanel.Controls.Add(this.WarningPictureBox);
            this.WarningPanel.Name = "WarningPanel";
            // 
            // WarningLabel
            // 
            resources.ApplyResources(this.WarningLabel, "WarningLabel");
            this.WarningLabel.Name = "WarningLabel";
            // 
            // leftIntensityControl
            // 
            resources.ApplyResources(this.leftIntensityControl, "leftIntensityControl");
            this.leftIntensityControl.BackColor = SystemColors.Window;
            this.leftIntensityControl.Brackets = true;
            this.leftIntensityControl.Name = "leftIntensityControl";
            this.leftIntensityControl.StimOn = false;
            this.leftIntensityControl.Unit = "dB";
            this.leftIntensityControl.UnitFont = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold);
            this.leftIntensityControl.Value = "123";
            this.leftIntensityControl.ValueFont = new Font("Microsoft Sans Serif", 38.25F);
            // 
            // rightIntensityControl
            // 
            resources.ApplyResources(this.rightIntensityControl, "rightIntensityControl");
            this.rightIntensityControl.BackColor = SystemColors.Window;
            this.rightIntensityControl.Brackets = true;
            this.rightIntensityControl.Name = "rightIntensityControl";
            this.rightIntensityControl.StimOn = false;
            this.rightIntensityControl.Unit = "dB";
            this.rightIntensityControl.UnitFont = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold);
            this.rightIntensityControl.Value = "123";
            this.rightIntensityControl.ValueFont = new Font("Microsoft Sans Serif", 38.25F);
            // 
            // spinUpDownLeft
            // 
            this.spinUpDownLeft.ArrowSpacing = 8;
            this.spinUpDownLeft.DecreaseColor = Color.FromArgb(13, 59, 149);
            this.spinUpDownLeft.IncreaseColor = Color.FromArgb(13, 59, 149);
            resources.ApplyResources(this.spinUpDownLeft, "spinUpDownLeft");
            this.spinUpDownLeft.Name = "spinUpDownLeft";
            this.spinUpDownLeft.Orentation = Orientation.Vertical;
            // 
            // spinUpDownRight
            // 
            this.spinUpDownRight.ArrowSpacing = 8;
            this.spinUpDownRight.DecreaseColor = Color.FromArgb(13, 59, 149);
            this.spinUpDownRight.IncreaseColor = Color.FromArgb(13, 59, 149);
            resources.ApplyResources(this.spinUpDownRight, "spinUpDownRight");
            this.spinUpDownRight.Name = "spinUpDownRight";
            this.spinUpDownRight.Orentation = Orientation.Vertical;
            // 
            // GradientCtrlRight
            // 
            resources.ApplyResources(this.GradientCtrlRight, "GradientCtrlRight");
            this.GradientCtrlRight.LeftColor = Color.Red;
            this.GradientCtrlRight.MidColor = Color.White;
            this.GradientCtrlRight.Name = "GradientCtrlRight";
            this.GradientCtrlRight.Orientation = LinearGradientMode.Horizontal;
            this.GradientCtrlRight.RightColor = Color.Blue;
            // 
            // GradientCtrlLeft
            // 
            this.GradientCtrlLeft.LeftColor = Color.Red;
            resources.ApplyResources(this.GradientCtrlLeft, "GradientCtrlLeft");
            this.GradientCtrlLeft.MidColor = Color.White;
            this.GradientCtrlLeft.Name = "GradientCtrlLeft";
            this.GradientCtrlLeft.Orientation = LinearGradientMode.Horizontal;
            this.GradientCtrlLeft.RightColor = Color.Blue;
            // 
            // AudiometerPanelBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.WarningPanel);
            this.Controls.Add(this.grayLinePanel);
            this.Controls.Add(this.leftIntensityControl);
            this.Controls.Add(this.rightIntensityControl);
            this.Controls.Add(this.spinUpDownLeft);
            this.Controls.Add(this.spinUpDownRight);
            this.Controls.Add(this.rightLabel);
            this.Controls.Add(this.leftLabel);
            this.Controls.Add(this.GradientCtrlRight);
            this.Controls.Add(this.rightMeasCondLabel);
            this.Controls.Add(this.leftMeasCondLabel);
            this.Controls.Add(this.GradientCtrlLeft);
            this.Controls.Add(this.rightSymbolPanel);
            this.Controls.Add(this.leftSymbolPanel);
            this.MinimumSize = new Size(768, 85);
            this.Name = "AudiometerPanelBase";
            ((ISupportInitialize)(this.rightSymbolPictureBox)).EndInit();
            ((ISupportInitialize)(this.leftSymbolPictureBox)).EndInit();
            this.leftSymbolPanel.ResumeLayout(false);
            this.rightSymbolPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.WarningPictureBox)).EndInit();
            this.WarningPanel.ResumeLayout(false);
            this.WarningPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
