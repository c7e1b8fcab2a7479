/*
 * Two-value ear choice, left or right, declared as a plain enum.
 */
namespace IxbeVel.Pmm.RearPresentation
{
    public enum EarSetting
    {
        Left,
        Right
    }
}
