using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// One loudness scaling test tab: its settings (transducer, signal, method, aided) and the
    /// measurement (action id) of each ear, red for the right ear and blue for the left. The fresh
    /// tab is the one new measurements go to. Data loaded from a stored action is old; data being
    /// measured or edited now is young.
    /// </summary>
    public class LsTabItem : INotifyPropertyChanged
    {
        private DateTime? _redActionId;
        private DateTime? _blueActionId;
        private bool _redYoung;
        private bool _blueYoung;
        private bool _fresh;
        private bool _enableDeletion;

        public LsTabItem(TransducerSelection transducer, Signal signal, LoudnessScalingMethod method, AidedConditionSimple aidedCondition)
        {
            Transducer = transducer;
            Signal = signal;
            Method = method;
            AidedCondition = aidedCondition;
            _fresh = true;
        }

        public LsTabItem(LoudnessScalingData lsData, bool fresh)
            : this(EnumUtil.GetTransducer(lsData.LsSignalOutput), lsData.LsMeasSettings.SignalType.GetSignal(), lsData.Method,
                   EnumUtil.GetAidedSimple(lsData.LsMeasSettings.Aided))
        {
            _fresh = fresh;
            SetActionId(lsData);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TransducerSelection Transducer { get; private set; }
        public Signal Signal { get; private set; }
        public LoudnessScalingMethod Method { get; private set; }
        public AidedConditionSimple AidedCondition { get; private set; }

        public bool Fresh
        {
            get { return _fresh; }
            set
            {
                if (_fresh == value)
                    return;
                _fresh = value;
                OnPropertyChanged("Fresh");
            }
        }

        /// <summary>Whether the tab's measurements may be deleted now (it holds any).</summary>
        public bool EnableDeletion
        {
            get { return _enableDeletion; }
            private set
            {
                if (_enableDeletion == value)
                    return;
                _enableDeletion = value;
                OnPropertyChanged("EnableDeletion");
            }
        }

        public bool HasData
        {
            get { return _redActionId.HasValue || _blueActionId.HasValue; }
        }

        public bool HasOldData
        {
            get { return (_redActionId.HasValue && !_redYoung) || (_blueActionId.HasValue && !_blueYoung); }
        }

        public bool HasYoungData(RightLeft side)
        {
            return IsLeft(side) ? _blueActionId.HasValue && _blueYoung : _redActionId.HasValue && _redYoung;
        }

        public DateTime? GetActionId(RightLeft side)
        {
            return GetActionId(IsLeft(side));
        }

        public DateTime? GetActionId(bool isLeft)
        {
            return isLeft ? _blueActionId : _redActionId;
        }

        public DateTime? GetRedActionId()
        {
            return _redActionId;
        }

        public DateTime? GetBlueActionId()
        {
            return _blueActionId;
        }

        /// <summary>The later of the two ears' action ids, or null when the tab holds none.</summary>
        public DateTime? GetNewestActionId()
        {
            if (!_redActionId.HasValue)
                return _blueActionId;
            if (!_blueActionId.HasValue)
                return _redActionId;
            return _redActionId.Value > _blueActionId.Value ? _redActionId : _blueActionId;
        }

        /// <summary>Puts the measurement on the ear it was made on.</summary>
        public void SetActionId(LoudnessScalingData lsData)
        {
            bool young = lsData.ActionStatus != null && lsData.ActionStatus.IsEditing;
            if (lsData.IsActionOnSide(RightLeft.Left))
            {
                _blueActionId = lsData.Id;
                _blueYoung = young;
            }
            else
            {
                _redActionId = lsData.Id;
                _redYoung = young;
            }
            UpdateEnableDeletion();
        }

        /// <summary>Takes the measurement of one ear off the tab (433's tab model unlinks an ear whose record is gone).</summary>
        public void ClearActionId(RightLeft side)
        {
            if (IsLeft(side))
            {
                _blueActionId = null;
                _blueYoung = false;
            }
            else
            {
                _redActionId = null;
                _redYoung = false;
            }
            UpdateEnableDeletion();
        }

        /// <summary>Takes the measurements of both ears off the tab.</summary>
        public void ClearActionIds()
        {
            ClearActionId(RightLeft.Left);
            ClearActionId(RightLeft.Right);
        }

        /// <summary>With more than one tab a tab that holds data is no longer the fresh one.</summary>
        public void PossiblyMakeUnfresh(int tabCount)
        {
            if (tabCount > 1 && HasData)
                Fresh = false;
        }

        public void UpdateEnableDeletion()
        {
            EnableDeletion = HasData;
        }

        public bool Matches(TransducerSelection transducer, Signal signal, LoudnessScalingMethod method, AidedConditionSimple aidedCondition)
        {
            return Method == method && ManualMatches(transducer, signal, aidedCondition);
        }

        public bool Matches(LsTabItem other)
        {
            return other != null && Matches(other.Transducer, other.Signal, other.Method, other.AidedCondition);
        }

        /// <summary>A manual test matches on transducer, signal and aided condition; the method is not compared.</summary>
        public bool ManualMatches(TransducerSelection transducer, Signal signal, AidedConditionSimple aidedCondition)
        {
            return Transducer == transducer && Signal == signal && AidedCondition == aidedCondition;
        }

        public static IEnumerable<LsTabItem> GetMatch(IEnumerable<LsTabItem> tabs, TransducerSelection transducer, Signal signal, LoudnessScalingMethod method, AidedConditionSimple aidedCondition)
        {
            return tabs.Where(tab => tab.Matches(transducer, signal, method, aidedCondition));
        }

        /// <summary>The tab that holds this measurement (by its action id on its ear), or null.</summary>
        public static LsTabItem GetMatch(IEnumerable<LsTabItem> tabs, LoudnessScalingData lsData)
        {
            bool isLeft = lsData.IsActionOnSide(RightLeft.Left);
            return tabs.FirstOrDefault(tab => tab.GetActionId(isLeft) == lsData.Id);
        }

        /// <summary>The fresh tab; there must be exactly one.</summary>
        public static LsTabItem GetFreshItem(IEnumerable<LsTabItem> tabs)
        {
            return tabs.Single(tab => tab.Fresh);
        }

        /// <summary>The fresh tab, or null when there is none.</summary>
        public static LsTabItem GetFreshItem_AllowNone(IEnumerable<LsTabItem> tabs)
        {
            return tabs.SingleOrDefault(tab => tab.Fresh);
        }

        /// <summary>The tab header: transducer, signal and, when aided, the aided condition.</summary>
        public override string ToString()
        {
            return AidedCondition == AidedConditionSimple.Aided
                ? string.Format("{0} {1} ({2})", Transducer, Signal, AidedCondition)
                : string.Format("{0} {1}", Transducer, Signal);
        }

        private static bool IsLeft(RightLeft side)
        {
            return side == RightLeft.Left;
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
