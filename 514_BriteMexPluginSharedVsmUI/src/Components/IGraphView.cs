using BriteMex.MeasureControl;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Shared.Vsm.UI.Components;

// Inside the namespace, so that the draw action is not taken for BriteMex.Plugin.Action.
using Action = BriteMex.Plugin.Shared.Vsm.Types.Action;
using Point = System.Drawing.Point;

public interface IGraphView
{
    #region Graph Controls

    /// <summary>
    /// Set the initial settings of the audiogram graph. Must be done after the first sizechanged.
    /// </summary>
    void InitializeAudiogramGraph();

    /// <summary>
    /// Select a recorded curve (peak or average).
    /// </summary>
    /// <param name="curveNumber">The order number of the curve. 1 is the latest, maximum is 5.</param>
    /// <param name="side"> The side to select.</param>
    void SelectRecordedCurve(int curveNumber, EarStates side);

    /// <summary>
    /// Updates the recorded curves in the graph (if enbaled) with the contents of the given FftData.
    /// </summary>
    /// <param name="speechMappingData">The Speech mapping fft data to update.</param>
    void UpdateRecordedCurves(IRecordedFftData speechMappingData);

    /// <summary>
    /// Set graph zoom to default.
    /// </summary>
    void ResetZoom();

    /// <summary>
    /// Resize the graphView to "natural" aspect proportions.
    /// </summary>
    void ResizeGraphView();

    /// <summary>
    /// Gets the normal aspect ratio of the Audiogram Graph.
    /// Needed to preserve the aspect ratio when resizing this control.
    /// </summary>
    float GetGraphViewAspectRatio();


    /// <summary>
    /// Transforms the side by the Normal cursor perspective.
    /// The left will become the right, and vice versa.
    /// </summary>
    /// <param name="side">The side (Both, Right, Left).</param>
    /// <returns>The Transformed side.</returns>
    EarStates VirtualSide(EarStates side);

    /// <summary>
    /// Sets the graphs headline with the given text.
    /// </summary>
    /// <param name="headlineText">The text to be the graph's headline.</param>
    /// <param name="side">The side (Both, Right, Left).</param>
    void SetHeadlineText(string headlineText, EarStates side);

    /// <summary>
    /// Invalidates the Audiogram graph (graph repaint is not performed until Audiogram.Refresh is called).
    /// </summary>
    /// <param name="side">The side that matters (Both can also be specified).</param>
    void InvalidateAudiogramGraph(EarStates side);

    /// <summary>
    /// Zero the Audiogram's curve (supplied by the zeroAudiogramCurve parameter) with the specified type .
    /// </summary>
    /// <param name="zeroAudiogramCurve">  the zero audiogram curve.</param>
    /// <param name="curveType">           Specify type of the curve.</param>
    /// <param name="side">                The side whose curve will be zeroed.</param>
    /// <param name="action">              The draw action.</param>
    void ZeroAudiogramCurve(IToneAudiogramCurve zeroAudiogramCurve, AudiogramCurveType curveType, EarStates side,
        Action action);

    /// <summary>
    /// Show / hide the normal audiogram overlay
    /// </summary>
    /// <param name="normalAudiogramCurve">The normal audiogram curve.</param>
    /// <param name="color">The color.</param>
    /// <param name="draw">If true to draw.</param>
    void UpdateNormalAudiogramOverlay(IToneAudiogramCurve normalAudiogramCurve, Color color, bool draw);

    /// <summary>
    /// Show / hide the unusable area overlay
    /// </summary>
    /// <param name="curve">The curve.</param>
    /// <param name="color">The color.</param>
    /// <param name="type">The type.</param>
    /// <param name="draw">If true to draw.</param>
    /// <param name="side">The side (Both, Right, Left).</param>
    void UpdateUnusableAreaOverlay(IToneAudiogramCurve curve, Color color, AudiogramCurveType type, bool draw,
        EarStates side);

