/*
 * Holds a microphone's identifying text, normalisation options and a list of frequency/response
 * correction points. CloneTyped builds a new list of cloned points, so changes to the clone's
 * corrections never reach the original. GetSortedCorrections works on a copy, leaving Corrections
 * in its stored order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public class MicrophoneCorrections
    {
        public MicrophoneCorrections()
        {
            Corrections = new List<Correction>();
        }

        public string Brand { get; set; }
        public string Model { get; set; }
        public string Serial { get; set; }
        public string Description { get; set; }

        public bool Normalize { get; set; }
        public double ZeroFrequency { get; set; }

        public List<Correction> Corrections { get; set; }

        public MicrophoneCorrections CloneTyped()
        {
            var mic = new MicrophoneCorrections
            {
                Corrections = Corrections.Select(c => c.CloneTyped()).ToList(),
                Brand = this.Brand,
                Model = this.Model,
                Description = this.Description,
                Normalize = this.Normalize,
                Serial = this.Serial,
                ZeroFrequency = this.ZeroFrequency
            };

            return mic;
        }

        private static int Compare(Correction a, Correction b)
        {
            return a.Frequency.CompareTo(b.Frequency);
        }

        /// <summary>
        /// Sorts and removes bad values
        /// </summary>
        public List<Correction> GetSortedCorrections()
        {
            // Sorting a copy leaves Corrections untouched; List.Sort is unstable, so points with
            // equal frequency may swap order.
            var newCorrections = Corrections.ToList();
            newCorrections.Sort(Compare);

            // double.CompareTo orders NaN below every number; for example, frequencies 1000, NaN
            // and 250 sort to NaN, 250, 1000, and this step leaves 250, 1000.
            newCorrections.RemoveAll(c => Double.IsNaN(c.Frequency) || Double.IsNaN(c.Response));

            return newCorrections;
        }

        public string GetShortInfo()
        {
            // String concatenation treats null as empty, so a null Serial yields the brand
            // followed by " ()".
            return Brand + " (" + Serial + ")";
        }
    }

    /// <summary>
    /// A single correction point; CloneTyped copies both doubles into a new instance.
    /// </summary>
    public class Correction
    {
        public double Frequency { get; set; }
        public double Response { get; set; }

        public Correction CloneTyped()
        {
            return new Correction
            {
                Frequency = Frequency,
                Response = Response
            };
        }
    }
}
