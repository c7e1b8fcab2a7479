/*
 * Maps an optional printing page media size name to the paper standard family it belongs to. A
 * null input, the card and Unknown sizes, and any value not listed in the switch all yield
 * PaperStandard.Other. Every other listed name is grouped under ISO, Japanese, ANSI or the Chinese
 * family according to the naming prefix of its enum member.
 */
using System.Printing;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup
{
    internal static class PaperStandardLookup
    {
        /// <summary>
        /// Takes a nullable PageMediaSizeName, so callers can pass a size name that is absent. The
        /// result is always one of the five PaperStandard values used below and never null or an
        /// exception.
        /// </summary>
        internal static PaperStandard Lookup(PageMediaSizeName? sizeName)
        {
            // A null input returns Other at once, before the switch is reached.
            if (sizeName == null)
            {
                return PaperStandard.Other;
            }

            // The switch matches on the nullable value; null has already returned above, so only
            // real enum values get this far.
            switch (sizeName)
            {
                // Unknown, BusinessCard and CreditCard each break out of the switch instead of
                // returning. They then reach the final return and also map to Other, the same
                // result as the default branch.
                case PageMediaSizeName.Unknown:
                    break;
                case PageMediaSizeName.BusinessCard:
                    break;
                case PageMediaSizeName.CreditCard:
                    break;
                // ISO A, B and C series sizes, their Rotated and Extra variants, the ISO
                // envelopes, DL and SRA3 all map to ISO. Example: ISOA4 returns PaperStandard.ISO.
                // JIS B sizes are a separate group below and do not land here.
                case PageMediaSizeName.ISOA0:
                case PageMediaSizeName.ISOA1:
                case PageMediaSizeName.ISOA10:
                case PageMediaSizeName.ISOA2:
                case PageMediaSizeName.ISOA3:
                case PageMediaSizeName.ISOA3Rotated:
                case PageMediaSizeName.ISOA3Extra:
                case PageMediaSizeName.ISOA4:
                case PageMediaSizeName.ISOA4Rotated:
                case PageMediaSizeName.ISOA4Extra:
                case PageMediaSizeName.ISOA5:
                case PageMediaSizeName.ISOA5Rotated:
                case PageMediaSizeName.ISOA5Extra:
                case PageMediaSizeName.ISOA6:
                case PageMediaSizeName.ISOA6Rotated:
                case PageMediaSizeName.ISOA7:
                case PageMediaSizeName.ISOA8:
                case PageMediaSizeName.ISOA9:
                case PageMediaSizeName.ISOB0:
                case PageMediaSizeName.ISOB1:
                case PageMediaSizeName.ISOB10:
                case PageMediaSizeName.ISOB2:
                case PageMediaSizeName.ISOB3:
                case PageMediaSizeName.ISOB4:
                case PageMediaSizeName.ISOB4Envelope:
                case PageMediaSizeName.ISOB5Envelope:
                case PageMediaSizeName.ISOB5Extra:
                case PageMediaSizeName.ISOB7:
                case PageMediaSizeName.ISOB8:
                case PageMediaSizeName.ISOB9:
                case PageMediaSizeName.ISOC0:
                case PageMediaSizeName.ISOC1:
                case PageMediaSizeName.ISOC10:
                case PageMediaSizeName.ISOC2:
                case PageMediaSizeName.ISOC3:
                case PageMediaSizeName.ISOC3Envelope:
                case PageMediaSizeName.ISOC4:
                case PageMediaSizeName.ISOC4Envelope:
                case PageMediaSizeName.ISOC5:
                case PageMediaSizeName.ISOC5Envelope:
                case PageMediaSizeName.ISOC6:
                case PageMediaSizeName.ISOC6Envelope:
                case PageMediaSizeName.ISOC6C5Envelope:
                case PageMediaSizeName.ISOC7:
                case PageMediaSizeName.ISOC8:
                case PageMediaSizeName.ISOC9:
                case PageMediaSizeName.ISODLEnvelope:
                case PageMediaSizeName.ISODLEnvelopeRotated:
                case PageMediaSizeName.ISOSRA3:
                    return PaperStandard.ISO;

                // JIS B series sizes, along with the Japanese postcard, Chou, Kaku and You
                // envelope, and photo sizes, including their Rotated forms, map to Japanese.
                case PageMediaSizeName.JapanQuadrupleHagakiPostcard:
                case PageMediaSizeName.JISB0:
                case PageMediaSizeName.JISB1:
                case PageMediaSizeName.JISB10:
                case PageMediaSizeName.JISB2:
                case PageMediaSizeName.JISB3:
                case PageMediaSizeName.JISB4:
                case PageMediaSizeName.JISB4Rotated:
                case PageMediaSizeName.JISB5:
                case PageMediaSizeName.JISB5Rotated:
                case PageMediaSizeName.JISB6:
                case PageMediaSizeName.JISB6Rotated:
                case PageMediaSizeName.JISB7:
                case PageMediaSizeName.JISB8:
                case PageMediaSizeName.JISB9:
                case PageMediaSizeName.JapanChou3Envelope:
                case PageMediaSizeName.JapanChou3EnvelopeRotated:
                case PageMediaSizeName.JapanChou4Envelope:
                case PageMediaSizeName.JapanChou4EnvelopeRotated:
                case PageMediaSizeName.JapanHagakiPostcard:
                case PageMediaSizeName.JapanHagakiPostcardRotated:
                case PageMediaSizeName.JapanKaku2Envelope:
                case PageMediaSizeName.JapanKaku2EnvelopeRotated:
                case PageMediaSizeName.JapanKaku3Envelope:
                case PageMediaSizeName.JapanKaku3EnvelopeRotated:
                case PageMediaSizeName.JapanYou4Envelope:
                case PageMediaSizeName.JapanDoubleHagakiPostcard:
                case PageMediaSizeName.JapanDoubleHagakiPostcardRotated:
                case PageMediaSizeName.JapanLPhoto:
                case PageMediaSizeName.Japan2LPhoto:
                case PageMediaSizeName.JapanYou1Envelope:
                case PageMediaSizeName.JapanYou2Envelope:
                case PageMediaSizeName.JapanYou3Envelope:
                case PageMediaSizeName.JapanYou4EnvelopeRotated:
                case PageMediaSizeName.JapanYou6Envelope:
                case PageMediaSizeName.JapanYou6EnvelopeRotated:
                    return PaperStandard.Japanese;

                // All the listed NorthAmerica names map to ANSI. These include the letter, legal
                // and tabloid sizes, the architecture and C, D and E sheets, the envelopes, the
                // photo sizes, and both German fanfold names. Example: NorthAmericaLetter returns
                // PaperStandard.ANSI.
                case PageMediaSizeName.NorthAmerica10x11:
                case PageMediaSizeName.NorthAmerica10x14:
                case PageMediaSizeName.NorthAmerica11x17:
                case PageMediaSizeName.NorthAmerica9x11:
                case PageMediaSizeName.NorthAmericaArchitectureASheet:
                case PageMediaSizeName.NorthAmericaArchitectureBSheet:
                case PageMediaSizeName.NorthAmericaArchitectureCSheet:
                case PageMediaSizeName.NorthAmericaArchitectureDSheet:
                case PageMediaSizeName.NorthAmericaArchitectureESheet:
                case PageMediaSizeName.NorthAmericaCSheet:
                case PageMediaSizeName.NorthAmericaDSheet:
                case PageMediaSizeName.NorthAmericaESheet:
                case PageMediaSizeName.NorthAmericaExecutive:
                case PageMediaSizeName.NorthAmericaGermanLegalFanfold:
                case PageMediaSizeName.NorthAmericaGermanStandardFanfold:
                case PageMediaSizeName.NorthAmericaLegal:
                case PageMediaSizeName.NorthAmericaLegalExtra:
                case PageMediaSizeName.NorthAmericaLetter:
                case PageMediaSizeName.NorthAmericaLetterRotated:
                case PageMediaSizeName.NorthAmericaLetterExtra:
                case PageMediaSizeName.NorthAmericaLetterPlus:
                case PageMediaSizeName.NorthAmericaMonarchEnvelope:
                case PageMediaSizeName.NorthAmericaNote:
                case PageMediaSizeName.NorthAmericaNumber10Envelope:
                case PageMediaSizeName.NorthAmericaNumber10EnvelopeRotated:
                case PageMediaSizeName.NorthAmericaNumber9Envelope:
                case PageMediaSizeName.NorthAmericaNumber11Envelope:
                case PageMediaSizeName.NorthAmericaNumber12Envelope:
                case PageMediaSizeName.NorthAmericaNumber14Envelope:
                case PageMediaSizeName.NorthAmericaPersonalEnvelope:
                case PageMediaSizeName.NorthAmericaQuarto:
                case PageMediaSizeName.NorthAmericaStatement:
                case PageMediaSizeName.NorthAmericaSuperA:
                case PageMediaSizeName.NorthAmericaSuperB:
                case PageMediaSizeName.NorthAmericaTabloid:
                case PageMediaSizeName.NorthAmericaTabloidExtra:
                case PageMediaSizeName.NorthAmerica4x6:
                case PageMediaSizeName.NorthAmerica4x8:
                case PageMediaSizeName.NorthAmerica5x7:
                case PageMediaSizeName.NorthAmerica8x10:
                case PageMediaSizeName.NorthAmerica10x12:
                case PageMediaSizeName.NorthAmerica14x17:
                    return PaperStandard.ANSI;

                // PRC envelope and 16K and 32K sizes, with their Rotated and Big variants, return
                // the member spelled Chineese, which is the name used by the PaperStandard enum.
                case PageMediaSizeName.PRC1Envelope:
                case PageMediaSizeName.PRC1EnvelopeRotated:
                case PageMediaSizeName.PRC10Envelope:
                case PageMediaSizeName.PRC10EnvelopeRotated:
                case PageMediaSizeName.PRC16K:
                case PageMediaSizeName.PRC16KRotated:
                case PageMediaSizeName.PRC2Envelope:
                case PageMediaSizeName.PRC2EnvelopeRotated:
                case PageMediaSizeName.PRC32K:
                case PageMediaSizeName.PRC32KRotated:
                case PageMediaSizeName.PRC32KBig:
                case PageMediaSizeName.PRC3Envelope:
                case PageMediaSizeName.PRC3EnvelopeRotated:
                case PageMediaSizeName.PRC4Envelope:
                case PageMediaSizeName.PRC4EnvelopeRotated:
                case PageMediaSizeName.PRC5Envelope:
                case PageMediaSizeName.PRC5EnvelopeRotated:
                case PageMediaSizeName.PRC6Envelope:
                case PageMediaSizeName.PRC6EnvelopeRotated:
                case PageMediaSizeName.PRC7Envelope:
                case PageMediaSizeName.PRC7EnvelopeRotated:
                case PageMediaSizeName.PRC8Envelope:
                case PageMediaSizeName.PRC8EnvelopeRotated:
                case PageMediaSizeName.PRC9Envelope:
                case PageMediaSizeName.PRC9EnvelopeRotated:
                    return PaperStandard.Chineese;

                // Any enum value not named in a case above, including values added to the enum
                // later, falls here and returns Other.
                default:
                    return PaperStandard.Other;
            }

            // Reached only after one of the three break cases, so those sizes also end up as
            // Other.
            return PaperStandard.Other;
        }

    }
}
