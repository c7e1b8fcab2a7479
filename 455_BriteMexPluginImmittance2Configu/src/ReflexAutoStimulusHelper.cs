using System;
using System.Collections.Generic;

using IxbeVel.Immittance.Interface;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// Defines a user friendly representation of Immittance Reflex auto stimulus options (<see cref="IReflexAutoStimulus"/>).
    /// </summary>
    public class ReflexAutoStimulusHelper : IReflexAutoStimulus, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReflexAutoStimulusHelper"/> class
        /// <note>IReflexAutoStimulus defaults.</note>
        /// </summary>
        /// <param name="autoStimulus1000Hz">1000 Hz tone (Hz).</param>
        /// <param name="autoStimulus2000Hz">2000 Hz tone (Hz).</param>
        /// <param name="autoStimulus4000Hz">4000 Hz tone (Hz).</param>
        /// <param name="autoStimulus500Hz">500 Hz tone (Hz).</param>
        /// <param name="autoStimulusBbn">Broadband Noise (Hz).</param>
        /// <param name="autoStimulusHpn">High-Pass Noise (Hz).</param>
        /// <param name="autoStimulusLpn">Low-Pass Noise (Hz).</param>
        public ReflexAutoStimulusHelper(bool autoStimulus1000Hz = false,
                                        bool autoStimulus2000Hz = false,
                                        bool autoStimulus4000Hz = false,
                                        bool autoStimulus500Hz  = false,
                                        bool autoStimulusBbn    = false,
                                        bool autoStimulusHpn    = false,
                                        bool autoStimulusLpn    = false)
        {
            // Every flag defaults to false, so an instance built with no arguments enables no
            // reflex stimulus.
            AutoStimulus1000Hz = autoStimulus1000Hz;
            AutoStimulus2000Hz = autoStimulus2000Hz;
            AutoStimulus4000Hz = autoStimulus4000Hz;
            AutoStimulus500Hz  = autoStimulus500Hz;
            AutoStimulusBbn    = autoStimulusBbn;
            AutoStimulusHpn    = autoStimulusHpn;
            AutoStimulusLpn    = autoStimulusLpn;
        }

        
        /// <summary>
        /// Initializes a new instance of the <see cref="ReflexAutoStimulusHelper"/> class.
        /// </summary>
        /// <param name="source"><see cref="IReflexAutoStimulus"/> defined values.</param>
        internal ReflexAutoStimulusHelper(IReflexAutoStimulus source)
        {
            // Each flag is copied one by one, so the new instance shares no state with source;
            // source must not be null.
            AutoStimulus1000Hz = source.AutoStimulus1000Hz;
            AutoStimulus2000Hz = source.AutoStimulus2000Hz;
            AutoStimulus4000Hz = source.AutoStimulus4000Hz;
            AutoStimulus500Hz  = source.AutoStimulus500Hz;
            AutoStimulusBbn    = source.AutoStimulusBbn;
            AutoStimulusHpn    = source.AutoStimulusHpn;
            AutoStimulusLpn    = source.AutoStimulusLpn;
        }

        /// <summary>
        /// Gets or sets a value to enable a 1000 Hz tone stimulus.
        /// </summary>
        internal bool AutoStimulus1000Hz { get; set; }

        /// <summary>
        /// Gets or sets a value to enable a 2000 Hz tone stimulus.
        /// </summary>
        internal bool AutoStimulus2000Hz { get; set; }

        /// <summary>
        /// Gets or sets a value to enable a 4000 Hz tone stimulus.
        /// </summary>
        internal bool AutoStimulus4000Hz { get; set;  }

        /// <summary>
        /// Gets or sets a value to enable a 500 Hz tone stimulus.
        /// </summary>
        internal bool AutoStimulus500Hz { get; set; }

        /// <summary>
        /// Gets or sets a value to enable a Broadband Noise stimulus.
        /// </summary>
        internal bool AutoStimulusBbn { get; set; }

        /// <summary>
        /// Gets or sets a value to enable a High-Pass Noise stimulus.
        /// </summary>
        internal bool AutoStimulusHpn { get; set; }

        /// <summary>
        /// Gets or sets a value to enable a Low-Pass Noise stimulus.
        /// </summary>
        internal bool AutoStimulusLpn { get; set; }

        
        /// <summary>
        /// Gets a value to enable a 1000 Hz tone stimulus.
        /// </summary>
        bool IReflexAutoStimulus.AutoStimulus1000Hz
        {
            get { return AutoStimulus1000Hz; }
        }

        /// <summary>
        /// Gets a value to enable a 2000 Hz tone stimulus.
        /// </summary>
        bool IReflexAutoStimulus.AutoStimulus2000Hz
        {
            get { return AutoStimulus2000Hz; }
        }

        /// <summary>
        /// Gets a value to enable a 4000 Hz tone stimulus.
        /// </summary>
        bool IReflexAutoStimulus.AutoStimulus4000Hz
        {
            get { return AutoStimulus4000Hz; }
        }

        /// <summary>
        /// Gets a value to enable a 500 Hz tone stimulus.
        /// </summary>
        bool IReflexAutoStimulus.AutoStimulus500Hz
        {
            get { return AutoStimulus500Hz; }
        }

        /// <summary>
        /// Gets a value to enable a Broadband Noise stimulus.
        /// </summary>
        bool IReflexAutoStimulus.AutoStimulusBbn
        {
            get { return AutoStimulusBbn; }
        }

        /// <summary>
        /// Gets a value to enable a High-Pass Noise stimulus.
        /// </summary>
        bool IReflexAutoStimulus.AutoStimulusHpn
        {
            get { return AutoStimulusHpn; }
        }

        /// <summary>
        /// Gets a value to enable a Low-Pass Noise stimulus.
        /// </summary>
        bool IReflexAutoStimulus.AutoStimulusLpn
        {
            get { return AutoStimulusLpn; }
        }

        /// <summary>
        /// Gets a list of reflex stimuli.
        /// </summary>
        IxbeVel.Immittance.Interface.ReflexSignalType[] IReflexAutoStimulus.SignalTypes
        {
            // A new array is built on every read, so changing it does not alter these flags.
            get
            {
                // Each enabled flag adds exactly one entry, so the list holds 0 to 7 items with no
                // duplicates; with nothing enabled it is empty.
                var signalTypes = new List<IxbeVel.Immittance.Interface.ReflexSignalType>();

                // Order of reflex stimulus does not matter at this point
                if (AutoStimulus500Hz)
                {
                    signalTypes.Add(IxbeVel.Immittance.Interface.ReflexSignalType.Freq500Hz);
                }

                // Entries follow this fixed check order: tones rising from 500 Hz, then BBN, HBN
                // and LBN, whatever order the flags were set in.
                if (AutoStimulus1000Hz)
                {
                    signalTypes.Add(IxbeVel.Immittance.Interface.ReflexSignalType.Freq1kHz);
                }

                if (AutoStimulus2000Hz)
                {
                    signalTypes.Add(IxbeVel.Immittance.Interface.ReflexSignalType.Freq2kHz);
                }

                if (AutoStimulus4000Hz)
                {
                    signalTypes.Add(IxbeVel.Immittance.Interface.ReflexSignalType.Freq4kHz);
                }

                if (AutoStimulusBbn)
                {
                    signalTypes.Add(IxbeVel.Immittance.Interface.ReflexSignalType.BBN);
                }

                if (AutoStimulusHpn)
                {
                    signalTypes.Add(IxbeVel.Immittance.Interface.ReflexSignalType.HBN);
                }

                if (AutoStimulusLpn)
                {
                    signalTypes.Add(IxbeVel.Immittance.Interface.ReflexSignalType.LBN);
                }

                return signalTypes.ToArray();
            }
        }

        /// <summary>
        /// Load a new instance of <see cref="ReflexAutoStimulusHelper"/> containing the values of the current instance.
        /// </summary>
        /// <returns>A new <see cref="ReflexAutoStimulusHelper"/> containing the values of the current <see cref="ReflexAutoStimulusHelper"/>.</returns>
        public object Clone()
        {
            // The copy goes through the IReflexAutoStimulus constructor, which copies all seven
            // flags.
            return (new ReflexAutoStimulusHelper(this));
        }
    }
}
