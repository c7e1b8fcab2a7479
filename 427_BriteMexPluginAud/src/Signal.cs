namespace BriteMex.Plugin.Aud
{
    /// <summary>Provides a list of available audiologic signals</summary>
    public enum Signal
    {
        /// <summary>Tone stimulus.</summary>
        Tone,

        /// <summary>Warble stimulus.</summary>
        Warble,

        /// <summary>Narrow band noise ipsilateral (stimulus channel).</summary>
        NBN_Stimulus,

        /// <summary>Narrow band noise contralateral (masking channel).</summary>
        NBN_Masking,

        /// <summary>White noise.</summary>
        WhiteNoise,

        /// <summary>Mic.</summary>
        Mic,

        /// <summary>Channel iSource A.</summary>
        SourceA,

        /// <summary>Channel iSource B.</summary>
        SourceB,

        /// <summary>Channel Source Speech Noise.</summary>
        SpeechNoise,

        /// <summary>TEN signal.</summary>
        TEN,

        /// <summary>ISTS signal.</summary>
        ISTS,
        // names the configuration uses
        Continous, Pulsed, Warble1KHz, Warble2KHz,
        Warble3KHz, SimpleSpeech, SimpleLooping, ComplexLooping,
        ICRA, Music, USSISpeechSpectrum,
        // names the configuration defaults use
        Generator = Tone, Line2 = SourceB, Narrow = NBN_Stimulus, NarrowBandNoise = NBN_Stimulus,
        None = Tone, Off = Tone, OnPulsed = Pulsed,
        // names the configuration uses
        Line1 = SourceA, External1 = SourceA, Speech = SourceA, CdPlayer = SourceB,
        Narrowband = NBN_Masking, SpeechSpectrum = SpeechNoise, WarbleTone = Warble, BroadBandNoise = WhiteNoise,
        White = WhiteNoise, OnContinuous = Continous, OnInterrupted = Pulsed, Blue = 22,
        Brown = 23, Gray = 24, Green = 25, FaverStepByStep = 26,
        OfflineSignal = 27, WarbleFast = 28,
        // names of the version 424 uses
        File = 12288, FreshNoise = 12289, Left = 12290, Line = 12291, LineIn = 12292, Microphone = 12293, Noise = 12294, Right = 12295, Sweep = 12296, Unknown = 12297,
        // names 423 uses (other version)
        ActiveNoise = 12298, Babble = 12299, CalibrationFile = 12300, ContSinus = 12301, Contralateral = 12302, HwMlb = 12303, Ipsilateral = 12304, NBN_1000 = 12305, NBN_Variable = 12306, Notch_Pink = 12307, SpeechBabble = 12308, StarkeyVowels = 12309, Tone2 = 12310, WeberLeft = 12311, WeberRight = 12312,
        // the bone-conduction signals 433's audiometer panel reads as masking on channel 2; no counterpart
        BoneConduction = 22623, NoNoiseBoneConduction = 22624, SpeechBC = 22625, SpeechBCFW = 22626,
        // names 432 uses (other version): the word-list talk signals of channel 1/2, noise on/off, multi-talker babble; no counterpart
        Talk2SignalWordsChannel1 = 28672, Talk2SignalWordsChannel2 = 28673, NoiseOn = 28674, NoiseOff = 28675, MultiTalker = 28676,
        // other spellings of the signals 433's signal panels use (the speech-weighted noise is SpeechNoise)
        PureTone = Tone, tone = Tone, warble = Warble, mic = Mic, sourceA = SourceA, sourceB = SourceB, SrcA = SourceA, SrcB = SourceB,
        Ten = TEN, ten = TEN, wn = WhiteNoise, Wn = WhiteNoise, WidebandNoise = WhiteNoise, swn = SpeechNoise, Swn = SpeechNoise, fresh = FreshNoise,
        // names 430's speech panel tests channel 2 for (other version): an amplified source, analog or not, makes its button a masking control; no counterpart
        AmplifiedSource = 28677, AnalogAmplifiedSource = 28678,
        // FM tone is the warble, the NBN the masking NBN; the others have no counterpart
        StimulusA = SourceA, StimulusB = SourceB, FreqMod = Warble, Nbn = NBN_Masking, nbn = NBN_Masking,
        WarblingNBN = 22697, WarblingWN = 22698, FreshBabble = 22699, Ansi = 22700, ToneMono = 22701, ToneStereo = 22702, ToneInPhase = 22703,
        SpeechComposite = 22704, SpeechSpeech = 22705, Masking = 22706
    };
}
