/*
 * A dialog view model that asks for a custom element's name and enables saving only when the name
 * is not blank and no file of that name exists. On save it records OK and closes the window
 * through a delegate that the hosting window registers. The save command's can-execute check also
 * sets or clears ErrorMsg, so validation and the shown message stay in step each time that check
 * runs. Lang reads localized strings and throws when a key is missing.
 */
using Jalvetro.Tools.CustomTool.Interface;
using Jalvetro.Framework.DialogService.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Storage;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(ICustomElementSaveDialogVM))]
    [GenerateLangText("Title", "Save custom element")]
    [GenerateLangText("ErrorMsg_FilenameExist", "An element with that name already exists.")]
    public class CustomElementSaveDialogVM : ViewModelBase, ICustomElementSaveDialogVM
    {
        /// <summary>
        /// Close action supplied by the window host; it stays null until
        /// RegisterWindowCloseDelegate is called.
        /// </summary>
        private Action _windowCloseDelegate;
        private readonly ICustomElementFileHandler _customElementFileHandler;

        public string ElementName
        {
            get
            {
                return GetValue<string>();
            }

            set
            {
                SetValue(value);
            }
        }

        public string ErrorMsg
        {
            get
            {
                return GetValue<string>();
            }

            set
            {
                SetValue(value);
            }
        }

        public JalvetroMessageBoxResult DialogResult { get; private set; }

        public bool CanResize => false;


        public bool CanWindowClose()
        {
            return true;
        }

        public string IconUri => null;
       
        public double InitialHeight => 140;

        public double InitialWidth => 400;

        public double MinHeight => 140;

        public double MinWidth => 400;

        public string Title => Lang.Title();

        public ICommand SaveCommand { get; private set; }

        public CustomElementSaveDialogVM(ICustomElementFileHandler customElementFileHandler)
        {
            _customElementFileHandler = customElementFileHandler;
            // Starts as Cancel and only SaveCommandExecuted turns it into OK, so closing the
            // window any other way reports a cancel.
            DialogResult = JalvetroMessageBoxResult.Cancel;
            SaveCommand = new DelegateCommand(this, SaveCommandExecuted, SaveCommandCanExecute);
        }
        

        public void RegisterWindowCloseDelegate(Action windowCloseDelegate)
        {
            _windowCloseDelegate = windowCloseDelegate;
        }
      

        private void SaveCommandExecuted()
        {
            DialogResult = JalvetroMessageBoxResult.OK;
            // Null-conditional, so saving before a close delegate is registered sets OK but leaves
            // the window open.
            _windowCloseDelegate?.Invoke();
        }

        private bool SaveCommandCanExecute()
        {
            // Cleared first so a name that has become valid no longer shows the earlier
            // duplicate-name message.
            ErrorMsg = null;
            var result = true;

            // Empty or whitespace-only names disable saving without showing any error text.
            if(string.IsNullOrWhiteSpace(ElementName))
                return false;

            // The name is checked exactly as typed, untrimmed; a match disables saving and shows
            // the duplicate message.
            if(_customElementFileHandler.FileExists(ElementName))
            {
                ErrorMsg = Lang.ErrorMsg_FilenameExist();
                result = false;
            }

            return result;
        }

        [ExcludeFromCodeCoverage]
        static class Lang
        {
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.CustomElementSaveDialogVM", typeof(CustomElementSaveDialogVM).Assembly);

            public static string Title()
            {
                string result = _rm.GetString("Title");
                // A missing resource key fails loudly instead of yielding a null title.
                if (result == null) throw new System.InvalidOperationException("Could not find string resource with key: Title");
                return result;
            }

            public static string ErrorMsg_FilenameExist()
            {
                string result = _rm.GetString("ErrorMsg_FilenameExist");
                if (result == null) throw new System.InvalidOperationException("Could not find string resource with key: ErrorMsg_FilenameExist");
                return result;
            }

        }
    }
}
