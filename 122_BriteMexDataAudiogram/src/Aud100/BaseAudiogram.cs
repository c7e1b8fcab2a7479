/*
 * Defines audiogram records that each pair one measurement-condition object with one measurement
 * curve. There are eleven concrete variants, and they differ mainly in the point-list type held as
 * the curve. BaseAudiogram carries the shared shape for four variants whose bodies add nothing.
 * The others repeat the same layout with their own curve type. Every variant also exposes its
 * condition and curve through IAudiogramCommon, typed as IMeasCond and ListHelperBase, so code
 * that handles any audiogram can read both without knowing the concrete class. Validity depends on
 * the condition alone; the curve never takes part in IsValid.
 */
using System.ComponentModel;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud100
{
    /// <summary>
    /// Equivalent to TAudiogram1 of Version 2.5
    /// </summary>
    public abstract class BaseAudiogram : IBaseElement, IAudiogram, IAudiogramCommon
    {
        #region properties
        /// <summary>
        /// Measurement condition line
        /// </summary>
        [DefaultValue(typeof(TMeasCond), "")]
        public TMeasCond MeasCond 
        { 
            get 
            { 
                return _MeasCond; 
            } 
            set 
            {
                // The setter stores the given object as is, with no null check. Assigning null
                // here makes a later IsValid call throw a NullReferenceException when it
                // dereferences the field.
                _MeasCond = value; 
            }
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IAudiogramCommon reference. It
        /// returns the same TMeasCond instance as the public property, not a copy, so both views
        /// always refer to one object.
        /// </summary>
        IMeasCond IAudiogramCommon.MeasCond
        {
            get
            {
                return MeasCond;
            }
        }

        /// <summary>
        /// Measurement curve
        /// </summary>
        [DefaultValue(typeof(TTonePoint24), "")]
        public TTonePoint24 Curve 
        { 
            get 
            { 
                return _Curve; 
            } 
            set 
            {
                _Curve = value; 
            }
        }

        /// <summary>
        /// Returns the stored TTonePoint24 upcast to ListHelperBase, which only compiles because
        /// that curve type derives from it. Callers get the same list object the public Curve
        /// property holds.
        /// </summary>
        ListHelperBase IAudiogramCommon.Curve
        {
            get
            {
                return _Curve;
            }
        }
        #endregion properties

        #region method
        /// <summary>
        /// Public here, unlike the internal IsValid of most sibling classes. The result comes
        /// straight from TMeasCond.IsValid, which returns true as soon as any checked condition
        /// field differs from its not-set value. An audiogram with curve points but an untouched
        /// condition therefore reports false.
        /// </summary>
        public bool IsValid()
        {
            // A freshly constructed audiogram returns false, because every TMeasCond field starts
            // at its not-set value: the No* enum member, or -32767 for short fields. Modulation
            // sizes, SiSi parameters and dB weighting are not among the fields checked, so setting
            // only those still yields false.
            return _MeasCond.IsValid();
        }
        #endregion method

        #region fields
        /// <summary>
        /// The initializers give every instance a non-null condition and its own curve object. The
        /// DefaultValue attributes above only describe a default for serializers and designers;
        /// they assign nothing.
        /// </summary>
        private TMeasCond _MeasCond = new TMeasCond();
        private TTonePoint24 _Curve = new TTonePoint24();
        #endregion fields

    }
    #region subclass
    /// <summary>
    /// Equivalent to TToneTHRAudiogram of Version 2.5
    /// </summary>
    public class TToneTHRAudiogram : BaseAudiogram
    {}
    /// <summary>
    /// Equivalent to TToneMCLAudiogram of Version 2.5
    /// </summary>
    public class TToneMCLAudiogram : BaseAudiogram
    {}
    /// <summary>
    /// Equivalent to TToneUCLAudiogram of Version 2.5
    /// </summary>
    public class TToneUCLAudiogram : BaseAudiogram
    {}
    /// <summary>
    /// Equivalent to TABLBAudiogram of Version 2.5 
    /// </summary>
    public class TABLBAudiogram : IAudiogram, IAudiogramCommon
    {
        #region properties
        /// <summary>
        /// Measurement condition line
        /// </summary>
        public TMeasCond MeasCond 
        { 
            get 
            { 
                return _MeasCond; 
            } 
            set 
            {
                _MeasCond = value; 
            }
        }

        IMeasCond IAudiogramCommon.MeasCond
        {
            get
            {
                return MeasCond;
            }
        }

        /// <summary>
        /// Measurement curve
        /// </summary>
        public TTonePoint192 Curve 
        { 
            get 
            { 
                return _Curve; 
            } 
            set 
            {
                _Curve = value; 
            }
        }

        /// <summary>
        /// Same pattern with TTonePoint192 as the curve type. Shared code reading Curve through the
        /// interface sees only ListHelperBase and must not rely on the point count or point type.
        /// </summary>
        ListHelperBase IAudiogramCommon.Curve
        {
            get
            {
                return _Curve;
            }
        }
        #endregion properties

        #region method
        /// <summary>
        /// Internal, so only code in this assembly can call it. The logic matches
        /// BaseAudiogram.IsValid and likewise ignores the curve.
        /// </summary>
        internal bool IsValid()
        {
            return _MeasCond.IsValid();
        }
        #endregion method

        #region fields
        /// <summary>
        /// TABLBAudiogram keeps its own copies of these two fields instead of deriving from
        /// BaseAudiogram. A change to the shared shape has to be repeated here and in each other
        /// standalone class.
        /// </summary>
        private TMeasCond _MeasCond = new TMeasCond();
        private TTonePoint192 _Curve = new TTonePoint192();
        #endregion fields
    }
    /// <summary>
    /// Equivalent to TStengerAudiogram of Version 2.5
    /// </summary>
    public class TStengerAudiogram : BaseAudiogram
    {}
    /// <summary>
    /// Equivalent to TDLIAudiogram of Version 2.5
    /// </summary>
    public class TDLIAudiogram : IAudiogram, IAudiogramCommon
    {
        #region properties
        /// <summary>
        /// Measurement condition line
        /// </summary>
        public TMeasCond MeasCond 
        { 
            get 
            { 
                return _MeasCond; 
            } 
            set 
            {
                _MeasCond = value; 
            }
        }

        IMeasCond IAudiogramCommon.MeasCond
        {
            get
            {
                return MeasCond;
            }
        }

        /// <summary>
        /// Measurement curve
        /// </summary>
        public TDLIPoint24 Curve 
        { 
            get 
            { 
                return _Curve; 
            } 
            set 
            {
                _Curve = value; 
            }
        }

        /// <summary>
        /// Exposes the TDLIPoint24 curve as ListHelperBase, the same contract the other variants
        /// meet. Callers reading Curve through IAudiogramCommon must not assume tone points.
        /// </summary>
        ListHelperBase IAudiogramCommon.Curve
        {
            get
            {
                return _Curve;
            }
        }
        #endregion properties

        #region method
        /// <summary>
        /// Consults only the condition; the TDLIPoint24 curve has no effect on the result.
        /// </summary>
        internal bool IsValid()
        {
            return _MeasCond.IsValid();
        }
        #endregion method
        #region fields
        private TMeasCond _MeasCond = new TMeasCond();
        private TDLIPoint24 _Curve = new TDLIPoint24();
        #endregion fields

    }
    /// <summary>
    /// Equivalent to TDLFAudiogram of Version 2.5
    /// </summary>
    public class TDLFAudiogram : IAudiogram, IAudiogramCommon
    {
        #region properties
        /// <summary>
        /// Measurement condition line
        /// </summary>
        public TMeasCond MeasCond 
        { 
            get 
            { 
                return _MeasCond; 
            } 
            set 
            {
                _MeasCond = value; 
            }
        }

        IMeasCond IAudiogramCommon.MeasCond
        {
            get
            {
                return MeasCond;
            }
        }

        /// <summary>
        /// Measurement curve
        /// </summary>
        public TDLFPoint24 Curve 
        { 
            get 
            { 
                return _Curve; 
            } 
            set 
            {
                _Curve = value; 
            }
        }

        ListHelperBase IAudiogramCommon.Curve
        {
            get
            {
                return _Curve;
            }
        }
        #endregion properties

         #region method
        internal bool IsValid()
        {
            return _MeasCond.IsValid();
        }
        #endregion method
        #region fields
        private TMeasCond _MeasCond = new TMeasCond();
        /// <summary>
        /// A fresh TDLFPoint24 per instance. Replacing it through the Curve setter also changes
        /// what IAudiogramCommon.Curve returns, since both read this field.
        /// </summary>
        private TDLFPoint24 _Curve = new TDLFPoint24();
        #endregion fields

    }

    /// <summary>
    /// Equivalent to TSiSiAudiogram of Version 2.5
    /// </summary>
    public class TSiSiAudiogram : IAudiogram, IAudiogramCommon
    {
        #region properties
        /// <summary>
        /// Measurement condition line
        /// </summary>
        public TMeasCond MeasCond 
        { 
            get 
            { 
                return _MeasCond; 
            } 
            set 
            {
                _MeasCond = value; 
            }
        }

        IMeasCond IAudiogramCommon.MeasCond
        {
            get
            {
                return MeasCond;
            }
        }

        /// <summary>
        /// Measurement curve
        /// </summary>
        public TSiSiPoint24 Curve 
        { 
            get 
            { 
                return _Curve; 
            } 
            set 
            {
                _Curve = value; 
            }
        }

        ListHelperBase IAudiogramCommon.Curve
        {
            get
            {
                return _Curve;
            }
        }
        #endregion properties

        #region method
        /// <summary>
        /// Same condition-only check as the other variants. SiSiParm1 and SiSiParm2 are not among
        /// the fields TMeasCond.IsValid examines, so a SiSi audiogram whose condition sets only
        /// those still reports false.
        /// </summary>
        internal bool IsValid()
        {
            return _MeasCond.IsValid();
        }
        #endregion method
        #region fields
        private TMeasCond _MeasCond = new TMeasCond();
        private TSiSiPoint24 _Curve = new TSiSiPoint24();
        #endregion fields
    }
    /// <summary>
    /// Equivalent to TDecayAudiogram of Version 2.5
    /// </summary>
    public class TDecayAudiogram : IAudiogram, IAudiogramCommon
    {
        #region properties
        /// <summary>
        /// Measurement condition line
        /// </summary>
        public TMeasCond MeasCond 
        { 
            get 
            { 
                return _MeasCond; 
            } 
            set 
            {
                _MeasCond = value; 
            }
        }

        IMeasCond IAudiogramCommon.MeasCond
        {
            get
            {
                return MeasCond;
            }
        }

        /// <summary>
        /// Measurement curve
        /// </summary>
        public TDecayPoint50 Curve 
        { 
            get 
            { 
                return _Curve; 
            } 
            set 
            {
                _Curve = value; 
            }
        }

        ListHelperBase IAudiogramCommon.Curve
        {
            get
            {
                return _Curve;
            }
        }
        #endregion properties
         #region method
        /// <summary>
        /// As in the other internal variants, only the condition is consulted. The TDecayPoint50
        /// curve may hold data and the result is still false if no checked condition field is set.
        /// </summary>
        internal bool IsValid()
        {
            return _MeasCond.IsValid();
        }
        #endregion method
       #region fields
        private TMeasCond _MeasCond = new TMeasCond();
        private TDecayPoint50 _Curve = new TDecayPoint50();
        #endregion fields

    }
    /// <summary>
    /// Equivalent to TSpeechDLAudiogram of Version 2.5
    /// </summary>
    public class TSpeechDLAudiogram : IBaseElement, IAudiogram, IAudiogramCommon
    {
        #region properties
        /// <summary>
        /// Measurement condition line
        /// </summary>
        public TMeasCond MeasCond 
        { 
            get 
            { 
                return _MeasCond; 
            } 
            set 
            {
                _MeasCond = value; 
            }
        }

        IMeasCond IAudiogramCommon.MeasCond
        {
            get
            {
                return MeasCond;
            }
        }

        /// <summary>
        /// Measurement curve
        /// </summary>
        public TSpeechPoint24 Curve 
        { 
            get 
            { 
                return _Curve; 
            } 
            set 
            {
                _Curve = value; 
            }
        }

        ListHelperBase IAudiogramCommon.Curve
        {
            get
            {
                return _Curve;
            }
        }
        #endregion properties
        #region method
        /// <summary>
        /// TSpeechDLAudiogram, like BaseAudiogram and TSpeechSRTAudiogram, declares IBaseElement
        /// and makes IsValid public. Those are the only three types here that declare IBaseElement;
        /// the four BaseAudiogram subclasses inherit it.
        /// </summary>
        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }
        #endregion method
        #region fields
        private TMeasCond _MeasCond = new TMeasCond();
        private TSpeechPoint24 _Curve = new TSpeechPoint24();
        #endregion fields
    }
    /// <summary>
    /// Equivalent to TSpeechSRTAudiogram of Version 2.5
    /// </summary>
    public class TSpeechSRTAudiogram : IBaseElement, IAudiogram, IAudiogramCommon
    {
        #region properties
        /// <summary>
        /// Measurement condition line
        /// </summary>
        public TMeasCond MeasCond 
        { 
            get 
            { 
                return _MeasCond; 
            } 
            set 
            {
                _MeasCond = value; 
            }
        }

        IMeasCond IAudiogramCommon.MeasCond
        {
            get
            {
                return MeasCond;
            }
        }
        /// <summary>
        /// Measurement curve
        /// </summary>
        public TSpeechPoint24 Curve 
        { 
            get 
            { 
                return _Curve; 
            } 
            set 
            {
                _Curve = value; 
            }
        }

        ListHelperBase IAudiogramCommon.Curve
        {
            get
            {
                return _Curve;
            }
        }
        #endregion properties
        #region method
        /// <summary>
        /// TSpeechSRTAudiogram uses the same TSpeechPoint24 curve type as TSpeechDLAudiogram, but
        /// the two classes are unrelated types. Code that needs to accept either must go through
        /// IAudiogramCommon or IAudiogram.
        /// </summary>
        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }
        #endregion method
        #region fields
        private TMeasCond _MeasCond = new TMeasCond();
        /// <summary>
        /// Each instance gets its own TSpeechPoint24. No curve object is shared between audiograms
        /// unless a caller assigns the same one to two of them through the Curve setter.
        /// </summary>
        private TSpeechPoint24 _Curve = new TSpeechPoint24();
        #endregion fields
    }
    #endregion subclass
}
