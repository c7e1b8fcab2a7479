/*
 * Immutable pair of nullable flags that choose whether the AC and BC masking tables are shown,
 * serialized as a data contract.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    [DataContract]
    public class MaskingTableConfiguration : ICloneable
    {
        public MaskingTableConfiguration(bool? showAcMaskingTable, bool? showBcMaskingTable)
        {
            ShowAcMaskingTable = showAcMaskingTable;
            ShowBcMaskingTable = showBcMaskingTable;
        }

        [DataMember]
        public bool? ShowAcMaskingTable { get; private set; }

        [DataMember]
        public bool? ShowBcMaskingTable { get; private set; }

        public object Clone()
        {
            // The flags are nullable booleans, so the clone shares no state with this instance.
            return new MaskingTableConfiguration(ShowAcMaskingTable, ShowBcMaskingTable);
        }
    }
}
