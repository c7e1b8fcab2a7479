/*
 * Defines the measurement condition and the per-response records for pediatric testing, each with
 * a copy constructor. PediatricCondition holds aided condition, transducer and routing.
 * PediatricResponseBase adds signal, a timestamp Id, intensity, masking and response kind.
 * PediatricAudiogramResponse adds a frequency, while PediatricSpeechResponse adds nothing. On both
 * concrete types, Clone and CloneTyped go through their copy constructors, which chain to the base
 * copy constructor.
 */
using System;

namespace BriteMex.Plugin.Aud
{
    public class PediatricCondition
    {
        public PediatricCondition()
        {
        }

        /// <summary>
        /// Copies the three condition properties; a null argument throws NullReferenceException on
        /// the first read.
        /// </summary>
        public PediatricCondition(PediatricCondition other)
        {
            this.AidedCondition = other.AidedCondition;
            this.Transducer = other.Transducer;
            this.Routing = other.Routing;
        }

        /// <summary>Aided condition</summary>
        public AidedCondition AidedCondition { get; set; }

        /// <summary>Transducer</summary>
        public TransducerSelection Transducer { get; set; }

        /// <summary>Routing</summary>
        public RoutingSelection Routing { get; set; }
    }

    /// <summary>Container of config and meas cond info</summary>
    public abstract class PediatricResponseBase : PediatricCondition
    {
        /// <summary>Signal</summary>
        public Signal Signal { get; set; }

        /// <summary>Id</summary>
        public DateTime Id { get; set; }

        /// <summary>Intensity</summary>
        public double Intensity_dB { get; set; }

        /// <summary>Masking</summary>
        public double Masking_dB { get; set; }

        /// <summary>Kind of response</summary>
        public PediatricResponseType Response { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public PediatricResponseBase()
        {
            // Defaults for a new response are unaided, phone, left routing, a tone at 0 dB
            // intensity with 0 dB masking, and a positive response.
            this.AidedCondition = AidedCondition.Unaided;
            this.Transducer = TransducerSelection.Phone;
            this.Routing = RoutingSelection.Left;
            this.Signal = Signal.Tone;
            this.Intensity_dB = 0.0;
            this.Masking_dB = 0.0;
            this.Response = PediatricResponseType.Positive;
            // Id is the local creation time. ContainsId on the response clusters compares against
            // it, so responses created within the same clock tick share an Id.
            this.Id = DateTime.Now;
        }

        /// <summary>
        /// This does not call PediatricCondition's copy constructor. The implicit parameterless
        /// base constructor runs first, and then AidedCondition, Transducer and Routing are copied
        /// here directly.
        /// </summary>
        protected PediatricResponseBase(PediatricResponseBase other)
        {
            this.AidedCondition = other.AidedCondition;
            this.Transducer = other.Transducer;
            this.Routing = other.Routing;

            this.Signal = other.Signal;
            this.Intensity_dB = other.Intensity_dB;
            this.Masking_dB = other.Masking_dB;
            this.Response = other.Response;
            // Copying Id, rather than taking a new timestamp as the parameterless constructor
            // would, lets a clone match the same ContainsId lookups as its source.
            this.Id = other.Id;
        }
    }

    /// <summary>
    /// Container of Audiogram point and measurement info
    /// </summary>
    public class PediatricAudiogramResponse : PediatricResponseBase, ICloneable
    {
        /// <summary>Constructor</summary>
        public PediatricAudiogramResponse()
            : base()
        {
            // The base constructor has already set the shared defaults, so only the frequency is
            // set here.
            this.Frequency = 1000.0;
        }

        /// <summary>
        /// base(other) copies the shared members first, and then Frequency is copied.
        /// </summary>
        public PediatricAudiogramResponse(PediatricAudiogramResponse other)
            : base(other)
        {
            this.Frequency = other.Frequency;
        }

        /// <summary>frequency</summary>
        public double Frequency { get; set; }

        /// <summary>Clone</summary>
        /// <returns></returns>
        public PediatricAudiogramResponse CloneTyped()
        {
            // Returns the concrete type, so copy code such as the cluster copy constructors needs
            // no cast.
            return new PediatricAudiogramResponse(this);
        }

        /// <summary>Clone</summary>
        /// <returns></returns>
        public object Clone()
        {
            // The ICloneable form delegates to CloneTyped, so both clone paths give the same copy.
            return this.CloneTyped();
        }
    }

    /// <summary>
    /// Has no members of its own. It differs from the audiogram response only by type, and
    /// PediatricResponseData keeps the two in separate lists.
    /// </summary>
    public class PediatricSpeechResponse : PediatricResponseBase, ICloneable
    {
        /// <summary>Constructor</summary>
        public PediatricSpeechResponse()
            : base()
        {
        }

        /// <summary>
        /// Only the base copy is needed because there are no extra members.
        /// </summary>
        public PediatricSpeechResponse(PediatricSpeechResponse other)
            : base(other)
        {
        }

        /// <summary>Clone</summary>
        /// <returns></returns>
        public PediatricSpeechResponse CloneTyped()
        {
            return new PediatricSpeechResponse(this);
        }

        /// <summary>Clone</summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.CloneTyped();
        }
    }
}
