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
        // Name the vsm WPF graph (515) gives its frequency labels
        BestFitAlongX = 24576,

        // The direction the tone audiogram graph (311) writes its caption in; no
        // counterpart
        Horizontal = 49152,

        // The direction the free-style graph (352) writes its labels in
        HorizontalL2R = Horizontal,
        LeftToRight = Horizontal,
        // The direction of the noise-reduction graph's (361) axis-picture text; no counterpart
        LowerLeft = 49209,
        // Names the speech presentation (306) gives (left-ear labels); no counterpart
        RightToLeft = 49212
    }
}
