namespace NorsaVel.GraphLibrary.WpfHelpers
{
    /// <summary>
    /// Arithmetic operation to apply.
    /// </summary>
    public enum Operation
    {
        Addition,
        Subtraction,
        Multiplication,
        Division
    }

    /// <summary>
    /// Text alignment relative to its anchor point.
    /// </summary>
    public enum TextDirections
    {
        Right,
        Left,
        Center,
        // vsm-514: name the vsm WPF graph (515) gives its frequency labels
        BestFitAlongX = 24576,

        // report-367b: the direction the tone audiogram graph (311) writes its caption in; no
        // counterpart
        Horizontal = 49152,

        // modules-352: the direction the free-style graph (352) writes its labels in
        HorizontalL2R = Horizontal,
        LeftToRight = Horizontal,
        // modules-306: the direction of the noise-reduction graph's (361) axis-picture text; no counterpart
        LowerLeft = 49209,
        // modules-306: names the speech presentation (306) gives (left-ear labels); no counterpart
        RightToLeft = 49212
    }
}
