/*
 * Mutable record describing a contra phone: its serial number, type, production date and
 * calibration details.
 */
using System;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class ContraPhone
    {
        /// <summary>
        /// The parameterless constructor leaves strings null and dates at DateTime.MinValue, and
        /// every property can be set afterwards.
        /// </summary>
        public ContraPhone()
        {
        }

        /// <summary>
        /// Calibration date, standard and id are not set here and keep their defaults until
        /// assigned.
        /// </summary>
        public ContraPhone(string serialNumber, DateTime productionDate, ContraPhoneType type)
        {
            SerialNumber = serialNumber;
            Type = type;
            ProductionDate = productionDate;
        }

        public string SerialNumber { get; set; }
        public DateTime CalibrationDate { get; set; }
        public DateTime ProductionDate { get; set; }
        public CalibrationStandard CalibrationStandard { get; set; }
        public string CalibrationId { get; set; }
        public ContraPhoneType Type { get; set; }
    }
}
