/*
 * Holds one target rule's availability, which predictions it offers, whether it supports vocal
 * effort, and its name and version.
 */
using NorsaVel.GenericXmlSerializer;

namespace BriteMex.Plugin.Rem.DataTypes
{
    public struct TargetRulesCapability
    {
        public bool IsAvailable;
        public bool CanPredictReug;
        public bool CanPredictRecdh;
        public bool CanPredictRecdt;
        public bool CanPredictMle;
        public bool SupportsVocalEffort;
        public string TargetName;
        public SerializableVersion TargetVersion;
    }
}
