using System.Linq;


namespace NorsaVel.NoahDataTypeCodes
{
    public static class DataTypeHelper
    {
        /// <summary>
        /// The low 10 bits hold the base type (0 to 1023), and the upper 6 bits of the 16-bit short
        /// hold the instance.
        /// </summary>
        const short DataTypemask = (1 << 10) - 1;
        const int InstanceBitOffset = 10;
        const int maxInstance = (1 << 6) - 1;

        /// <summary>
        /// Get DataType without instance
        /// </summary>
        public static DataType DataTypeWithoutInstance(DataType dataType)
        {
            return (DataType)(((short)dataType)&DataTypemask);
        }

        /// <summary>
        /// Get instance from data type
        /// </summary>
        public static int InstanceOfDataType(DataType dataType)
        {
            // The ushort cast stops sign extension. Instances 32 to 63 set bit 15, so the short
            // value is negative.
            return ((ushort)dataType) >> InstanceBitOffset;
        }

        /// <summary>
        /// Get DataType with instance
        /// </summary>
        public static DataType DataTypeWithInstance(DataType dataType, int instance)
        {
            // Example: Audiogram (1) with instance 2 gives 1 + 2048 = 2049. An instance above 63
            // does not fit in 16 bits.
            return (DataType)((((short)dataType) & DataTypemask)+(instance << InstanceBitOffset));
        }
    }
}
