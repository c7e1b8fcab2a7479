/*
 * Holds one display row of the dynamic tymp table. The row is built once from a test's derived
 * values and cannot be changed afterward because every setter is private. The constructor rounds
 * the measured values for display: ear canal volume and static compliance to one decimal place and
 * tympanometric width to a whole number. Peak pressure and probe are kept as given.
 */
using System;

using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.Reporting.TympTable
{
    public class TympTableDynamicRowVm : ViewModelBase
    {
        public short CurveNumber
        {
            get => GetValue<short>();
            private set => SetValue(value);
        }

        public Ear Ear
        {
            get => GetValue<Ear>();
            private set => SetValue(value);
        }

        public double? TympPeakPresure
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double EarCanalVolume
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double? StaticCompliance
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double? TympanometricWidth
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public string CurveType
        {
            get => GetValue<string>();
            private set => SetValue(value);
        }

        public double Probe
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public bool IsPrimary
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }


        public TympTableDynamicRowVm(short curveNumber,
                                     Ear ear,
                                     double tympPeakPressure,
                                     double earCanalVolume,
                                     double staticCompliance,
                                     double tympanometricWidth,
                                     TympType? curveType,
                                     double probe,bool isPrimary=false)
        {
            CurveNumber = curveNumber;
            Ear = ear;
            TympPeakPresure = tympPeakPressure;
            EarCanalVolume = Math.Round(earCanalVolume, 1);
            StaticCompliance = Math.Round(staticCompliance, 1);
            // Math.Round uses round-half-to-even, so a width of 12.5 becomes 12 and 13.5 becomes
            // 14.
            TympanometricWidth = Math.Round(tympanometricWidth);
            Probe = probe;
            IsPrimary = isPrimary;
            // Unclassified is shown as a dash; a null type passes this check, and
            // Nullable.ToString then yields an empty string.
            CurveType = curveType != TympType.Unclassified ? curveType.ToString() : "-";
        }
    }
}
