namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public enum RearrangeMode
    {
        MoveUp,
        MoveDown,
        MoveToTop,
        // Members of the version the callers use.
        Up = MoveUp,
        Down = MoveDown,
        Top = MoveToTop,
        // Members of the version the presentation (331) uses.
        ToTop = MoveToTop
    }
}
