namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public enum RearrangeMode
    {
        MoveUp,
        MoveDown,
        MoveToTop,
        // Members of the version the callers use (imm2).
        Up = MoveUp,
        Down = MoveDown,
        Top = MoveToTop,
    }
}
