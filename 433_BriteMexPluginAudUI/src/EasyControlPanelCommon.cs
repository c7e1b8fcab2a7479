/*
 * Implements an easy-mode WPF control panel base that steps the user through routing, stimulus and
 * masking transducers, signal types and speech or tone tests. Each Next* helper walks a fixed
 * cycle and skips entries that PanelSetup does not list as selectable. In non-multi-speaker mode,
 * NextSignal, NextSpeechTest and NextToneTest return the current value unchanged when their cycle
 * flag is off. Derived panels supply the signal ordering through three virtual methods that throw
 * unless overridden. When a context menu is shown, semi-transparent popups can dim the host window
 * around the panel. Those overlays close when the menu closes, when one of them is clicked, or
 * when a SearcherAbortedPanel notification arrives.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using Point = System.Windows.Point;

namespace BriteMex.Plugin.Aud.UI {
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    public class EasyControlPanelCommon : ControlPanelWpf
    {
        #region Attributes and Properties ************************************************************

        /// <summary>
        /// Passed to MeasurementSettingsHelper.VerifyTransducer so that transducer cycling also
        /// respects configuration and feature licensing.
        /// </summary>
        protected IConfiguration Config;
        /// <summary>
        /// Supplies the Cycle* flags that switch cycling on or off and the Selectable* lists that
        /// every Next* helper filters against.
        /// </summary>
        protected EasyControlPanelBaseSetup PanelSetup;
        private System.Windows.Controls.Primitives.Popup dimRightPopup;
        private System.Windows.Controls.Primitives.Popup dimTopPopup;
        private System.Windows.Controls.ContextMenu lastContextMenu;
        private FrameworkElement lastButtonRightClicked;
        /// <summary>
        /// Combined with PanelSetup.SelectableBinaural in IsBinauralSelectable, so derived panels
        /// can veto binaural routing even when the setup allows it.
        /// </summary>
        protected bool isBinauralValid = true;
        /// <summary>
        /// Recursion depth shared by NextStim and NextMask; it rises on each nested call and falls
        /// on return, and it is reset to 0 whenever either method throws.
        /// </summary>
        private int insideNextStimOrMask;

        #endregion

        #region Abstract methods

        protected virtual Signal GetFirstSignalType()
        {
            // Used by GetSignalAfterLastStimulus when not in multi-speaker mode; the base version
            // throws, so derived panels must override it.
            throw new Exception("Override in derived class");
        }

        protected virtual Signal GetNextValidSignal(Signal current)
        {
            // NextSignal calls this for each step of its cycle and then filters the result against
            // the selectable list.
            throw new Exception("Override in derived class");
        }

        protected virtual MaskingNoiseType GetDefaultMaskingSignalType()
        {
            throw new Exception("Override in derived class");
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Maps false to Collapsed rather than Hidden, so a hidden element also gives up its layout
        /// space.
        /// </summary>
        protected Visibility ToVisible(bool visible)
        {
            if (visible == false)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public EasyControlPanelViewModel ViewModel { get; set; }

        /// <summary>
        /// Walks FrameworkElement.Parent (the logical parent) upward until a ToggleButton is found.
        /// It returns null when the chain reaches a null parent or an element that is not a
        /// FrameworkElement; a null child also yields null.
        /// </summary>
        protected static System.Windows.Controls.Primitives.ToggleButton FindParentButton(DependencyObject child)
        {
            if (child is System.Windows.Controls.Primitives.ToggleButton)
            {
                return (System.Windows.Controls.Primitives.ToggleButton) child;
            }
            else
            {
                var childAsFrameworkElement = child as FrameworkElement;
                if (childAsFrameworkElement == null)
                {
                    return null;
                }
                return FindParentButton(childAsFrameworkElement.Parent);
            }
        }

        protected void DimZalriVio()
        {
            // Closes any overlays still open so that repeated calls never stack a second pair on
            // top of the first.
            CloseDimForms();
            var form = FormsControlPanel.Parent;
            // Climbs to the top-level WinForms control, whose outer bounds define the region to
            // dim.
            while (form.Parent != null)
            {
                form = form.Parent;   // Root form
            }
            var rectangleOnScreen = FormsControlPanel.RectangleToScreen(FormsControlPanel.ClientRectangle);
            // Half of the outer-minus-client width is one side border. Example: width 1000 and
            // client width 984 give a border of 8.
            int horizontDist = (form.Width - form.ClientSize.Width)/2;
            int captionHeight = SystemInformation.CaptionHeight; 
            
            dimTopPopup = new System.Windows.Controls.Primitives.Popup();
            dimTopPopup.AllowsTransparency = true;
            // Top strip spans the client width (1000 - 2*8 = 984 in the example) and runs from
            // just under the caption down to the panel's top edge on screen.
            dimTopPopup.Child = new System.Windows.Controls.Grid
                                    {
                                        Width = form.Width - 2*horizontDist,
                                        Height = rectangleOnScreen.Y - form.Location.Y - captionHeight - horizontDist,
                                        Background = Brushes.Black,
                                        Opacity = 0.5,
                                    };
            dimTopPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
            dimTopPopup.PlacementTarget = this;
            // Absolute placement puts the strip at the screen point just inside the left border
            // and just below the caption.
            dimTopPopup.PlacementRectangle = new Rect(form.Location.X + horizontDist, form.Location.Y + captionHeight + horizontDist, 0, 0);
            // Clicking either overlay closes both, so the user can dismiss the dimming without the
            // menu.
            dimTopPopup.MouseDown += CloseDimForms;
            
            dimRightPopup = new System.Windows.Controls.Primitives.Popup();
            dimRightPopup.AllowsTransparency = true;
            // Right strip fills the horizontal gap between the panel's right edge and the window's
            // inner right border, at the panel's height.
            dimRightPopup.Child = new System.Windows.Controls.Grid
                                      {
                                          Width = form.Location.X + form.Width - (rectangleOnScreen.X + rectangleOnScreen.Width) - horizontDist,
                                          Height = rectangleOnScreen.Height,
                                          Background = Brushes.Black,
                                          Opacity = 0.5,
                                      };
            dimRightPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
            dimRightPopup.PlacementTarget = this;
            // Starts at the panel's top-right screen corner, so together with the top strip it
            // frames the panel without covering it.
            dimRightPopup.PlacementRectangle = new Rect(rectangleOnScreen.X + rectangleOnScreen.Width, rectangleOnScreen.Y, 0, 0);
            dimRightPopup.MouseDown += CloseDimForms;
            dimTopPopup.IsOpen = true;
            dimRightPopup.IsOpen = true;
        }

        /// <summary>
        /// Optional parameters let this serve both as a direct call and as the MouseDown handler
        /// for the overlays; popups that are null or already closed are skipped.
        /// </summary>
        private void CloseDimForms(object sender = null, EventArgs e = null)
        {
            OdsTrace.Instance.WriteVerbose("CloseDimPopups begin");
            if (dimTopPopup != null && dimTopPopup.IsOpen == true)
            {
                dimTopPopup.IsOpen = false;
            }
            if (dimRightPopup != null && dimRightPopup.IsOpen == true)
            {
                dimRightPopup.IsOpen = false;
            }
            OdsTrace.Instance.WriteVerbose("CloseDimPopups end");
        }

        /// <summary>
        /// Prepares but does not open the menu. It attaches the named resource menu to the button,
        /// places it to the right of this panel at the button's vertical position, and remembers it
        /// so that closing it removes the dim overlays.
        /// </summary>
        protected void OpenContextMenu(FrameworkElement button, string menuName, System.Windows.Controls.Primitives.ToggleButton alignToButton = null)
        {
            if (button == null)
            {
                return;
            }
            OdsTrace.Instance.WriteVerbose("OpenContextMenu begin");
            
            // Note: Only define context menu once, else it looks weird and doesn't open properly
            if (button.ContextMenu == null)
            {
                button.ContextMenu = (System.Windows.Controls.ContextMenu) Resources[menuName];
            }   
            System.Windows.Controls.ContextMenuService.SetPlacement(button, System.Windows.Controls.Primitives.PlacementMode.Right);
            System.Windows.Controls.ContextMenuService.SetPlacementTarget(button, this);
            // The offset is the top of alignToButton, or of the button itself, in this panel's
            // coordinates. This lines the menu up with that row even though the placement target
            // is the whole panel.
            Point buttonPosition = alignToButton == null ? 
                button.TransformToAncestor(this).Transform(new Point(0, 0)) :
                alignToButton.TransformToAncestor(this).Transform(new Point(0, 0));
            // Placement and offset are set both through ContextMenuService on the button and
            // directly on the menu, so either one picks up the same position.
            System.Windows.Controls.ContextMenuService.SetVerticalOffset(button, buttonPosition.Y);
            button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
            button.ContextMenu.PlacementTarget = this;
            button.ContextMenu.VerticalOffset = buttonPosition.Y;

            lastButtonRightClicked = button;
            lastContextMenu = button.ContextMenu;
            // Closed is the hook that removes the dimming once the user dismisses the menu.
            lastContextMenu.Closed += ContextMenuClosed;

            OdsTrace.Instance.WriteVerbose("OpenContextMenu end");
        }

        private void ContextMenuClosed(object sender, RoutedEventArgs e)
        {
            // A Closed event from an older menu arrives after a newer one has been registered;
            // handling it would tear down the newer menu's overlays.
            if (lastContextMenu != sender)
            {
                OdsTrace.Instance.WriteVerbose("ContextMenuClosed ignored as a new menu is already opened");
                return;
            }
            OdsTrace.Instance.WriteVerbose("ContextMenuClosed begin");
            // Unsubscribing keeps a later close of this same menu from running the handler again.
            lastContextMenu.Closed -= ContextMenuClosed;
            CloseDimForms();
            OdsTrace.Instance.WriteVerbose("ContextMenuClosed end");
        }

        #endregion

        #region Stimulus handlers ********************************************************************

        /// <summary>
        /// Cycles Left -&gt; Right -&gt; Binaural -&gt; Left, or Left -&gt; Right -&gt; Left when
        /// binaural is not selectable. When CycleRouting is off it returns the input unchanged, and
        /// unknown values throw.
        /// </summary>
        protected RoutingSelection NextRouting(RoutingSelection current)
        {
            if (PanelSetup.CycleRouting == false)
            {
                return current;
            }
            switch (current)
            {
                case RoutingSelection.Left:
                    return RoutingSelection.Right;
                case RoutingSelection.Right:
                    // Only used for audiogram
                    return IsBinauralSelectable ? RoutingSelection.Binaural : RoutingSelection.Left;
                case RoutingSelection.Binaural:
                    return RoutingSelection.Left;
                default:
                    // unknown input
                    throw new ArgumentOutOfRangeException("current");
            }
        }

        private bool IsBinauralSelectable
        {
            get { return isBinauralValid && PanelSetup.SelectableBinaural; }
        }

        /// <summary>
        /// Steps through the cycle EarPhone, EarPhoneHigh, Reference, Soundfield, Desenit-Unaided,
        /// Desenit-Aided, Desenit-BCP, then back to EarPhone. It updates aidedCondition through ref
        /// so the caller gets the condition paired with the returned transducer.
        /// </summary>
        protected TransducerSelection NextStim(TransducerSelection current, ref AidedCondition aidedCondition)
        {
            insideNextStimOrMask++;
            // The cycle has seven states, so allowing ten nested calls covers a full lap. If
            // nothing is acceptable, the eleventh nested call throws.
            if (PanelSetup.SelectableStimulusTransducers.Count == 0 || insideNextStimOrMask > 10)
            {
                insideNextStimOrMask = 0;
                throw new System.Exception("No selectable transducers");
            }

            TransducerSelection next;
            switch (current)
            {
                case TransducerSelection.EarPhone:
                    next = TransducerSelection.EarPhoneHigh;
                    aidedCondition = AidedCondition.Unaided;
                    break;
                case TransducerSelection.EarPhoneHigh:
                    next = TransducerSelection.Reference;
                    aidedCondition = AidedCondition.Unaided;
                    break;
                case TransducerSelection.Reference:
                    next = TransducerSelection.Soundfield;
                    aidedCondition = AidedCondition.Unaided;
                    break;
                case TransducerSelection.Soundfield:
                    next = TransducerSelection.Desenit;
                    aidedCondition = AidedCondition.Unaided;
                    break;
                case TransducerSelection.Desenit:
                    // Desenit is visited three times, once per aided condition, before the cycle
                    // returns to EarPhone.
                    switch (aidedCondition)
                    {
                        case AidedCondition.Unaided:
                            next = current;
                            aidedCondition = AidedCondition.Aided;
                            break;
                        case AidedCondition.Aided:
                            next = current;
                            aidedCondition = AidedCondition.BCP;
                            break;
                        case AidedCondition.BCP:
                            next = TransducerSelection.EarPhone;
                            aidedCondition = AidedCondition.Unaided;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("aidedCondition");
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("current");
            }

            // Stimulus entries are stored with their aided condition, so the list is checked
            // against the combined value rather than the plain transducer.
            var nextWithAided = next.Convert(aidedCondition);
            if (PanelSetup.SelectableStimulusTransducers.Contains(nextWithAided) && MeasurementSettingsHelper.VerifyTransducer(next, Config, AudService.Instance.FeatureLicenseCntrl))
            {
                insideNextStimOrMask--;
                return next;
            }
            
            // Example: from EarPhone with only Soundfield selectable, EarPhoneHigh and Reference
            // are rejected. The recursion reaches depth 3, returns Soundfield, and each level
            // decrements the counter back to its starting value.
            next = NextStim(next, ref aidedCondition);  // Recursive if not ok, but takes a next one
            insideNextStimOrMask--;
            return next;
        }

        /// <summary>
        /// Same five-transducer cycle as NextStim, but without aided conditions; masking entries
        /// are matched as plain transducers. The guard of ten nested calls gives two full laps
        /// before throwing.
        /// </summary>
        protected TransducerSelection NextMask(TransducerSelection current)
        {
            insideNextStimOrMask++;
            if (PanelSetup.SelectableMaskingTransducers.Count == 0 || insideNextStimOrMask > 10)
            {
                insideNextStimOrMask = 0;
                throw new System.Exception("No selectable transducers");
            }

            TransducerSelection next;
            switch (current)
            {
                case TransducerSelection.EarPhone:
                    next = TransducerSelection.EarPhoneHigh;
                    break;
                case TransducerSelection.EarPhoneHigh:
                    next = TransducerSelection.Reference;
                    break;
                case TransducerSelection.Reference:
                    next = TransducerSelection.Soundfield;
                    break;
                case TransducerSelection.Soundfield:
                    next = TransducerSelection.Desenit;
                    break;
                case TransducerSelection.Desenit:
                    next = TransducerSelection.EarPhone;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("current");
            }
            if (PanelSetup.SelectableMaskingTransducers.Contains(next) && MeasurementSettingsHelper.VerifyTransducer(next, Config, AudService.Instance.FeatureLicenseCntrl))
            {
                insideNextStimOrMask--;
                return next;
            }

            next = NextMask(next);  // Recursive if not ok, but takes a next one
            insideNextStimOrMask--;
            return next;
        }

        protected Signal NextSignal(Signal current)
        {
            // In multi-speaker mode the signal always advances, even when CycleSignalType is off.
            if (PanelSetup.CycleSignalType == false && !ViewModel.IsMultiSpeaker)
            {
                return current;
            }
            if (PanelSetup.SelectableSignalTypes.Count == 0)
            {
                throw new System.Exception("No selectable signal types");
            }

            // The base GetNextValidSignal throws, so this only works in a derived panel that
            // overrides it.
            Signal next = GetNextValidSignal(current);  // Gets abstract signal

            // Don't take selectable signal in Multi speaker mode (e.g. only use SSSI in the last convertion)
            if (ViewModel.IsMultiSpeaker)
            {
                return next;
            }

            if (!PanelSetup.SelectableSignalTypes.Contains(next))
            {
                next = NextSignal(next);  // Recursive if not ok, but takes a next one
            }
            return next;
        }

        protected Signal GetSignalAfterLastStimulus()
        {
            if (!ViewModel.IsMultiSpeaker)
            {
                // Resets the signal after the last stimulus: the derived panel's first signal
                // normally, or in multi-speaker mode the signal derived from the default masking
                // noise type.
                return GetFirstSignalType();    // Gets the abstract one (thus in Multispeaker mode it will return SSSI)
            }
            return GetDefaultMaskingSignalType().GetSignalFrom();
        }


        protected BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType NextSpeechTest(
            BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType current)
        {
            // Cycles Dix4_60Full -> Dix4_60Half -> Sis -> Barra -> Oticon -> Dix4_60Full, skipping
            // unselectable tests. Example: from Sis with only Dix4_60Full selectable, Barra and
            // Oticon are rejected and Dix4_60Full is returned.
            if (!PanelSetup.CycleTests && !ViewModel.IsMultiSpeaker)
            {
                return current;
            }
            if (PanelSetup.SelectableSpeechTests.Count == 0)
            {
                throw new System.Exception("No selectable tests");
            }

            BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType next;
            switch (current)
            {
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Dix4_60Full:
                    next = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Dix4_60Half;
                    break;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Dix4_60Half:
                    next = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Sis;
                    break;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Sis:
                    next = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Barra;
                    break;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Barra:
                    next = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Oticon;
                    break;
                case BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Oticon:
                    next = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Dix4_60Full;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("current");
            }

            if (ViewModel.IsMultiSpeaker)   // Don't take selectable test in Multi speaker mode (e.g. only use Oticon in the last convertion)
            {
                return next;
            }
            if (!PanelSetup.SelectableSpeechTests.Contains(next))
            {
                next = NextSpeechTest(next);  // Recursive if not ok, but takes a next one
            }
            return next;
        }

        protected ToneMeasurementType NextToneTest(ToneMeasurementType current)
        {
            // Cycles Threshold -> SISI -> FlowControl -> Threshold. Outside multi-speaker mode it
            // recurses past tests missing from SelectableToneTests; in multi-speaker mode it
            // returns the raw next value.
            if (!PanelSetup.CycleTests && !ViewModel.IsMultiSpeaker)
            {
                return current;
            }
            if (PanelSetup.SelectableToneTests.Count == 0)
            {
                throw new System.Exception("No selectable tests");
            }

            ToneMeasurementType next;
            switch (current)
            {
                case ToneMeasurementType.Threshold:
                    next = ToneMeasurementType.SISI;
                    break;
                case ToneMeasurementType.SISI:
                    next = ToneMeasurementType.FlowControl;
                    break;
                case ToneMeasurementType.FlowControl:
                    next = ToneMeasurementType.Threshold;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("current");
            }

            if (ViewModel.IsMultiSpeaker)   // Don't take selectable test in Multi speaker mode (e.g. only use FlowControl in the last convertion)
            {
                return next;
            }
            if (!PanelSetup.SelectableToneTests.Contains(next))
            {
                next = NextToneTest(next);  // Recursive if not ok, but takes a next one
            }
            return next;
        }

        #endregion

        public override bool IsEasyMode { get { return true; } }

        /// <summary>
        /// Only SearcherAbortedPanel is acted upon; every other notification is ignored.
        /// </summary>
        public override void HandleNotification(NotificationId notificationId)
        {
            switch (notificationId)
            {
                case NotificationId.SearcherAbortedPanel:
                    Collapse();
                    break;
            }
        }

        /// <summary>
        /// Closes the remembered menu and then the overlays directly, so the dimming is also
        /// removed when no menu was registered.
        /// </summary>
        private void Collapse()
        {
            // Close all dimmer squares
            if (lastContextMenu != null)
            {
                lastContextMenu.IsOpen = false;
            }
            CloseDimForms();
        }
    }
}
