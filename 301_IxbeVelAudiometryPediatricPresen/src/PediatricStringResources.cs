namespace IxbeVel.Audiometry.PediatricPresentation
{
    /// <summary>
    /// Names the resource set (PediatricStringResources.resx) that holds the pediatric page header
    /// texts read by enum value ("Enum" + enum name + member).
    /// </summary>
    internal class PediatricStringResources
    {
    }
}
