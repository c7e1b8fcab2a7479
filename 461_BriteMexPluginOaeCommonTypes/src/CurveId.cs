/*
 * Identifies one curve by its OAE data type, its ear and its curve index, and can be serialized as
 * a data contract.
 */
using System.Runtime.Serialization;
using NorsaVel.NoahDataTypeCodes;
using Microsoft.Win32;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class CurveId
    {
        public CurveId() { }

        public CurveId(OaeDataType dataType, Ear ear,int curveIx)
        {
            DataType = dataType;
            Ear = ear;
            CurveIx = curveIx;
        }

        [DataMember]
        public OaeDataType DataType { get; set; }
        [DataMember]
        public Ear Ear { get; set; }
        [DataMember]
        public int CurveIx { get; set; }


        public override string ToString()
        {
            // Enum members print by name, so (DPGram, Left, 2) gives "DPGram, Left, 2".
            return string.Format("{0}, {1}, {2}", DataType, Ear, CurveIx);
        }
    }
    
}
