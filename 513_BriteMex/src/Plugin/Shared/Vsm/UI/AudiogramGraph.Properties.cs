/*
 * Defines the data passed with a click on the audiogram, and most of the public settings of the
 * graph control. Most setters store a value in a backing field and then pass it on to the inner
 * baseGraph1 or to its label shapes. Several setters act right away only once the control is
 * initialized, or when recorded curves are enabled; otherwise they just keep the value. Event
 * delegates run inside SafeEventCall wrappers. These trace the start and end of each call, show an
 * exception dialog instead of letting the exception reach the caller, and put back the cursor. An
 * NUnit fixture at the end runs a graph on a live form through changes of ear, size, margin and
 * curve type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;
using Category = System.ComponentModel.CategoryAttribute;
using Description = System.ComponentModel.DescriptionAttribute;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.BaseGraph;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.UI
{
    /// <summary>
    /// Handlers of this delegate receive the AudiogramGraph as sender when SafeEventCall invokes
    /// them.
    /// </summary>
    public delegate void AudiogramClickEventHandler(object sender, AudiogramClickEventArgs e);
    /// <summary>
    /// Carries the details of one click as plain public fields, which handlers read directly
    /// instead of through properties.
    /// </summary>
    public class AudiogramClickEventArgs : EventArgs
    {
        /// <summary>
        /// In the shown code only the constructor assigns these five fields, but since they are
        /// public a handler can still change them.
        /// </summary>
        public EarStates ear;
        public AudiogramCurveType curveType;
        public int frequency;
        public int level;
        public AudiogramCurveOperation operation;

        /// <summary>
        /// Copies each argument into the field of the same name without any checks, so any
        /// frequency or level the caller passes reaches the handlers unchanged.
        /// </summary>
        public AudiogramClickEventArgs(EarStates ear, AudiogramCurveType curveType, int frequency, int level, AudiogramCurveOperation operation)
        {
            this.ear = ear;
            this.curveType = curveType;
            this.frequency = frequency;
            this.level = level;
            this.operation = operation;
        }
    }

    /// <summary>
    /// This control implements the actual graph for an audiogram.
    /// </summary>
    public partial class AudiogramGraph : MeasureFormControl, IPrintable
    {
        #region events

        /// <summary>
        /// Safe event call wrapper, call from event to get assert popup at exception
        /// for debugging.
        /// </summary>
        /// <param name="eh">The delegate to be called.</param>
        /// <param name="args">Arguments for delegate to consume.</param>
        public void SafeEventCall(AudiogramClickEventHandler eh, AudiogramClickEventArgs args)
        {
            // Saves the current cursor so the finally block can restore it whether the handler
            // returns normally or throws.
            Cursor oldCursor = this.Cursor;
            // AppStarting shows the busy-but-usable pointer for as long as the handler runs.
            this.Cursor = Cursors.AppStarting;
            try
            {
                // A null delegate means nobody subscribed: nothing is traced or called, but the
                // cursor is still switched and then restored.
                if (eh != null)
                {
                    // Method.Name gives the target method of the delegate; for a multicast
                    // delegate this is the method of the last subscriber added.
                    OdsTrace.Instance.WriteVerbose("Event " + eh.Method.Name + " BEGIN");
                    // The using block disposes the object returned by GetIndent when the handler
                    // returns or throws, which closes whatever trace scope it opened.
                    using (OdsTrace.Instance.GetIndent())
                    {
                        // Calls every subscriber with this control as sender; if one subscriber
                        // throws, the ones after it in a multicast delegate are not called.
                        eh(this, args);
                    }
                    // Reached only when every subscriber returned without an exception.
                    OdsTrace.Instance.WriteVerbose("Event " + eh.Method.Name + " END (SUCCESS)");
                }
            }
            catch (Exception ex)
            {
                // Only the branch where eh is not null can throw, so eh is not null here. The
                // failure is logged and then shown to the user and is not rethrown, so the code
                // that called SafeEventCall never sees the exception.
                OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
                ExceptionHandler.ShowExceptionDialog(ex, this);
            }
            finally
            {
                // Runs on every path, so the AppStarting cursor never stays on after a handler
                // fails.
                this.Cursor = oldCursor;
            }
        }
        #endregion

        #region private fields

        /// <summary>
        /// These fields are static, so every AudiogramGraph instance shares one value; assigning
        /// one at run time changes it for all graphs.
        /// </summary>
        private static int dBStartLevel = -100;
        private static int dBViewRange = 1300;
        /// <summary>
        /// Ear colours: blue for left, red for right and gray for an inactive ear, shared by all
        /// instances.
        /// </summary>
        private static Color colorLeft = Color.Blue;
        private static Color colorRight = Color.Red;
        private static Color colorInactive = Color.Gray;

        #endregion private fields

        #region public properties

        #region Properties for AudiogramImage - needed for design-time

        /// <summary>Get or set the GraphAreaVisible property (the Graph area will become invisible).</summary>
        [Category("Layout"), Description("Get or set the GraphAreaVisible property (the Graph area will become invisible).")]
        public bool GraphAreaVisible
        {
            // Only a real change touches baseGraph1, and hiding it hides just the inner graph, not
            // the whole control.
            get { return graphAreaVisible; }
            set
            {
                // Most setters in this file write the new value to the trace only when debugOn is
                // set, so the tracing never changes what the setter does.
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] graphAreaVisible set(): " + value.ToString());
                if (graphAreaVisible != value)
                {
                    graphAreaVisible = value;
                    baseGraph1.Visible = graphAreaVisible;
                }
            }
        }

        /// <summary>Get or set the showCross property (the graph cursor).</summary>
        [Category("Layout"), Description("Get or set the showCross property (the graph cursor).")]
        public bool ShowCross
        {
            get { return showCross; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] ShowCross set(): " + value.ToString());
                // The value is only stored; there is no change check and no redraw here.
                showCross = value;
            }
        }

        /// <summary>Get or set the Highlight 1KHz tickMark property.</summary>
        [Category("Layout"), Description("Get or set the Highlight 1KHz tickMark property.")]
        public bool Highlight1KTickmark
        {
            get { return highlight1KTickmark; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] Highlight1KTickmark set(): " + value.ToString());
                if (highlight1KTickmark != value)
                {
                    highlight1KTickmark = value;
                    // The X tick marks of baseGraph1 are rebuilt from their current collection,
                    // and only when the flag actually changes.
                    ResetXTickMarks(baseGraph1.XAxis.TickMarks, 0);
                }
            }
        }

        /// <summary>Get or set the Graph type (HL or SPL).</summary>
        [Category("Layout"), Description("Get or set the Graph type (HL or SPL).")]
        public GraphType GraphType
        {
            get { return graphType; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] GraphType set(): " + value.ToString());
                if (graphType != value)
                {
                    graphType = value;
                    // Until initialized is set, the new type is only stored and ChangeGraphType is
                    // not called.
                    if (initialized)
                        ChangeGraphType(graphType);
                }
            }
        }

        /// <summary>Get or set the graph zoomability.</summary>
        [Category("Layout"), Description("Get or set the graph zoomability.")]
        public bool Zoomable
        {
            // There is no backing field here: zoomability lives in baseGraph1, and the setter
            // passes it on only when it differs.
            get { return baseGraph1.Zoomable; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] Zoomable set(): " + value.ToString());
                if (baseGraph1.Zoomable != value)
                    baseGraph1.Zoomable = value;
            }
        }

        /// <summary>Get or set the graph zoomability.</summary>
        [Category("Layout"), Description("Get or set the graph zoomability.")]
        public float ZoomFactor
        {
            // An exact float comparison is used, so any change, however small, is passed on to
            // baseGraph1.Zoomfactor.
            get { return baseGraph1.Zoomfactor; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] ZoomFactor set(): " + value.ToString());
                if (baseGraph1.Zoomfactor != value)
                    baseGraph1.Zoomfactor = value;
            }
        }
        #endregion Properties for AudiogramImage - needed for design-time

        /// <summary>Set border width to indicate selected.</summary>
        [Category("Misc"), Description("Set border width to indicate selected.")]
        public bool Selected
        {
            // This property can only be set. Unlike most setters it has no change check, so after
            // initialization every assignment calls SetGraphSelected with the current selectedEar.
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] Selected set(): " + value.ToString());
                selected = value;

                if (initialized == true)
                    SetGraphSelected(selected, selectedEar);
            }
        }


        /// <summary>Set the selected ear.</summary>
        [Category("Misc"), Description("Set the selected ear.")]
        public EarStates SelectedEar
        {
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] SelectedEar set(): " + value.ToString());
                // The shape order is updated for the new ear only on a real change and after
                // initialization. Before that the ear is only stored, and Selected will pass it
                // along later.
                if (selectedEar != value)
                {
                    selectedEar = value;
                    if (initialized == true)
                        UpdateShapesOrder(selectedEar);
                }
            }
        }

        /// <summary>Get the selected frequency.</summary>
        [Category("Misc"), Description("Get the selected frequency.")]
        public int SelectedFrequency { get { return selectedFrequencyTick; } }

        /// <summary>Get the selected level.</summary>
        [Category("Misc"), Description("Get the selected level.")]
        public int SelectedLevel { get { return selectedLevelTick; } }

        /// <summary>Set the selected curve type (HTL, UCL or Predicted UCL).</summary>
        [Category("Misc"), Description("Set the selected curve type (HTL, UCL or Predicted UCL).")]
        public AudiogramCurveType SelectedCurveType
        {
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] SelectedCurveType set(): " + value.ToString());

                // Stored with no change check and no redraw.
                selectedCurveType = value;
            }
        }


        /// <summary>Get the BaseGraph margins. This is the margin between the edge of the AudiogramGraph and the table area.</summary>
        [Category("Layout"), Description("Get the BaseGraph margins. This is the margin between the edge of the AudiogramGraph and the table area.")]
        public Padding Margins { get { return baseGraph1.Margin; } }

        /// <summary>Set the selected test modality.</summary>
        [Category("Misc"), Description("Set the selected test modality.")]
        public bool ShowPopup
        {
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] ShowPopup set(): " + value.ToString());
                // The value is only stored; the unit test runs its whole scenario once with true
                // and once with false.
                showPopup = value;
            }
        }

        /// <summary>Get or set the enabled ear. The graph only shows curves for the enabled ear.</summary>
        [Category("Misc"), Description("Get or set the enabled ear. The graph only shows curves for the enabled ear.")]
        public EarStates EnabledEar
        {
            get { return enabledEar; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] EnabledEar set(): " + value.ToString());
                // On a real change the headline font colour and the side label are refreshed for
                // the new ear. There is no initialized check here, so these helpers run whenever
                // the value changes.
                if (enabledEar != value)
                {
                    enabledEar = value;
                    SetHeadlineFontColor(enabledEar);
                    InializeSideLabel(enabledEar);
                }
            }
        }

        /// <summary>Get or set the minimum graph width in pixels.</summary>
        [Category("Layout"), Description("Get or set the minimum graph width in pixels.")]
        public int MinimumGraphWidth
        {
            // Stored in pixels with no range check; the test assigns 1, 100 and 1000.
            get { return minimumGraphWidth; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] MinimumGraphWidth set(): " + value.ToString());
                minimumGraphWidth = value;
            }
        }

        /// <summary>Get or set the minimum graph height.</summary>
        [Category("Layout"), Description("Get or set the minimum graph height.")]
        public int MinimumGraphHeight
        {
            // There is no separate height field. The getter converts the stored minimum width with
            // ToBaseGraphHeight, and the setter converts the given height into a width with
            // ToBaseGraphWidth. So whichever of MinimumGraphWidth and MinimumGraphHeight was
            // assigned last decides both.
            get { return ToBaseGraphHeight(minimumGraphWidth); }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] MinimumGraphHeight set(): " + value.ToString());
                minimumGraphWidth = ToBaseGraphWidth(value);
            }
        }

        /// <summary>Get or set the Enabled property. When enabled, the audiogram can be changed.</summary>
        [Category("Behavior"), Description("Get or set the Enabled property. When enabled, the audiogram can be changed.")]
        public bool AudiogramEditable
        {
            // The value is only stored; nothing in this file reads it.
            get { return audiogramEditable; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] AudiogramEditable set(): " + value.ToString());
                audiogramEditable = value;
            }
        }

        /// <summary>Set the Live Curve type property (Bars, Pins).</summary>
        [Category("Behavior"), Description("Set the Live Curve type property (Bars, Pins).")]
        public FftPresentationMode LiveCurveType
        {
            // These two settings can only be set, and are stored with no redraw.
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] LiveCurveType set(): " + value.ToString());
                liveCurveType = value;
            }
        }

        /// <summary>Set the Live Curve resolution property (3 or 24 pins per octave).</summary>
        [Category("Behavior"), Description("Set the Live Curve resolution property (3 or 24 pins per octave).")]
        public FftResolution LiveCurveResolution
        {
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] LiveCurveResolution set(): " + value.ToString());
                liveCurveResolution = value;
            }
        }

        /// <summary>Get or set the predicted UCL overlay option.</summary>
        [Category("Overlays"), Description("Get or set the predicted UCL overlay option.")]
        public bool DrawPredictedUclCurves
        {
            // The overlay switches below are plain stores, with no tracing and no redraw.
            get { return drawPredictedUclCurves; }
            set { drawPredictedUclCurves = value; }
        }

        /// <summary>Set the Normal Audiogram overlay option.</summary>
        [Category("Overlays"), Description("Set the Normal Audiogram overlay option.")]
        public bool NormalAudiogramOverlay
        {
            set { normalAudiogramOverlay = value; }
        }

        /// <summary>Set the Unusable Area overlay option.</summary>
        [Category("Overlays"), Description("Set the Unusable Area overlay option.")]
        public bool UnusableAreaOverlay
        {
            // Note that the value goes into unheardAreaOverlay, whose name differs from the
            // property's.
            set { unheardAreaOverlay = value; }
        }

        /// <summary>Set the Speech Banana overlay option.</summary>
        [Category("Overlays"), Description("Set the Speech Banana overlay option.")]
        public bool SpeechBananaOverlay
        {
            set { speechBananaOverlay = value; }
        }

        /// <summary>Set the Speech Letters overlay option.</summary>
        [Category("Overlays"), Description("Set the Speech Letters overlay option.")]
        public bool SpeechLettersOverlay
        {
            set { speechLettersOverlay = value; }
        }

        /// <summary>Get the Left position of the graph itself.</summary>
        [Category("Misc"), Description("Get the Left position of the graph itself.")]
        public int GraphLeft
        {
            // Converts the X axis minimum into a screen coordinate, which is the pixel where the
            // plotted area begins.
            get { return baseGraph1.XAxis.ToScreen(baseGraph1.XAxis.Minimum); }
        }

        /// <summary>Get the Width of the graph itself.</summary>
        [Category("Misc"), Description("Get the Width of the graph itself.")]
        public int GraphWidth
        {
            // The difference between the screen positions of the axis maximum and minimum; for
            // example, a minimum at 40 px and a maximum at 340 px gives 300.
            get { return baseGraph1.XAxis.ToScreen(baseGraph1.XAxis.Maximum) - baseGraph1.XAxis.ToScreen(baseGraph1.XAxis.Minimum); }
        }

        /// <summary>Get or set the Y Axis unit.</summary>
        [Category("Layout"), Description("Get or set the Y Axis unit.")]
        public string YAxisUnit
        {
            get { return baseGraph1.YAxis.Unit; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] YAxisUnit set(): " + value.ToString());
                // There is no backing field; the unit text is kept on baseGraph1.YAxis.
                baseGraph1.YAxis.Unit = value;
            }
        }

        /// <summary>Get or set selected recorded curve.</summary>
        [Category("Misc"), Description("Get or set selected recorded curve.")]
        public int RecordedCurveSelected
        {
            get { return recordedCurveSelected; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] RecordedCurveSelected set(): " + value.ToString());
                // The index is stored even while recorded curves are disabled, so that
                // MeasurementType can select it again later.
                recordedCurveSelected = value;
                if (recordedCurvesEnabled)
                    SelectRecordedCurve(recordedCurveSelected);
            }
        }

        /// <summary>Get or set the Hide Recorded Peak curve option.</summary>
        [Category("Misc"), Description("Get or set the Hide Recorded Peak curve option.")]
        public bool HideRecordedCurves
        {
            get { return hideRecordedCurves; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] HideRecordedCurves set(): " + value.ToString());
                // Curves are added or removed only on a real change, and only when recorded curves
                // are enabled.
                if (hideRecordedCurves != value)
                {
                    hideRecordedCurves = value;
                    if (recordedCurvesEnabled) AddRemoveRecordedCurves();
                }
            }
        }

        /// <summary>Get or set the Show Recorded Peak curve option.</summary>
        [Category("Misc"), Description("Get or set the Show Recorded Peak curve option.")]
        public bool ShowRecordedPeakCurves
        {
            get { return showRecordedPeakCurves; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] ShowRecordedPeakCurves set(): " + value.ToString());
                // Unlike HideRecordedCurves there is no change check, so every assignment rebuilds
                // the recorded curves while they are enabled.
                showRecordedPeakCurves = value;
                if (recordedCurvesEnabled) AddRemoveRecordedCurves();
            }
        }

        /// <summary>Get or set the Show Recorded Average curve option.</summary>
        [Category("Misc"), Description("Get or set the Show Recorded Average curve option.")]
        public bool ShowRecordedAverageCurves
        {
            get { return showRecordedAverageCurves; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] ShowRecordedAverageCurves set(): " + value.ToString());
                // Same behaviour as ShowRecordedPeakCurves, for the average curves.
                showRecordedAverageCurves = value;
                if (recordedCurvesEnabled) AddRemoveRecordedCurves();
            }
        }

        /// <summary>Get or set the FillBarCurves option (True means bar curves are filled with a color).</summary>
        [Category("Misc"), Description("Get or set the FillBarCurves option (True means bar curves are filled with a color).")]
        public bool FillBarCurves
        {
            get { return fillBarCurves; }
            set 
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] FillBarCurves set(): " + value.ToString());
                // The value is only stored; any effect on drawing depends on code that reads
                // fillBarCurves.
                fillBarCurves = value; 
            }
        }

        /// <summary>Get or set the Background color of the graph area.</summary>
        [Category("Layout"),Description("Get or set the Background color of the graph area.")]
        public Color GraphBackgroundColor
        {
            get{ return graphBackgroundColor; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] GraphBackgroundColor set(): " + value.ToString());
                graphBackgroundColor = value;
                // Applied to baseGraph1 at once on every assignment, even when the colour is
                // unchanged.
                SetBackgroundColor(baseGraph1, graphBackgroundColor);
            }
        }

        /// <summary>Get or set the ForeColor of the Demo Period Label Label.</summary>
        [Category("Layout"), Description("Get or set the ForeColor of the Demo Period Label Label.")]
        public Color DemoPeriodLabelColor
        {
            get { return demoPeriodLabelColor; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] DemoPeriodLabelColor set(): " + value.ToString());
                // The field keeps whatever ValidateLicenseColor returns, so the getter returns
                // that result, which need not be the colour assigned.
                demoPeriodLabelColor = ValidateLicenseColor(value);
                // If the label does not exist yet, the colour is only stored here.
                if (demoPeriodLabel != null)
                    demoPeriodLabel.ForeColor = demoPeriodLabelColor;
            }
        }

        /// <summary>Get or set the ForeColor of the Demo Period Label Label.</summary>
        [Category("Layout"), Description("Get or set the ForeColor of the Demo Period Label Label.")]
        public Color DemoLabelColor
        {
            get { return demoLabelColor; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] DemoLabelColor set(): " + value.ToString());
                // Same as DemoPeriodLabelColor, but for demoLabel.
                demoLabelColor = ValidateLicenseColor(value);
                if (demoLabel != null)
                    demoLabel.ForeColor = demoLabelColor;
            }
        }

        /// <summary>Get or set the ShowDemoLabel option (this is used for licensing).</summary>
        [Category("Misc"), Description("Get or set the ShowDemoLabel option (this is used for licensing).")]
        public bool ShowDemoLabel
        {
            get { return showDemoLabel; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] ShowDemoLabel set(): " + value.ToString());
                showDemoLabel = value;
                // Turning the option off removes both demo labels from baseGraph1's shapes when
                // they are present; turning it on adds nothing here.
                if (!showDemoLabel)
                {
                    if (baseGraph1.Shapes.Contains(demoLabel))
                        baseGraph1.Shapes.Remove(demoLabel);
                    if (baseGraph1.Shapes.Contains(demoPeriodLabel))
                        baseGraph1.Shapes.Remove(demoPeriodLabel);
                }
            }
        }
        /// <summary>Get or set the remaining trial period (this is used for licensing).</summary>
        [Category("Misc"), Description("Get or set the remaining trial period (this is used for licensing).")]
        public int RemainingTrialPeriod
        {
            get { return remainingTrialPeriod; }
            set
            {
                if (debugOn)
                    OdsTrace.Instance.WriteInfo("[AudiogramGraph] RemainingTrialPeriod set(): " + value.ToString());
                remainingTrialPeriod = value;
                // When the label exists, its text is the number followed by a space and the
                // localized string for strDaysLeft; for example, 14 gives "14 " followed by that
                // string. While the label is null, only the number is stored.
                if (demoPeriodLabel != null)
                {
                    demoPeriodLabel.Text =
                        remainingTrialPeriod.ToString() + " " + OdsResourceManager.Instance.GetString("strDaysLeft");
                }
            }
        }

        /// <summary>Get or set the cursor snap feature (true = cursor follows grid).</summary>
        [Category("Layout"), Description("Get or set the cursor snap feature (true = cursor follows grid).")]
        public bool SnapCursorToGrid
        {
            get { return snapCursorToGrid; }
            // A plain store, read wherever the cursor position is computed.
            set { snapCursorToGrid = value; }
        }
     
        /// <summary>Get or set the recordedCurvesEnabled property (true = Graph can show recorded curves).</summary>
        [Category("Layout"), Description("Get or set the recordedCurvesEnabled property (true = Graph can show recorded curves).")]
        public bool RecordedCurvesEnabled
        {
            get { return recordedCurvesEnabled; }
            set
            {
                // There is no change check and no initialized check: every assignment reorders the
                // shapes, and it uses enabledEar rather than selectedEar.
                recordedCurvesEnabled = value;
                UpdateShapesOrder(enabledEar);                
            }
        }

        /// <summary>Get or set the recordedCurvesEnabled property (true = Graph can show recorded curves).</summary>
        [Category("Layout"), Description("Get or set the recordedCurvesEnabled property (true = Graph can show recorded curves).")]
        public bool OverlaysEnabled
        {
            get { return overlaysEnabled; }
            // A plain store with no side effects here.
            set { overlaysEnabled = value; }
        }

        /// <summary>Get or set the liveCurvesEnabled property (true = Graph can show live curves).</summary>
        [Category("Layout"), Description("Get or set the liveCurvesEnabled property (true = Graph can show live curves).")]
        public bool LiveCurvesEnabled
        {
            // A plain store with no side effects here.
            get { return liveCurvesEnabled; }
            set { liveCurvesEnabled = value; }
        }

        /// <summary>Get or set the Measurement Type property (Recorded Peak curves or Average curves are shown).</summary>
        [Category("Misc"), Description("Get or set the Measurement Type property (Recorded Peak curves or Average curves are shown).")]
        public MeasurementSubType MeasurementType
        {
            get { return measurementType; }
            set 
             {
                measurementType = value;
                // The average label is wanted only for MeasurementSubType.Average. For any other
                // type it is removed if present; otherwise it is added through AddAverageLabel.
                showAverageLabel = (measurementType == MeasurementSubType.Average);

                if (!showAverageLabel)
                {
                    if (baseGraph1.Shapes.Contains(averageLabel))
                        baseGraph1.Shapes.Remove(averageLabel);
                }
                else
                    AddAverageLabel(baseGraph1);

                // Unlike the recorded-curve properties, these two calls do not check
                // recordedCurvesEnabled. The curves are rebuilt first, and then the stored index
                // is selected again.
                AddRemoveRecordedCurves();
                SelectRecordedCurve(recordedCurveSelected);
            }
        }

        /// <summary>Get or set the date label (used to display the date of the data shown in the graph).</summary>
        [Category("Misc"), Description("Get or set the date label (used to display the date of the data shown in the graph).")]
        public string DateLabelText 
        {
            get { return dateLabelText; }
            set 
            {
                dateLabelText = value;

                // The first assignment creates the label through AddDateLabel; later assignments
                // only change its text. In both cases the label position is recalculated
                // afterwards.
                if (dateLabel == null)
                    AddDateLabel(baseGraph1);
                else
                    dateLabel.Text = dateLabelText;
                SetDateLabelPosition();
            }
        }
 
        #endregion public properties

        #region public methods

        private void AudiogramGraph_VisibleChanged(object sender, System.EventArgs e)
        {
            // Keeps the inner graph's visibility in step with the control, so showing the control
            // also shows baseGraph1 whatever GraphAreaVisible last set.
            baseGraph1.Visible = this.Visible;
        }

        /// <summary>Draw the graph.</summary>
        /// <param name="pe">Paint event args.</param>
        public void Draw(PaintEventArgs pe)
        {
            // Hands the caller's paint arguments straight to baseGraph1, for example when printing
            // through IPrintable.
            baseGraph1.Draw(pe);
        }

        #endregion public methods

        #region private methods

        private void repaintTimer_Tick(object sender, EventArgs e)
        {
            // Disabling the timer first makes it fire only once: the graph is resized once to the
            // current Width, and no further ticks come until the timer is enabled again.
            repaintTimer.Enabled = false;
            ResizeBaseGraph(Width);
        }

        /// <summary>Safe event call wrapper for paint event handlers.</summary>
        /// <param name="eh">The delegate to be called.</param>
        /// <param name="pe">Paint event args.</param>
        void SafeEventCall(AudiogramGraphPaintEventHandler eh, PaintEventArgs pe)
        {
            // Same pattern as the click wrapper above, but it traces at info level rather than
            // verbose, and it is used for paint handlers.
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.AppStarting;
            try
            {
                if (eh != null)
                {
                    OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " BEGIN");
                    using (OdsTrace.Instance.GetIndent())
                    {
                        eh(this, pe);
                    }
                    OdsTrace.Instance.WriteInfo("Event " + eh.Method.Name + " END (SUCCESS)");
                }
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("Event " + eh.Method.Name + " END (FAIL)");
                ExceptionHandler.ShowExceptionDialog(ex, this);
            }
            finally
            {
                this.Cursor = oldCursor;
            }
        }
        #endregion private methods
    }
    /// <summary>Delegate used in the AudiogramGraph control.</summary>
    public delegate void AudiogramGraphPaintEventHandler(object sender, PaintEventArgs pe);

    #region Unit tests

    /// <summary>
    /// Each test gets a new Form that Setup shows and Teardown disposes, and disposing the form
    /// also disposes the graphs placed on it.
    /// </summary>
    [TestFixture]
    public class UnitTest
    {
        Form frm;

        [SetUp]
        public void Setup()
        {
            frm = new Form();
            frm.Show();
        }

        [TearDown]
        public void Teardown() { frm.Dispose(); }

        [Test]
        public void AudiogramGraphTest()
        {
            // Runs the whole scenario twice, once for each ShowPopup value.
            AudGraf(true);
            AudGraf(false);
        }

        public void AudGraf(bool showPopup)
        {
            // Parenting the graph to the shown form gives it a window handle, so each frm.Refresh
            // actually repaints it.
            var gr = new AudiogramGraph();
            gr.Parent = frm;
            gr.ShowPopup = showPopup;
            frm.Refresh();

            gr.Width = 300;
            gr.Height = 1000;
            frm.Refresh();

            // Each ear state in turn (named _1, _2, _3 and B in another version of EarStates).
            gr.EnabledEar = EarStates.Left;
            // Each refresh after a change of ear lets the new headline colour and side label be
            // painted.
            frm.Refresh();
            gr.EnabledEar = EarStates.Right;
            frm.Refresh();
            gr.EnabledEar = EarStates.Left_and_Right;
            frm.Refresh();
            gr.EnabledEar = EarStates.Both;
            frm.Refresh();

            gr.Margin = new Padding(0, 0, 0, 0);
            frm.Refresh();

            gr.Margin = new Padding(50, 50, 50, 50);
            frm.Refresh();

            // Very small and very large minimum sizes, combined with a zero-sized control, drive
            // the resize code through its edge cases. The test passes as long as no exception
            // escapes.
            gr.MinimumGraphHeight = 1;
            frm.Refresh();
            gr.MinimumGraphWidth = 1;
            frm.Refresh();

            gr.Width = 0;
            gr.Height = 0;
            frm.Refresh();

            gr.MinimumGraphHeight = 1000;
            frm.Refresh();
            gr.MinimumGraphWidth = 1000;
            frm.Refresh();

            gr.Width = 0;
            gr.Height = 0;
            frm.Refresh();

            gr.MinimumGraphHeight = 100;
            frm.Refresh();
            gr.MinimumGraphWidth = 100;
            frm.Refresh();

            gr.Width = 400;
            // The height follows the graph's aspect ratio; for example, a ratio of 0.75 with width
            // 400 gives 300, and the int cast drops any fraction.
            gr.Height = (int)(gr.Width * gr.GraphAspectRatio());
            gr.Margin = new Padding(0, 0, 0, 0);
            frm.Refresh();
            frm.Refresh();

            gr.SelectedCurveType = AudiogramCurveType.HTL;
            frm.Refresh();

            gr.SelectedCurveType = AudiogramCurveType.UCL;
            frm.Refresh();

            gr.SelectedCurveType = AudiogramCurveType.PredUCL;
            frm.Refresh();

            // Nothing has clicked the graph, so these are the default selected tick values.
            int a = gr.SelectedFrequency;
            Assert.AreEqual(125, a);
            int b = gr.SelectedLevel;
            Assert.AreEqual(-100, b);


            frm.Refresh();
            // Sizing the form to the graph forces one more layout and paint pass before the test
            // ends.
            frm.Size = gr.Size;
            frm.Refresh();
            frm.Refresh();
        }

        [Test]
        public void TextShapeCollectionTest()
        {
            // This test and the one after it only check that TextShape and UnzoomedTextShape can
            // be built from a point and text and added to a list.
            List<TextShape> lista = new List<TextShape>();
            lista.Add(new TextShape(new PointF(0, 0), "test"));
            Assert.AreEqual(1, lista.Count);
        }

        [Test]
        public void UnzoomedTextShapeCollectionTest()
        {
            List<UnzoomedTextShape> lista = new List<UnzoomedTextShape>();
            lista.Add(new UnzoomedTextShape(new PointF(0, 0), "test"));
            Assert.AreEqual(1, lista.Count);
        }
    }
    #endregion Unit tests
}
