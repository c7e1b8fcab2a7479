/*
 * Shows, updates and closes one shared loudness-scaling responder in response to events from
 * LoudnessScalingEventHandler.Instance. The constructor subscribes the handlers. Play events
 * create and show the responder, stop events close it and clear the static reference, and the
 * remaining events turn the current display mode into a new LsResponderState. Each change is
 * marshaled the same way: a caller off the responder's dispatcher thread queues the matching
 * _NoThreading method with BeginInvoke, and that method checks for null again because the
 * responder may have been closed in the meantime. LsResponderState pairs a display mode with an
 * OK-button flag and compares by a code built from both, so an unchanged state is never
 * reassigned.
 */
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    // The delegate: BriteMex.Plugin.Action (101, an outer namespace) would be found first.
    using Action = System.Action;

  /// <summary>
  /// This class is responsible for showing/hiding the responder screen and
  /// switching between states based on events in the view domain.
  /// </summary>
  internal class LoudnessScalingResponderController
  {
    /// <summary>
    /// Static, so every controller instance drives the same responder; it starts with three
    /// categories, and after a stop it is rebuilt by ShowResponder.
    /// </summary>
    private static LoudnessScalingResponder theResponder =
      LoudnessScalingResponder.CreateResponder(LsCategoryCount.Three);

    /// <summary>
    /// The control that is handed to the responder as its main window.
    /// </summary>
    private readonly UserControl mainWindow;

    /// <summary>
    /// Instantiate a new responder controller. It handles showing and hiding the
    /// responder based on loudness scaling events.
    /// </summary>
    internal LoudnessScalingResponderController(UserControl mainWindow)
    {
      // Kept so it can be assigned as the responder's MainWindow each time the responder is shown.
      this.mainWindow = mainWindow;

      LoudnessScalingEventHandler.Instance.PlayEvent +=
        new EventHandler<EventArgs>(OnPlayEvent);
      LoudnessScalingEventHandler.Instance.ManualPlayEvent +=
        new EventHandler<EventArgs>(OnManualPlayEvent);
      LoudnessScalingEventHandler.Instance.ShowCategoryScoreScreenEvent +=
        new EventHandler<EventArgs>(ShowNotReadyToScore);
      LoudnessScalingEventHandler.Instance.ShowThrSearchScreenEvent +=
        new EventHandler<EventArgs>(ShowThrScreen);
      LoudnessScalingEventHandler.Instance.ShowUclSearchScreenEvent +=
        new EventHandler<EventArgs>(ShowUclScreen);
      LoudnessScalingEventHandler.Instance.ScoreAndContinueEvent +=
        new EventHandler<EventArgs>(OnScoreAndContinue);
      LoudnessScalingEventHandler.Instance.AllowScoreEvent +=
        new EventHandler<EventArgs>(AllowScore);
      LoudnessScalingEventHandler.Instance.DisallowScoreEvent +=
        new EventHandler<EventArgs>(DisallowScore);
      LoudnessScalingEventHandler.Instance.StopEvent +=
        new EventHandler<EventArgs>(NullifyResponder);
    }

    #region Events


    private void OnPlayEvent(object sender, EventArgs e)
    {
      // An automatic play opens on the press-OK-to-start screen.
      ShowResponder(LoudnessScalingDisplay.PressOkToStart);
    }

    private void OnManualPlayEvent(object sender, EventArgs e)
    {
      // A manual play skips the start screen and goes straight to scoring.
      ShowResponder(LoudnessScalingDisplay.ReadyToScore);
    }



    private void ShowResponder(LoudnessScalingDisplay startDisplay)
    {
      if (theResponder == null)
      {
        // After NullifyResponder has cleared the field, the next play event builds a fresh
        // responder with the parameterless constructor rather than CreateResponder.
        theResponder = new LoudnessScalingResponder();
      }

      // The category count is read from the current configuration on every show, so configuration
      // changes made while no responder existed take effect here.
      theResponder.CategoryCount =
        AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.CategoryCount;
      theResponder.MainWindow = mainWindow;
      // The start state is set before Show, so the responder first appears in the requested
      // display.
      SetResponderState(new LsResponderState(startDisplay));

      // The responder is shown without being activated.
      theResponder.ShowActivated = false;
      theResponder.Show();
    }

    #endregion //Events

    #region Destroyers



    private void NullifyResponder(object sender, EventArgs e)
    {
      NullifyResponder();
    }

    internal void NullifyResponder()
    {
      if (theResponder == null)
      {
        return;
      }

      // CheckAccess is false on any thread other than the responder's own; the close is then only
      // queued, and this method returns before the responder has closed.
      if (!theResponder.Dispatcher.CheckAccess())
      {
        theResponder.Dispatcher.BeginInvoke(new Action(NullifyResponder_NoThreading),
                                            null);
        return;
      }

      NullifyResponder_NoThreading();
    }

    private void NullifyResponder_NoThreading()
    {
      // Checked again because an earlier queued close may already have cleared the field before
      // this call runs.
      if (theResponder == null)
      {
        return;
      }

      // Close comes before clearing the field, so the next play event knows to build a new
      // responder.
      theResponder.Close();
      theResponder = null;
    }

    #endregion //Destroyers
    #region Drawers

    private void AllowScore(object sender, EventArgs e)
    {
      // These handlers return at once when no responder exists, such as after a stop event.
      if (theResponder == null)
      {
        return;
      }
      if (!theResponder.Dispatcher.CheckAccess())
      {
        theResponder.Dispatcher.BeginInvoke(
          new Action(AllowScore_NoThreading), null);
        return;
      }
      AllowScore_NoThreading();
    }

    private void AllowScore_NoThreading()
    {
      if (theResponder == null)
      {
        return;
      }
      // Scoring screens move to ReadyToScore, which the constructor gives an enabled OK button;
      // start and measurement screens keep their mode and only enable OK. Any other mode throws.
      switch (theResponder.State.DisplayMode)
      {
        case LoudnessScalingDisplay.ReadyToScore:
        case LoudnessScalingDisplay.NotReadyToScore:
          ShowReadyToScore();
          break;

        case LoudnessScalingDisplay.PressOkToStart:
        case LoudnessScalingDisplay.MeasureHtl:
        case LoudnessScalingDisplay.MeasureUcl:
          EnableOkButton();
          break;

        default: throw new ArgumentOutOfRangeException("Unknown LSDisplayMode: " +
                                                       theResponder.State.DisplayMode);
      }
    }

    private void DisallowScore(object sender, EventArgs e)
    {
      if (theResponder == null)
      {
        return;
      }
      if (!theResponder.Dispatcher.CheckAccess())
      {
        theResponder.Dispatcher.BeginInvoke(
          new Action(DisallowScore_NoThreading), null);
        return;
      }
      DisallowScore_NoThreading();
    }

    private void DisallowScore_NoThreading()
    {
      if (theResponder == null)
      {
        return;
      }
      // Scoring screens fall back to NotReadyToScore, measurement screens keep their mode with OK
      // disabled, and the start screen is left unchanged.
      switch (theResponder.State.DisplayMode)
      {
        case LoudnessScalingDisplay.ReadyToScore:
        case LoudnessScalingDisplay.NotReadyToScore:
          ShowNotReadyToScore();
          break;

        case LoudnessScalingDisplay.MeasureHtl:
        case LoudnessScalingDisplay.MeasureUcl:
          DisableOkButton();
          break;

        case LoudnessScalingDisplay.PressOkToStart:
          break;

        default: throw new ArgumentOutOfRangeException("Unknown LSDisplayMode: " +
                                                       theResponder.State.DisplayMode);
      }
    }

    private void OnScoreAndContinue(object sender, EventArgs e)
    {
      if (theResponder == null)
      {
        return;
      }
      if (!theResponder.Dispatcher.CheckAccess())
      {
        theResponder.Dispatcher.BeginInvoke(new Action(OnScoreAndContinue_NoThreading),
                                            null);
        return;
      }

      OnScoreAndContinue_NoThreading();
    }

    private void OnScoreAndContinue_NoThreading()
    {
      if (theResponder == null)
      {
        return;
      }
      // Scoring and continuing uses the same mapping as DisallowScore, so the next score needs a
      // fresh AllowScore event.
      switch (theResponder.State.DisplayMode)
      {
        case LoudnessScalingDisplay.ReadyToScore:
        case LoudnessScalingDisplay.NotReadyToScore:
          ShowNotReadyToScore();
          break;

        case LoudnessScalingDisplay.MeasureHtl:
        case LoudnessScalingDisplay.MeasureUcl:
          DisableOkButton();
          break;

        case LoudnessScalingDisplay.PressOkToStart:
          break;

        default: throw new ArgumentOutOfRangeException("Unknown LSDisplayMode: " +
                                                       theResponder.State.DisplayMode);
      }
    }

    private void ShowReadyToScore()
    {
      // The constructor leaves OkButtonEnabled true, so both scoring displays carry an enabled OK
      // button.
      SetResponderState(new LsResponderState(LoudnessScalingDisplay.ReadyToScore));
    }

    private void ShowNotReadyToScore()
    {
      SetResponderState(new LsResponderState(LoudnessScalingDisplay.NotReadyToScore));
    }


    /// <summary>
    /// Handler for ShowCategoryScoreScreenEvent; a category-score screen opens as not ready to
    /// score.
    /// </summary>
    private void ShowNotReadyToScore(object sender, EventArgs e)
    {
      ShowNotReadyToScore();
    }


    private void ShowThrScreen(object sender, EventArgs e)
    {
      // Search screens open with OK disabled; AllowScore later enables it without changing the
      // mode.
      SetResponderState(new LsResponderState(LoudnessScalingDisplay.MeasureHtl)
      { OkButtonEnabled = false });
    }

    private void ShowUclScreen(object sender, EventArgs e)
    {
      SetResponderState(new LsResponderState(LoudnessScalingDisplay.MeasureUcl)
      { OkButtonEnabled = false });
    }

    private void EnableOkButton()
    {
      // Reads theResponder without a null check; it is reached only from the _NoThreading methods,
      // which have already checked it.
      var newLsState = new LsResponderState(theResponder.State.DisplayMode) { OkButtonEnabled = true };
      SetResponderState(newLsState);
    }

    private void DisableOkButton()
    {
      var newLsState = new LsResponderState(theResponder.State.DisplayMode) { OkButtonEnabled = false };
      SetResponderState(newLsState);
    }

    private void SetResponderState(LsResponderState state)
    {
      if (theResponder == null)
      {
        return;
      }

      if (!theResponder.Dispatcher.CheckAccess())
      {
        // The lambda captures the state object, so the queued call applies exactly the state built
        // by the caller.
        theResponder.Dispatcher.BeginInvoke(new Action(() => SetResponderState_NoThreading(state)),
                                            null);
        return;
      }

      SetResponderState_NoThreading(state);
    }

    private void SetResponderState_NoThreading(LsResponderState state)
    {
      // The assignment is skipped when the mode and the button flag both match the current state.
      if (!LsResponderState.GetEquality(theResponder.State, state))
      {
        theResponder.State = state;
      }
    }
    #endregion //Drawers

    #region Updates

    internal void PersistResponderSettings()
    {
      // Does nothing when no responder is open.
      if (theResponder != null)
        theResponder.PersistSettings();
    }

    internal void UpdateControl(IConfiguration config)
    {
      // Updates an open responder at once; a closed one picks up the value from the configuration
      // in ShowResponder.
      if (theResponder != null)
        theResponder.CategoryCount = config.LoudnessScalingMeasurementSettings.CategoryCount;
    }
    #endregion //Updates
  }

  /// <summary>
  /// Value holder that the controller swaps into the responder.
  /// </summary>
  public class LsResponderState : ILoudnessScalingResponderState
  {
    private LoudnessScalingDisplay displayMode;

    public LoudnessScalingDisplay DisplayMode
    {
      get { return displayMode; }
      set { displayMode = value; }
    }

    public bool OkButtonEnabled
    {
      get { return okButtonEnabled; }
      set { okButtonEnabled = value; }
    }
    private bool okButtonEnabled;

    public LsResponderState(LoudnessScalingDisplay displayMode)
    {
      this.displayMode = displayMode;
      // New states enable the OK button unless an initializer sets it to false.
      OkButtonEnabled = true;
    }

    public override bool Equals(object obj)
    {
      var state = obj as LsResponderState;
      if (state == null) return false;

      // Equality compares codes: for a mode whose integer value is 3, an enabled button gives 31
      // and a disabled one gives 32, so two states are equal when their mode and flag give the
      // same code.
      return GetHashCode() == obj.GetHashCode();
    }


    public override int GetHashCode()
    {
      // 1 for enabled and 2 for disabled keeps the flag in the last digit, below the mode's tens.
      int enabledCode = OkButtonEnabled ? 1 : 2;
      int mode = (int)DisplayMode;
      return mode * 10 + enabledCode;
    }

    internal static bool GetEquality(ILoudnessScalingResponderState state1,
                                     ILoudnessScalingResponderState state2)
    {
      // Two nulls count as equal, and a null paired with a non-null does not.
      if (state1 == null)
      {
        return state2 == null;
      }

      // Delegates to state1's Equals, so for an LsResponderState any argument that is not an
      // LsResponderState is unequal.
      return state1.Equals(state2);
    }
  }
}
