/*
 * Holds one row of the curve legend: a curve number and colour, plus nullable SII, expected and
 * measured levels and two text fields, all stored through the base class's GetValue/SetValue. The
 * short constructor builds a blank row with only number and colour. The long constructor fills
 * every field at once.
 */
namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearLegend
{
    using System.Windows.Media;

    using NorsaVel.WpfMvvm;

    using JetBrains.Annotations;

    public class LegendRowItem : ViewModelBase
    {
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public int CurveNumber { get => GetValue<int>(); set => SetValue(value); }

        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public Brush CurveColor { get => GetValue<Brush>(); set => SetValue(value); }

        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public double? SiiValue { get => GetValue<double?>(); set => SetValue(value); }

        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public double? ExpectedLevel { get => GetValue<double?>(); set => SetValue(value); }

        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public double? MeasuredLevel { get => GetValue<double?>(); set => SetValue(value); }

        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public string TargetRule { get => GetValue<string>(); set => SetValue(value); }

        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public string SignalType { get => GetValue<string>(); set => SetValue(value); }

        /// <summary>
        /// Placeholder row: the explicit nulls mark it as having no data, which is what the legend
        /// view model's visibility check tests for on the SII and level fields.
        /// </summary>
        public LegendRowItem(int curveNo, Brush curveColor)
        {
            CurveNumber = curveNo;
            CurveColor = curveColor;
            SiiValue = null;
            ExpectedLevel = null;
            MeasuredLevel = null;
            TargetRule = null;
            SignalType = null;
        }

        /// <summary>
        /// The int siiValue is widened into the double? property, and both levels are stored
        /// exactly as given; any rounding has to happen before this call.
        /// </summary>
        public LegendRowItem(int curveNo, Brush curveColor, int siiValue, double expectedLevel, double measLevel, string targetRule, string signalType)
        {
            CurveNumber = curveNo;
            CurveColor = curveColor;
            SiiValue = siiValue;
            ExpectedLevel = expectedLevel;
            MeasuredLevel = measLevel;
            TargetRule = targetRule;
            SignalType = signalType;
        }
    }
}
