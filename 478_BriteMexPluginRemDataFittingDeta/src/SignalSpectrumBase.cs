/*
 * Stores one signal level for each frequency that a derived class lists in Spectrumfrequencies,
 * and converts these levels to and from an R161-resolution Curve. IsValid gates the conversion:
 * GetCurve returns null when IsValid is False, and SetCurve sets IsValid according to whether a
 * curve was given. Cloning, copying and comparing follow the same pattern as the fitting details,
 * with BaseOptionTools doing the member work.
 */
using System;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin.Rem.DataTypes;
using BaseOptionTools = BriteMex.Utility.BaseOptionTools;
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
    public abstract class SignalSpectrumBase : IBaseOptions
    {
        #region Public members

        /// <summary>
        /// Spectrumfrequencies is abstract and is read here in the base constructor, before any
        /// derived constructor body runs, so the override must not depend on state set in a derived
        /// constructor. Every level starts as Constants.UndefInt32.
        /// </summary>
        public SignalSpectrumBase()
        {
            signalLevels = new int[Spectrumfrequencies.Length];
            for (int i = 0; i < signalLevels.Length; i++)
                signalLevels[i] = (int)Constants.UndefInt32;
        }

        protected abstract int[] Spectrumfrequencies { get; }

        public TNoahBool IsValid { get; set; }

        private int[] signalLevels;

        public int[] SignalLevels
        {
            get { return signalLevels; }
            set { signalLevels = value; }
        }

        public Curve GetCurve()
        {
            // Any IsValid value other than False yields a curve. Only the bins that
            // FrequencytoR161 picks for the listed frequencies are written, and undefined levels
            // are copied as they are.
            if (IsValid != TNoahBool.False)
            {
                Curve curve = new Curve(CurveType.CurveTypes.Resolution.R161);
                for (int i = 0; i < Spectrumfrequencies.Length; i++)
                    curve.cB[CurveType.CurveTypes.FrequencytoR161(Spectrumfrequencies[i])] = signalLevels[i];
                return curve;
            }
            else
                return null;
        }

        public void SetCurve(Curve curve)
        {
            if (curve == null)
            {
                for (int i = 0; i < signalLevels.Length; i++)
                    signalLevels[i] = (int)Constants.UndefInt32;
                IsValid = TNoahBool.False;
            }
            else
            {
                // Reads back the same bins that GetCurve writes, so a GetCurve/SetCurve round trip
                // keeps the levels. SignalLevels must be at least as long as Spectrumfrequencies,
                // because an array assigned through the setter is not resized.
                for (int i = 0; i < Spectrumfrequencies.Length; i++)
                    signalLevels[i] = curve.cB[CurveType.CurveTypes.FrequencytoR161(Spectrumfrequencies[i])];
                IsValid = TNoahBool.True;
            }

        }


        #region IBaseOptions Members

        #region ICloneable Members

        public object Clone()
        {
            SignalSpectrumBase returnObject = (SignalSpectrumBase)Activator.CreateInstance(GetType());
            returnObject.Initialize(this, true);
            return returnObject;
        }

        protected internal object Clone<T>(T cloneMe)
            where T : IBaseOptions, new()
        {
            T returnObject = (T)Activator.CreateInstance(cloneMe.GetType());
            returnObject.Initialize(cloneMe, true);
            return returnObject;
        }

        #endregion

        /// <summary>
        /// Calls initize with ignoreXmlIgnore
        /// </summary>
        /// <param name="initialObject"></param>
        public void Initialize(object initialObject)
        {
            Initialize(initialObject,true);
        }

        /// <summary>
        /// Should call BaseOptionTools.CopyElements
        /// </summary>
        /// <param name="initialObject">oject to copy from</param>
        public void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            // The source here must be this exact type or be derived from it, which is the reverse
            // of the fitting-details check. This object's type is passed to CopyElements.
            if (initialObject.GetType() == this.GetType() || initialObject.GetType().IsSubclassOf(GetType()))
                BaseOptionTools.CopyElements(this, initialObject, GetType(), ignoreXmlIgnore);
            else
                throw new ArgumentException(string.Format("Initialize object must be called with an object of type {0}", GetType()));
        }

        public bool Equals(object obj, bool ignoreXmlIgnore)
        {
            if (obj != null && (obj.GetType() == GetType() || obj.GetType().IsSubclassOf(GetType())))
                return BaseOptionTools.CompareElements(this, obj, GetType(), ignoreXmlIgnore);
            else
                return false;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj, true);
        }

        #endregion

        #endregion
    }
}
