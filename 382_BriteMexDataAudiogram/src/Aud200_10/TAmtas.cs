using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud200_10
{
    /// <summary>
    /// A class for non left/right elements -  appear as simple types
    /// </summary>
    public class AmtasClass : ICloneable
    {
        /// <summary>
        /// Initalizes all fields to default
        /// </summary>
        public AmtasClass()
        {
            AmtasSeverity = AmtasSeverity.Default;
            AmtasConfiguration = AmtasConfiguration.Default;
            AmtasIndication = AmtasIndication.Default;
            AmtasSymmetry = AmtasSymmetry.Default;
        }

        /// <summary>
        /// Gets if the enumerations are all default
        /// </summary>
        /// <returns>True if fields are all default</returns>
        public bool IsEmpty()
        {
            // Empty only when all four enumerations are still at their Default value.
            return AmtasSeverity == AmtasSeverity.Default && AmtasConfiguration == AmtasConfiguration.Default && AmtasIndication == AmtasIndication.Default && AmtasSymmetry == AmtasSymmetry.Default;
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this object
        /// </summary>
        public object Clone()
        {
            // A shallow copy is enough here because every member is a value-type enumeration.
            return this.MemberwiseClone();
        }

        #endregion

        /// <summary>
        /// Severity
        /// </summary>
        public AmtasSeverity AmtasSeverity { get; set; }
        /// <summary>
        /// Configuration
        /// </summary>
        public AmtasConfiguration AmtasConfiguration { get; set; }
        /// <summary>
        /// Indication
        /// </summary>
        public AmtasIndication AmtasIndication { get; set; }
        /// <summary>
        /// Symmetry
        /// </summary>
        public AmtasSymmetry AmtasSymmetry { get; set; }
    }

    /// <summary>
    ///  Contains values and percentiles
    /// </summary>
    public class AmtasQualityValuePercentile
    {
        /// <summary>
        /// Initalizes all fields
        /// </summary>
        public AmtasQualityValuePercentile()
        {
            Value = 0.0;
            Percentile = 0.0;
        }

        /// <summary>
        /// Gets if all values are default
        /// </summary>
        /// <returns>True if fields are all default</returns>
        public bool IsEmpty()
        {
            // Uses exact comparison with 0.0. Any non-zero value, however small, makes the entry
            // count as non-empty.
            return Value == 0.0 && Percentile == 0.0;
        }

        /// <summary>
        /// Value
        /// </summary>
        public double Value { get; set; }
        /// <summary>
        /// Percentile
        /// </summary>
        public double Percentile { get; set; }
    }


    /// <summary>
    /// Contains AMTAS Test/Retest Reliability Assessment quality values and percentiles.
    /// </summary>
    public class AmtasQualityAssessment
    {
        /// <summary>
        /// Initalizes all fields
        /// </summary>
        public AmtasQualityAssessment()
        {
            // All nine entries are created so that IsEmpty can call each one without checking for
            // null.
            PredictedAvgAbsDifference = new AmtasQualityValuePercentile();
            MaskerAlertRate = new AmtasQualityValuePercentile();
            TimePerTrial = new AmtasQualityValuePercentile();
            FalseAlarmRate = new AmtasQualityValuePercentile();
            TestRetestAvgDifference = new AmtasQualityValuePercentile();
            QcFailRate = new AmtasQualityValuePercentile();
            AbgAbove50 = new AmtasQualityValuePercentile();
            BagBelowMinus10 = new AmtasQualityValuePercentile();
            AverageAbg = new AmtasQualityValuePercentile();

        }

        /// <summary>
        /// Gets if all values are default
        /// </summary>
        /// <returns>True if fields are all default</returns>
        public bool IsEmpty()
        {
            // Throws if any entry has been set to null.
            return PredictedAvgAbsDifference.IsEmpty()
                   && MaskerAlertRate.IsEmpty()
                   && TimePerTrial.IsEmpty()
                   && FalseAlarmRate.IsEmpty()
                   && TestRetestAvgDifference.IsEmpty()
                   && QcFailRate.IsEmpty()
                   && AbgAbove50.IsEmpty()
                   && BagBelowMinus10.IsEmpty()
                   && AverageAbg.IsEmpty();
        }

        /// <summary>
        /// Predicted Average Absolute Difference
        /// </summary>
        public AmtasQualityValuePercentile PredictedAvgAbsDifference { get; set; }
        /// <summary>
        /// Masker Alert Rate
        /// </summary>
        public AmtasQualityValuePercentile MaskerAlertRate { get; set; }
        /// <summary>
        /// Time Per Trial
        /// </summary>
        public AmtasQualityValuePercentile TimePerTrial { get; set; }
        /// <summary>
        /// False Alarm Rate
        /// </summary>
        public AmtasQualityValuePercentile FalseAlarmRate { get; set; }
        /// <summary>
        /// Test-Retest Average Difference
        /// </summary>
        public AmtasQualityValuePercentile TestRetestAvgDifference { get; set; }
        /// <summary>
        /// QC Fail Rate
        /// </summary>
        public AmtasQualityValuePercentile QcFailRate { get; set; }
        /// <summary>
        /// Abg above 50%
        /// </summary>
        public AmtasQualityValuePercentile AbgAbove50 { get; set; }
        /// <summary>
        /// Abg below -10%
        /// </summary>
        public AmtasQualityValuePercentile BagBelowMinus10 { get; set; }
        /// <summary>
        /// Average Abg
        /// </summary>
        public AmtasQualityValuePercentile AverageAbg { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this object
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone is shallow, so the clone shares all nine value objects with the
            // source. The Amtas copy constructor therefore does not fully separate them.
            return this.MemberwiseClone();
        }

        #endregion
    }
    /// <summary>
    /// Contains AMTAS results and Test Reliability Assessment quality values and percentiles.
    /// </summary>
    public class Amtas : ICloneable
    {
        /// <summary>
        /// Initalizes all fields with default values
        /// </summary>
        public Amtas()
        {
            AmtasClassLeft = new AmtasClass();
            AmtasClassRight = new AmtasClass();
            AmtasQualityAssessment = new AmtasQualityAssessment();
        }

        /// <summary>
        /// Initalizes all fields with a copy
        /// </summary>
        public Amtas(Amtas amtas)
        {
            // A null argument gives the same defaults as the parameterless constructor.
            if (null != amtas)
            {
                // The copy throws if any member of the source has been set to null.
                AmtasClassLeft = (AmtasClass)amtas.AmtasClassLeft.Clone();
                AmtasClassRight = (AmtasClass)amtas.AmtasClassRight.Clone();
                AmtasQualityAssessment = (AmtasQualityAssessment)amtas.AmtasQualityAssessment.Clone();
            }
            else
            {
                AmtasClassLeft = new AmtasClass();
                AmtasClassRight = new AmtasClass();
                AmtasQualityAssessment = new AmtasQualityAssessment();
            }
        }

        /// <summary>
        /// Gets if all amtas classes and AmtasQualityAssessment are empty
        /// </summary>
        /// <returns>True if amtas classes and AmtasQualityAssessment are empty</returns>
        public bool IsEmpty()
        {
            return AmtasClassLeft.IsEmpty()
                   && AmtasClassRight.IsEmpty()
                   && AmtasQualityAssessment.IsEmpty();
        }

        /// <summary>
        /// Class for AMTAS results for Left side
        /// </summary>
        public AmtasClass AmtasClassLeft { get; set; }

        /// <summary>
        /// Class for AMTAS results for Right side
        /// </summary>
        public AmtasClass AmtasClassRight { get; set; }
        /// <summary>
        /// Member class for AMTAS Quality Assessment
        /// </summary>
        public AmtasQualityAssessment AmtasQualityAssessment { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this object
        /// </summary>
        public object Clone()
        {
            // Goes through the copy constructor, so the left and right classes are independent
            // copies, but the quality values underneath are still shared.
            return new Amtas(this);
        }

        #endregion
    }
}
