/*
 * Converts between this plugin's OaeDataType and Ear pair and the NorsaVel.NoahDataTypeCodes
 * DataType codes in both directions, and tells whether a code is an EXT_PROBE_IP code. The reverse
 * lookups first pass the code through DataTypeHelper.DataTypeWithoutInstance and match on its
 * result. The file also holds small LocalEnumTypeConverter subclasses, and each passes an Unknown
 * member to Hide.
 */
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Plugin.Oae.Common.Types
{
    public static class OaeDataTypeHelper
    {
        /// <summary>
        /// Forward mapping: each supported OaeDataType picks an _L or _R code. Left gives _L and
        /// every other ear value gives _R; for example, (TEOAE, Right) returns TEOAE_R.
        /// </summary>
        public static DataType DataType(OaeDataType oaeDataType, Ear ear)
        {
            switch (oaeDataType)
            {
                // These names are qualified because inside this class the simple names Ear,
                // DataType and OaeDataType used in expressions resolve to the methods with those
                // names.
                case Types.OaeDataType.SOAE:
                    switch (ear)
                    {
                        case Common.Types.Ear.Left:
                            return NorsaVel.NoahDataTypeCodes.DataType.SOAE_L;
                        default:
                            return NorsaVel.NoahDataTypeCodes.DataType.SOAE_R;
                    }
                case Types.OaeDataType.TEOAE:
                    switch (ear)
                    {
                        case Common.Types.Ear.Left:
                            return NorsaVel.NoahDataTypeCodes.DataType.TEOAE_L;
                        default:
                            return NorsaVel.NoahDataTypeCodes.DataType.TEOAE_R;
                    }
                case Types.OaeDataType.DPGram:
                    switch (ear)
                    {
                        case Common.Types.Ear.Left:
                            return NorsaVel.NoahDataTypeCodes.DataType.DPOAE_L;
                        default:
                            return NorsaVel.NoahDataTypeCodes.DataType.DPOAE_R;
                    }

                case Types.OaeDataType.DPIOOAE:
                    switch (ear)
                    {
                        case Common.Types.Ear.Left:
                            return NorsaVel.NoahDataTypeCodes.DataType.DPOAE_IO_L;
                        default:
                            return NorsaVel.NoahDataTypeCodes.DataType.DPOAE_IO_R;
                    }
                default:
                    break;
            }
            // Reached for Undefined and any OaeDataType without a case, so callers must pass one
            // of the four handled kinds.
            throw new System.ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Reverse ear lookup for the DPOAE, DPOAE_IO, EXT_PROBE_IP, SOAE and TEOAE codes; any
        /// other code throws ArgumentOutOfRangeException instead of guessing an ear.
        /// </summary>
        public static Ear Ear(DataType dataType)
        {
            dataType = DataTypeHelper.DataTypeWithoutInstance(dataType);
            switch (dataType)
            {
                case NorsaVel.NoahDataTypeCodes.DataType.DPOAE_L:
                case NorsaVel.NoahDataTypeCodes.DataType.DPOAE_IO_L:
                case NorsaVel.NoahDataTypeCodes.DataType.EXT_PROBE_IP_L:
                case NorsaVel.NoahDataTypeCodes.DataType.SOAE_L:
                case NorsaVel.NoahDataTypeCodes.DataType.TEOAE_L:
                    return Common.Types.Ear.Left;
                case NorsaVel.NoahDataTypeCodes.DataType.DPOAE_R:
                case NorsaVel.NoahDataTypeCodes.DataType.DPOAE_IO_R:
                case NorsaVel.NoahDataTypeCodes.DataType.EXT_PROBE_IP_R:
                case NorsaVel.NoahDataTypeCodes.DataType.SOAE_R:
                case NorsaVel.NoahDataTypeCodes.DataType.TEOAE_R:
                    return Common.Types.Ear.Right;
                default:
                    break;
            }
            throw new System.ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Unlike Ear, this switch has no throwing branch. Unknown codes map to Undefined, and so
        /// does the EXT_PROBE_IP pair that Ear accepts. For example, if DataTypeWithoutInstance
        /// returns DPOAE_IO_R unchanged, the result is DPIOOAE, the kind that DataType maps back to
        /// DPOAE_IO_R for a right ear.
        /// </summary>
        public static OaeDataType OaeDataType(DataType dataType)
        {
            dataType = DataTypeHelper.DataTypeWithoutInstance(dataType);
            switch (dataType)
            {

                case NorsaVel.NoahDataTypeCodes.DataType.DPOAE_L:
                case NorsaVel.NoahDataTypeCodes.DataType.DPOAE_R:
                    return Types.OaeDataType.DPGram;
                case NorsaVel.NoahDataTypeCodes.DataType.DPOAE_IO_L:
                case NorsaVel.NoahDataTypeCodes.DataType.DPOAE_IO_R:
                    return Types.OaeDataType.DPIOOAE;
                case NorsaVel.NoahDataTypeCodes.DataType.SOAE_L:
                case NorsaVel.NoahDataTypeCodes.DataType.SOAE_R:
                    return Types.OaeDataType.SOAE;
                case NorsaVel.NoahDataTypeCodes.DataType.TEOAE_L:
                case NorsaVel.NoahDataTypeCodes.DataType.TEOAE_R:
                    return Types.OaeDataType.TEOAE;
                default:
                    return Types.OaeDataType.Undefined;
            }
        }

        /// <summary>
        /// Returns true only for EXT_PROBE_IP_L and EXT_PROBE_IP_R after normalization; those codes
        /// have an ear but no OaeDataType.
        /// </summary>
        public static bool IsProbeFit(DataType dataType)
        {
            dataType = DataTypeHelper.DataTypeWithoutInstance(dataType);
            switch (dataType)
            {
                case NorsaVel.NoahDataTypeCodes.DataType.EXT_PROBE_IP_L:
                    return true;
                case NorsaVel.NoahDataTypeCodes.DataType.EXT_PROBE_IP_R:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Passes StimulusType.Unknown to the inherited Hide.
    /// </summary>
    public class StimulusTypeTypeConverter : LocalEnumTypeConverter
    {
        public StimulusTypeTypeConverter()
        {
            Hide(StimulusType.Unknown);
        }
    }

    public class MeasurementModeConverter : LocalEnumTypeConverter
    {
        public MeasurementModeConverter()
        {
            Hide(MeasurementMode.Unknown);
        }
    }

    /// <summary>
    /// Passes the same MeasurementMode.Unknown member to Hide as MeasurementModeConverter above.
    /// </summary>
    public class SpontaneousMeasurementModeConverter : LocalEnumTypeConverter
    {
        public SpontaneousMeasurementModeConverter()
        {
            Hide(MeasurementMode.Unknown);
        }
    }
}