    /// <summary>
    /// Show / hide the speech intelligability severity bands.
    /// </summary>
    /// <param name="curve">The severity bands definition.</param>
    /// <param name="draw">The drawing on/off control value.</param>
    /// <param name="side">The side (Both, Right, Left).</param>
    void UpdateSeverityOverlay(ISeverityBands curve, bool draw, EarStates side);

    /// <summary>
    /// Draws the axis graphic symbols.
    /// </summary>
    /// <param name="pictures">The graph values definition.</param>
    /// <param name="draw">The drawing on/off control value.</param>
    /// <param name="side">The side(left, right).</param>
    void UpdateAxisPictures(ISymbolPoints pictures, bool draw, EarStates side);

    /// <summary>
    /// Show / hide the speech intelligability banana.
    /// </summary>
    /// <param name="curve">The speech banana curve.</param>
    /// <param name="color">The color of the curve outline.</param>
    /// <param name="fillColor">The color used to fill the curve area.</param>
    /// <param name="draw">The drawing on/off control value.</param>
    /// <param name="side">The side (Both, Right, Left).</param>
    void UpdateSpeechBananaOverlay(IToneAudiogramCurve curve, Color color, Color fillColor, bool draw, EarStates side);

    /// <summary>
    /// Show / hide the speech intelligability letters.
    /// </summary>
    /// <param name="speechLettersDefinition">The speech letters(symbols) position definition.</param>
    /// <param name="color">The color of the letters(symbols).</param>
    /// <param name="draw">The drawing on/off control value.</param>
    /// <param name="side">The side (Both, Right, Left).</param>
    void UpdateSpeechLettersOverlay(ISymbolPoints speechLettersDefinition, Color color, bool draw, EarStates side);

    /// <summary>
    /// Initialize the Audiogram Graphs with the appropriate curves.
    /// </summary>
    /// <param name="viewMode">The graph view mode to show.</param>
    void InitializeAudiogramGraphs(ViewMode viewMode);

    /// <summary>
    /// Update the enabled curve (with the DualAudiogramCurve data given) in the given side's graph
    /// </summary>
    /// <param name="curve">The curve to update.</param>
    /// <param name="side">The side that matters (both, left or right).</param>
    /// <param name="type">The measurement type of the current operation.</param>
    /// <param name="colored">If true to draw the curveves using a higlighting color.</param>
    /// <param name="showSymbols">If true the curve's user symbols must be drawn (on dual audiograms).</param>
    /// <param name="useReferenceAudiogram">
    /// True to show dotted grey line of the the reference audiogram, used for aefficiancy,
    /// visual quality and predicted ucl audiograms.
    /// </param>
    void UpdateCurve(
        IDualAudiogramCurve curve,
        EarStates side,
        AudiogramCurveType type,
        bool colored,
        bool showSymbols,
        bool useReferenceAudiogram);

    /// <summary>
    /// Updates the live falling peak curve.
    /// </summary>
    /// <param name="curve">The new falling peak curve to update.</param>
    /// <param name="color">The color of the curve (normally gold).</param>
    /// <param name="side">The side to show it (Both means show on both sides).</param>
    /// <param name="action">The action to perform (e.g. Add-new-curve, Clear the curve.).</param>
    void UpdateLiveFallingPeakCurve(IFftCurve curve, Color color, EarStates side, Action action);

    /// <summary>
    /// Updates the live peak curve.
    /// </summary>
    /// <param name="curve">The new peak curve to update.</param>
    /// <param name="color">The color of the curve (normally red).</param>
    /// <param name="side">The side to show it (Both means show on both sides).</param>
    /// <param name="action">The action to perform (e.g. Add-new-curve, Clear the curve.).</param>
    void UpdateLivePeakCurve(IFftCurve curve, Color color, EarStates side, Action action);

    /// <summary>
    /// Updates the live average curve.
    /// </summary>
    /// <param name="curve">The new average curve to update.</param>
    /// <param name="color">The color of the curve line(normally red).</param>
    /// <param name="barCurveColor">The color of the curve "bars" (normally dark red).</param>
    /// <param name="fillColor">The fill color of the curve (normally yellow).</param>
    /// <param name="side">The side to show it (Both means show on both sides).</param>
    /// <param name="action">The action to perform (e.g. Add-new-curve, Clear the curve.).</param>
    void UpdateLiveAverageCurve(IFftCurve curve, Color color, Color barCurveColor, Color fillColor, EarStates side,
        Action action);

