using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Defines type of transducers.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum TransducerGroup
    {
        /// <summary>Air conduction transducers.eg: 
        /// DualChannel1ACPhoneLF	
        /// DualChannel1ACPhoneHF 
        /// DualChannel1ACInsert
        /// DualChannel2ACPhoneLF
        /// DualChannel2ACPhoneHF
        /// DualChannel2ACInsert
        /// </summary>
        AC,
        /// <summary>Bone conductor or BucReceiver eg
        /// DualChannel1BoneForehead
        /// DualChannel1BoneMastoid
        /// DualChannel2BoneForehead
        /// DualChannel2BoneMastoid
        /// </summary>
        BC,
        /// <summary>Free field speakers
        /// eg for CentricV3.xml it defines 5 speaker transducers
        /// FreeFieldSpeaker1
        /// FreeFieldSpeaker2
        /// FreeFieldSpeaker3
        /// FreeFieldSpeaker4
        /// FreeFieldSpeaker5
        /// </summary>
        SF,
        // names the configuration uses
        Air = AC, Bone = BC, Speaker = SF,
        // names of the version 424 uses
        ER3A = 12288, HDA_200 = 12289,
        // names 423 uses (other version)
        Noah = 12290, TP1TP2 = 12291, TP3 = 12292
    };

    /// <summary>Defines type of transducers.</summary>
    public enum TransducerGroupNoBC
    {
        /// <summary>Air conduction transducers
        /// eg 
        /// DualChannel1ACPhoneLF	
        /// DualChannel1ACPhoneHF 
        /// DualChannel1ACInsert
        /// DualChannel2ACPhoneLF
        /// DualChannel2ACPhoneHF
        /// DualChannel2ACInsert
        /// </summary>
        AC,
        /// <summary>Free field speakers
        /// eg for CentricV3.xml it defines 5 speaker transducers
        /// FreeFieldSpeaker1
        /// FreeFieldSpeaker2
        /// FreeFieldSpeaker3
        /// FreeFieldSpeaker4
        /// FreeFieldSpeaker5
        /// </summary>
        SF,
        // names 423 uses (other version)
        Noah = 12288, TP3 = 12289
    }
}
