/*
 * Holds the conversions shared by the SOAE and TEOAE parsers, turning the file format's scaled
 * integers, sample buffers and enums into the model's doubles and enums. Levels are stored as
 * tenths of a dB. A field holding -32767 counts as not set and becomes NaN wherever ParseLevel or
 * a similar scaling helper reads it.
 */
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Oae.TeSeCommon200_1;
using BriteMex.Data.Common;

namespace IxbeVel.Oae.TeSeDataParser
{
    /// <summary>
    /// Base class for the session parsers; T is the aggregate id type carried by the TeSe results
    /// they build.
    /// </summary>
    public abstract class TeSeParser<T> where T : AggregateId
    {
        /// <summary>
        /// Marks a field with no value; the scaling helpers check for it before dividing.
        /// </summary>
        protected const short NON_INITIALIZED_TE_OAE_VALUE = -32767;

        #region Data conversion routines

        /// <summary>
        /// Result values not matched below, including Undefined, give Unknown.
        /// </summary>
        protected IxbeVel.Oae.Interface.MeasurementResult ParseResult(TTeSeCurveResult curveResult)
        {
            IxbeVel.Oae.Interface.MeasurementResult result = IxbeVel.Oae.Interface.MeasurementResult.Unknown;

            switch (curveResult)
            {
                case TTeSeCurveResult.Pass:
                    {
                        result = MeasurementResult.Pass;
                        break;
                    }
                case TTeSeCurveResult.Refer:
                    {
                        result = MeasurementResult.Refer;
                        break;
                    }
                case TTeSeCurveResult.ProbeFitBad:
                    {
                        result = MeasurementResult.ProbeFitBad;
                        break;
                    }
                case TTeSeCurveResult.MeatalContamination:
                    {
                        result = MeasurementResult.MeatalContamination;
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Copies each raw sample unchanged into a new array whose length equals the source count;
        /// no scaling or sentinel check is applied.
        /// </summary>
        protected double[] ParseBuffer(Samples1024 sample1024)
        {
            List<double> list = new List<double>();
            for (int i = 0; i < sample1024.Count; i++)
            {
                list.Add(sample1024[i]);
            }
            return list.ToArray();
        }
        /// <summary>
        /// Converts each spectrum bin through ParseLevel, so a bin of 235 becomes 23.5 dB and a
        /// sentinel bin becomes NaN.
        /// </summary>
        protected double[] ParseSpectrum(Samples256 sample256)
        {
            List<double> list = new List<double>();
            for (int i = 0; i < sample256.Count; ++i)
            {
                list.Add(ParseLevel(sample256[i]));
            }
            return list.ToArray();
        }
        /// <summary>
        /// Divides by 10.0 rather than 10 to keep the fraction: -55 gives -5.5, not -5.
        /// </summary>
        protected double ParseLevel(short levelDb10)
        {
            if (levelDb10 == NON_INITIALIZED_TE_OAE_VALUE)
            {
                return Double.NaN;
            }
            return levelDb10 / 10.0;
        }
        /// <summary>
        /// Only TTrue gives true; TFalse, Undefined and any other value give false.
        /// </summary>
        protected bool ParseBool(TBool tBool)
        {
            if (tBool != TBool.Undefined)
            {
                switch (tBool)
                {
                    case (TBool.TFalse):
                        {
                            return false;
                        }
                    case (TBool.TTrue):
                        {
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }
            }
            return false;
        }
        #endregion
    }
}
