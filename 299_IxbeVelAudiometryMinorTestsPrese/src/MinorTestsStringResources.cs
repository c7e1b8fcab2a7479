namespace IxbeVel.Audiometry.MinorTestsPresentation
{
    /// <summary>
    /// Names the resource set (MinorTestsStringResources.resx) that holds the minor test result
    /// texts read by enum value ("Enum" + enum name + member).
    /// </summary>
    internal class MinorTestsStringResources
    {
    }
}
