using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace BriteMex.Data.Common {

    public class TNOAHDateAndTime : IBaseElement {
        
        private string _DateAndTime = string.Empty;
        
        private string _TimeDifferential = string.Empty;

        public TNOAHDateAndTime() {
        }

        /// <summary>
        /// A time stamp is set once it holds a date.
        /// </summary>
        public bool IsValid() {
            return !string.IsNullOrEmpty(_DateAndTime);
        }

        /// <summary>
        /// Reads the live string length and throws if the date string has been set to null; the
        /// setter is empty so round-tripping the length has no effect.
        /// </summary>
        public short LenDateAndTime {
            get {
                return (short)_DateAndTime.Length;
            }
            set {
            }
        }
        
        /// <summary>
        /// Stored as a fixed 25-character Unicode field in the binary layout.
        /// </summary>
        [NorsaVel.BinarySerializer.ConstantString(25, CharSet.Unicode)]
        public string NOAHDateAndTime {
            get {
                return this._DateAndTime;
            }
            set {
                this._DateAndTime = value;
            }
        }

		#region temporary extensions
		private static DateTime DateTimeParse(string dateTime) {
            // A null string yields MinValue, the same value used for "no date".
            if (dateTime == null) { return DateTime.MinValue; }
            DateTime dt = DateTime.MinValue;
			try {
                dt = System.Xml.XmlConvert.ToDateTime(dateTime, System.Xml.XmlDateTimeSerializationMode.Utc);
			} catch {}
            // Each format is tried only while the result is still DateTime.MinValue, so the first
            // parse that succeeds wins and an unparseable string comes back as MinValue.
            if (dt == DateTime.MinValue) {
                try {
                    dt = DateTime.ParseExact(dateTime, "yyyy-MM-ddTHH:mm:ss.fffZ", null);
                } catch { }
            }
            if (dt == DateTime.MinValue) {
                try {
                    dt = DateTime.ParseExact(dateTime, "yyyy-MM-ddTHH:mm:ss.fff", null);
                } catch { }
            }
            if (dt == DateTime.MinValue) {
                try {
                    dt = DateTime.ParseExact(dateTime, "yyyy-MM-dd", null);
                } catch { }
            }
            return dt;
		}

		private static string ToString(System.DateTime dateTime) {
            // MinValue becomes the empty string a new time stamp holds (no date).
            if (dateTime == DateTime.MinValue) { return string.Empty; }
            return dateTime.ToString("yyyy-MM-ddTHH:mm:ss.fff");
		}

		private static System.TimeSpan TimeSpanParse(string time) {
            // Null or unparseable text yields TimeSpan.MinValue, which ToString maps back to null.
            if (time == null) { return TimeSpan.MinValue; }
            System.TimeSpan r = TimeSpan.MinValue;
			try {
                r = TimeSpan.Parse(time);
			} catch {}
            return r;
		}

		private static string ToString(System.TimeSpan time) {
            if (time == TimeSpan.MinValue) { return null; }
            // Only spans shorter than one day are accepted, because a day part would not fit the
            // seven-character field of NoahTimeDifferential.
            if (time.Days != 0) { throw new ArgumentOutOfRangeException(); }
            return time.ToString();
		}
		#endregion

        /// <summary>
        /// Excluded from XML; the raw string in NOAHDateAndTime is what gets saved.
        /// </summary>
        [XmlIgnore()]
		public DateTime DateAndTime
		{
			get { return DateTimeParse(_DateAndTime); }
			set { _DateAndTime = ToString(value); }
		}

        public short LenTimeDifferential {
            get {
                return (short)_TimeDifferential.Length;
            }
            set {
            }
        }
        
        /// <summary>
        /// Stored as a fixed 7-character Unicode field in the binary layout.
        /// </summary>
        [NorsaVel.BinarySerializer.ConstantString(7, CharSet.Unicode)]
        public string NoahTimeDifferential {
            get {
                return this._TimeDifferential;
            }
            set {
                this._TimeDifferential = value;
            }
        }

        [XmlIgnore()]
		private TimeSpan TimeDifferential {
			get { return TimeSpanParse(_TimeDifferential); }
			set { _TimeDifferential = ToString(value); }
		}
    }
}
