using System.Collections.Generic;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Audiotrail.Interface;

namespace BriteMex.Plugin.Aud.AudioTrailFinder
{
    /// <summary>
    /// One tone presentation found in a trail: the ear, frequency and level at which the stimulus
    /// was switched on, and whether the patient responded before it was switched off again.
    /// </summary>
    public class Presentation
    {
        public Routing Ear { get; set; }
        public int Frequency { get; set; }
        public double Level { get; set; }
        public bool Responded { get; set; }
    }

    /// <summary>
    /// Replays a trail in order, keeping the current frequency and transducer, so the tone
    /// presentations and stored points can be read from it.
    /// </summary>
    public static class TrailWalker
    {
        /// <summary>The trail ear of an audiogram side: channel 1 routes left, channel 2 right.</summary>
        public static Routing ToRouting(RightLeft ear)
        {
            return ear == RightLeft.Left ? Routing.Ch1 : Routing.Ch2;
        }

        /// <summary>
        /// The presentations of the stimulus transducer given, in trail order. A presentation
        /// starts when the stimulus goes on and ends when it goes off or the next stimulus mark comes.
        /// </summary>
        public static IList<Presentation> GetPresentations(IEnumerable<ITrailMark> trail, Transducer transducer)
        {
            var presentations = new List<Presentation>();
            if (trail == null)
                return presentations;

            int? frequency = null;
            Transducer currentTransducer = Transducer.Air;
            Presentation running = null;

            foreach (var mark in trail)
            {
                if (mark is FrequencyChangedTrailMark)
                {
                    frequency = ((FrequencyChangedTrailMark)mark).Frequency;
                }
                else if (mark is TranducerChangedTrailMark)
                {
                    currentTransducer = ((TranducerChangedTrailMark)mark).StimulusTransducer;
                }
                else if (mark is AudStimulusOnOffTrailMark)
                {
                    var onOff = (AudStimulusOnOffTrailMark)mark;
                    running = null;
                    if (onOff.StimulusOn && frequency.HasValue && currentTransducer == transducer && !double.IsNaN(onOff.StimulusLevel))
                    {
                        running = new Presentation { Ear = onOff.Ear, Frequency = frequency.Value, Level = onOff.StimulusLevel };
                        presentations.Add(running);
                    }
                }
                else if (mark is PatientResponseTrailMark && running != null)
                {
                    var response = (PatientResponseTrailMark)mark;
                    // only the onset of a response counts, not its release
                    if ((response.LeftOn && !response.PreviousLeftOn) || (response.RightOn && !response.PreviousRightOn))
                        running.Responded = true;
                }
            }

            return presentations;
        }

        /// <summary>The last point stored for the ear, frequency and transducer, or null.</summary>
        public static StoreTonePointTrailMark GetLastStoredPoint(IEnumerable<ITrailMark> trail, Routing ear, int frequency, Transducer transducer)
        {
            StoreTonePointTrailMark last = null;
            if (trail == null)
                return null;

            foreach (var mark in trail)
            {
                var store = mark as StoreTonePointTrailMark;
                if (store != null && store.Ear == ear && store.Frequency == frequency && store.StimulusTransducer == transducer)
                    last = store;
            }
            return last;
        }
    }
}
