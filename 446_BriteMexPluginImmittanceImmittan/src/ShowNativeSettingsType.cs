/*
 * Holds one t_MeasurementSettings value behind a read-write property with no checks or side
 * effects, returning whatever was last assigned.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using System;
    using HHImpDef;

    public class ShowNativeSettingsType
    {
        private t_MeasurementSettings measurementSettingsStruct;

        [System.CLSCompliant(false)]
        public t_MeasurementSettings MeasurementSettings
        {
            get
            {
                return measurementSettingsStruct;
            }
            set
            {
                measurementSettingsStruct = value;
            }
        }
    }
}
