/*
 * Handler signatures for report commands and for test modality type requests.
 */
namespace BriteMex.Kernel.UI.Forms
{
    public delegate void ReportCommandEventHandler(object sender, ReportCommandEventArgs e);

    public delegate void TestModalityTypeRequestedEventHandler(object sender, TestModalityTypeRequestedEventArgs e);
}
