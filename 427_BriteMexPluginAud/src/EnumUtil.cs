/*
 * Converts between the audiometry plugin's enums and the values around them: test modalities and
 * their prefixed strings, audiometer models with their capabilities and help keywords,
 * transducers, signal outputs, signals, ears and routing, loudness-scaling settings, aided
 * conditions and control-panel states. Every member is static and almost every method is one
 * switch or one chain of comparisons, so calls need no order. The only shared state is the eleven
 * readonly TAUXParm pairs near the end. Some methods build on others: GetSide on GetRouting,
 * TransducerSelectionToString on GetTransducerGroupFrom and ToString, GetThiAided and
 * GetAidedSimple on the aided/THI conversions, and GetTmHelpKeyword on the Xeta help keywords.
 * Unlisted values are handled differently per method: some throw, others fall back to null,
 * Manual, Tone, Left_and_Right or Unaided, so a new enum member has to be checked in every switch
 * that sees it.
 */
namespace BriteMex.Plugin.Aud
{
    using Diagnostics;
    using LowLevelUtility;
    using System;
    using Utility;

    /// <summary>
    /// The class is static so that members declared with this, such as IsSpeechTest, IsDemoDevice
    /// and the GetRouting overloads, can be called on the value itself; members without this must
    /// be called as EnumUtil.Name(value).
    /// </summary>
    public static class EnumUtil
    {
        /// <summary>
        /// Puts ABLB, SISI, MLD, DLI, Tinnitus and LoudnessScaling on the true side and the other
        /// named modalities on the false side. A value matching neither list, such as a new TM
        /// member or a cast integer, throws rather than silently counting as not special.
        /// </summary>
        public static bool IsSpecialTest(TM testModality)
        {
            switch (testModality)
            {
                case (TM.ABLB):
                case (TM.SISI):
                case (TM.MLD):
                case (TM.DLI):
                case (TM.Tinnitus):
                case (TM.LoudnessScaling):
                    return true;
                case (TM.Tone):
                case (TM.Speech):
                case (TM.QuickSIN):
                case (TM.LipRead):
                case (TM.Pediatric):
                case (TM.Bekesy):
                case (TM.ANL):
                case (TM.NotAud):
                case (TM.Generic):
                    return false;
                default:
                    // The single string argument is the exception's parameter name, so the thrown
                    // exception names the parameter but not the value that failed.
                    throw new ArgumentOutOfRangeException("testModality");
            }
        }

        /// <summary>
        /// Speech, QuickSIN, LipRead and ANL return true. Every other named modality returns false,
        /// and an unlisted value throws, so adding a TM member without a case here makes speech
        /// checks fail at run time.
        /// </summary>
        public static bool IsSpeechTest(this TM testModality)
        {
            switch (testModality)
            {
                case (TM.Speech):
                case (TM.QuickSIN):
                case (TM.LipRead):
                case (TM.ANL):
                    return true;
                case (TM.Tone):
                case (TM.ABLB):
                case (TM.SISI):
                case (TM.MLD):
                case (TM.DLI):
                case (TM.Pediatric):
                case (TM.Tinnitus):
                case (TM.LoudnessScaling):
                case (TM.Bekesy):
                case (TM.NotAud):
                case (TM.Generic):
                    return false;
                default:       
                    throw new ArgumentOutOfRangeException("Unknown TM: " + testModality);
            }
        }

        /// <summary>
        /// Unlike IsSpecialTest and IsSpeechTest, this never throws. Only NotAud, Speech, QuickSIN,
        /// LipRead, Tone, Tinnitus and Pediatric are true; ABLB, SISI, MLD, DLI, Bekesy, ANL,
        /// LoudnessScaling, Generic and any unknown value reach the default branch and give false.
        /// </summary>
        public static bool SupportsBinaural(TM testModality)
        {
            switch (testModality)
            {
                case (TM.NotAud):
                case (TM.Speech):               
                case (TM.QuickSIN):
                case (TM.LipRead):
                case (TM.Tone):
                case (TM.Tinnitus):
                case (TM.Pediatric):
                    return true;
                // Generic shares the default branch, so removing its label would not change the
                // result.
                case (TM.Generic):
                default:
                    return false;
            }
        }

        /// <summary>
        /// Produces the prefixed string that String2Tm reads back. For TM.Tone with isOldenburg
        /// false the result is "BriteMex.Plugin.Aud.ToneAudiogram", and String2Tm turns that string
        /// back into TM.Tone.
        /// </summary>
        public static string Tm2String(TM tm, bool isOldenburg)
        {
            // The flag is checked before tm is looked at, so Tm2String(TM.Tone, true) and
            // Tm2String(TM.Speech, true) both return the OldenburgTest string, whatever the
            // modality.
            if (isOldenburg)
            {
                return "BriteMex.Plugin.Aud.OldenburgTest";
            }

            switch (tm)
            {
                case (TM.Tone):
                    return "BriteMex.Plugin.Aud.ToneAudiogram";
                case (TM.Speech):
                    return "BriteMex.Plugin.Aud.SpeechAudiogram";
                case (TM.ABLB):
                    return "BriteMex.Plugin.Aud.ABLBTest";
                case (TM.SISI):
                    return "BriteMex.Plugin.Aud.SISITest";
                case (TM.MLD):
                    return "BriteMex.Plugin.Aud.MLDTest";
                case (TM.DLI):
                    return "BriteMex.Plugin.Aud.DLITest";
                case (TM.QuickSIN):
                    return "BriteMex.Plugin.Aud.QuickSINTest";
                case (TM.LipRead):
                    return "BriteMex.Plugin.Aud.LipReadTest";
                case (TM.Bekesy):
                    return "BriteMex.Plugin.Aud.BekesyTest";
                case (TM.Pediatric):
                    return "BriteMex.Plugin.Aud.PediatricTest";
                case (TM.Tinnitus):
                    return "BriteMex.Plugin.Aud.TinnitusTest";
                case (TM.LoudnessScaling):
                    return "BriteMex.Plugin.Aud.LoudnessScalingTest";
                // ANL, NotAud, Generic and any unknown value land here, so callers get null rather
                // than an exception and must handle it before using the string.
                default:
                    return null;
            }
        }

        /// <summary>
        /// The inverse of Tm2String, and it never throws: a missing or foreign string gives NotAud,
        /// and an unknown name under the prefix gives Generic.
        /// </summary>
        public static TM String2Tm(string s)
        {
            // Checking the prefix first also protects the Remove call below: Remove with a count
            // longer than the string throws, and a string that starts with the prefix is at least
            // as long as it.
            if (string.IsNullOrEmpty(s) || !s.StartsWith("BriteMex.Plugin.Aud."))
            {
                return TM.NotAud;
            }
            // Strips the twenty-character prefix and matches the rest exactly and
            // case-sensitively. "BriteMex.Plugin.Aud.SISITest" becomes "SISITest" and gives
            // TM.SISI, while "BriteMex.Plugin.Aud.sisitest" falls to Generic.
            switch (s.Remove(0, "BriteMex.Plugin.Aud.".Length))
            {
                case ("ToneAudiogram"):
                    return TM.Tone;
                case ("SpeechAudiogram"):
                    return TM.Speech;
                case ("SISITest"):
                    return TM.SISI;
                case ("ABLBTest"):
                    return TM.ABLB;
                case ("MLDTest"):
                    return TM.MLD;
                case ("DLITest"):
                    return TM.DLI;
                case ("BekesyTest"):
                    return TM.Bekesy;
                case ("PediatricTest"):
                    return TM.Pediatric;
                case ("LoudnessScalingTest"):
                    return TM.LoudnessScaling;
                case ("TinnitusTest"):
                    return TM.Tinnitus;
                case ("LipReadTest"):
                    return TM.LipRead;
                case ("QuickSINTest"):
                    return TM.QuickSIN;
                // ANLTest is accepted here although Tm2String has no case that produces it.
                case ("ANLTest"):
                    return TM.ANL;
                // Covers every other suffix, including the OldenburgTest string that Tm2String
                // returns when isOldenburg is true. GetTmHelpKeyword then maps the resulting
                // Generic to the Oldenburg view help.
                default:
                    return TM.Generic;
            }
        }

