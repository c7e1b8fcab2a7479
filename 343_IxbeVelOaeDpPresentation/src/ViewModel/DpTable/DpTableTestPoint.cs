/*
 * Holds one row of a DP table: Frequency, GM, L1, L2, DP1, DP2, NoiseFloor, SNR and a
 * DpPointResult, each kept through the base class's GetValue/SetValue. Equals gives the row value
 * equality, which DpTableItem uses to compare its point lists position by position.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.Oae.DpModel.Interface;
using System;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpTable
{
    
    public class DpTableTestPoint : ViewModelBase, IEquatable<DpTableTestPoint>
    {
        public double Frequency
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double GM
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double L1
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double L2
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double DP1
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double DP2
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double NoiseFloor
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double SNR
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public DpPointResult Result
        {
            get => GetValue<DpPointResult>();
            set => SetValue(value);
        }

        /// <summary>
        /// Kept apart from Result and not part of Equals.
        /// </summary>
        public String ResultText
        {
            get => GetValue<String>();
            set => SetValue(value);
        }

        /// <summary>
        /// Each double must match exactly, so 1000.0 and 1000.0000001 make the rows unequal.
        /// ResultText is not compared, so two rows with the same Result but different text count as
        /// equal.
        /// </summary>
        public bool Equals(DpTableTestPoint testPoint)
        {
            if ((this.Frequency == testPoint.Frequency) && (this.GM == testPoint.GM) &&
                (this.L1 == testPoint.L1) && (this.L2 == testPoint.L2) &&
                (this.DP1 == testPoint.DP1) && (this.DP2 == testPoint.DP2) &&
                (this.NoiseFloor == testPoint.NoiseFloor) && (this.SNR == testPoint.SNR) &&
                (this.Result == testPoint.Result)
            )
            {
                return true;
            }
            return false;
        }
    }
}
