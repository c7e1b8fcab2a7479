/*
 * Converts between the plug-in's types and the remote contract's types (alias rt), relying on both
 * enum families using the same numbers for the same members. Nullable enums go through the generic
 * To helper, which keeps null and maps everything else by numeric value; non-nullable ones are
 * plain casts. Frequency ranges are copied field by field, and the ACP key and encoder events are
 * flattened to ints and rebuilt from them. Every method is static and keeps no state, so the
 * callers pick the direction by the argument's type through overloading.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.License;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using rt = BriteMex.Kernel.RemoteAud.Types;

namespace BriteMex.Kernel.RemoteAud
{
    /// <summary>
    /// Between the plug-in's values and the remote contract's: the enums carry the same numbers.
    /// </summary>
    internal class TypeConverter
    {
        /// <summary>
        /// A null Nullable boxes to null and yields null; otherwise the boxed enum is converted by
        /// its number, e.g. a member numbered 3 becomes R's member numbered 3. Enum.ToObject does
        /// not check that R defines that number, so an unmatched value passes through as a bare
        /// number.
        /// </summary>
        private static R? To<R>(object value) where R : struct
        {
            return value == null ? (R?)null : (R)Enum.ToObject(typeof(R), value);
        }

        /// <summary>
        /// Each pair converts both ways; the overload chosen depends on which namespace's type the
        /// caller passes.
        /// </summary>
        public static rt.AudiometerTestMode? Convert(AudiometerTestMode? value) { return To<rt.AudiometerTestMode>(value); }
        public static AudiometerTestMode? Convert(rt.AudiometerTestMode? value) { return To<AudiometerTestMode>(value); }
        public static rt.RAudiometers? Convert(Audiometers? value) { return To<rt.RAudiometers>(value); }
        public static Audiometers? Convert(rt.RAudiometers? value) { return To<Audiometers>(value); }
        public static rt.RPointStatus? Convert(TPointStatus? value) { return To<rt.RPointStatus>(value); }
        public static TPointStatus? Convert(rt.RPointStatus? value) { return To<TPointStatus>(value); }
        public static rt.TransducerSelection? Convert(TransducerSelection? value) { return To<rt.TransducerSelection>(value); }
        /// <summary>
        /// Non-nullable overloads cast directly; some types only have one direction here, e.g.
        /// RoutingSelection only from the contract.
        /// </summary>
        public static TransducerSelection Convert(rt.TransducerSelection value) { return (TransducerSelection)value; }
        public static RoutingSelection Convert(rt.RoutingSelection value) { return (RoutingSelection)value; }
        public static rt.RCondition? Convert(THICondition? value) { return To<rt.RCondition>(value); }
        public static THICondition? Convert(rt.RCondition? value) { return To<THICondition>(value); }
        public static rt.SpeakerSelection? Convert(SpeakerSelection? value) { return To<rt.SpeakerSelection>(value); }
        public static SpeakerSelection? Convert(rt.SpeakerSelection? value) { return To<SpeakerSelection>(value); }
        public static rt.RToneMeasurementType? Convert(ToneMeasurementType? value) { return To<rt.RToneMeasurementType>(value); }
        public static ToneMeasurementType? Convert(rt.RToneMeasurementType? value) { return To<ToneMeasurementType>(value); }
        public static rt.RPresentType? Convert(TPresentType? value) { return To<rt.RPresentType>(value); }
        public static TPresentType? Convert(rt.RPresentType? value) { return To<TPresentType>(value); }
        public static rt.RTransType? Convert(TTransType? value) { return To<rt.RTransType>(value); }
        public static TTransType? Convert(rt.RTransType? value) { return To<TTransType>(value); }
        public static rt.RMicrophoneSelection? Convert(MicrophoneSelection? value) { return To<rt.RMicrophoneSelection>(value); }
        public static MicrophoneSelection? Convert(rt.RMicrophoneSelection? value) { return To<MicrophoneSelection>(value); }
        public static rt.RMaskingNoiseType Convert(MaskingNoiseType value) { return (rt.RMaskingNoiseType)value; }
        public static rt.RStepSize Convert(StepSize value) { return (rt.RStepSize)value; }
        public static rt.RArrowKeys Convert(ArrowKeys value) { return (rt.RArrowKeys)value; }
        public static rt.SoundStatus Convert(SoundStatus value) { return (rt.SoundStatus)value; }
        public static rt.FrequencyResolution Convert(FrequencyResolution value) { return (rt.FrequencyResolution)value; }
        public static FrequencyResolution Convert(rt.FrequencyResolution value) { return (FrequencyResolution)value; }
        /// <summary>
        /// Contract feature flags are cast as a whole value, so combined flags keep all their bits.
        /// </summary>
        public static ControledFeatures Convert(rt.RemoteControledFeatures value) { return (ControledFeatures)value; }
        public static BriteMex.Plugin.Aud.Data.Configuration.Symbols Convert(rt.Symbols value) { return (BriteMex.Plugin.Aud.Data.Configuration.Symbols)value; }

        /// <summary>
        /// Copies the ten min/max frequencies one by one; a new field on either side must be added
        /// here and in the delta overload below.
        /// </summary>
        public static rt.FrequencyRanges Convert(IUserDefinedFrequencyRange value)
        {
            return new rt.FrequencyRanges
            {
                BoneMinFreq = value.BoneMinFreq, BoneMaxFreq = value.BoneMaxFreq, HFPhoneMinFreq = value.HFPhoneMinFreq, HFPhoneMaxFreq = value.HFPhoneMaxFreq,
                InsertPhoneMinFreq = value.InsertPhoneMinFreq, InsertPhoneMaxFreq = value.InsertPhoneMaxFreq, PhoneMinFreq = value.PhoneMinFreq,
                PhoneMaxFreq = value.PhoneMaxFreq, SpeakerMinFreq = value.SpeakerMinFreq, SpeakerMaxFreq = value.SpeakerMaxFreq
            };
        }

        /// <summary>
        /// Same copy as above for a change set; whatever values the delta holds for unchanged
        /// ranges are copied as they are.
        /// </summary>
        public static rt.FrequencyRanges Convert(IDeltaUserDefinedFrequencyRange value)
        {
            return new rt.FrequencyRanges
            {
                BoneMinFreq = value.BoneMinFreq, BoneMaxFreq = value.BoneMaxFreq, HFPhoneMinFreq = value.HFPhoneMinFreq, HFPhoneMaxFreq = value.HFPhoneMaxFreq,
                InsertPhoneMinFreq = value.InsertPhoneMinFreq, InsertPhoneMaxFreq = value.InsertPhoneMaxFreq, PhoneMinFreq = value.PhoneMinFreq,
                PhoneMaxFreq = value.PhoneMaxFreq, SpeakerMinFreq = value.SpeakerMinFreq, SpeakerMaxFreq = value.SpeakerMaxFreq
            };
        }

        public static rt.AcpKeyInfo Convert(AcpKeyEventArgs e)
        {
            // Enums are sent as ints so the contract needs no reference to the plug-in's ACP
            // types.
            return new rt.AcpKeyInfo { ScanCode = (int)e.ScanCode, KeyAction = (int)e.KeyAction };
        }

        public static AcpKeyEventArgs Convert(rt.AcpKeyInfo info)
        {
            // The reverse casts accept any int, so a number the plug-in enums do not define
            // arrives as a bare value.
            return new AcpKeyEventArgs((AcpScanCode)info.ScanCode, (AcpKeyAction)info.KeyAction);
        }

        public static rt.AcpEncoderInfo Convert(AcpEncoderEventArgs e)
        {
            // Count is copied unchanged; the channel travels as EncoderChannel.
            return new rt.AcpEncoderInfo { ScanCode = (int)e.ScanCode, EncoderChannel = (int)e.Channel, Count = e.Count };
        }

        public static AcpEncoderEventArgs Convert(rt.AcpEncoderInfo info)
        {
            // Rebuilds the event from the three transported values in the constructor's order:
            // scan code, channel, count.
            return new AcpEncoderEventArgs((AcpScanCode)info.ScanCode, (Channel)info.EncoderChannel, info.Count);
        }
    }
}
