/*
 * View-model contract whose font and colour flags the extended rich text box checks and clears on
 * each typed input.
 */
namespace NorsaVel.RtfUtility
{
    public interface IRtfDocumentViewModel
    {
        bool TextEntered { get; set; }

        bool FontChanged { get; set; }

        bool ColorChanged { get; set; }

        void SetStatus(IUpdateDocument document);

        void UpdateBindings();
    }
}
