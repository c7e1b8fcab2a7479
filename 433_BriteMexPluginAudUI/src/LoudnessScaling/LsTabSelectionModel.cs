/*
 * Keeps the ordered list of loudness-scaling result tabs shown by LsTabSelectionView, and decides
 * which tab is selected and which one tab is marked Fresh. Three entry points drive it: a change
 * of measurement settings (Update with settings and delta), a play event (UpdateOnPlayEvent), and
 * incoming left/right result data (Update with blue and red data). Each entry point either reuses
 * a matching tab or builds a new one through CreateAndSelectTab. Every selection goes both to the
 * view and to LoudnessScalingTestHandler's current tab, which later calls read back as the
 * starting point. The Manual method has its own rules, based on each side's action id and its age.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using BriteMex.Diagnostics;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;




namespace BriteMex.Plugin.Aud.UI.LoudnessScaling
{
    //
    // --------------------------------------------------------------------------------
    //
    public class LsTabSelectionModel : INotifyPropertyChanged
    {
        /// <summary>
        /// View whose current item and tab control SelectTab writes to; it must be assigned before
        /// any path that selects a tab runs, or those paths fail on a null reference.
        /// </summary>
        internal LsTabSelectionView MyView;

        //
        // --------------------------------------------------------------------------------
        //
        public ObservableCollection<LsTabItem> SelectionTabCollection
        {
            get
            {
                return tabCollection;
            }
            // Only replacing the whole collection raises PropertyChanged here; Add, Insert and
            // Remove on the existing instance rely on ObservableCollection's own change events
            // instead.
            set
            {
                // This is just to notify WPF bindings
                // that we have replaced selection.
                tabCollection = value;
                RaisePropertyChanged("SelectionTabCollection");
            }
        }



        //
        // --------------------------------------------------------------------------------
        //
        private void AddToTabCollection(LsTabItem tabItem, RightLeft rl)
        {
            // Insert item in tabs either in front or at the end
            // of the collection of tabs.
            if(rl == RightLeft.Right)
            {
                tabCollection.Add(tabItem);
            }
            else
            {
                tabCollection.Insert(0, tabItem);
            }
        }



        //
        // --------------------------------------------------------------------------------
        //
        internal void ClearTabCollection()
        {
            // Assigning a new instance goes through the property setter, so bindings are told the
            // collection object itself has changed.
            SelectionTabCollection = new ObservableCollection<LsTabItem>();
        }



        //
        // --------------------------------------------------------------------------------
        //
        private void RemoveFromTabCollection(LsTabItem tabItem)
        {
            // Remove item from the collection of tabs.
            tabCollection.Remove(tabItem);

            // Once the last tab is gone, the handler's current tab is reset to null so it does not
            // keep pointing at a removed tab. Later calls such as UpdateManual and
            // PossiblyAddEmptyTab then return early.
            if(tabCollection.Count == 0)
            {
                LoudnessScalingTestHandler.Instance.SetCurrentTab(null);
            }
        }



        private ObservableCollection<LsTabItem> tabCollection = new ObservableCollection<LsTabItem>();

        //
        // --------------------------------------------------------------------------------
        //
        public LsTabSelectionModel() : base()
        {
        }




        //
        // --------------------------------------------------------------------------------
        //
        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot make the invocation fail.
            PropertyChangedEventHandler handler = PropertyChanged;

            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;

        //
        // --------------------------------------------------------------------------------
        //
        internal void Update(IMeasurementSettings ms, IDeltaMeasurementSettings deltaMs)
        {
            // With manual entry switched on in the general settings, settings changes never touch
            // the tabs.
            if(AudService.Instance.Configuration.GeneralMeasurementSettings.ManualEntry)
            {
                return;
            }
            bool newTransducer = MeasurementSettingsHelper.NewValueTransducer(deltaMs, Channel.C1);
            bool newSignal     = MeasurementSettingsHelper.NewValueSignal    (deltaMs, Channel.C1);
            bool newMethod     = MeasurementSettingsHelper.NewValueLsMethod  (deltaMs);
            bool newAided      = MeasurementSettingsHelper.NewValueAidedCondition(deltaMs);

            // The tabs are reconsidered only when the transducer or signal on channel C1, the
            // method, or the aided condition changed. Any other change to the settings is ignored.
            if(newTransducer == false && newSignal == false && newMethod == false && newAided == false)
            {
                return;
            }
            TransducerSelection        transducer     = MeasurementSettingsHelper.GetValueTransducer(ms, Channel.C1);
            Signal                     signal         = MeasurementSettingsHelper.GetValueSignal    (ms, Channel.C1);
            // The method comes from the loudness-scaling configuration, not from ms, unlike the
            // other three values.
            LoudnessScalingMethod      method         = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.Method;
            AidedConditionSimple       aided          = MeasurementSettingsHelper.GetValueAidedConditionSimple(ms);

            if(method != LoudnessScalingMethod.Manual)
            {
                UpdateNonManual(transducer, signal, method, aided);
            }
            else
            {
                RightLeft?         side           = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.GetSideToBeMeasured();

                if(side.HasValue == false)
                {
                    // WriteErrorAndFail reports the condition; the return keeps the method from
                    // using a side that has no value.
                    OdsTrace.Instance.WriteErrorAndFail("Update(IMeasurementSettings ms) says: There are no ears to measure!");

                    return;
                }
                UpdateManual(transducer, signal, aided, side.Value);
            }
        }


        private void UpdateNonManual(TransducerSelection transducer, Signal signal, LoudnessScalingMethod method, AidedConditionSimple aidedCondition)
        {
            // Can there be other tabs with the same options?
            // We can have max one item that is Fresh.
            var tabs = LsTabItem.GetMatch(SelectionTabCollection, transducer, signal, method, aidedCondition).Where(tab => tab.HasOldData == false).ToList();
            int q = tabs.Count();

            if(q == 0)
            {
                CreateAndSelectTab(transducer, signal, method, aidedCondition);
            }
            if(q == 1)
            {
                LsTabItem tabItem = tabs.Single();

                SetFreshTab (tabItem);
                SelectTab   (tabItem);
            }
            if(q > 1)
            {
                LsTabItem tabItem = GetMatchingTab_TieBreak(tabs);

                SetFreshTab(tabItem);
            }
        }



        private LsTabItem GetMatchingTab_TieBreak(List<LsTabItem> tabs)
        {
            // When exactly one candidate has no data, that one wins. For example, with three
            // candidates of which two have data, the third is returned; with zero or two such
            // tabs, the first candidate in collection order is returned.
            IEnumerable<LsTabItem> tabsOldest = tabs.Where(tab => tab.HasData == false).ToList();
            int p = tabsOldest.Count();

            if(p == 1)
            {
                return tabsOldest.Single();
            }
            // "Univariate" tie-break, return the first
            return tabs.First();
        }


        private void UpdateManual(TransducerSelection transducer, Signal signal, AidedConditionSimple aidedCondition, RightLeft side)
        {
            // An empty collection always gets a first Manual tab, whatever the current tab says.
            if(SelectionTabCollection.Count == 0)
            {
                CreateAndSelectTab(transducer, signal, LoudnessScalingMethod.Manual, aidedCondition);

                return;
            }

            LsTabItem tabItem = LoudnessScalingTestHandler.Instance.GetCurrentTab();

            if(tabItem == null)
            {
                return;
            }
            // A current tab that already holds young data for the side being measured is kept, so
            // no new tab is created.
            if(tabItem.HasYoungData(side) == true)
            {
                return;
            }
            // The current tab is also kept when it still matches the new Manual settings and holds
            // no old data. Otherwise, for example after a transducer change or once its data has
            // aged, a new Manual tab is created and selected.
            bool tabMatchBool = LsTabItem.GetMatch(SelectionTabCollection, transducer, signal, LoudnessScalingMethod.Manual, aidedCondition).ToList().Any(tab => tab == tabItem);
            bool tabIsOld     = tabItem.HasOldData;

            if(tabMatchBool == true && tabIsOld == false)
            {
                return;
            }
            CreateAndSelectTab(transducer, signal, LoudnessScalingMethod.Manual, aidedCondition);
        }



        //
        // --------------------------------------------------------------------------------
        //
        internal void UpdateOnPlayEvent(IMeasurementSettings ms)
        {
            // The side to measure is read from the configuration, not from ms.
            RightLeft? sideToMeasure = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.GetSideToBeMeasured();

            if(sideToMeasure.HasValue == false)
            {
                OdsTrace.Instance.WriteErrorAndFail("There are no ears to measure!");

                return;
            }

            LsTabItem current = LoudnessScalingTestHandler.Instance.GetCurrentTab();

            // First choice: the current tab itself, if MakeMeasurementHere accepts it. For a side
            // with no real data, its action id is cleared before the tab is made Fresh, so an
            // empty stored result does not stay linked to the tab.
            if(MakeMeasurementHere(current, sideToMeasure.Value, ms) == true)
            {
                if(ContainsRealData(current, sideToMeasure.Value) == false)
                {
                    current.ClearActionId(sideToMeasure.Value);
                }
                SetFreshTab(current);

                return;
            }
            // Second choice, used only when the current tab is missing or not Fresh: the Fresh
            // tab, if one exists and is accepted. It is selected but not re-marked, since it is
            // already Fresh.
            if(current == null || current.Fresh == false)
            {
                LsTabItem freshItem = GetFreshItem_AllowNone();

                if(freshItem != null)
                {
                    if(MakeMeasurementHere(freshItem, sideToMeasure.Value, ms) == true)
                    {
                        SelectTab(freshItem);

                        return;
                    }
                }
            }

            // Last resort: a new tab built from the present settings, which also makes all other
            // tabs unfresh.
            TransducerSelection        transducerSelection = MeasurementSettingsHelper.GetValueTransducer(ms, Channel.C1);
            Signal                     signal              = MeasurementSettingsHelper.GetValueSignal    (ms, Channel.C1);
            LoudnessScalingMethod      method              = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.Method;
            AidedConditionSimple       aidedCondition      = MeasurementSettingsHelper.GetValueAidedConditionSimple(ms);

            CreateAndSelectTab(transducerSelection, signal, method, aidedCondition);
        }

        private bool MakeMeasurementHere(LsTabItem tab, RightLeft sideToMeasure, IMeasurementSettings ms)
        {
            // The Manual branch depends on the method in ms. The matching below uses the method in
            // the configuration.
            if(ms.MeasCond.LsMethod == LoudnessScalingMethod.Manual)
            {
                return MakeMeasurementHere_Manual(tab, ms);
            }

            if(tab == null)
            {
                return false;
            }
            // For a non-manual method, the tab is refused when the side to measure already holds
            // real data, or when the other side's action id counts as old for TimeSpanUtil.IsOld.
            // Otherwise the tab's settings must match the current ones.
            if(ContainsRealData(tab.GetActionId(sideToMeasure)))
            {
                return false;
            }
            RightLeft otherSide = EnumHelper.GetOtherSide(sideToMeasure);

            DateTime? otherSideActionId = tab.GetActionId(otherSide);

            if(otherSideActionId.HasValue && BriteMex.Utility.TimeSpanUtil.IsOld(otherSideActionId.Value))
            {
                return false;
            }

            TransducerSelection         transducer             = MeasurementSettingsHelper.GetValueTransducer      (ms, Channel.C1);
            Signal                      signal                 = MeasurementSettingsHelper.GetValueSignal          (ms, Channel.C1);
            LoudnessScalingMethod       method                 = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.Method;
            AidedConditionSimple        aidedCondition         = MeasurementSettingsHelper.GetValueAidedConditionSimple(ms);

            return tab.Matches(transducer, signal, method, aidedCondition);
        }

        //
        // --------------------------------------------------------------------------------
        //
        private static bool ContainsRealData(DateTime? actionId)
        {
            if(actionId == null)
            {
                return false;
            }
            // An action id without a stored record is counted as real data, so a tab with a
            // dangling id is treated as occupied. Only a null id, or a stored record that reports
            // IsEmpty, counts as no data.
            LoudnessScalingData lsData = LoudnessScalingValueHandler.Instance.QuerySingleLsData(actionId.Value);

            if(lsData == null)
            {
                return true;
            }
            return lsData.IsEmpty == false;
        }

        //
        // --------------------------------------------------------------------------------
        //
        private static bool ContainsRealData(LsTabItem tab, RightLeft side)
        {
            return ContainsRealData(tab.GetActionId(side));
        }



        //
        // --------------------------------------------------------------------------------
        //
        private bool MakeMeasurementHere_Manual(LsTabItem tab, IMeasurementSettings ms)
        {
            if(tab == null)
            {
                return false;
            }
            // The side here comes from the signal output in ms, not from the configured side to
            // measure.
            RightLeft measuredSide = EnumUtil.GetSide(ms.MeasCond.SignalOutput1);

            DateTime? lastActionId = tab.GetActionId(measuredSide);

            // A tab is refused when either side holds an action id that IsOld reports as old.
            if(lastActionId.HasValue && BriteMex.Utility.TimeSpanUtil.IsOld(lastActionId.Value))
            {
                return false;
            }

            RightLeft otherSide = EnumHelper.GetOtherSide(measuredSide);

            DateTime? otherSideActionId = tab.GetActionId(otherSide);

            if(otherSideActionId.HasValue && BriteMex.Utility.TimeSpanUtil.IsOld(otherSideActionId.Value))
            {
                return false;
            }

            // When the other side's stored record uses the Manual method, this side must already
            // hold a stored, non-empty record for the tab to be reused. A missing id or an empty
            // record refuses it.
            if(OtherSideContainsNonManualData(otherSideActionId) == true)
            {
                if(lastActionId == null)
                {
                    return false;
                }

                LoudnessScalingData lsData = LoudnessScalingValueHandler.Instance.QuerySingleLsData(lastActionId.Value);

                if(lsData == null || lsData.IsEmpty == true)
                {
                    return false;
                }
            }

            TransducerSelection     transducer      = MeasurementSettingsHelper.GetValueTransducer      (ms, Channel.C1);
            Signal                  signal          = MeasurementSettingsHelper.GetValueSignal          (ms, Channel.C1);
            AidedConditionSimple    aidedCondition  = MeasurementSettingsHelper.GetValueAidedConditionSimple(ms);

            // ManualMatches compares transducer, signal and aided condition only; the method is
            // not part of the comparison.
            return tab.ManualMatches(transducer, signal, aidedCondition);
        }


        private bool OtherSideContainsNonManualData(DateTime? otherSideActionId)
        {
            if(otherSideActionId.HasValue == false)
            {
                return false;
            }
            LoudnessScalingData lsData = LoudnessScalingValueHandler.Instance.QuerySingleLsData(otherSideActionId.Value);

            // An action id with no stored record counts as no data here.
            return lsData != null && lsData.Method == LoudnessScalingMethod.Manual;
        }

        //
        // --------------------------------------------------------------------------------
        //
        internal void Update(LoudnessScalingData blueData, LoudnessScalingData redData)
        {
            // Both sides null is the signal to drop the current tab's action ids, so the tab stays
            // but no longer points at any results.
            if(blueData == null && redData == null)
            {
                LsTabItem current = LoudnessScalingTestHandler.Instance.GetCurrentTab();
                // If tab exists, clear data.
                if(current != null)
                {
                    current.ClearActionIds();
                }

                return;
            }

            LsTabItem redTabItem  = null;
            LsTabItem blueTabItem = null;

            if(redData != null)
            {
                // Red is handled before blue, and each Update call selects its own tab. With only
                // one side present, that side's tab stays selected.
                redTabItem  = Update(redData);
            }
            if(blueData != null)
            {
                blueTabItem = Update(blueData);
            }
            if(redTabItem != null && blueTabItem != null)
            {
                // With both sides present, the final selection is settled between the two tabs,
                // which may be the same one.
                LsTabItem tabItemToSelect = GetTabToSelect(redTabItem, blueTabItem);

                SelectTab(tabItemToSelect);
            }
        }


        private LsTabItem GetTabToSelect(LsTabItem tab1, LsTabItem tab2)
        {
            // Order of preference: the same tab; the Fresh one, checking tab1 first; the tab whose
            // newest action id exists. Last comes tab2, unless TimeSpanUtil.IsNewerThan reports
            // tab1's newest id as newer than tab2's. For example, with neither Fresh and tab1
            // having no action id, tab2 is chosen.
            if(tab1 == tab2)
            {
                return tab1;
            }
            if(tab1.Fresh == true)
            {
                return tab1;
            }
            if(tab2.Fresh == true)
            {
                return tab2;
            }
            DateTime? tab1Newest = tab1.GetNewestActionId();

            if(tab1Newest == null)
            {
                return tab2;
            }
            DateTime? tab2Newest = tab2.GetNewestActionId();

            if(tab2Newest == null)
            {
                return tab1;
            }
            if(TimeSpanUtil.IsNewerThan(tab1Newest.Value, tab2Newest.Value) == false)
            {
                return tab2;
            }
            return tab1;
        }

        //
        // --------------------------------------------------------------------------------
        //
        private LsTabItem Update(LoudnessScalingData data)
        {
            LsTabItem tab = GetTab(data);

            if(tab != null)
            {
                // The data's action id is attached to the tab it matches. PossiblyMakeUnfresh
                // receives the current tab count, and the tab is then selected.
                tab.SetActionId(data);
                // LAB-3512: Make sure we don't make this tab fresh if we already have many tabs
                tab.PossiblyMakeUnfresh(SelectionTabCollection.Count);
                SelectTab(tab);

                return tab;
            }

            // We get here if the tab we need has been removed
            return CreateAndSelectTab(data);
        }

        /// <summary>
        /// Matching is done by LsTabItem.GetMatch against the data; null means no existing tab
        /// fits.
        /// </summary>
        private LsTabItem GetTab(LoudnessScalingData lsData)
        {
            return LsTabItem.GetMatch(SelectionTabCollection, lsData);
        }



        //
        // --------------------------------------------------------------------------------
        // There is no reason to keep the old data that is not in use.
        // For example, remove all old data with the same settings as the fresh item.
        //
        internal void Prune(bool keepTheFreshItem = true)
        {
            // Each tab is kept when it is the Fresh tab and keepTheFreshItem is true, or when the
            // value handler reports a match for its blue and red action ids. Any other tab is
            // removed.
            for(int i = 0; i < SelectionTabCollection.Count; i++)
            {
                LsTabItem tab = SelectionTabCollection[i];

                DateTime? blueActionId = tab.GetBlueActionId();
                DateTime? redActionId  = tab.GetRedActionId();

                bool isFreshItemAndShouldBeKept = keepTheFreshItem == true && tab.Fresh == true;
                bool doesOtheritemExists        = isFreshItemAndShouldBeKept == true || LoudnessScalingValueHandler.Instance.DoesMatchExist(blueActionId, redActionId);

                if(doesOtheritemExists == false)
                {
                    RemoveFromTabCollection(tab);
                    // After a removal the next tab shifts into index i, so i is stepped back to
                    // avoid skipping it.
                    i--;
                }
            }
        }


        internal LsTabItem GetFreshItem()
        {
            return LsTabItem.GetFreshItem(SelectionTabCollection);
        }

        internal void PossiblyAddEmptyTab()
        {
            if(SelectionTabCollection == null)
            {
                return;
            }
            LsTabItem currentTab = LoudnessScalingTestHandler.Instance.GetCurrentTab();

            if(currentTab == null)
            {
                return;
            }
            // A new tab is added only when no tab matching the current one is still empty, so
            // repeated calls add at most one empty tab.
            bool bMatchExists = SelectionTabCollection.Where(tab => tab.Matches(currentTab) == true && tab.HasData == false).Any();

            if(bMatchExists == true)
            {
                return;
            }
            CreateAndSelectTab(currentTab);
        }

        private LsTabItem GetFreshItem_AllowNone()
        {
            return LsTabItem.GetFreshItem_AllowNone(SelectionTabCollection);
        }

        private void CreateAndSelectTab(TransducerSelection transducer, Signal signal, LoudnessScalingMethod method, AidedConditionSimple aidedCondition)
        {
            // Every existing tab is made unfresh before the new tab is added at the end, so the
            // new tab is the only one that is not explicitly unfresh.
            MakeAllTabsUnfresh();

            LsTabItem tab = new LsTabItem(transducer, signal, method, aidedCondition);

            AddToTabCollection(tab, RightLeft.Right);
            SelectTab(tab);
        }

        private void CreateAndSelectTab(LsTabItem tab)
        {
            // Transducer, signal and aided condition are copied from the given tab, but the method
            // is always taken from the configuration.
            CreateAndSelectTab(tab.Transducer, tab.Signal, AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.Method, tab.AidedCondition);
        }

        private LsTabItem CreateAndSelectTab(LoudnessScalingData lsData)
        {
            // Manual data arriving while a manual test runs gets a Fresh tab at the end. All other
            // unmatched data gets an unfresh tab at the front.
            if(lsData.Method == LoudnessScalingMethod.Manual && LoudnessScalingTestHandler.Instance.IsManualTestRunning == true)
            {
                return CreateAndSelectFreshTab(lsData);
            }

            return CreateAndSelectUnfreshTab(lsData);
        }

        private LsTabItem CreateAndSelectFreshTab(LoudnessScalingData lsData)
        {
            MakeAllTabsUnfresh();

            // The true argument is the Fresh case; CreateAndSelectUnfreshTab passes false and
            // leaves the other tabs' Fresh flags unchanged.
            LsTabItem tab = new LsTabItem(lsData, true);

            AddToTabCollection(tab, RightLeft.Right);
            SelectTab(tab);

            return tab;
        }

        private LsTabItem CreateAndSelectUnfreshTab(LoudnessScalingData lsData)
        {
            LsTabItem tab = new LsTabItem(lsData, false);

            AddToTabCollection(tab, RightLeft.Left);
            SelectTab(tab);

            return tab;
        }

        private void SelectTab(LsTabItem tab)
        {
            // The view's current item and the tab control's selected item are both set, and the
            // same tab becomes the handler's current tab. Later calls such as UpdateManual and
            // UpdateOnPlayEvent start from the handler's current tab.
            MyView.CurrentLsTabItem          = tab;
            // This is a temporary(?) workaround for the bug WZ-4323
            MyView.MyTabControl.SelectedItem = tab;

            LoudnessScalingTestHandler.Instance.SetCurrentTab(tab);
        }



        //
        // --------------------------------------------------------------------------------
        //
        private void SetFreshTab(LsTabItem tab)
        {
            // With a single tab there is nothing to unmark, so the tab is only flagged. With more
            // tabs, the others are cleared first so that only this tab stays Fresh.
            if(SelectionTabCollection.Count > 1)
            {
                MakeAllTabsUnfresh();
            }
            tab.Fresh = true;
        }

        //
        // --------------------------------------------------------------------------------
        //
        private void MakeAllTabsUnfresh()
        {
            // Only the Fresh flags change; the order and contents of the collection stay the same.
            foreach(LsTabItem item in SelectionTabCollection)
            {
                item.Fresh = false;
            }
        }
    }

}
