/*
 * Signature for handlers told the sender and the current test modality.
 */
namespace BriteMex.Plugin.Vsm.VsmTypes
{
    public delegate void TestModalityEventHandler(object sender, TestModalityEventArgs e);
}
