// Stand-in for the native template-printing helper (TemplatePrinter): no printing or drawing is done here.

/// <summary>
/// The print calls of the immittance print support (234).
/// </summary>
public static class TemplatePrinter
{
    /// <summary>
    /// Prints (or previews) the page of the browser behind browserUnknown with the print template at templatePath.
    /// Nothing is printed here.
    /// </summary>
    public static unsafe void DoTemplatePrint(void* browserUnknown, bool promptUser, bool preview, char* templatePath)
    {
    }

    /// <summary>
    /// Draws the ActiveX control behind controlUnknown into the device context hdc at the given bounds.
    /// </summary>
    /// <returns>false: nothing is drawn here</returns>
    public static unsafe bool DoPrintActiveXControl(void* controlUnknown, void* hdc, int x, int y, int width, int height)
    {
        return false;
    }
}
