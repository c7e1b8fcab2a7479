/*
 * Sets which signal toggle buttons the panel shows, how wide they are and which is checked, for a
 * stimulus signal and, on multi-speaker setups, a masking signal. UpdateButtons first maps the
 * current stimulus to its button, then collapses every stimulus button and the second row before
 * showing only what the mode calls for. In cycling mode a single button stands for the current
 * signal. Otherwise one button appears per selectable type and the current one is checked. The
 * masking buttons are handled the same way, but only one of them is ever shown.
 */
using System;
using System.Collections.ObjectModel;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    using MeasureControl;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using BriteMex.Plugin.Aud;

    public partial class SignalSelectionPanel : MeasureControl
    {
        public SignalSelectionPanel()
        {
            // Builds the XAML tree. Every buttonX and stackPanelSignalSelectionRow2 field used
            // below is only set after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Cycling mode shows just the current stimulus button, unchecked. Selection mode shows
        /// every selectable type and checks the current one. Each call starts by collapsing
        /// everything, so nothing from an earlier call stays visible.
        /// </summary>
        internal void UpdateButtons(Signal stimulusSignal, Signal maskingSignal, Collection<Signal> selectableSignalTypes, Boolean cycleSignalType, Boolean isMultiSpeaker)
        {
            ToggleButton visibleButton;
            switch (stimulusSignal)
            {
                case Signal.PureTone:
                    visibleButton = buttonPureTone;
                    break;
                case Signal.Warble:
                    visibleButton = buttonWarble;
                    break;
                case Signal.Noise:
                    // Exactly four selectable types outside cycling mode put Noise and Mic on the
                    // second row. This test must match the one in the loop below, or the checked
                    // button would be a collapsed one. For example, with {PureTone, Warble, Noise,
                    // Mic}, Noise maps to buttonFreshNoiseRow2.
                    if (selectableSignalTypes.Count == 4 && !cycleSignalType)
                    {
                        visibleButton = buttonFreshNoiseRow2;
                    }
                    else
                    {
                        visibleButton = buttonFreshNoise;
                    }
                    break;
                case Signal.Nbn:
                    visibleButton = buttonNBN;
                    break;
                case Signal.Wn:
                    visibleButton = buttonWN;
                    break;
                case Signal.Ten:
                    visibleButton = buttonTen;
                    break;
                case Signal.Swn:
                    visibleButton = buttonSWN;
                    break;
                case Signal.Mic:
                    if (selectableSignalTypes.Count == 4 && !cycleSignalType)
                    {
                        visibleButton = buttonMicRow2;
                    }
                    else
                    {
                        visibleButton = buttonMic;
                    }
                    break;
                case Signal.SrcA:
                    visibleButton = buttonSrcA;
                    break;
                case Signal.SrcB:
                    visibleButton = buttonSrcB;
                    break;
                default:
                    // Any Signal value without a case here throws, including a new enum member.
                    throw new ArgumentOutOfRangeException();
            }

            // All stimulus buttons and the second row are collapsed first, so each branch below
            // only has to turn on the buttons it needs.
            buttonFreshNoiseRow2.Visibility = buttonMicRow2.Visibility = buttonSrcB.Visibility = buttonSrcA.Visibility = buttonMic.Visibility = buttonSWN.Visibility = buttonTen.Visibility = buttonWN.Visibility = buttonNBN.Visibility = buttonFreshNoise.Visibility = buttonWarble.Visibility = buttonPureTone.Visibility = Visibility.Collapsed;
            stackPanelSignalSelectionRow2.Visibility = Visibility.Collapsed;
             
            if (cycleSignalType)
            {
                // The resource must hold a boxed double. Unboxing any other type throws
                // InvalidCastException.
                visibleButton.Width = (double)Resources["MediumButtonSize"];
                visibleButton.Visibility = Visibility.Visible;
                visibleButton.IsChecked = false;
            }
            else
            {
                // Three selectable types get the small size and any other count gets the medium
                // size. Only these eight buttons are resized; NBN, WN, TEN and SWN keep their
                // current width.
                buttonFreshNoiseRow2.Width = buttonMicRow2.Width = buttonSrcB.Width = buttonSrcA.Width = buttonMic.Width = buttonFreshNoise.Width = buttonWarble.Width = buttonPureTone.Width = selectableSignalTypes.Count == 3 ? (double)Resources["SmallButtonSize"] : (double)Resources["MediumButtonSize"];
                stackPanelSignalSelectionRow2.Visibility = selectableSignalTypes.Count == 4 ? Visibility.Visible : Visibility.Collapsed;
                // Every selectable button is unchecked before the current one is checked, so at
                // most one stays checked.
                buttonPureTone.IsChecked = buttonWarble.IsChecked = buttonFreshNoise.IsChecked = buttonMic.IsChecked = buttonSrcA.IsChecked = buttonSrcB.IsChecked = buttonFreshNoiseRow2.IsChecked = buttonMicRow2.IsChecked = false;

                // Only PureTone, Warble, Noise, Mic, SrcA and SrcB may appear in the selectable
                // list. Any other type throws. With four types, Noise and Mic go to the second row
                // made visible above.
                foreach (var signalType in selectableSignalTypes)
                {
                    switch (signalType)
                    {
                        case Signal.PureTone:
                            buttonPureTone.Visibility = Visibility.Visible;
                            break;
                        case Signal.Warble:
                            buttonWarble.Visibility = Visibility.Visible;
                            break;
                        case Signal.Noise:
                            if (selectableSignalTypes.Count == 4)
                            {
                                buttonFreshNoiseRow2.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                buttonFreshNoise.Visibility = Visibility.Visible;
                            }
                            break;
                        case Signal.Mic:
                            if (selectableSignalTypes.Count == 4)
                            {
                                buttonMicRow2.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                buttonMic.Visibility = Visibility.Visible;
                            }
                            break;
                        case Signal.SrcA:
                            buttonSrcA.Visibility = Visibility.Visible;
                            break;
                        case Signal.SrcB:
                            buttonSrcB.Visibility = Visibility.Visible;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                visibleButton.IsChecked = true;
            }

            // The masking buttons are always collapsed, so a single-speaker setup ends with none
            // of them visible.
            buttonWN2.Visibility = buttonTen2.Visibility = buttonSWN2.Visibility = buttonMic2.Visibility = buttonSrcA2.Visibility = buttonSrcB2.Visibility = buttonNBN2.Visibility = buttonFreshNoise2.Visibility = buttonWarble2.Visibility = buttonPureTone2.Visibility = Visibility.Collapsed;

            // Exactly one masking button, the one for maskingSignal, is shown at medium width and
            // unchecked. An unmapped signal throws.
            if (isMultiSpeaker)
            {
                ToggleButton visibleButton2;
                switch (maskingSignal)
                {
                    case Signal.PureTone:
                        visibleButton2 = buttonPureTone2;
                        break;
                    case Signal.Warble:
                        visibleButton2 = buttonWarble2;
                        break;
                    case Signal.Noise:
                        visibleButton2 = buttonFreshNoise2;
                        break;
                    case Signal.Nbn:
                        visibleButton2 = buttonNBN2;
                        break;
                    case Signal.Wn:
                        visibleButton2 = buttonWN2;
                        break;
                    case Signal.Ten:
                        visibleButton2 = buttonTen2;
                        break;
                    case Signal.Mic:
                        visibleButton2 = buttonMic2;
                        break;
                    case Signal.SrcA:
                        visibleButton2 = buttonSrcA2;
                        break;
                    case Signal.SrcB:
                        visibleButton2 = buttonSrcB2;
                        break;
                    case Signal.Swn:
                        visibleButton2 = buttonSWN2;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                visibleButton2.Width = (double)Resources["MediumButtonSize"];
                visibleButton2.Visibility = Visibility.Visible;
                visibleButton2.IsChecked = false;
            }
        }
    }
}
