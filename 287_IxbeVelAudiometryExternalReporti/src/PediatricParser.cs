/*
 * Converts stored pediatric response data into a Pediatric model made of audiogram responses and
 * speech responses. Both kinds are translated field by field with shared helpers: routing becomes
 * Ears, the transducer selection becomes a Transducer object, and the response type is mapped to
 * the model's enum. Intensity and masking levels are both wrapped as decibel hearing level.
 * Unmatched enum values call debug.Fail and are replaced by a fallback, so one bad entry does not
 * stop the whole conversion.
 */
using System.Collections.Generic;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Aud;
using PediatricResponseType = IxbeVel.Audiometry.ToneModel.Interface.Pediatric.PediatricResponseType;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class PediatricParser
    {
        internal static Pediatric ParsePediatric(PediatricResponseData pediatricResponseData, IDebug debug)
        {
            return new Pediatric(ParseAudiogramResponses(pediatricResponseData.AudiogramResponses, debug), ParseSpeechResponses(pediatricResponseData.SpeechResponses, debug));
        }

        private static IEnumerable<AudiogramResponse> ParseAudiogramResponses(List<PediatricAudiogramResponse> audiogramResponses, IDebug debug)
        {
            var responses = new List<AudiogramResponse>();

            foreach (var response in audiogramResponses)
            {
                // The aided condition goes through the shared ParserHelper. Intensity_dB and
                // Masking_dB are both tagged DecibelHearingLevel. Only audiogram responses carry a
                // frequency.
                responses.Add(new AudiogramResponse(ParserHelper.GetAidedCondition(response.AidedCondition, debug),
                                              ParseEar(response.Routing, debug), ParseTransducer(response.Transducer, debug), new Intensity(response.Intensity_dB, Intensity.IntensityUnit.DecibelHearingLevel),
                                              new Intensity(response.Masking_dB, Intensity.IntensityUnit.DecibelHearingLevel), ParseResponse(response.Response, debug),
                                              response.Frequency));
            }
            return responses;
        }

        /// <summary>
        /// rsCenter maps to Ears.Both. An unknown routing value calls debug.Fail and returns
        /// Ears.Unaided.
        /// </summary>
        private static Ears ParseEar(RoutingSelection routing, IDebug debug)
        {
            switch (routing)
            {
                case RoutingSelection.rsLeft: return Ears.Left;
                case RoutingSelection.rsRight: return Ears.Right;
                case RoutingSelection.rsCenter: return Ears.Both;
                default:
                    debug.Fail("Unexpected value for routing");
                    return Ears.Unaided; 
            }
        }

        /// <summary>
        /// Known transducers are created with an empty name, and headphone sides map to left or
        /// right air types. The audiometer receiver becomes the air type "other". An unknown value
        /// gives an air transducer named "Unknown" with type not_set.
        /// </summary>
        private static Transducer ParseTransducer(TransducerSelection transducer, IDebug debug)
        {
            switch (transducer)
            {
                case TransducerSelection.tsAudiometerReceiver: return new AirTransducer(string.Empty, AirTransducer.AirTransducerType.other);
                case TransducerSelection.tsHeadphoneLeft: return new AirTransducer(string.Empty, AirTransducer.AirTransducerType.left);
                case TransducerSelection.tsHeadphoneRight: return new AirTransducer(string.Empty, AirTransducer.AirTransducerType.right);
                case TransducerSelection.tsBoneVibrator: return new BoneTransducer(string.Empty);
                case TransducerSelection.tsLoudspeaker: return new SoundFieldTransducer(string.Empty);
                default:
                    debug.Fail("unexpected Transducer");
                    return new AirTransducer("Unknown", AirTransducer.AirTransducerType.not_set);
            }
        }

        /// <summary>
        /// The parameter is fully qualified because the using alias makes the bare name
        /// PediatricResponseType refer to the model enum, which is the return type. Unknown values
        /// fall back to Postponed.
        /// </summary>
        private static PediatricResponseType ParseResponse(BriteMex.Plugin.Aud.PediatricResponseType response, IDebug debug)
        {
            switch (response)
            {
                case BriteMex.Plugin.Aud.PediatricResponseType.rtAccepted: return PediatricResponseType.Accepted ;
                case BriteMex.Plugin.Aud.PediatricResponseType.rtRejected: return PediatricResponseType.Rejected;
                case BriteMex.Plugin.Aud.PediatricResponseType.rtPostponed: return PediatricResponseType.Postponed;
                default:
                    debug.Fail("Unexpected value for Response");
                    return PediatricResponseType.Postponed;

            }
        }

        /// <summary>
        /// Follows the same per-field mapping as the audiogram responses, except that speech
        /// responses have no frequency.
        /// </summary>
        private static IEnumerable<SpeechResponse> ParseSpeechResponses(List<PediatricSpeechResponse> speechResponses, IDebug debug)
        {
            var responses = new List<SpeechResponse>();

            foreach (var response in speechResponses)
            {
                responses.Add(new SpeechResponse(ParserHelper.GetAidedCondition(response.AidedCondition, debug),
                                                 ParseEar(response.Routing, debug), ParseTransducer(response.Transducer, debug), 
                                                 new Intensity(response.Intensity_dB, Intensity.IntensityUnit.DecibelHearingLevel),
                                                 new Intensity(response.Masking_dB, Intensity.IntensityUnit.DecibelHearingLevel), ParseResponse(response.Response, debug)));
            }
            return responses;
        }

    }
}
