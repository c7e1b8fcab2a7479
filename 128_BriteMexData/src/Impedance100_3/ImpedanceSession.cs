/*
 * Defines the open/close pair for an ETF tube opening and helpers that classify a ThresholdStatus
 * by whether it is automatic, a threshold, or a no-response result.
 */
using System;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using NorsaVel.GenericXmlSerializer;

namespace BriteMex.Data.Impedance100_3
{
    public class TubeOpening
    {
        public TubeOpening()
        {
        }
        public TubeOpening(PressureTimePoint open, PressureTimePoint close)
        {
            Open = open;
            Close = close;
        }
        /// <summary>
        /// Either point may be null when its source entry was invalid.
        /// </summary>
        public PressureTimePoint Open { get; set; }
        public PressureTimePoint Close { get; set; }
    }

    public static class ThresholdStatusUtil
    {
        public static Boolean IsThreshold(this ThresholdStatus status)
        {
            return (status == ThresholdStatus.Auto || status == ThresholdStatus.Manuel);
        }
        public static Boolean IsAuto(this ThresholdStatus status)
        {
            return (status == ThresholdStatus.Auto || status == ThresholdStatus.AutoNR);
        }
        public static Boolean IsNR(this ThresholdStatus status)
        {
            return (status == ThresholdStatus.AutoNR || status == ThresholdStatus.ManuelNR);
        }
        public static Boolean IsTheOne(this ThresholdStatus status)
        {
            return status != ThresholdStatus.NoStatus;
        }
        /// <summary>
        /// A manual result without a threshold maps to NoStatus, so this method never returns
        /// ManuelNR.
        /// </summary>
        public static ThresholdStatus ToStatus(bool auto, bool threshold)
        {
            if (auto)
                return threshold ? ThresholdStatus.Auto : ThresholdStatus.AutoNR;
            return threshold ? ThresholdStatus.Manuel : ThresholdStatus.NoStatus;
        }
    }
}
