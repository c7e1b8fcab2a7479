/*
 * Finds the next stimulus transducer in a fixed cycle: phone, air left, air right, then three
 * speaker sources. GetNext walks forward from the given transducer and skips entries missing from
 * the caller's list. It rejects entries that fail the button-state checks or the configuration and
 * license check, and returns the first one that passes together with its aided condition. The
 * caller's list is held by reference and rejected entries are removed from it, so the caller sees
 * the list shrink.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    internal sealed class StimulusTransducerCalculator
    {
        private readonly List<TransducerSelectionWithAided> _possibleTransducers;
        private readonly IConfiguration _config;
        private readonly TransducerSelectionWithAided _currentTransducer;
        private readonly bool _showingPhoneButtonNow;
        private readonly bool _showingSpeakerButtonUnaidedNow;
        /// <summary>
        /// The aided-2 flag is derived in the constructor. With unaided false and aided-1 false it
        /// becomes true. If either one is true it becomes false.
        /// </summary>
        private readonly bool _showingSpeakerButtonAided1Now;
        private readonly bool _showingSpeakerButtonAided2Now;

        /// <summary>
        /// Only these six values take part in the cycle. The list may hold other values, but they
        /// are never reached.
        /// </summary>
        private static readonly TransducerSelectionWithAided[] CycleEntries =
        {
            TransducerSelectionWithAided.PhoneInvalidAided,
            TransducerSelectionWithAided.AirLeftInvalidAided,
            TransducerSelectionWithAided.AirRightInvalidAided,
            TransducerSelectionWithAided.SpeakerSrc0Air,
            TransducerSelectionWithAided.SpeakerSrc1Air,
            TransducerSelectionWithAided.SpeakerSrc2Air
        };

        internal StimulusTransducerCalculator(IConfiguration config, TransducerSelectionWithAided currentTransducer, bool showingPhoneButtonNow, bool showingSpeakerButtonUnaidedNow, bool showingSpeakerButtonAided1Now, List<TransducerSelectionWithAided> possibleTransducers)
        {
            _config = config;
            _possibleTransducers = possibleTransducers;
            _currentTransducer = currentTransducer;
            _showingPhoneButtonNow = showingPhoneButtonNow;
            _showingSpeakerButtonUnaidedNow = showingSpeakerButtonUnaidedNow;
            _showingSpeakerButtonAided1Now = showingSpeakerButtonAided1Now;
            _showingSpeakerButtonAided2Now = !_showingSpeakerButtonUnaidedNow && !_showingSpeakerButtonAided1Now;
        }

        internal Tuple<TransducerSelection, AidedCondition> GetNext(TransducerSelectionWithAided transducer)
        {
            // Recursion can only end if the list still has an entry reachable in the cycle that
            // passes both checks. Each rejection removes one entry, and once no remaining entry is
            // in the cycle, an exception is thrown.
            if (!_possibleTransducers.Any(t => CycleEntries.Contains(t)))
            {
                throw new Exception("No stimulus transducers found");
            }

            // The search starts after the given transducer, so the given one is reached last,
            // after a full lap. For example, from AirRightInvalidAided with the list
            // {PhoneInvalidAided, SpeakerSrc1Air}, the walk skips SpeakerSrc0Air, tests
            // SpeakerSrc1Air, and wraps to the phone only if that test fails.
            TransducerSelectionWithAided nextTransducerSelection = GetNextEnumValue(transducer);

            if (!_possibleTransducers.Contains(nextTransducerSelection))
            {
                return GetNext(nextTransducerSelection);
            }

            TransducerSelection slectedTransducer = nextTransducerSelection.Convert();

            // && short-circuits, so the configuration and license check only runs for entries that
            // pass the button-state rules.
            bool verifyExtra = ExtraVerification(nextTransducerSelection) && Verify(slectedTransducer);

            if (verifyExtra)
            {
                AidedCondition aided = nextTransducerSelection.GetAided();
                return new Tuple<TransducerSelection, AidedCondition>(slectedTransducer, aided);
            }
            else
            {
                // Removing the rejected entry stops it from being tested again on a later lap.
                _possibleTransducers.Remove(nextTransducerSelection);
                return GetNext(nextTransducerSelection);
            }
        }

        private bool ExtraVerification(TransducerSelectionWithAided transducer)
        {
            // The phone is rejected when IsAir() is false for the current transducer and the phone
            // button is already showing.
            if (transducer == TransducerSelectionWithAided.PhoneInvalidAided && !_currentTransducer.IsAir() && _showingPhoneButtonNow)
            {
                return false;
            }
            // If the current transducer is a speaker, every speaker source is accepted here,
            // whatever buttons are showing.
            if (_currentTransducer.IsSpeaker())
            {
                return true;
            }
            // Otherwise a speaker source passes only when its own button is showing. With only the
            // unaided flag true, Src0 passes, while Src1 and Src2 fail because both aided flags
            // are false.
            if (transducer == TransducerSelectionWithAided.SpeakerSrc0Air && !_showingSpeakerButtonUnaidedNow)
            {
                return false;
            }
            if (transducer == TransducerSelectionWithAided.SpeakerSrc1Air && !_showingSpeakerButtonAided1Now)
            {
                return false;
            }
            if (transducer == TransducerSelectionWithAided.SpeakerSrc2Air && !_showingSpeakerButtonAided2Now)
            {
                return false;
            }
            return true;
        }

        internal bool Verify(TransducerSelection transducer)
        {
            // The feature license controller comes from the AudService singleton, so that service
            // must exist before GetNext reaches this check.
            return MeasurementSettingsHelper.VerifyTransducer(transducer, _config, AudService.Instance.FeatureLicenseCntrl);
        }

        internal static TransducerSelectionWithAided GetNextEnumValue(TransducerSelectionWithAided current)
        {
            switch (current)
            {
                case TransducerSelectionWithAided.PhoneInvalidAided:
                    return TransducerSelectionWithAided.AirLeftInvalidAided;
                case TransducerSelectionWithAided.AirLeftInvalidAided:
                    return TransducerSelectionWithAided.AirRightInvalidAided;
                case TransducerSelectionWithAided.AirRightInvalidAided:
                    return TransducerSelectionWithAided.SpeakerSrc0Air;
                case TransducerSelectionWithAided.SpeakerSrc0Air:
                    return TransducerSelectionWithAided.SpeakerSrc1Air;
                case TransducerSelectionWithAided.SpeakerSrc1Air:
                    return TransducerSelectionWithAided.SpeakerSrc2Air;
                case TransducerSelectionWithAided.SpeakerSrc2Air:
                    // The last entry wraps back to the first, which closes the cycle.
                    return TransducerSelectionWithAided.PhoneInvalidAided;
                case TransducerSelectionWithAided.HfPhoneInvalidAided:
                    // HfPhoneInvalidAided is outside the cycle, and passing it as the starting
                    // point throws.
                    throw new ArgumentOutOfRangeException("StimulusTransducerCalculator says: No support for HF Phone.");
                default:
                    throw new ArgumentOutOfRangeException("current", current, null);
            }
        }
    }
}
