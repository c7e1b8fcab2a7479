/*
 * Pediatric response records are modelled as a container with one list of speech responses and one
 * list of audiogram responses. Both kinds of item share a common base: level, masking, aided
 * condition, output, signal, a DateTime Id and a response type. Copies are made through copy
 * constructors. CloneTyped on each class calls its own copy constructor, which hands the shared
 * fields to the base copy constructor. The container's copy constructor calls Clone on both lists.
 */
using System;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud200_9
{
    public class PediatricResponseData
    {
        public PediatricResponseData()
        {
            SpeechResponses = new VarList<PediatricSpeechResponse>();
            AudiogramResponses = new VarList<PediatricAudiogramResponse>();
        }

        public PediatricResponseData(PediatricResponseData other)
        {
            // Each list is taken from the source list's Clone call rather than assigned directly.
            // The result is cast back with as, which yields null if Clone returns a different
            // type.
            SpeechResponses = other.SpeechResponses.Clone() as VarList<PediatricSpeechResponse>;
            AudiogramResponses = other.AudiogramResponses.Clone() as VarList<PediatricAudiogramResponse>;
        }

        public VarList<PediatricSpeechResponse> SpeechResponses { get; set; }
        public VarList<PediatricAudiogramResponse> AudiogramResponses { get; set; }

        public PediatricResponseData CloneTyped()
        {
            return new PediatricResponseData(this);
        }

        public bool IsEmpty()
        {
            // Both lists must be set, because their counts are read without a null check. A
            // container built by the default constructor starts with two empty lists, so it
            // reports true.
            return SpeechResponses.Count == 0 && AudiogramResponses.Count == 0;
        }
    }

    public abstract class PediatricResponseBase
    {
        protected PediatricResponseBase()
        {
            // A new response starts at 0 dB level and masking, aided, left speaker and undefined
            // signal. Id is new DateTime(), which is DateTime.MinValue. Response is not set, so it
            // keeps its enum's default value.
            Intensity_dB = 0;
            Masking_dB = 0;
            AidedCondition = THICondition.Aided;
            TransducerAndRouting = TSignalOutput.SpeakerLeft;
            Signal = TSignalType.Undefined;
            Id = new DateTime();
        }

        protected PediatricResponseBase(PediatricResponseBase other)
        {
            Intensity_dB = other.Intensity_dB;
            Masking_dB = other.Masking_dB;
            TransducerAndRouting = other.TransducerAndRouting;
            AidedCondition = other.AidedCondition;
            Signal = other.Signal;
            Id = other.Id;
            // Only the copy constructor sets Response, so a copy keeps the source's response type.
            Response = other.Response;
        }
        public THICondition AidedCondition { get; set; }
        public TSignalOutput TransducerAndRouting { get; set; }
        public Double Intensity_dB { get; set; }
        public Double Masking_dB { get; set; }
        public TSignalType Signal { get; set; }
        public DateTime Id { get; set; }
        public PediatricResponseType Response { get; set; }
    }

    public class PediatricSpeechResponse : PediatricResponseBase, ICloneable
    {
        public PediatricSpeechResponse()
        {
        }

        public PediatricSpeechResponse(PediatricSpeechResponse other) : base(other)
        {
        }

        public PediatricSpeechResponse CloneTyped()
        {
            return new PediatricSpeechResponse(this);
        }

        #region ICloneable Member

        public object Clone()
        {
            return CloneTyped();
        }

        #endregion
    }

    public class PediatricAudiogramResponse : PediatricResponseBase, ICloneable
    {
        public PediatricAudiogramResponse()
        {
            // A new audiogram response starts at a frequency of 1000. The copy constructor carries
            // the source frequency over after the base has copied the shared fields.
            Frequency = 1000;
        }

        public PediatricAudiogramResponse(PediatricAudiogramResponse other) : base(other)
        {
            Frequency = other.Frequency;
        }

        public Double Frequency { get; set; }

        public PediatricAudiogramResponse CloneTyped()
        {
            return new PediatricAudiogramResponse(this);
        }

        #region ICloneable Member

        public object Clone()
        {
            return CloneTyped();
        }

        #endregion
    }
}
