namespace IxbeVel.Pmm.Interface.Hl2Spl
{
    using System.Collections.Generic;
    using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

    /// <summary>
    /// HL curve list which implements <see cref="ICurve"/>
    /// </summary>
    public class HlCurve : List<IPoint>, ICurve
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HlCurve"/> class.
        /// </summary>
        public HlCurve()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HlCurve"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public HlCurve(IEnumerable<IPoint> source)
        {
            // AddRange throws ArgumentNullException when source is null.
            AddRange(source);
        }
    }
}
