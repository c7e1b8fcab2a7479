namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>These correcponds to the transducers that are common in the PC and Rem Dongle transducer lists.</summary>
    public enum CommonTransducer
    {
        /// <summary>TDH-50 or TDH-49</summary>
        Tdh,
        
        /// <summary>Insert HA1</summary>
        InsertHa1,
        
        /// <summary>Insert HA2</summary>
        InsertHa2,
        
        /// <summary>Sound Field - No speakers</summary>
        Ls0,

        /// <summary>Sound Field - 45 degree loudspeaker setup</summary>
        Ls45,

        /// <summary>Sound Field - 90 degree loudspeaker setup</summary>
        Ls90,
        // the PMM external reporting data's (351) names of its fitting-rule settings (no counterpart)
        Generic = 53248,
        ER3C = 53249,
        DD45 = 53250,
        C3 = 53251,
        ER3A = 53252,
        ER4 = 53253,
    }

}
