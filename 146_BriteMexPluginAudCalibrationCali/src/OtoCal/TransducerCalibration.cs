using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal
{
    public class TransducerCalibration
    {
        /// <summary>
        /// Collections and conditions start non-null so callers can add to them directly.
        /// </summary>
        public TransducerCalibration()
        {
            SensitivityCurves = new List<SensitivityCurve>();
            SignalSensitivities = new List<SignalSensitivity>();
            Conditions = new CalibrationConditions();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the lists and conditions are still created.
        /// </summary>
        public TransducerCalibration(TransducerCategory transducer, string serial)
            : this()
        {
            this.Transducer = transducer;
            this.Serial = serial;
        }

        /// <summary>
        /// The Date at which this transducer was calibrated
        /// </summary>
        [XmlAttribute]
        public DateTime CalibrationDate { get; set; }

        /// <summary>
        /// The main category (Insert,TDH39,etc.) of this transducer.
        /// </summary>
        [XmlAttribute]
        public TransducerCategory Transducer { get; set; }

        /// <summary>
        /// The transducer model.
        /// </summary>
        [XmlAttribute]
        public TransducerModel Model { get; set; }

        /// <summary>
        /// Serial number for this transducer.
        /// </summary>
        [XmlAttribute]
        public string Serial { get; set; }

        /// <summary>
        /// The physical position of the transducer during calibration.
        /// </summary>
        [XmlAttribute]
        public Position Position { get; set; }

        /// <summary>
        /// A textual description of the transducer and its calibration.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Written as a child element, unlike the attribute-based metadata above.
        /// </summary>
        public CalibrationCoupler CalibrationCoupler { get; set; }

        /// <summary>
        /// The sensitivity curves for this Transducer with certain signal type.
        /// </summary>
        public List<SensitivityCurve> SensitivityCurves { get; set; }

        /// <summary>
        /// The signal sensitivity for arbitrary signal types that are broadband and not related to a certain frequency.
        /// </summary>
        public List<SignalSensitivity> SignalSensitivities { get; set; }

        /// <summary>
        /// The conditions for this transducers calibration.
        /// </summary>
        public CalibrationConditions Conditions { get; set; }
    }
}
