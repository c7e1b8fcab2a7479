/*
 * Defines data types used around ETFP: patient details kept as raw strings, a tube opening built
 * from optional open and close pressure-time points, and that point struct. ETFPTubeOpening takes
 * its time and sign from Open when it is set, otherwise from Close, and only those two points are
 * DataContract members. PressureTimePoint converts implicitly to and from a WPF Point, with time
 * on X and pressure on Y.
 */
using System.Runtime.Serialization;
using System.Windows;
using System;

namespace IxbeVel.Immittance.Interface
{
    public class PatientInfo
    {
        /// <summary>
        /// Stores the values as given; BirthDate stays text and is never parsed here.
        /// </summary>
        public PatientInfo(string id, string lastName, string firstName, string birthDate, string userInitials)
        {
            Id = id;
            LastName = lastName;
            FirstName = firstName;
            BirthDate = birthDate;
            UserInitials = userInitials;
        }

        public string Id { get; private set; }

        public string LastName { get; private set; }

        public string FirstName { get; private set; }

        public string BirthDate { get; private set; }

        public string UserInitials { get; private set; }
    }

    [DataContract]
    public class ETFPTubeOpening
    {
        /// <summary>
        /// Leaves Open and Close null, so Time is NaN and IsPositive is true.
        /// </summary>
        [Obsolete]
        public ETFPTubeOpening() { }
        public ETFPTubeOpening(PressureTimePoint? open, PressureTimePoint? close)
        {
            Open = open;
            Close = close;
        }

        /// <summary>
        /// Copies the two nullable values, which are value types, so the copy shares no state with
        /// its source.
        /// </summary>
        public ETFPTubeOpening(ETFPTubeOpening opening)
        {
            Open = opening.Open;
            Close = opening.Close;
        }

        public double Time
        {
            get
            {
                if (Open.HasValue) { return Open.Value.Time; }
                if (Close.HasValue) { return Close.Value.Time; }
                return Double.NaN;
            }
        }

        [DataMember]
        public PressureTimePoint? Open { get; set; }

        [DataMember]
        public PressureTimePoint? Close { get; set; }

        public bool IsPositive
        {
            get
            {
                if (Open.HasValue) { return Open.Value.Pressure >= 0.0; }
                if (Close.HasValue) { return Close.Value.Pressure >= 0.0; }
                // With neither point set the opening counts as positive, and a pressure of exactly
                // 0 also counts as positive.
                return true;
            }
        }

        public bool IsNegative
        {
            get { return !IsPositive; }
        }
    }

    public struct PressureTimePoint
    {
        private readonly double _pressure;
        private readonly double _time;

        public double Pressure => _pressure;

        public double Time => _time;

        public PressureTimePoint(double pressure, double time)
        {
            _pressure = pressure;
            _time = time;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            // The as-cast yields null for any boxed object that is not a PressureTimePoint, so
            // objects of other types compare unequal.
            PressureTimePoint? p = obj as PressureTimePoint?;
            if (p == null) { return false; }
            var p2 = (PressureTimePoint) p;
            return _time == p2.Time && _pressure == p2.Pressure;
        }

        public bool Equals(PressureTimePoint p)
        {
            return base.Equals((object)p);
        }

        public override int GetHashCode()
        {
            return Time.GetHashCode() ^ Pressure.GetHashCode();
        }

        public static implicit operator Point(PressureTimePoint tp)
        {
            return new Point(tp._time, tp._pressure);
        }

        public static implicit operator PressureTimePoint(Point p)
        {
            // Reading Y as pressure and X as time mirrors the conversion above, so a point comes
            // back unchanged after a round trip.
            return new PressureTimePoint(p.Y, p.X);
        }
    }
}
