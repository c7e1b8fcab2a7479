namespace IxbeVel.Audiometry.SiSiPresentation
{
    /// <summary>
    /// Names the resource set (SiSiResources.resx) that holds the SISI element texts read by enum
    /// value ("Enum" + enum name + member).
    /// </summary>
    internal class SiSiResources
    {
    }
}
