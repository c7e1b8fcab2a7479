/*
 * Converts pediatric audiometry responses between the internal PediatricResponseData and the
 * Aud200_9 PediatricResponseData, in both directions. The public From and To walk the source's
 * audiogram and speech lists and add one converted element per entry, handing each element to a
 * private overload chosen by its type. Those element converters copy intensity, masking and id
 * (plus frequency for audiogram entries) directly. They map aided condition and signal through
 * helper methods, and split or merge the combined transducer-and-routing value. The class holds no
 * fields, so calls need no particular order.
 */
using THI_Extended = BriteMex.Data.Audiogram.Aud200_9;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// This class converts between the internal Noah PediatricResponseData
    /// type and the extended PediatricResponseData type defined for use with nTools.
    /// </summary>
    public static class PediatricResponseNoahConverter
    {
        /// <summary>
        /// A null source gives an empty object, never null. A null source list is skipped, but the
        /// target's lists get Add without a null check, so a new PediatricResponseData must already
        /// supply them.
        /// </summary>
        public static PediatricResponseData From(THI_Extended.PediatricResponseData ext)
        {
            var data = new PediatricResponseData();
            if (ext == null)
                return data;

            if (ext.AudiogramResponses != null)
            {
                for (int i = 0; i < ext.AudiogramResponses.Count; i++)
                {
                    var audiogramResponse = ext.AudiogramResponses[i];
                    // The element's static type selects the private audiogram overload of From,
                    // not this public one.
                    data.AudiogramResponses.Add(From(audiogramResponse));
                }
            }

            if (ext.SpeechResponses != null)
            {
                for (int i = 0; i < ext.SpeechResponses.Count; i++)
                {
                    var speechResponse = ext.SpeechResponses[i];
                    data.SpeechResponses.Add(From(speechResponse));
                }
            }

            return data;
        }

        /// <summary>
        /// Mirrors From: a null input gives an empty Aud200_9 object, and null lists are skipped.
        /// </summary>
        public static THI_Extended.PediatricResponseData To(PediatricResponseData data)
        {
            var ext = new THI_Extended.PediatricResponseData();
            if (data == null)
                return ext;

            if (data.AudiogramResponses != null)
            {
                for (int i = 0; i < data.AudiogramResponses.Count; i++)
                {
                    var audiogramResponse = data.AudiogramResponses[i];
                    // Each internal element is converted through the private audiogram overload of
                    // To.
                    ext.AudiogramResponses.Add(To(audiogramResponse));
                }
            }

            if (data.SpeechResponses != null)
            {
                for (int i = 0; i < data.SpeechResponses.Count; i++)
                {
                    var speechResponse = data.SpeechResponses[i];
                    ext.SpeechResponses.Add(To(speechResponse));
                }
            }

            return ext;
        }

        private static PediatricSpeechResponse From(THI_Extended.PediatricSpeechResponse ext)
        {
            var speechResponse = new PediatricSpeechResponse();
            speechResponse.Intensity_dB = ext.Intensity_dB;
            speechResponse.Masking_dB = ext.Masking_dB;
            // After the aided condition, the next two assignments read the single
            // TransducerAndRouting value twice and split it into separate Transducer and Routing
            // properties through the PediatricCondition view.
            speechResponse.AidedCondition = EnumUtil.AidedConditionFromTHICondition(ext.AidedCondition);
            (speechResponse as PediatricCondition).Transducer = EnumUtil.GetTransducer(ext.TransducerAndRouting);
            (speechResponse as PediatricCondition).Routing = EnumUtil.GetRouting(ext.TransducerAndRouting);
            speechResponse.Signal = EnumUtil.GetSignal(ext.Signal);
            speechResponse.Id = ext.Id;
            // The response is cast by its numeric value, so both PediatricResponseType enums must
            // keep matching underlying values. For example, the external member with value 2
            // becomes whichever internal member has value 2.
            speechResponse.Response = (PediatricResponseType)ext.Response;
            return speechResponse;
        }

        /// <summary>
        /// Does the same as the speech converter and also carries Frequency.
        /// </summary>
        private static PediatricAudiogramResponse From(THI_Extended.PediatricAudiogramResponse ext)
        {
            var audiogramResponse = new PediatricAudiogramResponse();
            audiogramResponse.Intensity_dB = ext.Intensity_dB;
            audiogramResponse.Masking_dB = ext.Masking_dB;
            audiogramResponse.AidedCondition = EnumUtil.AidedConditionFromTHICondition(ext.AidedCondition);
            (audiogramResponse as PediatricCondition).Transducer = EnumUtil.GetTransducer(ext.TransducerAndRouting);
            (audiogramResponse as PediatricCondition).Routing = EnumUtil.GetRouting(ext.TransducerAndRouting);
            audiogramResponse.Signal = EnumUtil.GetSignal(ext.Signal);
            audiogramResponse.Id = ext.Id;
            audiogramResponse.Response = (PediatricResponseType)ext.Response;  
            // Frequency is copied unchanged, with no unit conversion.
            audiogramResponse.Frequency = ext.Frequency;
            return audiogramResponse;
        }

        private static THI_Extended.PediatricAudiogramResponse To(PediatricAudiogramResponse data)
        {
            var ext = new THI_Extended.PediatricAudiogramResponse();
            ext.Intensity_dB = data.Intensity_dB;
            ext.Masking_dB = data.Masking_dB;
            ext.AidedCondition = data.AidedCondition.THIConditionFromAidedCondition();
            // GetSignalOutput merges Routing and Transducer back into the one combined value that
            // the From methods split.
            ext.TransducerAndRouting = MeasurementSettingsHelper.GetSignalOutput(data.Routing, data.Transducer);
            ext.Signal = data.Signal.GetSignalType();
            ext.Id = data.Id;
            // Applies the same numeric enum cast as From, in the opposite direction.
            ext.Response = (BriteMex.Data.Audiogram.Aud200_9.PediatricResponseType)data.Response;
            ext.Frequency = data.Frequency;  
            return ext;
        }

        /// <summary>
        /// Matches the audiogram To, except that speech entries have no Frequency to copy.
        /// </summary>
        private static THI_Extended.PediatricSpeechResponse To(PediatricSpeechResponse data)
        {
            var ext = new THI_Extended.PediatricSpeechResponse();
            ext.Intensity_dB = data.Intensity_dB;
            ext.Masking_dB = data.Masking_dB;
            ext.AidedCondition = data.AidedCondition.THIConditionFromAidedCondition();
            ext.TransducerAndRouting = MeasurementSettingsHelper.GetSignalOutput(data.Routing, data.Transducer);
            ext.Signal = data.Signal.GetSignalType();
            ext.Id = data.Id;
            ext.Response = (BriteMex.Data.Audiogram.Aud200_9.PediatricResponseType)data.Response;
            return ext;
        }
    }
}
