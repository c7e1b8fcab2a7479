/*
 * Shows a warning when the desktop runs above 96 DPI, that is, with scaling above 100%. The caller
 * passes a key for this warning. PossiblyShowDialog reads the desktop DPI and skips the dialog
 * when the DPI is 96 or lower, or when WarningKeyCollection already holds the key. Otherwise it
 * shows the dialog. If the user ticks the don't-show option, the key is stored so later calls stay
 * silent. The shared MessageBoxBase.dialogsShown flag keeps this dialog from opening while another
 * diagnostic dialog holds it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;


namespace BriteMex.Diagnostic
{
    public partial class DpiWarningDialog : MeasureWindow
    {
        
        /// <summary>
        /// Backing property for DontShowChecked, so bindings through the DataContext can update it;
        /// it starts unchecked.
        /// </summary>
        public static readonly DependencyProperty DontShowCheckedProperty = DependencyProperty.Register("DontShowChecked", typeof(bool), typeof(DpiWarningDialog), new PropertyMetadata(false));

        private readonly string _guid;

        public DpiWarningDialog(string guid)
        {
            _guid = guid;

            InitializeComponent();

            var stream = GetType().Assembly.GetManifestResourceStream("BriteMex.Diagnostics.res.Info.ico");
            var decoder = new IconBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            var image = decoder.Frames[0];

            ExclamationIcon = image;

            DataContext = this;
        }

        public ImageSource ExclamationIcon { get; private set; }
        public bool DontShowChecked
        {
            get { return (bool)GetValue(DontShowCheckedProperty); }
            set { SetValue(DontShowCheckedProperty, value); }
        }

        public void PossiblyShowDialog(object owner)
        {
            float dpiX;
            // A Graphics created for the null window handle reports the desktop's horizontal DPI.
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                dpiX = g.DpiX;
            }

            bool showTheDialog = ShouldWeShowDialog(dpiX);
            if (!showTheDialog)
            {
                return;
            }

            // Proceeds only if no other dialog holds the shared flag; if one does, this warning is
            // dropped, not queued.
            if (Interlocked.CompareExchange(ref MessageBoxBase.dialogsShown, 1, 0) == 0)
            {
                try
                {
                    this.JalvetroShowDialog(owner);

                    if (DontShowChecked)
                    {
                        WarningKeyCollection.Instance.Add(_guid);
                    }
                }
                finally
                {
                    // Cleared in finally so an exception from the dialog cannot leave every later
                    // dialog blocked.
                    MessageBoxBase.dialogsShown = 0;
                }
            }
        }

        private bool ShouldWeShowDialog(float dpiX)
        {
            return (dpiX > 96) && !WarningKeyCollection.Instance.Contains(_guid);
        }


        /// <summary>
        /// Show and ShowDialog both go through the DPI and key checks, and they show the dialog
        /// without an owner.
        /// </summary>
        public void Show()
        {
            PossiblyShowDialog(null);
        }

        public void ShowDialog()
        {
            PossiblyShowDialog(null);
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }


        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Documents.Hyperlink hyperLink = (System.Windows.Documents.Hyperlink)sender;

            ProcessStartInfo startInfo = new ProcessStartInfo("DpiScaling.exe");
            Process.Start(startInfo);

            DialogResult = true;
        }
    }
}
