namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public enum RearrangeMode
    {
        MoveUp,
        MoveDown,
        MoveToTop
    }
}