    /// <summary>
    /// Updates the VU meter with the specified volume (in dB HL).
    /// </summary>
    /// <param name="volume">The volume.</param>
    /// <param name="side">The side (Both means show on both sides).</param>
    void UpdateVuMeter(float volume, EarStates side);

    /// <summary>
    /// Clears all displayed audiogram curves in the given side
    /// </summary>
    /// <param name="side">Side whose audiogram curves will be cleared.</param>
    void ClearAllAudiogramCurves(EarStates side);

    /// <summary>
    /// Safe event call that checks for subscribers 
    /// before sending the event argument.
    /// </summary>
    /// <param name="eh">Event to call.</param>
    /// <param name="args">Arguments to event.</param>
    void SafeEventCall(AudiogramClickEventHandler eh, AudiogramClickEventArgs args);

    /// <summary>
    /// Converts the graph height to a new graph width.
    /// </summary>
    /// <param name="graphHeight">Height of the graph.</param>
    /// <returns></returns>
    int ToBaseGraphWidth(int graphHeight);

    /// <summary>
    /// Converts the graph width to a new graph height.
    /// </summary>
    /// <param name="graphWidth">Width of the graph.</param>
    /// <returns></returns>
    int ToBaseGraphHeight(int graphWidth);

    #endregion

    #region Graph Properties

    /// <summary>
    /// Get or set the Zoomable property on both audiogram graphs.
    /// </summary>
    [Category("Layout"), Description("Get or set the Zoomable property on both audiogram graphs.")]
    bool Zoomable { get; set; }

    /// <summary>
    ///  Get or set the GraphAreaVisible property (the Graph area will become invisible).
    /// </summary>
    [Category("Layout"),
     Description("Get or set the GraphAreaVisible property (the Graph area will become invisible).")]
    bool GraphAreaVisible { get; set; }

    /// <summary>
    /// Show Popup.
    /// </summary>
    [Category("Misc"), Description("Show Popup.")]
    bool ShowPopup { get; set; }

    /// <summary>
    /// Get or set Measurement ear.
    /// </summary>
    [Category("Misc"), Description("Get or set Measurement ear.")]
    EarStates MeasurementEar { get; set; }

    /// <summary>
    /// Set Graph Type (SPL/HL).
    /// </summary>
    [Category("Misc"), Description("Set Graph Type (SPL/HL).")]
    GraphType GraphType { set; }

    /// <summary>
    /// Set the Live Curve type property (Bars, Pins).
    /// </summary>
    [Category("Behavior"), Description("Set the Live Curve type property (Bars, Pins).")]
    FftPresentationMode LiveCurveType { set; }

    /// <summary>
    /// Set the Live Curve resolution property (3 or 24 pins per octave).
    /// </summary>
    [Category("Behavior"), Description("Set the Live Curve resolution property (3 or 24 pins per octave).")]
    FftResolution LiveCurveResolution { set; }

    /// <summary>
    /// Set WarningThreshold level for VU meters.
    /// </summary>
    [Category("Misc"), Description("Set WarningThreshold level for VU meters.")]
    int VuMeterReferenceLevel { set; }

    /// <summary>
    /// Get or Set Audiogram 1 Editable property.
    /// </summary>
    [Category("Misc"), Description("Get or Set Audiogram 1 Editable property.")]
    bool Audiogram1Editable { get; set; }

    /// <summary>
    /// Get or Set Audiogram 2 Editable property.
    /// </summary>
    [Category("Misc"), Description("Get or Set Audiogram 2 Editable property.")]
    bool Audiogram2Editable { get; set; }

    /// <summary>
    /// Set Graph View Mode.
    /// </summary>
    [Category("Misc"), Description("Set Graph View Mode.")]
    ViewMode GraphViewMode { get; set; }

