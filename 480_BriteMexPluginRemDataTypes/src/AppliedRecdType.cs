using System;
using System.Xml.Schema;
using System.Xml.Serialization;

using ComponentModel = System.ComponentModel;


using Rem200_3 = BriteMex.Data.RemHit.Rem200_3;

namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Structure to hold applied RECD.
    /// </summary>
    public struct AppliedRecdType : IComparable
    {
        /// <summary>
        /// Serves as the primary sort key; name only matters when both sides hold the custom value.
        /// </summary>
        private Rem200_3.TAppliedRecd appliedRecd;
        private string name;

        /// <summary>
        /// Gets or Sets applied RECD.
        /// </summary>
        public Rem200_3.TAppliedRecd AppliedRecd
        {
            get { return appliedRecd; }
            set { appliedRecd = value; }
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
        /// Structure to hold applied RECD.
        /// </summary>
        /// <param name="appliedRecd"></param>
        /// <param name="name"></param>
        public AppliedRecdType(Rem200_3.TAppliedRecd appliedRecd, string name)
        {
            this.appliedRecd = appliedRecd;
            this.name = name;
        }

        /// <summary>
        /// Structure to hold applied RECD for display.
        /// </summary>
        /// <param name="_appliedRecd"></param>
        public AppliedRecdType(Rem200_3.TAppliedRecd _appliedRecd)
        {
            appliedRecd = _appliedRecd;
            name = string.Empty;
            // The display name overwrites the empty string set just above, so name is never left
            // unassigned in this constructor.
            name = GetDisplayName(_appliedRecd);
        }
        /// <summary>
        /// Maps each known value to a localized label; any value not listed falls back to its enum
        /// name.
        /// </summary>
        private string GetDisplayName(Rem200_3.TAppliedRecd appliedRecd)
        {
            switch (appliedRecd)
            {
                case Rem200_3.TAppliedRecd.arecdPredicted:
                    return EnumStrings.PredictedDsl;
                case Rem200_3.TAppliedRecd.arecdMeasured:
                    return EnumStrings.MeasuredRECD;
                case Rem200_3.TAppliedRecd.arecdCustomNAL:
                    return EnumStrings.PredictedDsl4;
                case Rem200_3.TAppliedRecd.arecdCustomNAL1:
                    return EnumStrings.PredictedNalNl1;
                case Rem200_3.TAppliedRecd.arecdCustomNAL2:
                    return EnumStrings.PredictedNalNl2;
                case Rem200_3.TAppliedRecd.arecdCustomAverage:
                    return EnumStrings.CustomAverageRECD;
                case Rem200_3.TAppliedRecd.arecdCustom:
                    return EnumStrings.PredictedCustom;
                default:
                    return appliedRecd.ToString();
            }
        }
        /// <summary>
        /// Returns a string that represents the applied RECD. 
        /// </summary>
        /// <returns>A string that represents the applied RECD.</returns>
        public override string ToString()
        {
            if (appliedRecd == Rem200_3.TAppliedRecd.arecdCustom)
            {
                // A custom entry whose name differs from the generic label is shown with the
                // Predicted prefix before its own name.
                if (name != EnumStrings.PredictedCustom)
                {
                    return string.Format("{0} {1}", EnumStrings.Predicted, Name);
                }
            }
            return GetDisplayName(appliedRecd);
        }

        /// <summary>
        /// Compares this object with another instance.
        /// </summary>
        /// <param name="obj">An object to compare.</param>
        /// <returns>
        /// 0 if this instance and obj are equivalent, 1 if obj is not an applied RECD,
        /// otherwise the sort order of the two instances.
        /// </returns>
        public int CompareTo(object obj)
        {
            // Anything other than an AppliedRecdType sorts after this instance, null included.
            if (!(obj is AppliedRecdType))
                return 1;

            AppliedRecdType appliedRecdType = (AppliedRecdType)obj;

            if ((appliedRecd == appliedRecdType.AppliedRecd) && (appliedRecd == Rem200_3.TAppliedRecd.arecdCustom))
            {
                // An empty name is replaced with a single space, so that an empty name can be
                // compared against a real one.
                string thisName = (string.IsNullOrEmpty(name)) ? " " : name;
                string objName = (string.IsNullOrEmpty(appliedRecdType.Name)) ? " " : appliedRecdType.Name;

                // When both names are empty, the two custom entries compare equal through the
                // enum.
                if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(appliedRecdType.Name))
                {
                    return appliedRecd.CompareTo(appliedRecdType.appliedRecd);
                }
                else
                {
                    return thisName.CompareTo(objName);
                }
            }
            return appliedRecd.CompareTo(appliedRecdType.appliedRecd);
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
            if (appliedRecd == Rem200_3.TAppliedRecd.arecdCustom)
            {
                // A custom entry hashes as a struct value, which takes name into account, while
                // Equals compares names as strings; equal custom entries are expected to share a
                // name.
                return base.GetHashCode();
            }
            return appliedRecd.GetHashCode();
        }
    }
}
