using System;
using System.Xml.Schema;
using System.Xml.Serialization;

using ComponentModel = System.ComponentModel;


using Rem200_1 = BriteMex.Data.RemHit.Rem200_1;


namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Structure to hold applied REUR.
    /// </summary>
    public struct AppliedReurType : IComparable
    {
        private Rem200_1.TAppliedReur appliedReur;
        private string name;

        /// <summary>
        /// Gets or Sets applied REUR.
        /// </summary>
        public Rem200_1.TAppliedReur AppliedReur
        {
            get { return appliedReur; }
            set { appliedReur = value; }
        }

        /// <summary>
        /// Gets or Sets name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Structure to hold REUR.
        /// </summary>
        /// <param name="appliedReur"></param>
        /// <param name="name"></param>
        public AppliedReurType(Rem200_1.TAppliedReur appliedReur, string name)
        {
            this.appliedReur = appliedReur;
            this.name = name;
        }

        /// <summary>
        /// Structure to hold applied REUR for display.
        /// </summary>
        /// <param name="_appliedReur"></param>
        public AppliedReurType(Rem200_1.TAppliedReur _appliedReur)
        {
            appliedReur = _appliedReur;
            name = string.Empty;
            // Here too the display name overwrites the empty string set just above.
            name = GetDisplayName(_appliedReur);
        }
        /// <summary>
        /// Maps each known REUR value to a localized label; unlisted values fall back to their enum
        /// name.
        /// </summary>
        private string GetDisplayName(Rem200_1.TAppliedReur appliedReur)
        {
            switch (appliedReur)
            {
                case Rem200_1.TAppliedReur.arePredicted:
                    return EnumStrings.PredictedDsl;
                case Rem200_1.TAppliedReur.areCustom:
                    return EnumStrings.PredictedCustom;
                case Rem200_1.TAppliedReur.areMeasured:
                    return EnumStrings.MeasuredReur;
                case Rem200_1.TAppliedReur.arecustomNAL1:
                    return EnumStrings.PredictedNalNl1;
                case Rem200_1.TAppliedReur.arecustomNAL2:
                    return EnumStrings.PredictedNalNl2;
                case Rem200_1.TAppliedReur.arecustomNAL:
                    return EnumStrings.PredictedDsl4;
                case Rem200_1.TAppliedReur.areEntered:
                    return EnumStrings.EnteredReur;
                case Rem200_1.TAppliedReur.areKemar:
                    return EnumStrings.Kemar;

                default:
                    return appliedReur.ToString();
            }
        }
        /// <summary>
        /// Returns a string that represents the applied REUR. 
        /// </summary>
        /// <returns>A string that represents the applied REUR.</returns>
        public override string ToString()
        {
            if (appliedReur == Rem200_1.TAppliedReur.areCustom)
            {
                // A custom entry named anything other than the generic label is shown as Predicted
                // followed by its name.
                if (name != EnumStrings.PredictedCustom)
                {
                    return string.Format("{0} {1}", EnumStrings.Predicted, Name);
                }
            }
            return GetDisplayName(appliedReur);
        }

        /// <summary>
        /// Compares this object with another instance.
        /// </summary>
        /// <param name="obj">An object to compare.</param>
        /// <returns>
        /// 0 if this instance and obj are equivalent, 1 if obj is not an applied REUR,
        /// otherwise the sort order of the two instances.
        /// </returns>
        public int CompareTo(object obj)
        {
            // Non-REUR objects, null included, always sort after this instance.
            if (!(obj is AppliedReurType))
                return 1;

            AppliedReurType appliedReurType = (AppliedReurType)obj;

            if ((appliedReur == appliedReurType.AppliedReur) && (appliedReur == Rem200_1.TAppliedReur.areCustom))
            {
                // Empty names become a single space so that an empty name still orders against a
                // real one.
                string thisName = (string.IsNullOrEmpty(name)) ? " " : name;
                string objName = (string.IsNullOrEmpty(appliedReurType.Name)) ? " " : appliedReurType.Name;

                if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(appliedReurType.Name))
                {
                    return appliedReur.CompareTo(appliedReurType.appliedReur);
                }
                else
                {
                    return thisName.CompareTo(objName);
                }
            }
            return appliedReur.CompareTo(appliedReurType.appliedReur);
        }

        /// <summary>
        /// Returns if the other object is equivalent.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return (CompareTo(obj) == 0);
        }

        /// <summary>
        /// Returns a copy of the hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            if (appliedReur == Rem200_1.TAppliedReur.areCustom)
            {
                // Custom entries hash through the struct's default hash, while all other entries
                // hash by their enum value alone.
                return base.GetHashCode();
            }
            return appliedReur.GetHashCode();
        }
    }
}
