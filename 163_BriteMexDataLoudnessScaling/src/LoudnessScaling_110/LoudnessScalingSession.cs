/*
 * Extends the earlier session with a block of extended measurement conditions and converts earlier
 * sessions into this type. Conversion and cloning both create a fresh session and fill it through
 * Initialize, which hands the copying to the shared helper with this type as the copy scope.
 */
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using NorsaVel.DeepClone;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110
{
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class LoudnessScalingSession: LoudnessScaling_100.LoudnessScalingSession
    {
        public const string nameSpace = "urn:schemas-jaldera-com:LoudnessScaling_110";

        public const int BinSize110 = 5026;
  
        public TLSExtendedMeasCond ExtendedMeasCond
        {
            get { return extendedMeasCond; }
            set { extendedMeasCond = value; }
        }

        /// <summary>
        /// Created up front so the property is not null on a fresh or converted session.
        /// </summary>
        private TLSExtendedMeasCond extendedMeasCond = new TLSExtendedMeasCond();

        public new static LoudnessScalingSession FromFormat100_0(LoudnessScaling_100.LoudnessScalingSession loudnessScalingSession100)
        {
            LoudnessScalingSession ret = new LoudnessScalingSession();
            // The argument has the earlier session type, so this call resolves to an inherited
            // Initialize rather than the overload declared below.
            ret.Initialize(loudnessScalingSession100);

            return ret;
        }

        protected void Initialize(LoudnessScalingSession initialObject)
        {
            Common.Helper.CopyElements(this, initialObject, typeof(LoudnessScalingSession));
        }

        /// <summary>
        /// Hides the base Clone, so a call through a base-typed reference runs the base version
        /// instead.
        /// </summary>
        public new object Clone()
        {
            LoudnessScalingSession ret = new LoudnessScalingSession();
            ret.Initialize(this);

            return ret;
        }
    }
}