    /// <summary>
    /// Set or get the Draw Predicted UCL property for Left side.
    /// </summary>
    [Category("Misc"), Description("Set or get the Draw Predicted UCL property for Left side.")]
    bool DrawPredictedUclCurveLeft { get; set; }

    /// <summary>
    /// Set or get the Draw Predicted UCL property for Right side.
    /// </summary>
    [Category("Misc"), Description("Set or get the Draw Predicted UCL property for Right side.")]
    bool DrawPredictedUclCurveRight { get; set; }

    /// <summary>
    /// Set the Dual Graph Mode property.
    /// </summary>
    [Category("Misc"), Description("Set the Dual Graph Mode property.")]
    BinauralMode DualGraphView { set; }

    /// <summary>
    /// Get or set selected recorded curve.
    /// </summary>
    [Category("Misc"), Description("Get or set selected recorded curve.")]
    int RecordedCurveSelected { get; set; }

    /// <summary>
    /// Get or set the Hide Recorded Peak curve option.
    /// </summary>
    [Category("Misc"), Description("Get or set the Hide Recorded Peak curve option.")]
    bool HideRecordedCurves { get; set; }

    /// <summary>
    /// Get or set the Show Recorded Peak curve option.
    /// </summary>
    [Category("Misc"), Description("Get or set the Show Recorded Peak curve option.")]
    bool ShowRecordedPeakCurves { get; set; }

    /// <summary>
    /// Get or set the Show Recorded Average curve option.
    /// </summary>
    [Category("Misc"), Description("Get or set the Show Recorded Average curve option.")]
    bool ShowRecordedAverageCurves { get; set; }

    /// <summary>
    /// Get the minimum graph width in pixels.
    /// </summary>
    [Category("Layout"), Description("Get the minimum graph width in pixels.")]
    int MinimumGraphWidth { get; }

    /// <summary>
    /// Get the HasMinimumSize property (true if graph area cannot be smaller).
    /// </summary>
    [Category("Layout"), Description("Get the HasMinimumSize property (true if graph area cannot be smaller).")]
    int HasMinimumWidth { get; }

    /// <summary>
    /// Set Ear Selection for measurement ear.
    /// </summary>
    [Category("Misc"), Description("Set Ear Selection for measurement ear.")]
    EarStates EarSelection { set; }

    /// <summary>
    /// Get or set the Background color of the graph area.
    /// </summary>
    [Category("Layout"), Description("Get or set the Background color of the graph area.")]
    Color GraphBackgroundColor { get; set; }

    /// <summary>
    /// Get or set the ForeColor of the Demo Label Label.
    /// </summary>
    [Category("Layout"), Description("Get or set the ForeColor of the Demo Label Label.")]
    Color DemoLabelColor { get; set; }

    /// <summary>
    /// Get or set the ForeColor of the Demo Period Label Label.
    /// </summary>
    [Category("Layout"), Description("Get or set the ForeColor of the Demo Period Label Label.")]
    Color DemoPeriodLabelColor { get; set; }

    /// <summary>
    /// Get or set the ShowDemoLabel option (this is used for licensing).
    /// </summary>
    [Category("Misc"), Description("Get or set the ShowDemoLabel option (this is used for licensing).")]
    bool ShowDemoLabel { get; set; }

    /// <summary>
    /// Get or set the remaining trial period (this is used for licensing).
    /// </summary>
    [Category("Misc"), Description("Get or set the remaining trial period (this is used for licensing).")]
    int RemainingTrialPeriod { get; set; }

    /// <summary>
    /// Get or set the Background color of the graph area.
    /// </summary>
    [Category("Layout"), Description("Get or set the Background color of the graph area.")]
    bool ShowVuMeters { get; set; }

    /// <summary>
    /// Get or set the cursor snap feature (true = cursor follows grid).
    /// </summary>
    [Category("Layout"), Description("Get or set the cursor snap feature (true = cursor follows grid).")]
    bool SnapCursorToGrid { get; set; }

