/*
 * Checks how air-conduction transducers are used across a measurement: test mode TM1 walks the
 * tone audiogram list and TM2 walks the speech measurements. Only conditions whose stimulus output
 * reports IsAir are considered, and each one's transducer type is picked by channel, TransType1
 * for Right and TransType2 otherwise. EqualACTransducer requires every such entry to match a given
 * type, ContainACTransducer asks whether any exists, and GetACTransducers4View returns their
 * shared view value or Undefined. Any other test mode skips both loops, so the results are true,
 * false and Undefined respectively. The methods share no state.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Logic
{
    public static class AudioMeasurementHelper
    {
        /// <summary>
        /// Returns false at the first air entry whose channel-selected type differs from transType.
        /// It is true when there is no air entry at all, including empty lists. Example: air
        /// entries Right/TransType1=X and Left/TransType2=Y, called with X, return false on the
        /// second entry.
        /// </summary>
        public static bool EqualACTransducer(TM testMode, IAudioMeasurement audioMeasurement, TTransType transType)
        {
            if (testMode == TM.TM1)
            {
                for (int i = 0; i < audioMeasurement.Tone.AudiogramList.Count; i++)
                {
                    var signalOutput = audioMeasurement.Tone.AudiogramList[i].MeasCond.GetStimulusOutput();

                    Channel channel = audioMeasurement.Tone.AudiogramList[i].MeasCond.GetStimulusChannel();

                    if (signalOutput.IsAir())
                    {
                        // Only Channel.Right selects TransType1; every other channel value, not
                        // just the left one, selects TransType2.
                        if ((channel == Channel.Right ? audioMeasurement.Tone.AudiogramList[i].MeasCond.TransType1 : audioMeasurement.Tone.AudiogramList[i].MeasCond.TransType2) != transType)
                            return false;
                    }
                }
            }
            else if (testMode == TM.TM2)
            {
                foreach (ISpeechMeasurement speechMeasurement in audioMeasurement.Speech.SpeechMeasurements)
                {
                    var signalOutput = speechMeasurement.MeasCond.GetStimulusOutput();

                    Channel channel = (speechMeasurement.MeasCond).GetStimulusChannel();

                    if (signalOutput.IsAir())
                    {
                        if ((channel == Channel.Right ? speechMeasurement.MeasCond.TransType1 : speechMeasurement.MeasCond.TransType2) != transType)
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Stops at the first condition whose output IsAir, so the transducer types are never read
        /// here. Empty lists give false.
        /// </summary>
        public static bool ContainACTransducer(TM testMode, IAudioMeasurement audioMeasurement)
        {
            if (testMode == TM.TM1)
            {
                for (int i = 0; i < audioMeasurement.Tone.AudiogramList.Count; i++)
                {
                    var mc = audioMeasurement.Tone.AudiogramList[i].MeasCond;

                    var signalOutput = mc.GetStimulusOutput();

                    if (signalOutput.IsAir())
                    {
                        return true;
                    }
                }
            }
            else if (testMode == TM.TM2)
            {
                foreach (ISpeechMeasurement speechMeasurement in audioMeasurement.Speech.SpeechMeasurements)
                {
                    var mc = speechMeasurement.MeasCond;

                    var signalOutput = mc.GetStimulusOutput();

                    if (signalOutput.IsAir())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The first air entry's view value becomes the reference in acTransducers4View2, and every
        /// later air entry must map to the same value.
        /// </summary>
        public static ACTransducers4View GetACTransducers4View(TM testMode, IAudioMeasurement audioMeasurement)
        {
            ACTransducers4View acTransducers4View = ACTransducers4View.Undefined;
            ACTransducers4View acTransducers4View2 = ACTransducers4View.Undefined;
            // True until the first air entry has been seen; it decides whether an entry sets the
            // reference or is compared with it.
            bool flag = true;

            if (testMode == TM.TM1)
            {
                for (int i = 0; i < audioMeasurement.Tone.AudiogramList.Count; i++)
                {
                    var signalOutput = audioMeasurement.Tone.AudiogramList[i].MeasCond.GetStimulusOutput();

                    Channel channel = audioMeasurement.Tone.AudiogramList[i].MeasCond.GetStimulusChannel();

                    if (signalOutput.IsAir())
                    {
                        if (flag)
                        {
                            // Sets both the result and the reference to the same mapped value.
                            acTransducers4View = (acTransducers4View2 = ((channel == Channel.Right) ? audioMeasurement.Tone.AudiogramList[i].MeasCond.TransType1 : audioMeasurement.Tone.AudiogramList[i].MeasCond.TransType2).GetACTransducers4View());

                            flag = false;
                        }
                        else
                        {
                            acTransducers4View = ((channel == Channel.Right) ? audioMeasurement.Tone.AudiogramList[i].MeasCond.TransType1 : audioMeasurement.Tone.AudiogramList[i].MeasCond.TransType2).GetACTransducers4View();

                            // Example: air entries mapping to A, A, B return Undefined at the
                            // third; A, A return A.
                            if (acTransducers4View2 != acTransducers4View)
                                return ACTransducers4View.Undefined;
                        }
                    }
                }
            }
            else if (testMode == TM.TM2)
            {
                foreach (ISpeechMeasurement speechMeasurement in audioMeasurement.Speech.SpeechMeasurements)
                {
                    var signalOutput = speechMeasurement.MeasCond.GetStimulusOutput();

                    Channel channel = speechMeasurement.MeasCond.GetStimulusChannel();

                    if (signalOutput.IsAir())
                    {
                        if (flag)
                        {
                            acTransducers4View = (acTransducers4View2 = ((channel == Channel.Right) ? speechMeasurement.MeasCond.TransType1 : speechMeasurement.MeasCond.TransType2).GetACTransducers4View());

                            flag = false;
                        }
                        else
                        {
                            acTransducers4View = ((channel == Channel.Right) ? speechMeasurement.MeasCond.TransType1 : speechMeasurement.MeasCond.TransType2).GetACTransducers4View();

                            if (acTransducers4View2 != acTransducers4View)
                                return ACTransducers4View.Undefined;
                        }
                    }
                }
            }

            // With no air entry this is still the initial Undefined, the same value a mismatch
            // gives.
            return acTransducers4View;
        }
    }

}
