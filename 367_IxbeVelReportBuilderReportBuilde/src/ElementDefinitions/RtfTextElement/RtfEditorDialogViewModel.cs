/*
 * Backs a resizable rich-text editor dialog. SetRtfText turns incoming RTF into the bound
 * FlowDocument, and edits flip TextEntered, which lives on the IUpdateDocument passed to SetStatus
 * and decides whether Apply is enabled. Apply and OK both convert the document back to RTF and
 * hand it to TextUpdated subscribers, and OK then closes the window through the delegate the host
 * registered. Exceptions a subscriber throws are caught and mapped by type to warning boxes that
 * quote the path from SetFilePath. TextEntered reads and writes through the status object, so
 * SetStatus has to be called before any edit can enable Apply.
 */
using System;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.RtfUtility;
using NorsaVel.WpfMvvm;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement
{
    /// <summary>
    /// Contract through which a host feeds the dialog its RTF, the path quoted in error messages
    /// and the status object, and through which it receives the committed RTF via TextUpdated.
    /// </summary>
    public interface IRtfEditorDialogViewModel : IDialogViewModel, IRtfDocumentViewModel, IDependency
    {
        /// <summary>
        /// Initializes the dialog with the rtf text.
        /// </summary>
        /// <param name="rtfText">rtf text to be visible in rtf Dialog window.</param>
        void SetRtfText(string rtfText);

        /// <summary>
        /// Raised with the edited rtf text when the user applies it.
        /// </summary>
        event EventHandler<string> TextUpdated;

        /// <summary>
        /// Sets filepath, used for error message dialogs.
        /// </summary>
        /// <param name="path"></param>
        void SetFilePath(string path);

        /// <summary>
        /// Assigns a <see cref="IUpdateDocument"/> instance to update status in.
        /// </summary>
        /// <param name="document"></param>
        void SetStatus(IUpdateDocument document);
    }


    /// <summary>
    /// Registered as the implementation of IRtfEditorDialogViewModel, and each GenerateLangText key
    /// matches an accessor in the nested Lang class. The {0} in each message is filled with the
    /// file path.
    /// </summary>
    [RegisterResource("ElementDefinitions/RtfTextElement/Resources.xaml")]
    [RegisterType(typeof(IRtfEditorDialogViewModel))]
    [GenerateLangText("DialogTitle", "Text editor")]
    [GenerateLangText("InvalidFilepathTitle", "Invalid filename for storing text.")]
    [GenerateLangText("InvalidFilepathMessage","The path to the file is empty or contains illegal characters.\r\nCurrent filepath: {0}")]
    [GenerateLangText("TooLongFilepathTitle", "Filepath for storing text is too long.")]
    [GenerateLangText("TooLongFilepathMessage","The path to the file contains too many characters.\r\nCurrent filepath: {0}")]
    [GenerateLangText("FilepathDontExistTitle", "Filepath dont exixt.")]
    [GenerateLangText("FilepathDontExistMessage","The path to the file is not present.\r\n Current filepath: {0}")]
    [GenerateLangText("FileAccessNotPermittedTitle", "File access not permitted.")]
    [GenerateLangText("FileAccessNotPermittedMessage", "The file is either write protected or you dont have permissions to alter it.\r\nCurrent filepath: {0}")]
    public class RtfEditorDialogViewModel : ViewModelBase, IRtfEditorDialogViewModel
    {
        /// <summary>
        /// Used only to show warning boxes when a commit fails.
        /// </summary>
        private readonly IDialogService _dialogService;
        /// <summary>
        /// One converter instance works both ways: RTF to FlowDocument in SetRtfText and
        /// FlowDocument back to RTF in CommitRtfText.
        /// </summary>
        private readonly FlowDocumentToRtfConverter _flowDocumentToRtfConverter;
        /// <summary>
        /// Null until SetStatus is called. While it is null, TextEntered reads as false and
        /// assigned values are dropped, so Apply stays disabled.
        /// </summary>
        private IUpdateDocument _textBoxStatus;
        /// <summary>
        /// Set by the hosting window and invoked by OK only after a successful commit.
        /// </summary>
        private Action _windowCloseDelegate;
        /// <summary>
        /// Used only to fill the {0} placeholder of the warning messages. No file is read or
        /// written with it here.
        /// </summary>
        string _filePath;
        /// <summary>
        /// Gets or sets true if content is entered in text area.
        /// </summary>
        public bool TextEntered
        {
            get
            {
                return _textBoxStatus != null && _textBoxStatus.TextEntered;
            }
            set
            {
                if (_textBoxStatus != null)
                {
                    _textBoxStatus.TextEntered = value;
                }

                // Runs even when there is no status object, so assigning true still refreshes
                // ContainsContent from the current document.
                UpdateContainsContentStatus(value);
            }
        }

        public event EventHandler<string> TextUpdated;

        public string Title
        {
            get
            {
                return Lang.DialogTitle();
            }
        }

        public string IconUri
        {
            get
            {
                return null;
            }
        }

        public bool CanResize
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The opening size of 700 by 500 is larger than the minimum size of 650 by 300 declared
        /// below.
        /// </summary>
        public double InitialHeight
        {
            get
            {
                return 500;
            }
        }

        public double InitialWidth
        {
            get
            {
                return 700;
            }
        }

        public double MinHeight
        {
            get
            {
                return 300;
            }
        }

        public double MinWidth
        {
            get
            {
                return 650;
            }
        }

        public bool FontChanged
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool ColorChanged
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Set to true by the Document setter when the document has text. It is recalculated to
        /// true or false only when TextEntered is assigned true.
        /// </summary>
        public bool ContainsContent
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }
        public FlowDocument Document
        {
            get
            {
                return GetValue<FlowDocument>();
            }
            set
            {
                SetValue(value);
                // This only ever raises the flag and never clears it, so loading an empty document
                // leaves ContainsContent at its previous value.
                if (Util.DocumentContainsText(value))
                {
                    ContainsContent = true;
                }
            }
        }

        public ICommand OKCommand
        {
            get;
            private set;
        }

        public ICommand ApplyCommand
        {
            get;
            private set;
        }

        public RtfEditorDialogViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;
            _flowDocumentToRtfConverter = new FlowDocumentToRtfConverter();
            
            // Apply is enabled only while TextEntered is true, that is, only while there are
            // uncommitted edits. OK has no can-execute check and is always available.
            ApplyCommand = new DelegateCommand(this, ApplyCommandExecute, CanApplyCommandExecute);
            OKCommand = new DelegateCommand(OKCommandExecute);
        }

        public void SetRtfText(string rtfText)
        {
            // The cast assumes the converter returns a FlowDocument for RTF input.
            Document = (FlowDocument)_flowDocumentToRtfConverter.Convert(rtfText, typeof(FlowDocument), null, null);
            UpdateBindings();
            // Cleared after loading so the freshly loaded text does not count as an edit and Apply
            // starts out disabled. Assigning false leaves ContainsContent as the Document setter
            // left it.
            TextEntered = false;
        }

        public void SetFilePath(string path)
        {
            _filePath = path;
        }

        public void SetStatus(IUpdateDocument document)
        {
            _textBoxStatus = document;
        }
        /// <summary>
        /// Closing is never blocked, even when edits have not been committed.
        /// </summary>
        public bool CanWindowClose()
        {
            return true;
        }

        public void RegisterWindowCloseDelegate(Action windowCloseDelegate)
        {
            _windowCloseDelegate = windowCloseDelegate;
        }

        public void UpdateBindings()
        {
            // Does nothing when no status object has been set.
            _textBoxStatus?.UpdateDocumentBindings();
        }

        /// <summary>
        /// Acts only on true. When false is assigned after a load or a commit, ContainsContent
        /// keeps its value.
        /// </summary>
        private void UpdateContainsContentStatus(bool textEntered)
        {
            if (textEntered)
            {
                if (Util.DocumentContainsText(Document))
                {
                    ContainsContent = true;
                }
                else
                {
                    ContainsContent = false;
                }
            }
        }

        private void OKCommandExecute()
        {
            // A failed commit leaves the dialog open so the user can correct the problem and try
            // again.
            if (CommitRtfText())
            {
                _windowCloseDelegate?.Invoke();
            }
        }

        private void ApplyCommandExecute()
        {
            CommitRtfText();
        }

        private bool CanApplyCommandExecute()
        {
            if (TextEntered)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false only when a TextUpdated subscriber throws. Successful delivery returns
        /// true, and so does a null conversion result.
        /// </summary>
        private bool CommitRtfText()
        {
            
            // The current document is converted back to an RTF string with the same converter that
            // loaded it.
            var rtfData = (string) _flowDocumentToRtfConverter.ConvertBack(Document, typeof(string), null, null);

            // When the conversion yields null, no event is raised, TextEntered is not reset, and
            // the method still returns true, so OK closes the window.
            if (rtfData != null)
            {
                try
                {
                    TextUpdated?.Invoke(this, rtfData);
                    // Cleared only after every subscriber has returned without throwing. This
                    // disables Apply until the next edit.
                    TextEntered = false;
                }
                catch (Exception e)
                {
                    // Order matters here. PathTooLongException and DirectoryNotFoundException
                    // derive from IOException, so they must be tested before the IOException
                    // branch or they would get the access message.
                    if (e is ArgumentNullException ||
                        e is ArgumentException ||
                        e is NotSupportedException)
                    {
                        _dialogService.ShowWarningMessageBox(Lang.InvalidFilepathTitle(), Lang.InvalidFilepathMessage(_filePath));
                    }
                    else if (e is PathTooLongException)
                    {
                        _dialogService.ShowWarningMessageBox(Lang.TooLongFilepathTitle(), Lang.TooLongFilepathMessage(_filePath));
                    }
                    else if (e is DirectoryNotFoundException)
                    {
                        _dialogService.ShowWarningMessageBox(Lang.FilepathDontExistTitle(), Lang.FilepathDontExistMessage(_filePath));
                    }
                    else if (e is UnauthorizedAccessException || e is SecurityException || e is IOException)
                    {
                        _dialogService.ShowWarningMessageBox(Lang.FileAccessNotPermittedTitle(), Lang.FileAccessNotPermittedMessage(_filePath));
                    }
                    // Every caught exception returns false. An exception type that is not listed
                    // shows no box at all.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each accessor fetches its key from the resources and throws InvalidOperationException if
        /// the key is missing. The message accessors format the value with the path; for example,
        /// InvalidFilepathMessage(@"C:\r.rtf") yields text that ends in "Current filepath:
        /// C:\r.rtf".
        /// </summary>
        [ExcludeFromCodeCoverage]
        static class Lang
        {
            public static string DialogTitle()
            {
                var value = _rm.GetString("DialogTitle");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DialogTitle");
                }
                return value;
            }
            public static string InvalidFilepathTitle()
            {
                var value = _rm.GetString("InvalidFilepathTitle");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: InvalidFilepathTitle");
                }
                return value;
            }
            public static string InvalidFilepathMessage(object p0)
            {
                var value = _rm.GetString("InvalidFilepathMessage");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: InvalidFilepathMessage");
                }
                return string.Format(value, p0);
            }
            public static string TooLongFilepathTitle()
            {
                var value = _rm.GetString("TooLongFilepathTitle");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: TooLongFilepathTitle");
                }
                return value;
            }
            public static string TooLongFilepathMessage(object p0)
            {
                var value = _rm.GetString("TooLongFilepathMessage");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: TooLongFilepathMessage");
                }
                return string.Format(value, p0);
            }
            public static string FilepathDontExistTitle()
            {
                var value = _rm.GetString("FilepathDontExistTitle");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: FilepathDontExistTitle");
                }
                return value;
            }
            public static string FilepathDontExistMessage(object p0)
            {
                var value = _rm.GetString("FilepathDontExistMessage");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: FilepathDontExistMessage");
                }
                return string.Format(value, p0);
            }
            public static string FileAccessNotPermittedTitle()
            {
                var value = _rm.GetString("FileAccessNotPermittedTitle");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: FileAccessNotPermittedTitle");
                }
                return value;
            }
            public static string FileAccessNotPermittedMessage(object p0)
            {
                var value = _rm.GetString("FileAccessNotPermittedMessage");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: FileAccessNotPermittedMessage");
                }
                return string.Format(value, p0);
            }
            /// <summary>
            /// Bound to typeof(RtfEditorDialogViewModel), so lookups read the resources named after
            /// that class.
            /// </summary>
            static readonly global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager(typeof(RtfEditorDialogViewModel));
        }
    }
}
