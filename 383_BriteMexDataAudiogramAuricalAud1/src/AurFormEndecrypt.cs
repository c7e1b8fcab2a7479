/*
 * Declares shared shapes for the audiogram data: a read-only indexed collection contract, a flags
 * enum of ear states whose masked and not-masked names reuse the single-ear values, and a struct
 * of fixed size constants.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8{    
    public interface IItems<T>{
        T this[int index]{
            get; 
        }
        int count{
            get;
        }
    }

    [System.Flags]
    public enum LocalEarStates{ 
        Undefined = 0,
        None = 1,
        Left = 2,
        Right = 4,
        Both = 8,
        // the second output of a one-ear speech result: the masker on the other ear, or none
        MaskedLeft = Right,
        NotMaskedLeft = Left,
        /// <summary>
        /// MaskedRight and NotMaskedLeft both equal Left, so ToString cannot tell them apart and a
        /// switch cannot list both as cases.
        /// </summary>
        MaskedRight = Left,
        NotMaskedRight = Right,
    }

    public struct Size{
        /// <summary>
        /// These are const, so callers in other assemblies embed the values at compile time and
        /// must be rebuilt if one changes.
        /// </summary>
        public const int measCond           =   68;
        public const int audioSessionPublic = 19472;
        public const int toneTHRAudiogram   =   308;   
        public const int toneMCLAudiogram   =   308;   
        public const int toneUCLAudiogram   =   308;   
        public const int ablbAudiogram      =   1988;   
        public const int stengerAudiogram   =   308;   
        public const int siSiAudiogram      =   404;   
        public const int dliAudiogram       =   356;
        public const int dlfAudiogram       =   356;   
        public const int decayAudiogram     =   668;   
        public const int speechDLAudiogram  =   260;  
        public const int speechSRTAudiogram =   260;
        public const int speechMCLAudiogram =   76;
        public const int speechUCLAudiogram =   76;
        public const int Int16Length        =   2;

        public const int toneNoMaskTHRAudiogram =   3696;
        public const int audioSession           =   23168;
    }
}