        /// <summary>
        /// True for T2Demo, Sparc, Itera and Xeta. Every other model, including Demo and
        /// DragonflyDemo, is false, and the method never throws.
        /// </summary>
        public static bool IsT2(Audiometers audiometer)
        {
            if (audiometer == Audiometers.T2Demo
                || audiometer == Audiometers.Sparc
                || audiometer == Audiometers.Itera
                || audiometer == Audiometers.Xeta)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes a nullable model, so a caller with no audiometer chosen can ask directly. Null
        /// gives false, and only Sparc and Dragonfly give true.
        /// </summary>
        public static bool StreamFresh(Audiometers? audiometer)
        {
            if (!audiometer.HasValue)
            {
                return false;
            }

            switch (audiometer.Value)
            {
                case Audiometers.Sparc:
                case Audiometers.Dragonfly:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same two models as StreamFresh, but for a non-nullable value, so there is no null case
        /// to handle.
        /// </summary>
        public static bool SupportStreamingWithNoEq(Audiometers audiometer)
        {                      
            if (audiometer == Audiometers.Sparc
                || audiometer == Audiometers.Dragonfly)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Manual and NoDevice count as demo devices here, next to the three named demo models.
        /// Xeta has no label and falls to the default with the real devices, so it is false as
        /// well.
        /// </summary>
        public static bool IsDemoDevice(this Audiometers audiometer)
        {
            switch (audiometer)
            {
                case Audiometers.Demo:
                case Audiometers.T2Demo:
                case Audiometers.Manual:
                case Audiometers.DragonflyDemo:
                case Audiometers.NoDevice:
                    return true;
                // These labels share the default branch; they only document that the real devices
                // are false and change no result.
                case Audiometers.Astera:
                case Audiometers.Itera:
                case Audiometers.Sparc:
                case Audiometers.Dragonfly:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Demo counts as an Astera, so code that branches on this treats the demo model like the
        /// real Astera. Any model outside the ten listed values throws instead of returning false.
        /// </summary>
        public static bool IsAstera(this Audiometers audiometer)
        {
            switch (audiometer)
            {
                case (Audiometers.Demo):
                case (Audiometers.Astera):
                    return true;
                case (Audiometers.T2Demo):
                case (Audiometers.Manual):
                case (Audiometers.Itera):
                case (Audiometers.Xeta):
                case (Audiometers.Sparc):
                case Audiometers.DragonflyDemo:
                case Audiometers.Dragonfly:
                case Audiometers.NoDevice:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("Unknown audiometer: " + audiometer.ToString());
            }
        }

        /// <summary>
        /// True for Astera, Sparc and Dragonfly. Their demo variants, Itera, Xeta, Manual, NoDevice
        /// and any unknown value give false, and nothing throws.
        /// </summary>
        public static bool IsAlligator(Audiometers audiometer)
        {
            switch (audiometer)
            {
                case Audiometers.Astera:
                case Audiometers.Sparc:
                case Audiometers.Dragonfly:
                    return true;
                default: 
                    return false;
            }
        }

        /// <summary>
        /// True for Itera and Xeta. Like IsAstera, it lists every other known model as false and
        /// throws for a value outside them.
        /// </summary>
        public static bool IsIteraOrXeta(this Audiometers audiometer)       
        {
            switch (audiometer)
            {
                case Audiometers.Itera:
                case Audiometers.Xeta:
                    return true;
                case Audiometers.Demo:
                case Audiometers.T2Demo:
                case (Audiometers.Astera):
                case (Audiometers.Manual):
                case (Audiometers.Sparc):
                case (Audiometers.DragonflyDemo):
                case (Audiometers.Dragonfly):
                case (Audiometers.NoDevice):
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("Unknown audiometer: " + audiometer.ToString());
            }
        }

        /// <summary>
        /// Matches the device name exactly and case-sensitively. Several names collapse onto one
        /// model: "Sparc", "Aurical" and "AURICAL Aud" all give Sparc. A null name does not throw,
        /// because a switch on a null string takes the default branch.
        /// </summary>
        public static Audiometers AudiometerFromDeviceName(string deviceName)
        {
            switch (deviceName)
            {
                case ("T2 Demo"):
                    return Audiometers.T2Demo;
                case ("Sparc"):
                case ("Aurical"):
                case ("AURICAL Aud"):
                    return Audiometers.Sparc;
                case ("T1 Demo"):
                case ("Demo"):
                    return Audiometers.Demo;
                case ("Astera"):
                case("Alligator"):
                    return Audiometers.Astera;
                case ("Manual"):
                    return Audiometers.Manual;
                case ("Jaltatec Cyrotia A450"):
                    return Audiometers.Dragonfly;
                case ("Jaltatec Cyrotia A450 Demo"):
                    return Audiometers.DragonflyDemo;
                case ("NoDevice"):
                    return Audiometers.NoDevice;
                default:
                    // Unknown names, and null, become Manual, so a misspelled device name quietly
                    // turns into the manual-entry model rather than failing.
                    return Audiometers.Manual;
            }
        }

        /// <summary>
        /// Each demo model shares the keyword of its real device: Demo with Astera, T2Demo with
        /// Sparc, DragonflyDemo with Dragonfly. GetCurvesAndSymbolHelpKeyword and
        /// GetWordListSetupHelpKeyword use the same pairing.
        /// </summary>
        public static string GetWizardHelpKeyword(Audiometers audiometer)
        {
            switch (audiometer)
            {
                case (Audiometers.Manual):
                    return HelpInfo.ManualEntryConfiguringAudiometryHelp;
                case (Audiometers.Demo):
                case (Audiometers.Astera):
                    return HelpInfo.AsteraConfiguringAudiometryHelp;
                case (Audiometers.T2Demo):
                case (Audiometers.Sparc):
                    return HelpInfo.AuricalAudConfigurationAudiometryHelp;
                case Audiometers.DragonflyDemo:
                case Audiometers.Dragonfly:
                    return HelpInfo.A450ConfigurationAudiometryHelp;
                case (Audiometers.Itera):
                    return HelpInfo.IteraConfiguringAudiometryHelp;
                case (Audiometers.Xeta):
                    return HelpInfo.XetaConfiguringAudiometryHelp;
                // NoDevice gets a fixed literal instead of a HelpInfo keyword. Its number differs
                // per method: (1) here, (2) in GetCurvesAndSymbolHelpKeyword and (3) in
                // GetTmHelpKeyword, so the text shows which lookup produced it.
                case (Audiometers.NoDevice):
                    return "No help (1)";
                // A model without a case gives null, so callers must be ready for a missing
                // keyword.
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Only the five real devices have firmware keywords. Demo, T2Demo, DragonflyDemo, Manual,
        /// NoDevice and unknown values all give null.
        /// </summary>
        public static string GetFwUpgradeHelpKeyword(this Audiometers audiometer)
        {
            switch (audiometer)
            {
                case Audiometers.Astera:
                    return HelpInfo.AsteraFwHelp;
                case Audiometers.Dragonfly:
                    return HelpInfo.A450FwHelp;
                case (Audiometers.Sparc):
                    return HelpInfo.AuricalAudFwHelp;
                case (Audiometers.Itera):
                    return HelpInfo.IteraFwHelp;
                case (Audiometers.Xeta):
                    return HelpInfo.XetaFwHelp;
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Same model grouping and the same null default as GetWizardHelpKeyword, but it returns
        /// the curves-and-symbols keywords, and NoDevice gets its own (2) literal.
        /// </summary>
        public static string GetCurvesAndSymbolHelpKeyword(Audiometers audiometer)
        {
            switch (audiometer)
            {
                case (Audiometers.Manual):
                    return HelpInfo.ManualEntryCurvesAndSymbolsHelp;
                case (Audiometers.Demo):
                case (Audiometers.Astera):
                    return HelpInfo.AsteraCurvesAndSymbolsHelp;
                case (Audiometers.T2Demo):
                case (Audiometers.Sparc):
                    return HelpInfo.AuricalAudCurvesAndSymbolsHelp;
                case Audiometers.DragonflyDemo:
                case Audiometers.Dragonfly:
                    return HelpInfo.A450CurvesAndSymbolsHelp;
                case (Audiometers.Itera):
                    return HelpInfo.IteraCurvesAndSymbolsHelp;
                case (Audiometers.Xeta):
                    return HelpInfo.XetaCurvesAndSymbolsHelp;
                case (Audiometers.NoDevice):
                    return "No help (2)";
                default:
                    return null;
            }
        }

        // some types of audiometers don't support word lists
        public static string GetWordListSetupHelpKeyword(Audiometers audiometer)
        {
            // Unlike the other help lookups, an unlisted model throws here rather than returning
            // null, because null is already the answer for Manual and NoDevice.
            switch (audiometer)
            {
                case (Audiometers.Demo):
                case (Audiometers.Astera):
                    return HelpInfo.AsteraWordListSetupHelp;
                case (Audiometers.Manual):
                case (Audiometers.NoDevice):
                    return null;
                case (Audiometers.Itera):
                    return HelpInfo.IteraWordListSetupHelp;
                case (Audiometers.Xeta):
                    return HelpInfo.XetaWordListSetupHelp;
                case (Audiometers.T2Demo):
                case (Audiometers.Sparc):
                    return HelpInfo.AuricalAudWordListSetupHelp;
                case Audiometers.DragonflyDemo:
                case Audiometers.Dragonfly:
                    return HelpInfo.A450WordListSetupHelp;
                default:
                    throw new ArgumentOutOfRangeException("audiometer");
            }
        }

        /// <summary>
        /// Builds the help keyword for a test view from the Xeta keyword of that test, swapping its
        /// first four characters for a prefix chosen by the audiometer model.
        /// </summary>
        public static string GetTmHelpKeyword(this Audiometers audiometer, TM tm)
        {
            // Checked before the test modality is looked at, so NoDevice gets this literal for any
            // tm, even one that would make the switch below throw.
            if (audiometer == Audiometers.NoDevice)
            {
                return "No Help (3)";
            }

            // Holds the Xeta view keyword for tm. It serves as the template for every model,
            // including Xeta.
            string xetaHelp = null;

            // Each case sets xetaHelp and then jumps with goto case TM.NotAud, whose break leaves
            // the switch. C# does not allow falling through from one case into another, so this
            // jump is how the cases share the exit. NotAud and ANL leave xetaHelp null.
            switch (tm)
            {
                case TM.NotAud:
                case TM.ANL:
                    break;
                case TM.Tone:
                    xetaHelp = HelpInfo.XetaToneViewHelp;
                    goto case TM.NotAud;
                case TM.Speech:
                    xetaHelp = HelpInfo.XetaSpeechViewHelp;
                    goto case TM.NotAud;
                case TM.ABLB:
                    xetaHelp = HelpInfo.XetaABLBViewHelp;
                    goto case TM.NotAud;
                case TM.SISI:
                    xetaHelp = HelpInfo.XetaSISIViewHelp;
                    goto case TM.NotAud;
                case TM.MLD:
                    xetaHelp = HelpInfo.XetaMLDViewHelp;
                    goto case TM.NotAud;
                case TM.DLI:
                    xetaHelp = HelpInfo.XetaDLIViewHelp;
                    goto case TM.NotAud;
                case TM.QuickSIN:
                    xetaHelp = HelpInfo.XetaQuickSINViewHelp;
                    goto case TM.NotAud;
                case TM.LipRead:
                    xetaHelp = HelpInfo.XetaLipReadViewHelp;
                    goto case TM.NotAud;
                case TM.Bekesy:
                    xetaHelp = HelpInfo.XetaBekesyViewHelp;
                    goto case TM.NotAud;
                case TM.Pediatric:
                    xetaHelp = HelpInfo.XetaPediatricViewHelp;
                    goto case TM.NotAud;
                case TM.LoudnessScaling:
                    xetaHelp = HelpInfo.XetaLoudnessScalingViewHelp;
                    goto case TM.NotAud;
                case TM.Tinnitus:
                    xetaHelp = HelpInfo.XetaTinnitusViewHelp;
                    goto case TM.NotAud;
                // Generic uses the Oldenburg view help, matching String2Tm, which turns an unknown
                // or Oldenburg string into Generic.
                case TM.Generic:
                    xetaHelp = HelpInfo.XetaOldenburgViewHelp;
                    goto case TM.NotAud;
                default:
                    // An unknown modality throws, even though the audiometer-based lookups in this
                    // class mostly return null.
                    throw new ArgumentOutOfRangeException("tm");
            }

            // Returning here for NotAud and ANL, or for a null HelpInfo value, keeps Substring
            // from being called on null.
            if (xetaHelp == null)
            {
                return null;
            }

            // Drops the first four characters. Every HelpInfo view keyword used above must have at
            // least four characters, or Substring throws ArgumentOutOfRangeException.
            xetaHelp = xetaHelp.Substring(4);
            
            // Puts a four-character prefix per model in front of the rest of the keyword. An
            // Astera asking for the Tone view gets "1066" followed by XetaToneViewHelp from its
            // fifth character on. Demo models again share the prefix of their real device.
            switch (audiometer)
            {
                case (Audiometers.Manual):
                    return "2066" + xetaHelp;
                case (Audiometers.Demo):
                case (Audiometers.Astera):
                    return "1066" + xetaHelp;
                case (Audiometers.T2Demo):
                case (Audiometers.Sparc):
                    return "1081" + xetaHelp;
                case Audiometers.DragonflyDemo:
                case Audiometers.Dragonfly:
                    return "3081" + xetaHelp;
                case (Audiometers.Itera):
                    return "1004" + xetaHelp;
                case (Audiometers.Xeta):
                    return "1067" + xetaHelp;
                // Models without a prefix give null. NoDevice never gets this far because of the
                // early return above.
                default:
                    return null;
            }
        }


        #region TransducerGroup, TransducerGroupNoBC, TransducerSelection, Transducers   

        /// <summary>
        /// Adds BC to TransducerGroupNoBC. BC->AC !
        /// </summary>
        public static TransducerGroup AddBCTo(TransducerGroupNoBC noBC)
        {
            // Maps AC to AC and SF to SF. The input type has no BC member, so BC is never
            // returned.
            switch (noBC) 
            {
                case TransducerGroupNoBC.AC: return TransducerGroup.AC;
                case TransducerGroupNoBC.SF: return TransducerGroup.SF;
                // A value outside the two known members throws instead of guessing a group.
                default: throw new ArgumentOutOfRangeException("noBC");
            }
        }

        /// <summary>
        /// Folding BC into AC means the round trip is lossy:
        /// AddBCTo(RemoveBCFrom(TransducerGroup.BC)) gives AC, while AC and SF survive the round
        /// trip unchanged.
        /// </summary>
        public static TransducerGroupNoBC RemoveBCFrom(this TransducerGroup transducerGroup)
        {
            switch (transducerGroup)
            {
                case TransducerGroup.AC: return TransducerGroupNoBC.AC;
                case TransducerGroup.BC: return TransducerGroupNoBC.AC; // BC->AC !
                case TransducerGroup.SF: return TransducerGroupNoBC.SF;                
                default: throw new ArgumentOutOfRangeException("transducerGroup");
            }
        }

        /// <summary>
        /// Phone, InsertPhone and HF_Phone all collapse into AC, so the group loses which
        /// air-conduction transducer was used.
        /// </summary>
        public static TransducerGroup GetTransducerGroupFrom(this TransducerSelection transducer)
        {
            switch (transducer)
            {
                case TransducerSelection.InsertPhone:
                case TransducerSelection.Phone:
                case TransducerSelection.HF_Phone:                    
                    return TransducerGroup.AC;
                case TransducerSelection.BoneConductor:
                    return TransducerGroup.BC;
                case TransducerSelection.SoundField:
                    return TransducerGroup.SF;
                default:
                    throw new ArgumentOutOfRangeException("transducer");
            }
        }

        /// <summary>
        /// Compares the groups, not the transducers. Phone and InsertPhone are both AC and give
        /// true, Phone and BoneConductor give false. An unknown selection on either side throws
        /// from GetTransducerGroupFrom before the comparison.
        /// </summary>
        public static bool BelongToSameGroup(TransducerSelection transducer1, TransducerSelection transducer2)
        {
            TransducerGroup trg1 = EnumUtil.GetTransducerGroupFrom(transducer1);
            TransducerGroup trg2 = EnumUtil.GetTransducerGroupFrom(transducer2);
            return (trg1 == trg2);
        }
        
        /// <summary>
        /// This is not an extension method, so group.ToString() still calls Enum.ToString; the
        /// localized text is only reached through EnumUtil.ToString(group).
        /// </summary>
        public static string ToString(TransducerGroup transGroup)
        {
            switch (transGroup)
            {
                case TransducerGroup.AC:
                    return Enumx.AC;
                case TransducerGroup.BC:
                    return Enumx.BC;
                case TransducerGroup.SF:
                    return Enumx.SF;
                default:
                    // Throws ArgumentException here, where most switches in this class throw
                    // ArgumentOutOfRangeException.
                    throw new System.ArgumentException("ToString says unknown TransducerGroup: " + transGroup);
            }
        }

        /// <summary>
        /// Goes through TransducerGroup rather than TransducerGroupNoBC, so bone stays separate:
        /// HF_Phone gives Enumx.AC and BoneConductor gives Enumx.BC.
        /// </summary>
        public static string TransducerSelectionToString(this TransducerSelection transducer)
        {
            return ToString(GetTransducerGroupFrom(transducer));
        }


        /// <summary>
        /// Turns a signal output into the transducer that carries it. Combined outputs map to their
        /// left member, so PhoneLeftToPhoneRight gives ACLFPhoneLeft and PhLeftToInsertLeft gives
        /// ACInsertLeft. The bone-conductor argument is used only for the bone outputs.
        /// </summary>
        public static Transducers SignalOutputToSocket(this BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput, BoneConductorSelection boneConductor)
        {
            switch (signalOutput)
            {
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhoneLeftToPhoneRight:
                    return Transducers.ACLFPhoneLeft;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightPhone:
                    return Transducers.ACLFPhoneRight;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Bone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.BoneLeftToBoneRight:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.BoneSumOnTogether:
                    // Any bone-conductor value other than Forehead, including an unknown one,
                    // gives BCMastoid.
                    return (boneConductor == BoneConductorSelection.Forehead) ? Transducers.BCForehead : Transducers.BCMastoid;
                // The soundfield outputs map to speaker 1 or 2 only, so this method never returns
                // FFSpeaker3, FFSpeaker4 or FFSpeaker5.
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Soundfield:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldLeftToSoundfieldRight2:
                    return Transducers.FFSpeaker1;                

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldRight2:
                    return Transducers.FFSpeaker2;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftInsert:                
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhLeftToInsertLeft:
                    return Transducers.ACInsertLeft;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightInsert:
                    return Transducers.ACInsertRight;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftHigherFrequencyPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhoneHLeftToHPhoneRight:
                    return Transducers.ACHFPhoneLeft;
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightHigherFrequencyPhone:                    
                    return Transducers.ACHFPhoneRight;
                // Outputs with no case here, such as NBN_Masking, SumOutputSources, the User
                // outputs or Empty, throw. GetTransducer, by contrast, falls back to Phone for
                // them.
                default:
                    throw new ArgumentOutOfRangeException("signalOutput");
            }
        }


        /// <summary>
        /// Gives the side for air-conduction transducers, the placement for bone, and an empty
        /// string for every speaker, so a caller can append the result without getting extra text
        /// for soundfield.
        /// </summary>
        public static string ToPlacementString(this Transducers transducers)
        {
            switch (transducers)
            {
                case Transducers.ACHFPhoneLeft:
                case Transducers.ACLFPhoneLeft:
                case Transducers.ACInsertLeft:
                    return AudStringResources.Left;

                case Transducers.ACHFPhoneRight:
                case Transducers.ACLFPhoneRight:
                case Transducers.ACInsertRight:
                    return AudStringResources.Right;

                case Transducers.BCMastoid:
                    return AudStringResources.Mastoid;
                case Transducers.BCForehead:
                    return AudStringResources.Forehead;

                case Transducers.FFSpeaker1:
                case Transducers.FFSpeaker2:
                case Transducers.FFSpeaker3:
                case Transducers.FFSpeaker4:
                case Transducers.FFSpeaker5:
                    return "";

                default:
                    // The transducers.ToString() call here resolves to Enum.ToString, not to this
                    // class's extension, so it prints the member name.
                    throw new ArgumentOutOfRangeException("Enum Tranducers: , " + transducers.ToString());
            }
        }


        /// <summary>
        /// Because an instance method beats an extension method of the same name,
        /// transducers.ToString() never reaches this code; it runs only as
        /// EnumUtil.ToString(transducers). Left and right members give the same text, so the side
        /// has to come from ToPlacementString.
        /// </summary>
        public static string ToString(this Transducers transducers)
        {
            switch (transducers)
            {
                case (Transducers.ACHFPhoneLeft):
                case (Transducers.ACHFPhoneRight):
                    return AudStringResources.HfPhone;

                case (Transducers.ACLFPhoneLeft):
                case (Transducers.ACLFPhoneRight):
                    return AudStringResources.Phone;

                case (Transducers.ACInsertLeft):
                case (Transducers.ACInsertRight):                    
                    return AudStringResources.Insert;

                case (Transducers.BCMastoid):
                case (Transducers.BCForehead):
                    return AudStringResources.Bone;

                // Speakers get their number appended after a space, so FFSpeaker3 gives
                // AudStringResources.Speaker followed by " 3".
                case (Transducers.FFSpeaker1):                
                    return AudStringResources.Speaker + " 1";
                case (Transducers.FFSpeaker2):                
                    return AudStringResources.Speaker + " 2";
                case (Transducers.FFSpeaker3):                
                    return AudStringResources.Speaker + " 3";
                case (Transducers.FFSpeaker4):                
                    return AudStringResources.Speaker + " 4";
                case (Transducers.FFSpeaker5):                
                    return AudStringResources.Speaker + " 5";
                default:
                    throw new ArgumentOutOfRangeException("Enum Tranducers: , " + transducers.ToString()); 
            }        
        }


        /// <summary>
        /// AC or none otherwise.
        /// </summary>
        public static bool IsAC(this Transducers transducers)
        {
            // Matches the six left and right air-conduction members: low-frequency phones,
            // high-frequency phones and inserts. Bone, speakers and any unknown value give false,
            // and nothing throws.
            switch (transducers)
            {
                case Transducers.ACHFPhoneLeft:
                case Transducers.ACHFPhoneRight:
                case Transducers.ACInsertLeft:
                case Transducers.ACInsertRight:
                case Transducers.ACLFPhoneLeft:
                case Transducers.ACLFPhoneRight:
                    return true;

                default:
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// Drops the side and keeps only the kind of transducer: LeftInsert, RightInsert and
        /// PhLeftToInsertLeft all give InsertPhone. Passing the result to GetTransducerGroupFrom
        /// gives the group, so BoneSumOnTogether ends up as BC.
        /// </summary>
        public static TransducerSelection GetTransducer(BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhoneLeftToPhoneRight:
                    return TransducerSelection.Phone;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Bone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.BoneLeftToBoneRight:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.BoneSumOnTogether:
                    return TransducerSelection.BoneConductor;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Soundfield:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldRight2:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldLeftToSoundfieldRight2:
                    return TransducerSelection.SoundField;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftInsert:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightInsert:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhLeftToInsertLeft:
                    return TransducerSelection.InsertPhone;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftHigherFrequencyPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightHigherFrequencyPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhoneHLeftToHPhoneRight:
                    return TransducerSelection.HF_Phone;
                
                // Outputs with no case, such as the noise outputs, SumOutputSources, the User
                // outputs or Empty, give Phone rather than throwing.
                default:
                    return TransducerSelection.Phone;          
            }
        }

        /// <summary>
        /// Returns fixed, non-localized labels. Some differ from the member names, such as KOSS
        /// giving "KOSS HV/1A", B71 giving "B-71" and Inserts3A giving "Inserts 3A". As with the
        /// other ToString extensions, transType.ToString() calls Enum.ToString, so this runs only
        /// as EnumUtil.ToString(transType).
        /// </summary>
        public static string ToString(this BriteMex.Data.Audiogram.AudCommon.TTransType transType)
        {
            switch (transType)
            {
                #region AC
                case(BriteMex.Data.Audiogram.AudCommon.TTransType.TDH39):
                    return "TDH39";
                case(BriteMex.Data.Audiogram.AudCommon.TTransType.TDH49):
                    return  "TDH49";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.Inserts3A):
                    return "Inserts 3A";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.HDA200):
                    return "HDA200";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.DT48):
                    return "DT48";

                case (BriteMex.Data.Audiogram.AudCommon.TTransType.TDH50):
                    return  "TDH50";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.KOSS):
                    return "KOSS HV/1A";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.InsertsER2):
                    return  "Inserts ER2";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.ME70):
                    return  "ME70";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.HDA300):
                    return "HDA300";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.OTOinsert):
                    return "OTOinsert";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.NB71):
                   return "NB71";
                    
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.User1):
                    return "User1";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.User2):
                    return "User2";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.User3):
                    return  "User3";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.InsertFoamTip):
                    return  "InsertFoamTip";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.InsertEarMold):
                    return "InsertEarMold";
                #endregion AC
                #region BC
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.B71):
                    return  "B-71";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.B72):
                    return  "B72";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.Beoton):
                    return  "Beoton";
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.Holmberg):
                    return  "Holmberg";
                #endregion BC
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.NoTransType):
                    return  ""; 
                case (BriteMex.Data.Audiogram.AudCommon.TTransType.Empty):
                    return  "NoTransType";                    
                default: 
                    // An unknown value throws a plain System.Exception, which a catch of
                    // ArgumentException will not catch.
                    throw new System.Exception("Enum TTransType: " + transType.ToString());
            }
        }

        /// <summary>
        /// An extension on int, so a stored code converts with code.ToNorm(): 0 gives ANSI, 1 gives
        /// IEC and 2 gives Custom.
        /// </summary>
        public static RetSplStandard ToNorm(this int norm)
        {
            if (norm == 0)
            {
                return RetSplStandard.ANSI; 
            }
            if (norm == 1)
            {
                return RetSplStandard.IEC; 
            }
            if (norm == 2)
            {
                return RetSplStandard.Custom; 
            }
            // Unreal
            throw new Exception("Expected - 0: ANSI, 1: ISO, 2: Custom, Input - " + norm);
        }

        /// <summary>
        /// ANSI and IEC get fixed standard titles that are not localized, while Custom uses a
        /// localized resource string.
        /// </summary>
        public static string ToString(this RetSplStandard norm)
        {
            switch (norm)
            {
                case (RetSplStandard.ANSI):
                    return "ANSI s3.6-2004";
                case (RetSplStandard.IEC):
                    return "IEC 60645-1:2001 and IEC 60645-2:1997";
                case (RetSplStandard.Custom):
                    return AudStringResources.NormCustom; 
                default:
                    throw new System.Exception("Enum RetSplStandard: " + norm.ToString());
            }
        }

        /// <summary>
        /// Same pattern as ToNorm for a two-value code: 0 gives TypeA, 1 gives TypeAE, anything
        /// else throws a plain Exception.
        /// </summary>
        public static BasicAudiometerType ToBasicAudiometerType(this int ffeqFilter)
        {
            if (ffeqFilter == 0)
            {
                return BasicAudiometerType.TypeA; 
            }
            if (ffeqFilter == 1)
            {
                return BasicAudiometerType.TypeAE; 
            }
            // Unreal
            throw new Exception("Expected - 0: Type A, 1: Type AE, Input - " + ffeqFilter);
        }

        /// <summary>
        /// Gives "Type 1 A" or "Type 1 A-E". Reaching it through audiometerType.ToString() would
        /// call Enum.ToString instead, so call it as EnumUtil.ToString(audiometerType).
        /// </summary>
        public static string ToString(this BasicAudiometerType audiometerType)
        {
           switch (audiometerType)
            {
                case (BasicAudiometerType.TypeA):
                    return "Type 1 A";
                case (BasicAudiometerType.TypeAE):
                    return "Type 1 A-E"; 
                default:
                    throw new System.Exception("Enum BasicAudiometerType: " + audiometerType.ToString());
            }
        }

        
        /// <summary>
        /// The integer is an index into 45-degree steps: 3 gives Angle135 and 4 gives Angle180.
        /// Values outside 0 to 4 throw ArgumentOutOfRangeException.
        /// </summary>
        public static SpeakerAngle ToSpeakerAngle(this int speakerAngle)
        {
           switch (speakerAngle)
            {
                case (0):
                    return SpeakerAngle.Angle0; 
                case (1):
                    return SpeakerAngle.Angle45;
                case (2):
                    return SpeakerAngle.Angle90;
                case (3):
                    return SpeakerAngle.Angle135;
                case (4):
                    return SpeakerAngle.Angle180;
                default:
                    throw new System.ArgumentOutOfRangeException("Expected - 0: 0 degrees, 1: 45 degrees, 2: 90 degrees, 3: 135 degrees, 4: 180 degrees., Input - " + speakerAngle); 
            }
        }

        /// <summary>
        /// Gives the angle as bare digits without a degree sign, so "135" for Angle135. Any other
        /// value throws.
        /// </summary>
        public static string ToString(this SpeakerAngle speakerAngle)
        {
           switch (speakerAngle)
            {
                case (SpeakerAngle.Angle0):
                    return "0";
                case (SpeakerAngle.Angle45):
                    return "45";
                case (SpeakerAngle.Angle90):
                    return "90";
                case (SpeakerAngle.Angle135):
                    return "135";
                case (SpeakerAngle.Angle180):
                    return "180";
                default:
                    throw new System.ArgumentOutOfRangeException("Invalid enum SpeakerAngle: " + speakerAngle.ToString()); 
            }
        }


        /// <summary>
        /// The four results are exactly the signals IsMasking accepts, so
        /// IsMasking(GetSignalFrom(x)) is true for every known noise type.
        /// </summary>
        public static Signal GetSignalFrom(this MaskingNoiseType maskingNoiseType)
        {
            switch (maskingNoiseType)
            {
                case MaskingNoiseType.NBN:
                    return Signal.NBN_Masking;
                case MaskingNoiseType.WN:
                    return Signal.WhiteNoise;
                case MaskingNoiseType.SN:
                    return Signal.SpeechNoise;
                case MaskingNoiseType.TEN:
                    return Signal.TEN;
                default:
                    throw new ArgumentOutOfRangeException("Unknown MaskingNoiseType: " + maskingNoiseType);
            }
        }

        /// <summary>
        /// This is the one throw in this part of the file that uses the three-argument constructor,
        /// so the exception carries the parameter name and the actual value.
        /// </summary>
        public static Signal GetSignalFrom(this SpeechStimulusSource sss)
        {
            switch (sss)
            {
                case SpeechStimulusSource.SourceA:
                    return Signal.SourceA;

                case SpeechStimulusSource.SourceB:
                    return Signal.SourceB;

                default:
                    throw new ArgumentOutOfRangeException("sss", sss, null);
            }
        }

        /// <summary>
        /// TEN has its own throw here, although GetSignalFrom accepts it, because this method has
        /// no TSignalType result for it. Callers converting masking noise must check for TEN first.
        /// </summary>
        public static BriteMex.Data.Audiogram.AudCommon.TSignalType GetTSignalTypeFrom(MaskingNoiseType maskingNoiseType)
        {
            switch (maskingNoiseType)
            {
                case MaskingNoiseType.NBN:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.NBN_Masking;
                case MaskingNoiseType.WN:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.WhiteNoise;
                case MaskingNoiseType.SN:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.SpeechNoise;
                case MaskingNoiseType.TEN:
                    throw new ArgumentOutOfRangeException("GetTSignalTypeFrom says: I cannot handle MaskingNoiseType.TEN");
                default:
                    throw new ArgumentOutOfRangeException("Unknown MaskingNoiseType: " + maskingNoiseType);
            }
        }

        /// <summary>
        /// Converts a stored signal type back to a Signal. inputChannelNo only matters for the
        /// external-source types.
        /// </summary>
        public static Signal GetSignal(this BriteMex.Data.Audiogram.AudCommon.TSignalType signal, int? inputChannelNo = null)
        {
            switch (signal)
            {
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.Mic):
                    return Signal.Mic;
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.NBN_Masking):
                    return Signal.NBN_Masking;
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.NBN_Stimulus):
                    return Signal.NBN_Stimulus;
                // Line in, CD reader, WAV file and SourceA_2522Hz all become a source signal. Only
                // an input channel of exactly 2 gives SourceB; null, 1 or 3 give SourceA. So
                // GetSignal(TSignalType.CD_Reader, 2) gives SourceB.
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.LineIn):
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.CD_Reader):
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.WAV_File):
                case BriteMex.Data.Audiogram.AudCommon.TSignalType.SourceA_2522Hz:
                    if (inputChannelNo == 2)
                    {
                        return Signal.SourceB; 
                    }
                    return Signal.SourceA; 
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.SpeechNoise):
                    return Signal.SpeechNoise;
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.Tone):
                    return Signal.Tone;
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.Warble):
                    return Signal.Warble;
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.WhiteNoise):
                    return Signal.WhiteNoise;
                // Empty becomes WhiteNoise, so it does not survive a round trip through
                // GetSignalType, which gives Empty only for unlisted signals.
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.Empty):
                    return Signal.WhiteNoise;
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.TEN):
                    return Signal.TEN;
                case (BriteMex.Data.Audiogram.AudCommon.TSignalType.ISTS):
                    return Signal.ISTS;
                // Unlisted types fall back to Tone rather than throwing.
                default:
                    return Signal.Tone;
             }
        }

        /// <summary>
        /// The reverse of GetSignal. For the source signals the SoundSource picks the stored type,
        /// and A and B give the same result, so the channel is not kept here.
        /// </summary>
        public static BriteMex.Data.Audiogram.AudCommon.TSignalType GetSignalType(this Signal signal, SoundSource source)
        {
            switch (signal)
            {
                case Signal.Mic:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.Mic;
                case Signal.NBN_Masking:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.NBN_Masking;
                case Signal.NBN_Stimulus:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.NBN_Stimulus;
                // GetSignal(CD_Reader, 2) gives SourceB, and GetSignalType(SourceB,
                // SoundSource.CD_Reader) gives CD_Reader again. Any source other than LineIn or
                // CD_Reader gives WAV_File, and SourceA_2522Hz is never produced.
                case Signal.SourceA:
                case Signal.SourceB:
                    if (source == SoundSource.LineIn)
                    {
                        return BriteMex.Data.Audiogram.AudCommon.TSignalType.LineIn;
                    }
                    if (source == SoundSource.CD_Reader)
                    {
                        return BriteMex.Data.Audiogram.AudCommon.TSignalType.CD_Reader;
                    }
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.WAV_File;
                case Signal.SpeechNoise:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.SpeechNoise;
                case Signal.Tone:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.Tone;
                case Signal.Warble:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.Warble;
                case Signal.WhiteNoise:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.WhiteNoise;
                case Signal.TEN:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.TEN;
                case Signal.ISTS:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.ISTS;
                // Unlisted signals become TSignalType.Empty rather than throwing.
                default:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.Empty;
            }
        }

        /// <summary>
        /// SourceA, SourceB, Mic and unknown values give null, so callers must handle a missing
        /// label. NBN_Stimulus is labelled with the Fresh resource, not the narrow-band-noise one.
        /// </summary>
        public static string Signal2String(Signal signal)
        {
            switch (signal)
            {
                case Signal.NBN_Masking:
                    return AudStringResources.NarrowBandNoise;
                case Signal.WhiteNoise:
                    return AudStringResources.WhiteNoise;
                case Signal.TEN:
                    return AudStringResources.Ten;
                case Signal.SpeechNoise:
                    return AudStringResources.SpeechNoise;
                case Signal.Warble:
                    return AudStringResources.Warble;
                case Signal.NBN_Stimulus:
                    return AudStringResources.Fresh;
                case Signal.ISTS:
                    return AudStringResources.Ists;
                case Signal.Tone:
                    return AudStringResources.Tone;
                default:
                    return null;
            }
        }

        /// <summary>
        /// True when either signal is a source signal. Because || stops early, a source in signal1
        /// means signal2 is never checked, so an unknown signal2 throws only when signal1 is not a
        /// source.
        /// </summary>
        public static bool CanSpeechPlay(Signal signal1, Signal signal2)
        {
            return (CanSpeechPlay(signal1) || CanSpeechPlay(signal2));
        }

        /// <summary>
        /// Lists every known signal on one side or the other, so a new Signal member throws here
        /// until it is added.
        /// </summary>
        private static bool CanSpeechPlay(Signal signal)
        {
            switch (signal)
            {
                case Signal.SourceA:
                case Signal.SourceB:
                    return true;
                case Signal.Tone:
                case Signal.Warble:
                case Signal.NBN_Stimulus:
                case Signal.NBN_Masking:
                case Signal.WhiteNoise:
                case Signal.Mic:
                case Signal.SpeechNoise:
				case Signal.TEN:
                case Signal.ISTS:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("Unknown Signal: " + signal);
            }
        }

        /// <summary>
        /// Only NBN_Stimulus is excluded; every other value, including an unknown one, allows
        /// pulsing.
        /// </summary>
        public static bool AllowPulsed(Signal signal)
        {
            if (signal == Signal.NBN_Stimulus)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Not an extension method, so routing.ToString() still calls Enum.ToString. Left_and_Right
        /// is shown with the Binaural text.
        /// </summary>
        public static string
            ToString(RoutingSelection routing)
        {
            switch (routing)
            {
                case (RoutingSelection.Left):
                    return Enumx.Left;
                case (RoutingSelection.Right):
                    return Enumx.Right;
                case (RoutingSelection.Left_and_Right):
                    return Enumx.Binaural;
                default:
                    throw new System.ArgumentException("ToString says unknown RoutingSelection: " + routing);
            }
        }

        /// <summary>
        /// Gives the one-letter forms L, R and B, with the same exception as the full-text version
        /// for unknown values.
        /// </summary>
        public static string ToStringAbbreviated(RoutingSelection routing)
        {
            switch (routing)
            {
                case (RoutingSelection.Left):
                    return "L";
                case (RoutingSelection.Right):
                    return "R";
                case (RoutingSelection.Left_and_Right):
                    return "B";
                default:
                    throw new System.ArgumentException("ToString says unknown RoutingSelection: " + routing);
            }
        }



        /// <summary>
        /// Sorts each output into left, right or both. BoneLeftToBoneRight counts as Right while
        /// plain Bone counts as Left. Unlisted outputs such as Empty or User1 give Left_and_Right,
        /// so this never throws.
        /// </summary>
        public static RoutingSelection GetRouting(this BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldLeftToSoundfieldRight2:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhLeftToInsertLeft:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhoneHLeftToHPhoneRight:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhoneLeftToPhoneRight:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.BoneSumOnTogether:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.NBN_Masking:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LowNoiseNoise:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.HighNoiseNoise:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.ABR_Ears_interchange:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SumOutputSources:
                    return RoutingSelection.Left_and_Right;
                
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftHigherFrequencyPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftInsert:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Bone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Soundfield:
                    return RoutingSelection.Left;

                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightHigherFrequencyPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightInsert:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.BoneLeftToBoneRight:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldRight2:
                    return RoutingSelection.Right;

                default:
                    return RoutingSelection.Left_and_Right;
            }
        }

        /// <summary>
        /// Narrows an output to one ear using GetRouting above. LeftInsert gives Left and
        /// SoundfieldRight2 gives Right.
        /// </summary>
        public static RightLeft GetSide(BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput)
        {
            RoutingSelection routing = EnumUtil.GetRouting(signalOutput);
            // Outputs that GetRouting puts on both ears, which includes the combined, noise and
            // unlisted outputs, are reported through OdsTrace before Left is returned.
            if (routing == RoutingSelection.Left_and_Right)
            {
                OdsTrace.Instance.WriteErrorAndFail("GetSide says: I cannot handle this TSignalOutput: " + signalOutput);
                return RightLeft.Left;
            }
            return EnumUtil.RoutingSelection2RightLeft(routing);
        }

        /// <summary>
        /// Accepts the same five outputs as the Right group in GetRouting. Every other output gives
        /// false, including the combined ones, so a false result does not mean the output is on the
        /// left.
        /// </summary>
        public static bool IsRight(BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {                
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightHigherFrequencyPhone:                
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightInsert:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldRight2:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.BoneLeftToBoneRight:
                    return true;
                
                default:
                    return false;
            }
        }


        
        /// <summary>
        /// Values outside Left, Right and Both give Left_and_Right, so this overload never throws.
        /// </summary>
        public static RoutingSelection GetRouting(this EarStates ear)
        {
            switch (ear)
            {
                case EarStates.Left:
                    return RoutingSelection.Left;
                case EarStates.Right:
                    return RoutingSelection.Right;
                case EarStates.Both:
                    return RoutingSelection.Left_and_Right;
            }
            return RoutingSelection.Left_and_Right;
        }

        /// <summary>
        /// Same mapping as GetRouting for EarStates, with the same fallback: unlisted values give
        /// Both.
        /// </summary>
        public static LeftRightBoth GetLeftRightBoth(EarStates ear)
        {
            switch (ear)
            {
                case EarStates.Left:
                    return LeftRightBoth.Left;
                case EarStates.Right:
                    return LeftRightBoth.Right;
                case EarStates.Both:
                    return LeftRightBoth.Both;
            }
            return LeftRightBoth.Both;
        }
        
        /// <summary>
        /// The inverse of GetRouting for EarStates, but unlike it an unknown routing throws instead
        /// of falling back.
        /// </summary>
        public static EarStates GetEarState(RoutingSelection routingSelection)
        {
            switch (routingSelection)
            {
                case RoutingSelection.Left:
                    return EarStates.Left;
                case RoutingSelection.Right:
                    return EarStates.Right;
                case RoutingSelection.Left_and_Right:
                    return EarStates.Both;
                default:
                    throw new ArgumentOutOfRangeException("routingSelection");
            }
        }

        /// <param name="ear">EarStates.Both never returns null.</param>
        /// <param name="keepSide">If false, flip left and right sides.</param>        
        public static RoutingSelection? GetRouting(this EarStates ear, bool keepSide)
        {
            // With keepSide false the sides are swapped, so Left gives Right and Right gives Left,
            // while Both stays Left_and_Right whatever the flag.
            switch(ear)
            {
                case(EarStates.Left):
                    return (keepSide ? RoutingSelection.Left : RoutingSelection.Right);
                case(EarStates.Right):
                    return (keepSide ? RoutingSelection.Right : RoutingSelection.Left);
                case(EarStates.Both):
                    return RoutingSelection.Left_and_Right;
            }
            // A value outside the three ear states reaches here, which is why the result type is
            // nullable.
            return null;
        }

        /// <summary>
        /// The noises a channel masks with.
        /// </summary>
        public static bool IsMasking(this Signal signal)
        {
            // NBN_Stimulus is not a masking noise here, although NBN_Masking is; the four signals
            // matched are the ones GetSignalFrom(MaskingNoiseType) returns.
            return signal == Signal.NBN_Masking || signal == Signal.WhiteNoise || signal == Signal.SpeechNoise || signal == Signal.TEN;
        }

        /// <summary>
        /// Both, and any other value, give false.
        /// </summary>
        public static bool IsRightOrLeft(this EarStates ear)
        {
            if (ear == EarStates.Left || ear == EarStates.Right)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The colours code the ear: left is blue, right is red and both is black. Any other
        /// routing throws.
        /// </summary>
        public static System.Windows.Media.Brush GetBrush(RoutingSelection routing)
        {
            switch (routing)
            {
                case RoutingSelection.Left:
                    return System.Windows.Media.Brushes.Blue;
                case RoutingSelection.Right:
                    return System.Windows.Media.Brushes.Red;
                case RoutingSelection.Left_and_Right:
                    return System.Windows.Media.Brushes.Black;
                default: 
                    throw new System.ArgumentOutOfRangeException("routing");
            }
        }

        /// <summary>
        /// Ch1 is the left side and Ch2 the right. RightLeft2Channel below is its exact inverse, so
        /// Channel2RightLeft(RightLeft2Channel(RightLeft.Right)) gives Right.
        /// </summary>
        public static RightLeft Channel2RightLeft(Channel channel)
        {
            switch (channel)
            {
                case Channel.Ch1:
                    return RightLeft.Left;
            
                case Channel.Ch2:
                    return RightLeft.Right;
                
                default:
                    throw new ArgumentOutOfRangeException("Unknown Channel: " + channel);
            }
        }

        /// <summary>
        /// Right gives Ch2 and Left gives Ch1; any other value throws.
        /// </summary>
        public static Channel RightLeft2Channel(RightLeft rl)
        {
            switch (rl)
            {
                case RightLeft.Right:
                    return Channel.Ch2;
                case RightLeft.Left:
                    return Channel.Ch1;
                default:
                    throw new ArgumentOutOfRangeException("Unknown RightLeft: " + rl);
            }
        }

        /// <summary>
        /// The two single-ear values map to the matching routing; any other value throws.
        /// </summary>
        public static RoutingSelection RightLeft2RoutingSelection(this RightLeft rl)
        {
            switch (rl)
            {
                case RightLeft.Right:
                    return RoutingSelection.Right;
                case RightLeft.Left:
                    return RoutingSelection.Left;
                default:
                    throw new ArgumentOutOfRangeException("Unknown RightLeft: " + rl);
            }
        }

        public static RightLeft RoutingSelection2RightLeft(RoutingSelection routing)
        {
            // Single-ear routings map to the matching side; an unknown routing throws.
            switch (routing)
            {
                case RoutingSelection.Left:
                    return RightLeft.Left;
                case RoutingSelection.Right:
                    return RightLeft.Right;
                case RoutingSelection.Left_and_Right:
                    return RightLeft.Left;
                default:
                    throw new ArgumentOutOfRangeException("Unknown RoutingSelection:" + routing);
            }
        }

        /// <summary>
        /// CorrectsOnly and Both allow scoring correct answers, IncorrectsOnly does not. An unknown
        /// mode throws.
        /// </summary>
        public static bool CorrectsCanBeScored(WordCounterMode wordCounterMode)
        {
            switch (wordCounterMode)
            {
                case WordCounterMode.CorrectsOnly:
                    return true;
                case WordCounterMode.IncorrectsOnly:
                    return false;
                case WordCounterMode.Both:
                    return true;
                default:
                    throw new System.ArgumentOutOfRangeException("Unknown WordCounterMode: " + wordCounterMode);
            }
        }

        /// <summary>
        /// The mirror of CorrectsCanBeScored: Both is true in both methods, so a caller can check
        /// both of them for the same mode.
        /// </summary>
        public static bool IncorrectsCanBeScored(WordCounterMode wordCounterMode)
        {
            switch (wordCounterMode)
            {
                case (WordCounterMode.CorrectsOnly):
                    return false;
                case (WordCounterMode.IncorrectsOnly):
                    return true;
                case (WordCounterMode.Both):
                    return true;
                default:
                    throw new System.ArgumentOutOfRangeException("Unknown WordCounterMode: " + wordCounterMode);
            }
        }


        #region From old aux.cs

        /// <summary>
        /// Maps the four reliability grades by name. An unknown value gives None instead of
        /// throwing.
        /// </summary>
        public static NonePoorFairGood FromReliabilityResult(BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult reliabilityResult)
        {
            switch (reliabilityResult)
            {
                case (BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.None):
                    return NonePoorFairGood.None;
                case (BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.Poor):
                    return NonePoorFairGood.Poor;
                case (BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.Fair):
                    return NonePoorFairGood.Fair;
                case (BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.Good):
                    return NonePoorFairGood.Good;
            }
            return NonePoorFairGood.None; 
        }


        /// <summary>
        /// The inverse of FromReliabilityResult, with the same None fallback, so the four known
        /// grades survive a round trip.
        /// </summary>
        public static BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult ToReliabilityResult(NonePoorFairGood npfg)
        {
            switch (npfg)
            {
                case (NonePoorFairGood.None):
                    return BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.None;
                case (NonePoorFairGood.Poor):
                    return BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.Poor;
                case (NonePoorFairGood.Fair):
                    return BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.Fair;
                case (NonePoorFairGood.Good):
                    return BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.Good;
            }
            return BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult.None; 
        }

        #endregion From old aux.cs


        /// <summary>
        /// Only the two sweep directions count as sweeps (under the stores' and under 423's names: 423's Bekesy
        /// test, the one caller, sweeps up by smoothing and down in octaves).
        /// </summary>
        public static bool IsSweep(this BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod method)
        {
            return method == BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.SweepUp ||
                   method == BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.SweepDown ||
                   method == BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.FrequencySmoothing ||
                   method == BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.FrequencyInOctaves; 
        }

        /// <summary>
        /// Fixed English labels rather than resource strings. HFELP is shown as "HFE-LP". An
        /// unknown type throws an exception with no message.
        /// </summary>
        public static string GetTextForGui(this QuickSinTestType testType)
        {
            switch (testType)
            {
                case QuickSinTestType.Standard:
                    return "Standard";
                case QuickSinTestType.Omni:
                    return "Omni";
                case QuickSinTestType.Directional:
                    return "Directional";
                case QuickSinTestType.HFE:
                    return "HFE";
                case QuickSinTestType.HFELP:
                    return "HFE-LP";
                case QuickSinTestType.Practice:
                    return "Practice";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// PlayFile and StopPlay are also lip-read commands, so for those two both this and
        /// IsLipReadCommand are true; only ContPlayback is unique to QuickSIN here.
        /// </summary>
        public static bool IsQuickSinCommand(this CPCommandID commandId)
        {
            return
                commandId == CPCommandID.StoreQuickSinData ||
                commandId == CPCommandID.ResetQuickSinTest ||
                commandId == CPCommandID.PlayFile ||
                commandId == CPCommandID.StopPlay ||
                commandId == CPCommandID.ContPlayback;
        }

        /// <summary>
        /// Same pattern as IsQuickSinCommand, with the lip-read store and reset commands plus the
        /// shared play and stop commands.
        /// </summary>
        public static bool IsLipReadCommand(CPCommandID commandId)
        {
            return
                commandId == CPCommandID.StoreLipReadData ||
                commandId == CPCommandID.ResetLipReadTest ||
                commandId == CPCommandID.PlayFile ||
                commandId == CPCommandID.StopPlay;
        }
        

        /// <summary>
        /// The three video layouts share one label, so the text only says whether there is video,
        /// not which layout. An unknown mode throws.
        /// </summary>
        public static string LipReadDisplayModeToString(BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode displayMode)
        {
            switch (displayMode)
            {
                case BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode.Triple:
                case BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode.FaceOnlyLeft:
                case BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode.FaceOnlyRight:
                    return AudStringResources.Video;
                case BriteMex.Data.Audiogram.AudCommon.LipReadDisplayMode.NoVideo:
                    return AudStringResources.NoVideo;
                default:
                    throw new System.ArgumentOutOfRangeException("Unknown LipReadDisplayMode: " + displayMode);
            }
        }

        /// <summary>
        /// The same output on the other ear, e.g. the left phone for the right phone.
        /// </summary>
        public static BriteMex.Data.Audiogram.AudCommon.TSignalOutput GetOtherSide(BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput)
        {
            // Passes the result of MeasCondHelper.GetOtherSide for the output to ChangeToSide on
            // that same output.
            return signalOutput.ChangeToSide(MeasCondHelper.GetOtherSide(signalOutput));
        }

        /// <summary>
        /// Left, Right and Both map by name; any other ear state throws with the value in the
        /// message.
        /// </summary>
        public static TinnitusEar GetTinnitusEar(EarStates earState)
        {
            switch (earState)
            {
                case (EarStates.Left):
                    return TinnitusEar.Left;
                case (EarStates.Right):
                    return TinnitusEar.Right;
                case (EarStates.Both):
                    return TinnitusEar.Both;
                default:
                    throw new ArgumentOutOfRangeException("I cannot handle this EarState: " + earState);
            }
        }

        /// <summary>
        /// Only the exact words "Both", "Left" and "Right" are accepted, case-sensitively, so
        /// "left" or " Left" throws. Null and empty strings are caught first with their own
        /// message.
        /// </summary>
        public static TinnitusEar GetTinnitusEarFrom(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException("I cannot handle the empty string!");
            }
                       
            switch (s)
            {
                case "Both":
                    return TinnitusEar.Both;
                case "Left":
                    return TinnitusEar.Left;
                case "Right":
                    return TinnitusEar.Right;
                default:
                    throw new ArgumentException("I cannot handle this string: " + s);
            }
        }


        /// <summary>
        /// True for Demo, T2Demo, Astera and Sparc. Dragonfly, Itera, Xeta, Manual and the rest
        /// give false.
        /// </summary>
        public static bool IsSupportedByLs(this Audiometers audiometer)
        {
            switch (audiometer)
            {
                case Audiometers.Demo:
                case Audiometers.T2Demo:
                case Audiometers.Astera:
                case Audiometers.Sparc:
                    return true;
                default: 
                    return false;
            }
        }

        /// <summary>
        /// Accepts the single phone, insert, high-frequency phone and soundfield outputs, plus the
        /// noise outputs and SumOutputSources. Bone and the combined left-to-right outputs give
        /// false.
        /// </summary>
        public static bool IsSupportedByLs(BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Soundfield:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldRight2:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftInsert:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightInsert:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftHigherFrequencyPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightHigherFrequencyPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.NBN_Masking:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LowNoiseNoise:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.HighNoiseNoise:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SumOutputSources:
                    return true;
                default: 
                    return false;
            }
        }

        /// <summary>
        /// Rises in steps of 5 from 0 to 50: Medium gives 25 and ExtremelyLoud gives 50. Undefined
        /// and NotHeard both give 0, so the number alone cannot tell them apart.
        /// </summary>
        public static short GetNumericalLsScore(this LoudnessScalingScore score)
        {
            switch (score)
            {
                case LoudnessScalingScore.Undefined:                    
                case LoudnessScalingScore.NotHeard:
                    return 0;
                case LoudnessScalingScore.VerySoft:
                    return 5;
                case LoudnessScalingScore.VerySoftSoft:
                    return 10;
                case LoudnessScalingScore.Soft:
                    return 15;
                case LoudnessScalingScore.SoftMedium:
                    return 20;
                case LoudnessScalingScore.Medium:
                    return 25;
                case LoudnessScalingScore.MediumLoud:
                    return 30;
                case LoudnessScalingScore.Loud:
                    return 35;
                case LoudnessScalingScore.LoudVeryLoud:
                    return 40;
                case LoudnessScalingScore.VeryLoud:
                    return 45;
                case LoudnessScalingScore.ExtremelyLoud:
                    return 50;
                default:
                    throw new ArgumentOutOfRangeException("Unknown LoudnessScalingScore: " + score);
            }
        }

        /// <summary>
        /// The two short-lived methods get an empty string rather than a label; any other unknown
        /// method throws.
        /// </summary>
        public static string LoudnessScalingMethodToString(BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod method)
        {
            switch (method)
            {
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.Adaptive:
                    return AudStringResources.Adaptive;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.NonAdaptive:
                    return AudStringResources.NonAdaptive;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.Manual:
                    return AudStringResources.Manual;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.Unknown:
                    return AudStringResources.Unknown;
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.ShortLivedAdaptive:
                case BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.ShortLivedNonAdaptive:
                    return "";
                default:
                    throw new ArgumentOutOfRangeException("Unknown LoudnessScalingMethod: " + method);
            }
        }

        /// <summary>
        /// Each step is 500 ms, from 1000 for _1s to 5000 for _5s; _3_5s gives 3500.
        /// </summary>
        public static int ToMilliSeconds(this LoudnessScalingDuration duration)
        {
            switch (duration)
            {
                case LoudnessScalingDuration._1s:
                    return 1000;
                case LoudnessScalingDuration._1_5s:
                    return 1500;
                case LoudnessScalingDuration._2s:
                    return 2000;
                case LoudnessScalingDuration._2_5s:
                    return 2500;
                case LoudnessScalingDuration._3s:
                    return 3000;
                case LoudnessScalingDuration._3_5s:
                    return 3500;
                case LoudnessScalingDuration._4s:
                    return 4000;
                case LoudnessScalingDuration._4_5s:
                    return 4500;
                case LoudnessScalingDuration._5s:
                    return 5000;
                default:
                    throw new ArgumentOutOfRangeException("Unknown LoudnessScalingDuration: " + duration);
            }
        }

        /// <summary>
        /// The returned value is ten times the decibel figure in the member name: Minus5dB gives
        /// -50 and Plus20dB gives 200. An unknown limit throws an exception with no message.
        /// </summary>
        public static short GetUclOffset(UclLimit limit)
        {
            switch (limit)
            {
                case UclLimit.Minus30dB:
                    return -300;

                case UclLimit.Minus20dB:
                    return -200;

                case UclLimit.Minus10dB:
                    return -100;

                case UclLimit.Minus5dB:
                    return -50;

                case UclLimit.ZeroDB:
                    return 0;

                case UclLimit.Plus5dB:
                    return 50;

                case UclLimit.Plus10dB:
                    return 100;

                case UclLimit.Plus20dB:
                    return 200;

                case UclLimit.Plus30dB:
                    return 300;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Seven gives 7 and Eleven gives 11; any other value throws.
        /// </summary>
        public static short ToShort(LsCategoryCount categoryCount)
        {
            switch (categoryCount)
            {
                case LsCategoryCount.Seven:
                    return 7;
                case LsCategoryCount.Eleven:
                    return 11;
                default:
                    throw new ArgumentOutOfRangeException("Unknown LsCategoryCount: " + categoryCount);
            }
        }
        
        /// <summary>
        /// Turns an arrow key into a settings change. Left and right arrows change the channel 1
        /// level and up and down arrows change the frequency. arrowUpMeansIncrease false swaps both
        /// directions. If the stimulus is not on the left, the result is passed through Flip.
        /// </summary>
        public static MeasurementSettingsChange RightLeftUpDown2MeasurementSettingsChange(this LowLevelUtility.RightLeftUpDown rlup, bool arrowUpMeansIncrease, bool placeStimulusToTheLeft)
        {
            MeasurementSettingsChange ret;
            switch (rlup)
            {
                // With arrowUpMeansIncrease true, Left raises the channel 1 level and Right lowers
                // it; false swaps the two.
                case (LowLevelUtility.RightLeftUpDown.Left):
                    ret = (arrowUpMeansIncrease ? MeasurementSettingsChange.Channel1LevelUp : MeasurementSettingsChange.Channel1LevelDown);
                    break;
                case (LowLevelUtility.RightLeftUpDown.Right):
                    ret = (arrowUpMeansIncrease ? MeasurementSettingsChange.Channel1LevelDown : MeasurementSettingsChange.Channel1LevelUp);
                    break;
                // Up raises the frequency when arrowUpMeansIncrease is true. The frequency results
                // are not changed by the Flip call below.
                case (LowLevelUtility.RightLeftUpDown.Up):
                    ret = (arrowUpMeansIncrease ? MeasurementSettingsChange.FrequencyUp : MeasurementSettingsChange.FrequencyDown);
                    break;
                case (LowLevelUtility.RightLeftUpDown.Down):
                    ret = (arrowUpMeansIncrease ? MeasurementSettingsChange.FrequencyDown : MeasurementSettingsChange.FrequencyUp);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown RightLeftUpDown: " + rlup);
            }
            
            // Flip moves channel 1 changes to channel 2. Right with arrowUpMeansIncrease true and
            // placeStimulusToTheLeft false gives Channel1LevelDown, then Channel2LevelDown.
            if (!placeStimulusToTheLeft)
            {
                return Flip(ret); 
            }
            return ret; 	
        }

        /// <summary>
        /// Swaps channel 1 and channel 2, and stimulus and masking, for level up, level down, on
        /// and off. Flipping any of those sixteen members twice gives back the original.
        /// </summary>
        public static MeasurementSettingsChange Flip(MeasurementSettingsChange msChange)
        {
            switch (msChange)
            {
                case MeasurementSettingsChange.Channel1LevelUp:
                    return MeasurementSettingsChange.Channel2LevelUp;
                
                case MeasurementSettingsChange.Channel1LevelDown:
                    return MeasurementSettingsChange.Channel2LevelDown;
                
                case MeasurementSettingsChange.Channel1On:
                    return MeasurementSettingsChange.Channel2On;
                
                case MeasurementSettingsChange.Channel1Off:
                    return MeasurementSettingsChange.Channel2Off;

                case MeasurementSettingsChange.Channel2LevelUp:
                    return MeasurementSettingsChange.Channel1LevelUp;
                
                case MeasurementSettingsChange.Channel2LevelDown:
                    return MeasurementSettingsChange.Channel1LevelDown;
                
                case MeasurementSettingsChange.Channel2On:
                    return MeasurementSettingsChange.Channel1On;
                
                case MeasurementSettingsChange.Channel2Off:
                    return MeasurementSettingsChange.Channel1Off;



                case MeasurementSettingsChange.StimulusLevelUp:
                    return MeasurementSettingsChange.MaskingLevelUp;

                case MeasurementSettingsChange.StimulusLevelDown:
                    return MeasurementSettingsChange.MaskingLevelDown;

                case MeasurementSettingsChange.StimulusOn:
                    return MeasurementSettingsChange.MaskingOn;
                
                case MeasurementSettingsChange.StimulusOff:
                    return MeasurementSettingsChange.MaskingOff;

                case MeasurementSettingsChange.StimulusReverseOff:
                    return MeasurementSettingsChange.StimulusReverseOn;


                case MeasurementSettingsChange.MaskingLevelUp:
                    return MeasurementSettingsChange.StimulusLevelUp;

                case MeasurementSettingsChange.MaskingLevelDown:
                    return MeasurementSettingsChange.StimulusLevelDown;

                case MeasurementSettingsChange.MaskingOn:
                    return MeasurementSettingsChange.StimulusOn;

                case MeasurementSettingsChange.MaskingOff:
                    return MeasurementSettingsChange.StimulusOff;

                case MeasurementSettingsChange.MaskingReverseOff:
                    return MeasurementSettingsChange.StimulusReverseOff;

                // Members without a case, such as the frequency and ModSize changes, come back
                // unchanged.
                default:
                    return msChange;
            }


        }

        /// <summary>
        /// Ch1 gives Channel1On and Ch2 gives Channel2On; any other channel throws.
        /// </summary>
        public static MeasurementSettingsChange Channel2MeasurementSettingsChange_On(Channel channel)
        {
            switch (channel)
            {
                case Channel.Ch1:
                    return MeasurementSettingsChange.Channel1On;
                case Channel.Ch2:
                    return MeasurementSettingsChange.Channel2On;
                default:
                    throw new ArgumentOutOfRangeException("Unknown channel: " + channel);
            }
        }

        /// <summary>
        /// The Off counterpart of Channel2MeasurementSettingsChange_On, with the same exception for
        /// unknown channels.
        /// </summary>
        public static MeasurementSettingsChange Channel2MeasurementSettingsChange_Off(Channel channel)
        {
            switch (channel)
            {
                case Channel.Ch1:
                    return MeasurementSettingsChange.Channel1Off;
                case Channel.Ch2:
                    return MeasurementSettingsChange.Channel2Off;
                default:
                    throw new ArgumentOutOfRangeException("Unknown channel: " + channel);
            }
        }

        /// <summary>
        /// Only the four Channel2 members are true. Stimulus and masking changes are false even
        /// though Flip pairs them, and any member not listed throws, so a new
        /// MeasurementSettingsChange member has to be added here.
        /// </summary>
        public static bool IsChannel2Change(MeasurementSettingsChange measChange)
        {
            switch (measChange)
            {
                case MeasurementSettingsChange.Channel2LevelUp:
                case MeasurementSettingsChange.Channel2LevelDown:
                case MeasurementSettingsChange.Channel2On:
                case MeasurementSettingsChange.Channel2Off:
                    return true;
                case MeasurementSettingsChange.StimulusLevelUp:
                case MeasurementSettingsChange.StimulusLevelDown:
                case MeasurementSettingsChange.StimulusOn:
                case MeasurementSettingsChange.StimulusOff:
                case MeasurementSettingsChange.StimulusReverseOn:
                case MeasurementSettingsChange.StimulusReverseOff:
                case MeasurementSettingsChange.MaskingLevelUp:
                case MeasurementSettingsChange.MaskingLevelDown:
                case MeasurementSettingsChange.MaskingOn:
                case MeasurementSettingsChange.MaskingOff:
                case MeasurementSettingsChange.MaskingReverseOff:
                case MeasurementSettingsChange.Channel1LevelUp:
                case MeasurementSettingsChange.Channel1LevelDown:
                case MeasurementSettingsChange.Channel1On:
                case MeasurementSettingsChange.Channel1Off:
                case MeasurementSettingsChange.ModSizeUp:
                case MeasurementSettingsChange.ModSizeDown:
                case MeasurementSettingsChange.FrequencyUp:
                case MeasurementSettingsChange.FrequencyDown:
                case MeasurementSettingsChange.FrequencyUpRepeated:
                case MeasurementSettingsChange.FrequencyDownRepeated:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("Unknown MeasurementSettingsChange: " + measChange);
            }
        }

        /// <summary>
        /// Walks one step along Standard or LowStandard, then Oct6th, Oct12th, Oct24th, Oct48th and
        /// Hertz. Two calls starting from Standard give Oct12th. LowStandard joins the chain at the
        /// same step as Standard.
        /// </summary>
        public static FrequencyResolution GetFinerResolution(FrequencyResolution freqRes)
        {
            switch (freqRes)
            {
                case FrequencyResolution.Standard:
                case FrequencyResolution.LowStandard:
                    return FrequencyResolution.Oct6th;

                case FrequencyResolution.Oct6th:
                    return FrequencyResolution.Oct12th;

                case FrequencyResolution.Oct12th:
                    return FrequencyResolution.Oct24th;

                case FrequencyResolution.Oct24th:
                    return FrequencyResolution.Oct48th;
                case FrequencyResolution.Oct48th:
                    return FrequencyResolution.Hertz;
                // Hertz is the end of the chain, so callers must stop refining before they reach
                // it or catch the exception.
                case FrequencyResolution.Hertz:
                    throw new ArgumentOutOfRangeException("I cannot make the resolution finer than 1 Hz!");

                default:
                    throw new ArgumentOutOfRangeException("Unknown FrequencyResolution: " + freqRes);
            }
        }

        /// <summary>
        /// Null gives Standard, LowStandard is kept, and every other value, including a refined one
        /// such as Oct24th, goes back to Standard.
        /// </summary>
        public static FrequencyResolution GetStandardResolution(FrequencyResolution? freqRes)
        {
            if (freqRes == null)
            {
                return FrequencyResolution.Standard;
            }

            switch (freqRes.Value)
            {
                case FrequencyResolution.LowStandard:
                    return FrequencyResolution.LowStandard;
                    
                default:
                    return FrequencyResolution.Standard;
            }
        }

        /// <summary>
        /// Chains GetAided and THIConditionFromAidedCondition: Aided gives Aided1 and then
        /// THICondition.Aided, while Unaided stays Unaided. THICondition.Aided2 is never produced
        /// here.
        /// </summary>
        public static BriteMex.Data.Audiogram.AudCommon.THICondition GetThiAided(AidedConditionSimple simple)
        {
            return THIConditionFromAidedCondition(GetAided(simple)); 
        }

        /// <summary>
        /// Aided maps to Aided1, so the simple form never reaches Aided2; an unknown value throws.
        /// </summary>
        public static AidedCondition GetAided(this AidedConditionSimple simple)
        {
            switch (simple)
            {
                case (AidedConditionSimple.Unaided):
                    return AidedCondition.Unaided; 
                case (AidedConditionSimple.Aided):
                    return AidedCondition.Aided1;
                default:
                    throw new System.ArgumentOutOfRangeException("Unknown AidedConditionSimple: " + simple);
            }
        }

        
        /// <summary>
        /// Chains AidedConditionFromTHICondition and the overload below. An unknown THI value
        /// becomes Unaided in the first step, so this path never throws for it.
        /// </summary>
        public static AidedConditionSimple GetAidedSimple(BriteMex.Data.Audiogram.AudCommon.THICondition aided)
        {
            return GetAidedSimple(AidedConditionFromTHICondition(aided));
        }

        /// <summary>
        /// Aided1 and Aided2 both collapse to Aided; an unknown value throws.
        /// </summary>
        public static AidedConditionSimple GetAidedSimple(this AidedCondition aided)
        {
            switch (aided)
            {
                case (AidedCondition.Unaided):
                    return AidedConditionSimple.Unaided;
                case (AidedCondition.Aided1):
                case (AidedCondition.Aided2):
                    return AidedConditionSimple.Aided;
                default:
                    throw new System.ArgumentOutOfRangeException("Unknown AidedCondition: " + aided);
            }
        }

        /// <summary>
        /// Not an extension method, so aided.ToString() still calls Enum.ToString; the Enumx text
        /// is only reached through EnumUtil.ToString(aided).
        /// </summary>
        public static string ToString(AidedCondition aided)
        {
            switch (aided)
            {
                case (AidedCondition.Unaided):
                    return Enumx.Unaided;
                case (AidedCondition.Aided1):
                    return Enumx.Aided1;
                case (AidedCondition.Aided2):
                    return Enumx.Aided2;
                default:
                    throw new System.ArgumentException("ToString says unknown AidedCondition: " + aided);
            }
        }

        /// <summary>
        /// Same as the AidedCondition version but with the single Aided text; an unknown value
        /// throws ArgumentOutOfRangeException rather than ArgumentException.
        /// </summary>
        public static string ToString(AidedConditionSimple simple)
        {
            switch (simple)
            {
                case (AidedConditionSimple.Unaided):
                    return Enumx.Unaided;
                case (AidedConditionSimple.Aided):
                    return Enumx.Aided;                    
                default:
                    throw new System.ArgumentOutOfRangeException("Unknown AidedConditionSimple: " + simple);
            }
        }

        /// <summary>
        /// None and any unlisted type give an empty string, never null, so the result can be shown
        /// directly.
        /// </summary>
        public static string ToneAudiogramTypeToString(BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType audiogramType)
        {
            switch (audiogramType)
            {

                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.None:
                    return string.Empty; 
                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.Standard:
                    return AudStringResources.Standard;
                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.Screening:
                    return AudStringResources.Screening;
                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.PlayAudiometry:
                    return AudStringResources.PlayAudiometry;
                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.Vra:
                    return AudStringResources.Vra;

                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.ABR_EHL:
                    return AudStringResources.AbrEhl;
                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.ASSR_EHL:
                    return AudStringResources.AssrEhl;

                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.Bekesy:
                    return AudStringResources.Bekesy;                
                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.Auto_HW:
                    return AudStringResources.AutoHw;
                case BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType.Auto_Screening:
                    return AudStringResources.AutoScreening;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Eleven shared pairs of an AUX parameter and its localized label, created once when the
        /// class is first initialized; the resource properties are read at that moment. AddStringTo
        /// hands out these same instances.
        /// </summary>
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxMonoSyllabic = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_MONOSYLLABIC, AudStringResources.AuxMonoSyllabic);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxMultiSyllabic = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_MULTISYLLABIC, AudStringResources.AuxMultiSyllabic);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxDichotic = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_DICHOTIC, AudStringResources.AuxDichotic);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxFreiburger = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_FREIBUERGER, AudStringResources.AuxFreiburger);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxReim = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_REIM, AudStringResources.AuxReim);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxNumerals = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_NUMERALS, AudStringResources.AuxNumerals);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxSpondaic = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_SPONDAIC, AudStringResources.AuxSpondaic);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxConversationalSpeech = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_CONVERSATIONALSPEECH, AudStringResources.AuxConversationalSpeech);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxPhoneticallyBalanced = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_PHONETICALLYBALANCED, AudStringResources.AuxPhoneticallyBalanced);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxSentenceMaterial = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_SENTENCEMATERIAL, AudStringResources.AuxSentenceMaterial);
        public static readonly StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AuxBodyParts = new StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm>(BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_BODYPARTS, AudStringResources.AuxBodyParts);

        /// <summary>
        /// Returns the shared instance for the parameter, or null for a parameter without a pair.
        /// </summary>
        public static StructAndString<BriteMex.Data.Audiogram.AudCommon.TAUXParm> AddStringTo(BriteMex.Data.Audiogram.AudCommon.TAUXParm auxParm)
        {
            switch (auxParm)
            {
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_MONOSYLLABIC:
                    return EnumUtil.AuxMonoSyllabic;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_MULTISYLLABIC:
                    return EnumUtil.AuxMultiSyllabic;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_DICHOTIC:
                    return EnumUtil.AuxDichotic;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_FREIBUERGER:
                    return EnumUtil.AuxFreiburger;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_REIM:
                    return EnumUtil.AuxReim;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_NUMERALS:
                    return EnumUtil.AuxNumerals;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_SPONDAIC:
                    return EnumUtil.AuxSpondaic;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_CONVERSATIONALSPEECH:
                    return EnumUtil.AuxConversationalSpeech;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_PHONETICALLYBALANCED:
                    return EnumUtil.AuxPhoneticallyBalanced;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_SENTENCEMATERIAL:
                    return EnumUtil.AuxSentenceMaterial;
                case BriteMex.Data.Audiogram.AudCommon.TAUXParm.AUX_BODYPARTS:
                    return EnumUtil.AuxBodyParts;

                default:
                    return null;
            }
        }


        /// <summary>
        /// Aided1 maps to THICondition.Aided and Aided2 to Aided2. An unknown value gives Unaided.
        /// </summary>
        public static BriteMex.Data.Audiogram.AudCommon.THICondition THIConditionFromAidedCondition(this AidedCondition condition)
        {
            switch (condition)
            {
                case AidedCondition.Unaided:
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.Unaided;
                case AidedCondition.Aided1:
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.Aided;
                case AidedCondition.Aided2:
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.Aided2;
                default:
                    return BriteMex.Data.Audiogram.AudCommon.THICondition.Unaided;
            }
        }
        
        
        /// <summary>
        /// The inverse of THIConditionFromAidedCondition, with the same Unaided fallback, so the
        /// three known values survive a round trip.
        /// </summary>
        public static AidedCondition AidedConditionFromTHICondition(this BriteMex.Data.Audiogram.AudCommon.THICondition condition)
        {
            switch (condition)
            {
                case BriteMex.Data.Audiogram.AudCommon.THICondition.Unaided:
                    return AidedCondition.Unaided;
                case BriteMex.Data.Audiogram.AudCommon.THICondition.Aided:
                    return AidedCondition.Aided1;
                case BriteMex.Data.Audiogram.AudCommon.THICondition.Aided2:
                    return AidedCondition.Aided2;
                default:
                    return AidedCondition.Unaided;
            }
        }

        #region TSignalOutput
        /// <summary>
        /// Labels an output as air conduction or soundfield. The noise outputs count as AC and
        /// SumOutputSources counts as SF; bone outputs are rejected.
        /// </summary>
        public static string SignalOutputToString_NoBone(BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                //AC
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhoneLeftToPhoneRight:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftInsert:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightInsert:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhLeftToInsertLeft:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LeftHigherFrequencyPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.RightHigherFrequencyPhone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.PhoneHLeftToHPhoneRight:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.NBN_Masking:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.LowNoiseNoise:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.HighNoiseNoise:
                    return AudStringResources.AC;

                // SF
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Soundfield:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldRight2:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SoundfieldLeftToSoundfieldRight2:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.SumOutputSources:
                    return AudStringResources.SF;

                // Can't convert
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.NoSignalOutput:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Empty:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.ABR_Ears_interchange:                        
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.Bone:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.BoneLeftToBoneRight:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.BoneSumOnTogether:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.User1:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.User2:
                case BriteMex.Data.Audiogram.AudCommon.TSignalOutput.User3:
                        // Known outputs that cannot be labelled throw ArgumentException. Unknown
                        // outputs throw ArgumentOutOfRangeException below, which derives from
                        // ArgumentException, so one catch handles both.
                        throw new ArgumentException("Bad TSignaloutput at this point: " + signalOutput);
                
                default:
                    throw new ArgumentOutOfRangeException("Unknown TSignalOutput: " + signalOutput); 
            }
        }

        #endregion TSignalOutput

        /// <summary>
        /// Accepts only the stimulus signals Tone, Warble, NBN_Stimulus and ISTS; masking noises,
        /// sources and Mic throw. signal.GetSignalType() binds to this overload, and
        /// signal.GetSignalType(source) to the two-argument one.
        /// </summary>
        public static BriteMex.Data.Audiogram.AudCommon.TSignalType GetSignalType(this Signal signal)
        {
            switch (signal)
            {
                case Signal.Tone:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.Tone;
                case Signal.Warble:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.Warble;
                case Signal.NBN_Stimulus:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.NBN_Stimulus;
                case Signal.ISTS:
                    return BriteMex.Data.Audiogram.AudCommon.TSignalType.ISTS;
                default:
                    throw new ArgumentOutOfRangeException("I cannot handle this signal: " + signal);
            }
        }

        /// <summary>
        /// False becomes No_Undefined, so converting back with ControlPanelSupport2Bool gives false
        /// again but no reason.
        /// </summary>
        public static ControlPanelSupport Bool2ControlPanelSupport(bool b)
        {
            if (b)
            {
                return ControlPanelSupport.Yes;
            }
            return ControlPanelSupport.No_Undefined;
        }

        /// <summary>
        /// Only Yes is true; every No_ reason gives false.
        /// </summary>
        public static bool ControlPanelSupport2Bool(this ControlPanelSupport support)
        {
            if (support == ControlPanelSupport.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike ControlPanelSupport2Bool, No_TestRunning also counts as true.
        /// </summary>
        public static bool ControlPanelSupport2Bool_TestRunning(ControlPanelSupport support)
        {
            if (support == ControlPanelSupport.Yes ||
                support == ControlPanelSupport.No_TestRunning)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Yes, No_Undefined, No_ManualEntryNotSupported and unlisted values all give an empty
        /// string, so an empty result does not by itself mean support is missing.
        /// </summary>
        public static string ControlPanelSupport2String(ControlPanelSupport support)
        {
            switch (support)
            {
                case ControlPanelSupport.No_DisconnectedAudiometer:
                    return AudStringResources.Disconnected;
                case ControlPanelSupport.No_UncontrollableAudiometer:
                    return AudStringResources.Uncontrollable;
                case ControlPanelSupport.No_HFphoneLeftMissing:
                    return AudStringResources.HFphoneLeftMissing;
                case ControlPanelSupport.No_HFphoneRightMissing:
                    return AudStringResources.HFphoneRightMissing;
                case ControlPanelSupport.No_TestRunning:
                    return AudStringResources.TestIsRunning;
                case ControlPanelSupport.No_NotSupportedAudiometer:
                    return AudStringResources.AudiometerNotSupported;
                case ControlPanelSupport.No_Undefined:
                case ControlPanelSupport.No_ManualEntryNotSupported:
                default:
                    return "";
            }
        }

        /// <summary>
        /// For tone audiometer.
        /// </summary>
        public static CPCommandID Channel2StoreCommand(Channel channel)
        {
            // Ch1 stores with StoreToneData and Ch2 with StoreToneData2; any other channel throws.
            switch (channel)
            {
                case Channel.Ch1:
                    return CPCommandID.StoreToneData;
                case Channel.Ch2:
                    return CPCommandID.StoreToneData2;
                default:
                    throw new ArgumentOutOfRangeException("Unknown channel: " + channel);
            }
        }

        /// <summary>
        /// For tone audiometer.
        /// </summary>
        public static CPCommandID Channel2DeleteCommand(Channel channel)
        {
            // Same channel split as Channel2StoreCommand, but for the delete commands.
            switch (channel)
            {
                case Channel.Ch1:
                    return CPCommandID.DeleteData;
                case Channel.Ch2:
                    return CPCommandID.DeleteData2;
                default:
                    throw new ArgumentOutOfRangeException("Unknown channel: " + channel);
            }
        }

        /// <summary>
        /// The range is checked first, so 3 or -1 throw ArgumentException. Otherwise 0, 1 and 2
        /// give FollowGraphsAndTables, FixToLeft and FixToRight, the exact inverse of
        /// StimulusPosition2Int.
        /// </summary>
        public static StimulusPosition Int2StimulusPosition(int i)
        {
            if (i < 0 || i > 2)
            {
                throw new ArgumentException("I cannot handle this int: " + i);
            }
            if (i == 0)
            {
                return StimulusPosition.FollowGraphsAndTables;
            }
            if (i == 1)
            {
                return StimulusPosition.FixToLeft;
            }
            return StimulusPosition.FixToRight;
        }

        /// <summary>
        /// Gives the stored integer for a position;
        /// Int2StimulusPosition(StimulusPosition2Int(StimulusPosition.FixToLeft)) passes through 1
        /// and gives FixToLeft again.
        /// </summary>
        public static int StimulusPosition2Int(StimulusPosition position)
        {
            switch (position)
            {
                case StimulusPosition.FollowGraphsAndTables:
                    return 0;
                case StimulusPosition.FixToLeft:
                    return 1;
                case StimulusPosition.FixToRight:
                    return 2;
                default:
                    throw new ArgumentOutOfRangeException("Unknown StimulusPosition: " + position);
            }
        }

        /// <summary>
        /// False gives LeftRight and true gives RightLeft.
        /// </summary>
        public static BinauralMode Bool2BinauralMode(bool b)
        {
            if (!b)
            {
                return BinauralMode.LeftRight;
            }
            return BinauralMode.RightLeft;
        }

        /// <summary>
        /// Returns one of the caller's strings unchanged, so a null argument comes back as null. An
        /// unknown value throws with the parameter name and value.
        /// </summary>
        public static string GetString(LeftRightBoth lrb, string leftString, string rightString, string bothString)
        {
            switch (lrb)
            {
                case LeftRightBoth.Left:
                    return leftString;
                case LeftRightBoth.Right:
                    return rightString;
                case LeftRightBoth.Both:
                    return bothString;
                default:
                    throw new ArgumentOutOfRangeException("lrb", lrb, null);
            }
        }

        #region STLC EXT
        /// <summary>
        /// Picks the caller's string for THR, UCL, MCL or Unspecified; any other measurement type
        /// throws.
        /// </summary>
        public static string GetString(ToneMeasurementType type, 
            string thrString, string uclString, string mclString, string unspecifiedString)
        {
            switch (type)
            {
                case ToneMeasurementType.THR:
                    return thrString;
                case ToneMeasurementType.UCL:
                    return uclString;
                case ToneMeasurementType.MCL:
                    return mclString;
                case ToneMeasurementType.Unspecified:
                    return unspecifiedString;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }
        #endregion

        /// <summary>
        /// The same selection pattern for transducer groups; BC has its own string here, unlike the
        /// TransducerGroupNoBC conversions above.
        /// </summary>
        public static string GetString(TransducerGroup transducerGroup, string acString, string bcString, string sfString)
        {
            switch (transducerGroup)
            {
                case TransducerGroup.AC:
                    return acString;
                case TransducerGroup.BC:
                    return bcString;
                case TransducerGroup.SF:
                    return sfString;
                default:
                    throw new ArgumentOutOfRangeException("transducerGroup", transducerGroup, null);
            }
        }

        /// <summary>
        /// The same selection pattern for the three aided conditions; an unknown condition throws
        /// rather than falling back to the unaided string.
        /// </summary>
        public static string GetString(AidedCondition aided, string unaidedString, string aided1String, string aided2String)
        {
            switch (aided)
            {
                case AidedCondition.Unaided:
                    return unaidedString;
                case AidedCondition.Aided1:
                    return aided1String;
                case AidedCondition.Aided2:
                    return aided2String;
                default:
                    throw new ArgumentOutOfRangeException("aided", aided, null);
            }
        }
    }
}
