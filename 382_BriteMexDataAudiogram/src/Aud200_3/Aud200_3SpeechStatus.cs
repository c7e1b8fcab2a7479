/*
 * Holds speech audiogram point statuses as single bytes, grouped into rows of 24 points and grids
 * of 12, 18 or 36 rows. Implicit conversions let one status pass between the wrapper, TPointStatus
 * and byte, so callers can assign any of the three directly.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud200_3
{
    using IxbeVel.XmlActionSerializer.Interface;
    /// <summary>
    /// Any byte is accepted, so IsValid reports true for every status.
    /// </summary>
    public class TSpeechPointStatus : IBaseElement
    {
        private Byte status;

        public Byte Status
        {
            get { return status; }
            set { status = value; }
        }

        #region IBaseElement Members

        public bool IsValid()
        {
            return true;
        }
        #endregion

        public static implicit operator TSpeechPointStatus(TPointStatus ps)
        {
            return new TSpeechPointStatus() { status = (byte)ps };
        }

        /// <summary>
        /// Converting a null wrapper to TPointStatus or byte throws NullReferenceException, because
        /// Status is read from it.
        /// </summary>
        public static implicit operator TPointStatus(TSpeechPointStatus val)
        {
            return (TPointStatus)val.Status;
        }

        public static implicit operator TSpeechPointStatus(byte ps)
        {
            return new TSpeechPointStatus() { status = ps };
        }

        public static implicit operator byte(TSpeechPointStatus val)
        {
            return val.Status;
        }
    }

    public class TSpeechPointStatus24 : ArrayOf<TSpeechPointStatus>, IBaseElement
    {
        protected override int GetSize()
        {
            return 24;
        }

        /// <summary>
        /// Reports valid whatever the 24 statuses hold.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }
    }

    public class TSpeechAudiogramStatus12 : ArrayOf<TSpeechPointStatus24>
    {
        protected override int GetSize()
        {
            return 12;
        }
    }

    public class TSpeechDLAudiogramStatus : ArrayOf<TSpeechPointStatus24>
    {
        protected override int GetSize()
        {
            return 36;
        }
    }

    public class TSpeechSRTAudiogramStatus : ArrayOf<TSpeechPointStatus24>
    {
        protected override int GetSize()
        {
            return 18;
        }
    }
}
