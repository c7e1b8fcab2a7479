using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal
{
    /// <summary>
    /// Root object written and read by FileOperation; every member has to stay XML-serializable.
    /// </summary>
    public class CalibratedTransducerSet
    {
        #region Constructors

        public CalibratedTransducerSet()
        {
            Transducers = new List<TransducerCalibration>();
            // Set to local time at construction; deserialization then overwrites it with the
            // stored value if present.
            FileCreationDate = DateTime.Now;
        }

        /// <summary>
        /// Initializes a new <see cref="CalibratedTransducerSet"/>, intializing <see cref="Transducers"/> with a <see cref="TransducerCalibration"/> for every <see cref="Position"/> given in the Parameter
        /// <paramref name="positions"/>. The <see cref="TransducerCategory"/> is instanced with the parameter <paramref name="transducer"/>.
        /// </summary>
        /// <param name="transducer">The <see cref="TransducerCategory"/> that every <see cref="TransducerCalibration"/> in the <see cref="CalibratedTransducerSet"/> will be instanced with.</param>
        /// <param name="positions">The <see cref="Position"/> instances that will be instanced for the <see cref="TransducerCalibration"/>-Instances stored in <see cref="Transducers"/>.</param>
        public CalibratedTransducerSet(TransducerCategory transducer, params Position[] positions)
            : this()
        {
            // With no positions given the set stays empty, and IsBone then throws on it.
            foreach (Position pos in positions)
            {
                // Serial starts null; each entry gets the same category and differs only in
                // position.
                Transducers.Add(new TransducerCalibration(transducer, null) { Position = pos });
            }
        }

        #endregion

        #region Accessible Metadata

        /// <summary>
        /// The ApplicationId for the Software which created this <see cref="CalibratedTransducerSet"/>.
        /// </summary>
        public string ApplicationId { get; set; }
        /// <summary>
        /// The version of the Application which created this file.
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// Contains any additional information the programmer of the original Software likes to embed to the file.
        /// </summary>
        public string FurtherInformation { get; set; }

        /// <summary>
        /// The date at which this file was created
        /// </summary>
        [XmlAttribute]
        public DateTime FileCreationDate { get; set; }

        #endregion

        /// <summary>
        /// Provides access to all <see cref="TransducerCalibration"/>-instances inside the <see cref="CalibratedTransducerSet"/>
        /// as a List.
        /// </summary>
        public List<TransducerCalibration> Transducers { get; set; }

        /// <summary>
        /// Returns the first <see cref="TransducerCalibration"/>-Instance in the <see cref="CalibratedTransducerSet"/> instance for your provided <see cref="Position"/> instance.
        /// </summary>
        /// <param name="p">The <see cref="Position"/> which will be searched exactly.</param>
        /// <returns>The first <see cref="TransducerCalibration"/> with the exact <see cref="Position"/>.</returns>
        [System.Xml.Serialization.XmlIgnore]
        public TransducerCalibration this[Position p]
        {
            // Read-only, and ignored by the serializer so it does not show up in the file.
            get
            {
                return Get(p);
            }
        }

        /// <summary>
        /// Returns the first <see cref="TransducerCalibration"/>-Instance in the <see cref="CalibratedTransducerSet"/> instance for your provided <see cref="Position"/> instance.
        /// </summary>
        /// <param name="p">The <see cref="Position"/> which will be searched exactly.</param>
        /// <returns>The first <see cref="TransducerCalibration"/> with the exact <see cref="Position"/>.</returns>
        public TransducerCalibration Get(Position p)
        {
            // Returns null when no transducer has this position; with duplicate positions only the
            // first in list order is returned.
            return Transducers.FirstOrDefault(t => t.Position == p);
        }
    }
}
