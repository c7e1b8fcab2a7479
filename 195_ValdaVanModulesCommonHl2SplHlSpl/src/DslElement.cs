/*
 * Frequency and level pair passed in per-ear arrays to ComputeTarget.
 */
namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter {
    public struct DslElement {
        public short Freq;
        public double Level;
    }
}
