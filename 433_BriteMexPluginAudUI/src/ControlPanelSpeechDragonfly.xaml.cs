/*
 * Hosts a WPF control panel that passes connection state, configuration, measurement settings and
 * notifications to one view model, which is also its data context, and copies that view model's
 * transducer selection onto the stimulus transducer panel's buttons. When a context menu opens,
 * the panel refreshes the view model's selectability for the menu's tag key, places the menu, and
 * then dims the rest of the panel; closing the menu undims it. A mouse-down on a link becomes a
 * right-click on the element that owns a menu. A companion calculator steps through tone or speech
 * curve types in a fixed cyclic order, skipping types that are not in its configured list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    using SpeechMeasurementType = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType;

    public partial class ControlPanelSpeechDragonfly : ControlPanelWpf
    {
        /// <summary>
        /// Receives every forwarded call and is also the data context, so the bindings and the
        /// code-behind see the same state.
        /// </summary>
        private readonly ControlPanelDragonflyVm _viewModel;
        private readonly ZalrivioDimmer _dimmer;
        private readonly ContextMenuManager _cmManager;

        public ControlPanelSpeechDragonfly()
        {
            InitializeComponent();
            // One instance is assigned to both the field and DataContext, so the bindings and the
            // handler below observe the same object.
            DataContext = _viewModel = new ControlPanelDragonflyVm(this, false);
            // Only StimulusTransducer changes are acted on, in HandlePropertyChanged; other
            // property changes reach the view through bindings.
            _viewModel.PropertyChanged += HandlePropertyChanged;

            _dimmer = new ZalrivioDimmer();
            _cmManager = new ContextMenuManager();
        }

        protected override void UpdateConnectionState(ConnectionState newConnectionState)
        {
            _viewModel.TheConnectionState = newConnectionState;
        }

        public void SetConfiguration(IConfiguration config)
        {
            _viewModel.SetConfiguration(config);
        }

        /// <summary>
        /// Returns a constant name instead of one read from configuration.
        /// </summary>
        public override string DeviceName => "Jaltatec Cyrotia A450";

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            _viewModel.UpdateControl(measSettings, deltaMeasSettings);
        }

        public override void HandleNotification(NotificationId id)
        {
            _viewModel.UpdateControlFromNotification(id);
        }

        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs ea)
        {
            // The transducer buttons are refreshed by hand from the view model's current value
            // instead of through a binding.
            if (ea.PropertyName == nameof(ControlPanelDragonflyVm.StimulusTransducer))
            {
                StimulusTransducerPanel.UpdateIsChecked(_viewModel.StimulusTransducer);
            }
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Events that ContextMenuManager rejects for this panel are ignored, so no dimming or
            // placement happens for them.
            if (!ContextMenuManager.ShouldWeHandleContextMenuEvent(sender, e, this))
            {
                return;
            }
            // Finds the element that owns the menu and the element used for vertical placement,
            // then passes both to the overload below.
            FrameworkElement elementWithContextMenu = ContextMenuManager.GetElementWithContextMenu(sender, e);
            FrameworkElement verticalTarget = ContextMenuManager.GetVerticalTarget(elementWithContextMenu, this);
            OnContextMenuOpening(elementWithContextMenu, verticalTarget);
        }

        private void OnContextMenuOpening(FrameworkElement owner, FrameworkElement verticalTarget)
        {
            // A null owner means no element with a menu was found, so nothing is updated or
            // dimmed.
            if (owner == null)
            {
                return;
            }
            // The menu's Tag serves as the key for the view model; a Tag that is not a string
            // gives null here.
            string key = owner.ContextMenu.Tag as string;
            // Selectability is updated before the menu is placed and shown, so its items reflect
            // the current state when they appear.
            _viewModel.UpdateSelectability(key);

            // First place the menu as otherwise it will be dimmed also.
            _cmManager.PlaceContextMenu(owner, this, verticalTarget);

            // Dim whole control panel with exceptions.
            _dimmer.DimZalriVio(this, FormsControlPanel, owner.ContextMenu.Name);
        }

        private void OnContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (!ContextMenuManager.ShouldWeHandleContextMenuEvent(sender, e, this))
            {
                return;
            }

            FrameworkElement elem = ContextMenuManager.GetElementWithContextMenu(sender, e);
            // Without a resolvable element there is no menu name, so the dimmer is called with
            // null and the flag set; otherwise it gets the closing menu's name with the flag
            // cleared.
            if (elem == null)
            {
                _dimmer.UndimZalriVio(null, true);
                return;
            }

            _dimmer.UndimZalriVio(elem.ContextMenu.Name, false);
        }

        private void OnHyperlinkMouseDown(object sender, MouseButtonEventArgs e)
        {
            // tb is null if the sender is not a FrameworkElement.
            var tb = sender as FrameworkElement;
            FrameworkElement elementWithContextMenu = ContextMenuManager.GetElementWithContextMenu(sender, tb);
            if (elementWithContextMenu == null)
            {
                // Clicks that cannot be traced to an element with a context menu are left
                // unhandled and pass on as normal.
                return;
            }
            // Marking the event handled stops further mouse-down processing, so a left click on
            // the link behaves like a right-click on the owning element.
            e.Handled = true;
            ContextMenuManager.SendRightClickEvent(elementWithContextMenu);
        }
    }

    /// <summary>
    /// Cycles through the selectable tone or speech curve selections.
    /// </summary>
    internal sealed class CurveSelectionCalculator
    {
        private readonly System.Collections.Generic.List<ToneMeasurementType> _possibleToneSelections;
        private readonly System.Collections.Generic.List<SpeechMeasurementType> _possibleSpeechSelections;

        /// <summary>
        /// Throws when the list is empty; the speech list is left empty, so this instance cycles
        /// tone types only.
        /// </summary>
        public CurveSelectionCalculator(System.Collections.Generic.List<ToneMeasurementType> possibleToneSelections)
        {
            if (!System.Linq.Enumerable.Any(possibleToneSelections))
            {
                throw new System.Exception("No tone test type selections are selectable in configuration");
            }
            _possibleToneSelections = possibleToneSelections;
            _possibleSpeechSelections = new System.Collections.Generic.List<SpeechMeasurementType>();
        }

        /// <summary>
        /// Throws when the list is empty; the tone list is left empty, so this instance cycles
        /// speech types only.
        /// </summary>
        public CurveSelectionCalculator(System.Collections.Generic.List<SpeechMeasurementType> possibleSpeechSelections)
        {
            if (!System.Linq.Enumerable.Any(possibleSpeechSelections))
            {
                throw new System.Exception("No speech test type selections are selectable in configuration");
            }
            _possibleSpeechSelections = possibleSpeechSelections;
            _possibleToneSelections = new System.Collections.Generic.List<ToneMeasurementType>();
        }

        /// <summary>
        /// Advances one step in the cycle and recurses until a configured type is found; e.g. with
        /// {Sdt, Ucl} and current Sdt, Mcl is skipped and Ucl is returned.
        /// </summary>
        internal ToneMeasurementType GetNextToneCurveSelection(ToneMeasurementType current)
        {
            ToneMeasurementType candidate = GetNextCurveSelectionFromToneEnum(current);
            if (_possibleToneSelections.Contains(candidate))
            {
                return candidate;
            }
            return GetNextToneCurveSelection(candidate);
        }

        private static ToneMeasurementType GetNextCurveSelectionFromToneEnum(ToneMeasurementType current)
        {
            switch (current)
            {
                case ToneMeasurementType.Sdt: return ToneMeasurementType.Mcl;
                case ToneMeasurementType.Mcl: return ToneMeasurementType.Ucl;
                case ToneMeasurementType.Ucl:
                // Ucl, and any value not listed, wraps back to Sdt, which closes the cycle Sdt →
                // Mcl → Ucl → Sdt.
                default: return ToneMeasurementType.Sdt;
            }
        }

        /// <summary>
        /// Works like the tone version; e.g. with {Srt, Wtn} and current WordRecognitionPhones1,
        /// the steps skip Phones2 and WrsIne and return Srt.
        /// </summary>
        internal SpeechMeasurementType GetNextSpeechCurveSelection(SpeechMeasurementType current)
        {
            SpeechMeasurementType candidate = GetNextCurveSelectionFromSpeechEnum(current);
            if (_possibleSpeechSelections.Contains(candidate))
            {
                return candidate;
            }
            return GetNextSpeechCurveSelection(candidate);
        }

        private static SpeechMeasurementType GetNextCurveSelectionFromSpeechEnum(
            SpeechMeasurementType current)
        {
            switch (current)
            {
                case SpeechMeasurementType.WordRecognitionPhones1: return SpeechMeasurementType.WordRecognitionPhones2;
                case SpeechMeasurementType.WordRecognitionPhones2: return SpeechMeasurementType.WrsIne;
                case SpeechMeasurementType.WrsIne: return SpeechMeasurementType.Srt;
                case SpeechMeasurementType.Srt: return SpeechMeasurementType.Wtn;
                case SpeechMeasurementType.Wtn:
                // Wtn, and any value not listed, wraps back to WordRecognitionPhones1.
                default: return SpeechMeasurementType.WordRecognitionPhones1;
            }
        }
    }
}
