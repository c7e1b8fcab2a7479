/*
 * Identifies an action by its data type and creation time as a value that XmlSerializer writes as
 * two attributes. Equals, GetHashCode, == and != all rest on one exact comparison of both parts.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using NorsaVel.NoahDataTypeCodes;

namespace IxbeVel.MeasurementMetaData.Interface
{
    /// <summary>
    /// Identifies a measurement (an action): its Noah data type and the time it was created.
    /// </summary>
    [Serializable]
    public struct ActionId : IEquatable<ActionId>
    {
        /// <summary>No action.</summary>
        public static readonly ActionId Empty = new ActionId();

        /// <summary>A new action of the data type, created now.</summary>
        public ActionId(DataType dataType)
            : this(dataType, DateTime.Now)
        {
        }

        /// <summary>
        /// Chaining to this() zeroes the backing fields first, which a struct constructor needs
        /// before it may set auto-properties.
        /// </summary>
        public ActionId(DataType dataType, DateTime dateTime)
            : this()
        {
            DataType = dataType;
            DateTime = dateTime;
        }

        [XmlAttribute]
        public DataType DataType { get; set; }

        [XmlAttribute]
        public DateTime DateTime { get; set; }

        public bool Equals(ActionId other)
        {
            // DateTime equality compares ticks, so times differing below a millisecond give
            // unequal ids though ToString prints them alike.
            return DataType == other.DataType && DateTime == other.DateTime;
        }

        public override bool Equals(object obj)
        {
            // Only a boxed ActionId can match; null or any other type gives false.
            return obj is ActionId && Equals((ActionId)obj);
        }

        public override int GetHashCode()
        {
            // Equal ids have equal parts and so equal hashes.
            return DateTime.GetHashCode() ^ (int)DataType;
        }

        public static bool operator ==(ActionId x, ActionId y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(ActionId x, ActionId y)
        {
            return !x.Equals(y);
        }

        /// <summary>The creation time in the given format.</summary>
        public string ToString(string format)
        {
            // Only the time is formatted; the data type is left out.
            return DateTime.ToString(format, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1:yyyy-MM-dd HH:mm:ss.fff}", DataType, DateTime);
        }
    }
}
