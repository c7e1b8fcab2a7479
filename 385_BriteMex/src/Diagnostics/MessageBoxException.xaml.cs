/*
 * Shows an exception's message in a dialog, with a button that opens a WinForms
 * ExceptionDetailsForm for the full exception. The constructor loads two embedded icons and the
 * localized title and tooltip text. If any of that throws, it falls back to a plain MessageBox
 * with the message. Both ShowDialog overloads share MessageBoxBase.dialogsShown with the DPI
 * warning. A second error that arrives while such a dialog is open is therefore discarded, not
 * displayed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;


namespace BriteMex.Diagnostics
{
    public partial class MessageBoxException : MeasureWindow
    {
        #region Constructors

        public MessageBoxException(Exception e)
        {
            try
            {
                InitializeComponent();

                // Load Xaml elements
                Stream exceptionStream = GetType().Assembly.GetManifestResourceStream("BriteMex.Diagnostics.res.exclamation.ico");
                BitmapDecoder decoder = new IconBitmapDecoder(exceptionStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                ImageSource image = decoder.Frames[0];
                imageExceptionIcon.Source = image;

                // Load Xaml Image
                Stream longStream = GetType().Assembly.GetManifestResourceStream("BriteMex.Diagnostics.res.Maintenance.ico");
                BitmapDecoder decoderLong = new IconBitmapDecoder(longStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                ImageSource imageLong = decoderLong.Frames[0];
                imageException.Source = imageLong;
                
                
                
                ExceptionInfo = e;
                textBlockDescription.Text = e.Message;

                Title = "  " + OdsResourceManager.Instance.GetString("ErrorDlg");
                imageException.ToolTip = OdsResourceManager.Instance.GetString("TTAdv");
            }
            catch
            {
                // The error text is still seen when window setup fails, for example when an icon
                // resource is missing: GetManifestResourceStream then returns null and the decoder
                // throws.
                MessageBox.Show(e.Message, OdsResourceManager.Instance.GetString("ErrorDlg"));
            }
          
        }
        #endregion

        #region Public Methods
        public void ShowDialog()
        {
            // Same gate as in DpiWarningDialog: if another dialog holds the flag, this call
            // returns without showing anything.
            if (Interlocked.CompareExchange(ref MessageBoxBase.dialogsShown, 1, 0) == 0)
            {
                try
                {
                    // The cast gives null a type, which picks the IWin32Window overload of
                    // JalvetroShowDialog.
                    this.JalvetroShowDialog((System.Windows.Forms.IWin32Window)null);
                }
                finally
                {
                    MessageBoxBase.dialogsShown = 0;
                }
            }
        }

        public void ShowDialog(System.Windows.Forms.IWin32Window owner)
        {
            if (Interlocked.CompareExchange(ref MessageBoxBase.dialogsShown, 1, 0) == 0)
            {
                try
                {
                    this.JalvetroShowDialog(owner);
                }
                finally
                {
                    MessageBoxBase.dialogsShown = 0;
                }
            }
        }

        /// <summary>
        /// Show goes through ShowDialog, so it obeys the same gate and has no owner.
        /// </summary>
        public void Show()
        {
            ShowDialog();
        }
        #endregion


        #region Events
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        #endregion
        #region Properties
        public Exception ExceptionInfo { get; set; }
        #endregion

        /// <summary>
        /// Wraps this WPF window's handle so the WinForms details form opens owned by it; the form
        /// is disposed after it closes.
        /// </summary>
        private void buttonException_Click(object sender, RoutedEventArgs e)
        {
            using (ExceptionDetailsForm form = new ExceptionDetailsForm(ExceptionInfo))
            {
                WindowInteropHelper window = new WindowInteropHelper(this);
                form.ShowDialog(new Win32Window(window.Handle));
            }
        }

        /// <summary>
        /// Adapter that exposes a raw window handle through the WinForms IWin32Window interface.
        /// </summary>
        private class Win32Window : System.Windows.Forms.IWin32Window
        {
            readonly IntPtr handle;
            internal Win32Window(IntPtr handle)
            {
                this.handle = handle;
            }

            public IntPtr Handle
            {
                get { return handle; }
            }
        }
    }
}
