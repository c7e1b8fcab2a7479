/*
 * Adds the mask and norm settings to the shared DP-gram measurement setup, so one XML element
 * holds what the binary format splits between the setup and the curve record. The session
 * converter fills these four properties separately from CopyMeasurementSetup. Defaults are set on
 * the fields and repeated in DefaultValue attributes, which lets XmlSerializer leave out values
 * that were never changed.
 */
using System.ComponentModel;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon;
using BriteMex.Data.Oae.DpGram200_1;

namespace BriteMex.Data.Oae.DpGram200_1XML
{
    public class DpGramMeasurementSetup : TDpGramMeasurementSetup, IBaseElement
    {
        #region Constants and Fields

        private TMaskSignal maskSignal = TMaskSignal.ms_NoSignal;
        /// <summary>
        /// -32767 must stay equal to the DefaultValue on MaskFreq, or an unset value would be
        /// written to XML; the same holds for maskLevel.
        /// </summary>
        private short maskFreq = -32767;
        private short maskLevel = -32767;
        private TDpNormName norm = new TDpNormName();

        #endregion Constants and Fields

        #region Public Properties

        [DefaultValue(TMaskSignal.ms_NoSignal)]
        public TMaskSignal MaskSignal
        {
            get
            {
                return this.maskSignal;
            }
            set
            {
                this.maskSignal = value;
            }
        }

        [DefaultValue((short)-32767)]
        public short MaskFreq
        {
            get
            {
                return this.maskFreq;
            }
            set
            {
                this.maskFreq = value;
            }
        }

        [DefaultValue((short)-32767)]
        public short MaskLevel
        {
            get
            {
                return this.maskLevel;
            }
            set
            {
                this.maskLevel = value;
            }
        }

        public TDpNormName Norm
        {
            get
            {
                return this.norm;
            }
            set
            {
                this.norm = value;
            }
        }
        #endregion

        #region Public Methods

        public bool ShouldSerializeNorm()
        {
            return this.norm.Lenght > 0;
        }

        #endregion
    }
}
