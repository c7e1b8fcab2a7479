/*
 * Draws optional overlays on an audiogram graph: speech banana, speech letters, severity bands and
 * texts, pictures, an ambient noise indicator and unusable areas. Shapes live in three layers.
 * Overlays attach to the bottom layer, and callers add curves to the middle layer through the
 * overridden Shapes property. UpdateGraph then copies bottom, curves and top into the base graph's
 * shape list in that order. Each Show method builds its overlay on the first show and afterwards
 * only toggles visibility, and UpdateOverlays or UpdateReportOverlays applies a selection and
 * rebuilds the list. Width changes reach the size-dependent overlays through ResizeOverlays, which
 * ignores a repeated width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BriteMex.BaseGraph;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI
{
  public class AudiogramGraphOverlays : AudiogramGraph
  {
    #region StaticStuff

    /// <summary>
    /// Only writes a verbose trace entry when the type is first used.
    /// </summary>
    static AudiogramGraphOverlays()
    {
    
      OdsTrace.Instance.WriteVerboseWithCallingMethod("initialize", null);
    }
    
    #endregion

    #region ..private members..

    /// <summary>
    /// Supplies the definitions from which each overlay is built the first time it is shown.
    /// </summary>
    private readonly ILanguageSpecificSettings _overlaySettings;
    /// <summary>
    /// These three layers are merged into the base shape list by UpdateGraph; the merge order, not
    /// the declaration order, sets their order in that list.
    /// </summary>
    private readonly ShapeCollection _overlayShapesBottom = new ShapeCollection("AudiogramGraphOverlays._overlayShapesBottom");
    private readonly ShapeCollection _curveShapes = new ShapeCollection("AudiogramGraphOverlays._curveShapes");
    private readonly ShapeCollection _overlayShapesTop = new ShapeCollection("AudiogramGraphOverlays._overlayShapesTop");

    private PolyLineShape _speechBananaLine;
    private SpeechLetters speechLetters;
    private SeverityFills _severityFills;
    private SeverityTexts _severityTexts;
    private SeverityFillsReports _severityFillsReports;
    private SeverityTextsReports _severityTextsReports;
    private Pictures _pictures;
    private AccumulatedAmbientNoiseIndicator _accumulatedAmbientNoiseStatus;
    private UnusableAreas _unusableAreas;
    /// <summary>
    /// Written only by UpdateUnusableArea and read only when the unusable-area overlay is built, so
    /// new curves take effect only after the old overlay is discarded.
    /// </summary>
    private IToneAudiogram _htlCurve;
    private IToneAudiogram _uclCurve;

    #endregion

    #region ..public members..

    public AudiogramGraphOverlays(ILanguageSpecificSettings overlaySettings)
      : base()
    {
      _overlaySettings = overlaySettings;
      // Any change to the curve layer rebuilds the merged list, so new or removed curve shapes
      // reach the base graph.
      _curveShapes.Invalidated += curveShapes_Invalidated;
    }

    /// <summary>
    /// Senders that are not shapes always trigger a rebuild; shapes marked Volatile don't, so their
    /// changes skip the copy of all three layers.
    /// </summary>
    void curveShapes_Invalidated(object sender, EventArgs e)
    {
      if (!(sender is Shape))
        UpdateGraph();
      else if (!((Shape)sender).Volatile)
        UpdateGraph();
    }
    
    /// <summary>
    /// Returns the curve layer instead of the base list, so shapes added by callers stay apart from
    /// the overlays and survive every UpdateGraph rebuild.
    /// </summary>
    public override ShapeCollection Shapes
    {
      get 
      {
        return _curveShapes;
      }
    }

    /// <summary>
    /// A null selection throws before anything changes; the stored selection lets
    /// UpdateUnusableArea apply it again later.
    /// </summary>
    public void UpdateOverlays(IOverlaySelection currentSelection)
    {
      if (currentSelection == null)
        throw new ArgumentException("currentSelection");
      CurrentOverlaySelection = currentSelection;
      SetStandardOverLays(currentSelection);

      UpdateGraph();
    }

    /// <summary>
    /// Applies the standard overlays plus the severity report overlay, but doesn't store the
    /// selection in CurrentOverlaySelection.
    /// </summary>
    public void UpdateReportOverlays(IOverLaySelectionEx currentSelection)
    {
      if (currentSelection == null)
        throw new ArgumentException("currentSelection");
      SetStandardOverLays(currentSelection);
      ShowSeverityReports(currentSelection.SeverityReport);

      UpdateGraph();
    }

    private void SetStandardOverLays(IOverlaySelection currentSelection)
    {
      ShowSpeechBanana(currentSelection.SpeechBanana);
      ShowSpeechLetters(currentSelection.SpeechLetters);
      ShowUnusableArea(currentSelection.UnheardArea);
      ShowSeverity(currentSelection.Severity);
      ShowPictures(currentSelection.Pictures);
    }

    public IOverlaySelection CurrentOverlaySelection { get; set; }
    #endregion

    #region .. private methods ..

    /// <summary>
    /// Rebuilds the base list from scratch each time, so every shape appears once and the bottom,
    /// curves, top order is kept.
    /// </summary>
    private void UpdateGraph()
    {
      base.Shapes.Clear();
      base.Shapes.AddRange(_overlayShapesBottom);
      base.Shapes.AddRange(_curveShapes);
      base.Shapes.AddRange(_overlayShapesTop);
    }

    /// <summary>
    /// -1 means no width recorded yet, so the first real width always passes the check in
    /// ResizeOverlays; overlays created before any resize receive this value as their width.
    /// </summary>
    private int _refWidth = -1;

    /// <summary>
    /// Only speech letters, severity texts, pictures and the ambient noise indicator scale with
    /// width here; overlays not yet created pick up _refWidth when they are built.
    /// </summary>
    private void ResizeOverlays(int width)
    {
      if (width != _refWidth)
      {
        _refWidth = width;
        if (speechLetters != null)
          speechLetters.Resize(width);
        if (_severityTexts != null)
          _severityTexts.Resize(width);
        if (_pictures != null)
          _pictures.Resize(width);
        if (_accumulatedAmbientNoiseStatus != null)
          _accumulatedAmbientNoiseStatus.Resize(width);
      }
    }

    protected override void OnResize(EventArgs e)
    {
      // A zero width returns early, so neither the base resize nor the overlays run with it.
      if (Bounds.Width == 0)
        return;
      base.OnResize(e);
      // Uses the on-screen width after the base resize, so overlay sizes follow what is drawn.
      this.ResizeOverlays(base.ScreenBounds.Width);
    }

    protected internal override void ResizeGraph(Rectangle rectangle)
    {
      // Updates _refWidth and the overlay sizes before the base graph handles the new rectangle.
      ResizeOverlays(rectangle.Width);
      base.ResizeGraph(rectangle);
    }


    /// <summary>
    /// Pattern shared by the Show methods: the overlay is built only on a show while it is still
    /// null, and later calls just set Show. Hiding keeps the object for reuse, and the
    /// non-short-circuit &amp; gives the same result as &amp;&amp; here.
    /// </summary>
    private void ShowSpeechBanana(bool show)
    {
      if ((_speechBananaLine == null) & show)
        _speechBananaLine = new SpeechBananaLine(_overlaySettings.SpeechBanana, Color.Black, _overlayShapesBottom);
      if (_speechBananaLine != null)
        _speechBananaLine.Show = show;
    }

    private void ShowSpeechLetters(bool show)
    {
      if ((speechLetters == null) & show)
        this.speechLetters = new SpeechLetters(_overlaySettings.SpeechLetters, Color.Black, _refWidth, _overlayShapesBottom);
      if (speechLetters != null)
        speechLetters.Show = show;
    }

    /// <summary>
    /// Unlike the other Show methods, a repeated show rebuilds fills and texts from the current
    /// settings and _refWidth and then calls Invalidate. A first show builds them without that call
    /// and leaves the refresh to the caller's UpdateGraph.
    /// </summary>
    private void ShowSeverity(bool show)
    {
      bool paintNeeded = false;

      if (show)
      {
        if (_severityFills == null)
          _severityFills = new SeverityFills(_overlaySettings.SeverityOverlay, _overlayShapesBottom);
        else
        {
          _severityFills.Update(_overlaySettings.SeverityOverlay);
          paintNeeded = true;
        }
      }

      if (_severityFills != null)
        _severityFills.Show = show;

      if (show)
      {
        if (_severityTexts == null)
          _severityTexts = new SeverityTexts(_overlaySettings.SeverityOverlay, Color.Black, _refWidth,_overlayShapesBottom);
        else
        {
          _severityTexts.Update(_overlaySettings.SeverityOverlay, Color.Black, _refWidth);
          paintNeeded = true;
        }

      }
      if (_severityTexts != null)
        _severityTexts.Show = show;

      if (paintNeeded)
        Invalidate();
    }

    /// <summary>
    /// The report bands are created only on their first show and are never refreshed from changed
    /// settings, unlike ShowSeverity.
    /// </summary>
    private void ShowSeverityReports(bool show)
    {
      if ((_severityFillsReports == null) & show)
        _severityFillsReports = new SeverityFillsReports(_overlaySettings.SeverityOverlay, _overlayShapesBottom);
      if (_severityFillsReports != null)
        _severityFillsReports.Show = show;

      if ((_severityTextsReports == null) & show)
        _severityTextsReports = new SeverityTextsReports(_overlaySettings.SeverityOverlay, Color.Black, _overlayShapesBottom);
      if (_severityTextsReports != null)
        _severityTextsReports.Show = show;
    }

    private void ShowPictures(bool show)
    {
      if ((_pictures == null) & show)
        _pictures = new Pictures(_overlaySettings.Pictures, _refWidth, _overlayShapesBottom);
      if (_pictures != null)
        _pictures.Show = show;
    }

    /// <summary>
    /// Public, so the indicator can be toggled outside an overlay selection; it is built at the
    /// current _refWidth, and this method does not call UpdateGraph.
    /// </summary>
    public void ShowAccumulatedAmbientNoiseStatus(bool show)
    {
      if ((_accumulatedAmbientNoiseStatus == null) & show)
        _accumulatedAmbientNoiseStatus = new AccumulatedAmbientNoiseIndicator(_overlaySettings.AccumulatedAmbientNoiseIndicator, _refWidth, _overlayShapesBottom);
      if (_accumulatedAmbientNoiseStatus != null)
        _accumulatedAmbientNoiseStatus.Show = show;
    }

    /// <summary>
    /// Built from the stored curves: the HTL curve uses the y-axis minimum as its closing edge and
    /// the UCL curve the maximum. Both are filled in grey with alpha 100 of 255.
    /// </summary>
    private void ShowUnusableArea(bool show)
    {
      if ((_unusableAreas == null) & show)
        _unusableAreas = new UnusableAreas(_htlCurve, YAxis.Minimum, _uclCurve, YAxis.Maximum, XAxis.Minimum, XAxis.Maximum,
          Color.FromArgb(100, 50, 50, 50), _overlayShapesBottom);
      if (_unusableAreas != null)
        _unusableAreas.Show = show;
    }

    /// <summary>
    /// The old area is hidden, disposed and nulled so the next ShowUnusableArea builds one from the
    /// new curves. The rebuild happens at once only if the stored selection has the unheard area
    /// on; otherwise it waits for the next UpdateOverlays.
    /// </summary>
    public void UpdateUnusableArea(IToneAudiogram htlCurve, IToneAudiogram uclCurve)
    {
      if (_unusableAreas != null)
        _unusableAreas.Show = false;
      SafeDispose(_unusableAreas);
      _unusableAreas = null;
      _htlCurve = htlCurve;
      _uclCurve = uclCurve;
      if (CurrentOverlaySelection != null && CurrentOverlaySelection.UnheardArea)
        UpdateOverlays(CurrentOverlaySelection);

    }
    /// <summary>
    /// Each pair is merged with UnusableArea.Combine, which keeps the lower level at every
    /// frequency, before the single-pair update runs.
    /// </summary>
    public void UpdateUnusableArea(IToneAudiogram htlCurve1, IToneAudiogram htlCurve2, IToneAudiogram uclCurve1,
      IToneAudiogram uclCurve2)
    {
      IToneAudiogram htlCurve    = UnusableArea.Combine(htlCurve1, htlCurve2);
      IToneAudiogram uclCurve = UnusableArea.Combine(uclCurve1, uclCurve2);
      this.UpdateUnusableArea(htlCurve, uclCurve);
    }


    #endregion .. private methods ..

    /// <summary>
    /// Disposes each overlay that has been created, then the base graph.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      SafeDispose(_speechBananaLine);
      SafeDispose(speechLetters);
      SafeDispose(_severityFills);
      SafeDispose(_severityTexts);
      SafeDispose(_severityFillsReports);
      SafeDispose(_severityTextsReports);
      SafeDispose(_pictures);
      SafeDispose(_accumulatedAmbientNoiseStatus);
          SafeDispose(_unusableAreas);

      base.Dispose(disposing);
    }

    private void SafeDispose(IDisposable disposable)
    {
      if (disposable != null)
        disposable.Dispose();
    }
  }
}
