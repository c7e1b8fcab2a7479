/*
 * Models one measured curve for the XML format: a DpIo holds a fixed-size array of points, a
 * timestamp, a comment and a measurement setup, and DpIo6 groups six such curves. Properties use
 * XmlSerializer's DefaultValue attributes and ShouldSerialize methods so that members still at
 * their initial or empty state are left out of the output. Every Int16 in the setup starts at the
 * -32767 marker, so a setup read from XML without those elements keeps the marker.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon;
using BriteMex.Data.Oae.DpCommon200_1XML;
using Boolean=System.Boolean;

namespace BriteMex.Data.Oae.DpIo200_1XML
{
    public class DpIoPoint20 : ArrayOf<DpPoint>
    {
        /// <summary>
        /// Reports a fixed length of 20 points to the ArrayOf base.
        /// </summary>
        protected override int GetSize()
        {
            return 20;
        }
    }

    public class DpIo6 : ArrayOf< DpIo >
    {
        /// <summary>
        /// Reports a fixed length of six DpIo curves to the ArrayOf base.
        /// </summary>
        protected override int GetSize()
        {
            return 6;
        }
    }

    public class DpIoMeasurementSetup : DpIo200_1.TDpIoMeasurementSetup, IBaseElement
    {
        /// <summary>
        /// Marker for an unset Int16 value; each Int16 field below starts at it and its
        /// DefaultValue is the same, so a value that was never set is not written to XML.
        /// </summary>
        private const Int16 ShortDataUndefined = -32767;

        private TMaskSignal maskSignal = TMaskSignal.ms_NoSignal;
        private Int16 maskFreq = ShortDataUndefined;
        private Int16 maskLevel = ShortDataUndefined;
        private TDpNormName norm = new TDpNormName();
        private Int16 frequency = ShortDataUndefined;
        private Int16 f1Startlevel = ShortDataUndefined;
        private Int16 f2Startlevel = ShortDataUndefined;
        private Int16 f1Inc = ShortDataUndefined;
        private Int16 f2Inc = ShortDataUndefined;

        [DefaultValue( TMaskSignal.ms_NoSignal )]
        public TMaskSignal MaskSignal
        {
            get { return (maskSignal); }
            set { maskSignal = value; } 
        }

        [DefaultValue(ShortDataUndefined)]
        public Int16 MaskFreq
        {
            get { return (maskFreq); }
            set { maskFreq = value; }
        }

        [DefaultValue(ShortDataUndefined)]
        public Int16 MaskLevel
        {
            get { return (maskLevel); }
            set { maskLevel = value; }
        }

        public TDpNormName Norm
        {
            get { return norm; }
            set { norm = value; }
        }

        /// <summary>
        /// XmlSerializer calls this to decide whether Norm is written; a norm whose Lenght is 0
        /// adds no element.
        /// </summary>
        public Boolean ShouldSerializeNorm()
        {
            return (norm.Lenght > 0);
        }

        [DefaultValue(ShortDataUndefined)]
        public Int16 Frequency
        {
            get { return (frequency); }
            set { frequency = value; }
        }


        [DefaultValue(ShortDataUndefined)]
        public Int16 F1Startlevel
        {
            get { return (f1Startlevel); }
            set { f1Startlevel = value; }
        }

        [DefaultValue(ShortDataUndefined)]
        public Int16 F2Startlevel
        {
            get { return (f2Startlevel); }
            set { f2Startlevel = value; }
        }

        [DefaultValue(ShortDataUndefined)]
        public Int16 F1Inc
        {
            get { return (f1Inc); }
            set { f1Inc = value; }
        }

        [DefaultValue(ShortDataUndefined)]
        public Int16 F2Inc
        {
            get { return (f2Inc); }
            set { f2Inc = value; }
        }

    }

    public class DpIo : IBaseElement
    {
        private DpIoPoint20 dpIoPoint20 = new DpIoPoint20();
        private TNOAHDateAndTime timestamp = new TNOAHDateAndTime();
        private string curveComment = string.Empty;
        private DpIoMeasurementSetup dpIoMeasurementSetup = new DpIoMeasurementSetup();

        public DpIoPoint20 DpIoPoint20
        {
            get { return (dpIoPoint20); }
            set { dpIoPoint20 = value; }
        }

        /// <summary>
        /// The point array is written only when it holds at least one point, so Count 0 omits the
        /// element.
        /// </summary>
        public bool ShouldSerializeDpIoPoint20()
        {
            return (dpIoPoint20.Count > 0);
        }

        public TNOAHDateAndTime Timestamp
        {
            get { return (timestamp); }
            set { timestamp = value; }
        }

        /// <summary>
        /// Timestamp is written only when it reports itself valid, so a curve with no usable time
        /// carries no timestamp element.
        /// </summary>
        public bool ShouldSerializeTimestamp()
        {
            return (timestamp.IsValid());
        }

        /// <summary>
        /// DefaultValue("") keeps an empty comment out of the XML output.
        /// </summary>
        [DefaultValue( "" )]
        [ConstantString( 81, CharSet.Unicode )]
        public string CurveComment
        {
            get { return (curveComment); }
            set { curveComment = value; }
        }

        /// <summary>
        /// The parameter of the measurement.
        /// </summary>
        public DpIoMeasurementSetup DpIoMeasurementSetup
        {
            get { return (dpIoMeasurementSetup); }
            set { dpIoMeasurementSetup = value; }
        }
        /// <summary>
        /// The setup element is written only when the setup reports itself valid.
        /// </summary>
        public bool ShouldSerializeDpIoMeasurementSetup()
        {
            return (dpIoMeasurementSetup.IsValid());
        }

        /// <summary>
        /// Returns true, if this instance is valid.
        /// <remarks>A instance is valid, if it contains a valid 'DpIoPoint20'
        /// and a valid 'DpIoMeasurementSetup'</remarks>
        /// </summary>
        public bool IsValid()
        {
            // Both parts are required: a valid setup with zero points, or points with an invalid
            // setup, makes the curve invalid.
            return ( dpIoMeasurementSetup.IsValid() && (dpIoPoint20.Count > 0) );
        }

    }
}
