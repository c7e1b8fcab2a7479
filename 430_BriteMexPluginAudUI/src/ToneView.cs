using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.GuiTools;
using BriteMex.Plugin;
using BriteMex.LowLevelUtility;
using BriteMex.BaseGraph;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class ToneView : SelectableUserControlNoDlgKeys, IToneView, IView, IGraphGetter
    {
        /// <summary>
        /// Backing field for BsaMode; its value is copied into the BSAMode of every MeasCond built
        /// for shapes, and together with UseMaskingThreshold it decides whether the
        /// delete-masking-threshold item appears in the graph context menu.
        /// </summary>
        private bool _bsaMode;
        /// <summary>
        /// Backing field for UseMaskingThreshold; read by ShouldWeShowDmtContextMenuItem and passed
        /// into GetMaskingTableUpdaterInfo.
        /// </summary>
        private bool _useMaskingThreshold;
        /// <summary>
        /// True when a single graph shows both ears; every two-graph loop then stops after the
        /// first pass, and the symbol size chosen on connection change uses the combined size
        /// instead of the split size.
        /// </summary>
        private bool _combined;

        /// <summary>
        /// Chooses the channel-2 variants of the store and undo commands; it is set by which store
        /// button was pressed or by GetStimulusChannel, and OpenGraphContextMenu reads it to pick
        /// the opposite ear's graph.
        /// </summary>
        private bool _storeChannel2Override;
        /// <summary>
        /// Status sent with the next store command; ButtonStore_MouseDown_Helper resets it to
        /// Normal and Timer_Tick advances it while the store button stays held.
        /// </summary>
        private TPointStatus _storePointStatus;
        private EarStates _selectedEar = EarStates.Nowhere;
        /// <summary>
        /// Starts as BoneRight; used with the aided condition and masking table placement to pick
        /// the two audiograms shown in the masking tables.
        /// </summary>
        private TSignalOutput _signalOutput = TSignalOutput.BoneRight;

        /// <summary>
        /// Last ears drawn for the stimulus marker and the masking disk;
        /// SetStimulusMarkerAndMaskingDisk compares against them so a change of ear alone is enough
        /// to update the graphs.
        /// </summary>
        private EarStates _lastStimulusEar = EarStates.Nowhere;
        private EarStates _lastMaskingEar = EarStates.Nowhere;

        /// <summary>
        /// False from a store-button press until its release; Timer_Tick only keeps cycling the
        /// point status while this stays false.
        /// </summary>
        private bool _buttonIsUp = true;

        /// <summary>
        /// Registry of every plotted point, shared with each SymbolToneShape so overlapping symbols
        /// can be offset; ToneAudiogramUpdated clears it before registering the points of a new
        /// drawing.
        /// </summary>
        private readonly OverlappingContentsCordinator _overlappingContents = new OverlappingContentsCordinator();

        /// <summary>
        /// Factor between whole dB values and the stored intensity units, so 40 dB is stored as
        /// 400.
        /// </summary>
        private const int db10 = 10;

        /// <summary>
        /// Static, so every ToneView instance shares one provider; the most recent Init or
        /// SetSymbols call replaces it for all of them.
        /// </summary>
        private static IToneSymbolProvider _symbolProvider;

        private readonly IGeneralViewOptions _generalOptions;

        protected internal IToneTestModality TestModality;

        /// <summary>
        /// Symbol height in Y-axis units, copied into every shape built here;
        /// audiometer_ConnectedChanged recomputes it from the combined or split symbol size and the
        /// relative size percentage.
        /// </summary>
        protected float SymbolHeight;

        /// <summary>
        /// Background text shape built by InitGraphBackgroundShape; its int tag 5 is what
        /// ExistsInGraph searches for.
        /// </summary>
        protected UnzoomedTextShape Central;

        private readonly IToneMeasurementSettings _toneMeasurementSettings;

        protected IConfiguration Configuration;

        protected UserViewBoxContainerTone BoxContainer;

        private IList<IToneAudiogram> toneAudiograms;

        private BriteMex.Plugin.Aud.WeberAudiogram _weberAudiogram;

        private ERAConversionSelection _eraConversionSelection;

        /// <summary>
        /// Null until the first ChangeRouting call, so that first call sends a routing command even
        /// for an ear that might already be routed.
        /// </summary>
        private RoutingSelection? _routingSelection;

        /// <summary>
        /// Current placement of the view boxes; displayLowerRightCorner compares against it and
        /// only re-docks the panels when it differs.
        /// </summary>
        protected BoxPlacement BoxPlacement;

        /// <summary>
        /// Null until setSpinDirection registers level-spinner handlers;
        /// removeSpinUpDownEventHandlers uses it to know which handler set to unregister.
        /// </summary>
        private ArrowKeys? _arrowDirection;

        protected IAudioDevice Audiometer;

        /// <summary>
        /// This constructor only stores the options; it does not run Init, so no components,
        /// context menu, masking control or listeners exist on such an instance.
        /// </summary>
        public ToneView(IToneViewOptions viewOptions)
        {
            ViewOptions = viewOptions;
        }

        /// <summary>
        /// Copies the separately passed settings into fields before Init, because Init reads
        /// _generalMeasurementSettings and _toneMeasurementSettings; the Configuration field stays
        /// null on this path.
        /// </summary>
        public ToneView(IToneSymbolProvider symbolProvider, 
                                UserViewBoxContainerTone boxContainer,
                                IToneViewOptions viewOptions,
                                IGeneralMeasurementSettings generalMeasSettings,
                                IToneMeasurementSettings measSetings,
                                IAudioDevice audiometer,
                                IToneTestModality testModality,
                                bool combined, IGeneralViewOptions generalOptions)
        {
            // Seeds the manual-entry flag before Init so UpdateGeneralMeasurementsSettings sees no
            // change and does not call InsertTables during construction.
            if (generalMeasSettings != null)
                _manualEntry = generalMeasSettings.ManualEntry;

            ViewOptions = viewOptions;
            _toneMeasurementSettings = measSetings;
            _generalMeasurementSettings = generalMeasSettings;
            _generalOptions = generalOptions;

            Init(symbolProvider, boxContainer, audiometer, testModality, combined);
        }

        /// <summary>
        /// Builds the view from one configuration object; unlike the other full constructor it also
        /// keeps Configuration, which the store-button release, the level spinners and the graph
        /// context menu read.
        /// </summary>
        public ToneView(IToneSymbolProvider symbolProvider,
                                UserViewBoxContainerTone boxContainer,
                                IConfiguration config,
                                IAudioDevice audiometer,
                                IToneTestModality testModality,
                                bool combined)
        {
            if (config.GeneralMeasurementSettings != null)
                _manualEntry = config.GeneralMeasurementSettings.ManualEntry;

            ViewOptions = config.ToneViewOptions;
            _toneMeasurementSettings = config.ToneMeasurementSettings;
            _generalOptions = config.GeneralViewOptions;
            _generalMeasurementSettings = config.GeneralMeasurementSettings;

            Configuration = config;

            Init(symbolProvider, boxContainer, audiometer, testModality, combined);
        }

        /// <summary>
        /// Shared setup for both full constructors. Components must exist before the masking
        /// control and listeners are wired, and the settings fields must already be assigned, since
        /// the final UpdateGeneralMeasurementsSettings call reads both the general and the tone
        /// measurement settings.
        /// </summary>
        private void Init(IToneSymbolProvider symbolProvider,
                                UserViewBoxContainerTone boxContainer,
                                IAudioDevice audiometer,
                                IToneTestModality testModality,
                                      bool combinedParam)
        {
            // Default placement; later layout only re-docks panels when a different placement is
            // chosen.
            BoxPlacement = BoxPlacement.Right;
            BoxContainer = boxContainer;
            // Creates the context menu and its items, which the masking-control handlers and later
            // menu code reference by name.
            InitializeComponent();

            // The masking control is hosted inside the graph context menu by OpenGraphContextMenu;
            // PointModified stores the edited point and TabOut moves keyboard focus back into the
            // menu items.
            this.MskCntrl = new ToneMenuMaskingControl();
            this.MskCntrl.PointModified += this.MskCntrl_PointModified;
            this.MskCntrl.TabOut += this.MskCntrl_TabOut;

            // Overwrites the static provider for every instance, not just this one.
            _symbolProvider = symbolProvider;
            Audiometer = audiometer;
            TestModality = testModality;
            _combined = combinedParam;
            

            // Panel listeners are wired only when a panel exists; Dispose checks the same
            // condition before removing them.
            if (testModality != null && testModality.AudiometerPanel != null)
            {
                // Frequency spinner handlers take a bool argument that selects the large frequency
                // step when true.
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownFreqency_IncreaseEvent, SpinUpDownId.FrequencySpinner, true);
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownFreqency_DecreaseEvent, SpinUpDownId.FrequencySpinner, false);


                // Registers the level spinners in normal or reversed direction according to the
                // arrow-key setting.
                if (_generalMeasurementSettings != null)
                    setSpinDirection(_generalMeasurementSettings.StimulusLevelArrowKeys);

                // Both store buttons share one MouseUp handler; only the right-side MouseDown sets
                // the channel-2 override.
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStore_MouseDown1, ButtonId.StoreLeftSide, ButtonMouseEventType.MouseDown);
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStore_MouseUp, ButtonId.StoreLeftSide, ButtonMouseEventType.MouseUp);
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStore_MouseDown2, ButtonId.StoreRightSide, ButtonMouseEventType.MouseDown);
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStore_MouseUp, ButtonId.StoreRightSide, ButtonMouseEventType.MouseUp);


                // Press turns stimulation on for channel 1 or 2 and release turns it off, so the
                // tone sounds only while the button is held.
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStimulate1_MouseDown, ButtonId.StimulusLeftSide, ButtonMouseEventType.MouseDown);
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStimulate1_MouseUp, ButtonId.StimulusLeftSide, ButtonMouseEventType.MouseUp);
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStimulate2_MouseDown, ButtonId.StimulusRightSide, ButtonMouseEventType.MouseDown);
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStimulate2_MouseUp, ButtonId.StimulusRightSide, ButtonMouseEventType.MouseUp);

                // The mask button toggles masking on the channel opposite the stimulus.
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonMask_MouseDown, ButtonId.Mask, ButtonMouseEventType.MouseDown);

                // Hover and leave act as press and release only when silent mode is shown in the
                // on-screen control options.
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStimulate1_MouseHover, ButtonId.StimulusLeftSide, ButtonEventType.MouseHover);
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStimulate1_MouseLeave, ButtonId.StimulusLeftSide, ButtonEventType.MouseLeave);

                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStimulate2_MouseHover, ButtonId.StimulusRightSide, ButtonEventType.MouseHover);
                TestModality.AudiometerPanel.AddButtonEventListener(this.ButtonStimulate2_MouseLeave, ButtonId.StimulusRightSide, ButtonEventType.MouseLeave);

                // Listens for option changes so the graph mode and the spinner direction can
                // follow the settings.
                if (_generalMeasurementSettings != null)
                    _generalMeasurementSettings.IdentifiedOptionChanged += this.measurementSettings_OptionsChanged;
            }

            if (audiometer != null)
            {
                // Connection changes drive on-screen control visibility, symbol height and
                // multi-Weber enabling.
                audiometer.ConnectedChanged += this.audiometer_ConnectedChanged;
                audiometer.MeasurementSettingsChanged += audiometer_MeasurementSettingsChanged;
            }

            if (BoxContainer != null)
            {
                BoxContainer.NumberOfViewBoxChangedEvent += boxContainer_NumberOfViewBoxChangedEvent;
            }

            // The background text shape is prepared here; SetGraphBackgroundTextFont later resizes
            // its font when it is present in a graph.
            InitGraphBackgroundShape();

            // Pulls manual entry type, ERA type and conversion selection from the settings and
            // caches the matching conversion table from ERAConversion if one is set.
            UpdateGeneralMeasurementsSettings(_generalMeasurementSettings);
        }

        /// <summary>
        /// Re-evaluates on-screen control visibility only when the change delta carries a new
        /// channel-1 signal output; every other delta is ignored.
        /// </summary>
        private void audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            if (e.Delta != null && e.Delta.MeasCond != null)
            {
                if (e.Delta.MeasCond.SignalOutput1 != null)
                {
                    ShowHideOnScreenControls();
                }
            }
        }

        /// <summary>
        /// False moves focus to the swap-ear-data item, or to swap-all-ear-data when that item is
        /// disabled; true moves it to insert-response-at-limit. Focusing the menu afterwards lets
        /// keyboard navigation continue from the menu instead of the hosted control.
        /// </summary>
        void MskCntrl_TabOut(object sender, EventArgs<bool> e)
        {
            if (!e.Value)
            {
                if (this.contextMenuToneGraph.Items[this.swapEarDataToolStripMenuItem.Name].Enabled)
                {
                    this.contextMenuToneGraph.Items[this.swapEarDataToolStripMenuItem.Name].Select();
                }
                else
                {
                    this.contextMenuToneGraph.Items[this.swapAllToneEarDataToolStripMenuItem.Name].Select();
                }
            }
            else
            {
                this.contextMenuToneGraph.Items[this.insertResponseAtLimitToolStripMenuItem.Name].Select();
            }
            this.contextMenuToneGraph.Focus();
        }

        /// <summary>
        /// Closes the menu before storing so a warning dialog from validation does not appear over
        /// the open menu, then stores the edited point with Normal status.
        /// </summary>
        void MskCntrl_PointModified(object sender, EventArgs e)
        {
            this.contextMenuToneGraph.Close();
            StorePointFromMenu(TPointStatus.Normal);
        }

        /// <summary>
        /// Stores the level and masking typed into the menu's masking control. It validates them,
        /// lets MeasurementSettings correct them for the current frequency, writes the corrected
        /// values back into the control, and then either stores a masking threshold or stores the
        /// point of the curve selected in the curve combo box with the given status.
        /// </summary>
        private void StorePointFromMenu(BriteMex.Data.Audiogram.AudCommon.TPointStatus status)
        {
            IMeasurementSettings currentMs;
            // Works on a copy of the device's current settings so the corrections below do not
            // alter the device's own object.
            Audiometer.GetMeasurementSettings(out currentMs);
            MeasurementSettings ms = new MeasurementSettings(currentMs);

            // An empty field becomes -32767; otherwise the dB value is scaled by ten, so a level
            // of 35 dB becomes 350.
            short level = (short)((MskCntrl.Level == null) ? -32767 : MskCntrl.Level.Value * 10);
            short masking = (short)((MskCntrl.Masking == null) ? -32767 : MskCntrl.Masking.Value * 10);

            try
            {
                // Level and masking are checked against both channel frequencies with their roles
                // swapped on the second call. With the stimulus on the left, channel 1 is checked
                // as (level, masking) and channel 2 as (masking, level); with the stimulus on the
                // right the pairs swap. ValidateIntensities only range-checks its first intensity.
                if (MeasCondHelper.GetStimulusChannel(ms.MeasCond) == Channel.Left)
                {
                    ValidateIntensities(ms.TonePoint.Freq1.Value, level, masking);
                    ValidateIntensities(ms.TonePoint.Freq2.Value, masking, level);
                }
                else
                {
                    ValidateIntensities(ms.TonePoint.Freq1.Value, masking, level);
                    ValidateIntensities(ms.TonePoint.Freq2.Value, level, masking);
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                ExceptionHandler.ShowWarningDialog(ex.Message, MessageBoxButtons.OK);
                OdsTrace.Instance.WriteError(ex.Message);
                return;
            }

            // The stimulus channel receives the level and the other channel the masking, then the
            // corrected values are shown again in the control using integer division by ten, so a
            // corrected 355 displays as 35.
            if (MeasCondHelper.GetStimulusChannel(ms.MeasCond) == Channel.Left)
            {
                ms.TonePoint.Intensity1 = level;
                ms.TonePoint.Intensity2 = masking;

                // In ABR manual entry the correction is skipped when the stimulus is on the left;
                // the right-stimulus branch below always applies it.
                if (!(ManualEntry && MyManualEntryType == ManualEntryType.Abr))
                {
                    MeasurementSettings.CorrectFreqAndLevel(ms);
                }

                MskCntrl.Level = ms.TonePoint.Intensity1 / 10;

                if (MskCntrl.Masking != null)
                {
                    MskCntrl.Masking = ms.TonePoint.Intensity2 / 10;
                }
            }
            else
            {
                ms.TonePoint.Intensity2 = level;
                ms.TonePoint.Intensity1 = masking;

                MeasurementSettings.CorrectFreqAndLevel(ms);

                MskCntrl.Level = ms.TonePoint.Intensity2 / 10;

                if (MskCntrl.Masking != null)
                {
                    MskCntrl.Masking = ms.TonePoint.Intensity1 / 10;
                }
            }

            // In masking-threshold mode only the masking value is sent, as a threshold, and the
            // curve store below is skipped entirely.
            if (_lastMenuMode == GraphContextMenuMode.StoreMaskingThreshold)
            {
                if (MskCntrl.Masking != null)
                {
                    Audiometer.StoreMaskingThreshold((Int16)((Int16)(MskCntrl.Masking.Value * 10)));
                }
                return;
            }

            // The selected combo entry identifies which curve point the menu edits; without one
            // there is nothing to store.
            object item = this.toolStripComboBoxCurve.SelectedItem;
            if (item == null)
                return;

            ToolStripComboBoxCurveElement parsedCurveItem = item as ToolStripComboBoxCurveElement;

            if (parsedCurveItem == null)
            {
                return;
            }

            // The element's Tag always holds the TonePointRef added by OpenGraphContextMenu.
            TonePointRef tpRef = (TonePointRef)parsedCurveItem.Tag;

            // Records whether the existing point carried a masking intensity, which decides below
            // whether a point without masking may replace it.
            bool masked = tpRef.toneAudiogram.Curve[tpRef.curveIndex].Intensity2 != -32767;
            if( ((IMeasurementDevice)Audiometer).Connected && Audiometer.DeviceCapabilities.CanStoreToneData )
            {
                // A masked point is only stored while the control still has a masking value; an
                // unmasked point is stored either way.
                if (MskCntrl.Masking != null || masked == false)
                {
                    if (MskCntrl.Level != null)
                    {
                        // Starts from a copy of the existing point so its frequencies and other
                        // fields are kept; only the intensities and the status are replaced, using
                        // the corrected values written back into the control above.
                        var tp = new TonePoint(tpRef.toneAudiogram.Curve[tpRef.curveIndex]);

                        tp.Intensity1 = (Int16)((Int16)(MskCntrl.Level.Value * 10));
                        if (MskCntrl.Masking != null)
                            tp.Intensity2 = (Int16)(MskCntrl.Masking.Value * 10);
                        else
                            tp.Intensity2 = -32767;

                        tp.Status = status;

                        // The point is stored under the curve's own measurement condition, not the
                        // device's current one.
                        Audiometer.StoreData(tpRef.toneAudiogram.MeasCond, tp, null, null, null, null);
                    }
                }
            }

        }

        /// <summary>
        /// Range-checks intensity1 for the given frequency. If intensity1 is empty but intensity2
        /// is set, nothing is checked. Below 9000 Hz it must lie in -100..1200 (-10..120 dB); at
        /// 9000 Hz and above in -200..1100 (-20..110 dB). Both empty is rejected in both bands. For
        /// example, 1150 passes at 4000 Hz but is rejected at 10000 Hz.
        /// </summary>
        protected static void ValidateIntensities(Int16 frequency, Int16 intensity1, Int16 intensity2)
        {
            if (intensity1 == -32767 && intensity2 != -32767)
            {
                return;
            }

            // The two flags are complementary, so exactly one band check runs for any frequency.
            bool belowThdXFreqRng = frequency <= 8999;
            bool aboveThdXFreqRng = frequency >= 9000;

            // Both intensities empty means no level was given at all; this is treated as out of
            // range.
            bool levelSteg00_isDeactivated =
               intensity1 == -32767
            && intensity2 == -32767
            ;

            if (belowThdXFreqRng)
            {
                // The non-short-circuit | evaluates both sides, which has no side effects here, so
                // the result equals ||.
                if ((intensity1 > 1200 || intensity1 < -100) | levelSteg00_isDeactivated)
                {
                    BriteMex.Plugin.Aud.Data.Configuration.BaseOptions<object>.ThrowRangeException("MinMax", intensity1, 120, -10);
                }
            }

            if (aboveThdXFreqRng)
            {
                if ((intensity1 > 1100 || intensity1 < -200) | levelSteg00_isDeactivated)
                {
                    BriteMex.Plugin.Aud.Data.Configuration.BaseOptions<object>.ThrowRangeException("MinMax", intensity1, 110, -20);
                }
            }
        }

        /// <summary>
        /// Routes the stimulus to the given ear and sends ChangeRouting only when the selection
        /// differs from the last one sent. Ear states other than Left, Right and Both leave the
        /// selection untouched and still send the current selection, which can be null before any
        /// routing was chosen.
        /// </summary>
        protected void ChangeRouting(EarStates earStates)
        {
            switch (earStates)
            {
                case EarStates.Left:
                    if (_routingSelection == RoutingSelection.Left)
                    {
                        return;
                    }
                    _routingSelection = RoutingSelection.Left;
                    break;
                case EarStates.Right:
                    if (_routingSelection == RoutingSelection.Right)
                    {
                        return;
                    }
                    _routingSelection = RoutingSelection.Right;
                    break;
                case EarStates.Both:
                    if (_routingSelection == RoutingSelection.Both)
                    {
                        return;
                    }
                    _routingSelection = RoutingSelection.Both;
                    break;
            }

            // The routing command is always addressed to the left channel.
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.ChangeRouting, _routingSelection, Channel.Left));
        }

        /// <summary>
        /// Converts a threshold typed for an ABR frequency into a stored point after routing to the
        /// ear. NaN deletes the point at that frequency. Otherwise the conversion table turns the
        /// threshold into an intensity, and nothing is stored when no conversion applies. For
        /// example, a threshold of 30 with a table entry of 100 gives 20 dB.
        /// </summary>
        protected virtual void UpdateThreshHoldsValue(float value, float freq, EarStates earStates)
        {
            ChangeRouting(earStates);

            int intensity = -1;
            if (float.IsNaN(value))
            {
                DeleteTonePoint((short)freq);
                return;
            }

            if (GetIntensityFromThreshold((int)value, (int)freq, out intensity))
            {
                StoreABRAudiogram((short)intensity, (short)freq, earStates);
            }
        }

        /// <summary>
        /// Builds an unmasked Normal point from a dB value scaled by ten, so 20 becomes 200, and
        /// sends it with the ear as a StoreAbrData command.
        /// </summary>
        protected void StoreABRAudiogram(short intensity, short freq, EarStates earState)
        {
            var tonePoint = new TonePoint();
            tonePoint.Freq1 = freq;
            tonePoint.Intensity1 = (short)(intensity * db10);
            tonePoint.Intensity2 = -32767;
            tonePoint.Status = TPointStatus.Normal;

            OnCommandRequest(new CPCommandDescriptor(CPCommandID.StoreAbrData, new ABRCommand(earState, tonePoint), null));
        }

        /// <summary>
        /// The delete command carries a point with the frequency in both channels and zero
        /// intensities; the receiver uses the frequency to find the point.
        /// </summary>
        protected void DeleteTonePoint(short frequency)
        {
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.DeleteTonePoint,
                new TonePoint(frequency, frequency, 0, 0, TPointStatus.Normal, false), null));
        }

        private IGeneralMeasurementSettings _generalMeasurementSettings;

        private ERAConversion _eraConversion;
        private ERAType _eraType;

        protected IToneViewOptions ViewOptions;

        /// <summary>
        /// Computed once from the control's vertical DPI relative to 96 and cached, so 144 DPI
        /// gives 1.5. CreateGraphics needs the control's window handle, which it creates if it does
        /// not exist yet.
        /// </summary>
        protected float DpiScalingFactorY
        {
            get
            {
                if (!_dpiScalingFactorY.HasValue)
                {
                    using(Graphics graphics = this.CreateGraphics())
                    {
                        _dpiScalingFactorY = graphics.DpiY / 96f;
                        graphics.Dispose();
                    }
                }

                return _dpiScalingFactorY.Value;
            }
        }

        protected const int MULTI_WEBER_CONTROL_HEIGHT_NONDPI = 34;
        
        /// <summary>
        /// Scales the base height of 34 by the DPI factor and truncates, so at a factor of 1.5 the
        /// height is 51 pixels.
        /// </summary>
        public int MULTI_WEBER_CONTROL_HEIGHT
        {
            get
            {
                return (int)(MULTI_WEBER_CONTROL_HEIGHT_NONDPI * DpiScalingFactorY);
            }
        }
        
        /// <summary>
        /// 22 pixels when the primary screen is at most 1200 pixels wide, otherwise 25.
        /// </summary>
        protected virtual int MultiWeberControlXoffset
        {
            get
            {
                if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width <= 1200)
                {
                    return 22;
                }
                else
                {
                    return 25;
                }
            }
        }

        private float? _dpiScalingFactorY = null;

        /// <summary>
        /// Set by UpdateControl when the Weber special test is Extended; IsMultiWeberToBeDisplayed
        /// also requires a non-extended frequency range and no ABR entry.
        /// </summary>
        protected bool IsMultiWeberChosenInOptions = false;

        public bool ManualEntry
        {
            get
            {
                return _manualEntry;
            }
            set
            {
                _manualEntry = value;
            }
        }

        /// <summary>
        /// A null manual entry type yields false, because Equals on an empty Nullable does not
        /// match a value.
        /// </summary>
        public bool IsInABRmode
        {
            get
            {
                return _manualEntry && _manualEntryType.Equals(ManualEntryType.Abr);
            }
        }

        /// <summary>
        /// Read from the tone measurement settings on every access, so the masking tables always
        /// use the latest aided condition.
        /// </summary>
        protected AidedCondition TheAidedCondition
        {
            get
            {
                return _toneMeasurementSettings.AidedCondition;
            }
        }

        protected IGeneralMeasurementSettings GeneralMeasurementSettings
        {
            get
            {
                return _generalMeasurementSettings;
            }
            set
            {
                _generalMeasurementSettings = value;
            }
        }

        /// <summary>
        /// Assigning the list redraws every curve through ToneAudiogramUpdated.
        /// </summary>
        public IList<IToneAudiogram> ToneAudiograms
        {
            get
            {
                return toneAudiograms;
            }
            set
            {
                toneAudiograms = value;
                ToneAudiogramUpdated();
            }
        }

        /// <summary>
        /// Assigning the Weber audiogram calls the WeberAudiogramChanged hook, which derived views
        /// override.
        /// </summary>
        public BriteMex.Plugin.Aud.WeberAudiogram WeberAudiogram
        {
            get { return _weberAudiogram; }
            set { _weberAudiogram = value; WeberAudiogramChanged(); }
        }

        internal static IToneSymbolProvider SymbolProvider
        {
            get
            {
                return _symbolProvider;
            }
        }

        /// <summary>
        /// Returning false without calling the base stops Tab, arrow and Enter keys from being
        /// handled as dialog keys here or passed on to the parent's dialog key processing.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return false;
        }

        /// <summary>
        /// Static, so the last RedrawMasking call on any instance sets it for all of them.
        /// </summary>
        internal static bool SymbolVisible
        {
            get
            {
                return _symbolVisible;
            }
        }

        protected ERAConversion ERAConversion
        { 
            get
            {
                return _eraConversion;
            }

            set
            {
                _eraConversion = value;
            }
        }

        /// <summary>
        /// Updated by the EraType setter even when the same value is assigned again, so two equal
        /// assignments make the previous value equal to the current one.
        /// </summary>
        protected ERAType EraTypePrevious { get; private set; }

        /// <summary>
        /// The old value is saved first so NeedToUpdateThresholdsTables and
        /// EraType_ConversionSelection_Changed can detect a change.
        /// </summary>
        protected ERAType EraType
        {
            get
            {
                return _eraType;
            }
            set
            {
                EraTypePrevious = _eraType;
                _eraType = value;
            }
        }

        protected ERAConversionSelection ERAConversionSelectionPrevious
        {
            get
            {
                return _eraConversionSelectionPrevious;
            }
        }

        /// <summary>
        /// Same previous/current pattern as EraType; each assignment shifts the old selection into
        /// the previous slot.
        /// </summary>
        protected ERAConversionSelection ERAConversionSelection
        {
            get
            {
                return _eraConversionSelection;
            }
            set
            {
                _eraConversionSelectionPrevious = _eraConversionSelection;
                _eraConversionSelection = value;
            }
        }

        private ERAConversionSelection _eraConversionSelectionPrevious;

        /// <summary>
        /// Returns the pixel distance of each tick mark after the first from the first tick, for up
        /// to ten Weber positions. Slots without a tick keep their default of 10..100. With ticks
        /// at 50, 90 and 130 pixels the result starts 40, 80 and continues with the defaults 30,
        /// 40, and so on.
        /// </summary>
        protected int[] GetHorizontalPositionsForWeber(AudiogramGraph audiogramGraph)
        {
            int[] weberXValues = new int[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 };

            int zeroPosition = audiogramGraph.XAxis.ToScreen(audiogramGraph.XAxis.TickMarks[0].Value);

            for (int i = 0, count = Math.Min(weberXValues.Length, audiogramGraph.XAxis.TickMarks.Count - 1); i < count; i++)
            {
                weberXValues[i] = audiogramGraph.XAxis.ToScreen(audiogramGraph.XAxis.TickMarks[i + 1].Value) - zeroPosition;
            }
            return weberXValues;
        }

        /// <summary>
        /// Multi-Weber shows only when chosen in the options and the range is not Extended; in
        /// manual entry with a known type it is also hidden for ABR entry.
        /// </summary>
        protected bool IsMultiWeberToBeDisplayed()
        {
            if (IsMultiWeberChosenInOptions && !_frequencyRange.Equals(FrequencyRange.Extended))
            {
                if (ManualEntry && MyManualEntryType.HasValue)
                {
                    return !MyManualEntryType.Value.Equals(ManualEntryType.Abr);
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Converts the control's result index to a frequency value and passes it on as a
        /// WeberCommand through UICommandRequest.
        /// </summary>
        protected void MultiWeberControl_OnResultAboutToBeChanged(object sender,
            MultiWeberResultEventArgs e)
        {
            int indx = MultiWeberControl.Index2Frequency(e.index);
            OnCommandRequest(new CommandEventArgs("WeberCommand", indx));
        }
        
        /// <summary>
        /// Keeps the Weber panel at least as tall as the multi-Weber control while it is displayed.
        /// </summary>
        protected void WeberPanel_OnResize(object sender, EventArgs e)
        {
            FlickerFreePanel panel = (FlickerFreePanel) sender;
            if (IsMultiWeberToBeDisplayed())
            {
                if (panel.Height < MULTI_WEBER_CONTROL_HEIGHT)
                {
                    panel.Height = MULTI_WEBER_CONTROL_HEIGHT;
                }
            }
        }

        protected virtual void WeberAudiogramChanged()
        {
        }

        /// <summary>
        /// Adds or removes the Weber panel beside the graph panel. Any missing panel is logged and
        /// nothing changes. When the panel is added, the graph panel at Y=0 moves down by the Weber
        /// height and shrinks by it; when removed, a graph panel at exactly that Y moves back to 0
        /// and grows. With a height of 34, a graph at 0 with height 400 becomes 34 with height 366.
        /// </summary>
        protected void AllocateSpaceToWeberPanel(FlickerFreePanel audiogramGraphPanel,
            FlickerFreePanel weberPanel, MultiWeberControl weberPanel_multiWeberControl)
        {
            if (weberPanel_multiWeberControl == null)
            {
                OdsTrace.Instance.WriteError("AllocateSpaceToWeberPanel says: weberPanel_multiWeberControl is null. This is not good. Bailing out");
                return;
            }

            if (weberPanel == null)
            {
                OdsTrace.Instance.WriteError("AllocateSpaceToWeberPanel says: weberPanel is null. This is not good. Bailing out");
                return;
            }

            if (audiogramGraphPanel == null)
            {
                OdsTrace.Instance.WriteError("AllocateSpaceToWeberPanel says: audiogramGraphPanel is null. This is not good. Bailing out");
                return;
            }

            if (audiogramGraphPanel.Parent == null)
            {
                OdsTrace.Instance.WriteError("AllocateSpaceToWeberPanel says: audiogramGraphPanel.Parent is null. This is not good. Bailing out");
                return;
            }

            bool multiWeberChosen = IsMultiWeberToBeDisplayed();
            
            // Whether the panel is already a sibling of the graph panel shows the current layout
            // state.
            bool containsPanel = audiogramGraphPanel.Parent.Controls.Contains(weberPanel);

            // No modification needed.
            if (multiWeberChosen == containsPanel)
            {
                return;
            }

            OdsTrace.Instance.WriteVerbose("AllocateSpaceToWeberPanel says: Evaluation is needed");

            // Panel and control visibility follow the decision together, so a hidden panel never
            // shows a visible control.
            weberPanel_multiWeberControl.Visible = weberPanel.Visible = multiWeberChosen;

            if (multiWeberChosen)
            {
                audiogramGraphPanel.Parent.Controls.Add(weberPanel);
            }
            else
            {
                audiogramGraphPanel.Parent.Controls.Remove(weberPanel);
            }

            if (multiWeberChosen)
            {
                // Need to add space
                if (audiogramGraphPanel.Location.Y == 0)
                {
                    audiogramGraphPanel.Bounds = new Rectangle(
                        0, MULTI_WEBER_CONTROL_HEIGHT,
                        audiogramGraphPanel.Width,
                        audiogramGraphPanel.Height - MULTI_WEBER_CONTROL_HEIGHT);
                }
            }
            else
            {
                // Space is not needed
                if (audiogramGraphPanel.Location.Y == MULTI_WEBER_CONTROL_HEIGHT)
                {
                    audiogramGraphPanel.Bounds = new Rectangle(
                        0, 0,
                        audiogramGraphPanel.Width,
                        audiogramGraphPanel.Height + MULTI_WEBER_CONTROL_HEIGHT);

                }
            }
        }

        protected virtual bool ERAConversionTableEditable
        {
            get
            {
                return this.eRAConversionTableEditable;
            }
            set
            {
                this.eRAConversionTableEditable = value;
            }
        }

        /// <summary>
        /// True when either the ERA type or the conversion selection differs from its previous
        /// value.
        /// </summary>
        protected bool EraType_ConversionSelection_Changed()
        {
            if (_eraType != EraTypePrevious)
                return true;
            else if (_eraConversionSelection != _eraConversionSelectionPrevious)
                return true;
            else
                return false;
        }
        
        /// <summary>
        /// Builds the large semi-transparent background text, with an alpha of 40 of 255. It is not
        /// volatile so it stays in the graph visual, and its int tag 5 lets ExistsInGraph find it.
        /// </summary>
        private void InitGraphBackgroundShape()
        {
            Central = new UnzoomedTextShape();
            Central.Point = new Point(1000, 500);
            Central.Font = new Font("Microsoft Sans Serif", 100, FontStyle.Bold);
            Central.Tag = 5;
            Central.Text = StringResource.strEHL;
            Central.ForeColor = Color.FromArgb(40, 20, 20, 20);
            Central.Volatile = false;// we definitely want it to get into the visual
            Central.Alignment = StringAlignment.Center;
            Central.LineAlignment = StringAlignment.Center;
        }

        /// <summary>
        /// Applies a new configuration: conversion data, table editability, general settings,
        /// frequency range and the multi-Weber choice. Symbol height and conversion table refresh
        /// even when config is null.
        /// </summary>
        public virtual void UpdateControl(IConfiguration config)
        {
            if (config != null)
            {
                if (config.PluginConfiguration != null && config.PluginConfiguration.ERAConversion != null)
                    _eraConversion = config.PluginConfiguration.ERAConversion;

                // The conversion table can only be edited while the device is disconnected.
                this.ERAConversionTableEditable = config.RuntimeState.ConnectionState == ConnectionState.DISCONNECTED;

                if (config.GeneralMeasurementSettings != null)
                {
                    UpdateGeneralMeasurementsSettings(config.GeneralMeasurementSettings);
                }

                if (ManualEntry)
                {
                    // ABR manual entry forces the Normal frequency range; every other case takes
                    // the range from the view options, and the setter reformats the graphs.
                    if (_manualEntryType != null && _manualEntryType.Value == ManualEntryType.Abr)
                    {
                        FrequencyRange = Aud.FrequencyRange.Normal;
                    }
                    else
                    {
                        FrequencyRange = config.ToneViewOptions.FrequencyRange;
                    }
                }
                else
                {
                    FrequencyRange = config.ToneViewOptions.FrequencyRange;
                }

                if (config.ToneViewOptions != null && config.ToneViewOptions.SpecialTests != null)
                {
                    IsMultiWeberChosenInOptions = (config.ToneViewOptions.SpecialTests.Weber.Equals(WeberSelection.Extended));
                }
            }

            UpdateSymbolHeight();

            UpdateConversionTable();
        }

        /// <summary>
        /// Stores the settings and rebuilds the table layout through InsertTables only on a real
        /// change: a different manual-entry flag, or a different entry type when a type was already
        /// known. The first type assigned therefore does not rebuild. It then copies entry type,
        /// ERA type and conversion selection, which also shifts their previous values, and caches
        /// the conversion table for that selection and type.
        /// </summary>
        private void UpdateGeneralMeasurementsSettings(IGeneralMeasurementSettings generalMeasurementSettings)
        {
            _generalMeasurementSettings = generalMeasurementSettings;

            if (_generalMeasurementSettings != null)
            {
                if (_manualEntry != _generalMeasurementSettings.ManualEntry)
                {
                    _manualEntry = _generalMeasurementSettings.ManualEntry;
                    InsertTables();
                }
                else if (_manualEntryType.HasValue && (_manualEntryType != generalMeasurementSettings.ManualEntryType))
                {
                    _manualEntryType = generalMeasurementSettings.ManualEntryType;
                    InsertTables();
                }

                _manualEntryType = _generalMeasurementSettings.ManualEntryType;
                EraType = _generalMeasurementSettings.EraType;
                ERAConversionSelection = _toneMeasurementSettings.ERAConversionSelection;

                if (this.ERAConversion != null)
                {
                    // The table is looked up by selection and ERA type; GetConversionTable only
                    // uses it when the measurement carries no table of its own.
                    this._eraConversionTableConfig = this.ERAConversion[ERAConversionSelection, EraType];
                }

            }
        }

        /// <summary>
        /// Forward conversion, which subtracts the table offset from the intensity.
        /// </summary>
        protected bool GetThresholdValue(int intensity, int frequency, out int thresholdValue)
        {
            return GetThresholdValueFromIntensity(intensity, frequency, out thresholdValue, false);
        }

        /// <summary>
        /// Converts an intensity in dB to a threshold using the table entry for the frequency
        /// divided by ten, with integer division. A frequency missing from the table uses an offset
        /// of 0 but still succeeds. Forward subtracts and backward adds: with an entry of 150, an
        /// intensity of 40 gives 25 forward and 55 backward. It returns false only when no table
        /// exists.
        /// </summary>
        protected bool GetThresholdValueFromIntensity(int intensity, int frequency, out int thresholdValue, bool calcBackward)
        {
            var conversionTable = GetConversionTable();
            thresholdValue = 0;
            var conversionValue = 0;

            if (conversionTable != null)
            {
                if (conversionTable.ContainsKey(frequency)) 
                {
                    conversionValue = conversionTable[frequency] / 10;
                }

                if (calcBackward)
                {
                    thresholdValue = intensity + conversionValue;
                }
                else
                {
                    thresholdValue = intensity - conversionValue;
                }  

                return true;
            }
            return false;
        }

        /// <summary>
        /// The inverse of the forward conversion: intensity = threshold minus the table offset. A
        /// frequency missing from the table is accepted only if it is one of the current
        /// masking-table frequencies, and then gets no offset; otherwise it returns false with
        /// intensity 0.
        /// </summary>
        protected bool GetIntensityFromThreshold(int thresholdValue, int frequency, out int intensity)
        {
            intensity = 0;
            var conversionTable = GetConversionTable();
            int conversionValue = 0;
            if (conversionTable != null)
            {
                if (conversionTable.ContainsKey(frequency))
                {
                    conversionValue = conversionTable[frequency] / 10;
                    intensity = thresholdValue - conversionValue;
                    return true;
                }
                else if(this.ContainsFrequency((short)frequency))
                {
                    intensity = thresholdValue;
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Linear search in the frequency list for the current range.
        /// </summary>
        private bool ContainsFrequency(Int16 freq)
        {
            for (int i = 0; i < this.MaskingTableFrequencies.Length; i++)
            {
                if (freq == this.MaskingTableFrequencies[i])
                {
                    return true;
                }
            }

            return false;
        }

        private ManualEntryType? _manualEntryType;

        protected ManualEntryType? MyManualEntryType
        {
            get
            {
                return _manualEntryType;
            }
            set
            {
                _manualEntryType = value;
            }
        }

        /// <summary>
        /// Starts editable; UpdateControl sets it from the connection state.
        /// </summary>
        internal bool eRAConversionTableEditable = true;

        private bool _manualEntry;

        private Color leftColor = Color.Blue;

        private Color rightColor = Color.Red;

        private bool aBRTablesEnabled = true;

        /// <summary>
        /// Maps each compare-box row to an index into allActions. Row 0 always holds -1, which
        /// stands for the currently loaded audiogram. CompareAudiogramsUpdated rebuilds it.
        /// </summary>
        private List<int> allAudCmpBoxIndxMap = new List<int>(1);

        /// <summary>
        /// The panel's client rectangle with extraHeight removed from the bottom, leaving that
        /// space for other content.
        /// </summary>
        protected Rectangle GetAvailablePanelForGraph(FlickerFreePanel panel,
            int extraHeight)
        {
            return new Rectangle(
                 panel.ClientRectangle.Left,
                 panel.ClientRectangle.Top,
                 panel.ClientRectangle.Width,
                 panel.ClientRectangle.Height - extraHeight);
        }

        /// <summary>
        /// Re-docks the horizontal and vertical box panels only when the placement changes. Which
        /// panel is added first differs between the two placements, because WinForms resolves
        /// docking by the order of the controls in the collection, and that order decides which
        /// panel takes the full length of its edge.
        /// </summary>
        protected void displayLowerRightCorner(BoxPlacement chosenBoxPlacement, FlickerFreePanel horizontalPanel, FlickerFreePanel verticalPanel)
        {
            if (BoxPlacement.Equals(chosenBoxPlacement))
            {
                return;
            }

            BoxPlacement = chosenBoxPlacement;

            base.Controls.Remove(horizontalPanel);
            base.Controls.Remove(verticalPanel);

            if (chosenBoxPlacement.Equals(BoxPlacement.Right))
            {
                base.Controls.Add(verticalPanel);
                verticalPanel.Dock = DockStyle.Right;
                base.Controls.Add(horizontalPanel);
                horizontalPanel.Dock = DockStyle.Bottom;
            }
            else
            {
                base.Controls.Add(horizontalPanel);
                horizontalPanel.Dock = DockStyle.Bottom;
                base.Controls.Add(verticalPanel);
                verticalPanel.Dock = DockStyle.Right;
            }
        }

        /// <summary>
        /// Fills the ABR threshold table for one ear, only in ABR manual entry with ABR tables
        /// enabled. For each table frequency, curve points with a value are converted backward from
        /// whole dB to a threshold, and frequencies without one are cleared. For example, a stored
        /// 400 (40 dB) with an offset of 15 shows 55. A null curve clears every frequency.
        /// </summary>
        protected void UpdateThresholdSide(IToneAudiogram curve, MaskingTable thresholdTable, EarStates earState)
        {
            if (ManualEntry && MyManualEntryType == ManualEntryType.Abr)
            {
                if (!ABRTablesEnabled)
                {
                    return;
                }

                int thresholdValue = -1;
                bool valueFound = false;
                for (int i = 0; i < this.MaskingTableFrequencies.Length; i++)
                {
                    if (curve != null)
                    {
                        foreach (ITonePoint tp in curve.Curve)
                        {
                            if (tp.Freq1 == this.MaskingTableFrequencies[i])
                            {
                                short intensity = tp.Intensity1;
                                if (intensity != -32767 && GetThresholdValueFromIntensity(intensity / db10, tp.Freq1, out thresholdValue, true))
                                {
                                    thresholdTable.UpdateValueField(tp.Freq1, thresholdValue, earState);
                                    valueFound = true;
                                }
                            }
                        }

                        // valueFound resets per frequency so a value found at one frequency cannot
                        // keep another frequency's field from being cleared.
                        if (!valueFound)
                        {
                            thresholdTable.UpdateValueField(this.MaskingTableFrequencies[i], null, earState);
                        }
                        valueFound = false;
                    }
                    else
                    {
                        thresholdTable.UpdateValueField(this.MaskingTableFrequencies[i], null, earState);
                    }
                }
            }
        }

        /// <summary>
        /// Each box must be a Control. The width and height maximums can come from different boxes,
        /// and an empty list gives 0×0.
        /// </summary>
        protected Size getMaxBoxSize(List<IUserViewBox> boxList)
        {
            int maxHeight = 0;
            int maxWidth = 0;
            foreach(Control c in boxList)
            {
                maxHeight = Math.Max(maxHeight, c.Height);
                maxWidth = Math.Max(maxWidth, c.Width);
            }
            return new Size(maxWidth, maxHeight);
        }

        /// <summary>
        /// Places the boxes at the bottom only when that leaves strictly more graph height than
        /// placing them on the right; ties keep Right. The height calculation itself comes from the
        /// derived view.
        /// </summary>
        protected BoxPlacement chooseBoxPlacement(Size clientSize, float aspectRatio)
        {
            Size maxBoxSize = getMaxBoxSize(BoxContainer.UserViewBoxList);
            int availableHeightVertical = GetAvailableHeight(
                BoxPlacement.Right,
                clientSize, maxBoxSize, aspectRatio);

            int availableHeightHorizontal = GetAvailableHeight(BoxPlacement.Bottom,clientSize, maxBoxSize, aspectRatio);

            if (availableHeightVertical < availableHeightHorizontal)
            {
                return BoxPlacement.Bottom;
            }
            else
            {
                return BoxPlacement.Right;
            }
        }

        public void UpdateView()
        {
            ShowHideOnScreenControls();
        }

        /// <summary>
        /// Registers the level spinner handlers for the given direction. Normal ties the decrease
        /// handler to the panel's decrease events; Reverse swaps them so the up control lowers the
        /// level. Old handlers are removed first so no handler is registered twice. Any other
        /// direction registers nothing but is still recorded. A repeat of the current direction
        /// returns at once.
        /// </summary>
        private void setSpinDirection(ArrowKeys direction)
        {
            if (direction == _arrowDirection)
                return;

            removeSpinUpDownEventHandlers();

            if (direction == ArrowKeys.Normal)
            {
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownLeft_DecreaseEvent, RightLeft.Left, false);
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownLeft_IncreaseEvent, RightLeft.Left, true);
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownRight_DecreaseEvent, RightLeft.Right, false);
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownRight_IncreaseEvent, RightLeft.Right, true);
            }
            else if (direction == ArrowKeys.Reverse)
            {
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownLeft_DecreaseEvent, RightLeft.Left, true);
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownLeft_IncreaseEvent, RightLeft.Left, false);
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownRight_DecreaseEvent, RightLeft.Right, true);
                TestModality.AudiometerPanel.AddSpinUpDownEventListener(this.SpinUpDownRight_IncreaseEvent, RightLeft.Right, false);
            }

            _arrowDirection = direction;
        }

        /// <summary>
        /// Removes handlers with the same flags they were added with; only the two known directions
        /// have registrations to remove.
        /// </summary>
        private void removeSpinUpDownEventHandlers()
        {
            if (_arrowDirection != null)
            {
                if (_arrowDirection == ArrowKeys.Normal)
                {
                    TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownLeft_DecreaseEvent, RightLeft.Left, false);
                    TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownLeft_IncreaseEvent, RightLeft.Left, true);
                    TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownRight_DecreaseEvent, RightLeft.Right, false);
                    TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownRight_IncreaseEvent, RightLeft.Right, true);
                }
                else if (_arrowDirection == ArrowKeys.Reverse)
                {
                    TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownLeft_DecreaseEvent, RightLeft.Left, true);
                    TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownLeft_IncreaseEvent, RightLeft.Left, false);
                    TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownRight_DecreaseEvent, RightLeft.Right, true);
                    TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownRight_IncreaseEvent, RightLeft.Right, false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the compare rows when boxes change, and checks the newest row if nothing is
        /// checked afterwards, so at least one audiogram stays selected.
        /// </summary>
        void boxContainer_NumberOfViewBoxChangedEvent(Object sender, EventArgs e)
        {
            CompareAudiogramsUpdated();

            if (CompareSelection != null && CompareSelection.CheckedIndices.Length == 0)
            {
                SetNewestActionCheckedIfNone();
            }
        }

        /// <summary>
        /// Uses the entry type of the loaded measurement when it has curves, otherwise the
        /// settings' type. Spinner registration is redone only for the arrow-key notification.
        /// </summary>
        protected virtual void measurementSettings_OptionsChanged(object sender, EventArgs<AudNotificationID> e)
        {
            if (CurrentAudiograms != null && CurrentAudiograms.Tone.AudiogramList.Count > 0)
            {
                UpdateGraph_EHL_andOtherStuff(CurrentAudiograms.Tone.ManualEntryType);
            }
            else
            {
                UpdateGraph_EHL_andOtherStuff(_generalMeasurementSettings.ManualEntryType);
            }

            if (e.Value == AudNotificationID.StimulusLevelArrowKeysChanged && _toneMeasurementSettings != null)
            {
                setSpinDirection(_generalMeasurementSettings.StimulusLevelArrowKeys);
            }
        }

        protected virtual void UpdateGraph_EHL_andOtherStuff(ManualEntryType entrytype)
        {
        }

        /// <summary>
        /// Updates control visibility, recomputes the symbol height, then lets the derived view
        /// apply it and enable or disable multi-Weber. For example, a symbol size of 20 at 150
        /// percent gives 30.
        /// </summary>
        void audiometer_ConnectedChanged(object sender, EventArgs e)
        {
            ShowHideOnScreenControls();

            SymbolHeight = (float)(_combined ? ToneShape.SymbolSizeCombined : ToneShape.SymbolSizeSplit) * GeneralViewOptions.Instance.RelativeSymbolSize / 100;

            UpdateSymbolHeight();

            UpdateMultiWeberControl_Enabled();
        }

        protected bool IsMultiWeberControlToBeEnabled()
        {
            return Audiometer != null && Audiometer.Connected;

        }

        /// <summary>
        /// Scans the shapes from the end and returns true as soon as one carries the int tag 5, the
        /// tag given to Central.
        /// </summary>
        protected static bool ExistsInGraph(AudiogramGraphOverlays graph)
        {
            for (int i = graph.Shapes.Count - 1; i >= 0; i--)
            {
                Shape s = graph.Shapes[i];

                if (s.Tag is int)
                {
                    if ((int)s.Tag == 5)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// On-screen controls show only when the device is connected, controllable, not in manual
        /// entry and the option is on. The silent-mode flags are copied from the options every time
        /// regardless.
        /// </summary>
        private void ShowHideOnScreenControls()
        {
            bool requiredOnScreenControlsVisible = Audiometer != null && Audiometer.Connected && Audiometer.DeviceCapabilities.CanBeControlled && GeneralViewOptions.Instance.OnScreenControls.ShowOnScreenControls 
                                                && !Audiometer.ManualEntry;

            TestModality.AudiometerPanel.ControlsVisible = requiredOnScreenControlsVisible;

            TestModality.AudiometerPanel.LeftEnableSilentMode = TestModality.AudiometerPanel.RightEnableSilentMode = _generalOptions.OnScreenControls.ShowSilenceMode;
        }

        protected virtual void UpdateSymbolHeight()
        {
        }

        /// <summary>
        /// Device errors are shown as a dialog here, so the panel event handlers never pass
        /// exceptions on.
        /// </summary>
        private void ChangeMeasurementSetting(MeasurementSettingsChange change)
        {
            try
            {
                Audiometer.ChangeMeasurementSetting(change);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Frequency steps go out as a command rather than directly to the device; command errors
        /// are shown as a dialog.
        /// </summary>
        private void ChangeFrequency(MeasurementSettingsChange change)
        {
            try
            {
                OnCommandRequest(new CPCommandDescriptor(CPCommandID.MeasStepFreq, change, null));
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
            }            
        }

        /// <summary>
        /// Channel-independent variant of the stimulus release handler; the two numbered variants
        /// below address channels 1 and 2.
        /// </summary>
        private void ButtonStimulate_MouseUp(object sender, MouseEventArgs e)
        {
            ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOff);
        }

        private void ButtonStimulate1_MouseUp(object sender, MouseEventArgs e)
        {
            ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOff1);
        }

        private void ButtonStimulate2_MouseUp(object sender, MouseEventArgs e)
        {
            ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOff2);
        }

        private void ButtonStimulate_MouseDown(object sender, MouseEventArgs e)
        {
            ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOn);
        }

        private void ButtonStimulate1_MouseDown(object sender, MouseEventArgs e)
        {
            ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOn1);
        }

        private void ButtonStimulate2_MouseDown(object sender, MouseEventArgs e)
        {
            ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOn2);
        }

        /// <summary>
        /// In silent mode hovering starts the stimulus and leaving stops it, so no press is needed.
        /// </summary>
        private void ButtonStimulate_MouseHover(object sender, EventArgs e)
        {
            if (_generalOptions.OnScreenControls.ShowSilenceMode)
            {
                ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOn);
            }
        }

        private void ButtonStimulate1_MouseHover(object sender, EventArgs e)
        {
            if (_generalOptions.OnScreenControls.ShowSilenceMode)
            {
                ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOn1);
            }
        }

        private void ButtonStimulate2_MouseHover(object sender, EventArgs e)
        {
            if (_generalOptions.OnScreenControls.ShowSilenceMode)
            {
                ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOn2);
            }
        }

        private void ButtonStimulate_MouseLeave(object sender, EventArgs e)
        {
            if (_generalOptions.OnScreenControls.ShowSilenceMode)
            {
                ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOff);
            }
        }

        private void ButtonStimulate1_MouseLeave(object sender, EventArgs e)
        {
            if (_generalOptions.OnScreenControls.ShowSilenceMode)
            {
                ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOff1);
            }
        }

        private void ButtonStimulate2_MouseLeave(object sender, EventArgs e)
        {
            if (_generalOptions.OnScreenControls.ShowSilenceMode)
            {
                ChangeMeasurementSetting(MeasurementSettingsChange.StimulationOff2);
            }
        }

        /// <summary>
        /// Only left-button presses store; the helper stores on channel 1.
        /// </summary>
        private void ButtonStore_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            ButtonStore_MouseDown_Helper(false);
        }

        /// <summary>
        /// Left-side store button; it has the same behaviour as the generic handler.
        /// </summary>
        private void ButtonStore_MouseDown1(object sender, MouseEventArgs e)
        {
            ButtonStore_MouseDown(sender, e);
        }

        /// <summary>
        /// Right-side store button; stores through the channel-2 command.
        /// </summary>
        private void ButtonStore_MouseDown2(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            ButtonStore_MouseDown_Helper(true);
        }

        /// <summary>
        /// Stores a Normal point and, when the store succeeds, starts the 1-second timer that
        /// cycles the status while the button stays down. The button is marked as pressed even if
        /// the store failed, but without a running timer no cycling happens.
        /// </summary>
        private void ButtonStore_MouseDown_Helper(bool storeChannel2Override)
        {
            _storePointStatus = TPointStatus.Normal;
            _storeChannel2Override = storeChannel2Override;
            if (StoreToneData())
            {
                this.StartTimer();
            }

            _buttonIsUp = false;
        }

        /// <summary>
        /// On release, stops the cycling, asks for a frequency change after the store, and switches
        /// off masking on channel 2 when the options say so.
        /// </summary>
        private void ButtonStore_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _buttonIsUp = true;
                this.StopTimer();
                OnCommandRequest(new CommandEventArgs("FrequencyChangeOnStoreCommand"));
                if (Configuration.ToneMeasurementSettings.TurnMaskingOffOnStore)
                {
                    OnCommandRequest(new CPCommandDescriptor(CPCommandID.EnableMasking, false, VirtualChannel.Channel2));

                }
            }

        }

        /// <summary>
        /// The masking channel is the one opposite the stimulus; the command sets its masking to
        /// the opposite of its current state.
        /// </summary>
        private void ButtonMask_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                IMeasurementSettings ms;
                Audiometer.GetMeasurementSettings(out ms);

                // With the stimulus on the left channel, masking is on the right channel, and the
                // reverse.
                Channel vchannel = MeasCondHelper.GetStimulusChannel(ms.MeasCond) == Channel.Left ?
                    Channel.Right :
                    Channel.Left;

                bool maskingOn = MeasCondHelper.IsChannelOn(ms, vchannel);

                OnCommandRequest(new CPCommandDescriptor(CPCommandID.EnableMasking, !maskingOn, vchannel));
            }
        }

        /// <summary>
        /// Handlers receive this descriptor during the synchronous raise and set Succeeded, which
        /// is read right after; the result decides whether the hold timer starts.
        /// </summary>
        private bool StoreToneData()
        {
            CPCommandDescriptor descriptor;
            CPCommandID commandID = _storeChannel2Override ? CPCommandID.StoreDataChannel2 : CPCommandID.StoreData;
            OnCommandRequest(descriptor =
                             new CPCommandDescriptor(commandID, _storePointStatus));
            return descriptor.Succeeded;
        }

        /// <summary>
        /// Undoes the last store on the channel chosen by the override.
        /// </summary>
        private bool DeleteToneData()
        {
            CPCommandDescriptor descriptor;
            CPCommandID commandID = _storeChannel2Override ? CPCommandID.UndoStoreDataChannel2 : CPCommandID.UndoStoreData;
            OnCommandRequest(descriptor =
                             new CPCommandDescriptor(commandID, 0));
            return descriptor.Succeeded;
        }

        /// <summary>
        /// Creates the timer once, so its Tick handler is attached only once, then restarts it with
        /// a 1000 ms interval.
        /// </summary>
        private void StartTimer()
        {
            if (timer == null)
            {
                timer = new Timer();
                timer.Tick += new EventHandler(this.Timer_Tick);
            }

            timer.Interval = 1000;
            timer.Start();
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Acts as a one-shot timer: it stops itself and restarts only after a successful store or
        /// delete. While the button is held and focus is inside the grandparent control, the status
        /// moves Normal → NoResponse → DidNotTest → ResponseAtLimit → Normal, one step per second.
        /// DidNotTest undoes the last store instead of storing, and every other status stores again
        /// with the new status.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            StopTimer();

            if (this.Parent.Parent.ContainsFocus && !_buttonIsUp)
            {
                if (_storePointStatus == TPointStatus.Normal)
                {
                    _storePointStatus = TPointStatus.NoResponse;
                }
                else if (_storePointStatus == TPointStatus.NoResponse)
                {
                    _storePointStatus = TPointStatus.DidNotTest;
                }
                else if (_storePointStatus == TPointStatus.DidNotTest)
                {
                    _storePointStatus = TPointStatus.ResponseAtLimit;
                }
                else if (_storePointStatus == TPointStatus.ResponseAtLimit)
                {
                    _storePointStatus = TPointStatus.Normal;
                }

                if ( _storePointStatus == TPointStatus.DidNotTest )
                {
                    if (DeleteToneData())
                    {
                        StartTimer();
                    }
                }
                else
                {
                    if (StoreToneData())
                    {
                        StartTimer();
                    }
                }
            }
        }

        /// <summary>
        /// PlaceStimulusToLeft decides which channel each side's spinner controls: the right
        /// spinner changes level 2 when the stimulus is placed to the left, otherwise level 1; the
        /// left spinner does the opposite.
        /// </summary>
        private void SpinUpDownRight_DecreaseEvent(object sender, EventArgs e)
        {
            ChangeMeasurementSetting(Configuration.PlaceStimulusToLeft ? MeasurementSettingsChange.StimulationDecreaseLevel2 : MeasurementSettingsChange.StimulationDecreaseLevel1);            
        }

        private void SpinUpDownRight_IncreaseEvent(object sender, EventArgs e)
        {
            ChangeMeasurementSetting(Configuration.PlaceStimulusToLeft ? MeasurementSettingsChange.StimulationIncreaseLevel2 : MeasurementSettingsChange.StimulationIncreaseLevel1);
        }

        private void SpinUpDownLeft_DecreaseEvent(object sender, EventArgs e)
        {
            ChangeMeasurementSetting(Configuration.PlaceStimulusToLeft ? MeasurementSettingsChange.StimulationDecreaseLevel1 : MeasurementSettingsChange.StimulationDecreaseLevel2);
        }

        private void SpinUpDownLeft_IncreaseEvent(object sender, EventArgs e)
        {
            ChangeMeasurementSetting(Configuration.PlaceStimulusToLeft ? MeasurementSettingsChange.StimulationIncreaseLevel1 : MeasurementSettingsChange.StimulationIncreaseLevel2);
        }
        
        /// <summary>
        /// The bool argument selects the large frequency step.
        /// </summary>
        private void SpinUpDownFreqency_DecreaseEvent(object sender, EventArgs<bool> e)
        {
            if (!e.Value)
            {
                ChangeFrequency(MeasurementSettingsChange.FrequencyDecreaseStepSize);
            }
            else
            {
                ChangeFrequency(MeasurementSettingsChange.FrequencyDecreaseLargeStepSize);
            }
        }

        private void SpinUpDownFreqency_IncreaseEvent(object sender, EventArgs<bool> e)
        {
            if (!e.Value)
            {
                ChangeFrequency(MeasurementSettingsChange.FrequencyIncreaseStepSize);
            }
            else
            {
                ChangeFrequency(MeasurementSettingsChange.FrequencyIncreaseLargeStepSize);
            }
        }

        /// <summary>
        /// Only records the flag in the static field; derived views override to redraw.
        /// </summary>
        public virtual void RedrawMasking(bool visible)
        {
            _symbolVisible = visible;
        }

        public virtual void UpdateOverlaysSelection(IOverlaySelection overlaySelection)
        {
        }

        /// <summary>
        /// Color of the left ear
        /// </summary>
        public Color LeftColor
        {
            get { return leftColor; }
            set { leftColor = value; }
        }

        /// <summary>
        /// Color of the right ear
        /// </summary>
        public Color RightColor
        {
            get { return rightColor; }
            set { rightColor = value; }
        }

        /// <summary>
        /// Removes all AudiogramShapes from a ShapeCollection.
        /// </summary>
        /// <param name="shapes">The ShapeCollection which should be cleaned up.</param>
        protected static void ClearGraph(ShapeCollection shapes)
        {
            if (shapes == null)
                return;

            // get rid of all audiogram related shapes.
            for (int i = shapes.Count, j = 0; j < i; j++)
            {
                ToneShape shape = shapes[j] as ToneShape;

                if (shape != null)
                {
                    shapes.Remove(shape);
                    // Removing an item shifts later items down, so both the index and the bound
                    // step back and the same slot is examined again.
                    j--; i--;
                }
            }
        }

        /// <summary>
        /// Returns the ToneShape with the given tag from a ShapeCollection.
        /// </summary>
        /// <param name="tag">The tag of the ToneShape which should be returned.</param>
        /// <param name="shapes">The ShapeCollection which is searched.</param>
        internal static ToneShape GetShape(int tag, ShapeCollection shapes)
        {
            if (shapes == null)
                return null;

            // Returns the first ToneShape whose Tag equals the value; shapes of other types with
            // that tag are skipped.
            for (int i = shapes.Count, j = 0; j < i; j++)
            {
                Shape tt = shapes[j];

                if (tag.Equals(tt.Tag) == true)
                {
                    ToneShape shape = tt as ToneShape;

                    if (shape != null)
                    {
                        return shape;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes exactly one AudiogramShape from a ShapeCollection.
        /// </summary>
        /// <param name="tag">The tag of the ToneShape which should be removed.</param>
        /// <param name="shapes">The ShapeCollection where the ToneShape should be removed from.</param>
        protected static void RemoveShape(int tag, ShapeCollection shapes)
        {
            ToneShape shape = GetShape(tag, shapes);

            if (shape != null)
            {
                shapes.Remove(shape);
            }
        }

        /// <summary>
        /// Matches the box by its exact runtime type name, so a type derived from PtaTableForms
        /// would not be found.
        /// </summary>
        protected PtaTableForms getPTATable()
        {
            foreach (UserViewBox box in BoxContainer.UserViewBoxList)
            {
                if (Convert.ToString(box.GetType().Name) == "PtaTableForms")
                {
                    return (PtaTableForms)box;
                }
            }
            return null;

        }
        protected CptAmaBox getCptAmaBox()
        {
            foreach (UserViewBox box in BoxContainer.UserViewBoxList)
            {
                if (Convert.ToString(box.GetType().Name) == "CptAmaBox")
                {
                    return (CptAmaBox)box;
                }
            }
            return null;
        }

        /// <summary>
        /// Each pure-tone average is formatted by CalculationUtil before being shown; nothing
        /// happens when the view has no PTA box.
        /// </summary>
        public virtual void SetPta(PtaInfo ptaInfo)
        {
            PtaTableForms PTATbl = getPTATable();
            if (PTATbl != null)
            {
                PTATbl.leftPTAAC = CalculationUtil.GetPrettyPta(ptaInfo.LeftAc);
                PTATbl.rightPTAAC = CalculationUtil.GetPrettyPta(ptaInfo.RightAc);
                PTATbl.leftPTABC = CalculationUtil.GetPrettyPta(ptaInfo.LeftBc);
                PTATbl.rightPTABC = CalculationUtil.GetPrettyPta(ptaInfo.RightBc);
            }
        }

        /// <summary>
        /// -32767 becomes null so the box shows no value for that ear.
        /// </summary>
        public virtual void SetCptAma(int cptAmaLeft, int cptAmaRight)
        {
            CptAmaBox CptAmaBox = getCptAmaBox();
            if (CptAmaBox != null)
            {
                CptAmaBox.CptAmaLeft = (cptAmaLeft == -32767) ? (double?)null : cptAmaLeft;
                CptAmaBox.CptAmaRight = (cptAmaRight == -32767) ? (double?)null : cptAmaRight;
            }
        }

        /// <summary>
        /// SII values also live in the PTA box; -32767 means no value and becomes null.
        /// </summary>
        public virtual void SetSii(int SiiLeft, int SiiRight)
        {
            PtaTableForms PTATbl = getPTATable();
            if (PTATbl != null)
            {
                PTATbl.leftPTASII = (SiiLeft == -32767) ? (int?)null : SiiLeft;
                PTATbl.rightPTASII = (SiiRight == -32767) ? (int?)null : SiiRight;
            }
        }

        public virtual EarStates SelectedEar
        {
            get
            {
                return _selectedEar;
            }
            set
            {
                if (_selectedEar != value)
                {
                    _selectedEar = value;
                }
            }
        }

        /// <summary>
        /// A changed output changes which audiograms the masking tables show, so title and tables
        /// are refreshed.
        /// </summary>
        public virtual TSignalOutput CurrentSignalOutput
        {
            get
            {
                return _signalOutput;
            }
            set
            {
                if (_signalOutput != value)
                {
                    _signalOutput = value;
                    UpdateMaskingTableTitle();
                    UpdateMaskingTables();
                }
            }
        }

        /// <summary>
        /// Toggling BSA mode refreshes the masking table title and contents.
        /// </summary>
        public bool BsaMode
        {
            get
            {
                return _bsaMode;
            }
            set
            {
                if (_bsaMode != value)
                {
                    _bsaMode = value;
                    UpdateMaskingTableTitle();
                    UpdateMaskingTables();
                }
            }
        }

        /// <summary>
        /// When true, both channels carry a stimulus; marker ear selection, click handling and
        /// context-menu channel choice all depend on it.
        /// </summary>
        public bool DualToneMode { get; set; }

        /// <summary>
        /// Unlike the other mode setters this refreshes title and tables even when the value does
        /// not change.
        /// </summary>
        public bool UseMaskingThreshold
        {
            get
            {
                return _useMaskingThreshold;
            }
            set
            {
                _useMaskingThreshold = value;
                UpdateMaskingTableTitle();
                UpdateMaskingTables();
            }
        }

        /// <summary>
        /// Returns the EarState on the opposite side.
        /// </summary>
        /// <param name="ear">The specific side is used as input value.</param>
        /// <returns>The EarState on the opposite side of the body.</returns>
        private EarStates OtherEar(EarStates ear)
        {
            // Both, None and Nowhere come back unchanged.
            switch (ear)
            {
                case EarStates.Left:
                    return EarStates.Right;
                case EarStates.Right:
                    return EarStates.Left;

                default:
                    return ear;
            }
        }

        /// <summary>
        /// Updates the state of the controls so that they match with the reported values of an audiometer.
        /// </summary>
        /// <param name="measCond">The current MeasCond to display.</param>
        public void UpdateView(IMeasCond measCond)
        {
            // A null condition leaves the threshold table routing as it is.
            if (measCond != null)
                SetRoutingOnThresholdTable(MeasCondHelper.GetSide(measCond));
        }

        /// <summary>
        /// Reads stimulus and masking intensities from the channel roles in measCond and passes
        /// them on for drawing. Offline, both ears are Nowhere, so every marker and disk is hidden.
        /// </summary>
        public void DrawStimMarkerAndMaskingDisk(IMeasCond measCond, ITonePoint tonePoint, bool offline)
        {
            if (offline)
            {
                SetStimulusMarkerAndMaskingDisk(100, EarStates.Nowhere, 100, EarStates.Nowhere, 100, TSignalType.NoSignal);
                return;
            }

            TSignalType maskingSignalType;
            short stimulusIntensity;
            short maskingIntensity;
            TSignalOutput stimulusOutput = MeasCondHelper.GetStimulusOutput(measCond);

            // With the stimulus on the right channel, channel 2 holds the stimulus and channel 1
            // the masking, and the masking signal type comes from channel 1.
            if (MeasCondHelper.GetStimulusChannel(measCond) == Channel.Right)
            {
                stimulusIntensity = tonePoint.Intensity2;
                maskingIntensity = tonePoint.Intensity1;
                maskingSignalType = measCond.SignalType1;
            }
            else
            {
                stimulusIntensity = tonePoint.Intensity1;
                maskingIntensity = tonePoint.Intensity2;
                maskingSignalType = measCond.SignalType2;
            }

            // With no masking signal, a free-field or both-sided output shows one black marker for
            // both ears and hides the masking disk.
            if (maskingSignalType == TSignalType.NoSignal)
            {
                if (stimulusOutput == TSignalOutput.FreeFieldFront
                    || stimulusOutput == TSignalOutput.FreeFieldLeft
                    || stimulusOutput == TSignalOutput.FreeFieldRight
                    || MeasCondHelper.GetSide(stimulusOutput) == EarStates.Both)
                {
                    SelectedEar = EarStates.Both;
                    SetStimulusMarkerAndMaskingDisk(tonePoint.Freq1, EarStates.Both, stimulusIntensity, EarStates.Nowhere, 100, maskingSignalType);
                    return;
                }
            }

            // Dual tone mode always selects both ears; otherwise the selected ear follows the
            // measurement side.
            if (DualToneMode)
            {
                SelectedEar = EarStates.Both;
            }
            else
            {
                SelectedEar = MeasCondHelper.GetSide(measCond);
            }

            SetStimulusMarkerAndMaskingDisk(tonePoint.Freq1, MeasCondHelper.GetSide(measCond), stimulusIntensity, MeasCondHelper.GetOtherSide(measCond), maskingIntensity, maskingSignalType);
        }

        protected virtual void SetRoutingOnThresholdTable(EarStates earState)
        {
        }

        /// <summary>
        /// Updates the stimulus marker and the masking disk or second stimulus marker on each
        /// graph, and repaints a graph only when something on it changed. In combined mode only the
        /// first graph pass runs. In ABR mode every marker is hidden.
        /// </summary>
        public void SetStimulusMarkerAndMaskingDisk(int frequency, EarStates stimulusEar, int stimulusIntensity, EarStates maskingEar, int maskingIntensity, TSignalType maskingSignalType)
        {
            // One flag per graph collects whether it needs a repaint, so each graph is painted at
            // most once.
            bool[] redrawGraph = new bool[2];

            // When the masking channel carries a stimulus on the opposite ear, a second stimulus
            // marker is drawn in place of the masking disk.
            bool isStim2 = MeasCondHelper.IsStimulusSignal(maskingSignalType)
                           &&
                            ((stimulusEar == EarStates.Left && maskingEar == EarStates.Right)
                            ||
                            (stimulusEar == EarStates.Right && maskingEar == EarStates.Left));

            // An ear of None leaves the stimulus markers and the remembered stimulus ear
            // untouched. An empty stimulus intensity is drawn as Nowhere, which hides the marker.
            if (stimulusEar != EarStates.None)
            {
                if (stimulusIntensity == -32767)
                    stimulusEar = EarStates.Nowhere;

                for (int i = 0; i < 2; i++)
                {
                    // The combined view has one graph, reached through the left index, so the
                    // second pass is skipped.
                    if (_combined && i == 1)
                        break;

                    var idx = i == 0 ? EarStates.Left : EarStates.Right;
                    AudiogramGraph thisGraph = GetGraph(idx);

                    // Positions are truncated to whole numbers before they are compared with the
                    // integer frequency and intensity.
                    Point currentPos = Point.Truncate(thisGraph.StimulusMarkerPosition);

                    if (IsInABRmode)
                    {
                        thisGraph.StimulusMarkerVisible = false;
                        redrawGraph[i] = true;
                    }
                    else if (_lastStimulusEar != stimulusEar || currentPos.X != frequency || currentPos.Y != stimulusIntensity || !thisGraph.StimulusMarkerVisible)
                    {

                        // The marker appears on the graph for its ear, on both graphs for Both,
                        // and on the single graph of a combined view for any real ear.
                        if (stimulusEar == idx || stimulusEar == EarStates.Both || (stimulusEar != EarStates.Nowhere && _combined))
                        {
                            thisGraph.StimulusMarkerPosition = new PointF(frequency, stimulusIntensity);

                            // Both ears give black, Right gives RightColor, and any other ear
                            // gives LeftColor.
                            thisGraph.StimulusMarkerColor = (stimulusEar == EarStates.Both) ? Color.Black :
                                ((stimulusEar == EarStates.Right) ? RightColor : LeftColor);

                            if (!thisGraph.StimulusMarkerVisible)
                            {
                                thisGraph.StimulusMarkerVisible = true;
                            }

                            redrawGraph[i] = true;
                        }
                        else if (thisGraph.StimulusMarkerVisible)
                        {
                            thisGraph.StimulusMarkerVisible = false;
                            redrawGraph[i] = true;
                        }
                    }
                }

                // Remembered even when no graph changed, so the next call compares against this
                // ear.
                _lastStimulusEar = stimulusEar;
            }

            for (int i = 0; i < 2; i++)
            {
                if (_combined && i == 1)
                    break;

                var idx = i == 0 ? EarStates.Left : EarStates.Right;
                AudiogramGraph thisGraph = GetGraph(idx);

                Point currentPos;
                bool visible;
                if (isStim2)
                {
                    currentPos = Point.Truncate(thisGraph.StimulusMarker2Position);
                    visible = thisGraph.StimulusMarker2Visible;
                }
                else
                {
                    currentPos = Point.Truncate(thisGraph.MaskingDiskPosition);
                    visible = thisGraph.MaskingDiskVisible;
                }

                if (IsInABRmode)
                {
                    thisGraph.StimulusMarker2Visible = false;
                    thisGraph.MaskingDiskVisible = false;
                    redrawGraph[i] = true;
                }
                else if (_lastMaskingEar != maskingEar || currentPos.X != frequency || currentPos.Y != maskingIntensity || !visible)
                {
                    if (maskingEar == idx || maskingEar == EarStates.Both || (maskingEar != EarStates.Nowhere && _combined))
                    {
                        if (isStim2)
                        {
                            thisGraph.StimulusMarker2Position = new PointF(frequency, maskingIntensity);
                            thisGraph.StimulusMarker2Color = (maskingEar == EarStates.Both) ? Color.Black :
                                ((maskingEar == EarStates.Right) ? RightColor : LeftColor);

                            if (!thisGraph.StimulusMarker2Visible)
                            {
                                thisGraph.StimulusMarker2Visible = true;
                            }
                            // The masking disk is hidden when the second stimulus marker is shown,
                            // and always in manual entry.
                            if (thisGraph.MaskingDiskVisible || Audiometer.ManualEntry)
                                thisGraph.MaskingDiskVisible = false;
                        }
                        else
                        {
                            thisGraph.MaskingDiskPosition = new PointF(frequency, maskingIntensity);

                            // In manual entry the disk position is kept but the disk stays hidden.
                            if (!thisGraph.MaskingDiskVisible && !Audiometer.ManualEntry)
                            {
                                thisGraph.MaskingDiskVisible = true;
                            }

                            if (thisGraph.StimulusMarker2Visible)
                                thisGraph.StimulusMarker2Visible = false;

                        }

                        redrawGraph[i] = true;
                    }
                    else
                    {
                        if (thisGraph.MaskingDiskVisible)
                        {
                            thisGraph.MaskingDiskVisible = false;
                            redrawGraph[i] = true;
                        }
                        if (thisGraph.StimulusMarker2Visible)
                        {
                            thisGraph.StimulusMarker2Visible = false;
                            redrawGraph[i] = true;
                        }
                    }
                }
                else if (Audiometer.ManualEntry)
                {
                    thisGraph.MaskingDiskVisible = false;
                }
            }

            _lastMaskingEar = maskingEar;

            if (redrawGraph[0])
                GetGraph(EarStates.Left).PerformExplicitPaint();

            if (redrawGraph[1])
                GetGraph(EarStates.Right).PerformExplicitPaint();
        }

        /// <summary>
        /// Returns the Graph which corresponds with the ear side.
        /// </summary>
        /// <param name="side">The ear side.</param>
        /// <returns>The graph which corresponds with the ear side. 'null' means that no AudiogramGraph can be selected.</returns>
        public virtual AudiogramGraph GetGraph(EarStates side)
        {
            // Derived views return their graphs; the base has none.
            return null;
        }

        protected virtual MaskingTable GetTable(EarStates side)
        {
            return null;
        }

        private BinauralMode binauralMode;
        public virtual BinauralMode BinauralMode
        {
            get
            {
                return binauralMode;
            }
            set
            {
                binauralMode = value;
            }
        }

        private IAction[] allActions;

        /// <summary>
        /// Compare rows are rebuilt only when a non-null array is assigned.
        /// </summary>
        public IAction[] AllActions
        {
            get
            {
                return allActions;
            }
            set
            {
                allActions = value;

                if (allActions != null)
                {
                    CompareAudiogramsUpdated();
                }
            }
        }

        /// <summary>
        /// Unwraps PluginMeasurementData to its cloneable payload before the cast. Any exception is
        /// shown as a warning and null is returned, which callers skip.
        /// </summary>
        private static IAudioMeasurement AudioMeasurementFromAction(IAction noahAction)
        {
            try
            {
                var measData = noahAction.MeasurementData as PluginMeasurementData;
                ICloneable cl = measData != null ? measData.Cloneable : noahAction.MeasurementData;

                return OdsTrace.Instance.CastWithErrorLog<IAudioMeasurement>(cl);

            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowWarningDialog(ex.Message, MessageBoxButtons.OK);
            }
            return null;
        }

        /// <summary>
        /// Switching on runs InsertTables with the flag already true, so the view rebuild sees
        /// tables enabled; switching off only clears the flag.
        /// </summary>
        protected virtual bool ABRTablesEnabled
        {
            get
            {
                return aBRTablesEnabled;
            }
            set
            {
                if (value && !aBRTablesEnabled)
                {
                    aBRTablesEnabled = true;
                    InsertTables();
                }

                aBRTablesEnabled = value;
            }
        }

        private IAudioMeasurement currentAudiograms;

        public IAudioMeasurement CurrentAudiograms
        {
            get
            {
                return currentAudiograms;
            }
            // Tone data with curves disables the ABR tables; anything else re-enables them. The
            // date is set before the compare rows are rebuilt, because the first action is skipped
            // when its date equals the current date. Assigning ToneAudiograms then triggers the
            // redraw using the rebuilt rows.
            set
            {
                currentAudiograms = value;

                if (currentAudiograms != null && currentAudiograms.Tone.ManualEntryType == ManualEntryType.Tone && currentAudiograms.Tone.AudiogramList.Count > 0)
                {
                    ABRTablesEnabled = false;
                }
                else if (!ABRTablesEnabled)
                {
                    ABRTablesEnabled = true;
                }

                if (value == null)
                {
                    // With no measurement the current audiogram is dated now.
                    currentAudiogramDate = DateTime.Now;
                }
                else
                {
                    currentAudiogramDate = value.ActionData.ActionId.DateTime;
                }

                CompareAudiogramsUpdated();

                if (value != null)
                {
                    ToneAudiograms = value.Tone.AudiogramList;
                    this.WeberAudiogram = value.WeberAudiogram;
                }
                
                UpdateConversionTable();
                UpdateMaskingTableTitle();
            }
        }

        private DateTime currentAudiogramDate;

        /// <summary>
        /// Rebuilds the row map and the compare box entries. Row 0 is always the current audiogram
        /// (-1). Actions follow, except that action 0 is skipped when its date equals the current
        /// date, because it is the same measurement. With actions dated D, C, B and current D, the
        /// map is -1, 1, 2; with any other current date it is -1, 0, 1, 2.
        /// </summary>
        private void CompareAudiogramsUpdated()
        {
            allAudCmpBoxIndxMap.Clear();
            allAudCmpBoxIndxMap.Add(-1); // adding identifier of the current test
            CompareSelectBox boolBox;
            if (allActions != null)
            {
                for (int idx = 0; idx < allActions.Length; idx++)
                {
                    DateTime dateTime = allActions[idx].ActionData.ActionId.DateTime;

                    if (idx == 0 && dateTime == currentAudiogramDate)
                    {
                        continue;
                    }

                    allAudCmpBoxIndxMap.Add(idx);
                }

            }

            // Without a box container the last saved compare selection is restored from the static
            // copy.
            if (BoxContainer == null)
            {
                CompareSelection = (CompareSelect)(lastCompareSelection).Clone();
                return;
            }

            boolBox = BoxContainer.GetViewBox(typeof(CompareSelectBox)) as CompareSelectBox;

            // Without a compare box a fresh selection is used.
            if (boolBox == null)
            {
                CompareSelection = new CompareSelect();
                return;
            }

            // Checked dates are read before the rows change, so checks follow the audiograms by
            // date even when their row positions shift.
            var checkedActionsTime = new List<DateTime>(CheckedActionsTime);
            var dateTimeList = new List<string>();
            var boolList = new List<bool>();

            boolBox.BeginUpdate();

            // Row labels show only the short date, with the current audiogram always first.
            dateTimeList.Add(currentAudiogramDate.ToShortDateString());
            boolList.Add(checkedActionsTime.Contains(currentAudiogramDate));

            if (allActions != null)
            {
                for (int idx = 0; idx < allActions.Length; idx++)
                {
                    DateTime dateTime = allActions[idx].ActionData.ActionId.DateTime;

                    if (idx == 0 && dateTime == currentAudiogramDate)
                    {
                        continue;
                    }

                    dateTimeList.Add(dateTime.ToShortDateString());
                    boolList.Add(checkedActionsTime.Contains(dateTime));
                }
            }

            boolBox.UpdateDescription(dateTimeList.ToArray(), boolList.ToArray());

            UpdateCompareColors();

            boolBox.EndUpdate();
        }

        /// <summary>
        /// Row 0 is black, and every other row takes the color its curves are drawn with.
        /// </summary>
        private void UpdateCompareColors()
        {
            if (BoxContainer == null)
                return;

            CompareSelectBox boolBox = BoxContainer.GetViewBox(typeof(CompareSelectBox)) as CompareSelectBox;

            if (boolBox == null)
                return;

            for (int idx = 0; idx < boolBox.ItemsCount; idx++)
            {
                if (idx == 0)
                {
                    boolBox.SetForeColorColor(idx, Color.Black);
                }
                else
                {
                    boolBox.SetForeColorColor(idx, CompareColor(idx));
                }
            }
        }

        /// <summary>
        /// Translates checked rows into audiogram dates through the row map; rows beyond the map
        /// are ignored and row 0 gives the current date. BoxContainer must be set.
        /// </summary>
        public DateTime[] CheckedActionsTime
        {
            get
            {
                List<DateTime> dateTimeList = new List<DateTime>();
                CompareSelectBox boolBox = BoxContainer.GetViewBox(typeof(CompareSelectBox)) as CompareSelectBox;

                if (boolBox != null)
                {
                    foreach (var checkedIndx in boolBox.CheckedIndices)
                    {
                        if (allAudCmpBoxIndxMap.Count > checkedIndx)
                        {
                            var idx = allAudCmpBoxIndxMap[checkedIndx];
                            dateTimeList.Add(idx >= 0 ? allActions[idx].ActionData.ActionId.DateTime : currentAudiogramDate);
                        }

                    }
                }

                return dateTimeList.ToArray();
            }

            // Checks exactly the rows whose date appears in the given list; if the compare
            // selection then has no checked indices, row 0 is checked so something stays shown.
            set
            {
                CompareSelectBox boolBox = BoxContainer.GetViewBox(typeof(CompareSelectBox)) as CompareSelectBox;

                if (boolBox == null)
                    return;

                List<DateTime> dateTimeList = new List<DateTime>(value);

                boolBox.BeginUpdate();

                for (int idx = 0; idx < allAudCmpBoxIndxMap.Count; idx++)
                {
                    DateTime dateTime = allAudCmpBoxIndxMap[idx] < 0 ?
                        currentAudiogramDate : allActions[allAudCmpBoxIndxMap[idx]].ActionData.ActionId.DateTime;

                    boolBox.SetDescriptionCheckedState(idx, dateTimeList.Contains(dateTime));
                }

                boolBox.EndUpdate();

                if (CompareSelection.CheckedIndices.Length == 0)
                {
                    boolBox.SetDescriptionCheckedState(0, true);
                }
            }
        }

        /// <summary>
        /// Returns a copy of the map; the setter replaces its contents in place.
        /// </summary>
        public int[] CompareAudiogramsMap
        {
            get
            {
                if (allAudCmpBoxIndxMap != null)
                {
                    return allAudCmpBoxIndxMap.ToArray();
                }
                else
                {
                    return new int[] { };
                }
            }
            set
            {
                if (allAudCmpBoxIndxMap == null)
                {
                    return;
                }

                allAudCmpBoxIndxMap.Clear();
                allAudCmpBoxIndxMap.AddRange(value);
            }
        }

        /// <summary>
        /// Copies the box's test type, aided mode, fill-difference flag and checked rows into the
        /// compare selection, saves a static copy for views without a container, then recolors and
        /// redraws.
        /// </summary>
        public void CompareSelectBoxChange()
        {
            CompareSelectBox boolBox =
                    BoxContainer.GetViewBox(typeof(CompareSelectBox)) as CompareSelectBox;
            if (boolBox == null)
            {
                CompareSelection = new CompareSelect();
                return;
            }

            CompareSelection.TestType = boolBox.SelectedTestType;
            CompareSelection.AidedMode = boolBox.SelectedAidedMode;
            CompareSelection.FillDiff = boolBox.DiffereceEnabled;


            CompareSelection.CheckedIndices = boolBox.CheckedIndices;

            lastCompareSelection = (CompareSelect)(CompareSelection).Clone();

            UpdateCompareColors();

            ToneAudiogramUpdated();
        }

        /// <summary>
        /// Kept in the view options, so the selection is shared with whatever else holds those
        /// options.
        /// </summary>
        public ICompareSelect CompareSelection
        {
            get
            {
                return ViewOptions.CompareSelect;
            }
            set
            {
                ViewOptions.CompareSelect = value;
            }
        }

        /// <summary>
        /// Index 0 is white. Other indices cycle through the twelve colors: 1 is Gray, 12 is Yellow
        /// and 13 is Gray again.
        /// </summary>
        public static Color CompareColor(int index)
        {
            Color[] colors = new Color[]
            {
                Color.Gray,
                Color.Orange,
                Color.Green,
                Color.Cyan,
                Color.Magenta,
                Color.BlueViolet,
                Color.DarkRed,
                Color.LawnGreen,
                Color.Salmon,
                Color.SteelBlue,
                Color.Tomato,
                Color.Yellow

            };


            if (index == 0)
            {
                return Color.White;
            }

            return colors[(index - 1) % colors.Length];
        }

        /// <summary>
        /// A curve passes if its measurement type or transducer matches the selected test type (or
        /// the type is Both), and then if its aided condition matches the aided filter. Left, Right
        /// and Both conditions count as aided. With no selection every curve is visible.
        /// </summary>
        private bool IsCurveVisible(IMeasCond measCond)
        {
            if (CompareSelection == null)
                return true;

            bool visible;

            visible = CompareSelection.TestType == TestType.Both;
            visible |= (measCond.ToneMeasurementType == ToneMeasurementType.Loudness
                            && CompareSelection.TestType == TestType.UclOnly);
            visible |= (measCond.ToneMeasurementType == ToneMeasurementType.Mcl
                            && CompareSelection.TestType == TestType.MclOnly);
            visible |= (MeasCondHelper.IsAir(measCond.SignalOutput1)
                            && (CompareSelection.TestType == TestType.AirOnly));
            visible |= (MeasCondHelper.IsBone(measCond.SignalOutput1)
                            && (CompareSelection.TestType == TestType.BoneOnly));
            visible |= (MeasCondHelper.IsFreeField(measCond.SignalOutput1)
                            && (CompareSelection.TestType == TestType.FreeField));

            if (!visible)
            {
                return false;
            }

            if (CompareSelection.AidedMode != AidedMode.UnAidedAndAided)
            {
                visible = false;
                visible |= ((measCond.Condition1 == THICondition.Right)
                                && (CompareSelection.AidedMode == AidedMode.AidedOnly));
                visible |= ((measCond.Condition1 == THICondition.Left)
                                && (CompareSelection.AidedMode == AidedMode.AidedOnly));
                visible |= ((measCond.Condition1 == THICondition.Both)
                                && (CompareSelection.AidedMode == AidedMode.AidedOnly));

                visible |= ((measCond.Condition1 == THICondition.Unaided)
                                && (CompareSelection.AidedMode == AidedMode.UnAidedOnly));
                visible |= ((measCond.Condition1 == THICondition.AssistiveListeningDevice)
                                && (CompareSelection.AidedMode == AidedMode.AssistiveListeningDeviceOnly));
            }
            return visible;
        }

        /// <summary>
        /// Without a selection only row 0, the current audiogram, is visible.
        /// </summary>
        private bool IsActionVisible(int indx)
        {
            if (CompareSelection == null)
            {
                return indx == 0;
            }

            foreach (var checkedIndx in CompareSelection.CheckedIndices)
            {
                if (checkedIndx == indx)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks row 0 if it is not already checked; nothing happens without a box or rows.
        /// </summary>
        public void SetNewestActionChecked()
        {
            CompareSelectBox boolBox =
                BoxContainer.GetViewBox(typeof(CompareSelectBox)) as CompareSelectBox;

            if (boolBox == null)
                return;

            if (boolBox.ItemsCount == 0)
                return;

            if (!boolBox.isItemSelected(0))
            {
                boolBox.SetDescriptionCheckedState(0, true);
            }
        }

        /// <summary>
        /// Syncs the selection from the box first, so the emptiness test uses what is actually
        /// checked.
        /// </summary>
        public void SetNewestActionCheckedIfNone()
        {
            CompareSelectBox boolBox =
                BoxContainer.GetViewBox(typeof(CompareSelectBox)) as CompareSelectBox;

            if (boolBox == null)
                return;

            if (boolBox.ItemsCount == 0)
                return;

            CompareSelection.CheckedIndices = boolBox.CheckedIndices;

            if (CompareSelection.CheckedIndices.Length == 0)
            {
                boolBox.SetDescriptionCheckedState(0, true);
            }
        }

        /// <summary>
        /// The measurement's own conversion table is stored first so GetConversionTable prefers it.
        /// The graph mode uses the measurement's entry type only when it has curves, and Tone
        /// otherwise.
        /// </summary>
        public void UpdateViews(IAudioMeasurement audiogram)
        {
            _eraConversionTableData = audiogram.Tone.EraConversionTable;
            EraType = audiogram.Tone.EraType;
            CurrentAudiograms = audiogram;
            UpdateConversionTable();
            UpdateGraph_EHL_andOtherStuff(audiogram.Tone.AudiogramList.Count > 0 ? audiogram.Tone.ManualEntryType : ManualEntryType.Tone);
        }

        /// <summary>
        /// Compares transducer category only (air, bone or free field), not the exact output.
        /// </summary>
        private static bool isSameTranducer(IMeasCond a, IMeasCond mRef)
        {
            TSignalOutput sa = MeasCondHelper.GetStimulusOutput(a);
            TSignalOutput sb = MeasCondHelper.GetStimulusOutput(mRef);

            return
                MeasCondHelper.IsAir(sa) && MeasCondHelper.IsAir(sb)
                || MeasCondHelper.IsBone(sa) && MeasCondHelper.IsBone(sb)
                || MeasCondHelper.IsFreeField(sa) && MeasCondHelper.IsFreeField(sb);
        }
        /// <summary>
        /// Treats two conditions as the same curve when side, transducer category and measurement
        /// type match, and the aided condition is equal or is Left against Right in either order.
        /// </summary>
        private static bool isEqlMeasMond(IMeasCond a, IMeasCond mRef)
        {
            return
                   (MeasCondHelper.GetSide(a) == MeasCondHelper.GetSide(mRef))
                   &&
                   (isSameTranducer(a, mRef))
                   &&
                   (
                       (a.Condition1 == mRef.Condition1)
                       ||
                       (
                            (
                                a.Condition1 == THICondition.Left
                                && mRef.Condition1 == THICondition.Right
                            )
                            ||
                            (
                                a.Condition1 == THICondition.Right
                                && mRef.Condition1 == THICondition.Left
                            )
                       )
                   )
                   &&
                   a.ToneMeasurementType == mRef.ToneMeasurementType

               ;
        }

        /// <summary>
        /// Redraws everything. It clears shapes, ambient-noise status and the overlap registry,
        /// takes the reference audiogram, builds a main shape per visible curve with matching
        /// curves from other checked actions attached, adds compare-only curves that have no match,
        /// and then refreshes the unusable area, tinnitus symbols and tables before
        /// UpdateShapesComplete.
        /// </summary>
        protected void ToneAudiogramUpdated()
        {
            ClearAudiogram();
            ClearAccumulatedAmbientNoiseStatus();
            _overlappingContents.ClearRegisteredPoints();

            int compareRefIndex;
            DateTime? dateOfCompare;
            // The reference is the first checked row's audiogram; compareRefIndex is -1 when that
            // is the current audiogram.
            var compareRefAudiograms = GetCompareRefAudiograms(out compareRefIndex, out dateOfCompare);

            // Nothing is redrawn after the clear when no audiogram can be chosen.
            if (compareRefAudiograms == null)
            {
                OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name + " says: compareRefAudiograms is null. I'm out of here.");
                return;
            }


            for (int i = 0; i < compareRefAudiograms.Count; i++)
            {
                IToneAudiogram measCurve = compareRefAudiograms[i];

                if (!IsCurveVisible(measCurve.MeasCond))
                {
                    continue;
                }
                var shape = AudToShape(compareRefAudiograms, i, false);
                // Current curves are drawn transparent, so their symbols keep their own colors;
                // another action's curves take the compare color of the first checked row.
                shape.PrimaryIsCurrent = compareRefIndex < 0;
                if (shape.PrimaryIsCurrent)
                {
                    shape.Color = Color.Transparent;
                }
                else
                {
                    shape.Color = CompareColor(CompareSelection.CheckedIndices[0]);
                }

                // For every other checked action, the first curve matching this one is attached as
                // a compare curve in that row's color. Dash patterns are used only in the ToneData
                // view, and points are registered under overlap key 0.
                if (CompareSelection != null)
                {
                    foreach (var checkedIndx in CompareSelection.CheckedIndices)
                    {
                        if ((checkedIndx >= allAudCmpBoxIndxMap.Count))
                            continue;

                        var actionIndx = allAudCmpBoxIndxMap[checkedIndx];
                        if (actionIndx == compareRefIndex)
                            continue;

                        var audiogram = AudioMeasurementFromAction(allActions[actionIndx]);
                        if (audiogram == null)
                            continue;
                        foreach (var cAudData in audiogram.Tone.AudiogramList)
                        {
                            if (isEqlMeasMond(cAudData.MeasCond, measCurve.MeasCond))
                            {
                                ToneShape.TonePointCurve c = new ToneShape.TonePointCurve();

                                var meascond = new MeasCond(cAudData.MeasCond);
                                meascond.BSAMode = BsaMode;
                                c.Meascond = meascond;

                                c.Color = CompareColor(checkedIndx);
                                if (this is ToneData)
                                {
                                    c.DashPattern = DashPattern.GetDashPattern(checkedIndx);
                                }

                                foreach (var tp in cAudData.Curve)
                                {
                                    if (tp.Intensity1 != -32767)
                                    {
                                        c.Points.Add(tp);
                                        _overlappingContents.RegisterPoint(c.Meascond, tp.Freq1, tp.Intensity1, 0, _symbolProvider.IsOffset(c.Meascond, tp));
                                    }
                                }
                                shape.CompareCurves.Add(c);
                                break;
                            }
                        }
                    }
                    shape.FillDiference = CompareSelection.FillDiff;
                }

                // Ambient-noise state is gathered per ear from the current audiogram, not the
                // reference. An ear is marked tested if any tone point has a tested status, and is
                // all-OK only if every point is Confirmed. MCL and UCL curves are skipped.
                var validLeft = new Dictionary<EarStates, bool>();
                var ambientNoiseAllOK = new Dictionary<EarStates, bool>(); // whether all points on a given ear have ambient noise OK
                var ambientNoiseMeasured = new Dictionary<EarStates, bool>();
                // The ambient-noise gathering needs current data, so a missing measurement throws
                // here.
                if (CurrentAudiograms == null)
                {
                    throw new NullReferenceException("CurrentAudiograms is null");
                }
                foreach (IToneAudiogram aud in CurrentAudiograms.Tone.AudiogramList)
                {
                    EarStates side = MeasCondHelper.GetSide(aud.MeasCond);

                    if (!validLeft.ContainsKey(side))
                        validLeft.Add(side, false);

                    if (!ambientNoiseAllOK.ContainsKey(side))
                        ambientNoiseAllOK.Add(side, true);

                    if (!ambientNoiseMeasured.ContainsKey(side))
                        ambientNoiseMeasured.Add(side, true);

                    if (!MeasCondHelper.IsMcl(aud.MeasCond) && !MeasCondHelper.IsUcl(aud.MeasCond))
                        foreach (ITonePoint tp in aud.Curve)
                        {
                            if (tp.Intensity1 != -32767 && aud.MeasCond.IsTone)
                            {
                                if (tp.AmbientNoiseStatus.Status != Status.NotTested)
                                {
                                    validLeft[side] = true;
                                }

                                if (tp.AmbientNoiseStatus.Status != Status.Confirmed)
                                {
                                    ambientNoiseAllOK[side] = false;
                                }
                            }
                        }
                }

                // MCL and UCL curves do not show ambient-noise markers.
                if (!MeasCondHelper.IsMcl(measCurve.MeasCond) && !MeasCondHelper.IsUcl(measCurve.MeasCond))
                {
                    if (CurrentAudiograms.Tone.AudiogramList.Count > 0)
                        ShowAccumulatedAmbientNoiseStatus(ambientNoiseMeasured, validLeft, ambientNoiseAllOK);

                    shape.ShowPointStatus = GetAmbientNoiseSymbolsVisibility(validLeft, ambientNoiseAllOK);
                }

                UpdateShape(shape);

                // Secondary intensities get a separate shape, tagged index+1000, when any exist.
                var unmaskedShape = AudToShape(compareRefAudiograms, i, true);
                if (
                    unmaskedShape != null)
                {
                    unmaskedShape.PrimaryIsCurrent = compareRefIndex < 0;
                    UpdateShape(unmaskedShape);
                }
            }

            UpdateUnusableArea(compareRefAudiograms);

            // Curves present only in other checked actions get their own shapes, tagged after the
            // reference curves. Each checked row gets its own overlap key starting at 1. Actions
            // dated like the current audiogram and curves equivalent to a reference curve are
            // skipped.
            var measCurveIdx = compareRefAudiograms.Count;
            int compareAudIdxKey = 1;

            if (CompareSelection != null)
            {
                foreach (var checkedIndx in CompareSelection.CheckedIndices)
                {
                    if ((checkedIndx >= allAudCmpBoxIndxMap.Count))
                        continue;

                    var actionIndx = allAudCmpBoxIndxMap[checkedIndx];
                    if (actionIndx == compareRefIndex)
                        continue;

                    var audiogram = AudioMeasurementFromAction(allActions[actionIndx]);
                    if (audiogram == null)
                        continue;
                    foreach (var audData in audiogram.Tone.AudiogramList)
                    {
                        if (IsCurveVisible(audData.MeasCond))
                        {
                            if (allActions[actionIndx].ActionData.ActionId.DateTime == currentAudiogramDate)
                            {
                                continue;
                            }
                            var existsInCurrentAud = false;
                            foreach (var currAudCond in compareRefAudiograms)
                            {
                                if (isEqlMeasMond(audData.MeasCond, currAudCond.MeasCond))
                                {
                                    existsInCurrentAud = true;
                                    break;
                                }
                            }
                            if (existsInCurrentAud)
                            {
                                continue;
                            }

                            var shape = new SymbolToneShape(_combined, _overlappingContents);
                            shape.Tag = measCurveIdx++;

                            shape.SymbolHeightInYUnit = SymbolHeight;

                            shape.MeasCond = audData.MeasCond;

                            ToneShape.TonePointCurve c = new ToneShape.TonePointCurve();
                            var meascond = new MeasCond(audData.MeasCond);
                            meascond.BSAMode = BsaMode;
                            c.Meascond = meascond;
                            c.Color = CompareColor(checkedIndx);
                            foreach (var tp in audData.Curve)
                            {
                                if (tp.Intensity1 != -32767)
                                {
                                    c.Points.Add(tp);
                                    _overlappingContents.RegisterPoint(c.Meascond, tp.Freq1, tp.Intensity1, compareAudIdxKey, _symbolProvider.IsOffset(c.Meascond, tp));
                                }
                            }
                            shape.CompareCurves.Add(c);

                            UpdateShape(shape);
                        }
                    }

                    // The key advances per checked row, even when that row contributed nothing.
                    compareAudIdxKey++;
                }
            }

            UpdateTinnitusSymbols(dateOfCompare);

            UpdateMaskingTables();
            UpdateThresholdsTable();

            UpdateShapesComplete();
        }

        /// <summary>
        /// Adjust visibility controls details (e.g. visibility of ambient noise status markers)
        /// according to current measurement status.
        /// </summary>
        /// <param name="ambientNoiseMeasured">whether at least one point has ambient noise measured</param>
        /// <param name="ambientNoiseAllOK">whether all points on a given ear have ambient noise OK</param>
        internal virtual bool GetAmbientNoiseSymbolsVisibility(Dictionary<EarStates, bool> ambientNoiseMeasured, Dictionary<EarStates, bool> ambientNoiseAllOK)
        {
            return false;
        }

        /// <summary>
        /// Updates visibility of ear-specific aggregate ambient noise status marks.
        /// To be implemented by child class if aggregate ambient noise status reporting is supported.
        /// </summary>
        /// <param name="curveExists">need this info to update ambient noise status</param>
        /// <param name="ambientNoiseMeasured">whether at least one point has ambient noise measured</param>
        /// <param name="ambientNoiseAllOK">whether all points on a given ear have ambient noise OK</param>
        internal virtual void ShowAccumulatedAmbientNoiseStatus(Dictionary<EarStates, bool> curveExists, Dictionary<EarStates, bool> ambientNoiseMeasured, Dictionary<EarStates, bool> ambientNoiseAllOK)
        {
        }

        /// <summary>
        /// Clears ambient noise status.
        /// To be implemented by child class if aggregate ambient noise status reporting is supported.
        /// </summary>
        internal virtual void ClearAccumulatedAmbientNoiseStatus()
        {
        }


        /// <summary>
        /// Any unknown ear value is treated as both ears.
        /// </summary>
        private EarStates ToEarState(TinnitusEar tear)
        {
            switch (tear)
            {
                case TinnitusEar.Left:
                    return EarStates.Left;
                case TinnitusEar.Right:
                    return EarStates.Right;
                case TinnitusEar.Both:
                    return EarStates.Both;
                default:
                    return EarStates.Both;
            }
        }

        /// <summary>
        /// Draws tinnitus symbols for evaluations dated on or after the reference date, or after
        /// the current audiogram date when no reference date is given. Each ear gets a half-height
        /// symbol, flagged when it belongs to the first evaluation. A point is added only when both
        /// pitch and loudness were matched, and the level is rounded to tenths, so 42.36 dB becomes
        /// 424.
        /// </summary>
        private void UpdateTinnitusSymbols(DateTime? compareRefDateTime)
        {
            var states = TinnitusDataHandler.Instance.GetEvaluations(true);

            DateTime dateOfCurrentCurve = compareRefDateTime.HasValue ? compareRefDateTime.Value : TinnitusDataHandler.Instance.GetCurrentAudiogramDate();

            foreach (TinnitusEvalData state in states)
            {
                DateTime date = state.DateTime; date = date.Date;

                if (date.Date >= dateOfCurrentCurve.Date)
                {
                    foreach (TinnitusEar tear in TinnitusDataHelper.TinnitusEars)
                    {
                        var symbol = new TinnitusToneShape(0.5f * SymbolHeight, tear, states[0].Equals(state));

                        TinnitusEvalSingle ts = state[tear];

                        if (ts.LoudnessMatching != null && ts.PitchMatching != null)
                        {
                            symbol.Add(new TonePoint()
                            {
                                Freq1 = (Int16)ts.PitchMatching.Frequency,
                                Intensity1 = (Int16)(ts.LoudnessMatching.Level_dB * 10 + 0.5f)
                            });
                        }

                        UpdateShape(symbol, ToEarState(tear));
                    }
                }
            }
        }

        /// <summary>
        /// Picks the smallest checked row. A row mapped to -1 returns the current list; otherwise
        /// it returns the action's curves and date. No checked rows, or a row past the map, returns
        /// null, while no selection at all falls back to the current list.
        /// </summary>
        private IList<IToneAudiogram> GetCompareRefAudiograms(out int compareRefIndex, out DateTime? dateOfCompare)
        {

            compareRefIndex = -1;
            dateOfCompare = null;

            if (CompareSelection != null)
            {
                if (CompareSelection.CheckedIndices.Length != 0)
                {
                    int firstChecked = Int32.MaxValue;
                    foreach (var checkedIndx in CompareSelection.CheckedIndices)
                    {
                        if (checkedIndx < firstChecked)
                        {
                            firstChecked = checkedIndx;
                        }
                    }

                    if ((allAudCmpBoxIndxMap.Count > firstChecked))
                    {
                        var actionIndx = allAudCmpBoxIndxMap[firstChecked];
                        compareRefIndex = actionIndx;
                        if (actionIndx < 0)
                        {
                            return toneAudiograms;
                        }
                        dateOfCompare = allActions[actionIndx].ActionData.ActionId.DateTime;
                        return AudioMeasurementFromAction(allActions[actionIndx]).Tone.AudiogramList;

                    }
                }
            }
            else if (toneAudiograms != null)
            {
                return toneAudiograms;
            }
            return null;
        }

        /// <summary>
        /// Replaces the shape with the same int tag, or simply adds the new one when there is none.
        /// </summary>
        internal static void UpdateShape(ToneShape newShapeData, ShapeCollection shapes)
        {
            if (newShapeData.Tag is int)
            {
                // Old shape is removed.
                ToneShape shape = GetShape((int)newShapeData.Tag, shapes);

                if (shape != null)
                {
                    shapes.Remove(shape);
                }
            }

            // New shape data is added.
            shapes.Add(newShapeData);
        }

        /// <summary>
        /// Picks the left and right audiograms matching the current output, aided condition and
        /// table placement, then passes them to the derived tables.
        /// </summary>
        protected void UpdateMaskingTables()
        {
            IToneAudiogram leftData;
            IToneAudiogram rightData;
            ToneMeasurements.GetTwoToneAudiograms(toneAudiograms, this._signalOutput, this.TheAidedCondition, this.ViewOptions.MaskingTablePlacement, out leftData, out rightData);
            UpdateMaskingTables(leftData, rightData);
        }

        protected void UpdateThresholdsTable()
        {
            IToneAudiogram leftData;
            IToneAudiogram rightData;

            GetABRToneData(out leftData, out rightData);
            UpdateThresholdTables(leftData, rightData);
        }

        /// <summary>
        /// When several curves share a side, the last one in the list wins.
        /// </summary>
        private void GetABRToneData(out IToneAudiogram leftData, out IToneAudiogram rightData)
        {
            leftData = null;
            rightData = null;

            if (toneAudiograms != null)
            {
                foreach (IToneAudiogram data in toneAudiograms)
                {
                    if (MeasCondHelper.GetSide(data.MeasCond) == EarStates.Left)
                    {
                        leftData = data;
                    }

                    if (MeasCondHelper.GetSide(data.MeasCond) == EarStates.Right)
                    {
                        rightData = data;
                    }
                }
            }
        }

        /// <summary>
        /// In the Extended range the setter stores false whatever is assigned; the range is checked
        /// only at assignment time.
        /// </summary>
        public virtual bool ShowMaskingLevel
        {
            get
            {
                return _showMaskingLevel;
            }
            set
            {
                _showMaskingLevel = this.FrequencyRange.Equals(FrequencyRange.Extended) ? false : value;
            }

        }

        private bool _showMaskingLevel;

        protected virtual void UpdateMaskingTables(IToneAudiogram leftData, IToneAudiogram rightData)
        {
        }

        protected virtual void UpdateThresholdTables(IToneAudiogram leftData, IToneAudiogram rightData)
        {
        }

        /// <summary>
        /// Any change of selection or ERA type needs an update; otherwise a Manual selection keeps
        /// its values and every other selection is refreshed.
        /// </summary>
        protected bool NeedToUpdateThresholdsTables()
        {
            if (this.ERAConversionSelection != this.ERAConversionSelectionPrevious)
                return true;

            else if (this.EraType != this.EraTypePrevious)
                return true;

            else if (ERAConversionSelection == ERAConversionSelection.Manual)
                return false;

            else
                return true;
        }

        private ERAConversionTable _eraConversionTableConfig;
        
        private ERAConversionTable _eraConversionTableData;
        
        protected virtual void UpdateConversionTable()
        {
            
        }

        /// <summary>
        /// A table carried by the loaded measurement takes precedence over the configured one.
        /// </summary>
        private ERAConversionTable GetConversionTable()
        {
            if (_eraConversionTableData != null)
                return _eraConversionTableData;

            return _eraConversionTableConfig;
        }

        public void TriggerConversionTypeChange()
        {
            UpdateConversionTable();
        }

        /// <summary>
        /// Writes the offsets in whole dB, using integer division by ten, for the normal frequency
        /// set; frequencies missing from the table are cleared. Without any table the fields are
        /// left as they are.
        /// </summary>
        protected void UpdateConversionTable(MaskingTable table)
        {
            var conversionTable = GetConversionTable();

            int intensityDiff = 0, freq = 0;
            foreach (var f in Aud.MaskingTableFrequencies.NormalValues)
            {
                freq = f;
                if (conversionTable != null)
                {
                    if (conversionTable.ContainsKey(freq))
                    {
                        intensityDiff = conversionTable[freq] / 10;
                        table.UpdateValueField(freq, intensityDiff);
                    }
                    else
                    {
                        table.UpdateValueField(freq, null);
                    }
                }

            }

        }

        protected virtual void UpdateMaskingTableTitle()
        {
        }
        
        protected virtual void ShowStandardView()
        {
        }

        protected virtual void ShowABRViev(bool showNotEraAudiogramText)
        {
        }

        protected virtual void ShowMaskingTableView()
        {
        }

        /// <summary>
        /// Chooses the table layout. Tone manual entry and normal measurement show the masking
        /// table or the standard view according to ShowMaskingLevel. ABR manual entry shows the
        /// standard view only when the loaded measurement is non-ABR data with curves, otherwise
        /// the ABR view. Manual entry with no type changes nothing.
        /// </summary>
        protected void InsertTables()
        {

            if (ManualEntry)
            {
                if (MyManualEntryType.HasValue)
                {
                    switch (MyManualEntryType.Value)
                    {
                        case ManualEntryType.Tone:
                            {
                                // Masking audiogram points are displayed as default.
                                if (ShowMaskingLevel)
                                {
                                    ShowMaskingTableView();
                                }
                                else
                                {
                                    ShowStandardView();
                                }
                                break;
                            }

                        case ManualEntryType.Abr:
                            {
                                var otherAudTypeIsInConfig = true;
                                if (this.CurrentAudiograms != null)
                                {
                                    if (this.CurrentAudiograms.Tone.ManualEntryType == ManualEntryType.Abr)
                                    {
                                        otherAudTypeIsInConfig = false;
                                    }
                                    if (this.CurrentAudiograms.Tone.AudiogramList.Count == 0)
                                    {
                                        otherAudTypeIsInConfig = false;
                                    }
                                }
                                else
                                {
                                    otherAudTypeIsInConfig = false;
                                }

                                if (otherAudTypeIsInConfig)
                                {
                                    ShowStandardView();
                                }
                                else
                                {
                                    ShowABRViev(false);
                                }
                                break;
                            }
                    }
                }

            }
            else
            {
                if (ShowMaskingLevel)
                {
                    ShowMaskingTableView();
                }
                else
                {
                    ShowStandardView();
                }
            }
        }

        /// <summary>
        /// Collects the left and right HTL (air) and UCL (loudness) curves from headphone or
        /// SpeechMc outputs, looking only at curves whose condition is Left or Right. When several
        /// match, the last one wins.
        /// </summary>
        private void UpdateUnusableArea(IList<IToneAudiogram> toneAudiogramsParam)
        {
            IToneAudiogram leftHtl = null;
            IToneAudiogram leftUcl = null;
            IToneAudiogram rightHtl = null;
            IToneAudiogram rightUcl = null;

            foreach (IToneAudiogram m in toneAudiogramsParam)
            {
                if (m.MeasCond.Condition1 == THICondition.Right || m.MeasCond.Condition1 == THICondition.Left)
                {
                    if (m.MeasCond.SignalOutput1 == TSignalOutput.HeadPhoneLeft || m.MeasCond.SignalOutput1 == TSignalOutput.SpeechMcLeft)
                    {
                        if (m.MeasCond.ToneMeasurementType == ToneMeasurementType.Air)
                        {
                            leftHtl = m;
                        }

                        if (m.MeasCond.ToneMeasurementType == ToneMeasurementType.Loudness)
                        {
                            leftUcl = m;
                        }
                    }

                    if (m.MeasCond.SignalOutput1 == TSignalOutput.HeadPhoneRight || m.MeasCond.SignalOutput1 == TSignalOutput.SpeechMcRight)
                    {
                        if (m.MeasCond.ToneMeasurementType == ToneMeasurementType.Air)
                        {
                            rightHtl = m;
                        }

                        if (m.MeasCond.ToneMeasurementType == ToneMeasurementType.Loudness)
                        {
                            rightUcl = m;
                        }
                    }
                }


            }

            UpdateUnusableArea(leftHtl, rightHtl, leftUcl, rightUcl);
        }

        protected virtual void UpdateUnusableArea(IToneAudiogram leftHtl, IToneAudiogram rightHtl, IToneAudiogram leftUcl, IToneAudiogram rightUcl)
        {
        }

        protected virtual void UpdateShapesComplete()
        {
        }

        /// <summary>
        /// Shape points have been changed, refresh shapes.
        /// </summary>
        public void ToneAudiogramChanged(int index)
        {
            // Unlike ToneAudiogramUpdated, this replaces only the shapes of one curve, through
            // tags index and index+1000, without clearing the others.
            UpdateShape(AudToShape(this.toneAudiograms, index, false));
            var unmaskedShape = AudToShape(this.toneAudiograms, index, true);
            if (
                unmaskedShape != null)
            {
                UpdateShape(unmaskedShape);
            }
        }

        /// <summary>
        /// Remove all audiogram related shapes in the audiogram graph.
        /// </summary>
        public virtual void ClearAudiogram()
        {
        }

        public virtual void GraphVisible(bool visible)
        {
        }

        /// <summary>
        /// The height the graphs get with the boxes at the given placement; the split and combined
        /// views compute it from their graph panels.
        /// </summary>
        protected virtual int GetAvailableHeight(BoxPlacement boxPlacement, Size clientSize, Size maxBoxSize, float aspectRatio)
        {
            return 0;
        }

        /// <summary>
        /// The width the graphs get with the boxes at the given placement.
        /// </summary>
        protected virtual int GetAvailableWidthPanels(BoxPlacement boxPlacement, Size clientSize, Size maxBoxSize)
        {
            return 0;
        }

        /// <summary>
        /// Lays out the graphs and the box panels of the split and combined views.
        /// </summary>
        protected virtual void LayoutView()
        {
        }

        /// <summary>
        /// Enables the multi-Weber controls of the split and combined views with the connection.
        /// </summary>
        public virtual void UpdateMultiWeberControl_Enabled()
        {
        }

        internal virtual void UpdateShape(ToneShape shape, EarStates? ear = null)
        {
        }

        /// <summary>
        /// Builds the symbol shape for one curve. The primary shape takes every point with a
        /// channel-1 value. The secondary shape copies points with a secondary value and swaps
        /// primary and secondary intensity and status, marking them SpecOrient2; it returns null
        /// when no such point exists. Every added point is registered for overlap handling.
        /// </summary>
        internal SymbolToneShape AudToShape(IList<IToneAudiogram> toneAudiogramList, int index, bool getSecondary)
        {
            SymbolToneShape shape;
            if (getSecondary)
            {
                shape = new SymbolToneShapeUnmasked(_combined, _overlappingContents);
                shape.Tag = index + 1000;
            }
            else
            {
                shape = new SymbolToneShape(_combined, _overlappingContents);
                shape.Tag = index;
            }
            shape.SymbolHeightInYUnit = SymbolHeight;

            IToneAudiogram aud = toneAudiogramList[index];

            var measCond = new MeasCond(aud.MeasCond);
            measCond.BSAMode = BsaMode;

            shape.MeasCond = measCond;

            bool istonePointSecAdded = false;
            for (int j = aud.Curve.Count, i = 0; i < j; i++)
            {
                ITonePoint tp = aud.Curve[i];

                if (getSecondary)
                {
                    if (tp.IntensitySecondary != -32767)
                    {
                        var tpCopy = new TonePoint(tp);
                        tpCopy.Intensity1 = tp.IntensitySecondary;
                        tpCopy.Intensity2 = -32767;
                        tpCopy.Status = tp.StatusSecondary;
                        tpCopy.StatusSecondary = TPointStatus.SpecOrient2;
                        tpCopy.IntensitySecondary = tp.Intensity1;

                        shape.Add(tpCopy);
                        bool? isOffset = _symbolProvider.IsOffset(aud.MeasCond, tpCopy);
                        _overlappingContents.RegisterPoint(aud.MeasCond, tp.Freq1, tp.IntensitySecondary, 0, isOffset);
                        istonePointSecAdded = true;
                    }
                }
                else
                {
                    if (tp.Intensity1 != -32767)
                    {
                        shape.Add(tp);
                        var isOffset = _symbolProvider.IsOffset(aud.MeasCond, tp);
                        _overlappingContents.RegisterPoint(aud.MeasCond, tp.Freq1, tp.Intensity1, 0, isOffset);
                    }
                }
            }

            if (getSecondary && !istonePointSecAdded)
            {
                return null;
            }

            return shape;
        }

        public virtual string Notes
        { 
            get; 
            set; 
        }
        
        public virtual string NotesPrefix
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Static, so the flag is shared by every view instance.
        /// </summary>
        private static bool maskingAssistant = false;
        public virtual bool MaskingAssistant
        {
            get
            {
                return maskingAssistant;
            }
            set
            {
                maskingAssistant = value;
            }
        }

        private FrequencyRange _frequencyRange;

        public virtual FrequencyRange FrequencyRange
        {
            get
            {
                return _frequencyRange;
            }
            // Sets a margin of 25 on all sides, widened to 55 left and right for Extended. When
            // both ears return the same graph object (combined view) it is updated once. Without
            // graphs only the field changes.
            set
            {
                _frequencyRange = value;
                AudiogramGraph lgraph = GetGraph(EarStates.Left);
                AudiogramGraph rgraph = GetGraph(EarStates.Right);

                if (lgraph == null)
                {
                    return;
                }

                Padding margin = lgraph.Margin;
                margin.All = 25;

                if (_frequencyRange == Aud.FrequencyRange.Extended)
                {
                    margin.Left = margin.Right = 55;
                }

                lgraph.FrequencyRange = value;
                lgraph.Margin = margin;

                if (lgraph != rgraph) // combined graph 
                {
                    rgraph.FrequencyRange = value;
                    rgraph.Margin = margin;
                }
            }
        }

        /// <summary>
        /// Extended uses the zoomed high frequencies, Standard the full set and any other range the
        /// normal set; the label property below follows the same choice.
        /// </summary>
        protected short[] MaskingTableFrequencies
        {
            get
            {
                if (_frequencyRange == FrequencyRange.Extended)
                    return(Aud.MaskingTableFrequencies.ZoomedHighValues);
                else if (_frequencyRange == FrequencyRange.Standard)
                    return(Aud.MaskingTableFrequencies.FullValues);
                else
                    return(Aud.MaskingTableFrequencies.NormalValues);
            }
        }

        protected string[] MaskingTableFrequencyLabel
        {
            get
            {
                if (_frequencyRange == FrequencyRange.Extended)
                    return(Aud.MaskingTableFrequencies.ZoomedHighLabels);
                else if (_frequencyRange == FrequencyRange.Standard)
                    return(Aud.MaskingTableFrequencies.FullLabels);
                else
                    return(Aud.MaskingTableFrequencies.NormalLabels);
            }

        }

        /// <summary>
        /// Sets the option for the symbol set.
        /// </summary>
        /// <param name="symbolProvider">The provider of the symbol set to use.</param>
        public void SetSymbols(IToneSymbolProvider symbolProvider)
        {
            _symbolProvider = symbolProvider;
        }

        /// <summary>
        /// The event which is called when a new CheckPointControlDescriptor is available.
        /// </summary>
        public event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;

        public event EventHandler<CommandEventArgs> UICommandRequest;

        /// <summary>
        /// Event raising for the CommandRequest.
        /// </summary>
        /// <param name="descriptor">The new CheckPointControlDescriptor which is available.</param>
        protected void OnCommandRequest(CPCommandDescriptor descriptor)
        {
            if (CommandRequest != null)
            {
                CommandRequest(this, new EventArgs<CPCommandDescriptor>(descriptor));
            }
        }

        /// <summary>
        /// Private overload for named UI commands, raised on the separate UICommandRequest event.
        /// </summary>
        private void OnCommandRequest(CommandEventArgs descriptor)
        {
            if (UICommandRequest != null)
            {
                UICommandRequest(this, descriptor);
            }
        }

        public void Activate(bool activate)
        {

        }

        /// <summary>
        /// Font size is the graph height divided by 36, capped at 11 points, so 300 pixels gives
        /// about 8.3 and 540 gives 11. Graphs with no height are skipped.
        /// </summary>
        protected static void SetGraphFont(BriteMex.BaseGraph.BaseGraph graph)
        {
            if (graph.Height <= 0)
                return;
            float fontDimension = graph.Height / 36f;

            Font f = new Font("Microsoft Sans Serif", Math.Min(fontDimension, 11f));

            if (!object.ReferenceEquals(graph.YAxis.TickMarks.Font, f) ||
                !object.ReferenceEquals(graph.YAxis.Font, f) ||
                !object.ReferenceEquals(graph.XAxis.TickMarks.Font, f) ||
                !object.ReferenceEquals(graph.XAxis.Font, f) ||
                !object.ReferenceEquals(graph.Font, f) ||
                !object.ReferenceEquals(graph.TopRightTextFont, f))
            {
                graph.YAxis.TickMarks.Font = graph.YAxis.Font =
                    graph.XAxis.TickMarks.Font = graph.XAxis.Font =
                    graph.Font = graph.TopRightTextFont = f;
            }
        }

        /// <summary>
        /// Scales the background text with the graph, at height/4.5 bold, so 450 pixels gives 100;
        /// only graphs that contain the tag-5 shape are touched.
        /// </summary>
        protected void SetGraphBackgroundTextFont(AudiogramGraphOverlays graph)
        {
            if (ExistsInGraph(graph))
            {
                Font f = new Font("Microsoft Sans Serif", (float)(graph.Height / 4.5), FontStyle.Bold);
                if (!object.ReferenceEquals(Central.Font, f))
                {
                    Central.Font = f;
                }
            }
        }

        /// <summary>
        /// The notes label is placed directly under the prefix, whose height grows with wrapping.
        /// </summary>
        protected static void FormatNotes(Label prefixLabel, string notesPrefix, Control notesLabel, string notes, int originalHeight)
        {
            prefixLabel.Text = notesPrefix;
            notesLabel.Text = notes;
            prefixLabel.Height = CalcPrefixHeight(originalHeight, prefixLabel.PreferredWidth, prefixLabel.Width);
            notesLabel.Top = prefixLabel.Bottom;
        }

        /// <summary>
        /// Adds one line height each time the available width must be doubled to fit the preferred
        /// width. With a line height of 13, preferred 250 and actual 100, widths 100 and 200 are
        /// too small, giving 39. A non-positive width keeps one line.
        /// </summary>
        private static int CalcPrefixHeight(int originalHeight, int preferredWidth, int actualWidth)
        {
            int height = originalHeight;
            bool wrapped = false;
            for (int width = actualWidth; width > 0 && preferredWidth > width; width *= 2)
            {
                wrapped = true;
                height += originalHeight;
            }

            if (!wrapped)
            {
                height = originalHeight;
            }

            return height;
        }

        /// <summary>
        /// Finds the first non-binaural air curve for the same ear, transducer and condition as the
        /// current settings that has a masking threshold at the current frequency.
        /// </summary>
        private TonePointRef FindMaskingThresholdPoint(IMeasurementSettings currentMeasurementSettings, bool isSelectedItemRight)
        {
            if (ShouldWeStopSearchForMaskingThresholdPoint(currentMeasurementSettings))
            {
                return null;
            }

            foreach (IToneAudiogram toneAudiogram in toneAudiograms)
            {
                bool isRight = MeasCondHelper.IsRight(toneAudiogram.MeasCond);

                if (isSelectedItemRight == isRight
                    && toneAudiogram.MeasCond.ToneMeasurementType == ToneMeasurementType.Air
                    && MeasCondHelper.IsAir(toneAudiogram.MeasCond) == MeasCondHelper.IsAir(currentMeasurementSettings.MeasCond)
                    && MeasCondHelper.IsBone(toneAudiogram.MeasCond) == MeasCondHelper.IsBone(currentMeasurementSettings.MeasCond)
                    && MeasCondHelper.IsFreeField(toneAudiogram.MeasCond) == MeasCondHelper.IsFreeField(currentMeasurementSettings.MeasCond)
                    && toneAudiogram.MeasCond.Condition1 == currentMeasurementSettings.MeasCond.Condition1
                    && toneAudiogram.Curve.Count > 0
                    && !MeasCondHelper.IsBinaural(toneAudiogram.MeasCond))
                {
                    for (int i = 0; i < toneAudiogram.Curve.Count; i++)
                    {
                        ITonePoint tp = toneAudiogram.Curve[i];
                        if (tp.Freq1 == currentMeasurementSettings.TonePoint.Freq1 && tp.MaskingThreshold != -32767)
                        {
                            return new TonePointRef(toneAudiogram, i, false, false);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The search only makes sense for monaural air measurements with curves loaded.
        /// </summary>
        private bool ShouldWeStopSearchForMaskingThresholdPoint(IMeasurementSettings currentMs)
        {
            if (toneAudiograms == null || currentMs.MeasCond.ToneMeasurementType != ToneMeasurementType.Air)
            {
                return true;
            }

            return MeasCondHelper.IsBinaural(currentMs.MeasCond);
        }

        /// <summary>
        /// Double-click stores a Normal point at the current settings. It is ignored when the
        /// device cannot store, when ABR entry faces loaded tone data, outside the plot area, or
        /// for a single click. In ABR entry a left double-click only warns.
        /// </summary>
        protected void audiogramGraph_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (!((IMeasurementDevice)Audiometer).Connected || !Audiometer.DeviceCapabilities.CanStoreToneData)
                {
                    return;
                }

                if (ManualEntry && _manualEntryType == ManualEntryType.Abr
                    && currentAudiograms != null
                    && currentAudiograms.Tone.ManualEntryType == ManualEntryType.Tone
                    && currentAudiograms.Tone.AudiogramList.Count > 0)
                {
                    return;
                }

                var graph = (AudiogramGraphOverlays)sender;
                Rectangle graphBounds = graph.GetGraphBounds(graph.ClientRectangle);
                if (!graphBounds.Contains(e.Location))
                {
                    return;
                }

                // The high bit of GetAsyncKeyState is set while the key is physically held down.
                bool shifted = (GetAsyncKeyState(Keys.ShiftKey) & 0x8000) != 0;

                if (e.Clicks <= 1)
                {
                    return;
                }

                if (e.Button == MouseButtons.Left && ManualEntry && MyManualEntryType == ManualEntryType.Abr)
                {
                    if (ABRTablesEnabled)
                    {
                        ExceptionHandler.ShowWarningDialog(StringResource.ErrorMsgboxABREntry, this, MessageBoxButtons.OK);
                    }
                    return;
                }

                if (e.Button == MouseButtons.Right && ManualEntry && MyManualEntryType == ManualEntryType.Abr)
                {
                    return;
                }

                EarStates graphClickedIn = ReferenceEquals(GetGraph(EarStates.Right), sender) ? EarStates.Right : EarStates.Left;

                IMeasurementSettings ms;
                Audiometer.GetMeasurementSettings(out ms);

                // In manual entry with masking on, the store-only menu opens so level and masking
                // can be typed.
                if (Audiometer.ManualEntry && MeasCondHelper.IsMaskingOn(ms))
                {
                    OpenGraphContextMenu(graphClickedIn, GraphContextMenuMode.StoreOnly);
                    return;
                }

                // In dual tone mode the combined view uses Shift to pick channel 2, and the split
                // view uses channel 2 when the other ear's graph was clicked.
                if (DualToneMode)
                {
                    CPCommandID commandID;
                    if (_combined)
                    {
                        commandID = shifted ? CPCommandID.StoreDataChannel2 : CPCommandID.StoreData;
                    }
                    else if (graphClickedIn != MeasCondHelper.GetSide(ms.MeasCond))
                    {
                        commandID = CPCommandID.StoreDataChannel2;
                    }
                    else
                    {
                        commandID = CPCommandID.StoreData;
                    }

                    OnCommandRequest(new CPCommandDescriptor(commandID, TPointStatus.Normal, null));
                    return;
                }

                OnCommandRequest(new CPCommandDescriptor(CPCommandID.StoreData, TPointStatus.Normal, null));
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// A click within the plot area moves the device to the clicked frequency and level, on the
        /// clicked ear where applicable; a right click then also opens the store-and-delete menu.
        /// </summary>
        protected void audiogramGraph_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (!((IMeasurementDevice)Audiometer).Connected || !Audiometer.DeviceCapabilities.CanStoreToneData)
                {
                    return;
                }

                if (e.Button == MouseButtons.Left && IsInABRmode)
                {
                    return;
                }

                var graph = (AudiogramGraphOverlays)sender;
                Rectangle graphBounds = graph.GetGraphBounds(graph.ClientRectangle);
                if (!graphBounds.Contains(e.Location))
                {
                    return;
                }

                EarStates graphClickedIn = ReferenceEquals(GetGraph(EarStates.Right), sender) ? EarStates.Right : EarStates.Left;

                IMeasurementSettings ms;
                Audiometer.GetMeasurementSettings(out ms);

                Channel channel = MeasCondHelper.GetStimulusChannel(ms.MeasCond);
                if (DualToneMode)
                {
                    if (_combined)
                    {
                        // In the combined dual tone view, Shift selects the right channel.
                        channel = (GetAsyncKeyState(Keys.ShiftKey) & 0x8000) != 0 ? Channel.Right : Channel.Left;
                    }
                    else if (graphClickedIn != MeasCondHelper.GetSide(ms.MeasCond))
                    {
                        channel = Channel.Right;
                    }
                }

                bool binaural = MeasCondHelper.IsBinaural(ms.MeasCond);
                // The store side is fixed only for monaural single-tone clicks on a split view;
                // None means the device side is kept.
                EarStates storeSide = (_combined || DualToneMode) | binaural ? EarStates.None : graphClickedIn;

                if (Audiometer.DeviceCapabilities.CanStoreToneData)
                {
                    if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                    {
                        var newMs = new MeasurementSettings(false);
                        PointF graphPoint = graph.ToGraph(e.Location);

                        // The Normal range never goes above 8000 Hz, and the Extended range never
                        // below it.
                        if (_frequencyRange == FrequencyRange.Normal && graphPoint.X > 8000f)
                        {
                            graphPoint.X = 8000f;
                        }

                        if (_frequencyRange == FrequencyRange.Extended && graphPoint.X < 8000f)
                        {
                            graphPoint.X = 8000f;
                        }

                        var tp = new TonePoint(false);
                        tp.Freq1 = (short)graphPoint.X;
                        tp.Freq2 = (short)graphPoint.X;

                        if (channel == Channel.Left)
                        {
                            // The level is snapped to the device step, so 347 with a step of 50
                            // becomes 350; halfway values go to the even multiple, because
                            // Math.Round rounds to even by default.
                            tp.Intensity1 = (short)(Math.Round((double)graphPoint.Y / ms.LevelStep) * ms.LevelStep);
                        }
                        else
                        {
                            tp.Intensity2 = (short)(Math.Round((double)graphPoint.Y / ms.LevelStep) * ms.LevelStep);
                        }

                        newMs.TonePoint.Freq1 = tp.Freq1;
                        newMs.TonePoint.Freq2 = tp.Freq2;
                        newMs.TonePoint.Intensity1 = tp.Intensity1;
                        newMs.TonePoint.Intensity2 = tp.Intensity2;

                        // Clicking the other ear's graph either saves as that side on a
                        // multi-speaker setup, or switches the channel's output to the same
                        // transducer on that side.
                        if (storeSide != EarStates.None && storeSide != MeasCondHelper.GetSide(ms.MeasCond))
                        {
                            if (ms.MeasCond.UseMultiSpeaker)
                            {
                                newMs.MeasCond.MultiSpeakerSaveAs = storeSide;
                            }
                            else
                            {
                                TSignalOutput signalOutput = MeasCondHelper.ChangeToSide(CurrentSignalOutput, storeSide);
                                if (channel == Channel.Left)
                                {
                                    newMs.MeasCond.SignalOutput1 = signalOutput;
                                }
                                else
                                {
                                    newMs.MeasCond.SignalOutput2 = signalOutput;
                                }
                            }
                        }

                        OnCommandRequest(new CommandEventArgs(ReflectedCommandNames.ChangeToSpecifiedFrequencyCommand, newMs));
                    }
                }

                // The right-click menu opens after the frequency change request has been sent.
                if (e.Button == MouseButtons.Right)
                {
                    OpenGraphContextMenu(graphClickedIn, GraphContextMenuMode.StoreAndDelete);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Static copy of the last compare selection, used when a view has no box container.
        /// </summary>
        private static CompareSelect lastCompareSelection = new CompareSelect();

        ToneMenuMaskingControl MskCntrl;

        /// <summary>
        /// Updates which menu actions apply to the newly chosen curve point and loads its level and
        /// masking into the masking control.
        /// </summary>
        private void toolStripComboBoxCurve_SelectedIndexChanged(object sender, EventArgs e)
        {
            ToolStripComboBoxCurveElement parsedCurveItem = this.toolStripComboBoxCurve.SelectedItem as ToolStripComboBoxCurveElement;
            if (parsedCurveItem == null)
            {
                return;
            }

            TonePointRef tpRef = (TonePointRef)parsedCurveItem.Tag;

            bool canStoreToneData = Audiometer.DeviceCapabilities.CanStoreToneData;
            bool epts = tpRef.WeKnowThatNearbyPointsExist;

            EnableOrDisableContextMenuItem(this.deletePointToolStripMenuItem.Name, canStoreToneData & epts);
            EnableOrDisableContextMenuItem(this.deleteCurveToolStripMenuItem.Name, canStoreToneData & epts);
            EnableOrDisableContextMenuItem(swapEarDataToolStripMenuItem.Name, canStoreToneData && epts && !MeasCondHelper.IsBinaural(tpRef.toneAudiogram.MeasCond));

            // The masking-threshold delete item is updated only when it should show and is
            // currently in the menu.
            if (ShouldWeShowDmtContextMenuItem() && DoWeShowDmtContextMenuItem())
            {
                var isSelectedItemRight = MeasCondHelper.IsRight(tpRef.toneAudiogram.MeasCond);

                IMeasurementSettings currentMs;
                Audiometer.GetMeasurementSettings(out currentMs);

                EnableOrDisableDmtContextMenuItem(currentMs, canStoreToneData, isSelectedItemRight);
            }

            UpdateMenu(tpRef);
        }
        

        /// <summary>
        /// Clears the masking field first. In masking-threshold mode both fields are emptied and
        /// masking input is enabled. Otherwise the point's level is shown, and its masking only
        /// when it has one and the entry is not a secondary point.
        /// </summary>
        private void UpdateMenu(TonePointRef tonePointRef)
        {

            MskCntrl.Masking = null;

            if (tonePointRef == null)
            {
                return;
            }

            if (this._lastMenuMode == GraphContextMenuMode.StoreMaskingThreshold)
            {
                MskCntrl.Level = null;
                MskCntrl.Masking = null;
                MskCntrl.EnableMasking();
                return;
            }

            MskCntrl.Level = tonePointRef.toneAudiogram.Curve[tonePointRef.curveIndex].Intensity1 / 10;
            if (tonePointRef.toneAudiogram.Curve[tonePointRef.curveIndex].Intensity2 == -32767 || tonePointRef.secondaryPoint)
            {
                MskCntrl.Masking = null;
            }
            else
            {
                MskCntrl.Masking = tonePointRef.toneAudiogram.Curve[tonePointRef.curveIndex].Intensity2 / 10;
            }

        }

        private GraphContextMenuMode _lastMenuMode;

        public virtual void OpenGraphContextMenu(GraphContextMenuMode menuMode)
        {
            OpenGraphContextMenu(EarStates.None, menuMode);            
        }

        /// <summary>
        /// Builds and shows the graph context menu at the current settings' point: it picks the ear
        /// graph, lists nearby curve points in the combo box, enables actions by capability and
        /// mode, hosts or removes the masking control, and sets the initial focus.
        /// </summary>
        public virtual void OpenGraphContextMenu(EarStates graphClickedIn, GraphContextMenuMode menuMode)
        {
            if (!((IMeasurementDevice)Audiometer).Connected || !Audiometer.DeviceCapabilities.CanStoreToneData)
            {
                return;
            }

            if (ManualEntry && MyManualEntryType != null && MyManualEntryType == ManualEntryType.Abr)
            {
                if (this.CurrentAudiograms != null)
                {
                    if (this.CurrentAudiograms.Tone.ManualEntryType == ManualEntryType.Tone)
                    {
                        if (this.CurrentAudiograms.Tone.AudiogramList.Count > 0)
                        {
                            return;
                        }
                    }
                }
            }

            // Remembered for StorePointFromMenu and UpdateMenu, which behave differently in
            // masking-threshold mode.
            _lastMenuMode = menuMode;

            IMeasurementSettings ms;
            Audiometer.GetMeasurementSettings(out ms);

            // Also sets the channel-2 override, which the ear choice below reads.
            Channel channel = GetStimulusChannel(graphClickedIn, menuMode, ms);

            EarStates chosenEarState;
            // The combined view always uses its single graph; the split view uses the clicked
            // graph, the opposite side for a channel-2 store, or the measurement side.
            if (_combined)
            {
                chosenEarState = EarStates.Left;
            }
            else
            {
                if (graphClickedIn == EarStates.Left || graphClickedIn == EarStates.Right)
                {
                    chosenEarState = graphClickedIn;
                }
                else if (_storeChannel2Override)
                {
                    chosenEarState = (MeasCondHelper.GetSide(ms.MeasCond) == EarStates.Left) ? EarStates.Right : EarStates.Left;
                }
                else
                {
                    chosenEarState = MeasCondHelper.GetSide(ms.MeasCond);
                }
            }

            var chosenGraph = chosenEarState == EarStates.Right ? GetGraph(EarStates.Right) : GetGraph(EarStates.Left);

            PointF pointInTheGraphUnits;
            if (channel == Channel.Left)
            {
                // The menu opens at the active channel's frequency and intensity, converted to
                // screen coordinates.
                pointInTheGraphUnits = new PointF(ms.TonePoint.Freq1, ms.TonePoint.Intensity1);
            }
            else
            {
                pointInTheGraphUnits = new PointF(ms.TonePoint.Freq2, ms.TonePoint.Intensity2);
            }

            Point pointOnCurrentScreen = chosenGraph.ToScreen(pointInTheGraphUnits);

            bool canStoreToneData =
                Audiometer.DeviceCapabilities.CanStoreToneData;

            // Points on both-ear curves are always searched, plus the ears the chosen graph shows.
            EarStates[] earsToSearchForCurvePoints;
            if (_combined)
            {
                earsToSearchForCurvePoints
                    = new EarStates[] { EarStates.Both, EarStates.Left, EarStates.Right };
            }
            else if (GetGraph(EarStates.Left) == chosenGraph)
            {
                earsToSearchForCurvePoints = new EarStates[] { EarStates.Both, EarStates.Left };
            }
            else
            {
                earsToSearchForCurvePoints = new EarStates[] { EarStates.Both, EarStates.Right };
            }

            // These items are hidden when the configuration disallows them; nothing in this method
            // makes them visible again.
            if (!Configuration.PluginConfiguration.AllowInsertOfAudToneCntDnt)
            {
                this.contextMenuToneGraph.Items[this.insertCouldNotTestToolStripMenuItem.Name].Visible = false;
                this.contextMenuToneGraph.Items[this.insertDidNotTestToolStripMenuItem.Name].Visible = false;
            }

            // Holds whether masking is on in the current settings; it disables the could-not-test
            // and did-not-test items.
            bool manualDataEntryIsOn = MeasCondHelper.IsMaskingOn(ms);
            NearbyPointCalculator nearbyPointCalculator = new NearbyPointCalculator(toneAudiograms, this, _combined, _storeChannel2Override, ms);
            nearbyPointCalculator.Calculate(pointInTheGraphUnits, earsToSearchForCurvePoints, manualDataEntryIsOn, menuMode);
            var tonePointsForGui = nearbyPointCalculator.TonePointsForGui;

            var indexToSelect = nearbyPointCalculator.IndexToSelect;

            var weKnowThatNearbyPointsExist = tonePointsForGui[indexToSelect].WeKnowThatNearbyPointsExist;
            var isSelectedItemRight = MeasCondHelper.IsRight(tonePointsForGui[indexToSelect].toneAudiogram.MeasCond);

            toolStripComboBoxCurve.Items.Clear();
            int maxWidth = 0;

            // The combo box is sized to its widest legend text plus 15 pixels.
            Graphics g = this.CreateGraphics();
            for (int i = 0; i < tonePointsForGui.Count; i++)
            {
                string s = tonePointsForGui[i].GetLegendText();
                var size = g.MeasureString(s, this.toolStripComboBoxCurve.Font);
                int width = (int)size.Width;
                if (width > maxWidth)
                {
                    maxWidth = (int)width;
                }
                toolStripComboBoxCurve.Items.Add(new ToolStripComboBoxCurveElement(s,tonePointsForGui[i]));
            }

            // Setting the index raises SelectedIndexChanged, which refreshes item states and the
            // masking control for that point.
            toolStripComboBoxCurve.SelectedIndex = indexToSelect;

            SelectTheIndexAccordedToSelectedPoint(pointInTheGraphUnits);

            this.contextMenuToneGraph.ShowCheckMargin = false;
            this.contextMenuToneGraph.ShowImageMargin = false;
            this.toolStripComboBoxCurve.DropDownStyle = ComboBoxStyle.DropDownList;
            this.toolStripComboBoxCurve.Size = new Size(maxWidth + 15, 21);

            EnableOrDisableContextMenuItem(deletePointToolStripMenuItem.Name, canStoreToneData && weKnowThatNearbyPointsExist);
            EnableOrDisableContextMenuItem(deleteCurveToolStripMenuItem.Name, canStoreToneData && weKnowThatNearbyPointsExist);


            EnableOrDisableContextMenuItem(insertNoResponseToolStripMenuItem.Name, canStoreToneData);
            EnableOrDisableContextMenuItem(insertResponseAtLimitToolStripMenuItem.Name, canStoreToneData);
            EnableOrDisableContextMenuItem(insertCouldNotTestToolStripMenuItem.Name, canStoreToneData && !manualDataEntryIsOn);
            EnableOrDisableContextMenuItem(insertDidNotTestToolStripMenuItem.Name, canStoreToneData && !manualDataEntryIsOn);

            EnableOrDisableContextMenuItem( swapEarDataToolStripMenuItem.Name, canStoreToneData && weKnowThatNearbyPointsExist && !MeasCondHelper.IsBinaural(tonePointsForGui[indexToSelect].toneAudiogram.MeasCond));

            // In ABR manual entry the insert items also require an existing nearby point.
            if (this.ManualEntry)
            {
                if (this.MyManualEntryType != null && this.MyManualEntryType == ManualEntryType.Abr)
                {
                    EnableOrDisableContextMenuItem(this.insertNoResponseToolStripMenuItem.Name, canStoreToneData && weKnowThatNearbyPointsExist);
                    EnableOrDisableContextMenuItem(this.insertCouldNotTestToolStripMenuItem.Name, canStoreToneData && weKnowThatNearbyPointsExist);
                    EnableOrDisableContextMenuItem(this.insertDidNotTestToolStripMenuItem.Name, canStoreToneData && weKnowThatNearbyPointsExist);
                    EnableOrDisableContextMenuItem(this.insertResponseAtLimitToolStripMenuItem.Name, canStoreToneData && weKnowThatNearbyPointsExist);
                }
                
            }

            // Masking-threshold mode only stores a threshold, so every insert item is disabled.
            if (menuMode == GraphContextMenuMode.StoreMaskingThreshold)
            {
                EnableOrDisableContextMenuItem(insertNoResponseToolStripMenuItem.Name, false);
                EnableOrDisableContextMenuItem(insertCouldNotTestToolStripMenuItem.Name, false);
                EnableOrDisableContextMenuItem(insertDidNotTestToolStripMenuItem.Name, false);
                EnableOrDisableContextMenuItem(insertResponseAtLimitToolStripMenuItem.Name, false);
            }

            // The masking-threshold delete item is placed right after delete-point when it
            // applies, and removed otherwise.
            if (this.ShouldWeShowDmtContextMenuItem())
            {
                var deletePointIndex = contextMenuToneGraph.Items.IndexOfKey("deletePointToolStripMenuItem");
                contextMenuToneGraph.Items.Insert(deletePointIndex + 1,
                                                  this.deleteMaskingThresholdPointToolStripMenuItem);

                EnableOrDisableDmtContextMenuItem(ms, canStoreToneData, isSelectedItemRight);
            }
            else
            {
                var deletePointIndex = contextMenuToneGraph.Items.IndexOfKey("deleteMaskingThresholdPointToolStripMenuItem");

                if (deletePointIndex > 0)
                {
                    contextMenuToneGraph.Items.RemoveAt(deletePointIndex);
                }
            }

            // ABR entry has no masking, so the placeholder or hosted masking control is removed
            // together with its separator.
            if (ManualEntry && MyManualEntryType != null && MyManualEntryType == ManualEntryType.Abr)
            {
                var deletePointIndex = this.contextMenuToneGraph.Items.IndexOfKey("maskingPlaceholderToolStripMenuItem");
                    if (deletePointIndex > 0)
                    {
                        this.contextMenuToneGraph.Items.RemoveAt(deletePointIndex);
                        deletePointIndex = this.contextMenuToneGraph.Items.IndexOfKey("toolStripSeparator4");
                        this.contextMenuToneGraph.Items.RemoveAt(deletePointIndex);
                    }

                    deletePointIndex = contextMenuToneGraph.Items.IndexOfKey("toolCMask");
                    if (deletePointIndex > 0)
                    {
                        contextMenuToneGraph.Items.RemoveAt(deletePointIndex);
                        deletePointIndex = contextMenuToneGraph.Items.IndexOfKey("toolStripSeparator4");
                        contextMenuToneGraph.Items.RemoveAt(deletePointIndex);
                    }

            }

            else
            {
                // Otherwise the masking control is hosted in place of the placeholder; if neither
                // placeholder nor separator exists, it goes in after separator 3 with separator 4
                // added after it.
                ToolStripControlHost tHost = new ToolStripControlHost(this.MskCntrl);
                tHost.Name = "toolCMask";
                var deletePointIndex = this.contextMenuToneGraph.Items.IndexOfKey("maskingPlaceholderToolStripMenuItem");
                if (deletePointIndex > 0)
                {
                    this.contextMenuToneGraph.Items.RemoveAt(deletePointIndex);
                    this.contextMenuToneGraph.Items.Insert(deletePointIndex, tHost);
                }
                else
                {
                    deletePointIndex = this.contextMenuToneGraph.Items.IndexOfKey("toolStripSeparator4");
                    if (deletePointIndex <= 0)
                    {
                        deletePointIndex = this.contextMenuToneGraph.Items.IndexOfKey("toolStripSeparator3");
                        this.contextMenuToneGraph.Items.Insert(deletePointIndex + 1, tHost);
                        this.contextMenuToneGraph.Items.Insert(deletePointIndex + 2, toolStripSeparator4);
                    }
                }

            }

            this.contextMenuToneGraph.Show(chosenGraph, pointOnCurrentScreen);

            // Focus goes to delete-point when a point exists, to the masking field in manual
            // masking or threshold mode, and to insert-no-response otherwise.
            if (canStoreToneData && weKnowThatNearbyPointsExist)
            {
                this.contextMenuToneGraph.Items[this.deletePointToolStripMenuItem.Name].Select();
            }
            else if ((((IMeasurementDevice)Audiometer).Connected && Audiometer.ManualEntry
                                            && MeasCondHelper.IsMaskingOn(ms))
                                            || menuMode == GraphContextMenuMode.StoreMaskingThreshold)
            {
                if (menuMode == GraphContextMenuMode.StoreMaskingThreshold)
                {
                    MskCntrl.Level = null;
                }

                MskCntrl.Masking = null;
                MskCntrl.EnableMasking();
                MskCntrl.SetFocusOnMasking();
            }
            else
            {
                this.contextMenuToneGraph.Items[this.insertNoResponseToolStripMenuItem.Name].Select();
            }
            CtrlCursor.Show(chosenGraph);

            // The graph cross is hidden while the menu is open.
            chosenGraph.CrossVisible = false;
            chosenGraph.PerformExplicitPaint();
        }

        /// <summary>
        /// Throws when the menu or the named item is missing, so a renamed item surfaces at once.
        /// </summary>
        private void EnableOrDisableContextMenuItem(string itemId, bool enable)
        {
            if (contextMenuToneGraph == null)
                throw new NullReferenceException("contextMenuGraph is null");

            if (contextMenuToneGraph.Items == null)
                throw new NullReferenceException("contextMenuGraph.Items is null");

            if (contextMenuToneGraph.Items[itemId] == null)
                throw new NullReferenceException("contextMenuGraph.Items[itemId] is null");

            contextMenuToneGraph.Items[itemId].Enabled = enable;
        }

        /// <summary>
        /// Requires masking-threshold use and BSA mode, and excludes ABR manual entry.
        /// </summary>
        private bool ShouldWeShowDmtContextMenuItem()
        {
            return UseMaskingThreshold && BsaMode
                   &&
                   (
                       ManualEntry
                           ? MyManualEntryType != ManualEntryType.Abr
                           : true
                   );
        }

        private bool DoWeShowDmtContextMenuItem()
        {

            if (contextMenuToneGraph == null)
                return false;

            return contextMenuToneGraph.Items.ContainsKey(deleteMaskingThresholdPointToolStripMenuItem.Name);
        }

        /// <summary>
        /// The found point is kept in the item's Tag; the item is enabled only when one exists and
        /// storing is allowed.
        /// </summary>
        private void EnableOrDisableDmtContextMenuItem(IMeasurementSettings currentMs, bool manualEntryAllowed, bool isSelectedItemRight)
        {
            TonePointRef tonePointRef = FindMaskingThresholdPoint(currentMs, isSelectedItemRight);
            deleteMaskingThresholdPointToolStripMenuItem.Tag = tonePointRef;
            EnableOrDisableContextMenuItem(deleteMaskingThresholdPointToolStripMenuItem.Name,
                                           manualEntryAllowed && tonePointRef != null);
        }

        /// <summary>
        /// Resets the channel-2 override on every call. In dual tone mode, outside threshold mode,
        /// Shift on the combined view or with no graph, or a click on the other ear's graph,
        /// selects the right channel and sets the override.
        /// </summary>
        private Channel GetStimulusChannel(EarStates graphClickedIn, GraphContextMenuMode menuMode, IMeasurementSettings ms)
        {
            var shifted = (GetAsyncKeyState(Keys.ShiftKey) & 0x8000) != 0;

            var channel = MeasCondHelper.GetStimulusChannel(ms.MeasCond);

            _storeChannel2Override = false;
            if (menuMode != GraphContextMenuMode.StoreMaskingThreshold && DualToneMode)
            {
                if (_combined || graphClickedIn == EarStates.None)
                {
                    if (shifted)
                    {
                        _storeChannel2Override = true;
                        channel = Channel.Right;
                    }
                }
                else if (graphClickedIn == MeasCondHelper.GetOtherSide(ms.MeasCond))
                {
                    _storeChannel2Override = true;
                    channel = Channel.Right;
                }
            }
            return channel;
        }

        /// <summary>
        /// If the clicked point matches a secondary entry's data, the first secondary entry after
        /// row 0 is selected instead of the default.
        /// </summary>
        private void SelectTheIndexAccordedToSelectedPoint(PointF graphPoint)
        {
            bool isSecSelected = false;
            //defining the list of strings which we have to search
            List<ToolStripComboBoxCurveElement> itemList = new List<ToolStripComboBoxCurveElement>();
            foreach (ToolStripComboBoxCurveElement item in this.toolStripComboBoxCurve.Items)
            {
                itemList.Add(item);
            }

            if (itemList != null)
            {
                //searching whether the selected curve is a main or an auxilliary one
                itemList.ForEach(delegate(ToolStripComboBoxCurveElement a)
                    {
                        TonePointRef tPointRef = (TonePointRef) a.Tag;
                        for (int j = 0; j < tPointRef.toneAudiogram.Curve.Count; j++)
                        {
                            if ((tPointRef.toneAudiogram.Curve[j].IntensitySecondary == -32767) &&
                                (tPointRef.toneAudiogram.Curve[j].Intensity2 == -32767) &&
                                (tPointRef.toneAudiogram.Curve[j].Intensity1 == (short)graphPoint.Y) &&
                                (tPointRef.toneAudiogram.Curve[j].Freq1 == (short)graphPoint.X) &&
                                (tPointRef.secondaryPoint))
                            {
                                isSecSelected = true;
                                break;
                            }
                            else if ((tPointRef.toneAudiogram.Curve[j].IntensitySecondary == (short)graphPoint.Y) &&
                                     (tPointRef.toneAudiogram.Curve[j].Freq1 == (short)graphPoint.X) &&
                                     (tPointRef.secondaryPoint))
                            {
                                isSecSelected = true;
                                break;
                            }
                        }
                    });
                //searching for an appropriate curve in ToolStripComboBoxElements searched foe the selected or auxilliary curve
                for (int i = 1; i < itemList.Count; i++)
                {
                    if ((((TonePointRef) itemList[i].Tag).secondaryPoint) && isSecSelected == true)
                    {
                        toolStripComboBoxCurve.SelectedIndex = i;
                        isSecSelected = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected point layer: for a secondary entry the copy's channel-1 intensity
        /// is emptied, otherwise its secondary intensity; the delete is sent with the curve's
        /// condition.
        /// </summary>
        private void deletePointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (!((IMeasurementDevice)Audiometer).Connected || !Audiometer.DeviceCapabilities.CanStoreToneData)
                {
                    return;
                }

                TonePointRef tPointRef = (TonePointRef)((ToolStripComboBoxCurveElement)this.toolStripComboBoxCurve.SelectedItem).Tag;

                IToneAudiogram toneAud = tPointRef.toneAudiogram;

                var tp = new TonePoint(toneAud.Curve[tPointRef.curveIndex]);
                tp.Status = TPointStatus.Normal;
                if (tPointRef.secondaryPoint)
                {
                    tp.Intensity1 = -32767;
                }
                else
                {
                    tp.IntensitySecondary = -32767;
                }

                var ms = new MeasurementSettings(new MeasCond(toneAud.MeasCond), tp, null, null, null,
                                                 null, false);

                Audiometer.DeleteData(ms);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }

        }

        /// <summary>
        /// Deletes the whole curve the selected point belongs to.
        /// </summary>
        private void deleteCurveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (!((IMeasurementDevice)Audiometer).Connected || !Audiometer.DeviceCapabilities.CanStoreToneData)
                {
                    return;
                }

                TonePointRef tPointRef = (TonePointRef) ((ToolStripComboBoxCurveElement)this.toolStripComboBoxCurve.SelectedItem).Tag;

                IToneAudiogram toneAud = tPointRef.toneAudiogram;

                var tp = new TonePoint(toneAud.Curve[tPointRef.curveIndex]);
                tp.Status = TPointStatus.Normal;
                var ms = new MeasurementSettings((MeasCond)toneAud.MeasCond,
                    tp, null, null, null, null, false);

                Audiometer.DeleteCurve(ms);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }
        }

        /// <summary>
        /// The insert items differ only in the status passed to StorePointFromMenu.
        /// </summary>
        private void insertNoRespons(object sender, EventArgs e)
        {
            try
            {
                StorePointFromMenu(TPointStatus.NoResponse);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }

        }
        private void insertResponsAtLimit(object sender, EventArgs e)
        {
            try
            {
                StorePointFromMenu(TPointStatus.ResponseAtLimit);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }

        }

        private void InsertCouldNotTest(object sender, EventArgs e)
        {
            try
            {
                StorePointFromMenu(TPointStatus.CouldNotTest);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }
        }

        private void InsertDidNotTest(object sender, EventArgs e)
        {
            try
            {
                StorePointFromMenu(TPointStatus.DidNotTest);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }
        }
        
        /// <summary>
        /// The delete goes out as a named UI command; the item's Tag holds the point found by
        /// FindMaskingThresholdPoint.
        /// </summary>
        private void deleteMaskingThresholdToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                OnCommandRequest(new CommandEventArgs("DeleteMaskingThresholdCommand"));
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }

        }

        /// <summary>
        /// After confirmation, swaps the ears of the selected curve only; swap-all below passes
        /// true instead.
        /// </summary>
        private void swapEarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (!((IMeasurementDevice)Audiometer).Connected || !Audiometer.DeviceCapabilities.CanStoreToneData)
                {
                    return;
                }

                if (DialogResult.Yes != ExceptionHandler.ShowWarningDialog(StringResource.SwapEarDataWarning, MessageBoxButtons.YesNo))
                    return;

                TonePointRef tPointRef = (TonePointRef)((ToolStripComboBoxCurveElement)this.toolStripComboBoxCurve.SelectedItem).Tag;
                IToneAudiogram toneAud = tPointRef.toneAudiogram;

                var ms = new MeasurementSettings((MeasCond)toneAud.MeasCond, (TonePoint)toneAud.Curve[tPointRef.curveIndex], null, null, null, null, false);

                Audiometer.SwapCurves(ms, false);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }
        }

        private void swapAllToneEarDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (!((IMeasurementDevice)Audiometer).Connected || !Audiometer.DeviceCapabilities.CanStoreToneData)
                {
                    return;
                }

                if (DialogResult.Yes != ExceptionHandler.ShowWarningDialog(StringResource.SwapAllEarDataWarning, MessageBoxButtons.YesNo))
                    return;

                TonePointRef tPointRef = (TonePointRef)((ToolStripComboBoxCurveElement)this.toolStripComboBoxCurve.SelectedItem).Tag;
                IToneAudiogram toneAud = tPointRef.toneAudiogram;

                var ms = new MeasurementSettings((MeasCond)toneAud.MeasCond, (TonePoint)toneAud.Curve[tPointRef.curveIndex], null, null, null, null, false);

                Audiometer.SwapCurves(ms, true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex, true);
            }
        }

        /// <summary>
        /// Takes a snapshot of the view state the masking table updater needs.
        /// </summary>
        internal MaskingTableUpdaterInfo GetMaskingTableUpdaterInfo()
        {
            var aidedCondition = this.TheAidedCondition;
            var thisBsaMode = this.BsaMode;
            var audiometerCanBeControlled = Audiometer.DeviceCapabilities.CanBeControlled;
            var showMaskingLevel = this.ShowMaskingLevel;
            var currentAudiograms = this.CurrentAudiograms;
            var currentSignalOutput = this.CurrentSignalOutput;
            var manualEntry = this.ManualEntry;
            var manualEntryType = this.MyManualEntryType;
            var maskingTableFrequencies = this.MaskingTableFrequencies;

            return new MaskingTableUpdaterInfo(aidedCondition, thisBsaMode, audiometerCanBeControlled, currentAudiograms, currentSignalOutput, this.ERAConversionSelection, 
                                                manualEntry, manualEntryType, maskingTableFrequencies, showMaskingLevel, this.UseMaskingThreshold);
        }

        /// <summary>
        /// Unregisters what Init registered, under the same conditions.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (TestModality != null && TestModality.AudiometerPanel != null)
            {
                removeSpinUpDownEventHandlers();

                TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownFreqency_IncreaseEvent, SpinUpDownId.FrequencySpinner, true);
                TestModality.AudiometerPanel.RemoveSpinUpDownEventListener(this.SpinUpDownFreqency_DecreaseEvent, SpinUpDownId.FrequencySpinner, false);

                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStore_MouseDown1, ButtonId.StoreLeftSide, ButtonMouseEventType.MouseDown);
                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStore_MouseUp, ButtonId.StoreLeftSide, ButtonMouseEventType.MouseUp);
                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStore_MouseDown2, ButtonId.StoreRightSide, ButtonMouseEventType.MouseDown);
                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStore_MouseUp, ButtonId.StoreRightSide, ButtonMouseEventType.MouseUp);


                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStimulate1_MouseDown, ButtonId.StimulusLeftSide, ButtonMouseEventType.MouseDown);
                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStimulate1_MouseUp, ButtonId.StimulusLeftSide, ButtonMouseEventType.MouseUp);
                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStimulate2_MouseDown, ButtonId.StimulusRightSide, ButtonMouseEventType.MouseDown);
                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStimulate2_MouseUp, ButtonId.StimulusRightSide, ButtonMouseEventType.MouseUp);

                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStimulate1_MouseHover, ButtonId.StimulusLeftSide, ButtonEventType.MouseHover);
                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStimulate1_MouseLeave, ButtonId.StimulusLeftSide, ButtonEventType.MouseLeave);

                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStimulate2_MouseHover, ButtonId.StimulusRightSide, ButtonEventType.MouseHover);
                TestModality.AudiometerPanel.RemoveButtonEventListener(this.ButtonStimulate2_MouseLeave, ButtonId.StimulusRightSide, ButtonEventType.MouseLeave);

                _generalMeasurementSettings.IdentifiedOptionChanged -= this.measurementSettings_OptionsChanged;

                if (BoxContainer != null)
                {
                    BoxContainer.NumberOfViewBoxChangedEvent -= boxContainer_NumberOfViewBoxChangedEvent;
                }
            }

            if (Audiometer != null)
            {
                Audiometer.ConnectedChanged -= this.audiometer_ConnectedChanged;
                Audiometer.MeasurementSettingsChanged -= audiometer_MeasurementSettingsChanged;
            }

            base.Dispose(disposing);
        }

        private static bool _symbolVisible;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ContextMenuStrip contextMenuToneGraph;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem deletePointToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteCurveToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem insertNoResponseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertResponseAtLimitToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem cancelToolStripMenuItem;
        private MyToolStripComboBox toolStripComboBoxCurve;

        private System.Windows.Forms.Timer timer;
        private ToolStripMenuItem deleteMaskingThresholdPointToolStripMenuItem;

        /// <summary>
        /// The item order here is the menu's starting layout; OpenGraphContextMenu later finds
        /// items by their Name keys, so names must stay as set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToneView));
            this.contextMenuToneGraph = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripComboBoxCurve = new MyToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.deletePointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteMaskingThresholdPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteCurveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.insertNoResponseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertResponseAtLimitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertDidNotTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertCouldNotTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.maskingPlaceholderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.swapEarDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.swapAllToneEarDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.cancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuToneGraph.SuspendLayout();
            this.SuspendLayout();

            this.contextMenuToneGraph.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBoxCurve,
            this.toolStripSeparator1,
            this.deletePointToolStripMenuItem,
            this.deleteMaskingThresholdPointToolStripMenuItem,
            this.deleteCurveToolStripMenuItem,
            this.toolStripSeparator2,
            this.insertNoResponseToolStripMenuItem,
            this.insertResponseAtLimitToolStripMenuItem,
            this.insertDidNotTestToolStripMenuItem,
            this.insertCouldNotTestToolStripMenuItem,
            this.toolStripSeparator3,
            this.maskingPlaceholderToolStripMenuItem,
            this.toolStripSeparator5,
            this.swapEarDataToolStripMenuItem,
            this.swapAllToneEarDataToolStripMenuItem,
            this.toolStripSeparator4,
            this.cancelToolStripMenuItem});
            this.contextMenuToneGraph.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuToneGraph, "contextMenuToneGraph");

            this.toolStripComboBoxCurve.Name = "toolStripComboBoxCurve";
            resources.ApplyResources(this.toolStripComboBoxCurve, "toolStripComboBoxCurve");
            this.toolStripComboBoxCurve.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxCurve_SelectedIndexChanged);

            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");

            this.deletePointToolStripMenuItem.Name = "deletePointToolStripMenuItem";
            resources.ApplyResources(this.deletePointToolStripMenuItem, "deletePointToolStripMenuItem");
            this.deletePointToolStripMenuItem.Click += new System.EventHandler(this.deletePointToolStripMenuItem_Click);

            this.deleteMaskingThresholdPointToolStripMenuItem.Name = "deleteMaskingThresholdPointToolStripMenuItem";
            resources.ApplyResources(this.deleteMaskingThresholdPointToolStripMenuItem, "deleteMaskingThresholdPointToolStripMenuItem");
            this.deleteMaskingThresholdPointToolStripMenuItem.Click += new System.EventHandler(this.deleteMaskingThresholdToolStripMenuItem_Click);

            this.deleteCurveToolStripMenuItem.Name = "deleteCurveToolStripMenuItem";
            resources.ApplyResources(this.deleteCurveToolStripMenuItem, "deleteCurveToolStripMenuItem");
            this.deleteCurveToolStripMenuItem.Click += new System.EventHandler(this.deleteCurveToolStripMenuItem_Click);

            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");

            this.insertNoResponseToolStripMenuItem.Name = "insertNoResponseToolStripMenuItem";
            resources.ApplyResources(this.insertNoResponseToolStripMenuItem, "insertNoResponseToolStripMenuItem");
            this.insertNoResponseToolStripMenuItem.Click += new System.EventHandler(this.insertNoRespons);

            this.insertResponseAtLimitToolStripMenuItem.Name = "insertResponseAtLimitToolStripMenuItem";
            resources.ApplyResources(this.insertResponseAtLimitToolStripMenuItem, "insertResponseAtLimitToolStripMenuItem");
            this.insertResponseAtLimitToolStripMenuItem.Click += new System.EventHandler(this.insertResponsAtLimit);

            this.insertDidNotTestToolStripMenuItem.Name = "insertDidNotTestToolStripMenuItem";
            resources.ApplyResources(this.insertDidNotTestToolStripMenuItem, "insertDidNotTestToolStripMenuItem");
            this.insertDidNotTestToolStripMenuItem.Click += new System.EventHandler(this.InsertDidNotTest);

            this.insertCouldNotTestToolStripMenuItem.Name = "insertCouldNotTestToolStripMenuItem";
            resources.ApplyResources(this.insertCouldNotTestToolStripMenuItem, "insertCouldNotTestToolStripMenuItem");
            this.insertCouldNotTestToolStripMenuItem.Click += new System.EventHandler(this.InsertCouldNotTest);

            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");

            this.maskingPlaceholderToolStripMenuItem.Name = "maskingPlaceholderToolStripMenuItem";
            resources.ApplyResources(this.maskingPlaceholderToolStripMenuItem, "maskingPlaceholderToolStripMenuItem");

            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");

            this.swapEarDataToolStripMenuItem.Name = "swapEarDataToolStripMenuItem";
            resources.ApplyResources(this.swapEarDataToolStripMenuItem, "swapEarDataToolStripMenuItem");
            this.swapEarDataToolStripMenuItem.Click += new System.EventHandler(this.swapEarToolStripMenuItem_Click);

            this.swapAllToneEarDataToolStripMenuItem.Name = "swapAllToneEarDataToolStripMenuItem";
            resources.ApplyResources(this.swapAllToneEarDataToolStripMenuItem, "swapAllToneEarDataToolStripMenuItem");
            this.swapAllToneEarDataToolStripMenuItem.Click += new System.EventHandler(this.swapAllToneEarDataToolStripMenuItem_Click);

            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");

            this.cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
            resources.ApplyResources(this.cancelToolStripMenuItem, "cancelToolStripMenuItem");

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "ToneView";
            this.contextMenuToneGraph.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Reads the live key state, used to check Shift during mouse handling.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(Keys vKey);

        private ToolStripMenuItem maskingPlaceholderToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem swapEarDataToolStripMenuItem;
        private ToolStripMenuItem swapAllToneEarDataToolStripMenuItem;
        private ToolStripMenuItem insertDidNotTestToolStripMenuItem;
        private ToolStripMenuItem insertCouldNotTestToolStripMenuItem;

        /// <summary>
        /// Combo box entry: ToString supplies the shown legend text, and Tag carries the
        /// TonePointRef the menu actions read.
        /// </summary>
        private class ToolStripComboBoxCurveElement
        {
            public readonly string text;
            public readonly object Tag;

            public ToolStripComboBoxCurveElement(string text, object Tag)
            {
                this.text = text;
                this.Tag = Tag;
            }

            public override string ToString()
            {
                return text;
            }
        }
    }
}
