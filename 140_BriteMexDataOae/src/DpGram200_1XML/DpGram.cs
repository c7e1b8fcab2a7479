/*
 * Holds one DP-gram curve in its XML shape: the points, a result, a timestamp, a comment and the
 * measurement setup. Each is a settable property over a field that starts as an empty or default
 * object. The ShouldSerialize methods follow the XmlSerializer naming pattern, so the points,
 * timestamp and setup are written only when they are non-empty or valid. The DefaultValue
 * attributes let the serializer leave out an Undefined result or an empty comment. IsValid is a
 * separate check that the curve holds usable data.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpGram200_1;

namespace BriteMex.Data.Oae.DpGram200_1XML
{
    public class DpGram : IBaseElement
    {
        #region Constants and Fields

        private DpGramPoint48 dpGramPoint48 = new DpGramPoint48();
        private DpGramResult dpGramResult = DpGramResult.Undefined;
        private TNOAHDateAndTime timestamp = new TNOAHDateAndTime();
        private string curveComment = string.Empty;
        private DpGramMeasurementSetup dpGramMeasurementSetup = new DpGramMeasurementSetup();

        #endregion Constants and Fields

        #region Public Properties

        public DpGramPoint48 DpGramPoint48
        {
            get
            {
                return this.dpGramPoint48;
            }
            set
            {
                this.dpGramPoint48 = value;
            }
        }

        [DefaultValue(DpGramResult.Undefined)]
        public DpGramResult DpGramResult
        {
            get
            {
                return this.dpGramResult;
            }

            set
            {
                this.dpGramResult = value;
            }
        }

        public TNOAHDateAndTime Timestamp
        {
            get
            {
                return this.timestamp;
            }

            set
            {
                this.timestamp = value;
            }
        }

        [DefaultValue("")]
        [ConstantString(81, CharSet.Unicode)]
        public string CurveComment
        {
            get
            {
                return this.curveComment;
            }

            set
            {
                this.curveComment = value;
            }
        }

        public DpGramMeasurementSetup DpGramMeasurementSetup
        {
            get
            {
                return this.dpGramMeasurementSetup;
            }
            set
            {
                this.dpGramMeasurementSetup = value;
            }
        }

        #endregion

        #region Public Methods

        public bool ShouldSerializeDpGramPoint48()
        {
            // Same rule as the point half of IsValid, so an empty point list is left out of the
            // XML.
            return this.dpGramPoint48.Count > 0;
        }

        public bool ShouldSerializeTimestamp()
        {
            return this.timestamp.IsValid();
        }

        public bool ShouldSerializeDpGramMeasurementSetup()
        {
            return this.dpGramMeasurementSetup.IsValid();
        }

        /// <summary>
        /// A curve counts as valid only with a valid setup and at least one point; the timestamp,
        /// result and comment do not affect it.
        /// </summary>
        public bool IsValid()
        {
            return this.dpGramMeasurementSetup.IsValid() && this.dpGramPoint48.Count > 0;
        }

        #endregion
    }
}
