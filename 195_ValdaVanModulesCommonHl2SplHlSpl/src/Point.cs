/*
 * Immutable frequency and level pair implementing IPoint; for frequency 500 and level 20, ToString
 * gives "Frequency = 500, Level = 20".
 */
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter {
    public class Point : IPoint {
        public Point(double frequency, double level) {
            this.Frequency = frequency;
            this.Level = level;
        }

        public double Frequency { get; private set; }

        public double Level { get; private set; }

        public override string ToString() {
            return $"Frequency = {this.Frequency}, Level = {this.Level}";
        }
    }
}
