/*
 * Provides static, one-way mappings from SPARC device enums to the audiogram data enums. Both
 * methods return a default for unlisted values instead of throwing, so an unknown input looks the
 * same as the default case in the result.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Data
{
    public static class SparcTypeConverter
    {
        /// <summary>
        /// Unlisted transducer types map to TTransType.None, exactly as TTransTypeT2.None does, so
        /// a caller cannot tell an unknown type from an absent one.
        /// </summary>
        public static TTransType TTransTypeT2ToTTransType(TTransTypeT2 sparcTransducerType)
        {
            switch (sparcTransducerType)
            {
                case TTransTypeT2.B71_Mastoid:
                    return TTransType.B71_Mastoid;
                case TTransTypeT2.EAR3A:
                    return TTransType.EAR3_3A;
                case TTransTypeT2.HDA200:
                    return TTransType.HDA200;
                case TTransTypeT2.HDA300:
                    return TTransType.HDA300;
                case TTransTypeT2.ME70:
                    return TTransType.ME70_RSPL;
                case TTransTypeT2.OTOinsert:
                    return TTransType.OTO_Insert;
                case TTransTypeT2.PD_95:
                    return TTransType.PD_95;
                case TTransTypeT2.TDH39:
                    return TTransType.TDH39;
                case TTransTypeT2.NB71:
                    return TTransType.ME70_NBN;
                case TTransTypeT2.None:
                    return TTransType.None;
                default:
                    return TTransType.None;
            }
        }

        /// <summary>
        /// Several socket ids share one channel, for example both portable speech sockets give
        /// PortableSpeech, so this mapping cannot be reversed. Unlisted sockets default to Left.
        /// </summary>
        public static ChannelTransducer SocketIdToChannelTransducer(SocketId inputTransducer)
        {
            switch (inputTransducer)
            {
                case SocketId.ReceptorFreefield:
                case SocketId.Stimulus:
                    return ChannelTransducer.Left;
                case SocketId.ReceptorMastoid:
                case SocketId.NoiseBam:
                    return ChannelTransducer.Right;
                case SocketId.TalkforwardDm:
                    return ChannelTransducer.Transducer3;
                case SocketId.PortableSpeech:
                case SocketId.PortableSpeechNbn:
                    return ChannelTransducer.PortableSpeech;
                default:
                    return ChannelTransducer.Left;
            }
        }
    }
}
