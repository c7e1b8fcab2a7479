/*
 * Maps each standard sweep test type to the colour its curve is drawn in, exposed read-only. Every
 * instance wraps the same static Mapping of seven entries. RealShiftMid and BerkeleyShift share
 * orange, and looking up an unlisted type throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using IxbeVel.Hit.StandardTestModel.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraph
{
    public class StandardTestCurveColor : ReadOnlyDictionary<StandardSweepTestType, Color>
    {
        static readonly IDictionary<StandardSweepTestType, Color> Mapping = new Dictionary<StandardSweepTestType, Color>()
        {
            {StandardSweepTestType.ReferenceHigh, Colors.Red},
            {StandardSweepTestType.ReferenceMid, Colors.DarkCyan},
            {StandardSweepTestType.ReferenceLow, Colors.Blue},
            {StandardSweepTestType.RealShiftHigh, Colors.Black},
            {StandardSweepTestType.RealShiftMid, Colors.Orange},
            {StandardSweepTestType.BerkeleyShift, Colors.Orange},
            {StandardSweepTestType.Ltass, Colors.Green},
        };

        public StandardTestCurveColor()
            : base(Mapping)
        {
            
        }
    }
}
