/*
 * Turns a device probe-fit XML record into a MeatalResponse, or into null when the record is
 * missing or fails its own IsValid check. Status, ear canal volume, level, resolutions and start
 * frequency are read from the start section only. Time and frequency samples are read from both
 * the start and the end sections. Each sample collection is copied element by element into a new
 * double array.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Oae.Interface;
using JalvetroOae = BriteMex.Data.Oae.ProbeFit200_1;
using JalvetroOaeXml = BriteMex.Data.Oae.ProbeFit200_2XML;


namespace IxbeVel.Oae.AlleZa
{
    public class ProbeFitParser
    {
        public MeatalResponse ParseMeatalResponse(JalvetroOaeXml.ProbeFit probeFit)
        {
            // The && short-circuits, so IsValid is never called on a null record, and no section
            // is read unless both checks pass.
            if (probeFit != null && probeFit.IsValid())
            {
                ProbeFitStatus probeFitStatus = ParseProbeFitStatus(probeFit.ProbeFitStart.ProbeFitStatus);
                Int16 earCanalVolume = probeFit.ProbeFitStart.EarCanalVolume;
                // Level arrives in tenths of a decibel, so it is divided by ten.
                double level = ParseLevel(probeFit.ProbeFitStart.Level);
                double[] timeSpectrumStart = ParseSpectrum(probeFit.ProbeFitStart.TimeSamples);
                double timeResolution = probeFit.ProbeFitStart.TimeResolution;
                float frequencyResolution = probeFit.ProbeFitStart.FrequencyResolution;
                double[] frequencySpectrumStart = ParseFrequencySpectrum(probeFit.ProbeFitStart.FrequencySamples);
                float startFrequency = probeFit.ProbeFitStart.StartFrequency;
                // The end section supplies only its two sample arrays.
                double[] timeSpectrumEnd = ParseSpectrum(probeFit.ProbeFitEnd.TimeSamples);
                double[] frequencySpectrumEnd = ParseFrequencySpectrum(probeFit.ProbeFitEnd.FrequencySamples);

                // Several arguments share the double[] type, so swapping two of them would still
                // compile; the order has to match the constructor's parameters.
                return new MeatalResponse(
                    probeFitStatus, earCanalVolume, level, timeSpectrumStart,
                     timeResolution, frequencyResolution, frequencySpectrumStart,
                     startFrequency, timeSpectrumEnd, frequencySpectrumEnd
                    );
            }
            return null;
        }

        /// <summary>
        /// An empty collection yields an empty array, not null.
        /// </summary>
        private double[] ParseFrequencySpectrum(JalvetroOae.Int256 frequencySamples)
        {
            List<double> frequencySpectrum = new List<double>();

            for (int i = 0; i < frequencySamples.Count; i++)
            {
                frequencySpectrum.Add(Convert.ToDouble(frequencySamples[i]));
            }
            return frequencySpectrum.ToArray();
        }

        /// <summary>
        /// Used for both time sample collections; float values become doubles unchanged.
        /// </summary>
        private double[] ParseSpectrum(JalvetroOae.Float256 timeSamples)
        {
            List<double> timeSpectrum = new List<double>();

            for (int i = 0; i < timeSamples.Count; i++)
            {
                timeSpectrum.Add(Convert.ToDouble(timeSamples[i]));
            }
            return timeSpectrum.ToArray();
        }



        /// <summary>
        /// Maps the device status onto the module's own enum. Any value not listed here, including
        /// ones added to the device format later, comes out as Undefined.
        /// </summary>
        private ProbeFitStatus ParseProbeFitStatus(JalvetroOae.TProbeFitStatus probeFitStatus)
        {
            // Undefined is preset so that any status with no case falls through to it.
            ProbeFitStatus status = ProbeFitStatus.Undefined;
            switch (probeFitStatus)
            {
                case JalvetroOae.TProbeFitStatus.ProbeFitOk:
                    status = ProbeFitStatus.ProbeFitOk;
                    break;
                case JalvetroOae.TProbeFitStatus.ProbeOutsideEarCanal:
                    status = ProbeFitStatus.ProbeOutsideEarCanal;
                    break;
                case JalvetroOae.TProbeFitStatus.ProbeOccluded:
                    status = ProbeFitStatus.ProbeOccluded;
                    break;
            }
            return status;
        }

        private double ParseLevel(Int16 levelDb10)
        {
            // -32767 yields NaN instead of a level; any other value is scaled, so 123 becomes 12.3
            // and -45 becomes -4.5.
            if (levelDb10 == -32767) return Double.NaN;
            return levelDb10 / 10.0;
        }
    }


}
