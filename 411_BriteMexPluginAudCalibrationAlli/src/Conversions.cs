/*
 * Translates between the audiometer's transducer type codes (TTransType), the calibration's
 * TransducerModel and TransducerCategory enums and numeric coupler codes, and picks the socket a
 * transducer uses on an AlligatorDevice. GetSocketId branches first on the device's
 * SilabsDeviceType, then on category and position. The other methods are independent switch
 * lookups. ToTTransType accepts every model and falls back to UNKNOWN, but ToTransducerCategory
 * and ToTransducerModel throw a bare Exception for any TTransType they don't list, so going from a
 * model through TTransType to a category can fail.
 */
using System;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer
{
    public static class Conversions
    {
        public static bool IsBone(this Position position) => position == Position.Bone1 || position == Position.Bone2;

        /// <summary>
        /// Position only chooses between a category's two sockets: Transducer1 takes the first one
        /// and any other position takes the second. For example, a DG2 with an Insert at
        /// Transducer2 gives P6.
        /// </summary>
        public static SocketId GetSocketId(Data.AlligatorDevice device,
            TransducerCategory transducerType,
            Position position)
        {
            // An unlisted device type throws NotSupportedException here. A listed device type with
            // an unmatched category (such as Inherit) breaks out of the inner switch and reaches
            // the ArgumentException at the end.
            switch (device.SilabsDeviceType)
            {
                case BriteMex.Drivers.SilabsDeviceType.DG2:
                    switch (transducerType)
                    {
                        case TransducerCategory.SupraAural:
                            // Any position other than Transducer1, bone positions included, yields
                            // P5.
                            return position == Position.Transducer1 ? SocketId.P2 : SocketId.P5;
                        case TransducerCategory.Insert:
                            return position == Position.Transducer1 ? SocketId.P3 : SocketId.P6;
                        case TransducerCategory.Free_181:
                        case TransducerCategory.Free_DDRM:
                            return position == Position.Transducer1 ? SocketId.P1 : SocketId.P4;
                        case TransducerCategory.Bone:
                            // On DG2 only Bone2 maps to P7; Bone1 and every other position map to
                            // P8.
                            return position == Position.Bone2 ? SocketId.P7 : SocketId.P8;
                    }
                    break;
                // Noah5 and X6x5 share one table, in which both free-field categories reuse the
                // supra-aural sockets P2 and P5.
                case BriteMex.Drivers.SilabsDeviceType.Noah5:
                case BriteMex.Drivers.SilabsDeviceType.X6x5:
                    switch (transducerType)
                    {
                        case TransducerCategory.SupraAural:
                        case TransducerCategory.Free_181:
                        case TransducerCategory.Free_DDRM:
                            return position == Position.Transducer1 ? SocketId.P2 : SocketId.P5;
                        case TransducerCategory.Insert:
                            return position == Position.Transducer1 ? SocketId.P3 : SocketId.P6;
                        case TransducerCategory.Bone:
                            // These devices have a single bone socket, so position is ignored.
                            return SocketId.P7;
                    }
                    break;
                default:
                    throw new NotSupportedException($"GetSocketId: {device.SilabsDeviceType}");
            }
            throw new ArgumentException($"GetSocketId({transducerType}, {position})");
        }

        /// <summary>
        /// Codes 0 to 3 map to specific couplers; any other int, negatives included, gives
        /// Male_Round rather than throwing.
        /// </summary>
        public static CalibrationCoupler ToCalibrationCoupler(int type)
        {
            switch (type)
            {
                case 0: return CalibrationCoupler.Tech13_1c;
                case 1: return CalibrationCoupler.Tech21_2cc;
                case 2: return CalibrationCoupler.Tech6_2cc;
                case 3: return CalibrationCoupler.Tech3_2cc;
                default: return CalibrationCoupler.Male_Round;
            }
        }

        /// <summary>
        /// Both unknown codes map to Inherit. Any TTransType not listed, for example EAR_HDA200
        /// (which ToTTransType can return), throws a plain Exception.
        /// </summary>
        public static TransducerCategory ToTransducerCategory(this TTransType transType)
        {
            switch (transType)
            {
                case TTransType.EAR_TDH49:
                case TTransType.EAR_TDH39:
                    return TransducerCategory.SupraAural;
                case TTransType.EAR_DT48:
                    return TransducerCategory.Free_DDRM;
                case TTransType.AUD_E123_1034:
                    return TransducerCategory.Free_181;
                case TTransType.INSERT_ER3A:
                case TTransType.EAR_ETY_IEC711:
                    return TransducerCategory.Insert;
                case TTransType.BONE_B71:
                case TTransType.BONE_B81:
                case TTransType.BONE_B70PLUS:
                    return TransducerCategory.Bone;
                case TTransType.UNKNOWN:
                case TTransType.EAR_UNKNOWN:
                    return TransducerCategory.Inherit;
            }
            throw new Exception();
        }

        /// <summary>
        /// EAR_HDA200 is not matched here, so the Telephonics200 value produced by ToTTransType
        /// cannot be turned back into a model and throws.
        /// </summary>
        public static TransducerModel ToTransducerModel(this TTransType transType)
        {
            switch (transType)
            {
                case TTransType.EAR_TDH39: return TransducerModel.Tdh39;
                case TTransType.EAR_TDH49: return TransducerModel.Tdh49;
                case TTransType.EAR_DT48: return TransducerModel.DT48;
                case TTransType.AUD_E123_1034: return TransducerModel.Etymotic_181;
                case TTransType.INSERT_ER3A: return TransducerModel.Eartone_3a;
                case TTransType.EAR_ETY_IEC711: return TransducerModel.Etymotic_ER2;
                case TTransType.BONE_B70PLUS: return TransducerModel.RadioEar_B70_PLUS;
                case TTransType.BONE_B71: return TransducerModel.RadioEar_B71;
                case TTransType.BONE_B81: return TransducerModel.RadioEar_B81;
                case TTransType.UNKNOWN:
                case TTransType.EAR_UNKNOWN:
                    return TransducerModel.Unknown;
                default: throw new Exception();
            }
        }

        /// <summary>
        /// The display text comes from the TTransType value, so a model without a mapping shows the
        /// text for TTransType.UNKNOWN.
        /// </summary>
        public static string ToNiceString(this TransducerModel model) => EnumUtil.ToString(ToTTransType(model));
        
        /// <summary>
        /// Never throws: any model not listed becomes TTransType.UNKNOWN.
        /// </summary>
        public static TTransType ToTTransType(this TransducerModel model)
        {
            switch (model)
            {
                case TransducerModel.Unknown: return TTransType.UNKNOWN;
                case TransducerModel.Tdh39: return TTransType.EAR_TDH39;
                case TransducerModel.Tdh49: return TTransType.EAR_TDH49;
                case TransducerModel.DT48: return TTransType.EAR_DT48;
                case TransducerModel.Etymotic_181: return TTransType.AUD_E123_1034;
                case TransducerModel.Eartone_3a: return TTransType.INSERT_ER3A;
                case TransducerModel.Telephonics200: return TTransType.EAR_HDA200;
                case TransducerModel.Etymotic_ER2: return TTransType.EAR_ETY_IEC711;
                case TransducerModel.RadioEar_B70_PLUS: return TTransType.BONE_B70PLUS;
                case TransducerModel.RadioEar_B71: return TTransType.BONE_B71;
                case TransducerModel.RadioEar_B81: return TTransType.BONE_B81;
                default: return TTransType.UNKNOWN;
            }
        }
    }
}
