/*
 * Keeps the loudness-scaling tab view in step with measurement events. The constructor subscribes
 * to the data-changed, data-cleared, play, manual-play and new-session events of
 * LoudnessScalingEventHandler.Instance. Each handler collects measurement settings or current data
 * and hands them to LsTabSelectionView. The internal methods let other code push license state,
 * add an empty tab or prune tabs. Every call into the view is queued on the view's dispatcher with
 * BeginInvoke when made from another thread, and runs directly otherwise.
 */
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.LoudnessScaling;
using System;

namespace BriteMex.Plugin.Aud.UI
{
    // The delegate: BriteMex.Plugin.Action (101, an outer namespace) would be found first.
    using Action = System.Action;

  internal class LoudnessScalingTabController
  {
    private readonly LsTabSelectionView myTabView;

    internal LoudnessScalingTabController(LsTabSelectionView tabView)
    {
      myTabView = tabView;
      // DataCleared carries EventArgs<RightLeft>, but the shared handler accepts plain EventArgs
      // and ignores which side was cleared, so both sides are reloaded.
      LoudnessScalingEventHandler.Instance.DataChanged +=
        new EventHandler<EventArgs>(OnDataChangedOrCleared);
      LoudnessScalingEventHandler.Instance.DataCleared +=
        new EventHandler<EventArgs<RightLeft>>(OnDataChangedOrCleared);
      LoudnessScalingEventHandler.Instance.PlayEvent +=
        new EventHandler<EventArgs>(UpdateTabsOnPlayEvent);
      LoudnessScalingEventHandler.Instance.ManualPlayEvent +=
        new EventHandler<EventArgs>(UpdateTabsOnPlayEvent);
      LoudnessScalingEventHandler.Instance.NewSessionWithoutDataLoadingEvent +=
        new EventHandler<EventArgs>(OnNewSessionWithoutDataLoading);
    }

    /// <summary>
    /// Handling the case where a new measurement session is started, but no
    /// historical data is loaded in before active data. Since there are no data
    /// to populate the tab with, the connected audiometer's measurement settings
    /// are used.
    /// </summary>
    private void OnNewSessionWithoutDataLoading(object sender, EventArgs e)
    {
      var audiometer = AudService.Instance.Audiometer;
      // The handler returns at once without an audiometer or when it is not connected, leaving the
      // tabs as they are.
      if (audiometer == null || !audiometer.Connected) return;

      // Both the clear and the update go through BeginInvoke in this order when off-thread, so the
      // view is cleared before the new settings arrive.
      if (!myTabView.Dispatcher.CheckAccess())
        myTabView.Dispatcher.BeginInvoke(new Action(() => myTabView.Clear()), null);
      else
        myTabView.Clear();
      audiometer.GetMeasurementSettings(out IMeasurementSettings ms);
      // One settings object serves as both arguments; the cast throws InvalidCastException if it
      // does not also implement IDeltaMeasurementSettings.
      UpdateTabs(ms, (IDeltaMeasurementSettings)ms);
    }

    private void OnDataChangedOrCleared(object sender, EventArgs e)
    {
      // The left side feeds the blue data and the right side feeds the red data.
      var blueData = LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Left);
      var redData = LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Right);
      UpdateTabs(blueData, redData);
    }

    internal void UpdateTabs(IMeasurementSettings ms, IDeltaMeasurementSettings deltaMs)
    {
      if (!myTabView.Dispatcher.CheckAccess())
      {
        myTabView.Dispatcher.BeginInvoke(new Action(() => myTabView.Update(ms, deltaMs)),
                                         null);
        return;
      }

      myTabView.Update(ms, deltaMs);
    }

    internal void UpdateTabs(bool isLicensed)
    {
      if (!myTabView.Dispatcher.CheckAccess())
      {
        myTabView.Dispatcher.BeginInvoke(new Action(() => myTabView.Update(isLicensed)),
                                         null);
        return;
      }

      myTabView.Update(isLicensed);
    }

    private void UpdateTabsOnPlayEvent(object sender, EventArgs e)
    {
      // The settings are read on the calling thread before any marshaling, so the view receives
      // the values current when the play event fired.
      var audiometer = AudService.Instance.Audiometer;
      audiometer.GetMeasurementSettings(out IMeasurementSettings ms);
      if (!myTabView.Dispatcher.CheckAccess())
      {
        myTabView.Dispatcher.BeginInvoke(new Action(
          () => myTabView.UpdateOnPlayEvent(ms)), null);
        return;
      }
      myTabView.UpdateOnPlayEvent(ms);
    }

    /// <summary>
    /// Overload for the per-side data, used after data changes or is cleared.
    /// </summary>
    private void UpdateTabs(LoudnessScalingData blueData, LoudnessScalingData redData)
    {
      if (!myTabView.Dispatcher.CheckAccess())
      {
        myTabView.Dispatcher.BeginInvoke(new Action(() => myTabView.Update(blueData, redData)),
                                         null);
        return;
      }

      myTabView.Update(blueData, redData);
    }

    internal void PossiblyAddEmptyTab()
    {
      if (!myTabView.Dispatcher.CheckAccess())
      {
        myTabView.Dispatcher.BeginInvoke(new Action(() => myTabView.PossiblyAddEmptyTab()),
                                         null);
        return;
      }

      myTabView.PossiblyAddEmptyTab();
    }

    /// <summary>
    /// The flag is passed through unchanged; its meaning rests with LsTabSelectionView.Prune.
    /// </summary>
    internal void Prune(bool keepTheFreshItem)
    {
      if (!myTabView.Dispatcher.CheckAccess())
      {
        myTabView.Dispatcher.BeginInvoke(new Action(() => myTabView.Prune(keepTheFreshItem)),
                                         null);
        return;
      }

      myTabView.Prune(keepTheFreshItem);
    }
  }
}