    /// <summary>
    /// Get the BaseGraph margins. This is the margin between the edge of the AudiogramGraph 
    /// and the table area.
    /// </summary>
    [Category("Layout"),
     Description(
         "Get the BaseGraph margins. This is the margin between the edge of the AudiogramGraph and the table area.")]
    Padding Margins { get; }

    /// <summary>
    /// Get or set the recordedCurvesEnabled property (true = Graph can show recorded curves).
    /// </summary>
    [Category("Layout"),
     Description("Get or set the recordedCurvesEnabled property (true = Graph can show recorded curves).")]
    bool RecordedCurvesEnabled { get; set; }

    /// <summary>
    /// Get or set the liveCurvesEnabled property (true = Graph can show live curves).
    /// </summary>
    [Category("Layout"),
     Description("Get or set the liveCurvesEnabled property (true = Graph can show live curves).")]
    bool LiveCurvesEnabled { get; set; }

    /// <summary>
    /// Get or set the Measurement Type property (Recorded Peak curves or Average curves are shown).
    /// </summary>
    [Category("Misc"),
     Description(
         "Get or set the Measurement Type property (Recorded Peak curves or Average curves are shown).")]
    MeasurementSubType MeasurementType { get; set; }

    /// <summary>
    /// Get or set the AudiogramDate label text.
    /// </summary>
    [Category("Misc"), Description("Get or set the AudiogramDate label text.")]
    string DateLabelText1 { get; set; }

    /// <summary>
    /// Get or set the AudiogramDate label text.
    /// </summary>
    [Category("Misc"), Description("Get or set the AudiogramDate label text.")]
    string DateLabelText2 { get; set; }

    /// <summary>
    /// Get the Bottom position of the Control.
    /// </summary>
    [Category("Misc"), Description("Get the Bottom position of the Control.")]
    int Bottom { get; }

    #endregion

    #region Simple Properties

    /// <summary>
    /// These members repeat names that System.Windows.Forms.Control already declares, so a control
    /// implementing the interface satisfies them through its inherited members, and callers can
    /// position and size the view without holding a reference to the concrete control type. Bottom
    /// in the region above and Right here are get-only, matching Control, where both are computed
    /// from position and size rather than stored. Keep the signatures identical to the Control
    /// members, otherwise an implementing control would need explicit interface implementations for
    /// each of them.
    /// </summary>
    int Top { get; set; }

    int Left { get; set; }

    /// <summary>
    /// Read-only, like Control.Right, because it is derived from Left plus Width; move the control
    /// by setting Left or Location instead.
    /// </summary>
    int Right { get; }

    int TabIndex { get; set; }

    /// <summary>
    /// Width and Height interact with the aspect ratio logic; setting them directly bypasses
    /// ResizeGraphView, so callers wanting natural proportions should resize through that method or
    /// convert with ToBaseGraphWidth and ToBaseGraphHeight first.
    /// </summary>
    int Width { get; set; }

    int Height { get; set; }

    /// <summary>
    /// Size sets width and height in one assignment, which avoids the intermediate layout that two
    /// separate Width and Height assignments would trigger on a Windows Forms control.
    /// </summary>
    Size Size { get; set; }

    Color BackColor { get; set; }

    /// <summary>
    /// The name is the designer and lookup identity of the control, so it must stay unique among
    /// sibling controls if code searches the Controls collection by name.
    /// </summary>
    string Name { get; set; }

    Point Location { get; set; }

    #endregion

    #region Events

    //Click Event
    event AudiogramClickEventHandler AudiogramClick;

    /// <summary>
    /// Raised while the first audiogram graph paints, letting subscribers draw extra content on top
    /// of it; this pairs with Audiogram1Editable and DateLabelText1 for the same graph.
    /// </summary>
    event AudiogramGraphPaintEventHandler Audiogram1PaintEvent;

    /// <summary>
    /// Raised while the second audiogram graph paints, the counterpart of Audiogram1PaintEvent; it
    /// pairs with Audiogram2Editable and DateLabelText2.
    /// </summary>
    event AudiogramGraphPaintEventHandler Audiogram2PaintEvent;

    #endregion
}
