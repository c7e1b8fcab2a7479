/*
 * Provides the shared copy, clone and compare behaviour for fitting-detail option objects, and
 * hands the member-by-member work to BaseOptionTools. Clone creates a fresh instance of the
 * runtime type and fills it through Initialize. Initialize copies from a compatible object and
 * then raises FittingDetailsChanged. Equals checks type compatibility before comparing members.
 * Two static helpers normalise a date string and set a spectrum's IsValid flag from its levels,
 * and SetRecdType is an empty virtual hook for derived types.
 */
using System;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin.Rem.DataTypes;
using BaseOptionTools = BriteMex.Utility.BaseOptionTools;
using Rem200_4 = BriteMex.Data.RemHit.Rem200_4;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
    public class FittingDetailsBase : IBaseOptions
    {
        #region Events
        /// <summary>
        /// Raised after every successful Initialize, including the one that Clone runs on the new
        /// copy.
        /// </summary>
        public event EventHandler FittingDetailsChanged;
        #endregion
        #region Public members

        #region IBaseOptions Members

        #region ICloneable Members

        public object Clone()
        {
            return Clone(this);
        }

        protected internal object Clone<T>(T cloneMe)
            where T : IBaseOptions, new()
        {
            // The instance is created from the runtime type, not from T, so a derived object
            // clones as its own type; that type needs a public parameterless constructor.
            T returnObject = (T) Activator.CreateInstance(cloneMe.GetType());
            returnObject.Initialize(cloneMe, true);
            return returnObject;
        }

        #endregion

        public void Initialize(object initialObject)
        {
            Initialize(initialObject, true);
        }

        /// <summary>
        /// Should call BaseOptionTools.CopyElements
        /// </summary>
        /// <param name="initialObject">oject to copy from</param>
        
        public void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            // Accepts an object of this exact type or of a base type of this one; any other type
            // throws, and a null argument fails on GetType before the check.
            if (initialObject.GetType() == GetType() || GetType().IsSubclassOf(initialObject.GetType()) ) 
            {
                // The source object's type, not this object's, is passed as the type to copy by;
                // listeners are notified only after the copy completes.
                BaseOptionTools.CopyElements(this, initialObject, initialObject.GetType(), ignoreXmlIgnore);
                if (FittingDetailsChanged != null)
                    FittingDetailsChanged(this, EventArgs.Empty);
            } 
            else
                throw new ArgumentException(string.Format("Initialize object must be called with an object of type {0}", GetType()));
        }

        public bool Equals(object obj, bool ignoreXmlIgnore)
        {
            // The type check here runs the other way from Initialize: obj must be this type or
            // derived from it, and a null obj or one of another type is not equal.
            if (obj != null && (obj.GetType() == GetType() || obj.GetType().IsSubclassOf(GetType())) )
                return BaseOptionTools.CompareElements(this, obj, GetType(), ignoreXmlIgnore);
            else
                return false;
        }

        public static string FixupDateString(string value, string defaultDate)
        {
            DateTime date;
            // Fallback order: value in the invariant culture, then value in the current culture,
            // then defaultDate in the same two ways, and DateTime.MinValue if all four fail. The
            // result is always formatted with the invariant short date pattern, month/day/year.
            if (!DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
            {
                if (!DateTime.TryParse(value, out date))
                    if (!DateTime.TryParse(defaultDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                        if (!DateTime.TryParse(defaultDate, out date))
                            date = DateTime.MinValue;
            }

            return date.ToString("d", System.Globalization.CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj, true);
        }

        public virtual void SetRecdType(Rem200_4.TCouplerAdapter couplerAdapter, Rem200_4.TEarpiece earPiece)
        {
        }

        public static void ValidateSignalSpectrumIsValidProperty(SignalSpectrumBase signalSpectrum)
        {
            bool hasSignal = false;
            // Any nonzero level marks the spectrum valid, and an empty array leaves it invalid.
            // Undefined entries hold Constants.UndefInt32, which is nonzero, so they also count as
            // signal.
            for (int i = 0; i < signalSpectrum.SignalLevels.Length; i++)
            {
                if (signalSpectrum.SignalLevels[i] != 0)
                {
                    hasSignal = true;
                    break;
                }
            }

            if (hasSignal)
                signalSpectrum.IsValid = TNoahBool.True;
            else
                signalSpectrum.IsValid = TNoahBool.False;
        }
        #endregion

        #endregion
    }
}
