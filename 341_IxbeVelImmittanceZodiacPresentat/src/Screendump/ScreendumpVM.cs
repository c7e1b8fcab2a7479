/*
 * Fetches a standalone screen image from the device, shows it, and lets the user copy it or save
 * it as PNG or BMP. With a window supplied, capture starts after that window first renders. Each
 * capture shows a wait cursor and blocks closing, then runs the device call on a worker task. It
 * then returns to the window's dispatcher to publish the image and lift both again. The _bitmap
 * field is the only state handed from the worker to the UI thread.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Zodiac.Interface;
using Microsoft.Win32;

namespace IxbeVel.Immittance.Zodiac.Presentation.Screendump
{
    public class ScreendumpVM : ViewModelBase
    {
        private Window _win;
        private readonly IZodiacDevice _zodiacDev;
        /// <summary>
        /// Written by the worker task and read by SetBitmap on the UI thread once BeginInvoke runs
        /// it.
        /// </summary>
        private BitmapSource _bitmap;

        public ScreendumpVM(IZodiacDevice device, Window dialogWindow = null)
        {
            _win = dialogWindow;
            _zodiacDev = device;

            CaptureCommand = new DelegateCommand(CaptureCommandExecute);
            CopyCommand = new DelegateCommand(CopyCommandExecute);
            SaveCommand = new DelegateCommand(SaveCommandExecute);

            // Without a window no capture starts on its own; with one, the wait cursor shows until
            // the first image arrives.
            if (_win != null)
            {
                _win.Cursor = Cursors.Wait;
                _win.ContentRendered += WindowReady;
            }
        }

        public bool BitmapReady
        {
            get { return GetValue<bool>("BitmapReady"); }

            private set { SetValue("BitmapReady", value); }
        }

        private void WindowReady(object sender, EventArgs e)
        {
            // Send is start the asynchronous command to reduce window responsetime. 
            CaptureCommandExecute();
        }

        public BitmapSource Bitmap
        {
            get { return GetValue<BitmapSource>("Bitmap"); }

            set { SetValue("Bitmap", value); }
        }

        public ICommand CaptureCommand
        {
            get { return GetValue<ICommand>("CaptureCommand"); }

            private set { SetValue("CaptureCommand", value); }
        }

        public ICommand CopyCommand
        {
            get { return GetValue<ICommand>("CopyCommand"); }

            private set { SetValue("CopyCommand", value); }
        }

        public ICommand SaveCommand
        {
            get { return GetValue<ICommand>("SaveCommand"); }

            private set { SetValue("SaveCommand", value); }
        }

        private void CaptureCommandExecute()
        {
            // Cleared first so BitmapReady stays false for the whole capture; SetBitmap sets it
            // again.
            BitmapReady = false;

            // Cancels close requests until SetBitmap detaches this handler, so the window stays
            // open while the worker still needs its dispatcher.
            _win.Closing += CloseWindow;

            _win.Cursor = Cursors.Wait;
            Bitmap = null;

            // The device call runs off the UI thread so the window keeps responding during the
            // capture.
            var t = new Task(GetBitmap);
            t.Start();
        }

        private void CloseWindow(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Runs on a worker task. If the device returns null, SetBitmap still runs and releases the
        /// window without an image.
        /// </summary>
        private void GetBitmap()
        {
            _bitmap = _zodiacDev.GetStandaloneScreendump();

            if (_bitmap != null)
            {
                // Freezing lets the UI thread read a bitmap that this worker created.
                _bitmap.Freeze();
            }

            // Queues SetBitmap on the window's UI thread, where the bound properties and the
            // cursor are changed.
            _win.Dispatcher.BeginInvoke((Action)SetBitmap);
        }

        private void SetBitmap()
        {
            var bitmap = _bitmap;
            // A null result from the device leaves Bitmap null and BitmapReady false.
            Bitmap = bitmap != null ? bitmap.Clone() : null;
            BitmapReady = bitmap != null;

            _win.Closing -= CloseWindow;
            _win.Cursor = null;
        }

        private void CopyCommandExecute()
        {
            Clipboard.SetImage(Bitmap);
        }

        private void SaveCommandExecute()
        {
            // Filter index 1 is PNG, so PNG is the default; AddExtension appends .png to a bare
            // name.
            var dlg = new SaveFileDialog { OverwritePrompt = true, Title = StringResource.SaveZodiacScreen, Filter = "PNG (*.png)|*.png|BMP (*.bmp)|*.bmp", DefaultExt = ".png", AddExtension = true };
            var result = dlg.ShowDialog();

            if (result == true)
            {
                using (var stream = new FileStream(dlg.FileName, FileMode.Create))
                {
                    BitmapEncoder encoder;

                    // Any extension other than .png, in any letter case, is saved as BMP:
                    // "shot.PNG" gives PNG, "shot.jpg" gives BMP.
                    if (!Path.GetExtension(dlg.FileName).Equals(".png", StringComparison.InvariantCultureIgnoreCase))
                    {
                        encoder = new BmpBitmapEncoder();
                    }
                    else
                    {
                        encoder = new PngBitmapEncoder();
                    }

                    encoder.Frames.Add(BitmapFrame.Create(Bitmap));
                    encoder.Save(stream);
                }
            }
        }
    }
}
