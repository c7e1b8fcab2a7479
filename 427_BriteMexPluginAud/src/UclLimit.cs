using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>UCL is defined by ...</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum UclLimit
    {
        /// <summary> -30 db</summary>
        Minus30dB,

        /// <summary> -20 </summary>
        Minus20dB,

        /// <summary> -10 </summary>
        Minus10dB,

        /// <summary> -5 </summary>
        Minus5dB,

        /// <summary> 0 </summary>
        ZeroDB,

        /// <summary> +5 </summary>
        Plus5dB,

        /// <summary> +10 </summary>
        Plus10dB,

        /// <summary> +20 </summary>
        Plus20dB,

        /// <summary> +30 </summary>
        Plus30dB,
        // names the configuration defaults use
        NormalHearing = ZeroDB,
        // names 433's loudness-scaling stimulus control uses
        LagMinus30 = Minus30dB, LagMinus20 = Minus20dB, LagMinus10 = Minus10dB, LagMinus5 = Minus5dB, ZERO = ZeroDB,
        Plus5 = Plus5dB, Plus10 = Plus10dB, Plus20 = Plus20dB, Plus30 = Plus30dB
    }
}
