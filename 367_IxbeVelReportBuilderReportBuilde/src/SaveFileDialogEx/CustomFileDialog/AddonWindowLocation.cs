namespace IxbeVel.ReportBuilder.ReportBuilder.SaveFileDialogEx.CustomFileDialog
{
    /// <summary>
    /// Where the custom section is placed beside the native file dialog.
    /// </summary>
    public enum AddonWindowLocation
    {
        Right = 0,
        Bottom = 1
    }
}
