using System.Windows.Documents;
using NorsaVel.RtfSplitter;
using NorsaVel.RtfUtility;

namespace BriteMex.Kernel.UI.WpfControls
{
    /// <summary>
    /// The user's own (private) comment of the session journal, as plain text to edit; the other
    /// parts of the journal are kept as they are.
    /// </summary>
    public class UserCommentsViewModel : DialogViewModelBase
    {
        private readonly RtfSplitter splitter = new RtfSplitter();
        private string text = string.Empty;

        public string Text
        {
            get { return text; }
            set
            {
                if (text == value)
                    return;
                text = value ?? string.Empty;
                TextEntered = true;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// True once the user changed the comment.
        /// </summary>
        public bool TextEntered { get; private set; }

        /// <summary>
        /// Takes the journal (RTF); its private comment becomes the text to edit.
        /// </summary>
        public void SetJournal(string journalRtf)
        {
            splitter.Initialize(journalRtf ?? string.Empty);
            var document = (FlowDocument)new FlowDocumentToRtfConverter().Convert(splitter.GetCommentForPlugin("Private"), typeof(FlowDocument), null, null);
            text = new TextRange(document.ContentStart, document.ContentEnd).Text;
            TextEntered = false;
            OnPropertyChanged("Text");
        }

        /// <summary>
        /// The journal (RTF) with the edited private comment.
        /// </summary>
        public string GetJournal()
        {
            return splitter.SetPrivateComment(text);
        }
    }
}
