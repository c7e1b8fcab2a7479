/*
 * Contract for a document that refreshes its own bindings and records whether text was entered.
 */
namespace NorsaVel.RtfUtility
{
    public interface IUpdateDocument
    {
        void UpdateDocumentBindings();

        bool TextEntered { get; set; }
    }
}
