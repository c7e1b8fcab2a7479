/*
 * Decides which optional information boxes the tone view shows and arranges them in two panels: a
 * row along the bottom and a column along the right edge. ManageBoxCreation adds or removes each
 * box type to match the current configuration, sets NumberOfBoxesChanged and raises
 * NumberOfViewBoxChangedEvent. UpdateUserViewBoxPositions later consumes and clears that flag, so
 * box changes only take effect on the next layout call. BoxLayout walks UserViewList in its sorted
 * order and fills the preferred panel until a box no longer fits, then spills the rest into the
 * other panel, using per-panel BoxA/BoxB/BoxC counters to pair boxes. It finishes by sizing and
 * docking both panels and spacing the bottom row.
 */
namespace BriteMex.Plugin.Aud.UI
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  using BriteMex.Data.Audiogram.Aud200_5;
  using BriteMex.Plugin.Aud.Data.Configuration;

  /// <summary>
  /// Box types drive the layout: in the vertical panel a BoxA takes a full row once placed and BoxB
  /// boxes pair side by side, while in the horizontal row two BoxC boxes share one column, one
  /// above the other.
  /// </summary>
  public class UserViewBoxContainerTone : UserViewBoxContainer
  {
    /// <summary>
    /// Leading offset of the first row box when AdjustBoxesInPanel spreads boxes; it is the even
    /// gap plus the integer-division remainder, so the leftover pixels go before the first box.
    /// </summary>
    private int marginRemaining;
    /// <summary>
    /// Gap between row boxes as last computed by AdjustBoxesInPanel, either the default 2 or the
    /// spread gap.
    /// </summary>
    private int marginBetweenAjusted;
    /// <summary>
    /// Default pixel gap between neighbouring boxes, also the slack demanded by both fit checks.
    /// </summary>
    private const int MarginBetween = 2;
    /// <summary>
    /// Inset of boxes from panel edges; a panel's thickness is its largest box dimension plus twice
    /// this value.
    /// </summary>
    private const int MarginTopBottomLeftRight = 4;
    private const int MarginMiddleVertical = MarginBetween;

    public UserViewBoxContainerTone(IConfiguration config)
            : base(config)
    {
      this.marginRemaining = this.marginBetweenAjusted = 0;
    }

    /// <summary>
    /// Raised after ManageBoxCreation has added or removed at least one box, once the list has been
    /// re-sorted.
    /// </summary>
    public event EventHandler<EventArgs> NumberOfViewBoxChangedEvent;
    private void OnNumberOfViewBoxChangedEvent(EventArgs e)
    {
      // Copying the delegate first means a handler removed between the null check and the call
      // cannot cause a null invocation.
      EventHandler<EventArgs> handler = this.NumberOfViewBoxChangedEvent;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    /// <summary>
    /// Synchronises the box list with the configuration. Each block creates a box only if absent
    /// and removes it only if present, and sets NumberOfBoxesChanged only on a real change, so
    /// repeated calls with unchanged settings raise no event.
    /// </summary>
    protected override void ManageBoxCreation()
    {
      // BSA-box
      if (this.Config.PluginConfiguration.Localization.UseMaskingThreshold &&
          this.Config.PluginConfiguration.Localization.EnableBSA &&
          this.Config.RuntimeState.DeviceCapabilities.CanBeControlled)
      {
        // This test, repeated in most blocks below, is false only for manual entry of the Ahsogram
        // type; in that case an enabled box is removed. BSA additionally needs masking threshold,
        // BSA enabled and a controllable device.
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
          // No BSA for ahsogram
        {
          if (!this.UserViewBoxListContainsBox(typeof(BSABox)))
          {
            this.UpdateBoxObject(new BSABox());
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(BSABox)))
          {
            this.UserViewBoxListRemoveBox(typeof(BSABox));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(BSABox)))
        {
          this.UserViewBoxListRemoveBox(typeof(BSABox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // Compare-box
      if (this.Config.ToneViewOptions.ShowCompare)
      {
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
        {
          if (!this.UserViewBoxListContainsBox(typeof(CompareSelectBox)))
          {
            this.UpdateBoxObject(new CompareSelectBox());
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(CompareSelectBox)))
          {
            this.UserViewBoxListRemoveBox(typeof(CompareSelectBox));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(CompareSelectBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(CompareSelectBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // Manual entry - No PTA & SII for ahsogram
      if (this.Config.ToneViewOptions.ShowPTA_SII)
      {
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
        {
          if (!this.UserViewBoxListContainsBox(typeof(PtaTableForms)))
          {
            this.UpdateBoxObject(new PtaTableForms());
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(PtaTableForms)))
          {
            this.UserViewBoxListRemoveBox(typeof(PtaTableForms));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(PtaTableForms)))
        {
          this.UserViewBoxListRemoveBox(typeof(PtaTableForms));
          this.NumberOfBoxesChanged = true;
        }
      }

      // Tone-decay
      if (this.Config.ToneViewOptions.SpecialTests.ToneDecay)
      {
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
        {
          if (!this.UserViewBoxListContainsBox(typeof(ToneDecayBox)))
          {
            this.UpdateBoxObject(new ToneDecayBox());
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(ToneDecayBox)))
          {
            this.UserViewBoxListRemoveBox(typeof(ToneDecayBox));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(ToneDecayBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(ToneDecayBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // Overlays
      if (this.Config.GeneralMeasurementSettings.ManualEntry == false && this.Config.ToneViewOptions.ShowOverlays)
      {
        // Overlays, timer and method boxes belong to live measurement: manual entry of any type
        // removes them.
        if (!this.UserViewBoxListContainsBox(typeof(OverlaysBox)))
        {
          this.UpdateBoxObject(new OverlaysBox(this.Config.ToneViewOptions));
          this.NumberOfBoxesChanged = true;
        }
        else
        {
          // An existing overlays box is refreshed from the current overlay selection on every
          // call; this does not count as a change, so it triggers no relayout.
          var temp = this.UserViewBoxListGetBox(typeof(OverlaysBox));
          if (temp != null)
          {
            var box = (OverlaysBox)temp;
            box.Pictures = this.Config.ToneViewOptions.OverlaySelection.Pictures;
            box.Severity = this.Config.ToneViewOptions.OverlaySelection.Severity;
            box.UnusableArea = this.Config.ToneViewOptions.OverlaySelection.UnheardArea;
            box.SpeechBanana = this.Config.ToneViewOptions.OverlaySelection.SpeechBanana;
            box.SpeechLetters = this.Config.ToneViewOptions.OverlaySelection.SpeechLetters;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(OverlaysBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(OverlaysBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // ToneResult Legend
      if (this.Config.ToneViewOptions.Legend)
      {
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
        {
          if (!this.UserViewBoxListContainsBox(typeof(ToneTestLegendBox)))
          {
            this.UpdateBoxObject(new ToneTestLegendBox(this.Config.PluginConfiguration));
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(ToneTestLegendBox)))
          {
            this.UserViewBoxListRemoveBox(typeof(ToneTestLegendBox));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(ToneTestLegendBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(ToneTestLegendBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // Timer box
      if (this.Config.GeneralMeasurementSettings.ManualEntry == false && this.Config.ToneViewOptions.ShowTimer)
      {
        if (!this.UserViewBoxListContainsBox(typeof(SmallTimerBox)))
        {
          this.UpdateBoxObject(new SmallTimerBox());
          this.NumberOfBoxesChanged = true;
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(SmallTimerBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(SmallTimerBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // Rinne-box
      if (this.Config.ToneViewOptions.SpecialTests.Rinne)
      {
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
        {
          if (!this.UserViewBoxListContainsBox(typeof(RinneBox)))
          {
            this.UpdateBoxObject(new RinneBox());
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(RinneBox)))
          {
            this.UserViewBoxListRemoveBox(typeof(RinneBox));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(RinneBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(RinneBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // Reliability-box
      if (this.Config.ToneViewOptions.ShowReliability)
      {
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
        {
          if (!this.UserViewBoxListContainsBox(typeof(ReliabilityBox)))
          {
            this.UpdateBoxObject(new ReliabilityBox());
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(ReliabilityBox)))
          {
            this.UserViewBoxListRemoveBox(typeof(ReliabilityBox));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(ReliabilityBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(ReliabilityBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // Stenger-box
      if (this.Config.ToneViewOptions.SpecialTests.Stenger)
      {
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
        {
          if (!this.UserViewBoxListContainsBox(typeof(StengerBoxForms)))
          {
            this.UpdateBoxObject(new StengerBoxForms(TM.RightOuter));
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(StengerBoxForms)))
          {
            this.UserViewBoxListRemoveBox(typeof(StengerBoxForms));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(StengerBoxForms)))
        {
          this.UserViewBoxListRemoveBox(typeof(StengerBoxForms));
          this.NumberOfBoxesChanged = true;
        }
      }

      // Weber-box
      if (this.Config.ToneViewOptions.SpecialTests.Weber == WeberSelection.Abbreviated)
      {
        // Only the Abbreviated Weber selection gives a box; every other selection falls to the
        // removal branch.
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
        {
          if (!this.UserViewBoxListContainsBox(typeof(WeberBox)))
          {
            this.UpdateBoxObject(new WeberBox());
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(WeberBox)))
          {
            this.UserViewBoxListRemoveBox(typeof(WeberBox));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(WeberBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(WeberBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // AC-box
      if (this.Config.GeneralMeasurementSettings.ManualEntry)
      {
        // The AC transducer and audiometric properties boxes exist only during manual entry,
        // whatever its type.
        if (!this.UserViewBoxListContainsBox(typeof(ACTransducerBox)))
        {
          this.UpdateBoxObject(new ACTransducerBox(this.Config));
          this.NumberOfBoxesChanged = true;
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(ACTransducerBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(ACTransducerBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // AudiometricPropertiesBox
      if (this.Config.GeneralMeasurementSettings.ManualEntry)
      {
        if (!this.UserViewBoxListContainsBox(typeof(AudiometricPropertiesBox)))
        {
          this.UpdateBoxObject(new AudiometricPropertiesBox());
          this.NumberOfBoxesChanged = true;
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(AudiometricPropertiesBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(AudiometricPropertiesBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // ConversionTable
      if (this.Config.GeneralMeasurementSettings.ManualEntry &&
          this.Config.GeneralMeasurementSettings.ManualEntryType == ManualEntryType.Ahsogram)
      {
        // The conversion table is shown only for Ahsogram manual entry, the exact case most other
        // boxes exclude.
        if (!this.UserViewBoxListContainsBox(typeof(ConversionTable)))
        {
          this.UpdateBoxObject(new ConversionTable());
          this.NumberOfBoxesChanged = true;
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(ConversionTable)))
        {
          this.UserViewBoxListRemoveBox(typeof(ConversionTable));
          this.NumberOfBoxesChanged = true;
        }
      }

      // AudMethodBox
      if (this.Config.GeneralMeasurementSettings.ManualEntry == false && this.Config.ToneViewOptions.ShowAudMethod)
      {
        if (!this.UserViewBoxListContainsBox(typeof(AudMethodBox)))
        {
          this.UpdateBoxObject(new AudMethodBox());
          this.NumberOfBoxesChanged = true;
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(AudMethodBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(AudMethodBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      // CptAmaBox
      if (this.Config.ToneViewOptions.ShowCptAma)
      {
        if (this.Config.GeneralMeasurementSettings.ManualEntryType != ManualEntryType.Ahsogram ||
            !this.Config.GeneralMeasurementSettings.ManualEntry)
        {
          if (!this.UserViewBoxListContainsBox(typeof(CptAmaBox)))
          {
            this.UpdateBoxObject(new CptAmaBox());
            this.NumberOfBoxesChanged = true;
          }
        }
        else
        {
          if (this.UserViewBoxListContainsBox(typeof(CptAmaBox)))
          {
            this.UserViewBoxListRemoveBox(typeof(CptAmaBox));
            this.NumberOfBoxesChanged = true;
          }
        }
      }
      else
      {
        if (this.UserViewBoxListContainsBox(typeof(CptAmaBox)))
        {
          this.UserViewBoxListRemoveBox(typeof(CptAmaBox));
          this.NumberOfBoxesChanged = true;
        }
      }

      if (this.NumberOfBoxesChanged)
      {
        // BoxLayout places boxes in list order, so the list is re-sorted after any change before
        // listeners are told; the flag stays set for UpdateUserViewBoxPositions.
        this.UserViewList.Sort();
        this.OnNumberOfViewBoxChangedEvent(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Tallies a placed box into one panel's per-type counts and into numSpaces, the number of row
    /// slots. Example: placing A, C, C, B gives numSpaces 1, 2, 2, 3, because the second C (numBoxC
    /// becomes 2, even) joins the first one's slot.
    /// </summary>
    private static void UpdateNumOfBoxes(UserViewBox uvb, ref int numBoxA, ref int numBoxB, ref int numBoxC, ref int numSpaces)
    {
      if (uvb.BoxType == BoxType.BoxA)
        numBoxA++;

      if (uvb.BoxType == BoxType.BoxB)
        numBoxB++;

      if (uvb.BoxType == BoxType.BoxC)
        numBoxC++;

      // a second box of type c shares the space of the first one
      if (!((uvb.BoxType == BoxType.BoxC) && (numBoxC % 2 == 0)))
        numSpaces++;
    }

    /// <summary>
    /// Reserves row room for a box and adds it to hPanel; its Location is assigned later by
    /// AdjustBoxesInPanel. The counts are those before this box is tallied.
    /// </summary>
    private static void UpdateBoxLocationHorizontally(UserViewBox uvb, ref FlickerFreePanel hPanel, ref int hPosX, int numBoxA, int numBoxB, int numBoxC)
    {
      // hPosX advances by width plus gap except for the first of a BoxC pair when BoxA or BoxB
      // boxes are already in the row. Example with widths 200: an A moves hPosX from 2 to 204, a
      // following C leaves it at 204, and the next C moves it to 406.
      if ((uvb.BoxType != BoxType.BoxC) || ((uvb.BoxType == BoxType.BoxC) && (numBoxA + numBoxB) == 0 || ((uvb.BoxType == BoxType.BoxC) && (numBoxC % 2 != 0))))
        hPosX = hPosX + (uvb.Width + MarginBetween);

      if (!hPanel.Controls.Contains(uvb))
        hPanel.Controls.Add(uvb);
    }

    /// <summary>
    /// Places a box in the two-column vertical panel, filling upward from the bottom. vPosYLeft and
    /// vPosYRight are the top edges of the left and right columns, and the counts are those before
    /// this box is tallied.
    /// </summary>
    private static void UpdateBoxLocationVertically(UserViewBox uvb, ref FlickerFreePanel vPanel, ref int vPosYLeft, ref int vPosYRight, int numBoxA, int numBoxB, int numBoxC)
    {
      // A BoxA, or any box while no BoxA has been placed, takes the left column and lifts both
      // cursors above it, so the next box starts a fresh row. Example: vPosYLeft 496 and height
      // 100 put the box at y 396 and both cursors at 394.
      if (uvb.BoxType == BoxType.BoxA || (numBoxA == 0))
      {
        if (uvb.Location != new Point(MarginTopBottomLeftRight, vPosYLeft - uvb.Height))
          uvb.Location = new Point(MarginTopBottomLeftRight, vPosYLeft - uvb.Height);

        vPosYLeft = vPosYRight = vPosYLeft - uvb.Height - MarginBetween;
      }
      else if ((uvb.BoxType == BoxType.BoxB && (numBoxB % 2 == 0)) ||
               (uvb.BoxType == BoxType.BoxC && (numBoxC % 2 == 0) && (numBoxB % 2 == 0)) ||
               (uvb.BoxType == BoxType.BoxC && (numBoxC >= 2) && (numBoxC % 2 == 0) && (numBoxB % 2 != 0)))
      {
        // Right column: x skips a left column of the same width plus two insets, and only
        // vPosYRight moves, so the partner can go left at the same height.
        if (uvb.Location != new Point((MarginTopBottomLeftRight * 2) + uvb.Width, vPosYRight - uvb.Height))
          uvb.Location = new Point((MarginTopBottomLeftRight * 2) + uvb.Width, vPosYRight - uvb.Height);

        vPosYRight = vPosYRight - uvb.Height - MarginBetween;
      }
      else if ((uvb.BoxType == BoxType.BoxC) && (numBoxB % 2 != 0) && (numBoxC == 2))
      {
        // With an odd B count, the third C is placed with its top at the left cursor raised by its
        // height less the gap, and the cursor stays at that top edge.
        vPosYLeft = vPosYLeft - uvb.Height + MarginBetween;
        if (uvb.Location != new Point(MarginTopBottomLeftRight, vPosYLeft))
          uvb.Location = new Point(4, vPosYLeft);
      }
      else if ((uvb.BoxType == BoxType.BoxC) && (numBoxB % 2 != 0) && (numBoxC == 1))
      {
        // With an odd B count, the first C goes to the left column 2 pixels higher than usual, and
        // the left cursor rises by its height plus two middle margins (4).
        if (uvb.Location != new Point(MarginTopBottomLeftRight, vPosYLeft - uvb.Height))
          uvb.Location = new Point(MarginTopBottomLeftRight, vPosYLeft - uvb.Height - 2);

        vPosYLeft = vPosYLeft - uvb.Height - ((MarginMiddleVertical * 2) + 0);
      }
      else
      {
        // Remaining cases, such as the second box of a B pair, go into the left column beside the
        // partner already in the right column.
        if (uvb.Location != new Point(MarginTopBottomLeftRight, vPosYLeft - uvb.Height))
          uvb.Location = new Point(MarginTopBottomLeftRight, vPosYLeft - uvb.Height);

        vPosYLeft = vPosYLeft - uvb.Height - MarginBetween;
      }

      if (!vPanel.Controls.Contains(uvb))
        vPanel.Controls.Add(uvb);
    }

    /// <summary>
    /// Stretches only the preferred panel along its full client edge; the other panel is sized in
    /// BoxLayout when boxes overflow into it.
    /// </summary>
    private static void UpdatePanelsDueToClientSize(ref FlickerFreePanel hPanel, ref FlickerFreePanel vPanel, BoxPlacement boxPlacement, Size clientSize)
    {
      if (boxPlacement.Equals(BoxPlacement.HorizontalPanel))
      {
        if (hPanel.Width != clientSize.Width)
          hPanel.Width = clientSize.Width;
      }
      else if (boxPlacement.Equals(BoxPlacement.VerticalPanel))
      {
        if (vPanel.Height != clientSize.Height)
          vPanel.Height = clientSize.Height;
      }
    }

    /// <summary>
    /// Keeps a running maximum of box heights or widths, which later sets the panel's thickness.
    /// </summary>
    private static void UpdatePanelDueToBoxContent(int uvbSize, ref int previousPanelSize)
    {
      if (uvbSize > previousPanelSize)
        previousPanelSize = uvbSize;
    }

    /// <summary>
    /// Shows a panel only when it holds boxes, makes it as thick as its largest box plus an inset
    /// on each side, and docks hPanel to the bottom and vPanel to the right edge. Example: a
    /// tallest row box of 60 and client height 500 give hPanel height 68 at y 432.
    /// </summary>
    private static void UpdatePanelDueToBoxContent(ref FlickerFreePanel hPanel, ref FlickerFreePanel vPanel, int maxHPanelHeight, int maxVPanelWidth, Size clientSize)
    {
      if (hPanel.Controls.Count > 0)
      {
        if (!hPanel.Visible)
          hPanel.Visible = true;
        if (hPanel.Height != maxHPanelHeight + MarginTopBottomLeftRight * 2)
          hPanel.Height = maxHPanelHeight + MarginTopBottomLeftRight * 2;
        if (hPanel.Location != new Point(0, clientSize.Height - hPanel.Height))
          hPanel.Location = new Point(0, clientSize.Height - hPanel.Height);
      }
      else
      {
        if (hPanel.Visible)
          hPanel.Visible = false;
      }

      if (vPanel.Controls.Count > 0)
      {
        if (!vPanel.Visible)
          vPanel.Visible = true;
        if (vPanel.Width != maxVPanelWidth + MarginTopBottomLeftRight * 2)
          vPanel.Width = maxVPanelWidth + MarginTopBottomLeftRight * 2;
        if (vPanel.Location != new Point(clientSize.Width - vPanel.Width, 0))
          vPanel.Location = new Point(clientSize.Width - vPanel.Width, 0);
      }
      else
      {
        if (vPanel.Visible)
          vPanel.Visible = false;
      }
    }

    /// <summary>
    /// Assigns final Locations to the boxes in hPanel, walking UserViewList in the same order as
    /// BoxLayout; currentLocation arrives as the row end reached by BoxLayout.
    /// </summary>
    private void AdjustBoxesInPanel(ref FlickerFreePanel hPanel, ref FlickerFreePanel vPanel, int currentLocation, int numSpaces, BoxPlacement boxPlacement)
    {
      // Spare width is spread over the gaps only when the row is full, as shown by boxes having
      // spilled into vPanel; otherwise boxes are packed from x 2 with 2-pixel gaps.
      if (boxPlacement.Equals(BoxPlacement.HorizontalPanel) && vPanel.Controls.Count > 0 && numSpaces > 0) 
      {
        // hPosX is 2 plus width and gap for every slot, so removing (1 + numSpaces) gaps leaves
        // the summed widths. Example: three 200-wide boxes give hPosX 608 and 600 here.
        int spaceForBoxes = currentLocation - ((1 + numSpaces) * MarginBetween);
        int spaceToFull = hPanel.Width - spaceForBoxes - (4);
        // Continuing with hPanel width 800: spaceToFull is 800 - 600 - 4 = 196 and the gap is 196
        // / 3 = 65. The first box starts at 65 + 1 = 66, so boxes sit at 66, 331 and 596 and end
        // at 796.
        this.marginBetweenAjusted = spaceToFull / numSpaces;
        this.marginRemaining = this.marginBetweenAjusted + (spaceToFull - (this.marginBetweenAjusted * numSpaces));
        currentLocation = this.marginRemaining;
      }
      else
        currentLocation = marginBetweenAjusted = MarginBetween;

      int numBoxA = 0;
      int numBoxB = 0;
      int numBoxC = 0;
      // Check all boxes to add
      foreach (UserViewBox uvb in this.UserViewList)
      {
        // Control.Contains is true only for child controls of hPanel, so boxes placed in vPanel
        // are skipped.
        if (hPanel.Contains(uvb))
        {
          // Uses the slot test from UpdateBoxLocationHorizontally. A box that owns a slot goes on
          // the top line at y 4 and advances the cursor. The first of a BoxC pair goes below, at y
          // 8 plus its height, and leaves the cursor where its partner will go.
          if ((uvb.BoxType != BoxType.BoxC) || ((uvb.BoxType == BoxType.BoxC) && (numBoxA + numBoxB) == 0 || ((uvb.BoxType == BoxType.BoxC) && (numBoxC % 2 != 0))))
          {
            var tmp = 4;
            if (uvb.Location != new Point(currentLocation, tmp))
              uvb.Location = new Point(currentLocation, tmp);

            currentLocation += uvb.Width + this.marginBetweenAjusted;
          } 
          else
          {
            var tmp = 2 * MarginTopBottomLeftRight + uvb.Height;
            if (uvb.Location != new Point(currentLocation, tmp))
              uvb.Location = new Point(currentLocation, tmp);
          }

          // These counters are local, so they only keep the slot test above in step with the boxes
          // already walked.
          UpdateNumOfBoxes(uvb, ref numBoxA, ref numBoxB, ref numBoxC, ref numSpaces);
        }
      }
    }

    /// <summary>
    /// Decides whether a box can still join the bottom row in horizontal mode. A box that opens a
    /// slot fits only while vPanel is empty and the row end plus its width and a gap stays within
    /// hPanel. The second of a BoxC pair is accepted without a width check. Example: hPosX 608,
    /// width 200 and hPanel 800 give 810, so the box goes vertical.
    /// </summary>
    private static bool LegalPlacementHorizontalPanel(UserViewBox uvb, int hNumBoxA, int hNumBoxB, int hNumBoxC, int vNumBoxA, int vNumBoxB, int vNumBoxC, int hPosX, FlickerFreePanel hPanel)
    {
      if ((uvb.BoxType != BoxType.BoxC) || (uvb.BoxType == BoxType.BoxC) && (hNumBoxC % 2 == 0) || (uvb.BoxType == BoxType.BoxC) && (hNumBoxA + hNumBoxB) == 0)
        if ((vNumBoxA + vNumBoxB + vNumBoxC) == 0 && hPosX + uvb.Width + MarginBetween <= hPanel.Width)
          return true;

      if ((uvb.BoxType == BoxType.BoxC) && (hNumBoxC % 2 != 0))
        return true;

      return false;
    }

    /// <summary>
    /// Vertical-mode counterpart. A box that opens a row or the right column fits only while hPanel
    /// is empty and vPosYRight minus its height and a gap stays at or above 0. A box completing a
    /// started row is accepted without a height check. Example: vPosYRight 150 and a 160-high box
    /// give -12, so the box moves to hPanel.
    /// </summary>
    private static bool LegalPlacementVerticalPanel(UserViewBox uvb, int hNumBoxA, int hNumBoxB, int hNumBoxC, int vNumBoxA, int vNumBoxB, int vNumBoxC, int vPosYRight)
    {
      if ((vNumBoxA == 0) || (uvb.BoxType == BoxType.BoxA) ||
          (((uvb.BoxType == BoxType.BoxB) && (vNumBoxB % 2 == 0)) ||
           ((uvb.BoxType == BoxType.BoxC) && (vNumBoxB % 2 == 0) && (vNumBoxC % 2 == 0)) ||
           ((uvb.BoxType == BoxType.BoxC) && (vNumBoxB % 2 != 0) && (vNumBoxC > 1) && (vNumBoxC % 2 == 0))))
        if ((hNumBoxA + hNumBoxB + hNumBoxC) == 0 && vPosYRight - uvb.Height - MarginBetween >= 0)
          return true;

      if (((uvb.BoxType == BoxType.BoxB) && (vNumBoxB % 2 != 0)) || ((uvb.BoxType == BoxType.BoxC) && (vNumBoxC % 2 != 0)) || ((uvb.BoxType == BoxType.BoxC) && (vNumBoxB % 2 != 0) && (vNumBoxC == 0)))
        return true;

      return false;
    }

    /// <summary>
    /// Runs one full placement pass. Horizontal mode fills the bottom row from the left and sends
    /// boxes that fail the fit check to vPanel; vertical mode fills the right column from the
    /// bottom and sends overflow to hPanel.
    /// </summary>
    private void BoxLayout(ref FlickerFreePanel hPanel, ref FlickerFreePanel vPanel, BoxPlacement boxPlacement, Size clientSize)
    {
      UpdatePanelsDueToClientSize(ref hPanel, ref vPanel, boxPlacement, clientSize);

      int hPosX = MarginBetween;

      // Vertical cursors start one inset above the bottom of vPanel, whose height in vertical mode
      // was just set to the client height.
      int vPosYLeft = vPanel.Height - MarginTopBottomLeftRight;
      int vPosYRight = vPosYLeft;

      int hNumBoxA = 0;
      int hNumBoxB = 0;
      int hNumBoxC = 0;

      int vNumBoxA = 0;
      int vNumBoxB = 0;
      int vNumBoxC = 0;

      int numSpaces = 0;
      int vNumSpaces = 0;

      int horizontalSize = 0;
      int verticalSize = 0;
      int numPanelsFull = 0;

      // Check all boxes to add
      foreach (UserViewBox uvb in this.UserViewList)
      {
        if (boxPlacement.Equals(BoxPlacement.HorizontalPanel))
        // Start in the lower left corner and add items to the right,
        // go vertical if horizontal filled up
        {
          if (LegalPlacementHorizontalPanel(uvb, hNumBoxA, hNumBoxB, hNumBoxC, vNumBoxA, vNumBoxB, vNumBoxC, hPosX, hPanel))
          {
            UpdateBoxLocationHorizontally(uvb, ref hPanel, ref hPosX, hNumBoxA, hNumBoxB, hNumBoxC);
            UpdateNumOfBoxes(uvb, ref hNumBoxA, ref hNumBoxB, ref hNumBoxC, ref numSpaces);
            UpdatePanelDueToBoxContent(uvb.Height, ref horizontalSize);
          }
          else
          {
            // The first overflow box resizes vPanel to end above the bottom row and restarts both
            // cursors there, using the tallest row box so far; numPanelsFull makes later overflow
            // boxes skip this. Example: client height 500 and row height 60 give 432.
            if (numPanelsFull == 0)
            {
              vPanel.Height = clientSize.Height - horizontalSize - (MarginTopBottomLeftRight * 2);
              vPosYLeft = vPosYRight = clientSize.Height - horizontalSize - (MarginTopBottomLeftRight * 2);
            }

            UpdateBoxLocationVertically(uvb, ref vPanel, ref vPosYLeft, ref vPosYRight, vNumBoxA, vNumBoxB, vNumBoxC);
            UpdateNumOfBoxes(uvb, ref vNumBoxA, ref vNumBoxB, ref vNumBoxC, ref vNumSpaces);
            UpdatePanelDueToBoxContent(uvb.Width, ref verticalSize);
            numPanelsFull++;
          }
        }
        else if (boxPlacement.Equals(BoxPlacement.VerticalPanel))
        // Start in the upper right corner and add items to the left,
        // go horizontal if vertical filled up
        {
          if (LegalPlacementVerticalPanel(uvb, hNumBoxA, hNumBoxB, hNumBoxC, vNumBoxA, vNumBoxB, vNumBoxC, vPosYRight))
          {
            UpdateBoxLocationVertically(uvb, ref vPanel, ref vPosYLeft, ref vPosYRight, vNumBoxA, vNumBoxB, vNumBoxC);
            UpdateNumOfBoxes(uvb, ref vNumBoxA, ref vNumBoxB, ref vNumBoxC, ref vNumSpaces);
            UpdatePanelDueToBoxContent(uvb.Width, ref verticalSize);
          }
          else
          {
            if (numPanelsFull == 0)
            {
              // Narrows hPanel so the bottom row stops short of the right column, using the widest
              // vertical box so far plus two insets.
              hPanel.Width = clientSize.Width - verticalSize - (MarginTopBottomLeftRight * 2);
            }

            UpdateBoxLocationHorizontally(uvb, ref hPanel, ref hPosX, hNumBoxA, hNumBoxB, hNumBoxC);
            UpdateNumOfBoxes(uvb, ref hNumBoxA, ref hNumBoxB, ref hNumBoxC, ref numSpaces);
            UpdatePanelDueToBoxContent(uvb.Height, ref horizontalSize);
          }
        }
      }

      // Sizes, docks and shows or hides both panels from the largest box dimensions, then
      // positions the row boxes, whose Locations were not set during the pass.
      UpdatePanelDueToBoxContent(ref hPanel, ref vPanel, horizontalSize, verticalSize, clientSize);
      AdjustBoxesInPanel(ref hPanel, ref vPanel, hPosX, numSpaces, boxPlacement);
    }

    /// <summary>
    /// Public entry for layout; after a box change both panels are emptied and refilled from the
    /// current list.
    /// </summary>
    public void UpdateUserViewBoxPositions(
        ref FlickerFreePanel hPanel,
        ref FlickerFreePanel vPanel,
        BoxPlacement boxPlacement,
        Size clientSize,
        bool forceUpdate)
    {
      // Lays out again only on a resize, a change in box count or a forced update, and for an
      // empty list only when the box count changed.
      if ((((this.ClientSize != clientSize) || (this.NumberOfBoxesChanged))
                || forceUpdate) && ((this.UserViewList.Count > 0) || this.NumberOfBoxesChanged))
      {
        // Clearing both panels detaches boxes removed from the list and lets every remaining box
        // be re-added to whichever panel it now fits.
        if (this.NumberOfBoxesChanged)
        {
          hPanel.Controls.Clear();
          vPanel.Controls.Clear();
        }

        // Resetting the flag and storing the size before layout means a later call with the same
        // size and no box change does nothing unless forced.
        this.NumberOfBoxesChanged = false;
        this.ClientSize = clientSize;

        this.BoxLayout(ref hPanel, ref vPanel, boxPlacement, clientSize);
      }

      // This runs even when layout was skipped, so a panel left without boxes is hidden.
      if (hPanel.Controls.Count == 0)
      {
        hPanel.Visible = false;
      }

      if (vPanel.Controls.Count == 0)
      {
        vPanel.Visible = false;
      }
    }
  }
}
