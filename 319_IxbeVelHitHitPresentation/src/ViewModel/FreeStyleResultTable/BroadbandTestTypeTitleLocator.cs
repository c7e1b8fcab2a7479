/*
 * Maps audio stimulus file names to string-resource keys, so broadband measurements can be
 * labelled with a localized title instead of a raw file name. The only lookup shown is in
 * FreeStyleResultTableViewModel.SetDescriptionForBroadbandType. That method uses the table only
 * when the measurement setup has no StimulusTitle. A file name found here is turned into a key,
 * and the key is resolved through StringResourceProvider. A name not found here is shown as it
 * stands.
 */
using System.Collections.Generic;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleResultTable
{
    /// <summary>
    /// Holds no instance state. The class only carries the shared static lookup table below, and
    /// callers reach the table through the class name without creating an instance.
    /// </summary>
    public class BroadbandTestTypeTitleLocator
    {
        /// <summary>
        /// Keys must match the stimulus file name exactly, extension and spaces included, because
        /// the default string comparer is ordinal and case-sensitive. So "Babble.wav" resolves to
        /// "Broadband_Babble", but "babble.wav" is not found and is shown raw, as in "babble.wav:
        /// 65 dB". Dictionary lookups throw ArgumentNullException on a null key, so a caller must
        /// pass a non-null file name. A repeated key in this initializer would make Add throw while
        /// the type is being initialized. The field is public, static and not readonly, so any
        /// reassignment or edit changes every later lookup in the process.
        /// </summary>
        public static Dictionary<string, string> BroadbandTestTypeTitleLookup = new Dictionary<string, string>
                                                                                  {
                                                                                    {"01_birds.mp3", "Broadband_Birds" },
                                                                                    {"02_grashopper1.mp3", "Broadband_Grasshopper1" },
                                                                                    {"02_grasshopper2.mp3", "Broadband_Grasshopper2" },
                                                                                    {"03_flute.mp3", "Broadband_Flute" },
                                                                                    {"04_car.mp3", "Broadband_Car" },
                                                                                    {"05_horn_1.mp3", "Broadband_Horn1" },
                                                                                    {"05_horn_2.mp3", "Broadband_Horn2" },
                                                                                    {"05_horn_3.mp3", "Broadband_Horn3" },
                                                                                    {"05_horn_4.mp3", "Broadband_Horn4" },
                                                                                    {"06_keys.mp3", "Broadband_Keys" },
                                                                                    {"07_newspaper.mp3", "Broadband_Newspaper" },
                                                                                    {"08_water.mp3", "Broadband_Water" },
                                                                                    {"09_drill.mp3", "Broadband_Drill" },
                                                                                    {"10_airplane.mp3", "Broadband_Airplane" },
                                                                                    {"11_thunder.mp3", "Broadband_Thunder" },
                                                                                    {"12_baby.mp3", "Broadband_Baby" },
                                                                                    {"13_children.mp3", "Broadband_Children" },
                                                                                    {"14_washing up.mp3", "Broadband_Washingup" },
                                                                                    {"15_vacuum cleaner.mp3", "Broadband_Vacuumcleaner" },
                                                                                    {"16_doorbell_1.mp3", "Broadband_Doorbell1" },
                                                                                    {"16_doorbell_2.mp3", "Broadband_Doorbell2" },
                                                                                    {"17_handmixer.mp3", "Broadband_Handmixer" },
                                                                                    {"18_sewingmaschine.mp3", "Broadband_Sewingmachine" },
                                                                                    {"music_choir.mp3", "Broadband_Music_Choir" },
                                                                                    {"music_classic.mp3", "Broadband_Music_Classic" },
                                                                                    {"music_jazz.mp3", "Broadband_Music_Jazz" },
                                                                                    {"music_pop.mp3", "Broadband_Music_Pop" },
                                                                                    {"cafe.mp3", "Broadband_Scene_Cafe" },
                                                                                    {"livingroom.mp3", "Broadband_Scene_Livingroom" },
                                                                                    {"supermarked.mp3", "Broadband_Scene_Supermarket" },
                                                                                    {"party.mp3", "Broadband_Scene_Party" },
                                                                                    {"station.mp3", "Broadband_Scene_Station" },
                                                                                    {"cafe - voices only.mp3", "Broadband_Voicesonly_Cafe" },
                                                                                    {"livingroom - voices only.mp3", "Broadband_Voicesonly_Livingroom" },
                                                                                    {"supermarked - voices only.mp3", "Broadband_Voicesonly_Supermarket" },
                                                                                    {"party - voices only.mp3", "Broadband_Voicesonly_Party" },
                                                                                    {"station - voices only.mp3", "Broadband_Voicesonly_Station" },
                                                                                    {"1000 Hz.wav", "Broadband_1000Hz" },
                                                                                    {"1500 Hz.wav", "Broadband_1500Hz" },
                                                                                    {"2000 Hz.wav", "Broadband_2000Hz" },
                                                                                    {"2500 Hz.wav", "Broadband_2500Hz" },
                                                                                    {"3000 Hz.wav", "Broadband_3000Hz" },
                                                                                    {"4000 Hz.wav", "Broadband_4000Hz" },
                                                                                    {"5000 Hz.wav", "Broadband_5000Hz" },
                                                                                    {"6000 Hz.wav", "Broadband_6000Hz" },
                                                                                    {"7000 Hz.wav", "Broadband_7000Hz" },
                                                                                    {"8000 Hz.wav", "Broadband_8000Hz" },
                                                                                    {"Pink Noise.wav", "Broadband_Noise_Pink" },
                                                                                    {"Speech Noise ANSI.wav", "Broadband_Noise_SpeechANSI" },
                                                                                    {"White Noise.wav", "Broadband_Noise_White" },
                                                                                    {"ICRA-2PB-1F1M-N.mp3", "Broadband_ICRA_2PB_1F1M_N" },
                                                                                    {"ICRA-3BSMN-F-N.mp3", "Broadband_ICRA_3BSMN_F_N" },
                                                                                    {"ICRA-3BSMN-M-N.mp3", "Broadband_ICRA_3BSMN_M_N" },
                                                                                    {"ICRA-6PB-L.mp3", "Broadband_ICRA_6PB_L" },
                                                                                    {"ICRA-6PB-N.mp3", "Broadband_ICRA_6PB_N" },
                                                                                    {"ICRA-6PB-R.mp3", "Broadband_ICRA_6PB_R" },
                                                                                    {"ICRA-URGN-M-L.mp3", "Broadband_ICRA_URGN_M_L" },
                                                                                    {"ICRA-URGN-M-N.mp3", "Broadband_ICRA_URGN_M_N" },
                                                                                    {"ICRA-URGN-M-R.mp3", "Broadband_ICRA_URGN_M_R" },
                                                                                    {"Babble.wav", "Broadband_Babble" },
                                                                                    {"ILTASS.wav", "Broadband_Mod" },
                                                                                    {"ISTS_16bit_60sec.wav", "Broadband_ISTSSignal" },
                                                                                    {"Ling6-ah.wav", "Broadband_Ling6ah" },
                                                                                    {"Ling6-ee.wav", "Broadband_Ling6ee" },
                                                                                    {"Ling6-m.wav", "Broadband_Ling6m" },
                                                                                    {"Ling6-oo.wav", "Broadband_Ling6oo" },
                                                                                    {"Ling6-s.wav", "Broadband_Ling6s" },
                                                                                    {"Ling6-sh.wav", "Broadband_Ling6sh" },
                                                                                    {"ThirdOctSweep.wav", "Broadband_MPOSignal" },
                                                                                    {"Rainbow passage.mp3", "Broadband_Rainbowpassage" },
                                                                                    {"ToneSweep.wav", "Broadband_Tonesweep" },
                                                                                  };
    }
}
