/*
 * Represents one MLD curve point whose four nullable settings serve either as a full point filled
 * with sentinels or as a delta point, where null means unchanged. MergeDeltaMldPoint lays a delta
 * over a full point, and ExtractDeltaMldPoint computes the delta between two full points. Both
 * walk the public read-write properties by reflection, so a property of that kind added later is
 * merged and compared with no further code. The IMldPoint view unwraps the nullable fields and so
 * needs a fully populated point.
 */
using System;
using System.Diagnostics;
using BriteMex.Data.Audiogram.AudCommon;
using System.Reflection;

namespace BriteMex.Plugin.Aud
{
    public class MldPoint: IMldPoint, IDeltaMldPoint, ICloneable
    {
        /// <summary>
        /// The -32767 sentinel marks a field as set but not part of the curve; IsUndefined tests
        /// Freq1 against it.
        /// </summary>
        const short freq1Default = -32767;
        const short intensity1Default = -32767;
        const short intensity2Default = -32767;
        const MldPresentationMode mldPresentationModeDefault = default(MldPresentationMode);

        private short? freq1;
        private short? intensity1;
        private short? intensity2;
        private MldPresentationMode? mldPresentationMode;

        public MldPoint()
        {
            Initialize();
        }

        /// <summary>
        /// Passing false leaves every field null, which is the form a delta point takes, where null
        /// means no change.
        /// </summary>
        public MldPoint(bool initialize)
        {
            if (initialize)
                Initialize();
        }

        public MldPoint(IMldPoint mldPoint)
        {
            freq1 = mldPoint.Freq1;
            intensity1 = mldPoint.Intensity1;
            intensity2 = mldPoint.Intensity2;
            mldPresentationMode = mldPoint.MldPresentationMode;
        }

        public MldPoint(
            short freq1,
            short intensity1,
            short intensity2,
            MldPresentationMode mldPresentationMode)
        {
            this.freq1 = freq1;
            this.intensity1 = intensity1;
            this.intensity2 = intensity2;
            this.mldPresentationMode = mldPresentationMode;
        }
        void Initialize()
        {
            freq1 = freq1Default;
            intensity1 = intensity1Default;
            intensity2 = intensity2Default;
            mldPresentationMode = mldPresentationModeDefault;
        }
        /// <summary>
        /// MemberwiseClone gives an independent copy here because every field is a nullable value
        /// type.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public short? Freq1
        {
            [DebuggerStepThrough]
            get { return freq1; }
            [DebuggerStepThrough]
            set { freq1 = value; }
        }

        public short? Intensity1
        {
            [DebuggerStepThrough]
            get { return intensity1; }
            [DebuggerStepThrough]
            set { intensity1 = value; }
        }

        public short? Intensity2
        {
            [DebuggerStepThrough]
            get { return intensity2; }
            [DebuggerStepThrough]
            set { intensity2 = value; }
        }

        public MldPresentationMode? MldPresentationMode
        {
            [DebuggerStepThrough]
            get { return mldPresentationMode; }
            [DebuggerStepThrough]
            set { mldPresentationMode = value; }
        }

        #region Implementation of IMldPoint
        /// <summary>
        /// Each getter calls .Value, so reading through IMldPoint throws InvalidOperationException
        /// on a point built with initialize false or with any null field.
        /// </summary>
        short IMldPoint.Freq1 { get { return freq1.Value; } }
        short IMldPoint.Intensity1 { get { return intensity1.Value; } }
        short IMldPoint.Intensity2 { get { return intensity2.Value; } }
        MldPresentationMode IMldPoint.MldPresentationMode { get { return mldPresentationMode.Value; } }
        #endregion  IMldPoint

        private static MldPoint CreateMergedMldPoint(MldPoint orgMldPoint, MldPoint deltaMldPoint)
        {
            // The default constructor fills in the sentinels, but the merge then overwrites every
            // read-write property anyway.
            var newMldPoint = new MldPoint();
            MergeDeltaMldPoint(newMldPoint, orgMldPoint, deltaMldPoint);
            return newMldPoint;
        }

        /// <summary>
        /// For each public read-write property, takes the delta value when it is non-null and
        /// otherwise the original value, and writes it into newMldPoint. A null deltaMldPoint gives
        /// a plain copy of orgMldPoint. IsUndefined has no setter and is skipped. Example: org
        /// Freq1 1000 and Intensity1 40, with delta Freq1 null and Intensity1 55, gives Freq1 1000
        /// and Intensity1 55.
        /// </summary>
        public static void MergeDeltaMldPoint(MldPoint newMldPoint, MldPoint orgMldPoint, MldPoint deltaMldPoint)
        {
            foreach (var propInfo in typeof(MldPoint).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (propInfo.CanRead && propInfo.CanWrite)
                {
                    object value;
                    var deltaValue = (deltaMldPoint != null) ? propInfo.GetValue(deltaMldPoint, null) : null;

                    if (deltaValue != null)
                        value = deltaValue;
                    else
                        value = propInfo.GetValue(orgMldPoint, null);

                    propInfo.SetValue(newMldPoint, value, null);
                }
            }
        }

        public static MldPoint CreateDeltaMldPoint(MldPoint newMldPoint, MldPoint oldMldPoint)
        {
            var deltaMldPoint = new MldPoint(false);
            ExtractDeltaMldPoint(deltaMldPoint, newMldPoint, oldMldPoint);
            return deltaMldPoint;
        }

        /// <summary>
        /// Sets each delta property to the new value where it differs from the old one, and to null
        /// otherwise. Example: new Intensity1 50 against old 40 gives 50, while equal Freq1 values
        /// give null. Equals is called on the new value, so every read-write property of
        /// newMldPoint must be non-null. A null on oldMldPoint simply counts as different.
        /// </summary>
        public static void ExtractDeltaMldPoint(MldPoint deltaMldPoint, MldPoint newMldPoint, MldPoint oldMldPoint)
        {
            foreach (var propInfo in typeof(MldPoint).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (propInfo.CanRead && propInfo.CanWrite)
                {
                    object value;
                    var newValue = propInfo.GetValue(newMldPoint, null);
                    var oldValue = propInfo.GetValue(oldMldPoint, null);
                    if (!newValue.Equals(oldValue))
                        value = newValue;
                    else
                        value = null;

                    propInfo.SetValue(deltaMldPoint, value, null);
                }
            }
        }

        /// <summary>
        /// Uninitializaded mld point; i.e. Freq1 is not a part of the mld points curve.
        /// </summary>
        public bool IsUndefined { get { return (freq1 == null || freq1 == freq1Default); } }
    }
}
