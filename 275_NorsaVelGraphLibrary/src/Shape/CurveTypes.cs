namespace NorsaVel.GraphLibrary.Shape
{
    /// <summary>
    /// How consecutive points are joined: straight lines, smoothed lines or steps.
    /// </summary>
    public enum CurveTypes
    {
        Normal,
        Smooth,
        Step,

        // The names the Pmm presentations (349) use
        Line = Normal,
        Linear = Normal,
        Line_Step = Step,
        SymmetricStep = Step,
        UsedUgStep = Step,
        Centered = Smooth,
        UsedUgFirstDerivative = Smooth,
        Curve = Smooth,
        Spline = Smooth,
        Cspline = Smooth,
        // Members of the version the callers use (imm2; Straight also 298).
        Polyline = Normal,
        Connect = Normal,
        Straight = Normal,
        Flat = Normal,
        // The stair curves of the vsm WPF graph (515); the step here is centred on each
        // point, so both directions draw the same
        Stairs = Step,
        StairsReverse = Step,
        // The free-style graph (352) joins its points with straight lines
        PointConnector = Normal,
        // The smooth curves of the REAR graph (364)
        Cubic = Smooth,
        MonotoneSpline = Smooth,
        // The noise-reduction graph (361) joins its points with straight lines
        Polygonal = Normal,
        // Members of the version the presentation (331) uses.
        None = Normal,
        Ungrouped = Normal,
        Vertical = Normal,
        MovingTail = Normal,
        Absorbance = 36864,
        AbsorbanceShadow = 36865,
        // Members of the version the reports (332) use.
        straight = Normal
    }

    /// <summary>
    /// Whether the ends of a curve are left open or joined to close the shape.
    /// </summary>
    public enum EndPointMode
    {
        Open,
        Close
    }

    /// <summary>
    /// Vertical span of values at a single X, for example a band.
    /// </summary>
    public interface IRangePoint
    {
        double X { get; }
        double YMin { get; }
        double YMax { get; }
    }
}
